using System;
using System.Collections.Generic;
using UnityEngine;
using Wish;
using Xunit;

namespace Wish.Tests
{
    public class MailTests : IDisposable
    {
        readonly GameSave save;

        public MailTests()
        {
            Engine.Reset();
            save = new GameObject("GameSave").AddComponent<GameSave>();
            save.CurrentSave = new GameSaveData { characterData = new CharacterData { characterName = "Ana" }, worldData = new WorldData() };
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        [Fact]
        public void TheBubbleShowsWhileALetterWaits()
        {
            Mailbox mailbox;
            using (Engine.Build())
            {
                mailbox = UnityEngine.Object.Instantiate(MailScene.MailboxPrefab());
            }
            GameObject bubble = mailbox.transform.Find("MailBubble").gameObject;
            Engine.Run(0.5f);
            Assert.False(bubble.activeSelf);

            save.CurrentSave.characterData.Mail["Welcome"] = new MailData { items = new List<ItemAmount>() };
            Engine.Run(0.5f);
            Assert.True(bubble.activeSelf);
            Assert.False(mailbox.transform.Find("MailPanel").gameObject.activeSelf);
        }
    }
}
