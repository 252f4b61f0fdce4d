// Stand-in for Forge Networking's InterpolateVector2/InterpolateVector3 (library absent): each call moves current LerpT of the way to target.
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Unity
{
    public struct InterpolateVector2 : IInterpolator<Vector2>
    {
        public Vector2 current;
        public Vector2 target;

        public float LerpT { get; set; }
        public bool Enabled { get; set; }
        public ulong Timestep { get; set; }

        public Vector2 Interpolate()
        {
            if (!Enabled)
            {
                return target;
            }
            // LerpT is not clamped here, so 1.5 with current 0 and target 10 gives 15; Unity's
            // Vector2.Lerp and Vector3.Lerp clamp t to 0..1.
            current = new Vector2(current.x + (target.x - current.x) * LerpT, current.y + (target.y - current.y) * LerpT);
            return current;
        }
    }

    public struct InterpolateVector3 : IInterpolator<Vector3>
    {
        public Vector3 current;
        public Vector3 target;

        public float LerpT { get; set; }
        public bool Enabled { get; set; }
        public ulong Timestep { get; set; }

        public Vector3 Interpolate()
        {
            if (!Enabled)
            {
                return target;
            }
            current = new Vector3(current.x + (target.x - current.x) * LerpT, current.y + (target.y - current.y) * LerpT,
                current.z + (target.z - current.z) * LerpT);
            return current;
        }
    }
}
