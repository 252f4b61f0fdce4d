using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Wish
{
    /// <summary>
    /// The general store: its merchant table (fixed items and one rotating list), the SaleManager
    /// that rolls the rotating stock each day, and the shop panel that lists both with a buy button
    /// per row and the player's coins, tickets and orbs above.
    /// </summary>
    public static class ShopScene
    {
        /// <summary>
        /// The character progress flag that unlocks the store's apples.
        /// </summary>
        public const string OrchardFlag = "OrchardOpen";

        private static MerchantTable _generalStore;

        /// <summary>
        /// Bread for 50 coins always; two apples for 3 orbs once the orchard flag is set; pet food,
        /// the lion mount whistle, the jazz record and (for tickets) the wish bottle; two of stone,
        /// mushroom, wheat and angel fish rotating each day.
        /// </summary>
        public static MerchantTable GeneralStore
        {
            get
            {
                if (_generalStore == null)
                {
                    Progress orchard = ScriptableObject.CreateInstance<Progress>();
                    orchard.name = OrchardFlag;
                    orchard.progressID = OrchardFlag;
                    _generalStore = ScriptableObject.CreateInstance<MerchantTable>();
                    _generalStore.name = "GeneralStore";
                    _generalStore.startingItems = new List<ShopItemInfo>
                    {
                        new ShopItemInfo { item = ItemDatabase.GetItemData(3032), price = 50, amount = 1, characterProgressIDs = new List<Progress>(), worldProgressIDs = new List<Progress>() },
                        new ShopItemInfo { item = ItemDatabase.GetItemData(3044), price = 0, orbs = 3, amount = 2, characterProgressIDs = new List<Progress> { orchard }, worldProgressIDs = new List<Progress>() },
                        // The animals' feed, the lion's whistle, a record for the record player and a wish jar.
                        new ShopItemInfo { item = ItemDatabase.GetItemData(13201), price = 5, amount = 1, characterProgressIDs = new List<Progress>(), worldProgressIDs = new List<Progress>() },
                        new ShopItemInfo { item = ItemDatabase.GetItemData(250), price = 200, amount = 1, characterProgressIDs = new List<Progress>(), worldProgressIDs = new List<Progress>() },
                        new ShopItemInfo { item = ItemDatabase.GetItemData(2200), price = 100, amount = 1, characterProgressIDs = new List<Progress>(), worldProgressIDs = new List<Progress>() },
                        new ShopItemInfo { item = ItemDatabase.GetItemData(42001), price = 0, tickets = 5, amount = 1, characterProgressIDs = new List<Progress>(), worldProgressIDs = new List<Progress>() },
                        // A helmet to wear, once combat reaches its level.
                        new ShopItemInfo { item = ItemDatabase.GetItemData(5000), price = 50, amount = 1, characterProgressIDs = new List<Progress>(), worldProgressIDs = new List<Progress>() }
                    };
                    _generalStore.randomShopItems = new List<RandomShopTable>
                    {
                        new RandomShopTable
                        {
                            randomShopItemAmount = 2,
                            shopItems = new List<ShopLoot>
                            {
                                new ShopLoot { item = ItemDatabase.GetItemData(2001), price = 5 },
                                new ShopLoot { item = ItemDatabase.GetItemData(3001), price = 20 },
                                new ShopLoot { item = ItemDatabase.GetItemData(11000), price = 30 },
                                new ShopLoot { item = ItemDatabase.GetItemData(15005), price = 0, tickets = 4 }
                            }
                        }
                    };
                }
                return _generalStore;
            }
        }

        /// <summary>
        /// One shop row: the item's image, name, price and amount, and its buy button.
        /// </summary>
        public static BuyableItem BuyableItemPrefab(ItemImage itemImagePrefab)
        {
            GameObject root = Engine.Prefab("BuyableItem");
            root.AddComponent<RectTransform>();
            BuyableItem row = root.AddComponent<BuyableItem>();
            row.itemImage = Object.Instantiate(itemImagePrefab, root.transform);
            row.itemImage.name = "ItemImage";
            row.itemNameTMP = SceneFields.Text("Name", root.transform);
            row.priceTMP = SceneFields.Text("Price", root.transform);
            row.amountTMP = SceneFields.Text("Amount", root.transform);
            row.buyButton = SceneFields.Button("Buy", root.transform);
            return row;
        }

        /// <summary>
        /// The SaleManager of the world, rolling stock for the given merchant tables (no sale
        /// tables).
        /// </summary>
        public static SaleManager AddSaleManager(params MerchantTable[] merchantTables)
        {
            SaleManager saleManager = new GameObject("SaleManager").AddComponent<SaleManager>();
            saleManager.merchantTables = new List<MerchantTable>(merchantTables);
            saleManager.saleTables = new Dictionary<SaleType, MerchantTable>();
            return saleManager;
        }

        /// <summary>
        /// A shop panel for the table under the canvas, closed: opening it (SetActive(true)) lists
        /// the table's items.
        /// </summary>
        public static Shop AddShop(MerchantTable table, Transform canvas)
        {
            GameObject ui = SceneFields.Child("ShopUI", canvas);
            Shop shop = ui.AddComponent<Shop>();
            GameObject panel = SceneFields.Child("ShopPanel", ui.transform);
            SceneFields.Set(shop, "merchantTable", table);
            SceneFields.Set(shop, "_shopPanel", panel.transform);
            SceneFields.Set(shop, "_buyableItemPrefab", BuyableItemPrefab(SceneFields.ItemImagePrefab()));

            ShopMoneyUI money = SceneFields.Child("Money", ui.transform).AddComponent<ShopMoneyUI>();
            money.coinsTMP = SceneFields.Text("Coins", money.transform);
            money.ticketsTMP = SceneFields.Text("Tickets", money.transform);
            money.orbsTMP = SceneFields.Text("Orbs", money.transform);
            ui.SetActive(false);
            return shop;
        }

        /// <summary>
        /// Emmett at the general store: a shopkeeper whose greeting offers "What are you selling?",
        /// which opens the store panel he holds.
        /// </summary>
        public static NPCAI AddGeneralStore(Vector2 position)
        {
            GameObject root = new GameObject("Emmett");
            root.transform.position = position;
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            new GameObject("Graphics", typeof(SpriteRenderer)).transform.SetParent(root.transform, false);
            NPCAI emmett = root.AddComponent<NPCAI>();
            SceneFields.Set(emmett, "_npcName", "Emmett");
            SceneFields.Set(emmett, "_bust", SceneFields.BlankSprite());
            SceneFields.Set(emmett, "_shopKeeper", true);
            SceneFields.Set(emmett, "_dialogueCycles", new List<DialogueCycle>());
            SceneFields.Set(emmett, "_quests", new List<QuestAsset>());
            SceneFields.Set(emmett, "_oneLiners", new List<DialogueSelection>
            {
                new DialogueSelection
                {
                    characterProgressTokens = new List<Progress>(),
                    worldProgressTokens = new List<Progress>(),
                    text = new List<TextAsset> { QuestContent.Text("EmmettOneLiner", "Dialogue::Welcome to the General Store!\nEnd\n") }
                }
            });
            SceneFields.Set(emmett, "ui", AddShop(GeneralStore, root.transform).gameObject);
            return emmett;
        }
    }
}
