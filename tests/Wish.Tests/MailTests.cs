using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Wish;
using Xunit;

namespace Wish.Tests
{
    public class MailTests : PlayerWorld
    {
        static Mailbox PlaceMailbox()
        {
            Mailbox mailbox;
            using (Engine.Build())
            {
                mailbox = Object.Instantiate(MailScene.MailboxPrefab(), new Vector3(0.5f, 0, 0), Quaternion.identity);
            }
            Engine.Step();
            return mailbox;
        }

        static void PressInteract()
        {
            Input.Press(KeyCode.F);
            Engine.Step();
            Input.Release(KeyCode.F);
            Engine.Step();
        }

        [Fact]
        public void TheDaysLetterArrivesIsReadAndItsItemsAreGrantedOnce()
        {
            using (Engine.Build())
            {
                MailScene.AddMailManager();
            }
            Assert.Equal(new[] { "Welcome" }, Character.Mail.Keys);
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

            mailbox.EndInteract(0);
            MailManager.Instance.UpdateMailForDay();
            Assert.Empty(Character.Mail);
            Assert.Equal(5, Count(2003));
        }

        [Fact]
        public void ALetterWaitsForItsFlagsAndRelationship()
        {
            using (Engine.Build())
            {
                MailScene.AddMailManager();
            }
            GameSave.Instance.SetProgressBoolWorld(MailScene.ToolShedFlag, true);
            Character.Relationships["Lynn"] = 9;
            MailManager.Instance.UpdateMailForDay();
            Assert.Equal(new[] { "PlankOrder", "Welcome" }, new SortedSet<string>(Character.Mail.Keys));

            Character.Relationships["Lynn"] = 10;
            MailManager.Instance.UpdateMailForDay();
            Assert.Contains("LynnThanks", Character.Mail.Keys);
        }

        [Fact]
        public void AnEmptyMailboxSaysSoAndOpensNothing()
        {
            GameObject panel = PlaceMailbox().transform.Find("MailPanel").gameObject;
            PressInteract();
            Assert.False(panel.activeSelf);
            Assert.True(Player.Instance.Paused);
        }
    }
}
