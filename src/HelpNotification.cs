using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The help hints shown to the player, one per id: sending an id already shown replaces its
    /// text, and a hint stays until its id is disabled.
    /// </summary>
    public class HelpNotification : SingletonBehaviour<HelpNotification>
    {
        [SerializeField]
        private HelpTitleNotification _notificationPrefab;

        private readonly Dictionary<int, HelpTitleNotification> _shown = new Dictionary<int, HelpTitleNotification>();

        public void SendNotification(string text, int id)
        {
            if (!_shown.TryGetValue(id, out HelpTitleNotification notification) || !notification)
            {
                notification = Instantiate(_notificationPrefab, transform);
                _shown[id] = notification;
            }
            notification.SetText(text);
        }

        /// <summary>
        /// Removes the hint with this id; nothing happens when it is not shown.
        /// </summary>
        public void DisableNotification(int id)
        {
            if (_shown.TryGetValue(id, out HelpTitleNotification notification))
            {
                _shown.Remove(id);
                if (notification)
                {
                    Destroy(notification.gameObject);
                }
            }
        }

        public void DisableNotification(HelpTitleNotification.NotificationTypes notificationType)
        {
            DisableNotification((int)notificationType);
        }
    }
}
