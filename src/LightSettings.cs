/*
 * Serializable record pairing an hour with a global light color and intensity.
 */
using System;
using UnityEngine;

namespace Wish
{
    [Serializable]
    public struct LightSettings
    {

        public int hour;
        public Color globalLightColor;
        public float globalLightIntensity;
    }
}
