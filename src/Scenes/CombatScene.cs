using UnityEngine;

namespace Wish
{
    /// <summary>
    /// "CombatTest", a small area loaded beside the Player scene: its GameManager, the projectile
    /// manager, the tile manager the farming spells work on, and one enemy
    /// wandering 8 units east of the start.
    /// </summary>
    public static class CombatScene
    {
        public const int BuildIndex = 91;
        public const string Name = "CombatTest";

        public static void Build()
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            new GameObject("TileManager").AddComponent<TileManager>();
            CombatPrefabs.ProjectileManager(null);
            Object.Instantiate(CombatPrefabs.Enemy("Slime", 2001), new Vector3(8, 0, 0), Quaternion.identity);
        }
    }
}
