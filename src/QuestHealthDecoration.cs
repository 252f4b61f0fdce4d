/*
 * A damageable decoration tied to one quest step. Dying sets that step's progress to 1 and hides
 * the decoration, and LoadQuest keeps it hidden while the stored value is at least 1. Enable
 * resets health and shows the first child and collider again; Disable hides both so it can no
 * longer be hit.
 */
namespace Wish
{
    using UnityEngine;

    public class QuestHealthDecoration : HealthDecoration, IQuestItem
    {
        [SerializeField] private QuestAsset quest;
        [SerializeField] private string progressTrigger;

        public QuestAsset Quest { get { return quest; } }
        public GameObject GameObject { get { return gameObject; } }

        public void LoadQuest(Quest questToLoad)
        {
            // Reads the stored float. A missing key or null bytes restore the decoration at full
            // health.
            if(questToLoad.progress.TryGetValue(progressTrigger, out byte[] value))
            {
                if (value != null && System.BitConverter.ToSingle(value, 0) >= 1)
                {
                    Disable();
                    return;
                }
            }

            Enable();
        }

        public override void Die()
        {
            if (deathSound)
                AudioManager.Instance.PlayOneShot(deathSound, transform.position, 0.25f, 0.1f, 1, 1);

            // Sets both the live quest and the current save to 1, matching what LoadQuest checks.
            Player.Instance.QuestList.GetQuest(quest.name).progress[progressTrigger] = System.BitConverter.GetBytes(1f);
            SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData[quest.name][progressTrigger] = System.BitConverter.GetBytes(1f);

            Disable();
        }

        protected void Enable()
        {
            // Health is restored and the bar is hidden at value 1, so a re-enabled decoration
            // starts undamaged.
            _currentHealth = health;

            if (_healthSlider)
            {
                _healthSlider.value = 1;
                _healthSlider.gameObject.SetActive(false);
            }

            transform.GetChild(0).gameObject.SetActive(true);
            GetComponent<Collider2D>().enabled = true;

            this.enabled = true;
        }

        protected void Disable()
        {
            transform.GetChild(0).gameObject.SetActive(false);
            GetComponent<Collider2D>().enabled = false;

            this.enabled = false;
        }
    }
}
