// Stand-in for DOTween's plug-in option structs (plug-in absent): the settings a value tween carries.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
        // Only the alpha channel moves; the other channels are read fresh from the getter each step.
        internal bool alphaOnly;
    }

    public struct QuaternionOptions
    {
        internal RotateMode rotateMode;
    }
}
