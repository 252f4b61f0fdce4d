// Stand-in for UnityEngine's MeshRenderer and LineRenderer (engine absent): renderers whose drawing is absent.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
    }
}
