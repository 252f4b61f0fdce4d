/*
 * Moves a highlight rectangle onto a chosen image by copying its world position and size delta.
 * The highlight is hidden at Awake until the first selection.
 */
using UnityEngine;

namespace Wish
{
    public class Selector : MonoBehaviour
    {
        [SerializeField]
        private RectTransform selection;

        void Awake()
        {
            DisableSelector();
        }

        public void SetSelectionOnImage(RectTransform image)
        {
            EnableSelector();

            selection.transform.position = image.transform.position;
            // sizeDelta matches the visible size only when both rects have comparable anchors.
            selection.sizeDelta = image.sizeDelta;
        }

        public void EnableSelector()
        {
            selection.gameObject.SetActive(true);
        }

        public void DisableSelector()
        {
            selection.gameObject.SetActive(false);
        }
    }
}
