// Stand-in for UnityEngine.UIElements.MouseButton (engine absent): the mouse button numbers Input reads.
namespace UnityEngine.UIElements
{
    public enum MouseButton
    {
        LeftMouse = 0,
        RightMouse = 1,
        MiddleMouse = 2
    }
}
