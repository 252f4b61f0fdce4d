// Stand-in for the enums of TextMeshPro's example scripts (plug-in absent): only the generated ZeroFormatter formatters in src name them, so they are bare enums with no members known.
namespace TMPro.Examples
{
    public class CameraController
    {
        public enum CameraModes
        {
        }
    }

    public class ObjectSpin
    {
        public enum MotionType
        {
        }
    }

    public class TMP_ExampleScript_01
    {
        public enum objectType
        {
        }
    }

    public class TMP_FrameRateCounter
    {
        public enum FpsCounterAnchorPositions
        {
        }
    }

    public class TMP_UiFrameRateCounter
    {
        public enum FpsCounterAnchorPositions
        {
        }
    }

    public class TMPro_InstructionOverlay
    {
        public enum FpsCounterAnchorPositions
        {
        }
    }
}
