/*
 * Raises playerEntered when the local owner's Player collider enters this 2D trigger; colliders of
 * other players and non-player colliders are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class BlockedZoneTrigger : MonoBehaviour
    {
        public UnityEvent playerEntered;

        private void OnTriggerEnter2D(Collider2D collider)
        {
            Player player = collider.GetComponent<Player>();
            if(player && player.IsOwner)
            {
                playerEntered?.Invoke();
            }
        }
    }
}
