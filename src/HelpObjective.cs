/*
 * Holds the text component for a help notification.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;

namespace Wish
{
    public class HelpObjective : MonoBehaviour
    {
        public TextMeshProUGUI notificationTMP;
    }
}
