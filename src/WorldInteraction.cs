using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// The prompt shown over the nearest interactable: a key image and the interaction text.
    /// Child 0 holds the CanvasGroup that PlayerInteractions fades.
    /// </summary>
    public class WorldInteraction : MonoBehaviour
    {
        /// <summary>
        /// The key image part, hidden when the prompt follows the mouse.
        /// </summary>
        public GameObject interactionObject;

        [SerializeField]
        private Image _interactionImage;
        [SerializeField]
        private List<Sprite> _interactionSprites = new List<Sprite>();
        [SerializeField]
        private TextMeshProUGUI _interactionText;

        /// <summary>
        /// Shows the key image for interaction number index (clamped to the images there are).
        /// </summary>
        public void SetInteractionImage(int index)
        {
            if (_interactionSprites.Count == 0)
            {
                return;
            }
            _interactionImage.sprite = _interactionSprites[Mathf.Clamp(index, 0, _interactionSprites.Count - 1)];
        }

        /// <summary>
        /// One line per text; null or an empty list clears the prompt.
        /// </summary>
        public void SetInteractionText(List<string> text)
        {
            _interactionText.text = text == null ? "" : string.Join("\n", text);
        }
    }
}
