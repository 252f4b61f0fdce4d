using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// Bubble over a crafting table showing a finished item's icon and how many are waiting; the
    /// table fills both in.
    /// </summary>
    public class CraftingNotificationBubble : MonoBehaviour
    {
        public Image notificationImage;
        public TextMeshProUGUI notificationText;
    }
}
