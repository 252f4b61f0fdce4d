// Stand-in for Forge Networking's Interpolated<T> and InterpolateFloat (library absent): blend a current value toward a received target.
using System;

namespace BeardedManStudios.Forge.Networking
{
    // Values with no blend (bytes, flags, ints) step straight to the target.
    public struct Interpolated<T> : IInterpolator<T>
    {
        public T current;
        public T target;

        public float LerpT { get; set; }
        public bool Enabled { get; set; }
        public ulong Timestep { get; set; }

        public T Interpolate()
        {
            current = target;
            return current;
        }
    }

    public struct InterpolateFloat : IInterpolator<float>
    {
        public float current;
        public float target;

        public float LerpT { get; set; }
        public bool Enabled { get; set; }
        public ulong Timestep { get; set; }

        public float Interpolate()
        {
            if (!Enabled)
            {
                return target;
            }
            current += (target - current) * LerpT;
            return current;
        }
    }
}
