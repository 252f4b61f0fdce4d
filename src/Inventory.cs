using System.Collections.Generic;
using UnityEngine;
using ZeroFormatter;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// A set of item slots. Items holds one entry per slot number, and the Slot components that
    /// name this inventory show them: every non-empty entry has one ItemIcon in its slot. Icons
    /// change entries directly while the player drags them; the methods here change entries and
    /// then bring the icons back in line through UpdateInventory.
    /// </summary>
    public class Inventory : MonoBehaviour
    {
        private const int CoinsID = 60000;
        private const int OrbsID = 60001;
        private const int TicketsID = 60002;

        /// <summary>
        /// The icon carried on the cursor, shared by every inventory; null when nothing is carried.
        /// </summary>
        public static ItemIcon CurrentItemIcon { get; set; }

        public UnityAction OnInventoryUpdated;
        public UnityAction<ItemIcon> onItemIconInitialized;

        private List<SlotItemData> _items;
        private bool _giftingMode;
        private UnityAction<Item> _onGift;

        /// <summary>
        /// One entry per slot number, built on first use from the Slot children (active or not)
        /// whose inventory is this one.
        /// </summary>
        public IList<SlotItemData> Items
        {
            get
            {
                if (_items == null)
                {
                    BuildItems();
                }
                return _items;
            }
        }

        /// <summary>
        /// The action bar slot the player last selected with SetActionBarSlot.
        /// </summary>
        public int ActionBarSlot { get; private set; }

        private void BuildItems()
        {
            _items = new List<SlotItemData>();
            List<Slot> slots = new List<Slot>();
            foreach (Slot slot in GetComponentsInChildren<Slot>(true))
            {
                if (slot.inventory == this)
                {
                    slots.Add(slot);
                }
            }
            int count = 0;
            foreach (Slot slot in slots)
            {
                count = Mathf.Max(count, slot.slotNumber + 1);
            }
            for (int i = 0; i < count; i++)
            {
                _items.Add(new SlotItemData(new NormalItem(0), 0, i, null));
            }
            foreach (Slot slot in slots)
            {
                _items[slot.slotNumber].slot = slot;
            }
            // Icons made here or by ItemIcon (split stacks) report in, so gifting can see clicks.
            onItemIconInitialized += HookIcon;
        }

        private static bool IsEmpty(SlotItemData entry)
        {
            return entry.item == null || entry.item.ID() == 0 || entry.amount <= 0;
        }

        private static int StackSize(int id)
        {
            ItemData data = ItemDatabase.GetItemData(id);
            return data ? data.stackSize : 0;
        }

        /// <summary>
        /// Equipment slots only take items placed there on purpose, never bulk adds; a number
        /// between slots (no Slot has it) takes nothing.
        /// </summary>
        private static bool TakesBulkAdds(Slot slot, Item item)
        {
            return slot && !slot.requireArmorType && slot.ValidateItem(item.ID());
        }

        private static bool IsPlain(Slot slot)
        {
            return slot && !slot.requireArmorType && !slot.onlyAcceptSingleItem && !slot.onlyAcceptSpecificItem;
        }

        /// <summary>
        /// How many of item the entry can still take: the room left in its stack (or a whole stack
        /// when empty), limited by what its slot allows.
        /// </summary>
        private static int RoomFor(SlotItemData entry, Item item)
        {
            if (!TakesBulkAdds(entry.slot, item))
            {
                return 0;
            }
            int current = IsEmpty(entry) ? 0 : entry.amount;
            if (current > 0 && !entry.item.Equals(item))
            {
                return 0;
            }
            int room = Mathf.Max(0, StackSize(item.ID()) - current);
            if (entry.slot)
            {
                room = entry.slot.GetAddAmount(current, room);
            }
            return Mathf.Max(0, room);
        }

        /// <summary>
        /// Puts up to amount of item into the entry; returns how many went in.
        /// </summary>
        private static int PutInto(SlotItemData entry, Item item, int amount)
        {
            int put = Mathf.Min(amount, RoomFor(entry, item));
            if (put <= 0)
            {
                return 0;
            }
            if (IsEmpty(entry))
            {
                entry.item = item;
                entry.amount = put;
            }
            else
            {
                entry.amount += put;
            }
            return put;
        }

        /// <summary>
        /// How many of amount the slots could take: first the matching stacks, then empty slots.
        /// </summary>
        private int Capacity(Item item, int amount)
        {
            int room = 0;
            foreach (SlotItemData entry in Items)
            {
                room += RoomFor(entry, item);
                if (room >= amount)
                {
                    return amount;
                }
            }
            return room;
        }

        /// <summary>
        /// Makes each slot's icon match its entry (made, refreshed or removed) and raises
        /// OnInventoryUpdated.
        /// </summary>
        public void UpdateInventory()
        {
            foreach (SlotItemData entry in Items)
            {
                if (!entry.slot)
                {
                    continue;
                }
                if (IsEmpty(entry) && entry.item != null && entry.item.ID() != 0)
                {
                    entry.RemoveItem();
                }
                List<ItemIcon> icons = IconsIn(entry.slot);
                int keep = IsEmpty(entry) ? 0 : 1;
                for (int i = keep; i < icons.Count; i++)
                {
                    RemoveIcon(icons[i]);
                }
                if (keep == 0)
                {
                    continue;
                }
                ItemIcon icon = icons.Count > 0 ? icons[0] : Instantiate(Prefabs.Instance.ItemIcon, entry.slot.transform);
                icon.Initialize(entry);
            }
            OnInventoryUpdated?.Invoke();
        }

        private static List<ItemIcon> IconsIn(Slot slot)
        {
            List<ItemIcon> icons = new List<ItemIcon>();
            foreach (Transform child in slot.transform)
            {
                ItemIcon icon = child.GetComponent<ItemIcon>();
                if (icon && icon != CurrentItemIcon)
                {
                    icons.Add(icon);
                }
            }
            return icons;
        }

        /// <summary>
        /// Detached first so a later look at the slot in this frame no longer sees it.
        /// </summary>
        private static void RemoveIcon(ItemIcon icon)
        {
            icon.transform.SetParent(null);
            Destroy(icon.gameObject);
        }

        private ItemIcon IconAt(int index)
        {
            SlotItemData entry = Items[index];
            if (!entry.slot || IsEmpty(entry))
            {
                return null;
            }
            List<ItemIcon> icons = IconsIn(entry.slot);
            return icons.Count > 0 ? icons[0] : null;
        }

        /// <summary>
        /// Replaces every entry with the saved slots; keys past the last slot are ignored.
        /// </summary>
        public void LoadInventory(Dictionary<short, InventoryItemData> items)
        {
            foreach (SlotItemData entry in Items)
            {
                entry.RemoveItem();
            }
            if (items != null)
            {
                foreach (KeyValuePair<short, InventoryItemData> saved in items)
                {
                    if (saved.Key < 0 || saved.Key >= Items.Count || saved.Value == null || saved.Value.Item == null || saved.Value.Amount <= 0)
                    {
                        continue;
                    }
                    Items[saved.Key].item = saved.Value.Item;
                    Items[saved.Key].amount = saved.Value.Amount;
                }
            }
            UpdateInventory();
        }

        public void ClearInventory()
        {
            foreach (SlotItemData entry in Items)
            {
                entry.RemoveItem();
            }
            UpdateInventory();
        }

        public bool Empty()
        {
            foreach (SlotItemData entry in Items)
            {
                if (!IsEmpty(entry))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A slot is full when it holds something and can take no more of it.
        /// </summary>
        public bool IsSlotFull(int slot)
        {
            SlotItemData entry = Items[slot];
            if (IsEmpty(entry))
            {
                return false;
            }
            int room = Mathf.Max(0, StackSize(entry.item.ID()) - entry.amount);
            if (entry.slot)
            {
                room = entry.slot.GetAddAmount(entry.amount, room);
            }
            return room <= 0;
        }

        public bool HasEnough(int id, int amount = 1)
        {
            int total = 0;
            foreach (SlotItemData entry in Items)
            {
                if (!IsEmpty(entry) && entry.item.ID() == id)
                {
                    total += entry.amount;
                }
            }
            return total >= amount;
        }

        public void AddItem(Item item, int amount = 1, bool notify = false)
        {
            AddItem(item, amount, -1, notify);
        }

        public void AddItem(int id, int amount = 1, bool notify = false)
        {
            AddItem(id, amount, -1, notify);
        }

        /// <summary>
        /// slot is tried first (if it can take the item), then the rest as usual.
        /// </summary>
        public void AddItem(int id, int amount, int slot, bool notify)
        {
            if (amount <= 0 || AddCurrency(id, amount, notify))
            {
                return;
            }
            ItemData data = ItemDatabase.GetItemData(id);
            if (!data)
            {
                return;
            }
            if (data.stackSize <= 1)
            {
                // Items that do not stack are each made anew, so no two slots share one item.
                for (int i = 0; i < amount; i++)
                {
                    AddItem(data.GenerateItem(), 1, slot, notify);
                }
                return;
            }
            AddItem(data.GenerateItem(), amount, slot, notify);
        }

        /// <summary>
        /// Coins, orbs and tickets go to the player's purse instead of a slot; false for any other
        /// id.
        /// </summary>
        private static bool AddCurrency(int id, int amount, bool notify)
        {
            switch (id)
            {
                case CoinsID:
                    Player.Instance.AddMoney(amount);
                    break;
                case OrbsID:
                    Player.Instance.AddOrbs(amount);
                    break;
                case TicketsID:
                    Player.Instance.AddTickets(amount);
                    break;
                default:
                    return false;
            }
            Notify(id, amount, notify);
            return true;
        }

        private static void Notify(int id, int amount, bool notify)
        {
            ItemData data = ItemDatabase.GetItemData(id);
            if (notify && data)
            {
                NotificationStack.Instance.SendNotification(data.name, id, amount);
            }
        }

        /// <summary>
        /// Coins, orbs and tickets go to the player's purse. Anything else fills the preferred
        /// slot, then matching stacks up to the stack size, then empty slots in order; what does not
        /// fit is not added. With notify, a notification line shows the item and amount.
        /// </summary>
        private void AddItem(Item item, int amount, int slot, bool notify)
        {
            if (item == null || amount <= 0)
            {
                return;
            }
            int id = item.ID();
            if (AddCurrency(id, amount, notify))
            {
                return;
            }
            if (!ItemDatabase.ValidID(id))
            {
                return;
            }
            Notify(id, amount, notify);
            int left = amount;
            if (slot >= 0 && slot < Items.Count)
            {
                left -= PutInto(Items[slot], item, left);
            }
            foreach (SlotItemData entry in Items)
            {
                if (left <= 0)
                {
                    break;
                }
                if (!IsEmpty(entry))
                {
                    left -= PutInto(entry, item, left);
                }
            }
            foreach (SlotItemData entry in Items)
            {
                if (left <= 0)
                {
                    break;
                }
                if (IsEmpty(entry))
                {
                    left -= PutInto(entry, item, left);
                    if (entry.item == item)
                    {
                        // The next slot gets its own copy of the item.
                        item = ZeroFormatterSerializer.Deserialize<Item>(ZeroFormatterSerializer.Serialize(item));
                    }
                }
            }
            UpdateInventory();
        }

        /// <summary>
        /// Takes amount of the item with this id, from slot first and then from the other slots in
        /// order, and returns each part taken with the item it came from.
        /// </summary>
        public List<ItemAmount> RemoveItem(int id, int amount, int slot = 0)
        {
            List<ItemAmount> removed = new List<ItemAmount>();
            int left = amount;
            if (slot >= 0 && slot < Items.Count)
            {
                left -= TakeFrom(Items[slot], id, left, removed);
            }
            for (int i = 0; i < Items.Count && left > 0; i++)
            {
                left -= TakeFrom(Items[i], id, left, removed);
            }
            UpdateInventory();
            return removed;
        }

        private static int TakeFrom(SlotItemData entry, int id, int amount, List<ItemAmount> removed)
        {
            if (amount <= 0 || IsEmpty(entry) || entry.item.ID() != id)
            {
                return 0;
            }
            int taken = Mathf.Min(amount, entry.amount);
            removed.Add(new ItemAmount { item = entry.item, amount = taken });
            entry.amount -= taken;
            if (entry.amount <= 0)
            {
                entry.RemoveItem();
            }
            return taken;
        }

        /// <summary>
        /// Takes amount from one slot; without an amount the whole stack goes.
        /// </summary>
        public void RemoveItemAt(int slot, int amount = int.MaxValue)
        {
            if (slot < 0 || slot >= Items.Count)
            {
                return;
            }
            SlotItemData entry = Items[slot];
            if (!IsEmpty(entry))
            {
                entry.amount -= Mathf.Min(amount, entry.amount);
                if (entry.amount <= 0)
                {
                    entry.RemoveItem();
                }
            }
            UpdateInventory();
        }

        /// <summary>
        /// addAmount is how many of amount would fit; true when at least one would.
        /// </summary>
        public bool CanAcceptItem(Item item, int amount, out int addAmount)
        {
            addAmount = Capacity(item, amount);
            return addAmount > 0;
        }

        public bool CanAcceptFullItemStack(Item item, int amount)
        {
            return Capacity(item, amount) >= amount;
        }

        /// <summary>
        /// Puts the whole stack into the first empty slot from index from up to (not including)
        /// to that takes it; false when there is none.
        /// </summary>
        public bool AddItemToFirstOpenSlotIfPossible(Item item, int amount, int from, int to)
        {
            for (int i = Mathf.Max(0, from); i < Mathf.Min(to, Items.Count); i++)
            {
                SlotItemData entry = Items[i];
                if (IsEmpty(entry) && RoomFor(entry, item) >= amount)
                {
                    entry.item = item;
                    entry.amount = amount;
                    UpdateInventory();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The first empty slot without restrictions, or -1.
        /// </summary>
        public int GetFirstEmptySlot()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (IsEmpty(Items[i]) && IsPlain(Items[i].slot))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Swaps the contents of two slots. leftIcon and rightIcon are the icons that show slots a
        /// and b afterwards (null for an empty slot).
        /// </summary>
        public void SwapItems(int a, int b, out ItemIcon leftIcon, out ItemIcon rightIcon)
        {
            leftIcon = null;
            rightIcon = null;
            if (a < 0 || b < 0 || a >= Items.Count || b >= Items.Count || a == b)
            {
                return;
            }
            SlotItemData left = Items[a];
            SlotItemData right = Items[b];
            Item item = left.item;
            int amount = left.amount;
            left.item = right.item;
            left.amount = right.amount;
            right.item = item;
            right.amount = amount;
            UpdateInventory();
            leftIcon = IconAt(a);
            rightIcon = IconAt(b);
        }

        public void SetActionBarSlot(int slot)
        {
            ActionBarSlot = slot;
            OnInventoryUpdated?.Invoke();
        }

        /// <summary>
        /// While gifting, clicking an item in this inventory gives one of it to onGift and closes
        /// the inventory; closing it without choosing hands onGift an empty item instead.
        /// </summary>
        public void SetGiftingMode(bool giftingMode, UnityAction<Item> onGift = null)
        {
            _giftingMode = giftingMode;
            _onGift = giftingMode ? onGift : null;
            UIHandler.OnInventoryClosed -= OnInventoryClosedWhileGifting;
            if (giftingMode)
            {
                UIHandler.OnInventoryClosed += OnInventoryClosedWhileGifting;
                foreach (SlotItemData entry in Items)
                {
                    if (entry.slot)
                    {
                        foreach (ItemIcon icon in IconsIn(entry.slot))
                        {
                            HookIcon(icon);
                        }
                    }
                }
            }
        }

        private void HookIcon(ItemIcon icon)
        {
            icon.onPointerDown -= OnIconPointerDown;
            icon.onPointerDown += OnIconPointerDown;
        }

        /// <summary>
        /// Runs after the icon's own click handling, so the clicked stack (or the one item split
        /// off it) is now on the cursor.
        /// </summary>
        private void OnIconPointerDown(PointerEventData eventData, Slot slot, int slotIndex)
        {
            ItemIcon carried = CurrentItemIcon;
            if (!_giftingMode || !carried)
            {
                return;
            }
            Item gift = carried.item;
            int rest = carried.amount - 1;
            UnityAction<Item> onGift = _onGift;
            SetGiftingMode(false);

            carried.OnPointerExit(null);
            CurrentItemIcon = null;
            Destroy(carried.gameObject);
            if (rest > 0)
            {
                AddItem(gift, rest);
            }
            UIHandler.Instance.CloseInventory();
            onGift?.Invoke(gift);
        }

        private void OnInventoryClosedWhileGifting()
        {
            UnityAction<Item> onGift = _onGift;
            SetGiftingMode(false);
            onGift?.Invoke(new NormalItem(0));
        }

        public void SavePlayerInventory()
        {
            GameSave.Instance.SavePlayerInventory(Items);
        }
    }
}
