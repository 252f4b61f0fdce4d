/*
 * Checks interactive world objects in single areas: mine gates and keys, ambient sound, lamps,
 * moving props, the trampoline, the fountain, Vaan, the apartment elevator and the Nelvari gate
 * and trees. The helpers build on each other: Key presses and releases with a frame after each,
 * Interact stands the player by an object and uses Key, and Choose reads the dialogue through Key
 * until an answer button matches. World starts an area, and Travel leaves and returns so managers
 * react again to save state changed in between. Most tests change the save or inventory and then
 * either read the object directly or reload the area to see that the change lasted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Wish.Tests
{
    public class WorldObjectTests : WorldRig
    {
        static GameObject Find(string name)
        {
            return GameObject.Find(name);
        }

        /// <summary>
        /// Press and release each get their own step, so the input code sees the key go down and
        /// come up on separate frames.
        /// </summary>
        static void Key(KeyCode key)
        {
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Step();
        }

        /// <summary>
        /// Stands the player just left of the object and presses the interact key.
        /// </summary>
        static void Interact(string name)
        {
            // Only one step passes before the key press, so the player is placed without walking.
            Player.Instance.transform.position = Find(name).transform.position + new Vector3(-0.8f, 0f, 0f);
            Engine.Step();
            Key(KeyCode.F);
        }

        /// <summary>
        /// Reads on until the answer with that text shows, and clicks it.
        /// </summary>
        static void Choose(string text)
        {
            // Gives at most four rounds; each round scans the visible Response buttons for one
            // whose label contains the text, and otherwise presses Space to advance the dialogue
            // by one line.
            for (int line = 0; line < 4; line++)
            {
                foreach (UnityEngine.UI.Button button in DialogueController.Instance.GetComponentsInChildren<UnityEngine.UI.Button>())
                {
                    if (button.name.StartsWith("Response") && button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text.Contains(text))
                    {
                        UnityEngine.EventSystems.EventSystem.Click(button.gameObject);
                        Engine.Step();
                        return;
                    }
                }
                Key(KeyCode.Space);
            }
            // Thrown when no answer ever matched; the Nelvari gate test relies on this exception
            // to show an answer is not offered.
            throw new System.InvalidOperationException("No answer " + text);
        }

        /// <summary>
        /// Starts the game in the area with the clock stopped, and waits out the slow first fade-in.
        /// </summary>
        static void World(string area)
        {
            Start(Speed.x0, area);
            Engine.Run(2f);
        }

        static void Travel(string area)
        {
            ScenePortalManager.Instance.ChangeScene(Vector2.zero, area);
            // The wait's result is not checked, so a scene that never settles within five seconds
            // does not fail here; the extra second lets the loaded area run before the test looks
            // at it.
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == area && !GameManager.SceneTransitioning, 5f);
            Engine.Run(1f);
        }

        /// <summary>
        /// Open means both that the gate's Graphics child is hidden and that its collider is
        /// disabled; either one alone does not count.
        /// </summary>
        static bool GateOpen => !Find("MineGate").transform.Find("Graphics").gameObject.activeSelf && !Find("MineGate").GetComponent<Collider2D>().enabled;

        [Fact]
        public void TheTierKeyOpensTheMineGateForGood()
        {
            World("Quarry");
            Assert.False(GateOpen);
            Player.Instance.Inventory.AddItem(ItemID.CopperKey, 1);

            // Using the key through the lock's dialogue opens the gate, sets a lasting world flag
            // and uses up the key.
            Interact("MineLock");
            Choose("Use Copper Key.");
            Assert.True(GateOpen);
            Assert.True(GameSave.Instance.GetProgressBoolWorld("minesUnlock1"));
            Assert.False(Player.Instance.Inventory.HasEnough(ItemID.CopperKey));

            // Sleeping and then reloading the Quarry shows the opening survives a new day.
            Player.Instance.FinishSleeping();
            Travel("Town9");
            Travel("Quarry");
            Assert.True(GateOpen);
        }

        [Fact]
        public void ARustyKeyOpensTheMineGateUntilTheNight()
        {
            World("Quarry");
            Player.Instance.Inventory.AddItem(ItemID.RustyKey, 1);
            Interact("MineLock");
            Choose("Use Rusty Key.");
            Assert.True(GateOpen);
            Assert.True(GameSave.Instance.GetProgressBoolWorld("minesUnlockTemp1"));
            Assert.False(Player.Instance.Inventory.HasEnough(ItemID.RustyKey));

            // The rusty key sets only a temporary flag, which sleeping clears, so the reloaded
            // gate is shut again.
            Player.Instance.FinishSleeping();
            Assert.False(GameSave.Instance.GetProgressBoolWorld("minesUnlockTemp1"));
            Travel("Town9");
            Travel("Quarry");
            Assert.False(GateOpen);
        }

        [Fact]
        public void CharonWaitsOnTheRiverOnlyOnceHisFlagIsSet()
        {
            World("Withergate");
            // Exactly one Charon must exist, and he stays inactive until the character flag is set
            // and Withergate loads again.
            Charon charon = Assert.Single(Engine.Objects<Charon>());
            Assert.False(charon.gameObject.activeSelf);

            GameSave.Instance.SetProgressBoolCharacter("Charon", true);
            Travel("Town9");
            Travel("Withergate");
            Assert.True(Assert.Single(Engine.Objects<Charon>()).gameObject.activeSelf);
        }

        [Fact]
        public void TheRiverSoundFollowsTheMasterAndAmbientVolumes()
        {
            // The settings are static and outlive this test, so they are restored in the finally
            // block even if an assertion fails.
            float master = Settings.MasterAudioLevel, ambient = Settings.AmbientSoundAudioLevel;
            try
            {
                World("Withergate");
                Settings.MasterAudioLevel = 0.5f;
                Settings.AmbientSoundAudioLevel = 0.5f;
                Engine.Step();
                // The river volume is compared to three decimal places after both levels are set
                // to 0.5.
                Assert.Equal(0.2f, Find("RiverSound").GetComponent<AudioSource>().volume, 3);
            }
            finally
            {
                Settings.MasterAudioLevel = master;
                Settings.AmbientSoundAudioLevel = ambient;
            }
        }

        [Fact]
        public void LampsBurnBrighterAndWindowsGlowAtNight()
        {
            World("Withergate");
            Light lamp = Find("StreetLamp").GetComponent<Light>();
            SpriteRenderer window = Find("WindowGlow").GetComponent<SpriteRenderer>();
            // Noon is read first as the baseline, and the lamp's range must already lie between 8
            // and 9.
            DayCycle.Instance.Time = new System.DateTime(1, 2, 1, 12, 0, 0);
            Engine.Step();
            float noonLamp = lamp.intensity, noonWindow = window.color.a;
            Assert.InRange(lamp.range, 8f, 9f);

            DayCycle.Instance.Time = new System.DateTime(1, 2, 1, 23, 0, 0);
            Engine.Step();
            // At 23:00 the lamp must be more than 0.2 brighter than at noon, and the window glow
            // must be brighter and nearly opaque.
            Assert.True(lamp.intensity > noonLamp + 0.2f);
            Assert.True(window.color.a > noonWindow);
            Assert.True(window.color.a > 0.95f);
        }

        [Fact]
        public void TheMineElevatorSinksFourUnitsAndRisesAgain()
        {
            World("Quarry");
            Transform elevator = Find("Elevator").transform;
            // low starts at 0 and high at -4, so each bound can only be met by real motion: low
            // reaches -4 only if the elevator sinks, and high reaches 0 only if it rises back.
            float low = 0, high = -4;
            // Twelve seconds of steps, enough to see both ends of the motion.
            for (int i = 0; i < 12 * 60; i++)
            {
                Engine.Step();
                low = Mathf.Min(low, elevator.localPosition.z);
                high = Mathf.Max(high, elevator.localPosition.z);
            }
            Assert.Equal(-4f, low, 2);
            Assert.Equal(0f, high, 2);
        }

        [Fact]
        public void TheFerrisWheelTurnsWhileItsSeatsHangLevel()
        {
            World("DragonsMeet");
            Transform wheel = Find("FerrisWheel").transform;
            float start = wheel.Find("Wheel").eulerAngles.z;
            Engine.Run(5f);
            // Adding 360 before the modulo turns a wrapped-around angle back into a positive
            // difference, so the wheel must have turned 90 degrees in five seconds.
            Assert.Equal(90f, (wheel.Find("Wheel").eulerAngles.z - start + 360f) % 360f, 0);
            // The seat keeps a fixed tilt about x and no roll about z while its wheel turns.
            Assert.Equal(315f, wheel.Find("Wheel/Seat0").eulerAngles.x, 1);
            Assert.Equal(0f, wheel.Find("Wheel/Seat0").eulerAngles.z, 1);
        }

        [Fact]
        public void TheTrainShakesInShortBursts()
        {
            World("TrainInterior");
            Transform train = Find("TrainShake").transform;
            Vector3 rest = train.position;
            int shaking = 0;
            // 180 steps make three seconds at the 60 steps a second the comment below counts with;
            // 0.45 of each 1.4 seconds comes to about 58 shaking steps, inside the allowed 45 to
            // 75.
            for (int i = 0; i < 3 * 60; i++)
            {
                Engine.Step();
                shaking += train.position != rest ? 1 : 0;
            }
            // About 0.45 s of every 1.4 s.
            Assert.InRange(shaking, 45, 75);
        }

        [Fact]
        public void APlatformBlocksOnlyAPlayerBelowItsHeight()
        {
            World("DragonsMeet");
            Collider2D floor = Find("Platform").GetComponent<Collider2D>();
            Engine.Step();
            Assert.True(floor.enabled);
            // A jump turns the platform's collider off within a second, and landing turns it back
            // on within three.
            Key(KeyCode.Space);
            Assert.True(Engine.RunUntil(() => !floor.enabled, 1f));
            Assert.True(Engine.RunUntil(() => floor.enabled, 3f));
        }

        [Fact]
        public void TheTrampolineBouncesThePlayerHigherUntilItWalksOff()
        {
            World("DragonsMeet");
            Player.Instance.transform.position = Find("Trampoline").transform.position;
            Engine.Step();
            Key(KeyCode.Space);
            // Landing on the trampoline adds a jump multiplier, and the jump height then shows as
            // negative z on the player's graphics.
            Assert.True(Engine.RunUntil(() => Player.Instance.jumpMultipliers.Count > 0, 3f));
            float peak = 0;
            for (int i = 0; i < 180; i++)
            {
                Engine.Step();
                peak = Mathf.Min(peak, Player.Instance.Graphics.localPosition.z);
            }
            Assert.True(peak < -3f);

            // After walking off, six seconds let the bounces die out, and the next 60 steps must
            // stay on the ground.
            Player.Instance.transform.position = Vector3.zero;
            Engine.Run(6f);
            for (int i = 0; i < 60; i++)
            {
                Engine.Step();
                Assert.Equal(0f, Player.Instance.Graphics.localPosition.z, 3);
            }
        }

        [Fact]
        public void TheFountainRaisesManaOncePerCharacter()
        {
            World("DragonsMeet");
            Interact("EliosFountain");
            // One use adds 5 mana, sets the character flag and disables the interaction point; a
            // second try after stepping away changes nothing.
            Assert.Equal(5f, GameSave.Instance.CurrentSave.characterData.StatBonuses[StatType.Mana]);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("EliosFountain"));
            Assert.False(Find("EliosFountain").GetComponent<EliosFountain>().InteractionPoint.canInteract);
            Player.Instance.transform.position = Vector3.zero;
            Engine.Step();
            Interact("EliosFountain");
            Assert.Equal(5f, GameSave.Instance.CurrentSave.characterData.StatBonuses[StatType.Mana]);
        }

        [Fact]
        public void VaanFliesOverFromTheSixthDayOnceACharacter()
        {
            World("DragonsMeet");
            NPCAI vaan = Engine.Objects<NPCAI>().Single(npc => npc.name == "Vaan");
            Assert.False(vaan.gameObject.activeSelf);

            // Five calls move the game from day one to day six.
            for (int day = 2; day <= 6; day++)
            {
                DayCycle.Instance.GoToNextDay();
            }
            // People walk and fly at the clock's speed.
            Play.DayCycleSpeed = Speed.x1;
            // Vaan appears only when DragonsMeet loads again, and he must already be flying, with
            // his character flag set so he comes once.
            Travel("Town9");
            Travel("DragonsMeet");
            vaan = Engine.Objects<NPCAI>().Single(npc => npc.name == "Vaan");
            Assert.True(vaan.gameObject.activeSelf);
            Assert.True(vaan.flying);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("VaanFly"));
            // With the clock running at normal speed he must fly off and be deactivated within 60
            // seconds.
            Assert.True(Engine.RunUntil(() => !vaan.gameObject.activeSelf, 60f));
        }

        [Fact]
        public void TheApartmentElevatorTakesThePlayerUpToTheRooftop()
        {
            World("DragonsMeet");
            Interact("ApartmentElevator");
            Choose("Up to rooftop farm");
            // As in Travel, the wait is not asserted, so the following assertions are what fail if
            // the scene never changes.
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "2playerfarm" && !GameManager.SceneTransitioning, 5f);
            Assert.Equal("2playerfarm", ScenePortalManager.ActiveSceneName);
            Assert.Equal((Vector2)In("2playerfarm", new Vector2(30, 40)), (Vector2)Player.Instance.transform.position);
        }

        [Fact]
        public void TheNelvariGateOpensToHeadAndBarkAndWaitsAfterAWrongAnswer()
        {
            World("Wilderness1");
            GameObject gate = Find("NelvariGate");
            Interact("NelvariGate");
            // A wrong first answer leaves the gate active.
            Choose("Shed");
            Assert.True(gate.activeSelf);
            Interact("NelvariGate");
            // Right after a wrong answer the gate offers no Head answer within four lines, so
            // Choose throws.
            Assert.Throws<System.InvalidOperationException>(() => Choose("Head"));
            Player.Instance.transform.position = Vector3.zero;
            // Stepping away and waiting 60 seconds lets the gate ask again, and then Head followed
            // by Bark deactivates it.
            Engine.Run(60f);

            Interact("NelvariGate");
            Choose("Head");
            Choose("Bark");
            Assert.False(gate.activeSelf);
        }

        [Fact]
        public void ANelvariTreeSpeaksOnceDuringTheMysteryAndCountsTowardTheRiddle()
        {
            World("Town9");
            // A character on the third step of the Nelvari mystery.
            GameSave.Instance.CurrentSave.characterData.QuestData["TheMysteryOfNelvari3Quest"] = new System.Collections.Generic.Dictionary<string, byte[]>();
            Travel("Wilderness1");
            NelvariTree tree = Find("NelvariTree0").GetComponent<NelvariTree>();
            Assert.True(tree.InteractionPoint.canInteract);

            // Talking starts the tree's dialogue; walking away and running a second ends it and
            // records the result.
            Interact("NelvariTree0");
            Assert.True(DialogueController.Instance.DialogueOnGoing);
            Player.Instance.transform.position = Vector3.zero;
            Engine.Run(1f);
            // The character's tree count rises to 1 and this tree's completion flag is set, so it
            // can't be used again.
            Assert.Equal(1, GameSave.Instance.GetProgressIntCharacter("NelvariTree"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("CompleteNelvariTree0"));
            Assert.False(tree.InteractionPoint.canInteract);
            Assert.False(DialogueController.Instance.DialogueOnGoing);
        }
    }
}
