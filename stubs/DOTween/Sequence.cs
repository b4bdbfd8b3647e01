// Stand-in for DOTween (DG.Tweening): Sequence, which plays its appended tweens one after another.
// An appended tween belongs to the sequence: it no longer plays on its own, and it takes its start
// values when the sequence reaches it.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private float[] offsets;   // where each child starts in the sequence
        private float[] lengths;   // each child's delay plus its loops
        private bool[] reached;    // the child has been shown at least once
        private float position;    // the sequence's place in its current loop, in seconds
        private int loop;          // the loop the sequence is in
        private bool laidOut;

        internal Sequence() : base(Ease.Linear) { }

        internal void AppendTween(Tween tween)
        {
            // As DOTween: a tween already nested, killed, or added to a sequence that has
            // begun playing is not taken.
            if (tween == null || tween == this || tween.owner != null || tween.killed || laidOut) return;
            tween.owner = this;
            children.Add(tween);
        }

        internal override void Layout()
        {
            if (laidOut) return;
            laidOut = true;
            offsets = new float[children.Count];
            lengths = new float[children.Count];
            reached = new bool[children.Count];
            float at = 0;
            for (int i = 0; i < children.Count; i++)
            {
                Tween c = children[i];
                c.Layout();
                offsets[i] = at;
                lengths[i] = c.delay + c.duration * c.NestedLoops;
                at += lengths[i];
            }
            duration = at;
        }

        internal override void Startup() { }

        internal override void Evaluate(int loopIndex, float t)
        {
            if (loopIndex != loop)
            {
                // End the loop that was playing, then go to where the new one begins.
                MoveTo(loopType == LoopType.Yoyo && loop % 2 == 1 ? 0 : duration);
                if (killed) return;
                loop = loopIndex;
                MoveTo(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration : 0);
                if (killed) return;
            }
            MoveTo(t * duration);
        }

        /// <summary>Shows every child whose state differs between the old and the new position.</summary>
        private void MoveTo(float to)
        {
            float from = position;
            position = to;
            bool forward = to >= from;
            for (int k = 0; k < children.Count; k++)
            {
                int i = forward ? k : children.Count - 1 - k;
                float childFrom = Clamp(from - offsets[i], lengths[i]);
                float childTo = Clamp(to - offsets[i], lengths[i]);
                bool changed = childTo != childFrom || (!reached[i] && to >= offsets[i]);
                if (!changed) continue;
                ShowChild(children[i], childTo);
                reached[i] = true;
                if (killed) return;
            }
        }

        private void ShowChild(Tween child, float at)
        {
            // A nested tween whose target is gone takes its sequence with it.
            if (child.TargetDestroyed) { Kill(); return; }
            if (at < child.delay)
            {
                if (child.started) child.Goto(0, child.NestedLoops);
                return;
            }
            if (!child.started)
            {
                child.started = true;
                child.Startup();
            }
            child.Goto(at - child.delay, child.NestedLoops);
        }

        private static float Clamp(float v, float max) => v < 0 ? 0 : v > max ? max : v;

        internal override void Kill()
        {
            base.Kill();
            foreach (Tween c in children) c.Kill();
        }
    }
}
