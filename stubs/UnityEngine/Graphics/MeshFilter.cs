// Stand-in for UnityEngine's MeshFilter (engine absent): holds the mesh a renderer would draw.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        Mesh meshValue;
        // Instance id of the filter whose own copy meshValue is; any other id means the mesh is shared.
        int meshOwnerId;

        public Mesh sharedMesh
        {
            get { return meshValue; }
            set
            {
                meshValue = value;
                meshOwnerId = 0;
            }
        }

        // Like the engine, reading .mesh gives this filter its own copy of a shared mesh the first time;
        // a mesh assigned here is used as it is.
        public Mesh mesh
        {
            get
            {
                if (meshValue == null)
                {
                    return null;
                }
                if (meshOwnerId != GetInstanceID())
                {
                    Mesh copy = meshValue.Copy();
                    copy.name = meshValue.name + " Instance";
                    meshValue = copy;
                    meshOwnerId = GetInstanceID();
                }
                return meshValue;
            }
            set
            {
                meshValue = value;
                meshOwnerId = value == null ? 0 : GetInstanceID();
            }
        }
    }
}
