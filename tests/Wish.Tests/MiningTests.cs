/*
 * Runs one quarry scene through a ForestFixture that xUnit creates fresh for each test and
 * disposes afterwards. The test checks that every rock tile starts with a rock, then swings the
 * held tool at one rock until it breaks, and collects the drop. It then runs nights until the
 * emptied tile grows a rock again, and finally walks out to town while capturing console output.
 */
using System;
using System.Linq;
using UnityEngine;
using Wish;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// The Quarry's copper rocks, reached from the farm through the town's west portal.
    /// </summary>
    public class MiningTests : IDisposable
    {
        readonly ForestFixture quarry = new ForestFixture(ForestScene.QuarryName);

        public void Dispose() => quarry.Dispose();

        /// <summary>
        /// Rock tiles are stored relative to the quarry, so the quarry's origin tile is added
        /// before the game manager is asked for a Rock there.
        /// </summary>
        static bool RockAt(Vector2Int tile) => GameManager.Instance.TryGetObject((Vector3Int)(tile + WorldScenes.OriginTile(ForestScene.QuarryName)), out Rock _);

        [Fact]
        public void TheRustyPickaxeBreaksAQuarryRockForCopperOreAndAnOreTileGrowsARockOnSomeNight()
        {
            Assert.All(ForestScene.RockTiles, tile => Assert.True(RockAt(tile)));
            ForestFixture.Hold(3100);
            ForestFixture.StandAt(ForestFixture.At(6.5f, 1.2f));
            ForestFixture.Aim(ForestFixture.At(6.5f, 2.5f));
            // At most eight swings; the loop stops as soon as the rock at (6, 2) is gone, so the
            // asserts below fail rather than hang if it never breaks.
            for (int i = 0; i < 8 && RockAt(new Vector2Int(6, 2)); i++)
            {
                ForestFixture.Swing();
            }
            ForestFixture.Collect();

            Assert.False(RockAt(new Vector2Int(6, 2)));
            Assert.True(ForestFixture.Inventory.HasEnough(1100, 1));
            Assert.True(quarry.Character.Professions[ProfessionType.Mining].experience >= 4f);

            Vector2Int mined = ForestScene.RockTiles.First(tile => !RockAt(tile));
            // Up to 60 overnight updates, each followed by one frame, until a rock stands again on
            // the first tile found empty.
            for (int night = 0; night < 60 && !RockAt(mined); night++)
            {
                WorldController.Instance.UpdateWorldForOverNight();
                Engine.Step();
            }
            Assert.True(RockAt(mined));

            // Held in town, which has no ore or farm tiles, the pickaxe's aim still finds a tile manager.
            System.IO.TextWriter output = Console.Out;
            // The walk's console output is captured so the assert below can look for a printed
            // exception; the finally restores the console even if walking throws.
            System.IO.StringWriter printed = new System.IO.StringWriter();
            Console.SetOut(printed);
            try
            {
                ForestFixture.WalkInto("ToTown");
            }
            finally
            {
                Console.SetOut(output);
            }
            Assert.Equal("Town9", ScenePortalManager.ActiveSceneName);
            Assert.DoesNotContain("Exception", printed.ToString());
        }
    }
}
