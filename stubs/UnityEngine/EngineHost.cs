// The host's handle on the stand-in engine (not a Unity API): scene builders, the frame loop, quit, pause and reset
using System;

namespace UnityEngine
{
    public static class EngineHost
    {
        // SceneManager.LoadScene(name) で呼ばれる構築手順
        public static void RegisterScene(string name, Action build)
        {
            Engine.builders[name] = build;
        }

        // すぐに読み込む (SceneManager.LoadScene がフレームの終わりにすること)
        public static void LoadScene(string name)
        {
            Engine.LoadSceneNow(name);
        }

        // 1 フレーム (ゲーム時間 1/30 秒)
        public static void Step()
        {
            Engine.Step();
        }

        // その秒数ぶんのフレームを回す
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Engine.FrameSeconds - 0.001);
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
            }
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        public static void Pause(bool paused)
        {
            Engine.Pause(paused);
        }

        // すべて (残したものも) 破棄し、時刻、待ち行列、読み込んだ資源、PlayerPrefs の読み込みを消す
        public static void Reset()
        {
            Engine.Reset();
            Resetting?.Invoke();
        }

        // シーンの外のオブジェクト (プレハブ)
        public static GameObject CreatePrefab(string name)
        {
            return Engine.CreatePrefab(name);
        }

        // この木の null のまま残ったシリアライズされるフィールドを今埋める (構築の途中で、そのあとに手を加えるため)。
        // どのコンポーネントも配線は一度だけなので、構築が済んだときの配線はここで埋めたものに触れない
        public static void Wire(GameObject root)
        {
            Wiring.WireTree(root);
        }

        // Update とコルーチンの後、毎フレーム一度 (DOTween のトゥイーンはここで進む)
        public static event Action Frame;

        // 静的な状態を持つ代役はここで消す
        public static event Action Resetting;

        internal static void RaiseFrame()
        {
            Action frame = Frame;
            if (frame == null)
            {
                return;
            }
            foreach (Action handler in frame.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
