/*
 * Plays the story's cutscenes in a running world by walking the player into their trigger objects
 * and advancing their dialogue. Each test then checks the progress flags in the save, the
 * inventory, the help text, and which objects and scenes remain. The static helpers are shared:
 * WalkInto moves the player onto a trigger, ReadThrough and ClickThrough advance dialogue in
 * quarter-second slices, and Choose picks an answer by its text. Each test starts its own world,
 * some in the farm area, because a cutscene depends on where the player enters from and on the
 * flags set before it.
 */
using UnityEngine;
using Xunit;

namespace Wish.Tests
{
    public class CutsceneTests : WorldRig
    {
        /// <summary>
        /// Two Steps after the move give the trigger frames to fire, since callers read
        /// Cutscene.Active straight after.
        /// </summary>
        internal static void WalkInto(string trigger)
        {
            Player.Instance.transform.position = GameObject.Find(trigger).transform.position;
            Engine.Step();
            Engine.Step();
        }

        /// <summary>
        /// Presses Continue until no dialogue is on, or the time runs out.
        /// </summary>
        internal static void ReadThrough(float seconds)
        {
            // Game time moves a quarter second on every pass whether or not dialogue shows, so 5
            // seconds means 20 passes; Space is pressed only while dialogue is on, so time left
            // over after the dialogue ends presses nothing.
            for (float t = 0; t < seconds; t += 0.25f)
            {
                if (DialogueController.Instance.DialogueOnGoing)
                {
                    Input.Press(KeyCode.Space);
                    Engine.Step();
                    Input.Release(KeyCode.Space);
                }
                Engine.Run(0.25f);
            }
        }

        /// <summary>
        /// Clicks the dialogue box until no dialogue is on, or the time runs out: lines that wait
        /// for a click take no key.
        /// </summary>
        internal static void ClickThrough(float seconds)
        {
            for (float t = 0; t < seconds; t += 0.25f)
            {
                if (DialogueController.Instance.DialogueOnGoing)
                {
                    // The click goes through the event system to the DialogueBox object, which
                    // reaches lines that take no key.
                    UnityEngine.EventSystems.EventSystem.Click(GameObject.Find("DialogueBox"));
                }
                Engine.Run(0.25f);
            }
        }

        /// <summary>
        /// Clicks the shown answer with that text.
        /// </summary>
        internal static void Choose(string text)
        {
            // Only buttons whose names start with Response count as answers, and the first one
            // whose label contains the text is clicked; a text found in two answers picks the
            // earlier one in hierarchy order.
            foreach (UnityEngine.UI.Button button in DialogueController.Instance.GetComponentsInChildren<UnityEngine.UI.Button>())
            {
                if (button.name.StartsWith("Response") && button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text.Contains(text))
                {
                    UnityEngine.EventSystems.EventSystem.Click(button.gameObject);
                    Engine.Step();
                    return;
                }
            }
            // Throwing here fails the test at the choice that could not be made, instead of
            // letting the dialogue run on.
            throw new System.InvalidOperationException("No answer " + text);
        }

        [Fact]
        public void TheBarSceneBringsLuciaInAndEndsInTheBarWhoseExitLeadsByTheBarsDoor()
        {
            // In from the farm, as a new game comes.
            Start(Speed.x1, "2playerfarm");
            // Leaves the farm for town, and the two seconds let the scene load before the cutscene
            // trigger is entered.
            WalkInto("ToTown");
            Engine.Run(2f);
            WalkInto("BarCutsceneTrigger");
            Assert.True(Cutscene.Active);
            // Three seconds let the temporary character reach its mark, 14 units right of the
            // Town9 origin, with dialogue already showing.
            Engine.Run(3f);
            Assert.Equal(In("Town9", new Vector3(14, 0, 0)), GameObject.Find("Lucia (Temporary)").transform.position);
            Assert.True(DialogueController.Instance.DialogueOnGoing);
            ReadThrough(5f);
            Assert.False(Cutscene.Active);
            // The cutscene ends with a change into the bar, with the player at a fixed point near
            // BarExit and both progress flags set.
            Assert.Equal("Bar", ScenePortalManager.ActiveSceneName);
            Assert.Equal(new Vector2(175.9167f, 97.81644f), (Vector2)Player.Instance.transform.position);
            // Inside the bar, by its way out.
            Assert.InRange(Vector2.Distance(Player.Instance.transform.position, GameObject.Find("BarExit").transform.position), 0f, 5f);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("BarCutscene"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("luciacutscene"));
            // The temporary character is removed when the cutscene ends.
            Assert.Null(GameObject.Find("Lucia (Temporary)"));

            // One second lets the arrival settle before BarExit is used; it leads back to Town9 at
            // (10, 7.5) in that scene's space.
            Engine.Run(1f);
            WalkInto("BarExit");
            Engine.Run(2f);
            Assert.Equal("Town9", ScenePortalManager.ActiveSceneName);
            Assert.Equal((Vector2)In("Town9", new Vector2(10, 7.5f)), (Vector2)Player.Instance.transform.position);
        }
    
        [Fact]
        public void LuciaMeetsThePlayerOnTheFarmAndHandsOverTheHouse()
        {
            Start(Speed.x1, "2playerfarm");
            // Five of item 2001 are given so the test can see the cutscene take them: none are
            // left afterwards.
            Player.Instance.Inventory.AddItem(2001, 5, false);
            // From where the wagon ride sets the player down, south into Lucia's scene.
            Player.Instance.transform.position = new Vector2(396.7917f, 296.5135f);
            // S is held until the cutscene starts or three seconds pass, so the scene is entered
            // by walking as in play.
            Input.Press(KeyCode.S);
            Engine.RunUntil(() => Cutscene.Active, 3f);
            Input.Release(KeyCode.S);
            Assert.True(Cutscene.Active);
            Engine.Run(2f);
            Assert.Equal(In("2playerfarm", new Vector3(58, 190, 0)), GameObject.Find("Lucia (Temporary)").transform.position);
            ReadThrough(6f);
            Assert.False(Cutscene.Active);
            // The cutscene takes all of item 2001 and hands over items 3000 and 10100, after which
            // the help text asks for the house to be placed.
            Assert.False(Player.Instance.Inventory.HasEnough(2001, 1));
            Assert.True(Player.Instance.Inventory.HasEnough(3000, 1));
            Assert.True(Player.Instance.Inventory.HasEnough(10100, 1));
            Assert.Equal("Place your house anywhere!", GameObject.Find("HelpNotification").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("GuardForestCutscene"));
            Assert.Null(GameObject.Find("Lucia (Temporary)"));
        }
    
        [Fact]
        public void LuciaIntroducesTheBulletinBoardBehindAFadeAndABarrier()
        {
            Start(Speed.x1);
            // The flag is set first because this cutscene needs it and clears it, as the check
            // after it shows.
            GameSave.Instance.SetProgressBoolCharacter("OpenedBulletinBoard", true);
            WalkInto("BulletinBoardCutscene1Trigger");
            Engine.Run(2f);
            Assert.NotNull(GameObject.Find("BoardBarrier"));
            Assert.Equal((Vector2)In("Town9", new Vector2(0, 24)), (Vector2)Player.Instance.transform.position);
            ReadThrough(4f);
            Assert.False(Cutscene.Active);
            Assert.False(GameSave.Instance.GetProgressBoolCharacter("OpenedBulletinBoard"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("BulletinBoardCutscene1"));
            Assert.Equal("Open the bulletin board and accept the two tasks.", GameObject.Find("HelpNotification").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

            // With the flag now cleared, the second trigger does nothing; the flag is set again
            // and the player moved off before walking in once more.
            WalkInto("BulletinBoardCutscene2Trigger");
            Assert.False(Cutscene.Active);

            GameSave.Instance.SetProgressBoolCharacter("OpenedBulletinBoard", true);
            // Moving to the Town9 origin takes the player off the trigger, so walking back in is a
            // fresh entry.
            Player.Instance.transform.position = In("Town9", Vector3.zero);
            Engine.Step();
            WalkInto("BulletinBoardCutscene2Trigger");
            Assert.True(Cutscene.Active);
            Engine.Run(2f);
            Assert.Equal((Vector2)In("Town9", new Vector2(0, 24)), (Vector2)Player.Instance.transform.position);
            // Half a second of Space reaches the line that gives item 1110; the lines after it
            // wait for a click, hence ClickThrough.
            ReadThrough(0.5f);
            Assert.True(Player.Instance.Inventory.HasEnough(1110, 1));
            ClickThrough(4f);
            Assert.False(Cutscene.Active);
            // The end hands over five of item 3044 and removes both the barrier and the temporary
            // character.
            Assert.True(Player.Instance.Inventory.HasEnough(3044, 5));
            Assert.Null(GameObject.Find("BoardBarrier"));
            Assert.Null(GameObject.Find("Lucia (Temporary)"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("BulletinBoardCutscene2"));
        }
    
        [Fact]
        public void TheFirstEveningEndsOnTheFarmWithTheLanternLit()
        {
            DayCycle dayCycle = Start(Speed.x1);
            // This cutscene runs at 21:00 with the clock stopped, and the clock runs again only
            // once it has ended on the farm.
            WalkInto("LuciaCutsceneTrigger");
            Assert.Equal(21, dayCycle.Time.Hour);
            Assert.False(dayCycle.IncrementTime);
            ReadThrough(20f);
            Assert.False(Cutscene.Active);
            Assert.Equal("2playerfarm", ScenePortalManager.ActiveSceneName);
            Assert.True(dayCycle.IncrementTime);
            Assert.True(Player.Instance.Inventory.HasEnough(10100, 1));
            Assert.Null(GameObject.Find("Nathaniel (Temporary)"));
            Assert.Equal(new Vector3(353.9167f, 124.1562f, 0), GameObject.Find("Lucia (Temporary)").transform.position);
            // The player's lantern is a child light that the evening leaves switched on with a
            // base intensity of 0.9.
            LightFlicker lantern = Player.Instance.transform.Find("Point Light").GetComponent<LightFlicker>();
            Assert.True(lantern.gameObject.activeSelf);
            Assert.Equal(0.9f, lantern.baseIntensity, 3);
        }
    
        [Fact]
        public void RozaTrainsThePlayerLessonByLessonAtTheBarracks()
        {
            Start(Speed.x1);
            // The second lesson's trigger does nothing until the first lesson has been done.
            WalkInto("BarracksIntro2Trigger");
            Assert.False(Cutscene.Active);

            WalkInto("BarracksIntro1Trigger");
            ReadThrough(5f);
            // After the first part the player is still inside the multipart cutscene, holding item
            // 4000, with the barrier up and the task shown.
            Assert.True(Cutscene.WithinMultipartCutscene);
            Assert.True(Player.Instance.Inventory.HasEnough(4000, 1));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("BarracksIntro1"));
            Assert.NotNull(GameObject.Find("BarracksBarrier"));
            Assert.Equal("Hit the dummy 5 times with your sword.", GameObject.Find("HelpNotification").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

            // Setting HitDummy3Times marks the first task done so the second part plays; that part
            // clears the flag again.
            GameSave.Instance.SetProgressBoolCharacter("HitDummy3Times");
            WalkInto("BarracksIntro2Trigger");
            ReadThrough(5f);
            Assert.False(GameSave.Instance.GetProgressBoolCharacter("HitDummy3Times"));
            Assert.Equal("Hit the dummy 3 times while jumping", GameObject.Find("HelpNotification").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

            // The airborne flag does the same for the third part, which ends the sequence and
            // hands over item 201.
            GameSave.Instance.SetProgressBoolCharacter("HitDummy3TimesAirborne");
            WalkInto("BarracksIntro3Trigger");
            ReadThrough(5f);
            Assert.False(Cutscene.Active);
            Assert.True(Player.Instance.Inventory.HasEnough(201, 1));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("BarracksIntro3"));
            Assert.Equal("Hit the dummy 5 times with your crossbow", GameObject.Find("HelpNotification").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        }
    
        [Fact]
        public void ThePlayerDecidesStephensFateAndTheChoiceIsSaved()
        {
            Start(Speed.x1);
            // The cutscene's assets exist only while it runs: absent before the trigger, present
            // during it, and gone after.
            Assert.Null(GameObject.Find("GloriteThugAssets"));
            WalkInto("GloriteThugCutsceneTrigger");
            Assert.NotNull(GameObject.Find("GloriteThugAssets"));
            Engine.Run(1.5f);
            // Three half-second reads move through the opening lines to the point where an answer
            // is asked for.
            for (int line = 0; line < 3; line++)
            {
                ReadThrough(0.5f);
            }
            Choose("I saw him with my own eyes");
            // This answer stores AcceptGloriteThug as false: the first check rejects a stored
            // true, and the second proves the flag was written at all.
            Assert.False(GameSave.Instance.TryGetProgressBoolCharacter("AcceptGloriteThug", out bool accepted) && accepted);
            Assert.True(GameSave.Instance.TryGetProgressBoolCharacter("AcceptGloriteThug", out _));
            ReadThrough(6f);
            Assert.False(Cutscene.Active);
            Assert.Null(GameObject.Find("GloriteThugAssets"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("GloriteThugCutscene"));
        }

        [Fact]
        public void TheTemplateCutsceneWaitsForOneContinueThenCompletesAndShowsTheUI()
        {
            Start(Speed.x1);
            // The template is built by hand: a new object, plus a Progress asset whose id is the
            // flag checked below, set into the template's _cutsceneProgress field.
            TemplateCutscene template = new GameObject("TemplateCutscene").AddComponent<TemplateCutscene>();
            Progress progress = ScriptableObject.CreateInstance<Progress>();
            progress.progressID = "TemplateCutscene";
            SceneFields.Set(template, "_cutsceneProgress", progress);
            // Hiding all UI first lets the end of the cutscene be checked for showing it again.
            UIHandler.Instance.HideAllUI(true);
            template.Begin();
            Engine.Run(1f);
            Assert.True(Cutscene.Active);
            Assert.False(GameSave.Instance.GetProgressBoolCharacter("TemplateCutscene"));

            // One Continue completes it; the flag is written only at completion, as the false
            // before and true after show.
            template.Continue();
            Engine.Run(0.5f);
            Assert.False(Cutscene.Active);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("TemplateCutscene"));
            // uiHidden is read by reflection with both public and non-public flags; false means
            // the UI came back.
            Assert.False((bool)typeof(UIHandler).GetField("uiHidden", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(UIHandler.Instance));
        }
    }
}
