/*
 * Plays the story cutscenes end to end, using the helpers imported from CutsceneTests. Each test
 * starts a world, sets the progress flags a scene needs, walks into its trigger, reads and answers
 * the dialogue, then checks where the player and the temporary actors stand, what was taken or
 * given, the coins, and the progress flags the scene leaves set. Several scenes are tried first
 * without their precondition, to show the trigger then starts nothing. StepAway, Say,
 * AcceptRewards and WalkNorth are local helpers for re-entering triggers, finding an answer across
 * many lines, claiming choice rewards and probing the quarry barrier.
 */
using UnityEngine;
using Xunit;
using static Wish.Tests.CutsceneTests;

namespace Wish.Tests
{
    public class StoryCutsceneTests : WorldRig
    {
        static void StepAway()
        {
            // A frame at the origin takes the player off the trigger, so the next WalkInto enters
            // it afresh and the trigger checks its conditions again.
            Player.Instance.transform.position = Vector3.zero;
            Engine.Step();
        }

        /// <summary>
        /// Reads on until the answer with that text is offered, and picks it.
        /// </summary>
        static void Say(string answer)
        {
            // At most 40 rounds of a quarter second of reading, so an answer that never appears
            // fails with a message instead of hanging.
            for (int i = 0; i < 40; i++)
            {
                foreach (UnityEngine.UI.Button button in DialogueController.Instance.GetComponentsInChildren<UnityEngine.UI.Button>())
                {
                    // Only buttons named Response… count, and their text only has to contain the
                    // answer.
                    if (button.name.StartsWith("Response") && button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text.Contains(answer))
                    {
                        Choose(answer);
                        return;
                    }
                }
                // Not offered yet: read on for a quarter second and look again.
                ReadThrough(0.25f);
            }
            throw new System.InvalidOperationException("Never offered " + answer);
        }

        /// <summary>
        /// Picks the choice reward at that place and accepts the rewards popup.
        /// </summary>
        static void AcceptRewards(int choice)
        {
            // The reward is picked before Accept, so the child index decides what is given.
            UnityEngine.EventSystems.EventSystem.Click(GameObject.Find("ChoiceRewards").transform.GetChild(choice).gameObject);
            UnityEngine.EventSystems.EventSystem.Click(GameObject.Find("AcceptRewards"));
            // Two seconds run after accepting before the caller checks the results.
            Engine.Run(2f);
        }

        [Fact]
        public void RozaTakesBackTheTrainingWeaponsAndRewardsThePlayer()
        {
            Start(Speed.x1);
            // The multipart flag is set by hand; the end of this scene must clear it.
            Cutscene.WithinMultipartCutscene = true;
            // The two training weapons the scene takes back.
            Player.Instance.Inventory.AddItem(4000, 1, false);
            Player.Instance.Inventory.AddItem(201, 1, false);
            GameSave.Instance.SetProgressBoolCharacter("BarracksIntro3");
            // Without HitDummy5TimesCrossbow the trigger starts nothing.
            WalkInto("BarracksIntro4Trigger");
            Assert.False(Cutscene.Active);

            GameSave.Instance.SetProgressBoolCharacter("HitDummy5TimesCrossbow");
            // With the flag set, the player leaves and re-enters the trigger so it checks again.
            StepAway();
            WalkInto("BarracksIntro4Trigger");
            Engine.Run(2f);
            // The scene moves the player to (60, 14) in Town9 before the dialogue starts.
            Assert.Equal((Vector2)In("Town9", new Vector2(60, 14)), (Vector2)Player.Instance.transform.position);
            Assert.NotNull(GameObject.Find("BarracksBarrier"));
            ReadThrough(2f);
            // Both weapons are gone before the rewards appear.
            Assert.False(Player.Instance.Inventory.HasEnough(4000, 1));
            Assert.False(Player.Instance.Inventory.HasEnough(201, 1));
            AcceptRewards(1);
            // Choice 1 gives weapon 201 back, while 4000 stays gone.
            Assert.True(Player.Instance.Inventory.HasEnough(201, 1));
            Assert.False(Player.Instance.Inventory.HasEnough(4000, 1));
            Assert.False(Cutscene.Active);
            Assert.False(Cutscene.WithinMultipartCutscene);
            // A new world's 100 coins become 200, so the scene pays 100.
            Assert.Equal(200, GameSave.Instance.CurrentWorld.coins);
            // 15 of item 60003 is the other reward.
            Assert.True(Player.Instance.Inventory.HasEnough(60003, 15));
            // The barrier and the temporary Roza are removed when the scene ends.
            Assert.Null(GameObject.Find("BarracksBarrier"));
            Assert.Null(GameObject.Find("Roza (Temporary)"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("BarracksIntro4"));
        }

        [Fact]
        public void PeterHandsOverARodAndCheersTheFirstCatch()
        {
            Start(Speed.x1);
            WalkInto("BeachIntroCutscene1Trigger");
            // Entering part 1 marks the multipart scene and stops fish from spawning until part 2
            // ends.
            Assert.True(Cutscene.WithinMultipartCutscene);
            Assert.False(FishSpawnManager.CanSpawnFish);
            Engine.Run(2f);
            Assert.Equal((Vector2)In("Town9", new Vector2(102, 2)), (Vector2)Player.Instance.transform.position);
            Assert.NotNull(GameObject.Find("Peter (Temporary)"));
            ReadThrough(4f);
            Assert.False(Cutscene.Active);
            // Peter's part gives item 3400.
            Assert.True(Player.Instance.Inventory.HasEnough(3400, 1));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("BeachIntroCutscene1"));

            StepAway();
            WalkInto("BeachIntroCutscene2Trigger");
            // Part 2 does not start before a fish is caught.
            Assert.False(Cutscene.Active);
            // Winning the mini-game counts as the first catch that part 2 waits for.
            FishingRod.winMiniGame();
            StepAway();
            WalkInto("BeachIntroCutscene2Trigger");
            Assert.True(Cutscene.Active);
            ReadThrough(4f);
            Assert.False(Cutscene.Active);
            Assert.False(Cutscene.WithinMultipartCutscene);
            // Part 2 ends the chain: fish spawn again and the beach barrier is gone.
            Assert.True(FishSpawnManager.CanSpawnFish);
            Assert.Null(GameObject.Find("BeachBarrier"));
            // The second part's Peter took the first part's place and leaves with the scene.
            Assert.Null(GameObject.Find("Peter (Temporary)"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("BeachIntroCutscene2"));
        }

        [Fact]
        public void SolonAsksForTheFallenRocksAndRewardsTheirBreaking()
        {
            Start(Speed.x1, "Quarry");
            // No barrier before the scene; part 1 puts it up.
            Assert.Null(GameObject.Find("QuarryBarrier"));
            // From the way in from town, east and south onto the trigger, past the rocks and the gate.
            Engine.Run(2f);
            Player.Instance.transform.position = In("Quarry", ForestScene.QuarryArrival);
            foreach ((KeyCode key, float seconds) in new[] { (KeyCode.D, 2f), (KeyCode.S, 1.2f) })
            {
                Input.Press(key);
                Engine.Run(seconds);
                Input.Release(key);
            }
            // The walk itself sets off the cutscene; WalkInto is not used here.
            Assert.True(Cutscene.Active);
            Engine.Run(2f);
            // The scene moves the player to (10, 6) in the quarry before it talks.
            Assert.Equal((Vector2)In("Quarry", new Vector2(10, 6)), (Vector2)Player.Instance.transform.position);
            ReadThrough(4f);
            Assert.False(Cutscene.Active);
            Assert.True(Cutscene.WithinMultipartCutscene);
            // Part 1 gives item 3100, puts the barrier up and leaves the chain open with a help
            // notice.
            Assert.True(Player.Instance.Inventory.HasEnough(3100, 1));
            Assert.NotNull(GameObject.Find("QuarryBarrier"));
            Assert.Equal("Help Solon break the fallen rocks", GameObject.Find("HelpNotification").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            // North past Solon toward the rocks: the barrier stops the player short of them.
            WalkNorth(3f);
            // The player is stopped 11 to 13 units above the quarry origin, short of the rocks.
            Assert.InRange(Player.Instance.transform.position.y - In("Quarry", Vector3.zero).y, 11f, 13f);

            // Rocks are hit until none remains; the flag must stay unset until the last one
            // breaks.
            while (GameObject.Find("FallenRock"))
            {
                Assert.False(GameSave.Instance.GetProgressBoolCharacter("BrokeQuarryRocks"));
                GameObject.Find("FallenRock").GetComponent<Rock>().Hit(2, 1, false);
                Engine.Step();
            }
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("BrokeQuarryRocks"));
            WalkInto("QuarryCutscene2Trigger");
            Engine.Run(2f);
            ReadThrough(2f);
            AcceptRewards(0);
            // Choice 0 gives item 3101.
            Assert.True(Player.Instance.Inventory.HasEnough(3101, 1));
            Assert.False(Cutscene.Active);
            Assert.False(Cutscene.WithinMultipartCutscene);
            // The same payout as the barracks: 100 coins become 200, plus 15 of item 60006.
            Assert.Equal(200, GameSave.Instance.CurrentWorld.coins);
            Assert.True(Player.Instance.Inventory.HasEnough(60006, 15));
            Assert.Null(GameObject.Find("QuarryBarrier"));
            Assert.Null(GameObject.Find("Solon (Temporary)"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("QuarryCutscene2"));
            WalkNorth(3f);
            // With the barrier gone, the same walk gets past 14 units.
            Assert.True(Player.Instance.transform.position.y - In("Quarry", Vector3.zero).y > 14f);
        }

        /// <summary>
        /// From two steps east of Solon's spot, north for that long.
        /// </summary>
        static void WalkNorth(float seconds)
        {
            // (12, 6) is two units east of where part 1 puts the player, (10, 6).
            Player.Instance.transform.position = In("Quarry", new Vector3(12, 6, 0));
            Input.Press(KeyCode.W);
            Engine.Run(seconds);
            Input.Release(KeyCode.W);
        }

        [Fact]
        public void TheMinesPanOverTheFloorWhileTheKeysAreExplained()
        {
            Start(Speed.x1, "Quarry");
            Assert.Null(GameObject.Find("MinesCinematicCamera"));
            WalkInto("MinesCutsceneTrigger");
            Engine.Run(1.5f);
            Transform camera = GameObject.Find("MinesCinematicCamera").transform;
            Engine.Run(1f);
            // One second into the pan the camera is strictly between 0 and 20 units above the
            // origin, so it is moving rather than jumping.
            Assert.InRange(camera.position.y - In("Quarry", Vector3.zero).y, 0.01f, 19.99f);
            ClickThrough(3f);
            // After clicking through the lines, it rests at (40, 20) with z -10.
            Assert.Equal(In("Quarry", new Vector3(40, 20, -10)), camera.position);
            Engine.Run(2f);
            Assert.False(Cutscene.Active);
            // The cinematic camera is destroyed when the scene ends.
            Assert.Null(GameObject.Find("MinesCinematicCamera"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("MinesCutscene"));
        }

        [Fact]
        public void AnneWalksUpOnTheFirstMorningAndSellsTheStarterTools()
        {
            DayCycle dayCycle = Start(Speed.x1, "2playerfarm");
            // 500 coins so the tools can be paid for.
            GameSave.Instance.CurrentWorld.coins = 500;
            WalkInto("AnneCutscene1Trigger");
            // Time stops for the scene, and LeftHouseFirstTime is still unset when it starts.
            Assert.False(dayCycle.IncrementTime);
            Assert.False(GameSave.Instance.GetProgressBoolCharacter("LeftHouseFirstTime"));
            Engine.Run(1.5f);
            Assert.Equal((Vector2)In("2playerfarm", new Vector2(20, 26)), (Vector2)Player.Instance.transform.position);
            // Waits for the dialogue to open rather than a fixed time, since Anne walks in first.
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 10f);
            // Anne comes to rest two units south of the player: (20, 24) against (20, 26).
            Assert.Equal(In("2playerfarm", new Vector3(20, 24, 0)), GameObject.Find("Anne (Temporary)").transform.position);
            ReadThrough(1f);
            // This answer hands over item 3200 and 15 of item 12000 and sets LeftHouseFirstTime.
            Choose("I guess so?");
            Assert.True(Player.Instance.Inventory.HasEnough(3200, 1));
            Assert.True(Player.Instance.Inventory.HasEnough(12000, 15));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("LeftHouseFirstTime"));
            ClickThrough(1f);
            // The tools cost 200: 500 becomes 300.
            Assert.Equal(300, GameSave.Instance.CurrentWorld.coins);
            Engine.RunUntil(() => !Cutscene.Active, 10f);
            Assert.False(Cutscene.Active);
            // Time runs again once the scene is over.
            Assert.True(dayCycle.IncrementTime);
            Assert.Null(GameObject.Find("Anne (Temporary)"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("TalkedToAnne"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("AnneCutscene1"));
            // The farm's first quest starts as the scene ends.
            Assert.True(Player.Instance.QuestList.HasQuest("Intro1Quest"));
        }

        [Fact]
        public void ANewGameRidesTheTrainIntoTownAndOnToTheFarm()
        {
            Start(Speed.x1, "TrainInterior");
            // The scene starts by itself once the train interior is loaded.
            Engine.RunUntil(() => Cutscene.Active, 1f);
            Assert.True(Cutscene.Active);
            Engine.Run(2.5f);
            // The player is placed at fixed world coordinates in the train.
            Assert.Equal(new Vector2(76.833336f, 62.52002f), (Vector2)Player.Instance.transform.position);
            Assert.NotNull(GameObject.Find("Lynn (Temporary)"));
            // The choice strings must match the dialogue's text exactly as written.
            Choose("没错。");
            ReadThrough(0.25f);
            Choose("没听过。");
            ReadThrough(0.25f);
            Choose("[想要富有]");
            // The third choice gives item 6201.
            Assert.True(Player.Instance.Inventory.HasEnough(6201, 1));
            ReadThrough(0.25f);
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Town9" && !GameManager.SceneTransitioning, 5f);
            Assert.Equal((Vector2)In("Town9", new Vector2(-30, 0)), (Vector2)Player.Instance.transform.position);
            // Exactly one temporary Lynn is present after the move to Town9.
            Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<NPCAI>(), npc => npc.name == "Lynn (Temporary)"));
            Assert.Equal(In("Town9", new Vector3(-28, 0, 0)), GameObject.Find("Lucia (Temporary)").transform.position);
            Transform nathaniel = GameObject.Find("Nathaniel (Temporary)").transform;
            // Eight lines are read before Nathaniel's walk begins.
            for (int line = 0; line < 8; line++)
            {
                ReadThrough(0.5f);
            }
            Engine.Run(1.5f);
            // He ends west of Lucia's x of -28.
            Assert.True(nathaniel.position.x < In("Town9", new Vector3(-28, 0, 0)).x);
            ReadThrough(0.5f);
            Engine.RunUntil(() => !Cutscene.Active, 5f);
            // The scene moves on to the farm and the temporary actors are cleared.
            Assert.Equal("2playerfarm", ScenePortalManager.ActiveSceneName);
            Assert.Equal(new Vector2(355.9167f, 124.1562f), (Vector2)Player.Instance.transform.position);
            // Beside the field, a few steps from Anne's first-morning scene.
            Assert.InRange(Vector2.Distance(Player.Instance.transform.position, GameObject.Find("AnneCutscene1Trigger").transform.position), 0f, 8f);
            Assert.Null(GameObject.Find("Lynn (Temporary)"));
            Assert.Null(GameObject.Find("Lucia (Temporary)"));
            Assert.Null(GameObject.Find("Nathaniel (Temporary)"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("Intro"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("TalkedToLynn"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("TrainIntroCutscene"));
        }

        [Fact]
        public void EmmettWelcomesThePlayerAndOpensTheGeneralStore()
        {
            Start(Speed.x1);
            WalkInto("GeneralStoreCutsceneTrigger");
            NPCAI emmett = GameObject.Find("GeneralStoreInterior/Emmett").GetComponent<NPCAI>();
            // Emmett cannot be talked to while his scene runs; that is given back at the end.
            Assert.False(emmett.canInteract);
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 10f);
            Assert.Equal((Vector2)In("Town9", new Vector2(120, 4)), (Vector2)Player.Instance.transform.position);
            Assert.Equal(In("Town9", new Vector3(122, 6, 0)), emmett.transform.position);
            ReadThrough(0.25f);
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 10f);
            // Between the two lines the player steps from x 120 to 121, while Emmett stays at
            // (122, 6).
            Assert.Equal((Vector2)In("Town9", new Vector2(121, 4)), (Vector2)Player.Instance.transform.position);
            Assert.Equal(In("Town9", new Vector3(122, 6, 0)), emmett.transform.position);
            // The shop opens only once the dialogue ends.
            Assert.False(GameObject.Find("ShopUI"));
            ReadThrough(1f);
            Assert.False(Cutscene.Active);
            Assert.True(emmett.canInteract);
            Assert.True(GameObject.Find("ShopUI").activeInHierarchy);
            // The same 8 rows the shop tests count.
            Assert.Equal(8, GameObject.Find("ShopPanel").GetComponentsInChildren<BuyableItem>().Length);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("TalkedToEmmett"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("GeneralStoreCutscene"));
        }

        [Fact]
        public void LynnTalksThingsOverInTownAndWarmsToTheKindAnswers()
        {
            Start(Speed.x1, "2playerfarm");
            WalkInto("LynnHangoutCutscene1Trigger");
            // The hangout moves the player from the farm to Town9 before any line is spoken.
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Town9" && !GameManager.SceneTransitioning, 5f);
            Assert.Equal(new Vector2(412f, 274.4753f), (Vector2)Player.Instance.transform.position);
            Assert.Equal(new Vector3(410, 274.4753f, 0), GameObject.Find("Lynn (Temporary)").transform.position);
            foreach (string answer in new[] { "How is your apprenticeship going?", "At least you're keeping up", "hard at work on the farm", "I'll bring you some!", "Go ahead.", "You deserve to be here", "I wish we could stay all day." })
            {
                Say(answer);
            }
            ReadThrough(3f);
            Assert.False(Cutscene.Active);
            // The seven answers leave Lynn's relationship at 7.
            Assert.Equal(7f, GameSave.Instance.CurrentSave.characterData.Relationships["Lynn"]);
            Assert.Null(GameObject.Find("Lynn (Temporary)"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("LynnHangoutCutscene1"));
        }

        [Fact]
        public void AHangoutVisitsTownThroughItsDialogueChainAndReturns()
        {
            Start(Speed.x1, "2playerfarm");
            WalkInto("NathanielHangoutTrigger");
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Town9" && !GameManager.SceneTransitioning, 5f);
            Assert.Equal((Vector2)In("Town9", new Vector2(-40, 10)), (Vector2)Player.Instance.transform.position);
            Assert.Equal(In("Town9", new Vector3(-38, 10, 0)), GameObject.Find("Nathaniel (Temporary)").transform.position);
            foreach (string answer in new[] { "I love it here.", "Never.", "Farming is my fight.", "See you around." })
            {
                Say(answer);
            }
            // Waiting for the scene to end also covers the trip back to the farm.
            Engine.RunUntil(() => !Cutscene.Active, 5f);
            Assert.Equal("2playerfarm", ScenePortalManager.ActiveSceneName);
            Assert.Equal((Vector2)In("2playerfarm", new Vector2(60, 30)), (Vector2)Player.Instance.transform.position);
            // The four answers leave Nathaniel at 4.
            Assert.Equal(4f, GameSave.Instance.CurrentSave.characterData.Relationships["Nathaniel"]);
            Assert.Null(GameObject.Find("Nathaniel (Temporary)"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("NathanielHangout"));
        }

        [Fact]
        public void CuttingLiamsWheatBringsAWarningThenTheGuardAndAFine()
        {
            Start(Speed.x1, "Leftoffarm");
            Player.Instance.transform.position = In("Leftoffarm", new Vector3(10, 8, 0));
            // A scythe hit on the wheat sets off the scene at once, with no trigger walked into.
            GameObject.Find("LiamWheat").GetComponent<LiamWheat>().ReceiveDamage(new DamageInfo { hitType = HitType.Scythe });
            Assert.True(Cutscene.Active);
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 10f);
            Assert.Equal(In("Leftoffarm", new Vector3(10, 10, 0)), GameObject.Find("Liam (Temporary)").transform.position);
            Say("I'm so sorry, it won't happen again.");
            ReadThrough(3f);
            Assert.False(Cutscene.Active);
            // The apology still costs a point: Liam goes to -1.
            Assert.Equal(-1f, GameSave.Instance.CurrentSave.characterData.Relationships["Liam"]);
            Assert.Null(GameObject.Find("Liam (Temporary)"));

            GameObject.Find("LiamWheat").GetComponent<LiamWheat>().ReceiveDamage(new DamageInfo { hitType = HitType.Scythe });
            // The second cut brings the count to 2 and starts the guard branch.
            Assert.Equal(2, GameSave.Instance.GetProgressIntCharacter("LiamWheatCutCount"));
            Say("Go ahead and call them, then.");
            ReadThrough(0.25f);
            Engine.RunUntil(() => DialogueController.Instance.DialogueOnGoing, 10f);
            Assert.Equal(In("Leftoffarm", new Vector3(12, 8, 0)), GameObject.Find("GenericGuard1 (Temporary)").transform.position);
            ReadThrough(4f);
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Town9" && !GameManager.SceneTransitioning, 5f);
            Assert.False(Cutscene.Active);
            Assert.Equal(new Vector2(384f, 392.9746f), (Vector2)Player.Instance.transform.position);
            // In the town's streets, by the guards of the north road.
            Assert.InRange(Vector2.Distance(Player.Instance.transform.position, GameObject.Find("NorthRoad/Guard1").transform.position), 0f, 10f);
            // 100 coins become -100, so the fine is 200 and the balance may go below zero.
            Assert.Equal(-100, GameSave.Instance.CurrentWorld.coins);
            // Liam drops one more point, to -2.
            Assert.Equal(-2f, GameSave.Instance.CurrentSave.characterData.Relationships["Liam"]);
            Assert.Null(GameObject.Find("GenericGuard1 (Temporary)"));
        }

        [Fact]
        public void TheWagonRideTalksThePlayerToTheFarmAtNight()
        {
            DayCycle dayCycle = Start(Speed.x1, "IntroWagon");
            Engine.RunUntil(() => Cutscene.Active, 1f);
            // The wagon ride runs as an instanced cutscene, starting at 6:00.
            Assert.True(Cutscene.InInstancedCustcene);
            Assert.Equal(new System.DateTime(1, 2, 1, 6, 0, 0), dayCycle.Time);
            Transform wagon = GameObject.Find("Wagon").transform;
            // The player rides as a child of the wagon and moves with it.
            Assert.Equal(wagon, Player.Instance.transform.parent);
            Engine.Run(3f);
            // After 3 seconds the wagon is between 5 and 7 on y.
            Assert.InRange(wagon.position.y, 5f, 7f);
            foreach (string answer in new[] { "No, I haven't. Are we safe?", "Community.", "[Wish for Peace]" })
            {
                Say(answer);
            }
            // The wish answer gives item 6203.
            Assert.True(Player.Instance.Inventory.HasEnough(6203, 1));
            ClickThrough(1.5f);
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "2playerfarm" && !GameManager.SceneTransitioning, 5f);
            Assert.False(Cutscene.Active);
            Assert.False(Cutscene.InInstancedCustcene);
            // Arriving on the farm unparents the player and ends the instanced scene.
            Assert.Null(Player.Instance.transform.parent);
            Assert.Equal(new Vector2(396.7917f, 296.5135f), (Vector2)Player.Instance.transform.position);
            // The clock is set to 21:00 on arrival.
            Assert.Equal(21, dayCycle.Time.Hour);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("Intro"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("TalkedToAnne"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("IntroCutscene"));
        }
    }
}
