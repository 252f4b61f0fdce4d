using UnityEngine;
using Xunit;

namespace Wish.Tests
{
    public class DialogueTests : TownRig
    {
        [Fact]
        public void TalkingToAnNPCShowsItsNodeContinuesAndRunsTheChosenResponse()
        {
            Interact(Mira.transform);

            Assert.Equal("Hello! I'm Mira.", Shown());
            Assert.Equal("Mira", Shown("NamePlate/Name"));
            Assert.False(Box("Response0").activeSelf);
            Assert.True(Player.Instance.Paused);

            Key(KeyCode.Space);
            Assert.Equal("I look after the town garden.", Shown());
            Assert.Equal("What grows here?", Shown("Response0/Text"));

            Choose("What grows here?");
            Assert.Equal("Wheat, mostly. And apples!", Shown());
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("MiraCycle1"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("TalkedToMira"));

            Choose("See ya!");
            Engine.Run(0.5f);
            Assert.False(Box("Text").activeInHierarchy);
            Assert.False(DialogueController.Instance.DialogueOnGoing);
            Assert.False(Player.Instance.Paused);
        }

        [Fact]
        public void AGiftChangesTheRelationshipByTheGiftTableAndOnlyOnePerDay()
        {
            PlayerInventory inventory = Player.Instance.Inventory;
            inventory.AddItem(3044, 2);
            Interact(Mira.transform);
            Key(KeyCode.Space);

            Choose("Give gift");
            Click(inventory.Items[0].slot.GetComponentInChildren<ItemIcon>().gameObject);
            Engine.Run(0.6f);

            Assert.Equal(4f, GameSave.Instance.CurrentSave.characterData.Relationships["Mira"]);
            Assert.Equal(1, inventory.Items[0].amount);
            Assert.Equal("An Apple! My favourite!", Shown());
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("GaveGiftMira"));
            Assert.Equal(4, RelationshipHUD.Instance.transform.Find("Hearts").childCount);

            Choose("See ya!");
            Engine.Run(2f);
            Interact(Mira.transform);
            Key(KeyCode.Space);
            Assert.Throws<System.InvalidOperationException>(() => Choose("Give gift"));
            Assert.Equal(4f, GameSave.Instance.CurrentSave.characterData.Relationships["Mira"]);
        }
    }
}
