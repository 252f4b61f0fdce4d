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

        static bool RockAt(Vector2Int tile) => GameManager.Instance.TryGetObject(new Vector3Int(tile.x, tile.y, 0), out Rock _);

        [Fact]
        public void TheVaccuumulusBreaksTheQuarrysRocksForCopperOreAndAnOreTileGrowsARockOnSomeNight()
        {
            Assert.All(ForestScene.RockTiles, tile => Assert.True(RockAt(tile)));
            Player.Instance.SetSpell(CombatPrefabs.Vaccuumulus, 1);
            ForestFixture.StandAt(ForestFixture.At(6.5f, 1.5f));
            Input.Press(KeyCode.Z);
            Engine.Run(0.1f);
            Input.Release(KeyCode.Z);
            Engine.Run(3f);

            Assert.False(RockAt(new Vector2Int(6, 2)));
            Assert.True(ForestFixture.Inventory.HasEnough(1100, 1));
            Assert.True(quarry.Character.Professions[ProfessionType.Mining].experience >= 4f);

            Vector2Int mined = ForestScene.RockTiles.First(tile => !RockAt(tile));
            for (int night = 0; night < 60 && !RockAt(mined); night++)
            {
                WorldController.Instance.UpdateWorldForOverNight();
                Engine.Step();
            }
            Assert.True(RockAt(mined));
        }
    }
}
