/*
 * Invokes triggerEnterEvent or triggerExitEvent when a 2D collider that carries a Player component
 * with IsOwner true enters or leaves this object's trigger. Any other collider is ignored.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class TriggerEnterEvent : MonoBehaviour
    {
        public UnityEvent triggerEnterEvent;
        public UnityEvent triggerExitEvent;

        protected void OnTriggerEnter2D(Collider2D col)
        {
            Player player = col.GetComponent<Player>();
            if (player && player.IsOwner)
                triggerEnterEvent?.Invoke();
        }

        protected void OnTriggerExit2D(Collider2D col)
        {
            Player player = col.GetComponent<Player>();
            if (player && player.IsOwner)
                triggerExitEvent?.Invoke();
        }
    }
}
