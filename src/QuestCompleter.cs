/*
 * On scene load, completes questToComplete if the player has it, then starts nextQuest when one is
 * set. Nothing changes when the player lacks the quest.
 */
using QFSW.QC;

namespace Wish
{
    public class QuestCompleter : UnityEngine.MonoBehaviour, IInitializeOnSceneLoad
    {
        public QuestAsset questToComplete;
        
        public QuestAsset nextQuest;
        
        public void Initialize()
        {
            if (Player.Instance.QuestList.HasQuest(questToComplete.name))
            {
                Player.Instance.QuestList.CompleteQuest(questToComplete.name);
                
                if(nextQuest != null)
                    Player.Instance.QuestList.StartQuest(nextQuest.name);
            }
        }

        public int Order => 1001;
    }
}
