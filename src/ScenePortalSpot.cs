/*
 * Sends the player to another scene through ScenePortalManager.ChangeScene, either by walking into
 * its trigger or by right-clicking it within 2 units. Both routes require the configured progress
 * flags and NPC relationship to be met and the current hour to fall within the opening window. The
 * trigger route also checks facing direction and the mine-cart requirement, and it handles house
 * and return portals. The static _usedPortal, _prevScene, _prevSpot and playerHouseNumber are
 * shared by every portal, so one portal's use affects the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;
using System;

namespace Wish
{
    public class ScenePortalSpot : MonoBehaviour, IInteractable
    {
        /// <summary>
        /// While UsePortal's one-second window is open, the trigger of every portal is ignored.
        /// </summary>
        private static bool _usedPortal = false;
        private const float _maxDistance = 2f;

        /// <summary>
        /// Destination for ordinary trigger trips and for every Interact trip.
        /// </summary>
        [SerializeField] private Vector2 _teleportDestination;
        [SerializeField] private Direction _facingDirection; 
        [SerializeField] private bool _requireMineCart;
        [SerializeField] private bool _returnPortal; //will teleport to the previous place visited
        [SerializeField] private bool _playerHousePortal;
        /// <summary>
        /// Each entry's ID must read true in either the character or the world progress data.
        /// </summary>
        [SerializeField] private List<Progress> _progessChecks; 
        [SerializeField] private string _cantEnterNotificiation;
        [SerializeField] private string enterOverrideText;
        [SerializeField] private bool hasRelationshipRequirement;
        [SerializeField, ShowIf("hasRelationshipRequirement", true)] private NPCRelationship npcRelationship;
        [SerializeField] private bool hasOpenAndCloseTime;
        [SerializeField, ShowIf("hasOpenAndCloseTime", true)] private float openTime = 8;
        [SerializeField, ShowIf("hasOpenAndCloseTime", true)] private float closeTime = 18;

        /// <summary>
        /// House portals look up this shared number; each successful trip overwrites it with
        /// playerHouseNumberToSetTo, which is 0 unless SetPlayerHouseNumber was called.
        /// </summary>
        public static int playerHouseNumber;
        private int playerHouseNumberToSetTo;

        [SerializeField, HideInInspector] private string sceneToLoadString;

        private bool _outOfRange = false;

        private Collider2D collider;

        private void Awake()
        {
            collider = GetComponent<Collider2D>();
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            // The check runs before anything else, so an unbuildable scene name silently disables
            // the trigger.
            if (!Application.CanStreamedLevelBeLoaded(sceneToLoadString))
                return;

            var player = collider.GetComponent<Player>();
            if (collider.CompareTag("Player") && player && player.IsOwner && !Cutscene.Active)
            {
                // Progress is checked before opening hours; the closed message falls back to a
                // default when _cantEnterNotificiation is blank.
                if (!HasProgess())
                {
                    AudioManager.Instance.PlayAudio(Prefabs.Instance.errorSound, 0.25f, 0);
                    NotificationStack.Instance.SendNotification(_cantEnterNotificiation);
                }
                else if (!IsOpen())
                {
                    AudioManager.Instance.PlayAudio(Prefabs.Instance.errorSound, 0.25f, 0);
                    NotificationStack.Instance.SendNotification(_cantEnterNotificiation.IsNullOrWhitespace() ? "Sorry, this shop is closed" : _cantEnterNotificiation);
                }
                else if (!_usedPortal)
                {
                    // && binds tighter than ||, so the last clause means: a North or South portal
                    // also accepts a match on northSouthFacingDirection.
                    if (_facingDirection == Direction.Any || Player.Instance.facingDirection == _facingDirection || (_facingDirection == Direction.North || _facingDirection == Direction.South) && Player.Instance.northSouthFacingDirection == _facingDirection)
                    {
                        if (!_requireMineCart || Player.Instance.InMineCart)
                        {
                            if (_playerHousePortal)
                            {
                                // A stored house spot with x at or below 270 is replaced by a
                                // fixed point, and the arrival is shifted √2 units down from it.
                                if (SingletonBehaviour<GameSave>.Instance.CurrentWorld.HousePortalSpots.TryGetValue(playerHouseNumber, out var loc))
                                {
                                    var location = loc.ToVector2();
                                    if (location.x <= 270)
                                        location = new Vector2(355.9167f, 124.1562f);
                                    ScenePortalManager.Instance.ChangeScene(location + new Vector2(0, -Mathf.Sqrt(2)), sceneToLoadString);
                                }
                                else
                                    ScenePortalManager.Instance.ChangeScene(new Vector2(355.9167f, 124.1562f), "2playerfarm");
                            }
                            else if (_returnPortal && _prevScene != "")
                            {
                                ScenePortalManager.Instance.ChangeScene(_prevSpot, _prevScene);
                            }
                            else
                            {
                                // Records the current world scene and a point 2.5 units below this
                                // portal, for a later return portal to use.
                                _prevScene = SceneManager.GetSceneByBuildIndex(ScenePortalManager.ActiveSceneIndex).name;
                                _prevSpot = transform.position + Vector3.down * 2.5f;
                                ScenePortalManager.Instance.ChangeScene(_teleportDestination, sceneToLoadString);
                            }
                            playerHouseNumber = playerHouseNumberToSetTo;
                        }
                    }
                }
            }
        }

        public void SetTeleportDestination(Vector2 destination)
        {
            _teleportDestination = destination;
        }

        public void UsePortal()
        {
            _usedPortal = true;
            // The DOTween delayed call clears the shared flag after one second.
            DOVirtual.DelayedCall(1f, () => { _usedPortal = false; });
        }

        protected void Update()
        {
            if (!Player.Instance)
                return;

            // Re-evaluated every frame, and used by OnMouseOver to accept clicks only within 2
            // units.
            _outOfRange = Mathf.Abs((Player.Instance.transform.position - transform.position).magnitude) > _maxDistance;
        }

        public void SetScene(string scene)
        {
            sceneToLoadString = scene;
        }

        public void SetPlayerHouseNumber(int number)
        {
            playerHouseNumberToSetTo = number;
        }

        protected virtual void OnMouseOver()
        {
            // Right-click (button 1) interacts only in range and outside cutscenes; out of range,
            // the cursor is reset to default instead.
            if (!_outOfRange)
            {
                if (Input.GetMouseButtonDown(1))
                {
                    if (!Cutscene.Active && !Cutscene.WithinMultipartCutscene)
                        Interact(1);
                }
            }
            else
            {
                MouseVisualManager.Instance.SetDefault();
                return;
            }
        }

        private void OnMouseExit()
        {
            MouseVisualManager.Instance.SetDefault();
        }

        /// <summary>
        /// Shared by every portal; _prevScene stays "" until the first ordinary trip records it.
        /// </summary>
        private static Vector2 _prevSpot = Vector2.zero;
        private static string _prevScene = "";

        /// <summary>
        /// An empty check list passes. A failed TryGet and a stored false are treated the same. The
        /// relationship passes at or above the threshold: with a threshold of 5, a value of 5
        /// passes and 4 fails.
        /// </summary>
        private bool HasProgess()
        {
            foreach (Progress progress in _progessChecks)
            {
                if (!(SingletonBehaviour<GameSave>.Instance.TryGetProgressBoolCharacter(progress.progressID, out bool characterFound) && characterFound) &&
                    !(SingletonBehaviour<GameSave>.Instance.TryGetProgressBoolWorld(progress.progressID, out bool worldFound) && worldFound))
                {
                    return false;
                }
            }

            if(hasRelationshipRequirement)
            {
                if (!SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Relationships.ContainsKey(npcRelationship.NPCname) ||
                    SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Relationships[npcRelationship.NPCname] < npcRelationship.relationship)   
                {
                    return false; 
                }
            }
            return true;
        }

        private bool IsOpen()
        {
            if(hasOpenAndCloseTime)
            {
                // The window is half-open, so with 8 and 18 an hour of 17 is open and 18 is
                // closed.
                return DayCycle.Instance.Time.Hour >= openTime && DayCycle.Instance.Time.Hour < closeTime;
            }
            else
            {
                return true;
            }
        }

        public void Interact(int interactType)
        {
            // Hours are checked before progress, the reverse of the trigger's order. With the
            // defaults the message reads "Open from 8 am to 6 pm." (18 - 12 = 6).
            if(!IsOpen())
            {
                AudioManager.Instance.PlayAudio(Prefabs.Instance.errorSound, 0.25f, 0);
                Player.Instance.PausePlayerWithDialogue("portal", "Open from " + (int)openTime + " am to " + (int)(closeTime - 12) + " pm.");
                return;
            }

            if (!HasProgess())
            {
                AudioManager.Instance.PlayAudio(Prefabs.Instance.errorSound, 0.25f, 0);
                Player.Instance.PausePlayerWithDialogue("portal", _cantEnterNotificiation);
            }
            else
            {
                // Skips the trigger's direction, mine-cart, house, return and _usedPortal checks
                // and goes straight to _teleportDestination.
                ScenePortalManager.Instance.ChangeScene(_teleportDestination, sceneToLoadString);
                playerHouseNumber = playerHouseNumberToSetTo;
            }
        }

        public void EndInteract(int interactType)
        {
        }

        public void Target()
        {
        }

        public void UnTarget()
        {
        }

        public Transform Transform => transform;

        /// <summary>
        /// The offsets sum to (0.5, -0.293, -1.707) from the portal. Interaction is offered only
        /// when the collider is not a trigger and no cutscene is active; the label is "Enter"
        /// unless enterOverrideText has content.
        /// </summary>
        public InteractionInfo InteractionPoint => new()
        {
            transform = transform,
            interactionPoint = transform.position +  new Vector3(0.5f, -1f, -1f) + new Vector3(0, Mathf.Sqrt(.5f), -Mathf.Sqrt(.5f)),
            interactionText = new List<string>() { enterOverrideText.IsNullOrWhitespace() ? ("Enter") : enterOverrideText },
            canInteract = (!collider.isTrigger && !Cutscene.Active && !Cutscene.WithinMultipartCutscene)
        };
    }

    /// <summary>
    /// An NPC name and the minimum relationship value that HasProgess requires in the character's
    /// saved relationships.
    /// </summary>
    [Serializable]
    public class NPCRelationship
    {
        public string NPCname;
        public int relationship;
    }
}
