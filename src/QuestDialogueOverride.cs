/*
 * Replaces an NPC's dialogue with a fixed line while one quest progress step is unfinished, and
 * marks that step done when the player picks either reply. It loads from outside through LoadQuest
 * and also on quest acceptance through OnAcceptQuest. CompleteProgress removes the override.
 */
namespace Wish
{
    using Sirenix.OdinInspector;
    using Sirenix.Utilities;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;

    public class QuestDialogueOverride : MonoBehaviour, IQuestItem
    {
        [SerializeField] private QuestAsset quest;
        [SerializeField] private string progressTrigger;

        [SerializeField] private NPCAI npc;

        [SerializeField] private string overrideText;

        public QuestAsset Quest => quest;
        public GameObject GameObject { get { return gameObject; } }

        private void OnEnable()
        {
            QuestList.OnAcceptQuest += OnQuestAccepted;
        }

        private void OnDisable()
        {
            QuestList.OnAcceptQuest -= OnQuestAccepted;
        }

        private void OnQuestAccepted(Quest accepted)
        {
            // Quests are matched by name, so only acceptance of this object's quest installs the
            // override.
            if (accepted.name == quest.name)
                LoadQuest(accepted);
        }

        public void LoadQuest(Quest questToLoad)
        {
            // A blank trigger means there is no step to track, so the NPC keeps its own dialogue.
            if (progressTrigger.IsNullOrWhitespace())
                return;

            // Once CompleteProgress has stored 1, this return stops the override from being
            // installed again.
            if(questToLoad.GetProgress(progressTrigger) >= 1f)
                return;

            // Both replies, keyed 1 and 2, run CompleteProgress, so either answer finishes the
            // step.
            npc.OverrideDialogue(new DialogueNode()
            {
                dialogueText = new List<string>() { overrideText },
                responses = new()
                {
                    {
                        1, new Response(){ responseText = () => "Thanks.", action = CompleteProgress }
                    },
                    {
                        2, new Response(){ responseText = () => "See ya!", action = CompleteProgress }
                    }
                }
            });
        }

        public void CompleteProgress()
        {
            Player.Instance.QuestList.GetQuest(quest.name).SetProgress(progressTrigger, 1f);

            npc.CancelDialogueOverride();
        }
    }
}
