// Stand-in for UnityEngine's Screen, Resolution and FullScreenMode (engine absent): a fixed display whose window size and mode SetResolution changes.
namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        const int DefaultWidth = 1920;
        const int DefaultHeight = 1080;

        // The modes the stand-in display offers, smallest first, as the engine lists them.
        static readonly Resolution[] displayModes =
        {
            Mode(1280, 720),
            Mode(1366, 768),
            Mode(1600, 900),
            Mode(1920, 1080),
            Mode(2560, 1440)
        };

        static int widthValue = DefaultWidth;
        static int heightValue = DefaultHeight;
        static FullScreenMode modeValue = FullScreenMode.FullScreenWindow;

        static Screen()
        {
            Engine.Resetting += () =>
            {
                widthValue = DefaultWidth;
                heightValue = DefaultHeight;
                modeValue = FullScreenMode.FullScreenWindow;
            };
        }

        static Resolution Mode(int width, int height)
        {
            Resolution r = new Resolution();
            r.width = width;
            r.height = height;
            r.refreshRate = 60;
            return r;
        }

        public static int width
        {
            get { return widthValue; }
        }

        public static int height
        {
            get { return heightValue; }
        }

        public static FullScreenMode fullScreenMode
        {
            get { return modeValue; }
        }

        public static Resolution[] resolutions
        {
            get { return (Resolution[])displayModes.Clone(); }
        }

        // A size that is not positive keeps the current size (a stored setting of 0 x 0 changes only
        // the mode); the refresh rate asks for a display mode and does not change the window.
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            if (width > 0 && height > 0)
            {
                widthValue = width;
                heightValue = height;
            }
            modeValue = fullscreenMode;
        }
    }
}
