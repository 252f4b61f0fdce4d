// Stand-in for UnityEngine's Light (engine absent): holds type, color, intensity, range and shadow settings; lighting is absent.
namespace UnityEngine
{
    /// <summary>
    /// Only Spot, Directional and Point exist in this stub, whereas Unity's LightType also has Area
    /// (3) and Disc (4).
    /// </summary>
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public class Light : Behaviour
    {
        LightType typeValue = LightType.Point;
        Color colorValue = Color.white;
        float intensityValue = 1f;
        float rangeValue = 10f;
        LightShadows shadowsValue = LightShadows.None;
        float shadowStrengthValue = 1f;

        public LightType type
        {
            get { return typeValue; }
            set { typeValue = value; }
        }

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        public float intensity
        {
            get { return intensityValue; }
            set { intensityValue = value; }
        }

        public float range
        {
            get { return rangeValue; }
            set { rangeValue = value; }
        }

        public LightShadows shadows
        {
            get { return shadowsValue; }
            set { shadowsValue = value; }
        }

        public float shadowStrength
        {
            get { return shadowStrengthValue; }
            set { shadowStrengthValue = value; }
        }
    }
}
