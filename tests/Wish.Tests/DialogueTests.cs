/*
 * Drives talks, gifts, NPC routes, a sign and an inspectable through TownRig's helpers. The
 * helpers stand the player beside a target, press keys, click response buttons and read the
 * dialogue box's text. Each test starts in the rig's fresh town with the clock stopped, so time
 * moves only through Engine.Run and Engine.Step, and day and hour events are raised by hand. A
 * talk is closed with "See ya!" followed by a short run, so the box closes and the player is
 * released before the next check.
 */
using System;
using System.Linq;
using TMPro;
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
            // The first node shows no response button; the Space press below is what moves the
            // talk to the next node.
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
            // Half a second lets the box close before its state and the player's pause are
            // checked.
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
            // Picking Give gift lets the first slot's icon be clicked; of the two items added one
            // is given, leaving 1.
            Click(inventory.Items[0].slot.GetComponentInChildren<ItemIcon>().gameObject);
            Engine.Run(0.6f);

            Assert.Equal(4f, GameSave.Instance.CurrentSave.characterData.Relationships["Mira"]);
            Assert.Equal(1, inventory.Items[0].amount);
            Assert.Equal("An Apple! My favourite!", Shown());
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("GaveGiftMira"));
            // The HUD's heart count, 4, matches the relationship value after this gift.
            Assert.Equal(4, RelationshipHUD.Instance.transform.Find("Hearts").childCount);

            Choose("See ya!");
            // Talking again on the same day, Choose throws because Give gift is no longer among
            // the shown responses, and the relationship stays at 4.
            Engine.Run(2f);
            Interact(Mira.transform);
            Key(KeyCode.Space);
            Assert.Throws<System.InvalidOperationException>(() => Choose("Give gift"));
            Assert.Equal(4f, GameSave.Instance.CurrentSave.characterData.Relationships["Mira"]);
        }

        [Fact]
        public void TheRelationshipsPageShowsAGiftedVillagersHearts()
        {
            Player.Instance.Inventory.AddItem(11000, 1);
            Interact(Mira.transform);
            Key(KeyCode.Space);
            Choose("Give gift");
            Click(Player.Instance.Inventory.Items[0].slot.GetComponentInChildren<ItemIcon>().gameObject);
            Engine.Run(0.6f);
            Assert.Equal("I like this Wheat.", Shown());
            Choose("See ya!");
            Engine.Run(2f);

            // Q opens the panel holding the relationship rows; one step lets the rows be built
            // before they are read.
            Key(KeyCode.Q);
            Engine.Step();
            Transform row = UI("Rows").transform.GetChild(0);
            Assert.Equal(1, UI("Rows").transform.childCount);
            Assert.Equal("Mira", row.Find("Name").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Gardener", row.Find("Title").GetComponent<TextMeshProUGUI>().text);
            // After one gift the first heart's slider is filled to 0.6, checked to three decimals,
            // and the second stays empty.
            Assert.Equal(0.6f, row.Find("Heart0").GetComponent<UnityEngine.UI.Slider>().value, 3);
            Assert.Equal(0f, row.Find("Heart1").GetComponent<UnityEngine.UI.Slider>().value);
            RelationshipPanel panel = row.GetComponent<RelationshipPanel>();
            // The talked-to box shows its on sprite because the player has spoken to Mira.
            Assert.Same(panel.checkBoxOn, panel.talkedToImage.sprite);
        }

        [Fact]
        public void ARomanceBonusHeartIsKeptInTheSave()
        {
            // With RomanceBonus at 10, the gift that reaches 4 in the gift test reaches 5, and the
            // HUD shows 5 hearts.
            GameSave.Instance.CurrentSave.characterData.StatBonuses[StatType.RomanceBonus] = 10f;
            Player.Instance.Inventory.AddItem(3044, 1);
            Interact(Mira.transform);
            Key(KeyCode.Space);
            Choose("Give gift");
            Click(Player.Instance.Inventory.Items[0].slot.GetComponentInChildren<ItemIcon>().gameObject);
            Engine.Run(0.6f);
            Assert.Equal(5, RelationshipHUD.Instance.transform.Find("Hearts").childCount);
            Assert.Equal(5f, GameSave.Instance.CurrentSave.characterData.Relationships["Mira"]);
        }

        [Fact]
        public void NPCsWalkTheirRouteAndAQuestNPCSpawnsOnItsHours()
        {
            // The rig starts the clock at x0; x1 lets the four seconds below move Mira along her
            // route once day start is raised.
            WorldRig.Play.DayCycleSpeed = Speed.x1;
            DayCycle.OnDayStart();
            Engine.Run(4f);
            // Her x is compared to one decimal place with the route target, taken in Town9's own
            // frame.
            Assert.Equal(In("Town9", TownScene.MiraWalkTarget).x, Mira.transform.position.x, 1);

            GameSave.Instance.SetProgressBoolCharacter("TalkedToMira");
            Mira.GenerateQuestAndCycle(true);
            Interact(Mira.transform);
            Choose("Sure!");
            Choose("See ya!");
            Engine.Run(2f);

            // The stopped clock raises no hour events, so the time is set to day 2 at 10:00 and
            // the event raised by hand; the visitor it spawns is the one NPC marked temporary.
            DayCycle.Instance.Time = new DateTime(1, 1, 2, 10, 0, 0);
            DayCycle.OnHourChange(10, 0);
            NPCAI visitor = Engine.Objects<NPCAI>().First(x => x.temporary);
            Assert.Equal(In("Town9", new Vector3(30f, 34f, 0f)), visitor.transform.position);
            Interact(visitor.transform);
            Assert.Equal("Did you bring the wheat?", Shown());
            Choose("not ready");
            Engine.Run(2f);

            // Raising hour 15 removes the visitor; one step lets the removal take effect.
            DayCycle.OnHourChange(15, 0);
            Engine.Step();
            Assert.DoesNotContain(Engine.Objects<NPCAI>(), x => x.temporary);
        }

        [Fact]
        public void ASignShowsItsBubbleAndAnInspectableItsText()
        {
            GameObject sign = GameObject.Find("Sign");
            // The player stands at Interact's offset but presses nothing, so being near is all
            // that shows the bubble.
            Player.Instance.transform.position = sign.transform.position + new Vector3(-0.8f, 0f, 0f);
            Engine.Run(1f);
            Assert.True(sign.transform.Find("ChatBubble").gameObject.activeSelf);

            Interact(GameObject.Find("Well").transform);
            Assert.Equal("An old stone well.", Shown());
            Key(KeyCode.Space);
            Engine.Run(1f);
            Assert.False(DialogueController.Instance.DialogueOnGoing);
            Assert.False(Player.Instance.Paused);
        }

        [Fact]
        public void AnUnknownNodeEndsTheTalkAndReleasesThePlayer()
        {
            Interact(Mira.transform);
            // Asks the tree for a node id it does not have; the talk must end on its own within
            // two seconds.
            Mira.dialogueTree.Talk("99");
            Engine.Run(2f);

            Assert.False(DialogueController.Instance.DialogueOnGoing);
            Assert.False(Box("Text").activeInHierarchy);
            Assert.False(Player.Instance.Paused);
        }
    }
}
