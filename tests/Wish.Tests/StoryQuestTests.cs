/*
 * Drives the areas' story quest managers through a running world. Each test puts quests, progress
 * flags or the clock into the save, then travels away and back so the area loads again and its
 * manager reacts to that state. It then checks which temporary NPCs, guards and quest states
 * result. Travel and Temporary are the shared helpers, and every test starts with the clock
 * stopped, so only explicit time changes move it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// The story quest managers of the areas, each reacting to the save's quests and flags when
    /// its area loads.
    /// </summary>
    public class StoryQuestTests : WorldRig
    {
        static QuestList Quests => Player.Instance.QuestList;

        /// <summary>
        /// Asks for the scene change and waits up to ten seconds until the target is active and no
        /// transition is running; the assertion fails the test if that never happens. One more step
        /// follows before anything in the new scene is inspected.
        /// </summary>
        static void Travel(string area)
        {
            ScenePortalManager.Instance.ChangeScene(Vector2.zero, area);
            Assert.True(Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == area && !GameManager.SceneTransitioning, 10f));
            Engine.Step();
        }

        /// <summary>
        /// Returns the first live temporary NPC with that name, or null if there is none; the npc
        /// check skips destroyed objects that are still listed.
        /// </summary>
        static NPCAI Temporary(string name)
        {
            return Engine.Objects<NPCAI>().FirstOrDefault(npc => npc && npc.temporary && npc.NPCName == name);
        }

        [Fact]
        public void TheTownSpawnsRozaForTheEscortAndOpensTheNorthOnlyOnceItsFlagIsSet()
        {
            Start(Speed.x0);
            Assert.True(GameObject.Find("NorthGuard").activeSelf);
            Assert.Null(Temporary("Roza"));

            // With the escort quest held and the world flag set, leaving for the Bar and coming
            // back loads Town9 again with that state already in the save.
            Quests.StartQuest("TheSunDragonsProtection4Quest");
            GameSave.Instance.SetProgressBoolWorld("UnlockTravelingMerchants", true);
            Travel("Bar");
            Travel("Town9");

            NPCAI roza = Temporary("Roza");
            // Casting to Vector2 drops z, so only the map position is compared.
            Assert.Equal(new Vector2(386.625f, 393.8585f), (Vector2)roza.transform.position);
            Assert.Equal("TheSunDragonsProtection4Quest", roza.QuestToTurnIn);
            Assert.Null(GameObject.Find("NathanielTalkingGuard"));
            Assert.True(GameObject.Find("NorthGuard").activeSelf);

            // Once the later quest's character flag is set, the next load of the town removes Roza
            // and also retires the north guard.
            GameSave.Instance.SetProgressBoolCharacter("TheSunDragonsProtection8Quest", true);
            Travel("Bar");
            // A destroyed Unity object converts to false, so this checks that Roza was removed
            // when the town was left.
            Assert.False(roza);
            Travel("Town9");
            Assert.Null(GameObject.Find("NorthGuard"));
        }

        [Fact]
        public void TheFarmGivesTheHouseStartsAnnesLessonAndBringsLuciaOnDayTwoByDay()
        {
            DayCycle dayCycle = Start(Speed.x0);
            // The cutscene flag and the clock (9:00 on the second day) are both set before the
            // farm loads, so its manager sees them together.
            GameSave.Instance.SetProgressBoolCharacter("AnneCutscene1", true);
            dayCycle.Time = new DateTime(1, 1, 2, 9, 0, 0);
            Travel("2playerfarm");

            Assert.True(Player.Instance.Inventory.HasEnough(10100, 1));
            Assert.True(Quests.HasQuest("Intro1Quest"));
            Assert.Equal(Direction.West, Temporary("Anne").FacingDirection);
            NPCAI lucia = Temporary("Lucia");
            Assert.Equal(new Vector2(367.7083f, 126.3953f), (Vector2)lucia.transform.position);

            // Raising the 19:00 hour change and stepping one frame is enough to remove Lucia.
            DayCycle.OnHourChange(19, 0);
            Engine.Step();
            Assert.False(lucia);

            // Back the next hour in her window; talking to her hands out her quest, and she walks off.
            DayCycle.OnHourChange(6, 0);
            lucia = Temporary("Lucia");
            // Standing just left of her and running two seconds lets the player settle before the
            // interact key is pressed and released.
            Player.Instance.transform.position = lucia.transform.position + new Vector3(-0.8f, 0f, 0f);
            Engine.Run(2f);
            Input.Press(KeyCode.F);
            Engine.Step();
            Input.Release(KeyCode.F);
            Engine.Step();
            Assert.Equal("Could you help me with something?", DialogueController.Instance.transform.Find("DialogueBox/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
            CutsceneTests.Choose("Sure.");
            CutsceneTests.Choose("See ya!");
            Assert.True(Quests.HasQuest("TheSunDragonsProtection1Quest"));
            // People walk at the clock's pace.
            Play.DayCycleSpeed = Speed.x1;
            Assert.True(Engine.RunUntil(() => !lucia, 10f));
        }

        [Fact]
        public void DragonsMeetHoldsLuciaWhileHerQuestIsHeldAndDropsHerOnLeaving()
        {
            Start(Speed.x0);
            Travel("DragonsMeet");
            Assert.Null(Temporary("Lucia"));

            Quests.StartQuest("TheSunDragonsProtection2Quest");
            Travel("Town9");
            Travel("DragonsMeet");
            NPCAI lucia = Temporary("Lucia");
            Assert.Equal(new Vector2(116f, 87.85802f), (Vector2)lucia.transform.position);
            Assert.Equal(Direction.West, lucia.FacingDirection);

            Travel("Town9");
            Assert.Null(Temporary("Lucia"));
        }

        [Fact]
        public void TheIntroQuestCountsPlantingAndWateringOfItsSeedsOnlyAndIsDoneWithBoth()
        {
            Start(Speed.x0);
            // Planting both seed IDs fills only the planting goal, and completion still waits for
            // one watering, after which both goals report progress 1.
            Quests.StartQuest("Intro1Quest");
            Quest intro = Quests.GetQuest("Intro1Quest");
            Assert.False(intro.CheckForCompletion());
            Seeds.onPlant(12000);
            Seeds.onPlant(12001);
            Assert.False(intro.CheckForCompletion());
            Crop.onCropWatered(12000);

            Assert.Equal(1f, intro.GetProgress("plant"));
            Assert.Equal(1f, intro.GetProgress("water"));
            Assert.True(intro.CheckForCompletion());
        }
    }
}
