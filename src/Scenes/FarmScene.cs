using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// A small farm: a 24x20 data layer (farmable ground on x 0-19, a pond on x 20-23), the four
    /// BottomLayer tilemaps TileManager finds by name, GameManager with the decoration prefabs the
    /// placing jobs spawn, TileManager, the scene settings, the cursor and a well by the field;
    /// and the held items of the farm's items.
    /// </summary>
    public static class FarmScene
    {
        public const int BuildIndex = 2;
        public const string Name = "Farm";

        public const int Width = 24;
        public const int Height = 20;
        public const int PondStart = 20;

        /// <summary>
        /// Build indices of the first player's house interiors (tier 1 and tier 2), which the
        /// house upgrade copies between; the interiors themselves are not built here.
        /// </summary>
        public const int Tier1HouseIndex = 40;
        public const int Tier2HouseIndex = 41;

        public static void Build()
        {
            Sprite blank = Blank();
            GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
            gameManager.dataTileSprite = blank;
            GameObject grid = new GameObject("Grid");
            Tilemap dataLayer = Tilemap(grid, "DataLayer");
            gameManager.dataLayer = dataLayer;
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    DataTile tile = ScriptableObject.CreateInstance<DataTile>();
                    bool pond = x >= PondStart;
                    tile.farmable = !pond;
                    tile.waterType = pond ? WaterType.Water : WaterType.None;
                    tile.placementType = pond ? PlacementType.None : PlacementType.Ground;
                    dataLayer.SetTile(new Vector3Int(x, y, 0), tile);
                }
            }
            Tilemap(grid, "BottomLayer: 0 -Hoe");
            Tilemap(grid, "BottomLayer: 0 -Water");
            Tilemap(grid, "BottomLayer: 0 -Farm");
            Tilemap(grid, "BottomLayer: 0 -Tiles");

            Dictionary<int, Decoration> prefabs = new Dictionary<int, Decoration>
            {
                { 12000, CropPrefab(12000, 11000) },
                { 12100, CropPrefab(12100, 11000) },
                { 10110, ChestPrefab<Chest>("Chest") },
                { 10990, ChestPrefab<FarmSellingCrate>("Shipping Crate") },
                { 10112, FencePrefab("Wooden Fence") },
                { 10991, FencePrefab("Stone Wall") },
                { 10003, TablePrefab() },
                { 14000, RockPrefab() },
                { 10992, HousePrefab() },
            };
            Set(gameManager, "decorationPrefabs", prefabs);
            HoldItems(prefabs);

            TileManager tileManager = new GameObject("TileManager").AddComponent<TileManager>();
            tileManager.farmableTiles = Tiles(blank);
            tileManager.withergatefarmableTiles = Tiles(blank);
            tileManager.hoedTiles = Tiles(blank);
            tileManager.wateredTiles = Tiles(blank);
            tileManager.tiles = new List<List<TileBase>> { Tiles(blank), Tiles(blank), Tiles(blank) };

            SceneSettingsManager sceneSettings = new GameObject("SceneSettingsManager").AddComponent<SceneSettingsManager>();
            SceneSettings farm = ScriptableObject.CreateInstance<SceneSettings>();
            farm.sceneName = Name;
            farm.mapType = MapType.Farm;
            sceneSettings.sceneDictionary[BuildIndex] = farm;
            sceneSettings.sceneNameDictionary[Name] = farm;
            sceneSettings.sceneIndexDictionary[Name] = BuildIndex;
            sceneSettings.sceneIndexDictionary["Tier1House0"] = Tier1HouseIndex;
            sceneSettings.sceneIndexDictionary["Tier2House0"] = Tier2HouseIndex;

            GameObject cursor = new GameObject("Cursor", typeof(RectTransform));
            MouseVisualManager mouse = cursor.AddComponent<MouseVisualManager>();
            Set(mouse, "_cursorImage", cursor.AddComponent<UnityEngine.UI.Image>());
            Set(mouse, "_defaultCursor", blank);
            Set(mouse, "_useCursor", blank);

            GameObject well = new GameObject("Well");
            well.transform.position = new Vector3(18f, 2f * Constants.SQRT_TWO, 0f);
            well.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            well.AddComponent<Well>().size = new Vector2Int(6, 6);

            // A wilted sprout that a quest asks to water; on the grid once its quest is held.
            GameObject sprout = new GameObject("WiltedSprout");
            sprout.transform.position = new Vector3(SproutTile.x, SproutTile.y * Constants.SQRT_TWO, 0f);
            GameObject sproutGraphics = new GameObject("Graphics");
            sproutGraphics.transform.SetParent(sprout.transform, false);
            sproutGraphics.AddComponent<SpriteRenderer>().sprite = blank;
            QuestCrop questCrop = sprout.AddComponent<QuestCrop>();
            questCrop.size = new Vector2Int(6, 6);
            Set(questCrop, "quest", QuestManager.Instance.GetQuest("WaterTheSproutQuest"));
            Set(questCrop, "progressTrigger", "watered");
        }

        public static readonly Vector2Int SproutTile = new Vector2Int(10, 2);

        /// <summary>
        /// The held-item prefab of each farming item, registered at the path its item names,
        /// and the forest's tools (the scythe harvests crops here).
        /// </summary>
        private static void HoldItems(Dictionary<int, Decoration> decorations)
        {
            ForestScene.BuildHeldItems();
            Hold(Tool<Hoe>("Rusty Hoe"));
            Hold(Tool<Pickaxe>("Copper Pickaxe"));
            Hold(Tool<WateringCan>("Rusty Watering Can"));
            foreach (int seed in new[] { 12000, 12100 })
            {
                Seeds seeds = HeldPrefab<Seeds>(ItemDatabase.GetItemData(seed).name);
                Set(seeds, "_crop", decorations[seed]);
                Set(seeds, "_selection", seeds.transform.Find("Selection").gameObject);
                Set(seeds, "_seedItem", ItemDatabase.GetItemData<SeedData>(seed));
                Hold(seeds);
            }
            Fertilizer fertilizer = HeldPrefab<Fertilizer>("Earth Fertilizer I");
            fertilizer.fertilizerType = FertilizerType.Earth1;
            Hold(fertilizer);
            Hold(HeldPrefab<HouseUpgrade>("House Upgrade Kit"));
            foreach (int id in new[] { 10110, 10990, 10112, 10991, 10003 })
            {
                Placeable placeable = HeldPrefab<Placeable>(ItemDatabase.GetItemData(id).name);
                placeable._decoration = decorations[id];
                placeable._itemData = ItemDatabase.GetItemData(id);
                placeable._previewSprite = Blank();
                placeable.snapToTile = true;
                Hold(placeable);
            }
            TilePlaceable floor = HeldPrefab<TilePlaceable>("Wood Floor Tile");
            Set(floor, "_selection", floor.transform.Find("Selection").gameObject);
            Set(floor, "_tileItem", ItemDatabase.GetItemData(17000));
            Set(floor, "tileInfo", TileInfo.Wood);
            Hold(floor);
        }

        /// <summary>
        /// Registers the held item at the path its item names.
        /// </summary>
        private static void Hold(UseItem prefab)
        {
            Resources.Register(PlayerScene.UseItemFolder + "/" + prefab.gameObject.name, prefab);
        }

        /// <summary>
        /// A held item with its target outline child named Selection.
        /// </summary>
        private static T HeldPrefab<T>(string name) where T : UseItem
        {
            GameObject root = Engine.Prefab(name);
            root.AddComponent<Animator>();
            GameObject selection = new GameObject("Selection");
            selection.transform.SetParent(root.transform);
            selection.AddComponent<SpriteRenderer>();
            return root.AddComponent<T>();
        }

        private static T Tool<T>(string name) where T : Tool
        {
            T tool = HeldPrefab<T>(name);
            Set(tool, "_selection", tool.transform.Find("Selection").gameObject);
            Set(tool, "_actionDelay", 0.2f);
            return tool;
        }

        private static Sprite Blank()
        {
            return Sprite.Create(new Texture2D(24, 24), new Rect(0, 0, 24, 24), new Vector2(0.5f, 0.5f), 24);
        }

        private static Tilemap Tilemap(GameObject grid, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(grid.transform);
            return go.AddComponent<Tilemap>();
        }

        /// <summary>
        /// The 16 neighbour variants of an autotiled layer.
        /// </summary>
        private static List<TileBase> Tiles(Sprite sprite)
        {
            List<TileBase> tiles = new List<TileBase>();
            for (int i = 0; i < 16; i++)
            {
                Tile tile = ScriptableObject.CreateInstance<Tile>();
                tile.sprite = sprite;
                tiles.Add(tile);
            }
            return tiles;
        }

        /// <summary>
        /// A prefab root with a Graphics child holding a mesh of the blank sprite.
        /// </summary>
        private static T Prefab<T>(string name, Vector2Int size) where T : Decoration
        {
            GameObject root = Engine.Prefab(name);
            GameObject graphics = new GameObject("Graphics");
            graphics.transform.SetParent(root.transform);
            graphics.AddComponent<MeshFilter>();
            graphics.AddComponent<MeshRenderer>();
            MeshGenerator mesh = graphics.AddComponent<MeshGenerator>();
            mesh.sprite = Blank();
            mesh.shader = new Material(Shader.Find("Sprites/Default"));
            T decoration = root.AddComponent<T>();
            decoration.size = size;
            decoration.placementSize = size;
            return decoration;
        }

        private static Crop CropPrefab(int seedId, int produceId)
        {
            Crop crop = Prefab<Crop>("Crop " + seedId, new Vector2Int(6, 6));
            // The body a scythe's swing touches.
            BoxCollider2D body = crop.gameObject.AddComponent<BoxCollider2D>();
            body.isTrigger = true;
            body.size = new Vector2(1f, 0.7f);
            body.offset = new Vector2(0.5f, 0.35f);
            GameObject shadow = new GameObject("Shadow");
            shadow.transform.SetParent(crop.transform);
            Set(crop, "_growthStage", crop.transform.Find("Graphics").GetComponent<MeshGenerator>());
            Set(crop, "_shadow", shadow);
            Set(crop, "_seedItem", ItemDatabase.GetItemData<SeedData>(seedId));
            Set(crop, "_cropItem", ItemDatabase.GetItemData(produceId));
            return crop;
        }

        /// <summary>
        /// A chest (or crate): a solid box the player's reach finds, and its hidden UI holding
        /// the stash (10 slots) and the copy of the player's bag shown beside it (40 slots).
        /// </summary>
        private static T ChestPrefab<T>(string name) where T : Chest
        {
            T chest = Prefab<T>(name, new Vector2Int(6, 6));
            BoxCollider2D box = chest.gameObject.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1f, 0.7f);
            box.offset = new Vector2(0.5f, 0.35f);
            GameObject ui = new GameObject("UI");
            ui.transform.SetParent(chest.transform);
            Set(chest, "ui", ui);
            Set(chest, "sellingInventory", SlotInventory(ui, "Stash", 10));
            Set(chest, "playerInventory", SlotInventory(ui, "Bag", PlayerScene.HotbarSlots + PlayerScene.BackpackSlots));
            return chest;
        }

        private static Inventory SlotInventory(GameObject ui, string name, int slots)
        {
            Inventory inventory = new GameObject(name).AddComponent<Inventory>();
            inventory.transform.SetParent(ui.transform);
            for (int i = 0; i < slots; i++)
            {
                Slot slot = new GameObject(name + " Slot " + i).AddComponent<Slot>();
                slot.transform.SetParent(inventory.transform);
                slot.inventory = inventory;
                slot.slotNumber = i;
            }
            return inventory;
        }

        private static Fence FencePrefab(string name)
        {
            Fence fence = Prefab<Fence>(name, new Vector2Int(6, 6));
            foreach (string connector in new[] { "leftConnector", "rightConnector", "topConnector", "bottomConnector" })
            {
                GameObject go = new GameObject(connector);
                go.transform.SetParent(fence.transform);
                Set(fence, connector, go);
            }
            return fence;
        }

        private static Table TablePrefab()
        {
            Table table = Prefab<Table>("Wooden Table", new Vector2Int(12, 6));
            table.tableSize = new Vector2Int(12, 6);
            return table;
        }

        private static Rock RockPrefab()
        {
            Rock rock = Prefab<Rock>("Copper Rock", new Vector2Int(6, 6));
            Set(rock, "_itemData", ItemDatabase.GetItemData(1100));
            Set(rock, "_health", 2f);
            Set(rock, "_experience", 3f);
            return rock;
        }

        private static PlayerHouse HousePrefab()
        {
            PlayerHouse house = Prefab<PlayerHouse>("Player House", new Vector2Int(24, 18));
            GameObject[] tiers = new GameObject[3];
            for (int i = 0; i < tiers.Length; i++)
            {
                tiers[i] = new GameObject("Tier " + i);
                tiers[i].transform.SetParent(house.transform);
            }
            GameObject portal = new GameObject("Door");
            portal.transform.SetParent(house.transform);
            portal.transform.localPosition = new Vector3(2f, 0f, 0f);
            Set(house, "_builtHouseGraphics", tiers);
            Set(house, "_portal", portal.AddComponent<ScenePortalSpot>());
            return house;
        }

    }
}
