/*
 * Drives fishing at the forest pond end to end through simulated input. Each test builds a fresh
 * ForestFixture; Cast holds the rod, aims east from the bank and releases a two-second charge,
 * then checks that the bobber settled. FishNearby asks the scene's FishSpawnManager for a fish
 * close to the bobber, and RunUntil steps the engine one fixed tick at a time until the rod
 * reports a target or a bite. Cast turns the static FishSpawnManager.CanSpawnFish off so only the
 * test's own fish can reach the bobber. The fixture's Dispose turns it back on, and the spawner
 * test relies on it being on.
 */
using System;
using System.Linq;
using UnityEngine;
using Wish;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// Fishing at the forest's pond (Wilderness1): the player stands on the bank at x 18.5 and casts east.
    /// </summary>
    public class FishingTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test loads its own forest from the
        /// farm and Dispose tears it down afterwards.
        /// </summary>
        readonly ForestFixture forest = new ForestFixture();

        public void Dispose() => forest.Dispose();

        /// <summary>
        /// Looked up on every use, so it finds the manager of whatever scene is loaded at that
        /// moment.
        /// </summary>
        static FishSpawnManager Spawner => UnityEngine.Object.FindObjectOfType<FishSpawnManager>();

        /// <summary>
        /// Holds the rod, charges a cast for two seconds facing the water and lets go, then waits
        /// for the bobber to settle on the water.
        /// </summary>
        static FishingRod Cast()
        {
            // Off here so the manager adds no fish of its own that might bite before the test's
            // fish; ForestFixture.Dispose turns it back on.
            FishSpawnManager.CanSpawnFish = false;
            ForestFixture.Hold(3400);
            FishingRod rod = Assert.IsType<FishingRod>(Player.Instance.UseItem);
            // The bank spot, with the aim 2.5 tiles east on the same row; At(18.5, 2) is (18.5,
            // 2√2 ≈ 2.83) plus the forest's origin.
            ForestFixture.StandAt(ForestFixture.At(18.5f, 2f));
            ForestFixture.Aim(ForestFixture.At(21f, 2f));
            Input.Press(KeyCode.Mouse0);
            // Two seconds of charge reach the water from x 18.5; the bank test shows a one-second
            // charge from x 16 falls short.
            Engine.Run(2f);
            Input.Release(KeyCode.Mouse0);
            // Three seconds let the bobber fly and settle before its state is checked.
            Engine.Run(3f);
            Assert.True(rod.BobberInWater);
            Assert.True(rod.ReadyForFish);
            return rod;
        }

        /// <summary>
        /// A fish from the manager, put in the water near the bobber.
        /// </summary>
        static Fish FishNearby()
        {
            // Five tiles east of the player and half a tile north, where the fish reaches a bobber
            // cast by Cast; the last argument is passed as it stands.
            return Spawner.SpawnFish(ForestScene.FishName, ForestFixture.At(23.5f, 2.5f), 999);
        }

        /// <summary>
        /// Checks done before each step and stops as soon as it holds or the simulated time runs
        /// out; a time of zero steps nothing. It reports nothing, so callers assert afterwards.
        /// With a fixed step of 0.02 s, 20 seconds would allow up to 1000 steps.
        /// </summary>
        static void RunUntil(Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += Time.fixedDeltaTime)
            {
                Engine.Step();
            }
        }

        [Fact]
        public void AFishBitesAndIsReeledInToTheInventory()
        {
            FishingRod rod = Cast();
            FishNearby();
            // Up to 20 s for the fish to come and bite; CurrentFish is set only on a bite, since
            // the early-reel test sees TargetFish set while CurrentFish is still null.
            RunUntil(() => rod.CurrentFish != null, 20f);
            Assert.NotNull(rod.CurrentFish);

            // One click with a fish on the line reels it in; three seconds let the catch reach the
            // bag and the dialogue open.
            ForestFixture.Swing();
            Engine.Run(3f);

            // First throws when no slot holds a FishItem, which fails the test.
            FishItem fish = Assert.IsType<FishItem>(ForestFixture.Inventory.Items.First(slot => slot.item is FishItem).item);
            Assert.Equal(15005, fish.ID());
            Assert.InRange(fish.Length, 5, 30);
            Assert.Equal(ItemQuality.Normal, fish.Quality);
            // The character is new, so 10 is the Exploration experience of this single catch.
            Assert.Equal(10f, forest.Exp);
            Assert.True(DialogueController.Instance.DialogueOnGoing);
        }

        [Fact]
        public void ACastThatWouldLandOnTheBankIsRefusedAndAStrongerOneLandsInTheWater()
        {
            FishSpawnManager.CanSpawnFish = false;
            ForestFixture.Hold(3400);
            FishingRod rod = Assert.IsType<FishingRod>(Player.Instance.UseItem);
            ForestFixture.StandAt(ForestFixture.At(16f, 2f));
            ForestFixture.Aim(ForestFixture.At(19f, 2f));
            // From x 16 a one-second cast would land on the bank and is refused, while three
            // seconds reach the water; the second pass also shows a refused cast leaves the rod
            // ready to cast again.
            foreach (float charge in new[] { 1f, 3f })
            {
                Input.Press(KeyCode.Mouse0);
                Engine.Run(charge);
                Input.Release(KeyCode.Mouse0);
                Engine.Run(3f);
                // charge > 2f is false on the first pass and true on the second, so one line
                // checks both outcomes.
                Assert.Equal(charge > 2f, rod.BobberInWater);
                // Unity's bool conversion of a GameObject is false when Find returns null, so a
                // refused cast leaves no bobber in the scene.
                Assert.Equal(charge > 2f, (bool)GameObject.Find("Bobber"));
            }
        }

        [Fact]
        public void ReelingInBeforeABiteLosesTheFish()
        {
            FishingRod rod = Cast();
            Fish fish = FishNearby();
            // TargetFish is set once the fish goes for the bobber, before it bites; the test waits
            // only for that stage.
            RunUntil(() => rod.TargetFish != null, 10f);
            Assert.Same(fish, rod.TargetFish);
            Assert.Null(rod.CurrentFish);

            // Reeling in at this stage pulls the bobber out and drops the target without leaving a
            // pickup or giving a fish.
            ForestFixture.Swing();
            Engine.Run(3f);

            Assert.False(rod.BobberInWater);
            Assert.Null(rod.TargetFish);
            Assert.Empty(Engine.Objects<Pickup>());
            Assert.DoesNotContain(ForestFixture.Inventory.Items, slot => slot.item is FishItem);
        }

        [Fact]
        public void TheManagerSpawnsFishInThePondAndReplacesOneThatIsGone()
        {
            // Collected once, so the same spawners are watched throughout.
            FishSpawner[] spawners = Engine.Objects<FishSpawner>().ToArray();
            // Up to 300 simulated seconds for the manager, with spawning left on by the fixture,
            // to fill any spawner.
            RunUntil(() => spawners.Any(s => s.CurrentFish != null), 300f);
            FishSpawner first = spawners.First(s => s.CurrentFish != null);
            Fish fish = first.CurrentFish;
            Assert.Equal(ForestScene.FishName + "(Clone)", fish.name);
            // A new fish sits exactly on its spawner, compared in x and y only.
            Assert.Equal((Vector2)first.transform.position, (Vector2)fish.transform.position);
            // y is divided by √2 to undo the stretch At applies, then both are truncated to get
            // the tile HasWater checks; a fish at world (23.7, 3.6) maps to tile (23, 2).
            Assert.True(GameManager.Instance.HasWater(new Vector2Int((int)fish.transform.position.x, (int)(fish.transform.position.y / Constants.SQRT_TWO))));

            RunUntil(() => spawners.All(s => s.CurrentFish != null), 300f);
            // Once all are full there is exactly one fish per spawner.
            Assert.Equal(spawners.Length, Engine.Objects<Fish>().Count());

            // Unity destroys at the end of the frame, hence the step before the check.
            UnityEngine.Object.Destroy(fish.gameObject);
            Engine.Step();
            // == rather than Assert.Null because Unity's overloaded equality reports a destroyed
            // object as null while the C# reference is still set.
            Assert.True(first.CurrentFish == null);
            // The emptied spawner gets a fresh fish within 300 s, and the count is back to one per
            // spawner.
            RunUntil(() => first.CurrentFish != null, 300f);
            Assert.True(first.CurrentFish != null);
            Assert.Equal(spawners.Length, Engine.Objects<Fish>().Count());
        }
    }
}
