// Stand-in for DOTween (DG.Tweening): the Transform shortcuts the game's scripts call (also on
// RectTransform). Each tween starts from the property's value at its first update.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, AxisConstraint.None, false);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.position, v => target.position = v, new Vector3(endValue, 0, 0), duration, AxisConstraint.X, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.position, v => target.position = v, new Vector3(0, endValue, 0), duration, AxisConstraint.Y, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, AxisConstraint.None, false);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0, 0), duration, AxisConstraint.X, false);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), duration, AxisConstraint.Y, false);

        /// <summary>
        /// Shakes the position: about <paramref name="vibrato"/> random offsets a second, each within
        /// <paramref name="strength"/> on every axis and turned from the opposite of the last by up to
        /// <paramref name="randomness"/> degrees, shrinking to nothing if <paramref name="fadeOut"/>; the
        /// position is back where it began at the end.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            DOTween.Add(new ShakeTweener(target, duration, strength, vibrato, randomness, snapping, fadeOut));

        private static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform target, System.Func<Vector3> getter,
            DOSetter<Vector3> setter, Vector3 endValue, float duration, AxisConstraint axis, bool snapping) =>
            DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration,
                new VectorOptions { axisConstraint = axis, snapping = snapping }, Vector3Plugin.Instance));
    }
}
