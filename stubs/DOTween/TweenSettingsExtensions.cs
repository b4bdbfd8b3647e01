// Stand-in for DOTween (DG.Tweening): the settings that the game's scripts chain on tweens and
// sequences (Append, SetAutoKill, SetEase, SetLoops, SetDelay).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Adds a tween at the end of the sequence; the sequence then plays it.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && !s.killed) s.AppendTween(t);
            return s;
        }

        /// <summary>Whether the tween is killed when it completes (default true).</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && !t.killed) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && !t.killed) t.ease = ease;
            return t;
        }

        /// <summary>Number of loops, -1 for forever. No effect once the tween has started.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.killed || t.started) return t;
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>Waits this many seconds before starting. No effect once the tween has started.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || t.killed || t.started) return t;
            t.delay = delay < 0 ? 0 : delay;
            return t;
        }
    }
}
