// Stand-in for UnityEngine.Rendering's ShadowCastingMode (engine absent): the renderer's shadow setting.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
