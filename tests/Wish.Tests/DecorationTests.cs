using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Wish;
using Xunit;
using ZeroFormatter;

namespace Wish.Tests
{
    public class DecorationTests : PlayerWorld
    {
        static void PressInteract()
        {
            Input.Press(KeyCode.F);
            Engine.Step();
            Input.Release(KeyCode.F);
            Engine.Step();
        }

        static T Place<T>(int id, int x = 3) where T : Decoration
        {
            DecorationScene.RegisterDecorations(GameManager.Instance);
            T decoration = (T)GameManager.Instance.SetDecorationSubTile(new Vector3Int(x, 0, 0), id, null);
            Engine.Step();
            return decoration;
        }

        static AudioSource Record => AudioManager.Instance.GetComponents<AudioSource>().Single(source => source.loop);

        static bool Notified(string text)
        {
            return NotificationStack.Instance.GetComponentsInChildren<TMP_Text>().Any(t => t.text == text);
        }

        static string DialogueText => DialogueController.Instance.transform.Find("DialogueBox/Text").GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void TheRecordPlayerPlaysTheHeldRecordAndStopsOnTheNextUse()
        {
            RecordPlayer recordPlayer = Place<RecordPlayer>(10116);
            PressInteract();
            Assert.False(Record.isPlaying);
            Assert.True(Notified("Requires a record to play!"));

            Player.Instance.Inventory.AddItem(2200, 1);
            Engine.Step();
            PressInteract();
            Assert.True(Record.isPlaying);
            Assert.Equal("Jazz", Record.clip.name);
            Assert.Equal(1, recordPlayer.Graphics.GetComponent<Animator>().GetInteger("Animation"));
            RecordPlayerData saved = ZeroFormatterSerializer.Deserialize<RecordPlayerData>(recordPlayer.meta);
            Assert.True(saved.on);
            Assert.Equal(2200, saved.recordID);

            PressInteract();
            Assert.False(Record.isPlaying);
            Assert.Equal("Play", recordPlayer.InteractionPoint.interactionText[0]);
        }

        [Fact]
        public void TurningOneRecordPlayerOnTurnsTheOtherOff()
        {
            RecordPlayer first = Place<RecordPlayer>(10116);
            RecordPlayer second = Place<RecordPlayer>(10116, 30);
            Player.Instance.Inventory.AddItem(2200, 1);
            Engine.Step();
            PressInteract();
            Assert.Equal("Stop", first.InteractionPoint.interactionText[0]);

            second.Interact(0);
            Assert.Equal("Play", first.InteractionPoint.interactionText[0]);
            Assert.Equal("Stop", second.InteractionPoint.interactionText[0]);
            Assert.True(Record.isPlaying);
        }

        [Fact]
        public void TheTreasureChestOpensOnceWithTenDropsAndExperience()
        {
            TreasureChest chest;
            using (Engine.Build())
            {
                chest = UnityEngine.Object.Instantiate(DecorationScene.TreasureChestPrefab(), new Vector3(0.5f, 0, 0), Quaternion.identity);
            }
            chest.SetMeta(new DecorationPositionData());
            Engine.Step();

            PressInteract();
            PressInteract();
            // Stepping away so that no drop is picked up before it is counted.
            Player.Instance.SetPosition(new Vector2(20, 0));
            Assert.Equal(10f, Character.Professions[ProfessionType.Exploration].experience);
            Assert.True(chest.Graphics.GetComponent<Animator>().GetBool("Open"));
            Engine.Run(2f);
            Assert.Equal(10, Engine.Objects<Pickup>().Count());
            Assert.All(Engine.Objects<Pickup>(), pickup => Assert.Contains(pickup.Item.ID(), new[] { 2002, 3001 }));
            Assert.True(ZeroFormatterSerializer.Deserialize<TreasureChestData>(chest.meta).opening);
        }

        [Fact]
        public void TheStartingPresentGivesTheToolsOnceAndIsGone()
        {
            Present present = DecorationScene.AddPresent(new Vector3(0.5f, 0, 0));
            Engine.Step();

            PressInteract();
            PressInteract();
            Assert.Equal("You receive an Copper Axe and a Copper Pickaxe!", DialogueText);
            Assert.Equal(1, Count(3301));
            Assert.Equal(1, Count(3101));

            present.EndInteract(0);
            Engine.Step();
            Assert.True(present == null);

            Present again = DecorationScene.AddPresent(new Vector3(0.5f, 0, 0));
            Engine.Step();
            Assert.True(again == null);
        }

        [Fact]
        public void TheManaInfuserTradesTenManaForAnOrb()
        {
            DecorationScene.AddManaInfuser(new Vector3(0.5f, 0, 0));
            Character.StatBonuses[StatType.Mana] = 50;
            Engine.Step();
            Player.Instance.UseMana(Player.Instance.Mana);
            Player.Instance.AddMana(15);
            float mana = Player.Instance.Mana;

            PressInteract();
            GameObject infuseTen = DialogueController.Instance.transform.Find("DialogueBox/Response0").gameObject;
            GameObject infuseHundred = DialogueController.Instance.transform.Find("DialogueBox/Response1").gameObject;
            Assert.True(infuseTen.GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(infuseHundred.GetComponent<UnityEngine.UI.Button>().interactable);

            Click(infuseTen);
            Assert.Equal(1, GameSave.Instance.CurrentWorld.orbs);
            Assert.True(Player.Instance.Mana < mana - 9);
            Assert.False(infuseTen.GetComponent<UnityEngine.UI.Button>().interactable);

            Click(infuseHundred);
            Assert.Equal(1, GameSave.Instance.CurrentWorld.orbs);
        }
    
        [Fact]
        public void TheWishJarReleasesAStarThenFadesItAwayOncePerWish()
        {
            using (Engine.Build())
            {
                ScenePortalManager portals = new GameObject("ScenePortalManager").AddComponent<ScenePortalManager>();
                portals.screenFade = new GameObject("ScreenFade").AddComponent<UnityEngine.UI.Image>();
                portals.loadingGameTMP = new GameObject("LoadingGame").AddComponent<TextMeshProUGUI>();
            }
            GameObject bottleUI = Player.Instance.transform.Find("UI/WishBottle").gameObject;
            Player.Instance.Inventory.AddItem(42001, 1);
            Engine.Step();
            Wish jar = Assert.IsType<Wish>(Player.Instance.UseItem);
            Assert.True(bottleUI.activeSelf);

            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);
            Engine.Step();
            Assert.True(jar.Wishing);
            Assert.False(bottleUI.activeSelf);
            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);

            Engine.Run(1.4f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "WishStar(Clone)");
            Engine.Run(2f);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "WishStar(Clone)");
            Assert.False(jar.Wishing);
            Assert.True(jar.CompletedWish);
        }

        static HungryMonster PlaceMonster(string fullFlag = "ForestMonsterFed")
        {
            HungryMonster monster;
            using (Engine.Build())
            {
                monster = UnityEngine.Object.Instantiate(DecorationScene.HungryMonsterPrefab(fullFlag), new Vector3(0.5f, 0, 0), Quaternion.identity);
            }
            monster.SetMeta(new DecorationPositionData());
            Engine.Step();
            return monster;
        }

        [Fact]
        public void TheHungryMonsterLeavesOnceEveryBellySlotIsFull()
        {
            HungryMonster monster = PlaceMonster();
            Inventory belly = monster.transform.Find("MonsterUI/Belly").GetComponent<Inventory>();
            belly.AddItem(2001, 5);
            belly.AddItem(3301, 1);
            monster.EndInteract(0);
            Assert.False(GameSave.Instance.GetProgressBoolWorld("ForestMonsterFed"));
            Assert.True(monster.gameObject.activeSelf);

            belly.AddItem(3101, 1);
            belly.RemoveItemAt(0);
            belly.AddItem(2200, 1);
            monster.EndInteract(0);
            Assert.True(GameSave.Instance.GetProgressBoolWorld("ForestMonsterFed"));
            Assert.False(monster.gameObject.activeSelf);

            Assert.False(PlaceMonster().gameObject.activeSelf);
        }

        [Fact]
        public void FeedingTheNorthTownMonsterMovesTheRoadQuestsOn()
        {
            QuestList quests = Player.Instance.QuestList;
            quests.StartQuest("ClearingTheRoad1Quest");
            HungryMonster monster = PlaceMonster("NorthTownMonster");
            Inventory belly = monster.transform.Find("MonsterUI/Belly").GetComponent<Inventory>();

            PressInteract();
            Input.Press(KeyCode.Space);
            Engine.Step();
            Input.Release(KeyCode.Space);
            Engine.Step();
            Assert.True(belly.gameObject.activeInHierarchy);
            Assert.False(quests.HasQuest("ClearingTheRoad1Quest"));
            Assert.True(quests.HasQuest("ClearingTheRoad2Quest"));

            belly.AddItem(3301, 1);
            belly.AddItem(3101, 1);
            belly.AddItem(2200, 1);
            monster.EndInteract(0);
            Assert.False(quests.HasQuest("ClearingTheRoad2Quest"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("ClearingTheRoad2Quest"));
            Assert.Equal("JourneyToWithergate1Quest", Assert.Single(quests.questLog).Key);
            Assert.False(monster.gameObject.activeSelf);
        }
    }
}
