/*
 * Drives the farm mailbox through the player's own input and checks the character's mail
 * dictionary, progress flags, item counts and quest log as letters arrive, are read and are
 * closed. Every test starts from the constructor's world, where the player has walked from town
 * onto the farm and the mail holds only the welcome letter. PlaceMailbox must run before
 * PressInteract, because the player has to stand beside the mailbox for a frame before the key
 * press can reach it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Wish;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// The mailbox the world's setup sets on the farm, which a new game walks to from town.
    /// </summary>
    public class MailTests : WorldRig
    {
        /// <summary>
        /// Placing the player on the ToFarm object and running two seconds of engine time completes
        /// the move to the farm, so the lookups in the tests find the farm's mailbox, crafting
        /// table and record player.
        /// </summary>
        public MailTests()
        {
            Start(Speed.x0);
            Player.Instance.transform.position = GameObject.Find("ToFarm").transform.position;
            Engine.Run(2f);
        }

        /// <summary>
        /// An expression-bodied property is read again on every access, so it always follows the
        /// save that is current at that moment.
        /// </summary>
        static CharacterData Character => GameSave.Instance.CurrentSave.characterData;

        static int Count(int id) => PlayerWorld.Count(id);

        static void Click(GameObject go) => PlayerWorld.Click(go);

        /// <summary>
        /// The farm's mailbox, with the player standing at it.
        /// </summary>
        static Mailbox PlaceMailbox()
        {
            Mailbox mailbox = Object.FindObjectOfType<Mailbox>();
            // The half-unit offset to the right and down puts the player beside the mailbox, and
            // the single step lets that position register before any input arrives.
            Player.Instance.transform.position = mailbox.transform.position + new Vector3(0.5f, -0.5f, 0f);
            Engine.Step();
            return mailbox;
        }

        static void PressInteract()
        {
            // Press and release are stepped separately, so the key is down in one frame and up in
            // the next and counts as one interaction.
            Input.Press(KeyCode.F);
            Engine.Step();
            Input.Release(KeyCode.F);
            Engine.Step();
        }

        [Fact]
        public void TheDaysLetterArrivesIsReadAndItsItemsAreGrantedOnce()
        {
            // Opening the letter already empties the mail and sets the progress flag named after
            // it, but the items are granted only when Next closes the panel.
            Assert.Equal(new[] { "Welcome" }, Character.Mail.Keys);
            Assert.NotNull(Object.FindObjectOfType<CraftingTable>());
            Assert.NotNull(Object.FindObjectOfType<RecordPlayer>());
            Mailbox mailbox = PlaceMailbox();
            Engine.Run(0.5f);
            Assert.True(mailbox.transform.Find("MailBubble").gameObject.activeSelf);

            GameObject panel = mailbox.transform.Find("MailPanel").gameObject;
            PressInteract();
            Assert.True(panel.activeInHierarchy);
            Assert.Equal("Welcome to town, Ana!", panel.transform.Find("Message").GetComponent<TextMeshProUGUI>().text);
            Assert.Empty(Character.Mail);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("Welcome"));

            Click(panel.transform.Find("Next").gameObject);
            Assert.False(panel.activeInHierarchy);
            Assert.Equal(5, Count(2003));

            // Ending the interaction and then recomputing the day's mail must leave the mail empty
            // and the count at 5, so a read letter is neither delivered again nor paid out twice.
            mailbox.EndInteract(0);
            MailManager.Instance.UpdateMailForDay();
            Assert.Empty(Character.Mail);
            Assert.Equal(5, Count(2003));
        }

        [Fact]
        public void ALetterWaitsForItsFlagsAndRelationship()
        {
            // With the world flag set and the relationship at 9, only the flag-gated letter joins
            // the welcome letter; raising it to 10 then lets the relationship-gated letter arrive
            // as well.
            GameSave.Instance.SetProgressBoolWorld(MailScene.ToolShedFlag, true);
            Character.Relationships["Lynn"] = 9;
            MailManager.Instance.UpdateMailForDay();
            // The keys go through a SortedSet, so the check does not depend on the dictionary's
            // order.
            Assert.Equal(new[] { "PlankOrder", "Welcome" }, new SortedSet<string>(Character.Mail.Keys));

            Character.Relationships["Lynn"] = 10;
            MailManager.Instance.UpdateMailForDay();
            Assert.Contains("LynnThanks", Character.Mail.Keys);
        }

        [Fact]
        public void ALettersQuestJoinsTheQuestLogOnce()
        {
            GameSave.Instance.SetProgressBoolWorld(MailScene.ToolShedFlag, true);
            MailManager.Instance.UpdateMailForDay();
            Mailbox mailbox = PlaceMailbox();
            GameObject panel = mailbox.transform.Find("MailPanel").gameObject;
            PressInteract();
            // The first Next moves from the welcome letter to the second letter; its quest is
            // added and its two items are granted only on the second Next, which closes the panel.
            Click(panel.transform.Find("Next").gameObject);
            Assert.Equal("Ana, could you make me some planks?", panel.transform.Find("Message").GetComponent<TextMeshProUGUI>().text);
            Assert.False(Player.Instance.QuestList.HasQuest("PlankOrderQuest"));

            Click(panel.transform.Find("Next").gameObject);
            Assert.False(panel.activeInHierarchy);
            Assert.True(Player.Instance.QuestList.HasQuest("PlankOrderQuest"));
            Assert.Equal("Plank Order", Assert.Single(Player.Instance.QuestList.questLog).Value.questPanel.questNameTMP.text);
            Assert.Equal(2, Count(2002));

            // After ending the interaction, recomputing the mail and stepping a frame, the log
            // must still hold one quest and the count must stay at 2.
            mailbox.EndInteract(0);
            MailManager.Instance.UpdateMailForDay();
            Engine.Step();
            Assert.Empty(Character.Mail);
            Assert.Single(Player.Instance.QuestList.questLog);
            Assert.Equal(2, Count(2002));
        }

        [Fact]
        public void AnEmptyMailboxSaysSoAndOpensNothing()
        {
            // Interacting with no mail still pauses the player, but the panel stays inactive.
            Character.Mail.Clear();
            GameObject panel = PlaceMailbox().transform.Find("MailPanel").gameObject;
            PressInteract();
            Assert.False(panel.activeSelf);
            Assert.True(Player.Instance.Paused);
        }
    }
}
