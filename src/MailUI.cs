/*
 * Holds the scene references a mailbox panel uses: message text, notification bubble, next button
 * and reward item slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Wish
{
    using TMPro;

    public class MailUI : MonoBehaviour
    {
        public TextMeshProUGUI messageTMP;
        public GameObject mailBubble;
        public UnityEngine.UI.Button nextButton;
        public List<ItemImage> itemImages;      
    }
}
