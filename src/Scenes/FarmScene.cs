/*
 * Builds the farm scene and the player's held items from code. BuildHeldItems must run before
 * Build for the farm. It fills _decorations, which Build copies into GameManager's private
 * decorationPrefabs by reflection, and which the seeds and placeables also reference. Build fills
 * a Width by Height data tilemap offset by the scene's origin tile, then adds the named tilemaps,
 * a TileManager whose tile lists all share one blank sprite, a well and the quest sprout. Most
 * wiring goes through Set, which binds private fields by name, so each string must match a field
 * on its component.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// The farm's ground on "2playerfarm" (a 26x19 data layer: farmable ground on x 0-21, a pond on
    /// x 22-25; the four BottomLayer tilemaps TileManager finds by name, TileManager, the decoration
    /// prefabs the placing jobs spawn, a well by the field and the quest's wilted sprout), the way
    /// out of the house; and, in the Player scene, the held items of the farm's items and tools.
    /// </summary>
    public static class FarmScene
    {
        public const string Name = "2playerfarm";

        public const int Width = 26;
        public const int Height = 19;
        public const int PondStart = 22;

        /// <summary>
        /// The decorations placed from held items, keyed by item id; built with the held items.
        /// </summary>
        private static Dictionary<int, Decoration> _decorations;

        /// <summary>
        /// Only two scene names do anything. The house case does not return; it falls through to
        /// the farm check and then returns there.
        /// </summary>
        public static void Build(string name)
        {
            if (name == "Tier1House0")
            {
                // The way out of the first player's house, back to the farm by the house's door.
                Set(WorldScenes.Portal("HouseExit", new Vector2(48, 60), Name, Vector2.zero), "_playerHousePortal", true);
            }
            if (name != Name)
            {
                return;
            }
            Sprite blank = Blank();
            GameObject grid = new GameObject("Grid");
            // Picks the GameManager in the same scene as the newly created Grid, ignoring any
            // GameManager in other loaded scenes.
            GameManager gameManager = System.Array.Find(Object.FindObjectsOfType<GameManager>(), g => g.gameObject.scene == grid.scene);
            gameManager.dataTileSprite = blank;
            Tilemap dataLayer = Tilemap(grid, "DataLayer");
            gameManager.dataLayer = dataLayer;
            Vector2Int origin = WorldScenes.OriginTile(Name);
            // Each cell gets a new DataTile. Columns 0 to 21 are farmable ground with ground
            // placement; columns 22 to 25 are water with no placement. For example, x = 21 is
            // farmable and x = 22 is the first pond column. All rows are treated alike.
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    DataTile tile = ScriptableObject.CreateInstance<DataTile>();
                    bool pond = x >= PondStart;
                    tile.farmable = !pond;
                    tile.waterType = pond ? WaterType.Water : WaterType.None;
                    tile.placementType = pond ? PlacementType.None : PlacementType.Ground;
                    // Cell positions are offset by the scene's origin tile, so x and y here are
                    // local to the farm.
                    dataLayer.SetTile(new Vector3Int(origin.x + x, origin.y + y, 0), tile);
                }
            }
            Tilemap(grid, "BottomLayer: 0 -Hoe");
            Tilemap(grid, "BottomLayer: 0 -Water");
            Tilemap(grid, "BottomLayer: 0 -Farm");
            Tilemap(grid, "BottomLayer: 0 -Tiles");

            // decorationPrefabs is private, so it is fetched by reflection and entries are added
            // or overwritten in place. BuildHeldItems must have run first; otherwise _decorations
            // is null and this loop throws.
            Dictionary<int, Decoration> prefabs = (Dictionary<int, Decoration>)typeof(GameManager).GetField("decorationPrefabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gameManager);
            foreach (KeyValuePair<int, Decoration> decoration in _decorations)
            {
                prefabs[decoration.Key] = decoration.Value;
            }

            TileManager tileManager = new GameObject("TileManager").AddComponent<TileManager>();
            tileManager.farmableTiles = Tiles(blank);
            tileManager.withergatefarmableTiles = Tiles(blank);
            tileManager.hoedTiles = Tiles(blank);
            tileManager.wateredTiles = Tiles(blank);
            // Three autotile layers, each a list of 16 blank variants.
            tileManager.tiles = new List<List<TileBase>> { Tiles(blank), Tiles(blank), Tiles(blank) };

            GameObject well = new GameObject("Well");
            // The y coordinate is multiplied by Constants.SQRT_TWO before WorldScenes.At, as for
            // the sprout below; x is used as given.
            well.transform.position = WorldScenes.At(new Vector3(20f, 2f * Constants.SQRT_TWO, 0f));
            well.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            well.AddComponent<Well>().size = new Vector2Int(6, 6);

            // A wilted sprout that a quest asks to water; on the grid once its quest is held.
            GameObject sprout = new GameObject("WiltedSprout");
            // Placed at SproutTile, with the same SQRT_TWO scaling on y as the well.
            sprout.transform.position = WorldScenes.At(new Vector3(SproutTile.x, SproutTile.y * Constants.SQRT_TWO, 0f));
            GameObject sproutGraphics = new GameObject("Graphics");
            sproutGraphics.transform.SetParent(sprout.transform, false);
            sproutGraphics.AddComponent<SpriteRenderer>().sprite = blank;
            QuestCrop questCrop = sprout.AddComponent<QuestCrop>();
            questCrop.size = new Vector2Int(6, 6);
            // Takes the quest from QuestManager.Instance, so the quest manager must already exist
            // when the farm is built.
            Set(questCrop, "quest", QuestManager.Instance.GetQuest("WaterTheSproutQuest"));
            Set(questCrop, "progressTrigger", "watered");
        }

        /// <summary>
        /// Declared after Build, but as a static readonly field it is initialised before any of
        /// this class's static methods run.
        /// </summary>
        public static readonly Vector2Int SproutTile = new Vector2Int(10, 2);

        /// <summary>
        /// The held-item prefab of each farming item and tool, registered at the path its item
        /// names, and the decorations the seeds and placeables put down.
        /// </summary>
        public static void BuildHeldItems()
        {
            // Keys are item ids. The seed and placeable loops below index this dictionary with the
            // same ids, so every id listed there must also be a key here or the lookup throws.
            _decorations = new Dictionary<int, Decoration>
            {
                { 12000, CropPrefab(12000, 11000) },
                { 12100, CropPrefab(12100, 11000) },
                { 10110, ChestPrefab<Chest>("Chest") },
                { 10990, ChestPrefab<FarmSellingCrate>("Shipping Crate") },
                { 10112, FencePrefab("Wooden Fence") },
                { 10991, FencePrefab("Stone Wall") },
                { 10003, TablePrefab() },
                { 10100, HousePrefab() },
                { 9350, CraftingScene.CraftingTablePrefab() },
                { 10116, DecorationScene.RecordPlayerPrefab() },
            };
            Dictionary<int, Decoration> decorations = _decorations;
            // Axes, scythe and fishing rod are registered before the farming tools.
            ForestTools();
            Hold(Tool<Hoe>("Rusty Hoe"));
            Hold(Tool<Pickaxe>("Rusty Pickaxe"));
            Hold(Tool<Pickaxe>("Copper Pickaxe"));
            Hold(Tool<WateringCan>("Rusty Watering Can"));
            foreach (int seed in new[] { 12000, 12100 })
            {
                // Each seed's held prefab is named after its item and points at the crop
                // decoration stored under the same id.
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
            foreach (int id in new[] { 10110, 10990, 10112, 10991, 10003, 10100, 9350, 10116 })
            {
                // The house id gets a HousePlaceable named "House" instead of its item name, and
                // it is the only placeable that needs placement confirmation. Every placeable
                // snaps to tiles and gets its own blank preview sprite.
                Placeable placeable = id == 10100 ? HeldPrefab<HousePlaceable>("House") : HeldPrefab<Placeable>(ItemDatabase.GetItemData(id).name);
                placeable._decoration = decorations[id];
                placeable._itemData = ItemDatabase.GetItemData(id);
                placeable._previewSprite = Blank();
                placeable.snapToTile = true;
                placeable.confirmPlacement = id == 10100;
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
            // The key is the folder plus the GameObject's name, so two held items with the same
            // name would map to the same path.
            Resources.Register(PlayerScene.UseItemFolder + "/" + prefab.gameObject.name, prefab);
        }

        /// <summary>
        /// A held item with its target outline child named Selection.
        /// </summary>
        private static T HeldPrefab<T>(string name) where T : UseItem
        {
            // The Selection child is created here; tools, seeds and the floor tile later find it
            // by that name.
            GameObject root = Engine.Prefab(name);
            root.AddComponent<Animator>();
            GameObject selection = new GameObject("Selection");
            selection.transform.SetParent(root.transform);
            selection.AddComponent<SpriteRenderer>();
            return root.AddComponent<T>();
        }

        private static T Tool<T>(string name) where T : Tool
        {
            // Every tool shares a 0.2 action delay and an empty 0.4-second attack clip.
            T tool = HeldPrefab<T>(name);
            Set(tool, "_selection", tool.transform.Find("Selection").gameObject);
            Set(tool, "_actionDelay", 0.2f);
            Set(tool, "_attackAnimation", new UnityEngine.AnimationClip { length = 0.4f });
            return tool;
        }

        private static Sprite Blank()
        {
            // Unlike the dialogue blank, this passes 24 pixels per unit, so the 24-pixel sprite is
            // one unit across.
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
            // Sixteen separate Tile instances that all share the one sprite.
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
            // Each call makes its own blank sprite and its own material, and sets size and
            // placementSize to the same value.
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
            // The crop's name includes the seed id, for example "Crop 12000".
            Crop crop = Prefab<Crop>("Crop " + seedId, new Vector2Int(6, 6));
            // The body a scythe's swing touches.
            BoxCollider2D body = crop.gameObject.AddComponent<BoxCollider2D>();
            body.isTrigger = true;
            body.size = new Vector2(1f, 0.7f);
            // The offset is half the size, so the box spans 0 to 1 in x and 0 to 0.7 in y, with
            // its lower-left corner at the root.
            body.offset = new Vector2(0.5f, 0.35f);
            GameObject shadow = new GameObject("Shadow");
            shadow.transform.SetParent(crop.transform);
            // The growth-stage mesh is the Graphics child that Prefab created.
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
            // Same box as the crop (1 by 0.7, lower-left at the root) but not a trigger, so it is
            // solid.
            BoxCollider2D box = chest.gameObject.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1f, 0.7f);
            box.offset = new Vector2(0.5f, 0.35f);
            GameObject ui = new GameObject("UI");
            ui.transform.SetParent(chest.transform);
            Set(chest, "ui", ui);
            Set(chest, "sellingInventory", SlotInventory(ui, "Stash", 10));
            // The bag copy has one slot for each hotbar and backpack slot.
            Set(chest, "playerInventory", SlotInventory(ui, "Bag", PlayerScene.HotbarSlots + PlayerScene.BackpackSlots));
            return chest;
        }

        private static Inventory SlotInventory(GameObject ui, string name, int slots)
        {
            Inventory inventory = new GameObject(name).AddComponent<Inventory>();
            inventory.transform.SetParent(ui.transform);
            // Slots are numbered from 0, and each one references the inventory it belongs to.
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
            // Each connector object is named after the field it is assigned to.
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
            // tableSize is set to the same 12x6 as size and placementSize.
            Table table = Prefab<Table>("Wooden Table", new Vector2Int(12, 6));
            table.tableSize = new Vector2Int(12, 6);
            return table;
        }

        private static PlayerHouse HousePrefab()
        {
            PlayerHouse house = Prefab<PlayerHouse>("Player House", new Vector2Int(24, 18));
            // Three tier children, Tier 0 to Tier 2, stored in that order as _builtHouseGraphics.
            GameObject[] tiers = new GameObject[3];
            for (int i = 0; i < tiers.Length; i++)
            {
                tiers[i] = new GameObject("Tier " + i);
                tiers[i].transform.SetParent(house.transform);
            }
            // The door: walking into it enters the house its tier and owner name.
            GameObject door = new GameObject("Door");
            door.transform.SetParent(house.transform);
            // The door sits 2 units along x from the house root and is a 1x1 trigger.
            door.transform.localPosition = new Vector3(2f, 0f, 0f);
            BoxCollider2D box = door.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1f, 1f);
            box.isTrigger = true;
            ScenePortalSpot portal = door.AddComponent<ScenePortalSpot>();
            Set(portal, "_facingDirection", Direction.Any);
            // The check list and texts are set to an empty list and empty strings rather than left
            // null.
            Set(portal, "_progessChecks", new List<Progress>());
            Set(portal, "_cantEnterNotificiation", "");
            Set(portal, "enterOverrideText", "");
            Set(house, "_builtHouseGraphics", tiers);
            Set(house, "_portal", portal);
            return house;
        }

        /// <summary>
        /// The axes (the rusty one Anne hands out, the copper one in the first house's present),
        /// scythe and fishing rod.
        /// </summary>
        private static void ForestTools()
        {
            // Both axes are set up exactly as Tool does, but inline.
            foreach (string name in new[] { "Rusty Axe", "Copper Axe" })
            {
                Axe axe = HeldPrefab<Axe>(name);
                Set(axe, "_selection", axe.transform.Find("Selection").gameObject);
                Set(axe, "_actionDelay", 0.2f);
                Set(axe, "_attackAnimation", new UnityEngine.AnimationClip { length = 0.4f });
                Hold(axe);
            }

            Scythe scythe = Weapon<Scythe>("Scythe");
            // The hitbox is a 1x1 trigger with a DamageSource of type Player and hit type Scythe.
            // Its damage range runs from 1 to 1, so every hit does the same amount.
            GameObject hitbox = Child(scythe.gameObject, "Hitbox");
            BoxCollider2D blade = hitbox.AddComponent<BoxCollider2D>();
            blade.isTrigger = true;
            blade.size = new Vector2(1f, 1f);
            DamageSource damage = hitbox.AddComponent<DamageSource>();
            Set(damage, "_damageType", DamageType.Player);
            Set(damage, "_hitType", HitType.Scythe);
            Set(damage, "_damageRange", new Vector2(1f, 1f));
            Set(damage, "_hitParticles", new List<GameObject>());
            Set(scythe, "_hitbox", hitbox);
            Hold(scythe);

            Hold(FishingRodPrefab());
        }

        /// <summary>
        /// The rod with its bobber (the object named "Bobber" that water detects), line, power
        /// slider and splash effects.
        /// </summary>
        private static FishingRod FishingRodPrefab()
        {
            FishingRod rod = Weapon<FishingRod>("Copper Fishing Rod");
            // The bobber is a trigger circle with a radius of 0.1.
            GameObject bobber = Child(rod.gameObject, "Bobber");
            bobber.AddComponent<CircleCollider2D>().isTrigger = true;
            bobber.GetComponent<CircleCollider2D>().radius = 0.1f;
            Set(rod, "_bobber", bobber.AddComponent<Bobber>());
            // A straight-line curve from (0,0) to (1,1).
            Set(rod, "_bobberCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            Set(rod, "_bobberStart", Child(rod.gameObject, "BobberStart").transform);
            Set(rod, "_lineRenderer", Child(rod.gameObject, "Line").AddComponent<LineRenderer>());
            Set(rod, "_catenary", Child(rod.gameObject, "Catenary").AddComponent<CatenaryLineRenderer>());
            Set(rod, "_bobberHitWaterParticles", Engine.Prefab("Splash").AddComponent<ParticleSystem>());
            Set(rod, "_waterDistortionParticles", Engine.Prefab("Ripples").AddComponent<ParticleSystem>());
            // Placeholder-length clips of one sample at 44100 Hz.
            Set(rod, "bobberHitWaterSound", AudioClip.Create("Splash", 1, 1, 44100, false));
            Set(rod, "pullFishSound", AudioClip.Create("Pull", 1, 1, 44100, false));
            // The Fill image is both the slider's fill image and the only entry in _sliderImages.
            GameObject slider = Child(rod.gameObject, "PowerSlider", typeof(RectTransform));
            Set(rod, "_powerSlider", slider.AddComponent<UnityEngine.UI.Slider>());
            UnityEngine.UI.Image fill = Child(slider, "Fill", typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
            Set(rod, "_powerSliderFillImage", fill);
            Set(rod, "_sliderImages", new List<UnityEngine.UI.Image> { fill });
            return rod;
        }

        private static T Weapon<T>(string name) where T : Weapon
        {
            // Unlike HeldPrefab, a weapon gets no Selection child.
            GameObject root = Engine.Prefab(name);
            root.AddComponent<Animator>();
            T item = root.AddComponent<T>();
            Set(item, "_attackAnimation", new UnityEngine.AnimationClip { length = 0.4f });
            return item;
        }

        private static GameObject Child(GameObject parent, string name, params System.Type[] components)
        {
            // Parents with worldPositionStays false, so the child keeps its default local
            // transform.
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

    }
}
