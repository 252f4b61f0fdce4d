using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The other interactive objects: the record player and crafting table as placeable
    /// decorations (by item id), the treasure chest, the starting present and the mana infuser.
    /// </summary>
    public static class DecorationScene
    {
        /// <summary>
        /// The record player: graphics with the animator that shows it spinning.
        /// </summary>
        public static RecordPlayer RecordPlayerPrefab()
        {
            // The music the jazz record's entry in the item table names.
            if (!Resources.Load<AudioClip>("Records/Jazz"))
            {
                Resources.Register("Records/Jazz", AudioClip.Create("Jazz", 44100 * 90, 2, 44100, false));
            }
            GameObject root = Engine.Prefab("RecordPlayer");
            RecordPlayer recordPlayer = root.AddComponent<RecordPlayer>();
            recordPlayer.size = new Vector2Int(6, 6);
            recordPlayer.placementSize = new Vector2Int(6, 6);
            new GameObject("Graphics", typeof(SpriteRenderer), typeof(Animator)).transform.SetParent(root.transform, false);
            SceneFields.Footprint(root, recordPlayer.size);
            return recordPlayer;
        }

        /// <summary>
        /// A chest of ten drops, each 1-3 logs or one mushroom, worth 10 exploration experience.
        /// </summary>
        public static TreasureChest TreasureChestPrefab()
        {
            GameObject root = Engine.Prefab("TreasureChest");
            TreasureChest chest = root.AddComponent<TreasureChest>();
            chest.size = new Vector2Int(6, 6);
            chest.placementSize = new Vector2Int(6, 6);
            chest.pickaxeable = false;
            new GameObject("Graphics", typeof(SpriteRenderer), typeof(Animator)).transform.SetParent(root.transform, false);
            SceneFields.Footprint(root, chest.size);
            RandomArray drops = new RandomArray();
            drops.drops.Add(new Loot { drop = ItemDatabase.GetItemData(2002), dropChance = 3, dropAmount = new Vector2Int(1, 3) });
            drops.drops.Add(new Loot { drop = ItemDatabase.GetItemData(3001), dropChance = 1, dropAmount = new Vector2Int(1, 1) });
            SceneFields.Set(chest, "drops", drops);
            SceneFields.Set(chest, "foragingEXP", 10f);
            return chest;
        }

        /// <summary>
        /// The hungry monster: a chest whose three-slot belly is fed from a copy of the player's
        /// bag (every slot number the player has), and the world flag it sets once full.
        /// </summary>
        public static HungryMonster HungryMonsterPrefab(string fullFlag)
        {
            GameObject root = Engine.Prefab("HungryMonster");
            new GameObject("Graphics", typeof(SpriteRenderer)).transform.SetParent(root.transform, false);
            HungryMonster monster = root.AddComponent<HungryMonster>();
            monster.size = new Vector2Int(12, 6);
            monster.placementSize = new Vector2Int(12, 6);
            SceneFields.Footprint(root, monster.size);
            monster.progressTokenWhenFull = ScriptableObject.CreateInstance<Progress>();
            monster.progressTokenWhenFull.name = fullFlag;
            monster.progressTokenWhenFull.progressID = fullFlag;

            GameObject ui = SceneFields.Child("MonsterUI", root.transform);
            Inventory bag = SceneFields.Child("PlayerBag", ui.transform).AddComponent<Inventory>();
            for (int i = 0; i < PlayerScene.HotbarSlots + PlayerScene.BackpackSlots; i++)
            {
                AddSlot(bag, i);
            }
            foreach (ArmorType armorType in System.Enum.GetValues(typeof(ArmorType)))
            {
                AddSlot(bag, PlayerInventory.GetIndexByArmorType(armorType));
                AddSlot(bag, PlayerInventory.GetVanityIndexByArmorType(armorType));
            }
            // Each belly slot takes one food and is full at its number: five planks, a bread, a
            // mushroom.
            Inventory belly = SceneFields.Child("Belly", ui.transform).AddComponent<Inventory>();
            (int id, int amount)[] meal = { (2003, 5), (3032, 1), (3001, 1) };
            for (int i = 0; i < meal.Length; i++)
            {
                Slot slot = AddSlot(belly, i);
                slot.onlyAcceptSpecificItem = true;
                slot.itemToAccept = ItemDatabase.GetItemData(meal[i].id);
                slot.numberOfItemToAccept = meal[i].amount;
            }
            SceneFields.Set(monster, "ui", ui);
            SceneFields.Set(monster, "playerInventory", bag);
            SceneFields.Set(monster, "sellingInventory", belly);
            return monster;
        }

        private static Slot AddSlot(Inventory inventory, int number)
        {
            Slot slot = SceneFields.Child("Slot" + number, inventory.transform).AddComponent<Slot>();
            slot.inventory = inventory;
            slot.slotNumber = number;
            return slot;
        }

        /// <summary>
        /// The starting present, placed in the player's first house.
        /// </summary>
        public static Present AddPresent(Vector3 position)
        {
            GameObject go = new GameObject("Present", typeof(SpriteRenderer), typeof(BoxCollider2D));
            go.transform.position = position;
            return go.AddComponent<Present>();
        }

        /// <summary>
        /// The mana infuser that trades mana for orbs.
        /// </summary>
        public static ManaInfuser AddManaInfuser(Vector3 position)
        {
            GameObject go = new GameObject("ManaInfuser", typeof(SpriteRenderer), typeof(BoxCollider2D));
            go.transform.position = position;
            return go.AddComponent<ManaInfuser>();
        }

        /// <summary>
        /// The wish jar held in the hand: child 0 holds the jar's animator; the star it releases
        /// and the colour the screen fades to.
        /// </summary>
        public static global::Wish.Wish WishJarPrefab()
        {
            GameObject root = Engine.Prefab("Wish Bottle");
            new GameObject("Jar", typeof(SpriteRenderer), typeof(Animator)).transform.SetParent(root.transform, false);
            global::Wish.Wish jar = root.AddComponent<global::Wish.Wish>();
            SceneFields.Set(jar, "_wishJarAnimation", new UnityEngine.AnimationClip { length = 2f });
            SceneFields.Set(jar, "_wishStarPrefab", Engine.Prefab("WishStar").AddComponent<SpriteRenderer>().gameObject);
            SceneFields.Set(jar, "_screenFadeColor", Color.white);
            return jar;
        }

        /// <summary>
        /// Lets the GameManager place the record player (item 10116), crafting table (9350) and
        /// mailbox (9360).
        /// </summary>
        public static void RegisterDecorations(GameManager gameManager)
        {
            FieldInfo field = typeof(GameManager).GetField("decorationPrefabs", BindingFlags.Instance | BindingFlags.NonPublic);
            Dictionary<int, Decoration> prefabs = (Dictionary<int, Decoration>)field.GetValue(gameManager);
            prefabs[10116] = RecordPlayerPrefab();
            prefabs[9350] = CraftingScene.CraftingTablePrefab();
            prefabs[9360] = MailScene.MailboxPrefab();
        }

        /// <summary>
        /// The decorations an area starts with (SceneSettings.prePlacedDecorations, written into the
        /// world at its setup): on the farm, west of the path from town, the mailbox, a crafting
        /// table and the record player; elsewhere none.
        /// </summary>
        public static List<DecorationSpot> PrePlaced(string area)
        {
            List<DecorationSpot> spots = new List<DecorationSpot>();
            if (area == "2playerfarm")
            {
                Vector3Int origin = (Vector3Int)WorldScenes.OriginTile(area) * GameManager.tileSize;
                spots.Add(new DecorationSpot { position = origin + new Vector3Int(60, 170, 0), id = 9360 });
                spots.Add(new DecorationSpot { position = origin + new Vector3Int(90, 170, 0), id = 9350 });
                spots.Add(new DecorationSpot { position = origin + new Vector3Int(120, 170, 0), id = 10116 });
            }
            return spots;
        }
    }
}
