// Stand-in for Odin's SerializedMonoBehaviour (Sirenix, absent): a plain MonoBehaviour base; the engine stand-in copies its fields.
namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
