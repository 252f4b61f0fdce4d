// Stand-in for UnityEngine.UI.CanvasScaler (engine absent): holds the UI scale factor; scaling the drawing is left out.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        private float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.01f, value); }
        }
    }
}
