/*
 * Plays story cutscenes end to end through the rig's Start, scene triggers, dialogue clicks and
 * portals. The tests check positions, facing, cameras, progress flags and quests along the way.
 * WalkInto steps the player off and back onto a trigger so the same trigger can fire twice, and
 * ReadThrough clicks past lines that offer no answers. Answer and Choose find and click a given
 * response; TalkTo, Travel and WalkThrough reach people and areas. Many tests first show that a
 * trigger does nothing until an earlier flag is set, then set it and play the scene.
 */
using System;
using UnityEngine;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// Inheriting the rig gives each test Start and In, and xUnit disposes the rig after each test.
    /// </summary>
    public class JourneyCutsceneTests : WorldRig
    {
        static void WalkInto(string trigger)
        {
            // Moving far off and stepping makes the trigger see the player leave, so the next
            // placement counts as a new entry; the two steps after let the enter fire and the
            // cutscene begin.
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
            // Quarter-second ticks, clicking only when no answer is shown so a pending choice is
            // never skipped; the loop always runs its full time, e.g. 3 s gives 12 ticks.
            for (float t = 0; t < seconds; t += 0.25f)
            {
                if (DialogueController.Instance.DialogueOnGoing && Answer(null) == null)
                {
                    // Clicking the dialogue box is the continue input; the step lets the next line
                    // come up.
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
                // Only active buttons named "Response…" count, and the first whose text contains
                // the given text wins.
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
            // Reads a quarter-second at a time and fails once 20 s pass with no such answer.
            for (float t = 0; Answer(text) == null; t += 0.25f)
            {
                Assert.True(t < 20, "No answer " + text);
                ReadThrough(0.25f);
            }
            // Answer is looked up again to click it, then a step applies the choice.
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
            // Without the Cutscene4 flag the trigger is ignored.
            WalkInto("JourneyToWithergateCutscene5Trigger");
            Assert.False(Cutscene.Active);

            // Setting the earlier scene's flag makes the same trigger play.
            GameSave.Instance.SetProgressBoolCharacter("JourneyToWithergateCutscene4");
            WalkInto("JourneyToWithergateCutscene5Trigger");
            Assert.True(Cutscene.Active);
            Engine.Run(2f);
            // Within two seconds the scene has placed the player at (40, 10).
            Assert.Equal(new Vector2(40, 10), (Vector2)Player.Instance.transform.position);
            Choose("I'm looking for an apartment.");
            Choose("How do I get recommendations?");
            Choose("How do I get tickets?");
            // Three seconds finish the last lines; the end sets the apartment flag and both scene
            // and quest flags, and hands over quest 6.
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
            // 0.8 left of the person; F is pressed and released in separate steps.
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
            // No Lucia yet during the opening fade.
            Assert.Null(GameObject.Find("Lucia (Temporary)"));
            // The game's opening fade ends.
            Engine.Run(2f);
            DateTime today = dayCycle.Time;
            // Sets the world clock to 10:00 of the same day; after one step Lucia stands at her
            // fixed town spot.
            GameSave.Instance.CurrentWorld.time = new DateTime(today.Year, today.Month, today.Day, 10, 0, 0, DateTimeKind.Utc);
            Engine.Step();
            GameObject lucia = GameObject.Find("Lucia (Temporary)");
            Assert.Equal(new Vector3(423.2083f, 315.0143f, 0), lucia.transform.position);

            TalkTo(lucia);
            // Matched by Contains against the answer's text as it is written.
            Choose("Lets go!");
            Assert.True(Cutscene.Active);
            Assert.True(Flag("TheSunDragonsProtection1Quest"));
            Assert.True(Quests.HasQuest("TheSunDragonsProtection2Quest"));
            // Up to 5 s for the dialogue at Dragon's Meet; by then the player is on the arrival
            // spot.
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 5f);
            Assert.Equal("DragonsMeet", ScenePortalManager.ActiveSceneName);
            Assert.Equal(StoryCutsceneScenes.DragonsMeetArrival, (Vector2)Player.Instance.transform.position);
            // The Lucia made for the arrival stands beside the player, facing them (Dragon's Meet's
            // quest manager places one on the same spot for the quest's stage).
            NPCAI[] arrived = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(UnityEngine.Object.FindObjectsOfType<NPCAI>(), x => x.Scene == "DragonsMeet"));
            Assert.NotEmpty(arrived);
            // Every NPC of that scene shares the spot and faces west, however many were made.
            Assert.All(arrived, x => Assert.Equal(new Vector3(116, 87.85802f, 0), x.transform.position));
            Assert.All(arrived, x => Assert.Equal(Direction.West, x.FacingDirection));
            ReadThrough(1f);
            Assert.False(Cutscene.Active);
            // Both spellings are set; the lower-case one is what the blessing test sets to open
            // its scene.
            Assert.True(Flag("journeyToDragonsMeetCutscene1"));
            Assert.True(Flag("JourneyToDragonsMeetCutscene1"));

            // The last NPC found is the one talked to; its line points on to Elios.
            TalkTo(arrived[arrived.Length - 1].gameObject);
            Assert.Contains("Go speak with Elios.", Shown());
        }

        [Fact]
        public void EliosBlessesThePlayerAndLuciaTakesThemHome()
        {
            Start(Speed.x1);
            Quests.StartQuest("TheSunDragonsProtection2Quest");
            // Dragon's Meet's quest manager places its Lucia for the quest's stage.
            ScenePortalManager.Instance.ChangeScene(StoryCutsceneScenes.DragonsMeetArrival, "DragonsMeet");
            // Waits up to 5 s for the area to load and the transition to end.
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "DragonsMeet" && !GameManager.SceneTransitioning, 5f);
            WalkInto("JourneyToDragonsMeetCutscene2Trigger");
            // Without the arrival flag the trigger does nothing.
            Assert.False(Cutscene.Active);

            GameSave.Instance.SetProgressBoolCharacter("journeyToDragonsMeetCutscene1");
            WalkInto("JourneyToDragonsMeetCutscene2Trigger");
            Assert.True(Cutscene.Active);
            Engine.Run(4f);
            // After four seconds the player stands before the lair facing north, with the blessing
            // camera on at (114, 110, -10).
            Assert.Equal(new Vector2(114, 100), (Vector2)Player.Instance.transform.position);
            Assert.Equal(Direction.North, Player.Instance.facingDirection);
            GameObject camera = GameObject.Find("BlessingCamera");
            Assert.True(camera.activeSelf);
            Assert.Equal(new Vector3(114, 110, -10), camera.transform.position);

            Choose("My family.");
            // The reply repeats the first answer back.
            Assert.Contains("Your family, I see.", Shown());
            Choose("A flowing river.");
            Choose("Living in the moment.");
            // The end turns the camera off and moves the quest on to stage 3.
            ReadThrough(3f);
            Assert.False(Cutscene.Active);
            Assert.False(camera.activeSelf);
            Assert.True(Flag("JourneyToDragonsMeetCutscene2"));
            Assert.True(Flag("TheSunDragonsProtection2Quest"));
            Assert.True(Quests.HasQuest("TheSunDragonsProtection3Quest"));

            // One Lucia stands there: the scene's takes the place of the quest manager's.
            GameObject lucia = Assert.Single(UnityEngine.Object.FindObjectsOfType<NPCAI>(), x => x.name == "Lucia (Temporary)").gameObject;
            // The same spot as the arrival's Lucia.
            Assert.Equal(new Vector3(116, 87.85802f, 0), lucia.transform.position);
            TalkTo(lucia);
            Choose("I'm ready to go.");
            // Town9 is reached with the player 2 units west and 3 south of where Lucia first
            // stood, (423.2083, 315.0143) → (421.2083, 312.0143), facing south; Lucia is removed.
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Town9" && !GameManager.SceneTransitioning, 5f);
            Assert.Equal(new Vector2(421.2083f, 312.0143f), (Vector2)Player.Instance.transform.position);
            Assert.Equal(Direction.South, Player.Instance.facingDirection);
            Assert.Null(GameObject.Find("Lucia (Temporary)"));
        }

/// <summary>
        /// Walks into a Dragon's Meet scene and plays it through: the player walks up to the
        /// dragon while the camera pans to him.
        /// </summary>
        static void PlayAtTheLair(string cutscene, string camera)
        {
            // Every lair scene shares this walk-up spot and camera position.
            WalkInto(cutscene + "Trigger");
            Assert.True(Cutscene.Active);
            Engine.Run(3f);
            Assert.Equal(new Vector2(114, 100), (Vector2)Player.Instance.transform.position);
            Assert.Equal(Direction.North, Player.Instance.facingDirection);
            GameObject pan = GameObject.Find(camera);
            Assert.Equal(new Vector3(114, 110, -10), pan.transform.position);
            // Eight seconds of reading end the scene, then the camera is off and the flag named
            // after the cutscene is set.
            ReadThrough(8f);
            Assert.False(Cutscene.Active);
            Assert.False(pan.activeSelf);
            Assert.True(Flag(cutscene));
        }

        [Fact]
        public void EliosAsksForTheCrystalAndRozaRidesThePlayerHome()
        {
            Start(Speed.x1, "DragonsMeet");
            Quests.StartQuest("TheSunDragonsProtection5Quest");
            PlayAtTheLair("TheSunDragonsProtectionCutscene2", "CrystalCamera");
            Assert.True(Flag("TheSunDragonsProtection5Quest"));
            Assert.True(Quests.HasQuest("TheSunDragonsProtection6Quest"));

            GameObject roza = GameObject.Find("Roza (Temporary)");
            // Roza waits where Lucia did.
            Assert.Equal(new Vector3(116, 87.85802f, 0), roza.transform.position);
            TalkTo(roza);
            Choose("I'm ready to go.");
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Town9" && !GameManager.SceneTransitioning, 5f);
            Assert.Equal(new Vector2(421.2083f, 312.0143f), (Vector2)Player.Instance.transform.position);
            // The lair's Roza is gone; in town Roza waits to escort the player back once the
            // crystal quest is done.
            NPCAI escort = System.Linq.Enumerable.Single(UnityEngine.Object.FindObjectsOfType<NPCAI>(), x => x.name == "Roza (Temporary)");
            // Exactly one Roza remains, at a fixed town spot.
            Assert.Equal(new Vector3(386.625f, 393.8585f, 0), escort.transform.position);
        }

        [Fact]
        public void EliosTakesTheCrystalAndLeavesBehindAFade()
        {
            DayCycle dayCycle = Start(Speed.x1, "DragonsMeet");
            Quests.StartQuest("TheSunDragonsProtection7Quest");
            // Elios is a child of Lair and starts inactive; Transform.Find also finds inactive
            // children.
            GameObject elios = GameObject.Find("Lair").transform.Find("Elios").gameObject;
            Assert.False(elios.activeSelf);
            WalkInto("TheSunDragonsProtectionCutscene5Trigger");
            // The first entry shows Elios; after 1.5 s of reading, PlayAtTheLair enters the same
            // trigger again and plays the hand-over.
            Assert.True(elios.activeSelf);
            ReadThrough(1.5f);
            PlayAtTheLair("TheSunDragonsProtectionCutscene5", "TurninCamera");
            Assert.False(elios.activeSelf);
            Assert.True(Flag("TheSunDragonsProtection7Quest"));
            Assert.True(Quests.HasQuest("TheSunDragonsProtection8Quest"));
            // The hand-over day is stored as a character integer.
            Assert.Equal(DayCycle.Day, GameSave.Instance.GetProgressIntCharacter("EliosLeftDay"));

            // Staying keeps Roza for a later ride.
            TalkTo(GameObject.Find("Roza (Temporary)"));
            Choose("I'd rather stay.");
            // Staying closes the dialogue with no scene change, and Roza remains.
            Assert.False(DialogueController.Instance.DialogueOnGoing);
            Assert.Equal("DragonsMeet", ScenePortalManager.ActiveSceneName);
            Assert.NotNull(GameObject.Find("Roza (Temporary)"));
        }

        [Fact]
        public void EliosSendsThePlayerToNelvariAndTheNorthRoad()
        {
            Start(Speed.x1, "DragonsMeet");
            Quests.StartQuest("TheSunDragonsProtection9Quest");
            PlayAtTheLair("TimeOfNeedCutscene2", "NeedCamera");
            Assert.True(Flag("TheSunDragonsProtection9Quest"));
            Assert.True(Quests.HasQuest("TheMysteryOfNelvari1Quest"));
            Assert.True(Quests.HasQuest("ClearingTheRoad1Quest"));
            // Roza is still there after this scene.
            Assert.NotNull(GameObject.Find("Roza (Temporary)"));
        }

        [Fact]
        public void TheSunDragonCallsThePlayerAtLevelFiveAndSendsThemBack()
        {
            Start(Speed.x1);
            // Lets the opening fade end first.
            Engine.Run(2f);
            Quests.StartQuest("TheSunDragonsProtection3Quest");
            // The player is expected back on exactly this spot once the call is over.
            Player.Instance.transform.position = In("Town9", new Vector3(6, 4, 0));
            // A million Combat experience starts the call at once: the cutscene is active and the
            // player invincible with no step in between.
            Player.Instance.AddEXP(ProfessionType.Combat, 1000000);
            Assert.True(Cutscene.Active);
            Assert.True(Player.Instance.Invincible);
            ReadThrough(1.5f);
            // Up to 5 s for the lair dialogue; the player's Graphics are off during the call.
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "DragonsMeet" && DialogueController.Instance.DialogueOnGoing, 5f);
            Assert.Equal(new Vector2(114, 112.9725f), (Vector2)Player.Instance.transform.position);
            Assert.False(Player.Instance.transform.Find("Graphics").gameObject.activeSelf);

            // Refusing still moves the quest on to stage 4.
            Choose("I'm sorry, I can't right now.");
            Assert.Contains("Sun Haven needs you.", Shown());
            Assert.True(Flag("TheSunDragonsProtection3Quest"));
            Assert.True(Quests.HasQuest("TheSunDragonsProtection4Quest"));
            ReadThrough(4f);
            Assert.False(Cutscene.Active);
            Assert.Equal("Town9", ScenePortalManager.ActiveSceneName);
            // The player is back on the same spot, visible and no longer invincible.
            Assert.Equal((Vector2)In("Town9", new Vector2(6, 4)), (Vector2)Player.Instance.transform.position);
            Assert.True(Player.Instance.transform.Find("Graphics").gameObject.activeSelf);
            Assert.False(Player.Instance.Invincible);
            Assert.True(Flag("TheSunDragonsProtectionCutscene1"));

            // Further level-ups do not call again.
            Player.Instance.AddEXP(ProfessionType.Farming, 1000000);
            Assert.False(Cutscene.Active);
        }

static void Travel(string scene, Vector2 position)
        {
            // A direct scene change to a point in the area's frame, the other arguments null; it
            // waits up to 5 s for arrival and 1 s more, without asserting that arrival came.
            ScenePortalManager.Instance.ChangeScene(In(scene, position), scene, null, null, null);
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == scene && !GameManager.SceneTransitioning, 5f);
            Engine.Run(1f);
        }

        [Fact]
        public void TheRoadToWithergateLooksOutThenCharonFerriesThePlayerThroughTheSewer()
        {
            Start(Speed.x1, "2playerfarm");
            Quests.StartQuest("JourneyToWithergate1Quest");
            // Arriving in Leftoffarm alone completes quest 1 and hands over quest 2.
            Travel("Leftoffarm", new Vector2(0, 0));
            Assert.True(Flag("JourneyToWithergate1Quest"));
            Assert.True(Quests.HasQuest("JourneyToWithergate2Quest"));

            WalkInto("JourneyToWithergateCutscene1Trigger");
            Assert.True(Cutscene.Active);
            Engine.Run(2.5f);
            GameObject lookout = GameObject.Find("LookoutCamera");
            // 2.5 s in, the lookout camera sits at (10, 40, -10) in the area's frame; 7 s more end
            // the scene.
            Assert.Equal(In("Leftoffarm", new Vector3(10, 40, -10)), lookout.transform.position);
            Engine.Run(7f);
            Assert.False(lookout.activeSelf);
            Assert.False(Cutscene.Active);
            Assert.True(Flag("JourneyToWithergateCutscene1"));

            Travel("Town9", new Vector2(-30, 20));
            // Reaching Town9 hands over quest 3.
            Assert.True(Quests.HasQuest("JourneyToWithergate3Quest"));
            WalkInto("JourneyToWithergateCutscene2Trigger");
            Engine.Run(2f);
            // Two seconds after the trigger the player stands at (-30, 4) facing north.
            Assert.Equal((Vector2)In("Town9", new Vector2(-30, 4)), (Vector2)Player.Instance.transform.position);
            Assert.Equal(Direction.North, Player.Instance.facingDirection);
            Choose("I'm ready.");
            Assert.True(Flag("JourneyToWithergateCutscene2"));

            // Charon walks beside the player to the boat, then on through the sewer.
            Assert.True(Cutscene.Active);
            // Waits until the boat's scene change begins; the player is then at (-40, 0) and
            // Charon 37 to 37.75 units west of the origin, on the origin's row.
            Engine.RunUntil(() => GameManager.SceneTransitioning, 5f);
            Assert.Equal((Vector2)In("Town9", new Vector2(-40, 0)), (Vector2)Player.Instance.transform.position);
            Vector3 charon = GameObject.Find("Ferry/Charon").transform.position;
            Assert.InRange(charon.x - In("Town9", Vector3.zero).x, -37.75f, -37f);
            Assert.Equal(In("Town9", Vector3.zero).y, charon.y);
            // The ride ends in the Sewer with a dialogue; four answers in order, then up to 40 s
            // of reading.
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Sewer" && DialogueController.Instance.DialogueOnGoing, 5f);
            Choose("I need to talk to Dynus, the Moon Dragon.");
            Choose("Do you know what is causing it?");
            Choose("How do I do that?");
            Choose("The old fashioned way?");
            ReadThrough(40f);
            Assert.False(Cutscene.Active);
            // Player and Charon end at fixed Sewer spots, and the player's walk animations are
            // free again.
            Assert.Equal(new Vector2(134.5833f, 129.813f), (Vector2)Player.Instance.transform.position);
            Assert.Equal(new Vector2(136.8333f, 133.4075f), (Vector2)GameObject.Find("SewerFerry/Charon").transform.position);
            Assert.False(Player.Instance.FreezeWalkAnimations);
            Assert.True(Flag("JourneyToWithergateCutscene3"));
            Assert.True(Flag("JourneyToWithergate3Quest"));
            Assert.True(Quests.HasQuest("JourneyToWithergate4Quest"));
        }

        [Fact]
        public void CordeliaBringsTheIntruderToThePrinceAndTheyPointToTheApartment()
        {
            Start(Speed.x1, "Withergate");
            Engine.Run(2f);
            Quests.StartQuest("JourneyToWithergate4Quest");
            WalkInto("JourneyToWithergateCutscene4Trigger");
            // Up to 8 s for Cordelia to bring the player to (20, 14), herself two units north.
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 8f);
            Assert.Equal(new Vector2(20, 14), (Vector2)Player.Instance.transform.position);
            Assert.Equal(new Vector2(20, 16), (Vector2)GameObject.Find("Cordelia (Temporary)").transform.position);
            ReadThrough(0.5f);
            // The scene then moves to the castle transition, where Darius and Cordelia stand at
            // fixed spots.
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Withergatecastletransition" && DialogueController.Instance.DialogueOnGoing, 8f);
            Assert.Equal(new Vector2(10, 18), (Vector2)GameObject.Find("Darius (Temporary)").transform.position);
            Assert.Equal(new Vector2(12, 14), (Vector2)GameObject.Find("Cordelia (Temporary)").transform.position);

            Choose("It's none of your business.");
            // The reply to the first answer.
            Assert.Contains("You're in OUR custody.", Shown());
            // Cordelia is on her way out east.
            Assert.InRange(GameObject.Find("Cordelia (Temporary)").transform.position.x, 20, 30);
            // Xyla stands at (8, 18).
            Assert.Equal(new Vector2(8, 18), (Vector2)GameObject.Find("Xyla (Temporary)").transform.position);
            Choose("I need to speak with Dynus.");
            // Twelve seconds to the end: back in Withergate at (20, 10), the three temporary
            // people gone and a TalkedTo flag set for each.
            ReadThrough(12f);
            Assert.False(Cutscene.Active);
            Assert.Equal("Withergate", ScenePortalManager.ActiveSceneName);
            Assert.Equal(new Vector2(20, 10), (Vector2)Player.Instance.transform.position);
            foreach (string person in new[] { "Cordelia", "Darius", "Xyla" })
            {
                Assert.Null(GameObject.Find(person + " (Temporary)"));
                Assert.True(Flag("TalkedTo" + person));
            }
            Assert.True(Flag("JourneyToWithergate4Quest"));
            Assert.True(Quests.HasQuest("JourneyToWithergate5Quest"));
            Assert.True(Flag("JourneyToWithergateCutscene4"));
        }

        /// <summary>
        /// Holds the key until a portal is taken, then waits for the area to come in.
        /// </summary>
        static void WalkThrough(KeyCode key, string area)
        {
            // Held until a portal starts the change, then released so the player does not walk on
            // in the new area; arrival must come within 5 s and 1 s more settles.
            Input.Press(key);
            Engine.RunUntil(() => GameManager.SceneTransitioning, 5f);
            Input.Release(key);
            Assert.True(Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == area && !GameManager.SceneTransitioning, 5f));
            Engine.Run(1f);
        }

        [Fact]
        public void TheSewersEndLeadsOnIntoWithergateWhereCordeliaMeetsThePlayerAndBack()
        {
            Start(Speed.x1, "Sewer");
            Engine.Run(2f);
            // Where the ferry leaves the player.
            Vector2 end = new Vector2(134.5833f, 129.813f);
            Player.Instance.transform.position = end;
            WalkThrough(KeyCode.D, "Withergate");
            // East from the sewer's end arrives in Withergate at (20, 3); south from there returns
            // to the same end spot.
            Assert.Equal(new Vector2(20, 3), (Vector2)Player.Instance.transform.position);
            WalkThrough(KeyCode.S, "Sewer");
            Assert.Equal(end, (Vector2)Player.Instance.transform.position);
            WalkThrough(KeyCode.D, "Withergate");
            // A second trip in, then walking north starts a cutscene within 3 s.
            Input.Press(KeyCode.W);
            Assert.True(Engine.RunUntil(() => Cutscene.Active, 3f));
            Input.Release(KeyCode.W);
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 8f);
            // The first line names the sewer entry.
            Assert.Contains("an outsider coming in through the sewer", Shown());
        }

        [Fact]
        public void CharonRidesFromTheSewerToTheWheatFieldsLandingAndFromTheTownToTheSewersEnd()
        {
            Start(Speed.x1, "Sewer");
            Engine.Run(2f);
            TalkTo(GameObject.Find("SewerFerry/Charon"));
            Choose("To the wheat field.");
            Assert.True(Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Leftoffarm" && !GameManager.SceneTransitioning, 5f));
            // The wheat-field ride lands at a fixed Leftoffarm spot.
            Assert.Equal(new Vector2(170.125f, 120.9742f), (Vector2)Player.Instance.transform.position);

            Travel("Town9", Vector2.zero);
            TalkTo(GameObject.Find("Ferry/Charon"));
            Choose("To the sewer under Withergate.");
            Assert.True(Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Sewer" && !GameManager.SceneTransitioning, 5f));
            // The town ferry lands at the sewer's end, the same spot the sewer test starts from.
            Assert.Equal(new Vector2(134.5833f, 129.813f), (Vector2)Player.Instance.transform.position);
        }

        [Fact]
        public void TheGuardsFindTheMonsterOnTheRoadAndNathanielComesToSee()
        {
            Start(Speed.x1);
            Engine.Run(2f);
            GameObject guard1 = GameObject.Find("NorthRoad/Guard1");
            // Guard1's post is (-2, 66) in Town9's frame before the scene.
            Assert.Equal((Vector2)In("Town9", new Vector2(-2, 66)), (Vector2)guard1.transform.position);
            WalkInto("ClearingTheRoadCutscene1Trigger");
            Assert.True(Cutscene.Active);
            // As soon as the trigger fires, Guard1 is at (-2, 62) and a temporary Nathaniel at (4,
            // 58).
            Assert.Equal((Vector2)In("Town9", new Vector2(-2, 62)), (Vector2)guard1.transform.position);
            Assert.Equal((Vector2)In("Town9", new Vector2(4, 58)), (Vector2)GameObject.Find("Nathaniel (Temporary)").transform.position);
            Engine.Run(3.5f);
            // After 3.5 s the player is at (0, 58) and the road camera at (0, 70, -10) in Town9's
            // frame.
            Assert.Equal((Vector2)In("Town9", new Vector2(0, 58)), (Vector2)Player.Instance.transform.position);
            Assert.Equal(In("Town9", new Vector3(0, 70, -10)), GameObject.Find("RoadCamera").transform.position);

            ReadThrough(1f);
            ReadThrough(1f);
            ReadThrough(1f);
            // After three seconds of reading, up to 5 s more for the next line.
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 5f);
            // Nathaniel is now at (1, 58), one unit east of the player, who faces east.
            Assert.Equal((Vector2)In("Town9", new Vector2(1, 58)), (Vector2)GameObject.Find("Nathaniel (Temporary)").transform.position);
            Assert.Equal(Direction.East, Player.Instance.facingDirection);
            // The guards walk back to their posts meanwhile.
            Assert.InRange(guard1.transform.position.y - In("Town9", Vector3.zero).y, 62.5f, 66f);
            // Six seconds end the scene; the temporary Nathaniel is removed and the road's own
            // Nathaniel stays hidden.
            ReadThrough(6f);
            Assert.False(Cutscene.Active);
            Assert.Null(GameObject.Find("Nathaniel (Temporary)"));
            Assert.True(Flag("ClearingTheRoadCutscene1"));
            Assert.False(GameObject.Find("NorthRoad").transform.Find("Nathaniel").gameObject.activeSelf);
        }

        [Fact]
        public void OnceTheMonsterIsFedItsFootprintsLeadAwayAndTheGuardsLeave()
        {
            // The road is cleared after the Sun Dragon's protection (quest 8 done, as Time of Need
            // then starts ClearingTheRoad1Quest), so the town's north guard has stood down.
            Start(Speed.x1, "2playerfarm");
            GameSave.Instance.SetProgressBoolCharacter("TheSunDragonsProtection8Quest");
            Quests.StartQuest("ClearingTheRoad1Quest");
            // The first road scene counts as played, so only the second can start here.
            GameSave.Instance.SetProgressBoolCharacter("ClearingTheRoadCutscene1");
            Travel("Town9", Vector2.zero);
            Engine.Run(1f);
            GameObject footprints = GameObject.Find("NorthRoad").transform.Find("Footprints").gameObject;
            // The footprints start hidden under the road.
            Assert.False(footprints.activeSelf);

            HungryMonster monster = UnityEngine.Object.FindObjectOfType<HungryMonster>();
            Inventory belly = monster.transform.Find("MonsterUI/Belly").GetComponent<Inventory>();
            TalkTo(monster.gameObject);
            ReadThrough(0.5f);
            // Talking to the monster hands over ClearingTheRoad2Quest.
            Assert.True(Quests.HasQuest("ClearingTheRoad2Quest"));
            // The meal that fills its belly: five planks, a bread, a mushroom.
            belly.AddItem(2003, 5);
            belly.AddItem(3032, 1);
            belly.AddItem(3001, 1);
            // Ending the interaction with the belly filled sets the world flag NorthTownMonster,
            // finishes the quest and starts JourneyToWithergate1Quest.
            monster.EndInteract(0);
            Assert.True(GameSave.Instance.GetProgressBoolWorld("NorthTownMonster"));
            Assert.True(Flag("ClearingTheRoad2Quest"));
            Assert.True(Quests.HasQuest("JourneyToWithergate1Quest"));

            WalkInto("ClearingTheRoadCutscene2Trigger");
            Assert.True(Cutscene.Active);
            Engine.Run(3f);
            // After 3 s the footprints show and the monster is hidden.
            Assert.True(footprints.activeSelf);
            Assert.False(monster.gameObject.activeSelf);
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 5f);
            // Guard2 stands at (1, 68) facing north while the dialogue runs.
            Assert.Equal((Vector2)In("Town9", new Vector2(1, 68)), (Vector2)GameObject.Find("NorthRoad/Guard2").transform.position);
            Assert.Equal(Direction.North, GameObject.Find("NorthRoad/Guard2").GetComponent<NPCAI>().FacingDirection);
            ReadThrough(1f);
            ReadThrough(1f);
            Engine.Run(3f);
            Assert.False(Cutscene.Active);
            Assert.True(Flag("ClearingTheRoadCutscene2"));
            // Both guards are gone at the end.
            Assert.Null(GameObject.Find("NorthRoad/Guard1"));
            Assert.Null(GameObject.Find("NorthRoad/Guard2"));
        }

        [Fact]
        public void ARoadWhoseMonsterWasFedLoadsClearedAndItsScenesCountAsPlayed()
        {
            Start(Speed.x1, "2playerfarm");
            // The world flag alone, set before entering, makes the town load with the monster
            // hidden, Guard1 gone, the footprints active and both road scenes flagged on the
            // character, with no cutscene starting.
            GameSave.Instance.SetProgressBoolWorld("NorthTownMonster", true);
            Travel("Town9", Vector2.zero);
            Assert.False(GameObject.Find("Decorations").transform.Find("HungryMonster").gameObject.activeSelf);
            Assert.Null(GameObject.Find("NorthRoad/Guard1"));
            Assert.NotNull(GameObject.Find("NorthRoad/Footprints"));
            Assert.True(Flag("ClearingTheRoadCutscene1"));
            Assert.True(Flag("ClearingTheRoadCutscene2"));
            Assert.False(Cutscene.Active);
        }

/// <summary>
/// Throws when the bandit is not in the scene, since Find then returns null.
/// </summary>
static NPCAI Bandit(int number) => GameObject.Find("BanditCamp/Bandit" + number).GetComponent<NPCAI>();

        [Fact]
        public void ReasonSendsOneBanditAwayAndFiveHundredGoldBuysTheCrystalBack()
        {
            Start(Speed.x1, "Wilderness1");
            Engine.Run(2f);
            Quests.StartQuest("TheSunDragonsProtection6Quest");
            // 600 coins: enough for 500, not for 1000.
            GameSave.Instance.CurrentWorld.coins = 600;
            WalkInto("TheSunDragonsProtectionCutscene3Trigger");
            // Entering the camp starts a multipart, instanced cutscene and records investigation
            // progress 1.
            Assert.True(Cutscene.WithinMultipartCutscene);
            Assert.True(Cutscene.InInstancedCustcene);
            Assert.Equal(1, Quests.GetQuest("TheSunDragonsProtection6Quest").GetProgress("investigate"));
            Choose("You're a bad liar.");
            // The 1000 answer shows but cannot be clicked with 600 coins.
            Assert.False(Answer("(Pay 1000 gold)").GetComponent<UnityEngine.UI.Button>().interactable);
            Choose("(Reason)");
            ReadThrough(3f);
            // Reason sends the third bandit away; its x lies between 155 and 174.5 during the next
            // lines.
            Assert.InRange(Bandit(3).transform.position.x, 155, 174.5f);
            Choose("(Pay 500 gold)");
            // 600 − 500 leaves 100.
            Assert.Equal(100, GameSave.Instance.CurrentWorld.coins);
            ReadThrough(2f);
            Assert.False(Cutscene.Active);
            Assert.True(Flag("TheSunDragonsProtectionCutscene3"));
            // The multipart cutscene stays open after this part; gathering the crystal plays the
            // next part.
            Assert.True(Cutscene.WithinMultipartCutscene);

            // The crystal drops where the first bandit stood (pushed a random bit), and is the
            // player's once picked up.
            Vector3 crystal = UnityEngine.Object.FindObjectOfType<Pickup>().transform.position;
            Assert.InRange(Vector2.Distance(crystal, new Vector2(150, 100)), 0, 1f);
            Player.Instance.transform.position = crystal;
            Engine.Run(3f);
            // The pickup gives item 21006 and sets both the crystal and Cutscene4 flags; 4 s later
            // Bandit1 has reached (174.5, 108).
            Assert.True(Player.Instance.Inventory.HasEnough(21006, 1));
            Assert.True(Flag("CollectedGloriteCrystal"));
            Assert.True(Flag("TheSunDragonsProtectionCutscene4"));
            Engine.Run(4f);
            Assert.Equal(new Vector2(174.5f, 108), (Vector2)Bandit(1).transform.position);
        }

        [Fact]
        public void TheBanditsFightAndThenSurrenderTheCrystal()
        {
            Start(Speed.x1, "Wilderness1");
            Engine.Run(2f);
            WalkInto("TheSunDragonsProtectionCutscene4Trigger");
            // Cutscene 4 does not start before cutscene 3 has played.
            Assert.False(Cutscene.Active);

            WalkInto("TheSunDragonsProtectionCutscene3Trigger");
            Choose("I won't let you take all those crystals!");
            Assert.False(Answer("(Pay 1000 gold)").GetComponent<UnityEngine.UI.Button>().interactable);
            Choose("(Fight)");
            ReadThrough(2f);
            Assert.False(Cutscene.Active);
            // Fighting ends the cutscene with Bandit1 chasing and no pickup yet.
            Assert.Equal(AIState.Chase, Bandit(1).AIState);
            Assert.Null(GameObject.Find("Pickup(Clone)"));
            WalkInto("TheSunDragonsProtectionCutscene4Trigger");
            Assert.True(Cutscene.Active);
            // Entering the surrender trigger now plays it; Bandit1's spot here is where the
            // crystal will fall.
            Vector3 surrender = Bandit(1).transform.position;
            Choose("Consider yourself lucky.");
            // Bandit2's Damage child is off after the answer.
            Assert.False(Bandit(2).transform.Find("Damage").gameObject.activeSelf);
            ReadThrough(2f);
            Assert.False(Cutscene.Active);
            // This part closes the multipart cutscene.
            Assert.False(Cutscene.WithinMultipartCutscene);
            Assert.True(Flag("TheSunDragonsProtectionCutscene4"));
            // The crystal drops where the first bandit gave up, pushed a random way.
            Engine.Run(1f);
            Transform crystal = GameObject.Find("Pickup(Clone)").transform;
            // Within 3 units of where Bandit1 gave up.
            Assert.InRange(Vector2.Distance(crystal.position, surrender), 0f, 3f);
            Player.Instance.transform.position = crystal.position;
            Engine.Run(3f);
            Assert.True(Player.Instance.Inventory.HasEnough(21006, 1));
            Assert.True(Flag("CollectedGloriteCrystal"));
        }

        [Fact]
        public void TheBanditsAreGoneOnceTheCrystalIsHeldAndBackIfItIsLost()
        {
            Start(Speed.x1, "2playerfarm");
            Quests.StartQuest("TheSunDragonsProtection6Quest");
            GameSave.Instance.SetProgressBoolCharacter("CollectedGloriteCrystal");
            GameSave.Instance.SetProgressBoolCharacter("TheSunDragonsProtectionCutscene3");
            // Both flags set and the crystal in the bag before arriving in Wilderness1.
            Player.Instance.Inventory.AddItem(21006, 1, false);
            Travel("Wilderness1", new Vector2(100, 90));
            // With the crystal held, the camp loads without Bandit1.
            Assert.Null(GameObject.Find("BanditCamp/Bandit1"));

            // Removing the crystal and coming back resets both flags, and the bandits return.
            Player.Instance.Inventory.RemoveItem(21006, 1);
            Travel("2playerfarm", Vector2.zero);
            Travel("Wilderness1", new Vector2(100, 90));
            Assert.NotNull(GameObject.Find("BanditCamp/Bandit1"));
            Assert.False(Flag("CollectedGloriteCrystal"));
            Assert.False(Flag("TheSunDragonsProtectionCutscene3"));
        }

        /// <summary>
        /// Text of the dialogue box's Text child; tests check it with Contains.
        /// </summary>
        static string Shown() => DialogueController.Instance.transform.Find("DialogueBox/Text").GetComponent<TMPro.TextMeshProUGUI>().text;
    }
}
