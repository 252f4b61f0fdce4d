/*
 * Runs a scripted hangout with Lynn in Town9 in which the player's answers raise or lower her
 * relationship. SceneRoutine changes scene, and the scene-change callback creates a temporary Lynn
 * and calls Continue, so she exists before any choice can affect her. A series of dialogue helpers
 * then runs one after another, each waited on with yield return. A black fade calls Continue, and
 * Complete restores the UI and destroys the temporary NPC.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class LynnHangoutCutscene1 : Cutscene
    {
        /// <summary>
        /// Set in the scene-change callback and read by the relationship lambdas and by Complete's
        /// DestroyTemporaryNPC.
        /// </summary>
        NPCAI lynnAI;
        protected override IEnumerator SceneRoutine()
        {
            // Lynn stands two units left of the player's arrival point, and the two face each
            // other.
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(412f, 274.4753f), "Town9", null, null,
                () =>
                {
                    lynnAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lynn", new Vector3(410, 274.4753f), "Town9");
                    lynnAI.FacingDirection = Direction.East;
                    Player.Instance.facingDirection = Direction.West;

                    Continue();
                }, true, 1f);

            // Returns only after the callback above has created Lynn and called Continue, so
            // lynnAI is set for every later step.
            yield return WaitForContinue();

            yield return new WaitForSeconds(1f);

            // Resets the dialogue state before the first chain runs.
            DialogueController.Instance.ResetDialogue();
            yield return DialogueTreeChain(
                "Thanks for inviting me, XX. I was surprised when you asked, but it's nice to get my head out of the forge once in a while.",
                new List<(string, UnityAction)> {
                    ("How is your apprenticeship going?", null),
                    ("How are you settling into town?", null),
                },
                new List<string>{
                "Solon tells me I'm doing well, but I don't know. Sometimes I can barely keep up.",
                "I guess I know Sun Haven pretty well by now, but I still miss my home a lot. My family, too. I don't quite know where I fit in here."
                },
                new List<List<(string, UnityAction)>> {
                    // In each pair the first answer adds 2 and the second adds -1; entries whose
                    // action is null change no relationship.
                    new List<(string, UnityAction)>{
                        ("At least you're keeping up at all.", () => { lynnAI.AddRelationship(2, 0); }),
                        ("Do you think this is right for you?", () => { lynnAI.AddRelationship(-1, 0); })
                    },
                    new List<(string, UnityAction)>{
                        ("I think you're fitting in fine!", () => { lynnAI.AddRelationship(2, 0); }),
                        ("I could tell you were having some trouble.", () => { lynnAI.AddRelationship(-1, 0); })
                    }
                },
                new List<List<string>> {
                    new List<string>{
                        "That's true. I could stand to remember that more often.",
                        "If you're suggesting I should quit, you can stop right there. I can't imagine letting my mother down.",
                    },
                    new List<string>{
                        "Aw, really? Maybe I'm just overthinking it. Thanks XX!",
                        "You can tell? Oh... Is that why you invited me out? On second thought, please don't answer that.",
                    }
                }
            );

            // Same structure; here only the farm branch changes the relationship, and both town
            // answers are passed null actions.
            yield return DialogueTreeChain(
                "You know, I'm glad you moved here so soon after me. This way, it's less like I'm the outsider trying to fit in." +
                "[]It almost feels like we're in this together... Oh, but I don't mean 'together' together! Not like that!" +
                "[]Um, anyway..." +
                "[]So how is your farm?",
                new List<(string, UnityAction)> {
                    ("I have been hard at work on the farm.", null),
                    ("I've been keeping busy outside of the farm.", null),
                },
                new List<string>{
                "I bet you have! Not to be too presumptuous, but I really love fresh vegetables.",
                "Oh? So what have you been doing instead?"
                },
                new List<List<(string, UnityAction)>> {
                    // Follow-ups to the farm answer: offering vegetables adds 2 and selling for
                    // profit adds -1.
                    new List<(string, UnityAction)>{
                        ("I'll bring you some!", () => { lynnAI.AddRelationship(2, 0); }),
                        ("I sell all my crops for profit.", () => { lynnAI.AddRelationship(-1, 0); })
                    },
                    new List<(string, UnityAction)>{
                        ("I've been keeping busy around town.", null),
                        ("I've been exploring the world.", null),
                    }
                },
                new List<List<string>> {
                    new List<string>{
                        "You would, for me? That would be great!",
                        "Oh, sure, of course. It's your living. I understand.",
                    },
                    new List<string>{
                        "Oh, Nathaniel mentioned something about that! It sounds like you're making quite a name for yourself around here." +
                        "[]Being a town figure like you or Nathaniel sounds like too much. I've got enough on my mind as it is.",
                        "Wow, I've only been exploring Sun Haven. I haven't even considered going outside of town yet. If I'm being honest, that sounds like too much. I've got enough on my mind as it is."
                    }
                }
            );

            // Both answers only move the conversation on; neither has an action.
            yield return DialogueSingle(
                "You know, it sounds like you're fitting in really easily here. XX, can I ask you something? It's kind of serious, so please don't tease me.",
                new List<(string, UnityAction)>
                {
                    ( "Go ahead.", null ),
                    ( "What is it?", null ),
                }
            );
            // The replies list matches the choices by index, so the supportive answer (+2) gets
            // the grateful reply and the doubting one (-1) gets the thoughtful one.
            yield return DialogueSingleWithResponse(
                "Do... do you think I should have moved here to be an apprentice?" +
                "[]I think I'm a good blacksmith, but I wonder what would have happened if Solon had chosen someone else." +
                "[]Maybe someone else would do a better job than me. Solon is a master, after all. He could apprentice anyone in the world." +
                "[]I just don't feel like I deserve to be here. Am I thinking about it too much, or did I really make a mistake?",
                new List<(string, UnityAction)>
                {
                    ( "You deserve to be here more than anyone!", () => { lynnAI.AddRelationship(2, 0); } ),
                    ( "If you were meant to be here, would you be doubting yourself?", () => { lynnAI.AddRelationship(-1, 0); }  ),
                },
                new List<string>
                {
                    "You mean it, and you're not teasing? Wow... I think I really needed to hear that. Thank you XX, you're a great friend.",
                    "Sheesh... I never thought of that before. You might be right. I have a lot of thinking to do."
                }
            );

            // Only the second answer adds to the relationship, by 1. Unlike the earlier calls,
            // this one passes an extra true argument.
            yield return DialogueSingleWithResponse(
                "I still have some work to finish today, so I should be getting back now. Are you ready to go?",
                new List<(string, UnityAction)>
                {
                    ( "Sounds good.", null ),
                    ( "I wish we could stay all day.", () => { lynnAI.AddRelationship(1, 0); } ),
                },
                new List<string>
                {
                    "This was fun, XX. Thanks for taking me out!",
                    "Oh my goodness, I never know what to say when you're so nice to me!" +
                        "[]This was fun, XX. Thanks for taking me out."
                },
                true
            );

            // Continue is passed as the fade's callback, so the wait below ends when the fade
            // calls it.
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60, Continue);

            yield return WaitForContinue();

            Complete();
        }

        /// <summary>
        /// Shows the UI again and removes the temporary Lynn created in SceneRoutine.
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
            // Passes the same lynnAI instance that InstantiateTemporaryNPC returned when Lynn was
            // created.
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(lynnAI);
        }
    }
}
