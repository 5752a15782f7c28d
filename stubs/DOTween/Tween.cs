// Stand-in for DOTween (DG.Tweening): Tween and Tweener, run by the engine's frame loop; a tween moves its value from the start (read when it starts, after the delay) to the end over the duration
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five easing types exist here; DOTween's Ease defines many more, such as InQuad and
    /// InOutSine.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InCirc,
        OutCirc,
        OutBounce,
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which is missing here.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        // DOTween の既定のイージング
        internal Ease easeType = Ease.OutQuad;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        // Kill されるか完了するまで true
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool started;
        internal float elapsedDelay;
        internal float elapsed;
        internal int completedLoops;

        // 始まった時に始点を読む
        internal abstract void Startup();

        // 始点から終点までの割合 (イージング済み) の値にする
        internal abstract void Apply(float ratio);

        internal bool IsTargetDestroyed()
        {
            return !(target is null) && target == null;
        }

        // 1 フレーム進める
        internal void Update(float deltaTime)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            if (IsTargetDestroyed())
            {
                active = false;
                return;
            }

            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
            }

            if (!started)
            {
                Start();
                if (!active || !isPlaying)
                {
                    return;
                }
            }

            elapsed += deltaTime;
            Advance();
        }

        // 始点を読み、OnStart を呼ぶ
        internal void Start()
        {
            started = true;
            Startup();
            if (onStart != null)
            {
                onStart();
            }
        }

        // elapsed に合わせて値を置き、ループの終わりと完了を処理する
        private void Advance()
        {
            if (duration <= 0f)
            {
                if (loops < 0)
                {
                    Apply(Ratio(1f));
                    return;
                }
                completedLoops = loops;
                Complete();
                return;
            }

            while (elapsed >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops)
                {
                    completedLoops = loops;
                    Complete();
                    return;
                }
                completedLoops++;
                elapsed -= duration;
            }
            Apply(Ratio(elapsed / duration));
        }

        // Yoyo では奇数回目のループを終点から始点へ戻る
        private float Ratio(float t)
        {
            float eased = Evaluate(easeType, t);
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1)
            {
                return 1f - eased;
            }
            return eased;
        }

        // 終点に置いて OnComplete を呼び、役目を終える
        internal void Complete()
        {
            float end = 1f;
            if (loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0)
            {
                end = 0f;
            }
            Apply(end);
            active = false;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InCirc:
                    return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc:
                    t -= 1f;
                    return (float)Math.Sqrt(1f - t * t);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f)
                    {
                        return 7.5625f * t * t;
                    }
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// Empty here; DOTween's Tweener also provides methods such as ChangeStartValue and
    /// ChangeEndValue.
    /// </summary>
    public abstract class Tweener : Tween
    {
    }

    // 値の読み書きと補間で動くトゥイーン
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private T startValue;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float ratio)
        {
            setter(lerp(startValue, endValue, ratio));
        }
    }
}
