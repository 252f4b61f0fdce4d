/*
 * Builds a merchant's shop panel from a MerchantTable. On Start, ResetShop destroys every child of
 * the panel and then adds one BuyableItem for each fixed entry that passes its quest and progress
 * gates, and one for each entry in the lists SaleManager holds for this table. Each entry's buy
 * button calls a BuyItem overload. That overload checks each positive cost against the current
 * world's coins, orbs and tickets, returns early if one falls short, and otherwise deducts all
 * three costs and adds the item to the inventory. The price label shows orbs if positive, else
 * tickets if positive, else gold.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Wish
{
	public class Shop : MonoBehaviour
	{
		/// <summary>
		/// Serves as the source of fixed entries (startingItems), as the key into
		/// SaleManager.Instance.merchantItems, and as the source of randomShopItems for
		/// SetRandomItems.
		/// </summary>
		[SerializeField]
		protected MerchantTable merchantTable;
		[SerializeField]
		protected BuyableItem _buyableItemPrefab;
		/// <summary>
		/// Parent of every spawned BuyableItem; ResetShop destroys all of its children, including
		/// anything else placed under it.
		/// </summary>
		[SerializeField]
		protected Transform _shopPanel;

		private void Start()
		{
			ResetShop();
		}

		/// <summary>
		/// Set starting items
		/// </summary>
		private void SetStartingItems()
		{
			// Checks run in a set order: a missing item is logged and skipped, then the quest
			// gate, then character progress, then world progress; an entry is spawned only if all
			// of them pass.
			foreach (ShopItemInfo startingItem in merchantTable.startingItems)
			{
				if (startingItem.item == null)
				{
					Debug.Log("Missing item on " + gameObject.name);
					continue;
				}

				// A null requiredQuest means no quest gate; otherwise the player's quest list is
				// searched by the quest asset's name.
				if (startingItem.requiredQuest != null)
				{
					if (!Player.Instance.QuestList.HasQuest(startingItem.requiredQuest.name))
					{
						continue;
					}
				}	

				// Both progress loops share this flag; an empty list leaves it true, so an entry
				// with no progress IDs passes.
				bool progressMet = true;
				foreach (Progress progress in startingItem.characterProgressIDs)
				{
					if (!GameSave.Instance.GetProgressBoolCharacter(progress.progressID))
					{
						progressMet = false;
						break;
					}
				}

				if (!progressMet)
				{
					continue;
				}

				// The world loop always starts with the flag true, because a false result from the
				// character loop has already caused a continue.
				foreach (Progress progress in startingItem.worldProgressIDs)
				{
					if (!GameSave.Instance.GetProgressBoolWorld(progress.progressID))
					{
						progressMet = false;
						break;
					}
				}

				if (!progressMet)
				{
					continue;
				}

				BuyableItem buyableItem = Instantiate(_buyableItemPrefab, _shopPanel);
				buyableItem.itemImage.Initialize(startingItem.item.GenerateItem());
				buyableItem.itemImage.ShopItem = true;
				buyableItem.itemNameTMP.text = startingItem.item.name;
				// The foreach variable is a fresh variable on each iteration in C#, so each button
				// buys its own entry.
				buyableItem.buyButton.onClick.AddListener(delegate { BuyItem(startingItem); });
				// Only one currency is displayed, but BuyItem still checks and deducts price, orbs
				// and tickets together.
				if (startingItem.orbs > 0)
				{
					// TextMeshPro's sprite tag draws the sprite named orb_icon from the sprite
					// asset after the number.
					buyableItem.priceTMP.text = $"{startingItem.orbs} <sprite=\"orb_icon\" index=0>";

				}
				else if (startingItem.tickets > 0)
				{

					buyableItem.priceTMP.text = $"{startingItem.tickets} <sprite=\"ticket_icon\" index=0>";
				}
				else
				{
					buyableItem.priceTMP.text = $"{startingItem.price} <sprite=\"gold_icon\" index=0>";
				}
			}
		}

		public void GenerateRandomItems()
		{
			// Every list stored for this merchantTable is shown, one list after another.
			foreach (List<ShopLoot> shopItemList in SaleManager.Instance.merchantItems[merchantTable])
			{
				// A null or empty list is skipped, so the lists after it are still shown.
				if (shopItemList == null || shopItemList.Count <= 0)
				{
					continue;
				}

				foreach (ShopLoot startingItem in shopItemList)
				{
					BuyableItem buyableItem = Instantiate(_buyableItemPrefab, _shopPanel);
					buyableItem.itemImage.Initialize(startingItem.item.GenerateItem());
					buyableItem.itemImage.ShopItem = true;
					buyableItem.itemNameTMP.text = startingItem.item.name;
					// Calls the quantity overload with 1, so each click buys one unit whatever
					// ShopLoot.amount holds.
					buyableItem.buyButton.onClick.AddListener(delegate { BuyItem(startingItem, 1); });
					if (startingItem.orbs > 0)
					{
						buyableItem.priceTMP.text = $"{startingItem.orbs} <sprite=\"orb_icon\" index=0>";
					}
					else if (startingItem.tickets > 0)
					{
						buyableItem.priceTMP.text = $"{startingItem.tickets} <sprite=\"ticket_icon\" index=0>";
					}
					else
					{
						buyableItem.priceTMP.text = $"{startingItem.price} <sprite=\"gold_icon\" index=0>";
					}
				}
			}
			
		}

		/// <summary>
		/// Odin's Button attribute shows this method as a button in the inspector. Destroy is
		/// deferred to the end of the frame, so the loop over children is not disturbed, and the
		/// old entries still exist next to the new ones until then.
		/// </summary>
		[Button]
		private void ResetShop()
		{
			foreach (Transform transform in _shopPanel)
			{
				Destroy(transform.gameObject);
			}

			// Fixed entries are added first, so they come before the sale lists in the panel's
			// child order.
			SetStartingItems();
			GenerateRandomItems();
		}

		/// <summary>
		/// For each random table, regenerates its list, picks one entry and spawns it. Its button
		/// uses the single-argument ShopLoot overload, which grants amount.x units.
		/// </summary>
		private void SetRandomItems()
		{
			foreach (RandomShopTable randomShopTable in merchantTable.randomShopItems)
			{
				randomShopTable.GenerateShopItemList();
				ShopLoot randomItem = randomShopTable.RandomItem();
				BuyableItem buyableItem = Instantiate(_buyableItemPrefab, _shopPanel);
				buyableItem.itemImage.Initialize(randomItem.item.GenerateItem());
				buyableItem.itemImage.ShopItem = true;
				buyableItem.itemNameTMP.text = randomItem.item.name;
				buyableItem.buyButton.onClick.AddListener(delegate { BuyItem(randomItem); });
				if (randomItem.orbs > 0)
				{
					buyableItem.priceTMP.text = $"{randomItem.orbs} <sprite=\"orb_icon\" index=0>";
				}
				else if (randomItem.tickets > 0)
				{
					buyableItem.priceTMP.text = $"{randomItem.tickets} <sprite=\"ticket_icon\" index=0>";
				}
				else
				{
					buyableItem.priceTMP.text = $"{randomItem.price} <sprite=\"gold_icon\" index=0>";
				}
			}
		}

		/// <summary>
		/// Every check runs before any deduction, so a purchase either fully succeeds or changes
		/// nothing. A cost of zero skips its check. For example, price 100 with 80 coins returns
		/// before anything is charged.
		/// </summary>
		private void BuyItem(ShopItemInfo itemInfo)
		{
			if (itemInfo.price > 0)
			{
				if (GameSave.Instance.CurrentWorld.coins < itemInfo.price)
				{
					return;
				}
			}
			if (itemInfo.orbs > 0)
			{
				if (GameSave.Instance.CurrentWorld.orbs < itemInfo.orbs)
				{
					return;
				}
			}
			if (itemInfo.tickets > 0)
			{
				if (GameSave.Instance.CurrentWorld.tickets < itemInfo.tickets)
				{
					return;
				}
			}
			Player.Instance.AddMoney(-itemInfo.price);
			Player.Instance.AddOrbs(-itemInfo.orbs);
			Player.Instance.AddTickets(-itemInfo.tickets);
			// Adds amount (default 1) of a single generated item.
			Player.Instance.Inventory.AddItem(itemInfo.item.GenerateItem(), itemInfo.amount, true);
		}

		private void BuyItem(ShopLoot itemInfo)
		{
			if (itemInfo.price > 0)
			{
				if (GameSave.Instance.CurrentWorld.coins < itemInfo.price)
				{
					return;
				}
			}
			if (itemInfo.orbs > 0)
			{
				if (GameSave.Instance.CurrentWorld.orbs < itemInfo.orbs)
				{
					return;
				}
			}
			if (itemInfo.tickets > 0)
			{
				if (GameSave.Instance.CurrentWorld.tickets < itemInfo.tickets)
				{
					return;
				}
			}
			Player.Instance.AddMoney(-itemInfo.price);
			Player.Instance.AddOrbs(-itemInfo.orbs);
			Player.Instance.AddTickets(-itemInfo.tickets);
			// Takes the quantity from the x component of amount.
			Player.Instance.Inventory.AddItem(itemInfo.item.GenerateItem(), itemInfo.amount.x, true);
		}

		/// <summary>
		/// Costs scale with amount. For example, price 50 and amount 3 need at least 150 coins, and
		/// 150 is deducted.
		/// </summary>
		private void BuyItem(ShopLoot itemInfo, int amount)
		{
			if (itemInfo.price > 0)
			{
				if (GameSave.Instance.CurrentWorld.coins < itemInfo.price * amount)
				{
					return;
				}
			}
			if (itemInfo.orbs > 0)
			{
				if (GameSave.Instance.CurrentWorld.orbs < itemInfo.orbs * amount)
				{
					return;
				}
			}
			if (itemInfo.tickets > 0)
			{
				if (GameSave.Instance.CurrentWorld.tickets < itemInfo.tickets * amount)
				{
					return;
				}
			}
			Player.Instance.AddMoney(-itemInfo.price * amount);
			Player.Instance.AddOrbs(-itemInfo.orbs * amount);
			Player.Instance.AddTickets(-itemInfo.tickets * amount);
			// Generates a new item for each unit and adds each one with a quantity of 1.
			for (int i = 0; i < amount; i++)
			{
				Player.Instance.Inventory.AddItem(itemInfo.item.GenerateItem(), 1, true);
			}
		}
	}

	/// <summary>
	/// Inspector data for one fixed entry; Odin places item first and groups the other fields under
	/// an "Info" foldout.
	/// </summary>
	[System.Serializable]
	public class ShopItemInfo
	{
		[PropertyOrder(-11)]
		public ItemData item;
		[FoldoutGroup("Info")]
		public int orbs;
		[FoldoutGroup("Info")]
		public int tickets;
		[FoldoutGroup("Info")]
		public List<Progress> characterProgressIDs;
		[FoldoutGroup("Info")]
		public List<Progress> worldProgressIDs;
		[FoldoutGroup("Info")]
		public QuestAsset requiredQuest;
		/// <summary>
		/// New entries start with a quantity of 1 and a gold price of 100.
		/// </summary>
		[FoldoutGroup("Info")]
		public int amount = 1;
		[FoldoutGroup("Info")]
		public int price=100;
	}
}
