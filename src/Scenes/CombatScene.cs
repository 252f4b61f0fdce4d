using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Wish
{
    /// <summary>
    /// "CombatTest", a small area loaded beside the Player scene: its GameManager over a patch of
    /// farmable ground, the day's clock, the projectile manager, the tile manager the farming spells work on, and one enemy
    /// wandering 8 units east of the start.
    /// </summary>
    public static class CombatScene
    {
        public const int BuildIndex = 91;
        public const string Name = "CombatTest";

        public static void Build()
        {
            // A patch of farmable ground around the start, for the farming spells.
            GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            gameManager.dataLayer = new GameObject("DataLayer").AddComponent<Tilemap>();
            DataTile farmable = ScriptableObject.CreateInstance<DataTile>();
            farmable.farmable = true;
            for (int x = -4; x <= 4; x++)
            {
                for (int y = -4; y <= 4; y++)
                {
                    gameManager.dataLayer.SetTile(new Vector3Int(x, y, 0), farmable);
                }
            }
            // The day's clock, which hoeing asks whether it rains.
            DayCycle dayCycle = new GameObject("DayCycle").AddComponent<DayCycle>();
            typeof(DayCycle).GetField("_timeTMP", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dayCycle, new GameObject("Time").AddComponent<TextMeshProUGUI>());
            new GameObject("TileManager").AddComponent<TileManager>();
            CombatPrefabs.ProjectileManager(null);
            Object.Instantiate(CombatPrefabs.Enemy("Slime", 2001), new Vector3(10, 0, 0), Quaternion.identity);
        }
    }
}
