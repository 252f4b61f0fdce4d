/*
 * Walks the player to Charon, shows his dialogue with a single response, and chains into the third
 * cutscene only when that response was picked. Initialize moves the quest chain from the second
 * quest to the third. When the third quest is already held, it also clears the saved character
 * flags for cutscenes 2 and 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class JourneyToWithergateCutscene2 : Cutscene
    {
        [SerializeField] private List<PathDescription> playerPath;
        private bool complete;
        [SerializeField] private Cutscene journeyToWithergateCutscene3;

        public override void Initialize()
        {
            base.Initialize();
            // This check runs before the quest switch below, so the call that starts quest 3 does
            // not clear the flags; only a later Initialize does.
            if (Player.Instance.QuestList.HasQuest("JourneyToWithergate3Quest"))
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("JourneyToWithergateCutscene2", false);
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("JourneyToWithergateCutscene3", false);
            }

            if (Player.Instance.QuestList.HasQuest("JourneyToWithergate2Quest"))
            {
                Player.Instance.QuestList.CompleteQuest("JourneyToWithergate2Quest");
                Player.Instance.QuestList.StartQuest("JourneyToWithergate3Quest");
            }
        }

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
            if (complete)
            {
                // If Complete runs without the response having been chosen, complete stays false
                // and the third cutscene is not started.
                journeyToWithergateCutscene3.Begin();
            }
        }

        protected override IEnumerator SceneRoutine()
        {
            Player.Instance.SetFullPath(playerPath, 4f, delegate ()
            {
                Player.Instance.facingDirection = Direction.North;
                Continue();
            });
            yield return WaitForContinue();

            yield return new WaitForSeconds(.9f);

            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox("Charon");
            string charonText = "Eh? Ah... a traveler. Much time has passed since I last saw one such as yourself.[]You seek entry to the City of Darkness, yes? I am honorbound by the Demon King Minos to ferry wayward souls to Withergate until my debt is paid.[]Come aboard, traveler. Let us embark.";
            yield return DialogueSingle(charonText, new List<(string, UnityEngine.Events.UnityAction)>
            {
                ("I'm ready.", delegate ()
                {
                    complete = true;
                    Continue();
                })
            });
            yield return WaitForContinue();
            Complete();
        }
    }
}
