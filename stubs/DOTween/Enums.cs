// Stand-in for DOTween (DG.Tweening): the ease and loop kinds the game's scripts name, and the
// ease curves.
namespace DG.Tweening
{
    /// <summary>Ease curves. Tweeners default to OutQuad (as DOTween), sequences to Linear.</summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad,
    }

    public enum LoopType
    {
        /// <summary>Each loop plays from the start value to the end value.</summary>
        Restart,
        /// <summary>Loops go forward and backward in turn.</summary>
        Yoyo,
        /// <summary>Each loop goes on from where the last one ended by the same change.</summary>
        Incremental,
    }

    internal static class Easing
    {
        internal static float Apply(Ease ease, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                default:
                    return t;
            }
        }
    }
}
