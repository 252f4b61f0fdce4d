/*
 * Runs the bandit confrontation and decides whether it ends in a fight or a handover. On Start it
 * reconciles the "CollectedGloriteCrystal" progress flag with quest state and inventory: when the
 * flag ends up set, the bandits are hidden, and otherwise the flags for cutscenes 3 to 5 are
 * reset. SceneRoutine walks the player into place, starts the cinematic camera and loops a
 * dialogue choice until the player pays or fights. Response actions write the routine's local
 * `response`, which the loop reads after WaitForContinue resumes. Fighting sends every bandit to
 * chase the player; the other outcome spawns item 21006 and walks the bandits away harmlessly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class TheSunDragonsProtectionCutscene3_BanditIntro : Cutscene
    {
        /// <summary>
        /// Read by index as well as iterated: index 0 is where the pickup spawns and index 2 is the
        /// bandit who walks off after the reasoning choice, so the list must hold at least three
        /// entries.
        /// </summary>
        [SerializeField]
        private List<NPCAI> bandits;

        /// <summary>
        /// Its first camera spot is overwritten on every run with the player camera's current
        /// position, so the shot starts from the view the player already has.
        /// </summary>
        [SerializeField]
        private CinematicCamera cinCamera;

        /// <summary>
        /// Waypoints handed to Player.SetFullPath with 5f when the routine starts; on arrival the
        /// player is turned north.
        /// </summary>
        [SerializeField] private List<PathDescription> _playerPath;

        /// <summary>
        /// Clears both mode flags that SceneRoutine sets, so disabling this object mid-scene does
        /// not leave them raised.
        /// </summary>
        private void OnDisable()
        {
            WithinMultipartCutscene = false;
            InInstancedCustcene = false;
        }

        private void Start()
        {
            // The order of these two checks matters: the first forces the flag true when the quest
            // is complete, and the second can force it false again while the quest is held but
            // fewer than one item 21006 is in the inventory, so the later check wins when both
            // hold.
            if (Player.Instance.QuestList.QuestComplete("TheSunDragonsProtection6Quest"))
            {
                GameSave.Instance.SetProgressBoolCharacter("CollectedGloriteCrystal", true);
            }

            if (!Player.Instance.Inventory.HasEnough(21006, 1) && Player.Instance.QuestList.HasQuest("TheSunDragonsProtection6Quest"))
            {
                GameSave.Instance.SetProgressBoolCharacter("CollectedGloriteCrystal", false);
            }
            
            // Whichever value the flag ends up with decides the layout: set means the bandits are
            // hidden; unset means the progress flags for parts 3, 4 and 5 all go back to false
            // together.
            if (GameSave.Instance.GetProgressBoolCharacter("CollectedGloriteCrystal"))
            {
                foreach (NPCAI npc in bandits)
                {
                    npc.gameObject.SetActive(false);
                }
            }
            else
            {
                GameSave.Instance.SetProgressBoolCharacter("TheSunDragonsProtectionCutscene3", false);
                GameSave.Instance.SetProgressBoolCharacter("TheSunDragonsProtectionCutscene4", false);
                GameSave.Instance.SetProgressBoolCharacter("TheSunDragonsProtectionCutscene5", false);
            }
            
            // Stamps every bandit with the active scene name, including any just hidden above.
            foreach (NPCAI npc in bandits)
            {
                npc.Scene = ScenePortalManager.ActiveSceneName;
            }
        }

        /// <summary>
        /// Re-shows the UI through ShowAllUI(false) after the base completion; the mode flags stay
        /// set here and are cleared by OnDisable or by the exit cutscene's Complete.
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
        }

        protected override IEnumerator SceneRoutine()
        {
            // Raised before any waiting, and not lowered by this class's Complete, so the next
            // part of the sequence still sees them.
            WithinMultipartCutscene = true;
            InInstancedCustcene = true;
            
            // Guarded by HasQuest so GetQuest is only called for a quest the player holds; it
            // marks the "investigate" step as 1.
            if (Player.Instance.QuestList.HasQuest("TheSunDragonsProtection6Quest")) Player.Instance.QuestList.GetQuest("TheSunDragonsProtection6Quest").SetProgress("investigate", 1);
            
            yield return new WaitForSeconds(0.2f);
            
            // Camera setup runs right after the walk is started, without waiting for it to finish.
            Player.Instance.SetFullPath(_playerPath, 5f,
                () => { Player.Instance.facingDirection = Direction.North; });
            
            // Copied before the camera object is activated so its routine begins at the player's
            // view.
            cinCamera.cameraSpots[0].location = Player.Instance.CameraController.transform.position;
            cinCamera.gameObject.SetActive(true);
            cinCamera.CameraRoutine();

            // The 1.4 second pause gives the walk and camera move time to play before the first
            // line appears.
            yield return new WaitForSeconds(1.4f);
            
            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox();
            // None of the three responses has an action, so any choice only advances to the loop
            // below.
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>
                {
                    "Hey, this area is off limits! We're finishing up some private construction work back here, so come back later when we're finished."
                },
                responses = new Dictionary<int, Response>()
                {
                    {
                        1, new Response()
                        {
                            responseText = () => "You don't look like construction workers to me.",
                        }
                    },
                    {
                        2, new Response()
                        {
                            responseText = () => "You're a bad liar.",
                        }
                    },
                    {
                        3, new Response()
                        {
                            responseText = () => "I won't let you take all those crystals!",
                        }
                    }
                }
            }, Continue, false);
            // Resumes only once Continue is invoked by the dialogue.
            yield return WaitForContinue();

            // `response` is written only from inside the response actions; `tellCrystal` picks
            // which node the next pass shows; `attack` picks the branch after the loop; `deciding`
            // keeps the loop going.
            int response = 0;
            bool tellCrystal = false;
            bool attack = false;
            bool deciding = true;
            // Each pass pushes one node and waits. Example: choosing Reason sets response 1, which
            // keeps `deciding` true and sets `tellCrystal`, so the second pass shows the cheaper
            // 500 gold offer; that node has no reason option, so a choice there sets 2 or 3 and
            // ends the loop.
            while (deciding)
            {
                if (tellCrystal)
                {
                    // Its 500 gold option is enabled only if the world's coins are at least 500
                    // when this node is built; the action deducts the money before the loop reads
                    // `response`.
                    DialogueController.Instance.PushDialogue(new DialogueNode()
                    {
                        dialogueText = new List<string>
                        {
                            "Forget him AND the animals. These crystals are sure to sell big back home, and now they're all mine!"
                        },
                        responses = new Dictionary<int, Response>()
                        {
                            {
                                2, new Response()
                                {
                                    responseText = () => "(Pay 500 gold) Maybe this will convince you to put the crystals back?",
                                    action = () =>
                                    {
                                        response = 2;
                                        Player.Instance.AddMoney(-500);
                                    },
                                    enabled = GameSave.Instance.CurrentWorld.coins >= 500
                                }
                            },
                            {
                                3, new Response()
                                {
                                    responseText = () => "(Fight) You asked for it!",
                                    action = () =>
                                    {
                                        response = 3;
                                    }                            
                                }
                            }
                        }
                    }, Continue);
                }
                else
                {
                    // Same layout with a 1000 gold price; `enabled` reads the coin total once,
                    // here, not when the option is clicked.
                    DialogueController.Instance.PushDialogue(new DialogueNode()
                    {
                        dialogueText = new List<string>
                        {
                            "Oh yeah? Whaddya gonna do about it?"
                        },
                        responses = new Dictionary<int, Response>()
                        {
                            {
                                1, new Response()
                                {
                                    responseText = () => "(Reason) The livelihood of the forest animals depends on those crystals.",
                                    action = () =>
                                    {
                                        response = 1;
                                    }
                                }
                            },
                            {
                                2, new Response()
                                {
                                    responseText = () => "(Pay 1000 gold) Maybe this will convince you to put the crystals back?",
                                    action = () =>
                                    {
                                        response = 2;
                                        Player.Instance.AddMoney(-1000);
                                    },
                                    enabled = GameSave.Instance.CurrentWorld.coins >= 1000
                                }
                            },
                            {
                                3, new Response()
                                {
                                    responseText = () => "(Fight) You asked for it!",
                                    action = () =>
                                    {
                                        response = 3;
                                    }                            
                                }
                            }
                        }
                    }, Continue);
                }
                yield return WaitForContinue();

                // By this point the chosen action has already run, including any money deduction,
                // so the cases only react to it.
                switch (response)
                {
                    // Leaves `deciding` true, so the loop goes round again with the other node.
                    case 1:
                        tellCrystal = true;
                        DialogueController.Instance.PushDialogue(new DialogueNode()
                        {
                            dialogueText = new List<string>
                            {
                                "What's that? The boss never said we was hurtin' animals! I got a bunny back home - I can't be a part of this no more."
                            }
                        }, Continue, true);
                        // The reply is pushed first and the bandit starts leaving 1.5 seconds
                        // later, while the line is still showing.
                        yield return new WaitForSeconds(1.5f);
                        bandits[2].CanMove = true;
                        // The path starts at the bandit's own position and then runs through the
                        // same two fixed waypoints used for every exit; on arrival the bandit's
                        // Active is set to false.
                        bandits[2].SetFullPath(new List<PathDescription>
                        {
                            new PathDescription()
                            {
                                location = bandits[2].transform.position
                            },
                            new PathDescription()
                            {
                                location = new Vector2(157.5f, 108f)
                            },
                            new PathDescription()
                            {
                                location = new Vector2(174.5f, 108f)
                            }
                        },
                        () =>
                        {
                            bandits[2].Active = false;
                        });
                        // Transform.Find needs a child named "Damage" on this bandit, otherwise
                        // the call returns null and gameObject throws.
                        bandits[2].transform.Find("Damage").gameObject.SetActive(false);
                        yield return new WaitForSeconds(1.5f);
                        // Waits 1.5 seconds first, then for the dialogue to be continued past the
                        // reply.
                        yield return WaitForContinue();
                        break;
                    // The gold was taken in the response action; this case only ends the loop,
                    // leaving `attack` false.
                    case 2:
                        deciding = false;
                        DialogueController.Instance.PushDialogue(new DialogueNode()
                        {
                            dialogueText = new List<string>
                            {
                                "Well now that you're speaking my language... Maybe I can make an exception this time."
                            }
                        }, Continue, true);
                        yield return WaitForContinue();
                        break;
                    case 3:
                        deciding = false;
                        DialogueController.Instance.PushDialogue(new DialogueNode()
                        {
                            dialogueText = new List<string>
                            {
                                "You're in for it now, kid!"
                            }
                        }, Continue, true);
                        // Set after the line is pushed but before waiting, so the chase below
                        // starts once the player continues.
                        attack = true;
                        yield return WaitForContinue();
                        break;
                    // Any other value, including the initial 0 when no action ran, ends the loop
                    // with `attack` false, so the handover branch below runs.
                    default:
                        deciding = false;
                        break;
                }
            }
            
            // The cinematic camera is turned off in both outcomes before the bandits move.
            cinCamera.gameObject.SetActive(false);
            if (attack)
            {
                // Each bandit is released and targeted at the player's transform, then switched to
                // the chase state.
                foreach (NPCAI thief in bandits)
                {
                    thief.CanMove = true;
                    thief.SetChaseTarget(Player.Instance.transform);
                    thief.SetAIState(AIState.Chase);
                }
            }
            else
            {
                // Spawned at the first bandit's position as one item 21006; the remaining
                // arguments are passed through as given.
                Pickup pickup =
                    Pickup.Spawn(bandits[0].transform.position.x, bandits[0].transform.position.y, bandits[0].transform.position.z,
                        21006, 1, false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f, 250f);
                // The flags are written only when the pickup reaches the player, not when it
                // spawns; this path also marks cutscene 4 as done.
                pickup.OnReachedPlayer += () =>
                {
                    GameSave.Instance.SetProgressBoolCharacter("CollectedGloriteCrystal", true);
                    GameSave.Instance.SetProgressBoolCharacter("TheSunDragonsProtectionCutscene4", true);
                };
                // Every bandit takes the same three-point route, but unlike the reasoning exit no
                // end callback clears Active.
                foreach (NPCAI thief in bandits)
                {
                    thief.CanMove = true;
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
                    // Both the Damage child and every Collider2D on the bandit are turned off, so
                    // the bandits leaving make no physics contact.
                    thief.transform.Find("Damage").gameObject.SetActive(false);
                    Collider2D[] cols = thief.GetComponents<Collider2D>();
                    foreach (Collider2D col in cols)
                    {
                        col.enabled = false;
                    }
                }
            }
            
            // Reached from both outcomes once the loop and branch have finished.
            Complete();
        }
    }
}
