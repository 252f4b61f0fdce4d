// Stand-in for DOTween's setting enums (plug-in absent): the values the game's scripts name.
namespace DG.Tweening
{
    // How a tween's time is shaped between its start and end; evaluated in Core/EaseCurves.cs.
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InExpo,
        OutExpo,
        InBack,
        OutBack,
        OutBounce
    }

    // Restart jumps back to the start at each new loop; Yoyo plays every other loop backwards.
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    // Which part of the frame advances a tween: Normal and Late with the frame's update, Fixed with physics.
    public enum UpdateType
    {
        Normal,
        Late,
        Fixed
    }

    // Fast turns each axis the short way round; FastBeyond360 turns by the full difference, even past 360 degrees.
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }
}
