// Stand-in for Odin's SerializedScriptableObject (Sirenix, absent): a plain ScriptableObject base.
namespace Sirenix.OdinInspector
{
    public abstract class SerializedScriptableObject : UnityEngine.ScriptableObject
    {
    }
}
