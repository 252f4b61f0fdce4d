// Stand-in for UnityEngine.UI.LayoutElement (engine absent): holds the size a layout would give the element (-1 = not set).
namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        private float m_MinWidth = -1f;

        public float minWidth
        {
            get { return m_MinWidth; }
            set { m_MinWidth = value; }
        }
    }
}
