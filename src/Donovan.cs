/*
 * An NPC with a static dialogue table keyed by string. The current key is also static, so all
 * Donovan instances share it. Interacting shows the dialogue bust, calls Talk with that key and
 * pauses the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Wish
{
    public class Donovan : NPCAI
    {
        /// <summary>
        /// Each entry pairs a list of lines with response options; the "default" entry has one line
        /// and null responses.
        /// </summary>
        private static Dictionary<string, (List<string> lines, List<(string option, UnityAction<BaseEventData> action)> responses)> _dialogueTree = new Dictionary<string, (List<string>, List<(string, UnityAction<BaseEventData>)>)>()
        {
            {
                "default", (new List<string>()
                {
                    "Nothing like a nice bone to hit the spot, this is exactly what I need! Thanks, I'll remember this.",
                }, null)
            },
        };

        protected static string _currentDialogueKey = "default";
        
        public override void Interact(int interactType)
        {
            DialogueController.Instance.SetDialogueBustVisuals(_bust, name, true);
            Talk(_currentDialogueKey, false);
            Player.Instance.Pause();
        }

        /// <summary>
        /// Acts only when cancelDialogue is true, and then cancels the active dialogue; Interact
        /// passes false.
        /// </summary>
        public static void Talk(string key, bool cancelDialogue = true)
        {
            if (cancelDialogue)
            {
                DialogueController.Instance.CancelDialogue(true, null, true);
            }
        }
    }
}
