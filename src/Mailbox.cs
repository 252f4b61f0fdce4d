/*
 * Lets the player read queued mail one letter at a time from the character save. Update polls the
 * mail count to show or hide the bubble. Interact either shows a no-mail dialogue or opens the
 * first entry. OpenMail removes that entry, marks it read and displays its rewards.
 * FinishOpeningMail grants the items and quest, and runs when moving to the next letter or ending
 * the interaction.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Wish
{
    public class Mailbox : Decoration, IInteractable
    {
        [SerializeField]
        private GameObject ui;
        [SerializeField]
        private MailUI mailUI;

        private bool interacting;
        private bool hasMail;
        private MailData currentMail;
        private string currentMailName;

        protected override void Awake()
        {
            base.Awake();
            ui.SetActive(false);
            mailUI.mailBubble.SetActive(false);
        }

        protected void Update()
        {
            // Checking only when frameCount mod 20 equals 6 reads the save every 20th frame, which
            // is three times a second at 60 fps.
            if (Time.frameCount % 20 == 6)
            {
                hasMail = GameSave.Instance.CurrentSave.characterData.Mail.Count > 0;
                mailUI.mailBubble.SetActive(hasMail);
            }
        }

        public void Interact(int interactType)
        {
            if (interacting)
                return;

            if (GameSave.Instance.CurrentSave.characterData.Mail.Count <= 0)
                Player.Instance.PausePlayerWithDialogue("mailbox", "There is no mail at this time.");
            else
                OpenMail();
        }

        private void OpenMail()
        {
            AudioManager.Instance.PlayOneShot(Prefabs.Instance.mailBoxOpenSound, transform.position, 0.25f, 0.1f);
            //Open the mail on the top of the stack
            var kvp = GameSave.Instance.CurrentSave.characterData.Mail.First();
            currentMail = kvp.Value;
            currentMailName = kvp.Key;

            // Every occurrence of XX in the mail asset's message is replaced with the character
            // name.
            mailUI.messageTMP.text = Regex.Replace(MailManager.Instance.GetMail(currentMailName).message, "XX", GameSave.Instance.CurrentSave.characterData.characterName);
            // The entry is removed before any rewards are granted, so the letter can't be shown
            // again. currentMail keeps its data for FinishOpeningMail.
            GameSave.Instance.CurrentSave.characterData.Mail.Remove(currentMailName);

            UIHandler.Instance.OpenUI(ui, ui.transform.parent);

            // The character flag named after the mail is what MailManager.UpdateMailForDay checks
            // to skip mail that has already been opened.
            GameSave.Instance.SetProgressBoolCharacter(currentMailName, true);
            // All reward slots are hidden, then one slot is shown per item. Mail item i maps to
            // itemImages[i], so a letter can't carry more items than there are slots.
            foreach (var icon in mailUI.itemImages)
                icon.gameObject.SetActive(false);
            if (currentMail.items != null)
                for (int i = 0; i < currentMail.items.Count; i++)
                {
                    var itemAmount = currentMail.items[i];
                    var itemImage = mailUI.itemImages[i];
                    itemImage.gameObject.SetActive(true);
                    itemImage.Initialize(itemAmount.item);
                    // An amount of zero or less shows no count text.
                    itemImage.SetAmount(itemAmount.amount > 0 ? itemAmount.amount.ToString() : "", itemAmount.amount);
                }
            interacting = true;
        }

        public void OpenNextMail()
        {
            // The rewards of the letter just viewed are granted before OpenMail replaces
            // currentMail.
            FinishOpeningMail();

            if (GameSave.Instance.CurrentSave.characterData.Mail.Count > 0)
                OpenMail();
            else
                EndInteract(0);
        }

        public void EndInteract(int interactType)
        {
            if (interacting)
            {
                UIHandler.Instance.CloseExternalUI(ui);
                interacting = false;
                FinishOpeningMail();
            }
        }

        private void FinishOpeningMail()
        {
            // currentMail is nulled at the end, so a later EndInteract after OpenNextMail grants
            // nothing a second time.
            if (currentMail != null)
            {
                if (currentMail.items != null)
                    foreach (var itemAmount in currentMail.items)
                        Player.Instance.Inventory.AddItem(itemAmount.item, itemAmount.amount);

                var mailAsset = MailManager.Instance.GetMail(currentMailName);
                // A quest is started only for mail assets that name one.
                if (mailAsset.questToStart != null) {
                    Player.Instance.QuestList.StartQuest(mailAsset.questToStart, null, false);
                }
            }

            currentMail = null;
        }

        public void Target() { }

        public void UnTarget() { }

        public override InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(size.x / 6, -5f / 1000, -5f / 1000) + new Vector3(0, 0.5f * Mathf.Sqrt(2), -0.5f * Mathf.Sqrt(2)),
                    interactionText = new System.Collections.Generic.List<string>() { "Mailbox" }
                };
            }
        }
    }
}
