using System;
using UnityEngine;
using Xunit;

namespace Wish.Tests
{
    public class StoryCutsceneTests : WorldRig
    {
        static void WalkInto(string trigger)
        {
            Player.Instance.transform.position = new Vector3(-500, -500, 0);
            Engine.Step();
            Player.Instance.transform.position = GameObject.Find(trigger).transform.position;
            Engine.Step();
            Engine.Step();
        }

        /// <summary>
        /// Clicks the box on (the continue input) while a line without answers is shown, until the time runs out.
        /// </summary>
        static void ReadThrough(float seconds)
        {
            for (float t = 0; t < seconds; t += 0.25f)
            {
                if (DialogueController.Instance.DialogueOnGoing && Answer(null) == null)
                {
                    UnityEngine.EventSystems.EventSystem.Click(DialogueController.Instance.transform.Find("DialogueBox").gameObject);
                    Engine.Step();
                }
                Engine.Run(0.25f);
            }
        }

        /// <summary>
        /// The shown answer button with that text (any answer for null).
        /// </summary>
        static GameObject Answer(string text)
        {
            foreach (UnityEngine.UI.Button button in DialogueController.Instance.GetComponentsInChildren<UnityEngine.UI.Button>())
            {
                if (button.name.StartsWith("Response") && button.gameObject.activeInHierarchy
                    && (text == null || button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text.Contains(text)))
                {
                    return button.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads on until the answer with that text shows, then clicks it.
        /// </summary>
        static void Choose(string text)
        {
            for (float t = 0; Answer(text) == null; t += 0.25f)
            {
                Assert.True(t < 20, "No answer " + text);
                ReadThrough(0.25f);
            }
            UnityEngine.EventSystems.EventSystem.Click(Answer(text));
            Engine.Step();
        }

        static QuestList Quests => Player.Instance.QuestList;

        static bool Flag(string id) => GameSave.Instance.GetProgressBoolCharacter(id);

        [Fact]
        public void TheLandlordExplainsTicketsAndTheApartmentQuestFollows()
        {
            Start(Speed.x1, "Withergate");
            Quests.StartQuest("JourneyToWithergate5Quest");
            WalkInto("JourneyToWithergateCutscene5Trigger");
            Assert.False(Cutscene.Active);

            GameSave.Instance.SetProgressBoolCharacter("JourneyToWithergateCutscene4");
            WalkInto("JourneyToWithergateCutscene5Trigger");
            Assert.True(Cutscene.Active);
            Engine.Run(2f);
            Assert.Equal(new Vector2(40, 10), (Vector2)Player.Instance.transform.position);
            Choose("I'm looking for an apartment.");
            Choose("How do I get recommendations?");
            Choose("How do I get tickets?");
            ReadThrough(3f);
            Assert.False(Cutscene.Active);
            Assert.True(Flag("Apartment"));
            Assert.True(Flag("JourneyToWithergateCutscene5"));
            Assert.True(Flag("JourneyToWithergate5Quest"));
            Assert.True(Quests.HasQuest("JourneyToWithergate6Quest"));
        }

        /// <summary>
        /// Stands the player just left of the person and presses the interact key.
        /// </summary>
        static void TalkTo(GameObject person)
        {
            Player.Instance.transform.position = person.transform.position + new Vector3(-0.8f, 0, 0);
            Engine.Step();
            Input.Press(KeyCode.F);
            Engine.Step();
            Input.Release(KeyCode.F);
            Engine.Step();
        }

        [Fact]
        public void LuciaTakesThePlayerToDragonsMeetAndPointsTheWayToElios()
        {
            DayCycle dayCycle = Start(Speed.x1);
            Quests.StartQuest("TheSunDragonsProtection1Quest");
            // Lucia comes from the day after the quest was taken.
            Quests.GetQuest("TheSunDragonsProtection1Quest").SetProgress("start", dayCycle.Time.Day - 1);
            Assert.Null(GameObject.Find("Lucia (Temporary)"));
            // The game's opening fade ends.
            Engine.Run(2f);
            DateTime today = dayCycle.Time;
            GameSave.Instance.CurrentWorld.time = new DateTime(today.Year, today.Month, today.Day, 10, 0, 0, DateTimeKind.Utc);
            Engine.Step();
            GameObject lucia = GameObject.Find("Lucia (Temporary)");
            Assert.Equal(new Vector3(423.2083f, 315.0143f, 0), lucia.transform.position);

            TalkTo(lucia);
            Choose("Lets go!");
            Assert.True(Cutscene.Active);
            Assert.True(Flag("TheSunDragonsProtection1Quest"));
            Assert.True(Quests.HasQuest("TheSunDragonsProtection2Quest"));
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 5f);
            Assert.Equal("DragonsMeet", ScenePortalManager.ActiveSceneName);
            Assert.Equal(StoryScenes.DragonsMeetArrival, (Vector2)Player.Instance.transform.position);
            // The Lucia made for the arrival stands beside the player, facing them.
            NPCAI arrived = System.Linq.Enumerable.Single(UnityEngine.Object.FindObjectsOfType<NPCAI>(), x => x.Scene == "DragonsMeet");
            Assert.Equal(new Vector3(116, 87.85802f, 0), arrived.transform.position);
            Assert.Equal(Direction.West, arrived.FacingDirection);
            ReadThrough(1f);
            Assert.False(Cutscene.Active);
            Assert.True(Flag("journeyToDragonsMeetCutscene1"));
            Assert.True(Flag("JourneyToDragonsMeetCutscene1"));

            TalkTo(arrived.gameObject);
            Assert.Contains("Go speak with Elios.", Shown());
        }

        static string Shown() => DialogueController.Instance.transform.Find("DialogueBox/Text").GetComponent<TMPro.TextMeshProUGUI>().text;
    }
}
