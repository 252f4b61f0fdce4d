/*
 * A quest crop that stays shown until its quest's progressTrigger value reaches 1, and sets that
 * value itself when watered. LoadQuest reads stored progress to choose Enable or Disable, while
 * Water writes the value and hides the crop.
 */
namespace Wish
{
    using UnityEngine;

    public class QuestCrop : Decoration, IQuestItem
    {
        [SerializeField] private QuestAsset quest;
        [SerializeField] private string progressTrigger;

        public QuestAsset Quest { get { return quest; } }
        public GameObject GameObject { get { return gameObject; } }

        public void LoadQuest(Quest questToLoad)
        {
            // Progress is stored as bytes holding a float. A missing key or null bytes leave the
            // crop enabled.
            if (questToLoad.progress.TryGetValue(progressTrigger, out byte[] value))
            {
                if (value != null && System.BitConverter.ToSingle(value, 0) >= 1)
                {
                    Disable();
                    return;
                }
            }

            Enable();
        }

        public bool Water()
        {
            // Writes to the live quest and to the current save data, so both hold the completed
            // value.
            Player.Instance.QuestList.GetQuest(quest.name).progress[progressTrigger] = System.BitConverter.GetBytes(1f);
            SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData[quest.name][progressTrigger] = System.BitConverter.GetBytes(1f);

            Disable();

            return true;
        }

        protected void Enable()
        {
            // The position is updated before the graphics are shown again.
            UpdatePosition();

            graphics.gameObject.SetActive(true);

            this.enabled = true;
        }

        protected void Disable()
        {
            graphics.gameObject.SetActive(false);

            this.enabled = false;
        }
    }
}
