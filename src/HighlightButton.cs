/*
 * Shows a highlight image only while the pointer is over this object, hidden from the start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Wish
{
    public class HighlightButton : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] Image image = null;

        private void Awake()
        {
            image.enabled = false;
        }

        /// <summary>
        /// Hidden again on disable so it is off when the object reappears.
        /// </summary>
        private void OnDisable()
        {
            image.enabled = false;
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            image.enabled = true;
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            image.enabled = false;
        }
    }
}
