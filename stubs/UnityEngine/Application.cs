// Stand-in for UnityEngine.Application (Unity engine): data paths, network reachability, frame rate, OpenURL
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, dataPath, persistentDataPath and internetReachability can be set here,
    /// dataPath is found by walking up to a src/Assets folder, persistentDataPath stays null until
    /// set, and OpenURL only logs the address.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        private static string assetsPath;

        // リポジトリの src/Assets (Unity と同じく末尾の / なし)
        public static string dataPath
        {
            get
            {
                if (assetsPath == null)
                {
                    // 実行ファイルの場所、今のディレクトリ、最後にこの代役をコンパイルしたリポジトリから探す
                    assetsPath = FindAssets(AppContext.BaseDirectory) ?? FindAssets(Directory.GetCurrentDirectory())
                        ?? FindAssets(Path.GetDirectoryName(SourceFile())) ?? Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets");
                    assetsPath = assetsPath.Replace('\\', '/');
                }
                return assetsPath;
            }
            // ホストが別の場所を指せる (テストは一時的な写しを指す)
            set { assetsPath = value; }
        }

        // ホストが決める (設定されるまで null)
        public static string persistentDataPath { get; set; }

        // ホストが決める (既定は圏外)
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        private static string SourceFile([CallerFilePath] string path = "")
        {
            return path;
        }

        private static string FindAssets(string start)
        {
            if (string.IsNullOrEmpty(start) || !Directory.Exists(start))
            {
                return null;
            }
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "src", "Assets");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}
