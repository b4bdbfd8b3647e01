// Stand-in for DOTween (DG.Tweening): the DOTween class, which makes sequences and setter tweens
// and plays every tween. The engine stand-in's frame loop advances the tweens once a frame by
// the scaled frame time. As in DOTween, tweens live across scene loads; one whose target has been
// destroyed is killed.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Tweens that play on their own (a tween appended to a sequence leaves this list).
        private static readonly List<Tween> playing = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            playing.Add(tween);
            return tween;
        }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Tweens a value from <paramref name="startValue"/> to <paramref name="endValue"/>, writing it through <paramref name="setter"/>.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Add(new TweenerCore<float, float, FloatOptions>(setter, startValue, endValue, duration,
                new FloatOptions(), FloatPlugin.Instance));

        /// <summary>
        /// Called by the stand-in's frame loop, once a frame after the scripts' updates, with the
        /// scaled frame time (Time.deltaTime). Tweens made during this call first play next frame.
        /// </summary>
        public static void Tick(float deltaTime)
        {
            Tween[] now = playing.ToArray();
            foreach (Tween tween in now)
            {
                if (tween.killed || tween.owner != null) continue;
                try
                {
                    tween.Update(deltaTime);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a tween whose target or setter fails is killed and
                    // the game goes on.
                    tween.Kill();
                    UnityEngine.Debug.LogWarning("DOTween: a tween was killed because it failed: " + e.Message);
                }
            }
            playing.RemoveAll(t => t.killed || t.owner != null);
        }

        /// <summary>Kills every tween. For the host (e.g. between test runs); scene loads do not call it.</summary>
        public static void KillAll()
        {
            foreach (Tween tween in playing) tween.Kill();
            playing.Clear();
        }
    }
}
