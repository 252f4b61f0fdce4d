using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The marker above an NPC or board: a quest offer ("!"), a quest ready to turn in, or nothing.
    /// At most one of the two icons is shown.
    /// </summary>
    public class NPCQuestIcons : MonoBehaviour
    {
        [SerializeField] private GameObject questReadyIcon;
        [SerializeField] private GameObject questCompleteIcon;

        /// <summary>
        /// True while the turn-in marker is shown.
        /// </summary>
        public bool QuestIsComplete { get; private set; }

        /// <summary>
        /// Shows the quest-offer icon.
        /// </summary>
        public void QuestReady()
        {
            QuestIsComplete = false;
            SetIcons(true, false);
        }

        /// <summary>
        /// Shows the turn-in icon.
        /// </summary>
        public void QuestComplete()
        {
            QuestIsComplete = true;
            SetIcons(false, true);
        }

        /// <summary>
        /// Hides both icons.
        /// </summary>
        public void NoQuest()
        {
            QuestIsComplete = false;
            SetIcons(false, false);
        }

        private void SetIcons(bool ready, bool complete)
        {
            if (questReadyIcon)
            {
                questReadyIcon.SetActive(ready);
            }
            if (questCompleteIcon)
            {
                questCompleteIcon.SetActive(complete);
            }
        }
    }
}
