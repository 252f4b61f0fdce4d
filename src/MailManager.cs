using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Loads every MailAsset under Resources "Mail Assets", keyed by asset name. The same name is
    /// the character progress flag that marks a letter as opened.
    /// </summary>
    public class MailManager : SingletonBehaviour<MailManager>
    {
        //All possible mail in the game
        public MailAsset[] AllMail { get; set; }

        private Dictionary<string, MailAsset> mailDictionary = new Dictionary<string, MailAsset>();

        private void Awake()
        {
            AllMail = Resources.LoadAll<MailAsset>("Mail Assets");
            foreach (MailAsset mail in AllMail)
                mailDictionary[mail.name] = mail;

            // If the player is not set up yet, mail is sent once the owning player initializes.
            if (Player.Instance)
                UpdateMailForDay();
            else
                Player.OnPlayerInitializedAsOwner += UpdateMailForDay;
        }

        //Returns mail if the mail list contains it.
        //Otherwise returns null.
        public MailAsset GetMail(string name)
        {
            if (!mailDictionary.TryGetValue(name, out var foundMail))
                return null;
            return foundMail;
        }

        //Sends all valid mail in the mail list to the player
        public void UpdateMailForDay()
        {
            // A letter is sent only when it is not yet opened, its relationship requirement is
            // met, and every character and world progress ID is set.
            foreach (var mail in AllMail)
            {
                //Make sure the mail isn't already opened
                if (GameSave.Instance.GetProgressBoolCharacter(mail.name))
                    continue;

                //Check for mail relationship requirement
                if (mail.hasRelationshipRequirement && (!GameSave.Instance.CurrentSave.characterData.Relationships.ContainsKey(mail.npcRelationship.NPCname) ||
                    GameSave.Instance.CurrentSave.characterData.Relationships[mail.npcRelationship.NPCname] < mail.npcRelationship.relationship))
                    continue;

                bool progressMet = true;

                //Check for character specific progress
                foreach (var progress in mail.characterProgressIDs)
                {
                    if (!GameSave.Instance.GetProgressBoolCharacter(progress.progressID))
                    {
                        progressMet = false;
                        break;
                    }
                }

                if (!progressMet)
                    continue;

                //Check for world specific progress
                foreach (var progress in mail.worldProgressIDs)
                {
                    if (!GameSave.Instance.GetProgressBoolWorld(progress.progressID))
                    {
                        progressMet = false;
                        break;
                    }
                }

                if (!progressMet)
                    continue;

                //Send the current mail
                Player.Instance.SendMail(mail);
            }
        }
    }
}
