using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BeardedManStudios.Forge.Networking.Generated;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// The wild areas' content: "Wilderness1" (a Forest map, through a portal at (60, 10) on the
    /// farm) with a 30x12 data layer, ground on x 0-19 and a pond on x 20-29, the pond's water
    /// trigger with three fish spawners, oak tree tiles, wood debris, a mushroom, a fruit tree, a
    /// forage chest, a breakable pot and a slime; and "Quarry" (a Mine map, through a portal at
    /// (-60, 0) in town) with copper rocks on ore tiles and a slime. Every area holds their
    /// decoration prefabs, their settings' tile data and pre-placed decorations, and the tree and
    /// ore tables the overnight spawn reads. Art is blank.
    /// </summary>
    public static class ForestScene
    {
        public const int BuildIndex = 19;
        public const string Name = "Wilderness1";
        public const int QuarryIndex = 18;
        public const string QuarryName = "Quarry";

        public const int Width = 30;
        public const int Height = 12;
        public const int PondStart = 20;

        /// <summary>
        /// Decoration ids (the item table's numbering for world objects).
        /// </summary>
        public const int OakTree = 16300;
        public const int WoodDebris = 16020;
        public const int RedMushroom = 16407;
        public const int AppleTree = 16200;
        public const int ClaudeAppleTree = 16201;
        public const int ForageChest = 16405;
        public const int BreakablePot = 16410;
        public const int CopperRock = 16100;

        public const string FishName = "Angel Fish";

        /// <summary>
        /// Tiles (x, y) of the forest's oaks and the quarry's rocks, then of the forest's
        /// pre-placed debris, mushroom, fruit tree, forage chest and pot.
        /// </summary>
        public static readonly Vector2Int[] OakTiles = { new Vector2Int(5, 2), new Vector2Int(10, 2) };
        public static readonly Vector2Int[] RockTiles = { new Vector2Int(3, 2), new Vector2Int(6, 2), new Vector2Int(12, 2) };
        public static readonly Vector2Int Debris = new Vector2Int(5, 5), Mushroom = new Vector2Int(8, 5), FruitTree = new Vector2Int(11, 5), Chest = new Vector2Int(15, 5), Pot = new Vector2Int(18, 5);

        /// <summary>
        /// Where the player arrives in each area, and the enemy's spot.
        /// </summary>
        public static readonly Vector2 ForestArrival = new Vector2(1, 8), QuarryArrival = new Vector2(0, 6), SlimeSpot = new Vector2(10, 24);

        /// <summary>
        /// Adds the wild content to the area being built (called at the end of every area's build),
        /// and the tile manager a held pickaxe reads where the area has none.
        /// </summary>
        public static void Build(string area)
        {
            GameManager gameManager = UnityEngine.Object.FindObjectOfType<GameManager>();
            RegisterDecorations(gameManager);
            AreaData(UnityEngine.Object.FindObjectOfType<SceneSettingsManager>());
            FoliageTables();
            if (!UnityEngine.Object.FindObjectOfType<TileManager>())
            {
                new GameObject("TileManager").AddComponent<TileManager>();
            }
            switch (area)
            {
                case "2playerfarm":
                    WorldScenes.Portal("ToWilderness", new Vector2(60, 10), Name, ForestArrival);
                    break;
                case "Town9":
                    WorldScenes.Portal("ToQuarry", new Vector2(-60, 0), QuarryName, QuarryArrival);
                    break;
                case Name:
                    WorldScenes.Portal("ToFarm", new Vector2(-6, 8), "2playerfarm", new Vector2(57, 10));
                    // South to the guarded bridge.
                    WorldScenes.Portal("ToBigBridge", new Vector2(1, -4), "BigBridge", new Vector2(2, 0));
                    gameManager.dataLayer = DataLayer(area, Width, Height, PondStart);
                    gameManager.dataTileSprite = Blank();
                    BuildPond();
                    Wild(area, BuildIndex);
                    break;
                case QuarryName:
                    WorldScenes.Portal("ToTown", new Vector2(-6, 6), "Town9", new Vector2(-57, 0));
                    gameManager.dataLayer = DataLayer(area, Width, Height, Width);
                    gameManager.dataTileSprite = Blank();
                    Wild(area, QuarryIndex);
                    break;
            }
        }

        /// <summary>
        /// The decorations of the wild areas, which any area may place (the world's setup and the
        /// overnight pass run wherever the player is).
        /// </summary>
        private static void RegisterDecorations(GameManager gameManager)
        {
            Dictionary<int, Decoration> prefabs = (Dictionary<int, Decoration>)typeof(GameManager).GetField("decorationPrefabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gameManager);
            prefabs[OakTree] = TreePrefab();
            prefabs[WoodDebris] = WoodPrefab();
            prefabs[RedMushroom] = ForageablePrefab();
            prefabs[AppleTree] = ForageTreePrefab("Apple Tree", false);
            prefabs[ClaudeAppleTree] = ForageTreePrefab("Claude's Apple Tree", true);
            prefabs[ForageChest] = ForageChestPrefab();
            prefabs[BreakablePot] = BreakablePotPrefab();
            prefabs[CopperRock] = RockPrefab();
        }

        /// <summary>
        /// The forest's and the quarry's settings: tile data (oak tiles, ore tiles, which regrow
        /// what is gone on some nights) and the decorations placed at the world's setup.
        /// </summary>
        private static void AreaData(SceneSettingsManager manager)
        {
            SceneSettings forest = manager.sceneDictionary[BuildIndex];
            forest.dataTileMap = new Dictionary<Vector2Int, SerializedDataTile>();
            foreach (Vector2Int tile in OakTiles)
            {
                forest.dataTileMap[tile + WorldScenes.OriginTile(Name)] = new SerializedDataTile { treeType = TreeType.Oak, placementType = PlacementType.Ground };
            }
            forest.prePlacedDecorations.Add(Spot(Name, Debris, WoodDebris));
            forest.prePlacedDecorations.Add(Spot(Name, Mushroom, RedMushroom));
            forest.prePlacedDecorations.Add(Spot(Name, FruitTree, AppleTree));
            forest.prePlacedDecorations.Add(Spot(Name, Chest, ForageChest));
            forest.prePlacedDecorations.Add(Spot(Name, Pot, BreakablePot));

            SceneSettings quarry = manager.sceneDictionary[QuarryIndex];
            quarry.dataTileMap = new Dictionary<Vector2Int, SerializedDataTile>();
            foreach (Vector2Int tile in RockTiles)
            {
                quarry.dataTileMap[tile + WorldScenes.OriginTile(QuarryName)] = new SerializedDataTile { forageType = ForageType.Ore, placementType = PlacementType.Ground };
                quarry.prePlacedDecorations.Add(Spot(QuarryName, tile, CopperRock));
            }
        }

        /// <summary>
        /// A decoration on a tile of the area's frame.
        /// </summary>
        private static DecorationSpot Spot(string area, Vector2Int tile, int id)
        {
            tile += WorldScenes.OriginTile(area);
            return new DecorationSpot { position = new Vector3Int(tile.x * GameManager.tileSize, tile.y * GameManager.tileSize, 0), id = id };
        }

        /// <summary>
        /// Oak tiles grow oaks; ore tiles grow copper rocks.
        /// </summary>
        private static void FoliageTables()
        {
            FoliageManager foliage = UnityEngine.Object.FindObjectOfType<FoliageManager>();
            if (!foliage)
            {
                return;
            }
            Set(foliage, "treeDecorations", new Dictionary<TreeType, int> { { TreeType.Oak, OakTree } });
            Set(foliage, "forageables", new Dictionary<ForageType, RandomArray>
            {
                { ForageType.Ore, new RandomArray { drops = new List<Loot> { new Loot { drop = ItemDatabase.GetItemData(CopperRock), dropChance = 1, dropAmount = Vector2Int.one } } } }
            });
        }

        private static Tilemap DataLayer(string area, int width, int height, int pondStart)
        {
            Vector2Int origin = WorldScenes.OriginTile(area);
            GameObject grid = new GameObject("Grid");
            GameObject layer = new GameObject("DataLayer");
            layer.transform.SetParent(grid.transform);
            Tilemap dataLayer = layer.AddComponent<Tilemap>();
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    DataTile tile = ScriptableObject.CreateInstance<DataTile>();
                    bool pond = x >= pondStart;
                    tile.waterType = pond ? WaterType.Water : WaterType.None;
                    tile.placementType = pond ? PlacementType.None : PlacementType.Ground;
                    dataLayer.SetTile(new Vector3Int(origin.x + x, origin.y + y, 0), tile);
                }
            }
            return dataLayer;
        }

        /// <summary>
        /// What a wild area holds besides its decorations: the projectile manager enemies shoot
        /// through, and a slime north of the ground. In a session the host's slime is the one every
        /// player sees: the network manager makes it (prefab 0), it keeps to this area and its id
        /// goes out once its network object has started; a joiner places none, its copy comes from
        /// the host, and the host places none while the area's slime lives on with another player.
        /// </summary>
        private static void Wild(string area, int sceneIndex)
        {
            CombatPrefabs.ProjectileManager(null);
            NetworkManager network = NetworkManager.Instance;
            if (!network)
            {
                UnityEngine.Object.Instantiate(CombatPrefabs.Enemy("Slime", 2001), WorldScenes.At(SlimeSpot), Quaternion.identity);
            }
            else if (network.IsServer && !UnityEngine.Object.FindObjectsOfType<NetworkEnemy>().Any(e => e.GetComponent<EnemyAI>().Scene == area))
            {
                EnemyBehavior slime = network.InstantiateEnemy(0, WorldScenes.At(SlimeSpot));
                EnemyAI enemy = slime.GetComponent<EnemyAI>();
                enemy.Scene = area;
                slime.networkStarted += started => enemy.SetID((ushort)(sceneIndex * 100));
            }
        }

        /// <summary>
        /// The pond's water (a trigger on the Water layer that tells a rod its bobber landed) and
        /// the fish spawners in it, with the fish manager that fills them.
        /// </summary>
        private static void BuildPond()
        {
            GameObject water = new GameObject("Water");
            water.layer = LayerMask.NameToLayer("Water");
            water.transform.position = WorldScenes.At(new Vector3((PondStart + Width) / 2f, Height / 2f * Constants.SQRT_TWO, 0f));
            BoxCollider2D surface = water.AddComponent<BoxCollider2D>();
            surface.isTrigger = true;
            surface.size = new Vector2(Width - PondStart, Height * Constants.SQRT_TWO);
            water.AddComponent<MeshRenderer>();
            water.AddComponent<Water>();

            FishSpawnManager fishSpawnManager = new GameObject("FishSpawnManager").AddComponent<FishSpawnManager>();
            Set(fishSpawnManager, "_fish", new List<Fish> { FishPrefab() });
            foreach (Vector2 spot in new[] { new Vector2(23f, 2f), new Vector2(25f, 6f), new Vector2(27f, 10f) })
            {
                GameObject spawner = new GameObject("FishSpawner");
                spawner.transform.position = WorldScenes.At(new Vector3(spot.x, spot.y * Constants.SQRT_TWO, 0f));
                spawner.AddComponent<FishSpawner>()._fish = new RandomStringArray { items = new List<StringLoot> { new StringLoot { drop = FishName, dropChance = 1f } } };
            }
        }

        #region Decorations

        /// <summary>
        /// A prefab root with a Graphics child holding a mesh of the blank sprite, and a collider
        /// over its footprint that the player's reach finds. Only a rock is the pickaxe's (mined);
        /// the rest are chopped, swept, picked or opened, never picked up by it.
        /// </summary>
        private static T Prefab<T>(string name, Vector2Int size) where T : Decoration
        {
            GameObject root = Engine.Prefab(name);
            Mesh(root, "Graphics");
            BoxCollider2D collider = root.AddComponent<BoxCollider2D>();
            collider.size = new Vector2(size.x / 6f, size.y / 6f * Constants.SQRT_TWO);
            collider.offset = collider.size / 2f;
            T decoration = root.AddComponent<T>();
            decoration.size = size;
            decoration.placementSize = size;
            decoration.pickaxeable = decoration is Rock;
            return decoration;
        }

        /// <summary>
        /// An oak: 3 hits of health standing, 2 as a stump, logs as its wood. Its cobweb is a
        /// child the scythe can sweep; its mushroom, stump, decals, shadow and health bar are
        /// children shown as the tree changes.
        /// </summary>
        private static Tree TreePrefab()
        {
            Tree tree = Prefab<Tree>("Oak Tree", new Vector2Int(6, 6));
            tree.treeHealth = 3f;
            tree.stumpHealth = 2f;
            Set(tree, "_itemData", ItemDatabase.GetItemData(2002));
            Set(tree, "_fallenTreeGraphic", Blank());
            Set(tree, "_stump", Mesh(tree.gameObject, "Stump"));
            Set(tree, "_decals", Child(tree.gameObject, "Decals"));
            Set(tree, "_shadow", Child(tree.gameObject, "Shadow"));
            Set(tree, "_mushroom", Mesh(tree.gameObject, "Mushroom"));
            Set(tree, "_fallCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            Set(tree, "_treeHitParticle", Particle("Tree Hit"));
            Set(tree, "_barkParticles", Particle("Bark"));
            Set(tree, "_woodHitSounds", new[] { Clip("Wood Hit") });
            Child(tree.gameObject, "HealthBar").AddComponent<Slider>();

            GameObject cobweb = Mesh(tree.gameObject, "Cobweb");
            cobweb.transform.localPosition = new Vector3(0.5f, 0.5f, 0f);
            cobweb.AddComponent<BoxCollider2D>().isTrigger = true;
            TreeDamageable web = cobweb.AddComponent<TreeDamageable>();
            Set(web, "tree", tree);
            Set(web, "isCobweb", true);
            Set(tree, "_cobweb", cobweb);
            return tree;
        }

        private static Wood WoodPrefab()
        {
            Wood wood = Prefab<Wood>("Wood Debris", new Vector2Int(6, 6));
            Set(wood, "_health", 1f);
            Set(wood, "_requiredPower", 1f);
            Set(wood, "_experience", 1f);
            Set(wood, "_itemData", ItemDatabase.GetItemData(2002));
            Set(wood, "_breakParticle", Particle("Wood Break"));
            Set(wood, "woodHitSound", Clip("Wood Hit"));
            Set(wood, "_woodBreakSound", Clip("Wood Break"));
            return wood;
        }

        /// <summary>
        /// A copper rock: two hits of a pickaxe, one or two copper ore and mining EXP.
        /// </summary>
        private static Rock RockPrefab()
        {
            Rock rock = Prefab<Rock>("Copper Rock", new Vector2Int(6, 6));
            Set(rock, "_health", 2f);
            Set(rock, "_experience", 4f);
            Set(rock, "_itemData", ItemDatabase.GetItemData(1100));
            Set(rock, "_dropAmount", new Vector2Int(1, 2));
            Set(rock, "_rockHitSound", Clip("Rock Hit"));
            Set(rock, "_rockBreakSound", Clip("Rock Break"));
            return rock;
        }

        /// <summary>
        /// A red mushroom picked by hand, back every night it is gone.
        /// </summary>
        private static Forageable ForageablePrefab()
        {
            Forageable forageable = Prefab<Forageable>("Red Mushroom", new Vector2Int(6, 6));
            Set(forageable, "respawnRate", 1f);
            Set(forageable, "collectionType", ForageCollectType.Pickup);
            Set(forageable, "itemData", ItemDatabase.GetItemData(3001));
            Set(forageable, "pickupSound", Clip("Pick"));
            Set(forageable, "lootTable", new List<RandomArray>());
            Set(forageable, "professionEXP", new List<ProfessionExp> { new ProfessionExp { profession = ProfessionType.Exploration, exp = 2f } });
            return forageable;
        }

        /// <summary>
        /// A chest in the woods that opens with the interact key and spills its loot (stones).
        /// </summary>
        private static Forageable ForageChestPrefab()
        {
            Forageable chest = Prefab<Forageable>("Forageable Chest", new Vector2Int(12, 6));
            chest.gameObject.AddComponent<Animator>();
            Set(chest, "respawnRate", 1f);
            Set(chest, "collectionType", ForageCollectType.Chest);
            Set(chest, "pickupSound", Clip("Open"));
            Set(chest, "lootTable", new List<RandomArray> { Loot(2001, 1, 2) });
            Set(chest, "professionEXP", new List<ProfessionExp> { new ProfessionExp { profession = ProfessionType.Exploration, exp = 5f } });
            return chest;
        }

        /// <summary>
        /// A pot that breaks under a scythe and drops a mushroom.
        /// </summary>
        private static ForageableChest BreakablePotPrefab()
        {
            ForageableChest pot = Prefab<ForageableChest>("Breakable Pot", new Vector2Int(6, 6));
            pot.GetComponent<BoxCollider2D>().isTrigger = true;
            Set(pot, "respawnRate", 1f);
            Set(pot, "collectionType", ForageCollectType.Breakable);
            Set(pot, "pickupSound", Clip("Break"));
            Set(pot, "lootTable", new List<RandomArray> { Loot(3001, 1, 1) });
            return pot;
        }

        /// <summary>
        /// A fruit tree with three fruit spots of apples; Claude's only shakes for his friends.
        /// </summary>
        private static ForageTree ForageTreePrefab(string name, bool requireRelationship)
        {
            ForageTree tree = Prefab<ForageTree>(name, new Vector2Int(12, 6));
            tree.fruitItem = ItemDatabase.GetItemData(3044);
            tree.spots = new SpriteRenderer[3];
            for (int i = 0; i < tree.spots.Length; i++)
            {
                GameObject spot = Child(tree.gameObject, "Spot" + i);
                spot.transform.localPosition = new Vector3(0.5f + i * 0.5f, 1.5f, 0f);
                tree.spots[i] = spot.AddComponent<SpriteRenderer>();
            }
            Set(tree, "_treeHitParticle", Particle("Leaves"));
            Set(tree, "requireRelationship", requireRelationship);
            return tree;
        }

        private static RandomArray Loot(int id, int min, int max)
        {
            return new RandomArray
            {
                drops = new List<Loot> { new Loot { drop = ItemDatabase.GetItemData(id), dropChance = 1, dropAmount = new Vector2Int(min, max) } }
            };
        }

        #endregion

        #region Fish

        /// <summary>
        /// An angel fish: a body that swims (no ground to follow, nothing to steer around), named
        /// as the spawners name it.
        /// </summary>
        public static Fish FishPrefab()
        {
            GameObject root = Engine.Prefab(FishName);
            root.AddComponent<Rigidbody2D>();
            BoxCollider2D collider = root.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;
            collider.size = new Vector2(0.5f, 0.25f);
            Child(root, "Graphics").AddComponent<SpriteRenderer>().sprite = Blank();
            Fish fish = root.AddComponent<Fish>();
            fish.fishData = ItemDatabase.GetItemData<FishData>(15005);
            fish.followGround = false;
            Set(fish, "_avoidCollisionOnWander", false);
            return fish;
        }

        #endregion

        #region Helpers

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// A child drawn as a mesh of the blank sprite, as the world's objects are.
        /// </summary>
        private static GameObject Mesh(GameObject parent, string name)
        {
            GameObject child = Child(parent, name);
            child.AddComponent<MeshFilter>();
            child.AddComponent<MeshRenderer>();
            MeshGenerator generator = child.AddComponent<MeshGenerator>();
            generator.sprite = Blank();
            generator.shader = new Material(Shader.Find("Sprites/Default"));
            return child;
        }

        private static ParticleSystem Particle(string name)
        {
            return Engine.Prefab(name).AddComponent<ParticleSystem>();
        }

        private static AudioClip Clip(string name)
        {
            return AudioClip.Create(name, 1, 1, 44100, false);
        }

        private static Sprite Blank()
        {
            return Sprite.Create(new Texture2D(24, 24), new Rect(0, 0, 24, 24), new Vector2(0.5f, 0.5f), 24);
        }

        #endregion
    }
}
