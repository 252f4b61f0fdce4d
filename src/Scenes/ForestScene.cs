using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// A small wild area: a 30x12 data layer with ground on x 0-19 and a pond on x 20-29, the
    /// pond's water trigger with three fish spawners in it, GameManager with the tree, wood
    /// debris, forageable, fruit tree and forage chest prefabs, the scene's settings (a Forest
    /// map). Art is blank.
    /// </summary>
    public static class ForestScene
    {
        public const int BuildIndex = 7;
        public const string Name = "Forest";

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

        public const string FishName = "Angel Fish";

        public static void Build()
        {
            GameObject grid = new GameObject("Grid");
            GameObject layer = new GameObject("DataLayer");
            layer.transform.SetParent(grid.transform);
            Tilemap dataLayer = layer.AddComponent<Tilemap>();
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    DataTile tile = ScriptableObject.CreateInstance<DataTile>();
                    bool pond = x >= PondStart;
                    tile.waterType = pond ? WaterType.Water : WaterType.None;
                    tile.placementType = pond ? PlacementType.None : PlacementType.Ground;
                    dataLayer.SetTile(new Vector3Int(x, y, 0), tile);
                }
            }

            GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            gameManager.dataLayer = dataLayer;
            gameManager.dataTileSprite = Blank();
            Set(gameManager, "decorationPrefabs", new Dictionary<int, Decoration>
            {
                { OakTree, TreePrefab() },
                { WoodDebris, WoodPrefab() },
                { RedMushroom, ForageablePrefab() },
                { AppleTree, ForageTreePrefab("Apple Tree", false) },
                { ClaudeAppleTree, ForageTreePrefab("Claude's Apple Tree", true) },
                { ForageChest, ForageChestPrefab() },
                { BreakablePot, BreakablePotPrefab() },
            });

            SceneSettingsManager sceneSettings = new GameObject("SceneSettingsManager").AddComponent<SceneSettingsManager>();
            SceneSettings forest = ScriptableObject.CreateInstance<SceneSettings>();
            forest.sceneName = Name;
            forest.mapType = MapType.Forest;
            sceneSettings.sceneDictionary[BuildIndex] = forest;
            sceneSettings.sceneNameDictionary[Name] = forest;
            sceneSettings.sceneIndexDictionary[Name] = BuildIndex;

            PlaySettings playSettings = ScriptableObject.CreateInstance<PlaySettings>();
            playSettings.spawnFish = true;
            Set(new GameObject("PlaySettingsManager").AddComponent<PlaySettingsManager>(), "_playSettings", playSettings);

            BuildPond();
        }

        /// <summary>
        /// The pond's water (a trigger on the Water layer that tells a rod its bobber landed) and
        /// the fish spawners in it, with the fish manager that fills them.
        /// </summary>
        private static void BuildPond()
        {
            GameObject water = new GameObject("Water");
            water.layer = LayerMask.NameToLayer("Water");
            water.transform.position = new Vector3((PondStart + Width) / 2f, Height / 2f * Constants.SQRT_TWO, 0f);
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
                spawner.transform.position = new Vector3(spot.x, spot.y * Constants.SQRT_TWO, 0f);
                spawner.AddComponent<FishSpawner>()._fish = new RandomStringArray { items = new List<StringLoot> { new StringLoot { drop = FishName, dropChance = 1f } } };
            }
        }

        #region Decorations

        /// <summary>
        /// A prefab root with a Graphics child holding a mesh of the blank sprite, and a collider
        /// over its footprint that the player's reach finds.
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
            Set(chest, "respawnRate", 0.25f);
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
