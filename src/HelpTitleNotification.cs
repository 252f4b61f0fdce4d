using TMPro;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// One help hint on screen, made by HelpNotification from its prefab.
    /// </summary>
    public class HelpTitleNotification : MonoBehaviour
    {
        /// <summary>
        /// Hint ids named by the kind of hint; the value is the hint id.
        /// </summary>
        public enum NotificationTypes
        {
            Cutscene = 7
        }

        [SerializeField]
        private TextMeshProUGUI _text;

        public void SetText(string text)
        {
            _text.text = text;
        }
    }
}
