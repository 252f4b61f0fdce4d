/*
 * Shows notifications as rows under this object, keyed by their text. A repeat of a non-unique
 * text updates the existing row, summing the amounts and restarting its timers. Otherwise a new
 * row is created; it starts a 2 second fade after 6 seconds and is destroyed at 8 seconds, when
 * its entry is removed.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class NotificationStack : SingletonBehaviour<NotificationStack>
    {
        [SerializeField] private Notification notificationPrefab;

        /// <summary>
        /// For each text, the row and the two delayed calls that fade and destroy it, kept so a
        /// repeat can restart them.
        /// </summary>
        private Dictionary<string, (Notification notification, Tween despawn, Tween fadeout)> notifications = new Dictionary<string, (Notification notification, Tween despawn, Tween fadeout)>();

        public void SendNotification(string text, int id = 0, int amount = 0, bool unique = false, bool error = false)
        {
            // Null, empty or whitespace-only text is dropped.
            if (text.IsNullOrWhitespace())
            {
                return;
            }

            if (!unique && notifications.TryGetValue(text, out var notificationTweenInfo))
            {
                // Example: an existing row with Amount 3 and a new amount of 2 is set up with 5,
                // and SetupNotification stops its fade.
                notificationTweenInfo.notification.SetupNotification(text, id, amount + notificationTweenInfo.notification.Amount);
                notificationTweenInfo.despawn.Restart();
                notificationTweenInfo.fadeout.Restart();
            }
            else
            {
                Notification newNotification = Instantiate(notificationPrefab, transform);

                Tween despawnTween = DOVirtual.DelayedCall(8f, () =>
                {
                    Destroy(newNotification.gameObject);
                    notifications.Remove(text);
                });

                Tween fadeoutTween = DOVirtual.DelayedCall(6f, () => newNotification.Fade(2f));
                notifications[text] = new (newNotification, despawnTween, fadeoutTween);

                newNotification.SetupNotification(text, id, amount);
                // New rows are placed last among this object's children.
                newNotification.transform.SetAsLastSibling();
            }
        }
    }
}
