// Stand-in for UnityEngine's GraphicsBuffer (engine absent): only the type, so `using static UnityEngine.GraphicsBuffer` resolves; no member is used.
namespace UnityEngine
{
    public sealed class GraphicsBuffer
    {
        GraphicsBuffer()
        {
        }
    }
}
