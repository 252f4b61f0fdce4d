/*
 * Trigger that teleports the local owning player on entry, if it faces _facingDirection or the
 * direction is Any. One-way portals send the player to a transform; two-way portals send them to
 * the linked portal and mark it used, so arriving inside its trigger does not send them straight
 * back. The used flag clears when the owner leaves the trigger. The SetDestination overloads
 * switch between the two modes.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Wish
{
    public class PortalSpot : MonoBehaviour
    {
        [SerializeField] private Direction _facingDirection;

        [SerializeField] private bool _oneWay;

        [ShowIf("_oneWay")]
        [SerializeField] private Transform _teleportDestination;

        [HideIf("_oneWay")]
        [SerializeField] private PortalSpot _linkedPortal;

        private bool _usedPortal;

        private void OnTriggerEnter2D(Collider2D collider)
        {
            // Only the owning player's collider teleports, and only while this portal is not
            // marked used.
            if (collider.CompareTag("Player") && collider.GetComponent<Player>().IsOwner && !_usedPortal)
            {
                if (_facingDirection == Direction.Any || Player.Instance.facingDirection == _facingDirection)
                {
                    if (_oneWay)
                    {
                        ScenePortalManager.Instance.Teleport(_teleportDestination.position);
                    }
                    else
                    {
                        ScenePortalManager.Instance.Teleport(_linkedPortal.transform.position);
                        // The destination is marked used before the player lands in its trigger,
                        // so that trigger ignores the arrival.
                        _linkedPortal.UsePortal();
                    }
                    // This portal is marked used as well, so it will not fire again until the
                    // owner exits its trigger.
                    UsePortal();
                }
            }
        }

        private void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.CompareTag("Player") && collider.GetComponent<Player>().IsOwner)
            {
                _usedPortal = false;
            }
        }

        public void UsePortal()
        {
            _usedPortal = true;
        }

        public void SetDestination(PortalSpot linkedPortal)
        {
            _linkedPortal = linkedPortal;
            _oneWay = false;
        }

        public void SetDestination(Transform teleportDestination)
        {
            _teleportDestination = teleportDestination;
            _oneWay = true;
        }
    }
}
