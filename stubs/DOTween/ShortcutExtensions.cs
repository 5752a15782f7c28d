// Stand-in for DOTween (DG.Tweening): the shortcuts on Transform and RectTransform that the scripts call
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Create(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Create(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Create(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = snapping ? Mathf.Round(y) : y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Create(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = snapping ? Mathf.Round(x) : x;
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        private static Tweener Create(Object target, System.Func<Vector3> getter, System.Action<Vector3> setter, Vector3 endValue, float duration)
        {
            var tween = new ValueTweener<Vector3>(target, getter, setter, Vector3.LerpUnclamped, endValue, duration);
            TweenManager.Add(tween);
            return tween;
        }

        private static Tweener Create(Object target, System.Func<float> getter, System.Action<float> setter, float endValue, float duration)
        {
            var tween = new ValueTweener<float>(target, getter, setter, Mathf.LerpUnclamped, endValue, duration);
            TweenManager.Add(tween);
            return tween;
        }
    }
}
