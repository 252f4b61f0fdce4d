/*
 * Drives one inventory stack in the UI: it shows the item's sprite, amount and rarity background,
 * owns the shared Tooltip while hovered, and handles clicks that pick up, drop, split, merge,
 * swap, move, consume or equip the stack. The stack carried on the cursor is
 * Inventory.CurrentItemIcon; a carried icon has no slot and a slotIndex of -1, is parented to
 * UIHandler, lets raycasts pass through so the icon under it gets the clicks, and draws on higher
 * canvas orders. Changes go back through UpdateAmount and RemoveItemIcon into
 * slot.inventory.Items, so the icon and that entry must agree on slotIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityEngine.Events;

namespace Wish
{
    public class ItemIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [HeaderAttribute("UI References")]
        [SerializeField] private Image _image = null;
        [SerializeField] private Image _rarityBackground = null;
        [SerializeField] private TextMeshProUGUI _amountTMP = null;
        [SerializeField] private Transform _extra = null;

        /// <summary>
        /// Separate canvases let DropIcon and PickupIcon set each layer's sorting order: 4 to 7
        /// while in a slot, 14 to 17 while carried.
        /// </summary>
        [SerializeField] Canvas rarityBackgroundCanvas;
        [SerializeField] Canvas itemImageCanvas;
        [SerializeField] Canvas amountCanvas;
        [SerializeField] Canvas extraCanvas;

        public Item item;
        /// <summary>
        /// slot is null and slotIndex is -1 while the icon is carried; when slot is set, slotIndex
        /// indexes slot.inventory.Items.
        /// </summary>
        public Slot slot;
        public int slotIndex;
        public int amount;
        /// <summary>
        /// When ExternalInventory is set, shift-click moves stacks between it and PrimaryInventory,
        /// and direct right-click consumption is turned off. Both are shared by every icon.
        /// </summary>
        public static Inventory ExternalInventory { get; set; }
        public static Inventory PrimaryInventory { get; set; }


        private bool _pointerHovering;
        private Tween expandTween;
        public bool Dragging { get; private set; }
        /// <summary>
        /// Locked blocks pickup, dragging and shift-moves, but not consuming, equipping or
        /// receiving merged items.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// With this on, shift-click moves a stack from slots below MoveToAndFromIndex to the first
        /// open slot from that index upward, and back the other way; it also enables quick armor
        /// equip.
        /// </summary>
        public bool MoveToAndFromActionBar { get; set; } = true;
        public int MoveToAndFromIndex { get; set; } = 10;

        /// <summary>
        /// Raised at the end of OnPointerDown, so any branch that returns early skips it.
        /// </summary>
        public UnityAction<PointerEventData, Slot, int> onPointerDown;

        /// <summary>
        /// Hold-right-click repeat: each repeat sets addItemTimer to 0.075 × addMultiplier and
        /// shrinks the multiplier by twice the frame time, to no less than 0.05. Starting at 1 the
        /// first gap is 0.075 s; at the floor it is 0.00375 s, effectively one unit per frame. A
        /// click resets them to 0.5 s and 1 so the first repeat waits.
        /// </summary>
        private float addItemTimer;
        private float addMultiplier = 1;

        /// <summary>
        /// Only the icon stored here repositions the tooltip and expands in LateUpdate, so one icon
        /// at a time owns the Tooltip.
        /// </summary>
        private static ItemIcon _currentHoveredIcon = null;

        void LateUpdate()
        {
            if(_pointerHovering && _currentHoveredIcon == this)
            {
                Expand();
                
                // The offset puts the tooltip right of and above the cursor, raised further by 1.5
                // × the tooltip Size.
                Tooltip.Instance.transform.position = Input.mousePosition + new Vector3(20, 12 + Tooltip.Instance.Size*1.5f, 0);
            }

            if(_pointerHovering)
            {
                if(Inventory.CurrentItemIcon && Inventory.CurrentItemIcon != this)
                {
                    // While the right button is held over a different icon holding the same item
                    // as the carried one, one unit moves from this stack onto the carried stack
                    // each time the timer runs out.
                    if(Input.GetMouseButton(1) && addItemTimer <= 0 && Inventory.CurrentItemIcon.item.Equals(item))
                    {
                        Inventory.CurrentItemIcon.AddToIcon(1, this);
                        addItemTimer = 0.075f * addMultiplier;
                        addMultiplier = Mathf.Clamp(addMultiplier-Time.deltaTime*2,0.05f,1);
                    }
                }
            }

            if(Dragging)
            {
                // A carried icon follows the mouse and keeps claiming hover, so its tooltip keeps
                // following even though raycasts pass through it.
                transform.position = Input.mousePosition;
                _currentHoveredIcon = this;
                _pointerHovering = true;
            }

            // The timer counts down every frame, even when not hovered, so it has already run out
            // when a fresh hold begins unless a click just set it.
            addItemTimer -= Time.deltaTime;
        }

        private void OnDisable()
        {
            // Releases the tooltip only if this icon owns it, so disabling another icon leaves it
            // alone.
            if(_currentHoveredIcon == this)
            {
                _pointerHovering = false;
                Tooltip.Instance.gameObject.SetActive(false);
                _currentHoveredIcon = null;
            }

        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _pointerHovering = true;
            SetupTooltip();
        }

        /// <summary>
        /// Shows and fills the tooltip for this stack and makes this icon its owner. Without
        /// overrideCurrentIcon it does nothing when this already owns the tooltip or any stack is
        /// carried, so plain hover never takes it from the carried icon; callers that have just
        /// changed an amount pass true to refresh the text.
        /// </summary>
        public void SetupTooltip(bool overrideCurrentIcon = false)
        {
            //Provide Safety Checks
            if (!overrideCurrentIcon)
            {
                if ((_currentHoveredIcon != null && _currentHoveredIcon == this) || Inventory.CurrentItemIcon != null)
                {
                    return;
                }
            }

            // An item whose ID is not in the database gets no tooltip, and this icon does not
            // become the owner.
            if(!ItemDatabase.ValidID(item.ID()))
            {
                return;
            }

            //Setup Displayer
            Tooltip.Instance.gameObject.SetActive(true);
            item.GetToolTip(Tooltip.Instance,amount, false);
            Tooltip.Instance.transform.position = Input.mousePosition + new Vector3(20, 12 + Tooltip.Instance.Size*1.5f, 0);

            //Update Hovering
            _currentHoveredIcon = this;
        }

        /// <summary>
        /// Reads the buttons from Input rather than eventData, and checks the right button first.
        /// Right-click tries, in order: consume, use from the action bar, quick armor equip, then
        /// the unlocked drag, merge, swap, shift-move and split actions. Left-click merges into or
        /// swaps with the carried stack, or shift-moves, drops or picks up this one.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            //Right Click Functionality
            if (Input.GetMouseButtonDown(1))
            {
                UseItem useItem = ItemDatabase.GetItemData<ItemData>(item).useItem;
                // Direct consume needs no external inventory to be set. The action-bar path that
                // follows needs slotIndex from 0 to 10, the player able to use items and the
                // inventory closed; it selects that action bar slot before triggering the use.
                if (useItem && useItem.HasConsume && ExternalInventory == null)
                {
                    //Consume Item Functionality
                    useItem.Consume(slotIndex);
                    return;
                }
                else if (useItem && useItem.HasConsumeInActionBar && Player.Instance.CanUseUseItem && slotIndex >= 0 && slotIndex <= 10 && !UIHandler.InventoryOpen)
                {
                    //Consume Item In Action Bar Functionality
                    Player.Instance.Inventory.SetActionBarSlot(slotIndex);
                    Player.Instance.UseItem.UseDown1();
                    return;
                }
                else if (item is ArmorItem && MoveToAndFromActionBar)
                {
                    //Quick Equip Armor Functionality
                    EquipItem();
                    return;
                }
                else if (!Locked)
                {
                    //Dragging Functionality
                    if (Dragging)
                    {
                        // Right-clicking the carried icon ends the drag through DropIcon, which
                        // also clears it as the carried stack.
                        DropIcon();
                    }
                    //Placing With Item On Mouse
                    else if (Inventory.CurrentItemIcon)
                    {
                        //Combine into one icon
                        if (Inventory.CurrentItemIcon.item.Equals(item))
                        {
                            // Same item: one unit moves from this stack onto the carried one, and
                            // the 0.5 s timer delays the hold-to-repeat in LateUpdate.
                            Inventory.CurrentItemIcon.AddToIcon(1, this);
                            addItemTimer = 0.5f;
                            addMultiplier = 1;
                        }
                        else
                        {
                            // Different item: the carried stack takes this slot and this stack
                            // goes onto the cursor.
                            SwapItemIcons(Inventory.CurrentItemIcon, this);
                        }
                    }
                    else
                    {
                        //Move to and from storage
                        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                        {
                            // Shift with nothing carried moves the whole stack instead of picking
                            // it up.
                            MoveBetweenActionBar();
                            return;
                        }

                        //Logic for Properly Equipping Armor
                        else if (item is ArmorItem && MoveToAndFromActionBar)
                        {
                            EquipItem();
                            return;
                        }
                        //Pickup Icon When Right Mouse Has No Icon
                        else
                        {
                            // With nothing carried, one unit splits off onto the cursor as a new
                            // icon.
                            PickupCopyOfIcon();
                        }

                    }
                }

            }
            else if (Input.GetMouseButtonDown(0))
            {
                //Place Icon In Slot
                if (Inventory.CurrentItemIcon)
                {
                    //If It's Not The Current Icon
                    if (Inventory.CurrentItemIcon != this)
                    {
                        //If It's The Same Item ID, Then Add Icon Amounts, Otherwise Swap The Icons
                        if (Inventory.CurrentItemIcon.item.Equals(item))
                        {
                            // Left-click merges as much of the carried stack as fits. Clicking the
                            // carried icon itself does nothing, and either way the return skips
                            // onPointerDown.
                            AddToIcon(Inventory.CurrentItemIcon.amount, Inventory.CurrentItemIcon);
                        }
                        else
                        {
                            SwapItemIcons(Inventory.CurrentItemIcon, this);
                        }
                    }
                    return;
                }
                //Pickup Icon When Left Mouse Is Empty
                else
                {
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    {
                        MoveBetweenActionBar();
                    }
                    else if (!Locked)
                    {
                        if (Dragging)
                        {
                            DropIcon();
                        }
                        else
                        {
                            // Picks up the whole stack and clears its inventory entry.
                            PickupIcon(true);
                        }
                    }
                }
            }

            //Fire Event if Not Null
            onPointerDown?.Invoke(eventData, slot, slotIndex);
            
        }

        /// <summary>
        /// Quality visual armor targets the armor slot for its type; other armor targets the vanity
        /// slot. If the stack already sits in that slot, it swaps with the first empty slot, taking
        /// it off. Otherwise it swaps into the slot only with requiredLevel 0 or a Combat level of
        /// at least requiredLevel; with requiredLevel 5 and Combat level 3, only taking it off is
        /// allowed.
        /// </summary>
        void EquipItem()
        {
            ArmorData _armorData = ItemDatabase.GetItemData<ArmorData>(item);
            ArmorType type = _armorData.armorType;

            int index = _armorData.hasQuality && _armorData.IsVisualArmor() ? PlayerInventory.GetIndexByArmorType(type) : PlayerInventory.GetVanityIndexByArmorType(type);

            //Logic for Properly Equipping Armor
            if (index == slotIndex || _armorData.requiredLevel == 0 || GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].level >= _armorData.requiredLevel)
            {
                ItemIcon leftIcon, rightIcon;
                Player.Instance.Inventory.SwapItems(index, index == slotIndex ? Player.Instance.Inventory.GetFirstEmptySlot() : slotIndex, out leftIcon, out rightIcon);
                if(leftIcon && rightIcon)
                {
                    // When SwapItems yields both icons, rightIcon is forced to take over and
                    // refresh the tooltip.
                    rightIcon.SetupTooltip(true);
                }
            }
        }

        /// <summary>
        /// When both shared inventories are set, it moves the stack between them. Otherwise, with
        /// MoveToAndFromActionBar on, it moves the stack within the slot's own inventory across
        /// MoveToAndFromIndex. Locked, carried and slotless icons are ignored.
        /// </summary>
        void MoveBetweenActionBar()
        {
            //Canned Inventory
            if (!Locked && !Dragging && slot && slot.inventory && ExternalInventory && PrimaryInventory)
            {
                //Move To Primary Inventory If In External Inventory
                if (slot.inventory == ExternalInventory)
                {
                    int addAmount;
                    // CanAcceptItem reports how many fit, and only that many leave this slot, so a
                    // partial move leaves the rest: 30 held with room for 12 moves 12 and leaves
                    // 18.
                    if (PrimaryInventory.CanAcceptItem(item, amount, out addAmount))
                    {
                        PrimaryInventory.AddItem(item, addAmount);
                        slot.inventory.RemoveItemAt(slotIndex, addAmount);
                    }
                }
                //Move To External Inventory
                else
                {
                    int addAmount;
                    if (ExternalInventory.CanAcceptItem(item, amount, out addAmount))
                    {
                        ExternalInventory.AddItem(item, addAmount);
                        slot.inventory.RemoveItemAt(slotIndex, addAmount);
                    }
                }
            }
            //Player Inventory
            else if (MoveToAndFromActionBar && !Locked && !Dragging && slot && slot.inventory)
            {
                //Place To Hot Key Bar
                if (slotIndex < MoveToAndFromIndex)
                {
                    // Moves the whole stack into the range from MoveToAndFromIndex to 10000,
                    // clearing this slot only when the add reports success.
                    if (slot.inventory.AddItemToFirstOpenSlotIfPossible(item, amount, MoveToAndFromIndex, 10000))
                    {
                        slot.inventory.RemoveItemAt(slotIndex);
                    }
                }
                //Place To Nonhotkey Bar
                else if (slotIndex >= MoveToAndFromIndex)
                {
                    // The reverse move, into slots from 0 up to MoveToAndFromIndex.
                    if (slot.inventory.AddItemToFirstOpenSlotIfPossible(item, amount, 0, MoveToAndFromIndex))
                    {
                        slot.inventory.RemoveItemAt(slotIndex);
                    }
                }
            }
        }

        /// <summary>
        /// While dragging, exit keeps tooltip ownership and the expanded image so they follow the
        /// carried icon.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            _pointerHovering = false;
            if(_currentHoveredIcon == this && !Dragging)
            {
                _pointerHovering = false;
                Tooltip.Instance.gameObject.SetActive(false);
                _currentHoveredIcon = null;
                Contract();
            }
        }


        public void Expand()
        {
            if(expandTween == null)
            {
                // The null check stops LateUpdate from restarting the tween every frame. The sign
                // of the y scale keeps a vertically flipped icon flipped.
                expandTween = _image.transform.DOScale(new Vector3(1.25f, 1.25f * Mathf.Sign(transform.localScale.y), 0), 0.2f).SetEase(Ease.OutCubic);
            }
        }

        public void Contract()
        {
            // Killing and clearing expandTween lets the next hover start a fresh expand.
            expandTween?.Kill();
            expandTween = null;
            _image.transform.DOScale(new Vector3(1, 1 * Mathf.Sign(transform.localScale.y), 0), 0.2f).SetEase(Ease.OutCubic);
        }

        /// <summary>
        /// Ends carrying. If this was the carried stack, it clears that reference and hides the
        /// tooltip. It restores raycasts, snaps into its slot when one is set, and returns the
        /// sorting orders to slot levels. It writes no inventory data; callers do that through
        /// UpdateAmount.
        /// </summary>
        public void DropIcon()
        {
            if(Inventory.CurrentItemIcon == this)
            {
                Inventory.CurrentItemIcon = null;
                Tooltip.Instance.gameObject.SetActive(false);
            }
            Dragging = false;
            GetComponent<CanvasGroup>().blocksRaycasts = true;

            if (slot)
            {
                transform.SetParent(slot.transform);
                transform.localPosition = Vector3.zero;
            }

            _pointerHovering = false;
            _currentHoveredIcon = null;

            rarityBackgroundCanvas.sortingOrder = 4;
            itemImageCanvas.sortingOrder = 5;
            amountCanvas.sortingOrder = 6;
            extraCanvas.sortingOrder = 7;
        }

        /// <summary>
        /// Makes this the carried stack. The slot entry is cleared before slot and slotIndex are
        /// reset, since that order is needed to find it; removeItemFromSlot is false for fresh
        /// copies that have no entry.
        /// </summary>
        public void PickupIcon(bool removeItemFromSlot = true)
        {
            //checks if it's Locked, if yes you don't pickup anything
            if (Locked) return;

            Inventory.CurrentItemIcon = this;
            SetupTooltip(true);
            Dragging = true;
            transform.SetParent(UIHandler.Instance.transform);

            //Removes item from slot
            if (removeItemFromSlot)
            {
                slot?.inventory.Items[slotIndex].RemoveItem();
            }

            slot = null;
            slotIndex = -1;

            GetComponent<CanvasGroup>().blocksRaycasts = false;

            rarityBackgroundCanvas.sortingOrder = 14;
            itemImageCanvas.sortingOrder = 15;
            amountCanvas.sortingOrder = 16;
            extraCanvas.sortingOrder = 17;
        }

        public void PlaceCopyOfIcon(int newAmount, Slot newSlot, int newSlotIndex)
        {
            // Places at most the held amount: holding 3 and asked for 5 places 3, after which this
            // icon is removed.
            newAmount = Mathf.Min(amount, newAmount);

            if (newAmount <= 0)
            {
                return;
            }

            ItemIcon icon = Instantiate(Prefabs.Instance.ItemIcon, UIHandler.Instance.transform);
            icon.Initialize(item, newAmount, newSlot, newSlotIndex);
            // DropIcon parents the copy into newSlot, and UpdateAmount then writes its item and
            // amount into that inventory entry.
            icon.DropIcon();
            icon.UpdateAmount(icon.amount);

            amount -= newAmount;

            //check if the icon should be deleted or not
            UpdateOrDeleteIcon();
        }

        /// <summary>
        /// Splits amountTaken, clamped to 0..amount, onto the cursor. This icon is updated or
        /// removed first; Unity defers Destroy to the end of the frame, so the code after it can
        /// still read item and set fields. The copy has no slot, so PickupIcon is told not to clear
        /// one, and both timers are reset so hold-repeat waits 0.5 s.
        /// </summary>
        public void PickupCopyOfIcon(int amountTaken = 1)
        {
            amountTaken = Mathf.Clamp(amountTaken, 0, amount);

            Contract();

            amount -= amountTaken;

            //check if the icon should be deleted or not
            UpdateOrDeleteIcon();

            ItemIcon icon = Instantiate(Prefabs.Instance.ItemIcon, UIHandler.Instance.transform);
            icon.Initialize(item, amountTaken, null, -1);
            icon.UpdateAmount(icon.amount);
            icon.PickupIcon(false);
            icon.addItemTimer = 0.5f;
            icon.addMultiplier = 1;

            addItemTimer = 0.5f;
            addMultiplier = 1;
        }

        private void UpdateOrDeleteIcon()
        {
            if (amount <= 0)
            {
                RemoveItemIcon();
            }
            else
            {
                UpdateAmount(amount);
                SetupTooltip(true);
            }
        }

        public void AddToIcon(int amountToAdd, ItemIcon givingIcon)
        {
            // Caps the add at the free stack space, then lets the slot lower it further. With
            // stack size 99, 90 held and 20 offered, 9 are added and the giver keeps 11.
            amountToAdd = Mathf.Clamp(amountToAdd,0, ItemDatabase.GetItemData(item).stackSize - amount);

            if(slot)
            {
                amountToAdd = slot.GetAddAmount(amount, amountToAdd);
            }

            if (amountToAdd <= 0)
            {
                return;
            }

            amount += amountToAdd;

            UpdateAmount(amount);


            givingIcon.amount -= amountToAdd;
            givingIcon.Contract();

            SetupTooltip(true);

            // An emptied giver is removed along with its slot entry. A giver that is still carried
            // takes back the tooltip and expansion from this icon.
            if (givingIcon.amount <= 0)
            {
                givingIcon.RemoveItemIcon();
            }
            else
            {
                givingIcon.UpdateAmount(givingIcon.amount);

                if (givingIcon == Inventory.CurrentItemIcon)
                {
                    Contract();
                    givingIcon.Expand();
                    givingIcon.SetupTooltip(true);
                }
            }
        }

        /// <summary>
        /// Puts droppedItem into pickedUpIcon's slot and puts pickedUpIcon on the cursor, unless
        /// that slot refuses. Slot and index are saved first because PickupIcon clears both and the
        /// entry. UpdateAmount then writes the dropped stack into that entry before DropIcon
        /// parents it, and DropIcon leaves the carried reference alone because it now points to
        /// pickedUpIcon.
        /// </summary>
        public static void SwapItemIcons(ItemIcon droppedItem, ItemIcon pickedUpIcon)
        {
            //Provide Safety Checks
            if(pickedUpIcon.slot)
            {
                if(!pickedUpIcon.slot.CanSwapIcons(droppedItem))
                {
                    return;
                }
            }

            //Setup Old Stats
            Slot _localSlotStorage1 = pickedUpIcon.slot;
            int _localSlotNumberStorage1 = pickedUpIcon.slotIndex;

            //Picks Up Current Icon
            pickedUpIcon.PickupIcon();

            //Assigns Dropped Slot To Picked Up Slot
            droppedItem.slot = _localSlotStorage1;
            droppedItem.slotIndex = _localSlotNumberStorage1;
            droppedItem.UpdateAmount(droppedItem.amount);

            //Drops The Dropped Icon
            droppedItem.DropIcon();
            droppedItem.Contract();

            pickedUpIcon.Contract();
            pickedUpIcon.SetupTooltip(true);
        }

        public void RemoveItemIcon()
        {
            // Clears the inventory entry first so the data does not keep a stack whose icon is
            // gone.
            slot?.inventory.Items[slotIndex].RemoveItem();
            Destroy(gameObject);
        }

        public void Initialize(SlotItemData slotItemData)
        {
            Initialize(slotItemData.item, slotItemData.amount, slotItemData.slot, slotItemData.slotNumber);
        }

        /// <summary>
        /// Fields are set before the ID check, so an unknown ID leaves them assigned, the visuals
        /// untouched and no initialized event raised. Old extra children are destroyed before the
        /// item adds its own, an amount of 1 shows no number, and any rarity not listed gets the
        /// common background.
        /// </summary>
        public void Initialize(Item item, int amount, Slot slot, int slotIndex)
        {
            this.item = item;
            this.amount = amount;
            this.slot = slot;
            this.slotIndex = slotIndex;

            //Checks if ID is Valid
            ItemData _itemData = ItemDatabase.GetItemData(item.ID());
            if (!_itemData)
            {
                return;
            }

            _image.sprite = _itemData.icon;
            _image.preserveAspect = true;
            
            //Clear Extra Icon
            foreach (Transform extraImage in _extra)
            {
                Destroy(extraImage.gameObject);
            }

            item.SetupItemIconExtra(_extra);

            //Sets Parent
            if (slot)
            {
                transform.SetParent(slot.transform);
                transform.localPosition = Vector3.zero;
            }

            //Sets Amount
            _amountTMP.text = (amount == 1) ? "" : amount.ToString();

            switch (_itemData.rarity)
            {
                case ItemRarity.Uncommon:
                    _rarityBackground.sprite = Prefabs.Instance.uncommonRarityBackground;
                    break;

                case ItemRarity.Rare: 
                    _rarityBackground.sprite = Prefabs.Instance.rareRarityBackground;
                break;

                case ItemRarity.Epic:
                    _rarityBackground.sprite = Prefabs.Instance.epicRarityBackground;
                    break;

                case ItemRarity.Legendary:
                    _rarityBackground.sprite = Prefabs.Instance.legendaryRarityBackground;
                break;

                default:
                    _rarityBackground.sprite = Prefabs.Instance.commonRarityBackground;
                break;

            }

            if (slot && slot.inventory)
            {
                slot.inventory.onItemIconInitialized?.Invoke(this);
            }
        }

        /// <summary>
        /// Writes both item and amount into the slot's entry, so a stack swapped into the slot
        /// replaces the old item in the data too; slotIndex must be a valid index whenever slot is
        /// set.
        /// </summary>
        public void UpdateAmount(int amount)
        {
            //Setup Item Icon
            this.amount = amount;
            _amountTMP.text = (amount == 1) ? "" : amount.ToString();

            //Setup Inventory Information
            if(slot)
            {
                slot.inventory.Items[slotIndex].item = item;
                slot.inventory.Items[slotIndex].amount = amount;
            }
        }

        IEnumerator DelayToolTipRoutine()
        {
            yield return null;

            _pointerHovering = true;
        }

        void SetRarity()
        {
        }
    }
}
