// Stand-in for DOTween (DG.Tweening.Core): TweenerCore, the tweener of one value of type T1 from
// a start to an end value of type T2 with options TPlugOptions, and the value kinds it needs
// here (Vector3 with an optional single axis, float).
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal readonly Func<T1> getter;
        internal readonly DOSetter<T1> setter;
        internal T2 startValue;
        internal readonly T2 endValue;
        internal TPlugOptions plugOptions;
        private readonly bool startGiven;
        private readonly ValuePlugin<T1, T2, TPlugOptions> plugin;

        internal TweenerCore(UnityEngine.Object target, Func<T1> getter, DOSetter<T1> setter,
            T2 endValue, float duration, TPlugOptions options, ValuePlugin<T1, T2, TPlugOptions> plugin)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            plugOptions = options;
            this.plugin = plugin;
        }

        /// <summary>A tweener with a fixed start value (DOTween.To).</summary>
        internal TweenerCore(DOSetter<T1> setter, T2 startValue, T2 endValue, float duration,
            TPlugOptions options, ValuePlugin<T1, T2, TPlugOptions> plugin)
            : this(null, null, setter, endValue, duration, options, plugin)
        {
            this.startValue = startValue;
            startGiven = true;
        }

        internal override void Startup()
        {
            if (!startGiven) startValue = plugin.StartFrom(getter());
        }

        internal override void Evaluate(int loopIndex, float t)
        {
            int increments = loopType == LoopType.Incremental ? loopIndex : 0;
            plugin.Apply(this, increments, t);
        }
    }

    /// <summary>How a TweenerCore reads, mixes and writes its kind of value.</summary>
    internal abstract class ValuePlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal abstract T2 StartFrom(T1 current);

        /// <summary>Writes the value at fraction t, moved on by <paramref name="increments"/> whole changes.</summary>
        internal abstract void Apply(TweenerCore<T1, T2, TPlugOptions> tween, int increments, float t);
    }

    internal sealed class Vector3Plugin : ValuePlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();

        internal override Vector3 StartFrom(Vector3 current) => current;

        internal override void Apply(TweenerCore<Vector3, Vector3, VectorOptions> tween, int increments, float t)
        {
            Vector3 s = tween.startValue, e = tween.endValue;
            float x = Mix(s.x, e.x, t, increments), y = Mix(s.y, e.y, t, increments), z = Mix(s.z, e.z, t, increments);
            if (tween.plugOptions.snapping)
            {
                x = (float)Math.Round(x);
                y = (float)Math.Round(y);
                z = (float)Math.Round(z);
            }
            Vector3 value;
            switch (tween.plugOptions.axisConstraint)
            {
                case AxisConstraint.X:
                    value = tween.getter();
                    value.x = x;
                    break;
                case AxisConstraint.Y:
                    value = tween.getter();
                    value.y = y;
                    break;
                default:
                    value = new Vector3(x, y, z);
                    break;
            }
            tween.setter(value);
        }

        /// <summary>Start at t = 0 and end at t = 1 exactly.</summary>
        internal static float Mix(float start, float end, float t, int increments)
        {
            float change = end - start;
            float v = t >= 1 ? end : t <= 0 ? start : start + change * t;
            return increments == 0 ? v : v + change * increments;
        }
    }

    internal sealed class FloatPlugin : ValuePlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();

        internal override float StartFrom(float current) => current;

        internal override void Apply(TweenerCore<float, float, FloatOptions> tween, int increments, float t)
        {
            tween.setter(Vector3Plugin.Mix(tween.startValue, tween.endValue, t, increments));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Options of a Vector3 tween: one axis only (DOMoveX and the like), rounding.</summary>
    public struct VectorOptions
    {
        internal AxisConstraint axisConstraint;
        internal bool snapping;
    }

    internal struct FloatOptions
    {
    }

    internal enum AxisConstraint
    {
        None,
        X,
        Y,
    }
}
