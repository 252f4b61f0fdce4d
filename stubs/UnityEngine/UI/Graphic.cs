// Stand-in for UnityEngine.UI's Graphic base classes (engine absent): a UI element's colour; drawing itself is left out.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>A UI element lays out in a RectTransform; the object gets one if it was made without.</summary>
        private void Awake()
        {
            if (!(transform is RectTransform))
            {
                gameObject.AddComponent<RectTransform>();
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
