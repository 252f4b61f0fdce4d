// Stand-in for UnityEngine's Renderer (engine absent): holds its material and shadow settings; drawing is absent.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool rendererEnabled = true;
        Material materialValue;
        // Instance id of the renderer whose own copy materialValue is; any other id means the material is shared.
        int materialOwnerId;
        ShadowCastingMode shadowCastingModeValue = ShadowCastingMode.On;
        bool receiveShadowsValue = true;

        public bool enabled
        {
            get { return rendererEnabled; }
            set { rendererEnabled = value; }
        }

        public Material sharedMaterial
        {
            get { return materialValue; }
            set
            {
                materialValue = value;
                materialOwnerId = 0;
            }
        }

        // Like the engine, reading .material gives this renderer its own copy of a shared material the
        // first time, so changes to it touch no other renderer; a material assigned here is used as it is.
        public Material material
        {
            get
            {
                if (materialValue == null)
                {
                    return null;
                }
                if (materialOwnerId != GetInstanceID())
                {
                    Material copy = new Material(materialValue);
                    copy.name = materialValue.name + " (Instance)";
                    materialValue = copy;
                    materialOwnerId = GetInstanceID();
                }
                return materialValue;
            }
            set
            {
                materialValue = value;
                materialOwnerId = value == null ? 0 : GetInstanceID();
            }
        }

        public ShadowCastingMode shadowCastingMode
        {
            get { return shadowCastingModeValue; }
            set { shadowCastingModeValue = value; }
        }

        public bool receiveShadows
        {
            get { return receiveShadowsValue; }
            set { receiveShadowsValue = value; }
        }
    }
}
