/*
 * One notification row. SetupNotification fills in its text and, for a nonzero item id, the item's
 * icon and an optional count, then stops any fade; Fade and StopFade drive the row's CanvasGroup
 * alpha with DOTween.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class Notification : MonoBehaviour
    {
        /// <summary>
        /// The amount last passed to SetupNotification, which NotificationStack adds to when the
        /// same text repeats.
        /// </summary>
        public int Amount { get; private set; }

        [SerializeField] private TextMeshProUGUI notificationTextTMP;
        [SerializeField] private TextMeshProUGUI amountTMP;
        [SerializeField] private GameObject notificationImageGameObject;
        [SerializeField] private Image notificationImage;

        public void SetupNotification(string text, int id = 0, int amount = 0)
        {
            notificationTextTMP.text = text;
            if (id != 0)
            {
                notificationImageGameObject.SetActive(true);
                notificationImage.sprite = ItemDatabase.GetItemData(id).icon;
                notificationImage.preserveAspect = true;
                if (amount != 0)
                {
                    amountTMP.text = "x" + amount;
                }
            }
            else
            {
                notificationImageGameObject.SetActive(false);
            }
            // Amount is stored even when id is 0 and no count is shown.
            Amount = amount;
            StopFade();
        }

        public void Fade(float duration)
        {
            GetComponent<CanvasGroup>().alpha = 1;
            // Alpha is reset to 1 first so the fade always covers the full range over duration.
            GetComponent<CanvasGroup>().DOFade(0, duration);
        }

        public void StopFade()
        {
            // Kills any running fade before restoring full opacity, so a refreshed row is visible
            // again.
            GetComponent<CanvasGroup>().DOKill();
            GetComponent<CanvasGroup>().alpha = 1;
        }
    }
}
