/*
 * Copies the two serialized shadow settings onto the attached Renderer when enabled, including in
 * edit mode, and again whenever either value is edited in the inspector.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Sirenix.OdinInspector;

namespace Wish
{
    [ExecuteInEditMode]
    public class RendererShadows : MonoBehaviour
    {
        [SerializeField, OnValueChanged("SetShadowMode")]
        private ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        [SerializeField, OnValueChanged("SetShadowMode")]
        private bool receiveShadows = true;

        void OnEnable()
        {
            SetShadowMode();
        }

        public void SetShadowMode()
        {
            // Requires a Renderer on the same GameObject; without one, these assignments throw.
            GetComponent<Renderer>().shadowCastingMode = shadowCastingMode;
            GetComponent<Renderer>().receiveShadows = receiveShadows;
        }
    }
}
