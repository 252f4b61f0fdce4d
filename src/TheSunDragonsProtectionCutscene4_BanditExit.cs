/*
 * Plays the bandits' surrender. It shows a line whose two responses only advance the dialogue,
 * spawns item 21006 at the first bandit and sends every bandit along a fixed exit route with its
 * Damage child and colliders off. A final line is then shown before Complete runs. The crystal
 * flag is set only when the pickup reaches the player, and Complete lowers the multipart flag that
 * the intro scene raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class TheSunDragonsProtectionCutscene4_BanditExit : Cutscene
    {
        /// <summary>
        /// Index 0 is the pickup spawn point, so the list needs at least one entry; every entry is
        /// walked away.
        /// </summary>
        [SerializeField] private List<NPCAI> bandits;
        
        /// <summary>
        /// Re-shows the UI and ends multipart mode after the base completion.
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
            WithinMultipartCutscene = false;
        }

        protected override IEnumerator SceneRoutine()
        {
            UIHandler.Instance.HideAllUI();
            
            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox();
            // Neither response has an action, so either reply simply continues.
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>
                {
                    "Okay, okay! I'll put the crystals back, just let me go."
                },
                responses = new Dictionary<int, Response>()
                {
                    {
                        1, new Response()
                        {
                            responseText = () => "Get out of here.",
                        }
                    },
                    {
                        2, new Response()
                        {
                            responseText = () => "Consider yourself lucky.",
                        }
                    }
                }
            },Continue);
            yield return WaitForContinue();

            // Unlike the intro's handover, reaching the player here sets only
            // "CollectedGloriteCrystal".
            Pickup pickup =
                Pickup.Spawn(bandits[0].transform.position.x, bandits[0].transform.position.y, bandits[0].transform.position.z,
                    21006, 1, false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f, 250f);
            pickup.OnReachedPlayer += () =>
            {
                GameSave.Instance.SetProgressBoolCharacter("CollectedGloriteCrystal", true);
            };
            // CanMove is not touched here, unlike the intro's exit loop.
            foreach (NPCAI thief in bandits)
            {
                thief.SetFullPath(new List<PathDescription>
                {
                    new PathDescription()
                    {
                        location = thief.transform.position
                    },
                    new PathDescription()
                    {
                        location = new Vector2(157.5f, 108f)
                    },
                    new PathDescription()
                    {
                        location = new Vector2(174.5f, 108f)
                    }
                });
                // Transform.Find needs a child named "Damage" on each bandit, otherwise gameObject
                // throws.
                thief.transform.Find("Damage").gameObject.SetActive(false);
                Collider2D[] cols = thief.GetComponents<Collider2D>();
                foreach (Collider2D col in cols)
                {
                    col.enabled = false;
                }
            }
            
            // Pushed after the bandits have been sent off, so they are already leaving while this
            // last line shows.
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>
                {
                    "*GULP* I'm going, I'm going!"
                }
            }, Continue);
            yield return WaitForContinue();
            
            Complete();
        }
    }
}
