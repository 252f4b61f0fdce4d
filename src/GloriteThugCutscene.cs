/*
 * Runs a scripted confrontation in which three NPCs speak in turn and the player makes a permanent
 * yes-or-no choice about Stephen. The assets object is hidden on enable, shown for the routine and
 * hidden again in Complete. The choice is written to the game save as the AcceptGloriteThug flag
 * and also copied into a local index that picks the closing lines for Nathaniel and Roza. Each
 * dialogue passes Continue as its callback and is followed by WaitForContinue, which keeps the
 * lines strictly in sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class GloriteThugCutscene : Cutscene
    {
        [SerializeField] private GameObject assets;
        
        [SerializeField] private PathDescription playerPath;

        [SerializeField] private NPCAI nathaniel;
        [SerializeField] private NPCAI roza;
        [SerializeField] private NPCAI gloriteThug;

        private void OnEnable()
        {
            assets.SetActive(false);
        }

        public override void Complete()
        {
            base.Complete();
            assets.SetActive(false);
            UIHandler.Instance.ShowAllUI(false);
        }

        protected override IEnumerator SceneRoutine()
        {
            // Local choice index shared with the response lambdas below: 0 means accepted, 1 means
            // refused.
            int response = 0;
            
            assets.SetActive(true);
            Player.Instance.SetPosition(playerPath.location);
            Player.Instance.facingDirection = Direction.East;
            yield return new WaitForSeconds(1f);
            
            DialogueController.Instance.SetDialogueBustVisuals(gloriteThug.Bust, gloriteThug.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "Please, give me another chance. My name is Stephen. Put me to work in your town - I'll do anything!",
                    
                }
            }, Continue, true, false);
            yield return WaitForContinue();
            
            DialogueController.Instance.SetDialogueBustVisuals(roza.Bust, roza.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "We can't have criminals like him walking free in Sun Haven.",
                    
                }
            }, Continue, true, false);
            yield return WaitForContinue();
            
            nathaniel.FacingDirection = Direction.West;
            // Nathaniel's bust is set with his _bustOffset, unlike the other speakers here, who
            // use the overload without an offset.
            DialogueController.Instance.SetDialogueBustVisuals(nathaniel.Bust, nathaniel._bustOffset, nathaniel.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "XX, did you witness him illegally collecting glorite? What do you think we should do?",
                    
                }
            }, Continue, true, false);
            yield return WaitForContinue();
            
            response = 0;
            // The choice prompt uses the default box rather than an NPC bust.
            DialogueController.Instance.SetDefaultBox();
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "<i>Will you let Stephen join Sun Haven? (You cannot undo this decision)",
                    
                },
                responses = new Dictionary<int, Response>()
                {
                    { 1, new Response() 
                    {
                        responseText = (() => "Everyone deserves a second chance!"),
                        action = (() =>
                        {
                            // Choosing key 1 saves the flag as true and sets response to 0, so the
                            // switch below picks the accepting lines.
                            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("AcceptGloriteThug", true);
                            response = 0;
                        })
                    }},
                    { 2, new Response() 
                    {
                        responseText = (() => "I saw him with my own eyes, he's guilty."),
                        action = (() =>
                        {
                            // Key 2 saves false and sets response to 1, selecting the refusal
                            // lines.
                            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("AcceptGloriteThug", false);
                            response = 1;
                        })
                    }},
                }
            }, Continue, true, false);
            yield return WaitForContinue();

            string nathanDialogue = "";
            string rozaDialogue = "";
            // Both strings start empty; since response is only ever set to 0 or 1 in this routine,
            // one of the two cases always fills them.
            switch (response)
            {
                case 0:
                    nathanDialogue = "I trust XX's judgement. Come with me";
                    rozaDialogue = "If you say so...";
                    break;
                case 1:
                    nathanDialogue = "Roza, you heard XX. Take him away.";
                    rozaDialogue = "With pleasure.";
                    break;
            }

            // Nathaniel turned west to address the player earlier and is turned north again before
            // his verdict.
            nathaniel.FacingDirection = Direction.North;
            DialogueController.Instance.SetDialogueBustVisuals(nathaniel.Bust, nathaniel._bustOffset, nathaniel.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    nathanDialogue,
                    
                }
            }, Continue, true, false);
            yield return WaitForContinue();
            
            DialogueController.Instance.SetDialogueBustVisuals(roza.Bust, roza.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    rozaDialogue,
                    
                }
            }, Continue, true, false);
            yield return WaitForContinue();
            
            // The fade is given Continue as its callback, so Complete, which hides the assets,
            // runs only after the fade reports back.
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60, Continue); 
            yield return WaitForContinue();
            
            Complete();
        }
    }
}
