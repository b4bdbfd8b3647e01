// Stand-in for DOTween (DG.Tweening): the tweener behind DOShakePosition. It moves the
// transform's position through random offsets within the strength and returns it exactly to
// where it began.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Startup records the current position and builds a path: the start, then max(1, round(vibrato
    /// × duration)) offsets, then the start again. Each later offset reverses the previous
    /// direction and turns it randomly, and is scaled per axis by strength and, with fadeOut, by a
    /// shrinking factor. Evaluate moves linearly along this path by t, so vibrato 10 and duration
    /// 0.5 give 5 offsets and 7 points, and t 0.5 lands on point 3.
    /// </summary>
    internal sealed class ShakeTweener : Tweener
    {
        // Own random numbers, fixed seed: shakes do not disturb UnityEngine.Random and runs repeat.
        private static readonly System.Random random = new System.Random(7);

        private readonly Transform transform;
        private readonly Vector3 strength;
        private readonly int vibrato;
        private readonly float randomness;
        private readonly bool snapping;
        private readonly bool fadeOut;
        private Vector3[] path; // start, the offsets, start again

        internal ShakeTweener(Transform target, float duration, Vector3 strength, int vibrato, float randomness,
            bool snapping, bool fadeOut)
        {
            this.target = target;
            transform = target;
            this.duration = duration;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = Math.Max(0, Math.Min(180, randomness));
            this.snapping = snapping;
            this.fadeOut = fadeOut;
        }

        internal override void Startup()
        {
            Vector3 start = transform.position;
            int shakes = Math.Max(1, (int)Math.Round(vibrato * duration));
            path = new Vector3[shakes + 2];
            path[0] = start;
            path[shakes + 1] = start;
            double[] dir = RandomUnit();
            for (int k = 1; k <= shakes; k++)
            {
                if (k > 1) dir = Turn(new[] { -dir[0], -dir[1], -dir[2] }, randomness);
                float fade = fadeOut ? (shakes - k + 1) / (float)shakes : 1;
                path[k] = new Vector3(
                    start.x + (float)dir[0] * strength.x * fade,
                    start.y + (float)dir[1] * strength.y * fade,
                    start.z + (float)dir[2] * strength.z * fade);
            }
        }

        internal override void Evaluate(int loopIndex, float t)
        {
            Vector3 p;
            if (t <= 0 || t >= 1)
            {
                p = path[0];
            }
            else
            {
                float along = t * (path.Length - 1);
                int i = Math.Min((int)along, path.Length - 2);
                float f = along - i;
                Vector3 a = path[i], b = path[i + 1];
                p = new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
                if (snapping) p = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z));
            }
            transform.position = p;
        }

        private static double[] RandomUnit()
        {
            while (true)
            {
                double x = random.NextDouble() * 2 - 1, y = random.NextDouble() * 2 - 1, z = random.NextDouble() * 2 - 1;
                double len = Math.Sqrt(x * x + y * y + z * z);
                if (len > 1e-3 && len <= 1) return new[] { x / len, y / len, z / len };
            }
        }

        /// <summary>Turns the unit vector v about a random axis across it by up to maxDegrees.</summary>
        private static double[] Turn(double[] v, float maxDegrees)
        {
            double[] axis;
            while (true)
            {
                double[] u = RandomUnit();
                axis = new[] { v[1] * u[2] - v[2] * u[1], v[2] * u[0] - v[0] * u[2], v[0] * u[1] - v[1] * u[0] };
                double len = Math.Sqrt(axis[0] * axis[0] + axis[1] * axis[1] + axis[2] * axis[2]);
                if (len > 1e-3) { axis[0] /= len; axis[1] /= len; axis[2] /= len; break; }
            }
            double angle = random.NextDouble() * maxDegrees * Math.PI / 180;
            double c = Math.Cos(angle), s = Math.Sin(angle);
            double[] w = { axis[1] * v[2] - axis[2] * v[1], axis[2] * v[0] - axis[0] * v[2], axis[0] * v[1] - axis[1] * v[0] };
            return new[] { v[0] * c + w[0] * s, v[1] * c + w[1] * s, v[2] * c + w[2] * s };
        }
    }
}
