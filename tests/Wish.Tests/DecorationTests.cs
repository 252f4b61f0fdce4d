/*
 * Exercises the placed decorations in a running world. The player stands beside each one and
 * interacts with it, by key or by calling Interact and EndInteract directly. The test then checks
 * sounds, animations, inventory, save flags and the data each decoration stores. Several
 * decorations keep their state in a meta byte array that ZeroFormatter deserializes into a typed
 * data class, which is how the tests read what would be saved. StartIn uses Speed.x0 so the clock
 * stays put, and the helpers press keys the same one-frame way as the other world tests.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Wish;
using Xunit;
using ZeroFormatter;

namespace Wish.Tests
{
    /// <summary>
    /// The decorations where a new game finds them: the record player on the farm, the treasure
    /// chest in the woods, the present in the first house, the mana infuser and the hungry monster
    /// in town, and the wish jar from the store.
    /// </summary>
    public class DecorationTests : WorldRig
    {
        /// <summary>
        /// The current character's save data, read for profession experience and written for stat
        /// bonuses.
        /// </summary>
        static CharacterData Character => GameSave.Instance.CurrentSave.characterData;

        /// <summary>
        /// Starts a new game in the area and waits out the screen's fade-in.
        /// </summary>
        static void StartIn(string area)
        {
            // Speed.x0 stops the game clock, but the two seconds still pass for the fade.
            Start(Speed.x0, area);
            Engine.Run(2f);
        }

        static void PressInteract()
        {
            Input.Press(KeyCode.F);
            Engine.Step();
            Input.Release(KeyCode.F);
            Engine.Step();
        }

        /// <summary>
        /// Stands the player just left of the object and lets the interaction trigger find it.
        /// </summary>
        static void StandBy(Component target)
        {
            // The offset is 0.8 units to the left in the plane; the tenth of a second gives the
            // interaction trigger frames to pick the object up.
            Player.Instance.SetPosition((Vector2)target.transform.position + new Vector2(-0.8f, 0f));
            Engine.Run(0.1f);
        }

        static int Count(int id) => PlayerWorld.Count(id);

        static void Click(GameObject go) => PlayerWorld.Click(go);

        /// <summary>
        /// The record plays on AudioManager's one looping source; Single fails if there are none or
        /// several.
        /// </summary>
        static AudioSource Record => AudioManager.Instance.GetComponents<AudioSource>().Single(source => source.loop);

        static bool Notified(string text)
        {
            // True when any text in the notification stack matches exactly.
            return NotificationStack.Instance.GetComponentsInChildren<TMP_Text>().Any(t => t.text == text);
        }

        static string DialogueText => DialogueController.Instance.transform.Find("DialogueBox/Text").GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void TheFarmsRecordPlayerPlaysTheHeldRecordAndStopsOnTheNextUse()
        {
            // The world's setup sets it on the farm, which a new game walks to from town.
            StartIn("Town9");
            // The record player is reached the same way the crafting table is, by taking ToFarm
            // and standing half a unit right of and below it.
            Player.Instance.transform.position = GameObject.Find("ToFarm").transform.position;
            Engine.Run(2f);
            RecordPlayer recordPlayer = UnityEngine.Object.FindObjectOfType<RecordPlayer>();
            Player.Instance.transform.position = recordPlayer.transform.position + new Vector3(0.5f, -0.5f, 0f);
            Engine.Step();
            PressInteract();
            // With no record held, interacting plays nothing and only shows a notification.
            Assert.False(Record.isPlaying);
            Assert.True(Notified("Requires a record to play!"));

            // The record in hand, in the slot after the house the farm hands out.
            Player.Instance.Inventory.AddItem(2200, 1);
            // Pressing 2 with a frame down and a frame up makes that slot's item the held one
            // before interacting.
            Input.Press(KeyCode.Alpha2);
            Engine.Step();
            Input.Release(KeyCode.Alpha2);
            Engine.Step();
            PressInteract();
            Assert.True(Record.isPlaying);
            Assert.Equal("Jazz", Record.clip.name);
            // Playing sets the animator's Animation integer to 1 and writes on and the record's id
            // into the meta bytes.
            Assert.Equal(1, recordPlayer.Graphics.GetComponent<Animator>().GetInteger("Animation"));
            RecordPlayerData saved = ZeroFormatterSerializer.Deserialize<RecordPlayerData>(recordPlayer.meta);
            Assert.True(saved.on);
            Assert.Equal(2200, saved.recordID);

            // A second record player placed beside it: turning one on turns the other off.
            RecordPlayer second = (RecordPlayer)GameManager.Instance.SetDecorationSubTile(recordPlayer.Position + new Vector3Int(30, 0, 0), 10116, null);
            Engine.Step();
            // Interacting with the second takes the record over: the first reads Play again, the
            // second reads Stop, and the music keeps playing.
            second.Interact(0);
            Assert.Equal("Play", recordPlayer.InteractionPoint.interactionText[0]);
            Assert.Equal("Stop", second.InteractionPoint.interactionText[0]);
            Assert.True(Record.isPlaying);

            // A further Interact on the one now playing stops the music.
            second.Interact(0);
            Assert.False(Record.isPlaying);
        }

        [Fact]
        public void TheWoodsTreasureChestOpensOnceWithTenDropsAndExperience()
        {
            StartIn("Wilderness1");
            TreasureChest chest = UnityEngine.Object.FindObjectOfType<TreasureChest>();
            StandBy(chest);
            // Interact is pressed twice before the player is moved away and the opening is
            // checked.
            PressInteract();
            PressInteract();
            // Stepping away so that no drop is picked up before it is counted.
            Player.Instance.SetPosition((Vector2)chest.transform.position + new Vector2(20, 0));
            // Opening gives 10 exploration experience at once and sets Open, while the ten drops,
            // each item 2002 or 3001, appear over the next two seconds.
            Assert.Equal(10f, Character.Professions[ProfessionType.Exploration].experience);
            Assert.True(chest.Graphics.GetComponent<Animator>().GetBool("Open"));
            Engine.Run(2f);
            Assert.Equal(10, Engine.Objects<Pickup>().Count());
            Assert.All(Engine.Objects<Pickup>(), pickup => Assert.Contains(pickup.Item.ID(), new[] { 2002, 3001 }));
            // The chest's stored data records that it is opening.
            Assert.True(ZeroFormatterSerializer.Deserialize<TreasureChestData>(chest.meta).opening);
        }

        [Fact]
        public void TheFirstHousesPresentGivesTheToolsOnceAndIsGone()
        {
            StartIn("Tier1House0");
            Present present = UnityEngine.Object.FindObjectOfType<Present>();
            StandBy(present);
            // One interaction gives both items 3301 and 3101 and shows the dialogue with that
            // text.
            PressInteract();
            Assert.Equal("You receive an Copper Axe and a Copper Pickaxe!", DialogueText);
            Assert.Equal(1, Count(3301));
            Assert.Equal(1, Count(3101));

            present.EndInteract(0);
            Engine.Step();
            // Compared with == null because Unity treats a destroyed object as equal to null while
            // the reference is still held.
            Assert.True(present == null);

            // Going to the farm and back reloads the house, and the present is not there, so it
            // gives once.
            ScenePortalManager.Instance.ChangeScene(Vector2.zero, "2playerfarm", null, null, null);
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "2playerfarm" && !GameManager.SceneTransitioning, 5f);
            ScenePortalManager.Instance.ChangeScene(Vector2.zero, "Tier1House0", null, null, null);
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Tier1House0" && !GameManager.SceneTransitioning, 5f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Present>());
        }

        [Fact]
        public void TheTownsManaInfuserTradesTenManaForAnOrb()
        {
            StartIn("Town9");
            // The bonus is set and given a Step before mana is used; emptying the pool and adding
            // 15 then leaves exactly 15.
            Character.StatBonuses[StatType.Mana] = 50;
            Engine.Step();
            Player.Instance.UseMana(Player.Instance.Mana);
            Player.Instance.AddMana(15);
            float mana = Player.Instance.Mana;

            StandBy(UnityEngine.Object.FindObjectOfType<ManaInfuser>());
            PressInteract();
            GameObject infuseTen = DialogueController.Instance.transform.Find("DialogueBox/Response0").gameObject;
            GameObject infuseHundred = DialogueController.Instance.transform.Find("DialogueBox/Response1").gameObject;
            // With 15 mana, Response0 (ten) is enabled and Response1 (a hundred) is not.
            Assert.True(infuseTen.GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(infuseHundred.GetComponent<UnityEngine.UI.Button>().interactable);

            // One orb for ten mana leaves about 5, which turns the ten button off; clicking the
            // disabled hundred button changes nothing.
            Click(infuseTen);
            Assert.Equal(1, GameSave.Instance.CurrentWorld.orbs);
            Assert.True(Player.Instance.Mana < mana - 9);
            Assert.False(infuseTen.GetComponent<UnityEngine.UI.Button>().interactable);

            Click(infuseHundred);
            Assert.Equal(1, GameSave.Instance.CurrentWorld.orbs);

            // Infusing all of 25 mana takes 20 for two orbs and leaves the other 5.
            Click(DialogueController.Instance.transform.Find("DialogueBox/Response3").gameObject);
            // Twenty more on top of the 5 left gives 25, and after reopening, Response2 brings the
            // total to three orbs, one from before and two now.
            Player.Instance.AddMana(20);
            PressInteract();
            Click(DialogueController.Instance.transform.Find("DialogueBox/Response2").gameObject);
            Assert.Equal(3, GameSave.Instance.CurrentWorld.orbs);
            Assert.True(Player.Instance.Mana >= 5f);
        }
    
        [Fact]
        public void TheWishJarReleasesAStarThenFadesItAwayOncePerWish()
        {
            StartIn("Town9");
            GameObject bottleUI = Player.Instance.transform.Find("UI/WishBottle").gameObject;
            // Adding item 42001 makes it the held use item, a Wish, and shows the bottle UI on the
            // player.
            Player.Instance.Inventory.AddItem(42001, 1);
            Engine.Step();
            Wish jar = Assert.IsType<Wish>(Player.Instance.UseItem);
            Assert.True(bottleUI.activeSelf);

            // The first click starts the wish and hides the bottle UI; the second is released
            // during the Run that follows.
            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);
            Engine.Step();
            Assert.True(jar.Wishing);
            Assert.False(bottleUI.activeSelf);
            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);

            // After 1.4 seconds there is exactly one WishStar clone; two seconds later it is gone,
            // the jar is no longer wishing, and the wish is complete.
            Engine.Run(1.4f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "WishStar(Clone)");
            Engine.Run(2f);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "WishStar(Clone)");
            Assert.False(jar.Wishing);
            Assert.True(jar.CompletedWish);
        }

        [Fact]
        public void TheTownsHungryMonsterTakesOnlyItsMealAndLeavesOnceFull()
        {
            StartIn("Town9");
            QuestList quests = Player.Instance.QuestList;
            // With the first quest started, talking to the monster and pressing Space opens its
            // belly inventory and gives the second quest.
            quests.StartQuest("ClearingTheRoad1Quest");
            HungryMonster monster = UnityEngine.Object.FindObjectOfType<HungryMonster>();
            Inventory belly = monster.transform.Find("MonsterUI/Belly").GetComponent<Inventory>();

            monster.Interact(0);
            Input.Press(KeyCode.Space);
            Engine.Step();
            Input.Release(KeyCode.Space);
            Engine.Step();
            Assert.True(belly.gameObject.activeInHierarchy);
            Assert.True(quests.HasQuest("ClearingTheRoad2Quest"));

            // Stone is no food of its; four planks, a bread and a mushroom leave it hungry.
            belly.AddItem(2001, 5);
            belly.AddItem(2003, 4);
            belly.AddItem(3032, 1);
            belly.AddItem(3001, 1);
            // Item 2001 is refused by the belly while the other items go in.
            Assert.DoesNotContain(belly.Items, e => e.item != null && e.item.ID() == 2001);
            // EndInteract is where fullness is checked: four of item 2003 are not enough, so no
            // flag is set and the monster stays.
            monster.EndInteract(0);
            Assert.False(GameSave.Instance.GetProgressBoolWorld("NorthTownMonster"));
            Assert.True(monster.gameObject.activeSelf);

            // Three more of item 2003 bring the first slot to 5 instead of 7, so the belly takes
            // only up to the meal. The next EndInteract sets the world flag, hides the monster and
            // completes the second quest, which leaves the next quest as the only one in the log.
            belly.AddItem(2003, 3);
            Assert.Equal(5, belly.Items[0].amount);
            monster.EndInteract(0);
            Assert.True(GameSave.Instance.GetProgressBoolWorld("NorthTownMonster"));
            Assert.False(monster.gameObject.activeSelf);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("ClearingTheRoad2Quest"));
            Assert.Equal("JourneyToWithergate1Quest", Assert.Single(quests.questLog).Key);
        }
    }
}
