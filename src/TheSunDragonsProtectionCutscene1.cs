using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Takes the player to DragonsMeet for the dragon's call, then returns them to the scene and
    /// spot they left.
    /// </summary>
    public class TheSunDragonsProtectionCutscene1 : Cutscene
    {
        /// <summary>
        /// Saved before the first scene change so the last ChangeScene can send the player back.
        /// </summary>
        private string currentScene;
        private Vector2 currentPosition;
        
        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
            Player.Instance.Invincible = false;
        }

        protected override IEnumerator SceneRoutine()
        {
            // Holds the chosen reply: 0 to accept, 1 to decline. It stays 0 if neither action
            // runs.
            var response = 0;
            UIHandler.Instance.HideAllUI(false, true);
            
            // Turned back off in Complete.
            Player.Instance.Invincible = true;
            Player.Instance.facingDirection = Direction.South;
            
            currentScene = ScenePortalManager.ActiveSceneName;
            currentPosition = Player.Instance.transform.position;
            
            yield return new WaitForSeconds(1f);
            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox("");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>()
                {
                    "Listen to my words, XX...[]"
                },
                
            }, Continue, false, false);
            yield return WaitForContinue();

            // The player is hidden and zoomed to 2 in this callback. The return trip restores
            // graphics and Settings.Zoom.
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector3(114, 112.9725f, 0), "DragonsMeet", Continue, null, () =>
            {
                Player.Instance.HideGraphics();
                Player.Instance.SetZoom(2f, false);
            }, true, 1);
            yield return WaitForContinue();
            
            response = 0;
            DialogueController.Instance.SetDefaultBox("");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>()
                {
                    "I can sense your power growing. Your service to Sun Haven has been notable, but today " +
                    "the safety of Sun Haven depends on you.",
                }, 
                responses = new Dictionary<int, Response>()
                {
                    {1, new Response {responseText = () => "I'm on my way!", action = () =>
                    {
                        // Option 1 maps to 0 and option 2 to 1. The switch below picks the
                        // dragon's reply from that value.
                        response = 0;
                    }}},
                    {2, new Response {responseText = () => "I'm sorry, I can't right now.", action = () =>
                    {
                        response = 1;
                    }}}
                }
            }, () => Continue(), false, false);
            yield return WaitForContinue();

            var dialogue = "";
            switch (response)
            {
                case 0:
                    dialogue = "Farewell, XX.";
                    break;
                case 1:
                    dialogue = "XX, Sun Haven needs you. There is no choice in this matter.";
                    break;
            }
            
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    dialogue
                }
                
            }, Continue, true, false);
            // The quests change while the last line is still shown, not after it closes, and they
            // change whatever the reply was.
            Player.Instance.QuestList.CompleteQuest("TheSunDragonsProtection3Quest");
            Player.Instance.QuestList.StartQuest("TheSunDragonsProtection4Quest");
            
            yield return WaitForContinue();

            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(currentPosition, currentScene, () => Continue(), null, () =>
            {
                Player.Instance.ShowGraphics();
                Player.Instance.SetZoom(Settings.Zoom, false);
            },true, 1f);
            yield return WaitForContinue();
            Complete();
        }
    }
}
