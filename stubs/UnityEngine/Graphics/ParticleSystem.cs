// Stand-in for UnityEngine's ParticleSystem (engine absent): holds the main module's start lifetime and start color; no particles are simulated.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        MinMaxCurve startLifetimeValue = new MinMaxCurve(5f);
        MinMaxGradient startColorValue = new MinMaxGradient(Color.white);

        // A view of the system's settings: like the engine's module struct, writes go straight to the system.
        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startLifetime
            {
                get { return system.startLifetimeValue; }
                set { system.startLifetimeValue = value; }
            }

            public MinMaxGradient startColor
            {
                get { return system.startColorValue; }
                set { system.startColorValue = value; }
            }
        }

        // A single constant here. As in the engine, constant and constantMax read the same value.
        [Serializable]
        public struct MinMaxCurve
        {
            float constantMaxValue;

            public MinMaxCurve(float constant)
            {
                constantMaxValue = constant;
            }

            public float constant
            {
                get { return constantMaxValue; }
                set { constantMaxValue = value; }
            }

            public float constantMax
            {
                get { return constantMaxValue; }
                set { constantMaxValue = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // A single color here.
        [Serializable]
        public struct MinMaxGradient
        {
            Color colorValue;

            public MinMaxGradient(Color color)
            {
                colorValue = color;
            }

            public Color color
            {
                get { return colorValue; }
                set { colorValue = value; }
            }
        }
    }
}
