// Stand-in for DOTween (DG.Tweening): Tween, the base of every tween and sequence, and Tweener,
// the base of the tweens that change one value. Written from how the game's scripts call DOTween;
// holds the playing state (delay, loops, ease, auto-kill) and the time-to-value stepping.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;            // one loop, delay not included
        internal float delay;
        internal int loops = 1;             // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal bool autoKill = true;

        internal Sequence owner;            // set when appended to a sequence, which then plays it
        internal UnityEngine.Object target; // the object whose property is tweened, if any
        internal bool started;              // start values taken
        internal bool complete;
        internal bool killed;
        private float elapsed;              // time played on its own, delay included

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
        }

        /// <summary>True when the tween had a target and the target has been destroyed.</summary>
        internal bool TargetDestroyed => (object)target != null && target == null;

        /// <summary>Loops played when nested in a sequence: an endless tween plays once there.</summary>
        internal int NestedLoops => loops < 0 ? 1 : loops;

        /// <summary>Takes the start values (the tweened property's value at this moment).</summary>
        internal abstract void Startup();

        /// <summary>Shows the tween at fraction <paramref name="t"/> (eased, 0..1) of loop <paramref name="loopIndex"/>.</summary>
        internal abstract void Evaluate(int loopIndex, float t);

        /// <summary>Sequences compute their length here before they start.</summary>
        internal virtual void Layout() { }

        internal virtual void Kill()
        {
            killed = true;
        }

        /// <summary>One frame of a tween that plays on its own (not in a sequence).</summary>
        internal void Update(float deltaTime)
        {
            if (killed) return;
            if (TargetDestroyed) { Kill(); return; }
            if (complete) return; // finished and not auto-killed: stays as it ended
            elapsed += deltaTime;
            if (delay > 0 && elapsed < delay) return;
            if (!started)
            {
                Layout();
                started = true;
                Startup();
                if (killed) return;
            }
            float position = elapsed - delay;
            int loopCount = loops < 0 ? int.MaxValue : loops;
            bool done = loops >= 0 && position >= duration * loopCount;
            if (done) position = duration * loopCount;
            Goto(position, loopCount);
            if (killed) return;
            if (done)
            {
                complete = true;
                if (autoKill) Kill();
            }
        }

        /// <summary>Shows the tween at <paramref name="position"/> seconds after its delay.</summary>
        internal void Goto(float position, int loopCount)
        {
            int index;
            float t;
            if (duration <= 0)
            {
                index = loopCount == int.MaxValue ? 0 : loopCount - 1;
                t = 1;
            }
            else
            {
                double loopsPlayed = position / (double)duration;
                index = (int)Math.Min(Math.Floor(loopsPlayed), int.MaxValue - 1);
                t = (float)(loopsPlayed - index);
                if (index >= loopCount) { index = loopCount - 1; t = 1; }
                if (t < 0) t = 0;
                if (t > 1) t = 1;
            }
            if (loopType == LoopType.Yoyo && index % 2 == 1) t = 1 - t;
            Evaluate(index, Easing.Apply(ease, t));
        }
    }

    /// <summary>A tween that changes one value (a property of a target, or through a setter).</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad) { }
    }
}
