/*
 * Runs a time-based crafting queue on a placed decoration. Craft removes recipe inputs from the
 * player's inventory and appends one ItemCraftInfo per craft to craftingData.items.
 * SetupCraftingQueue then finishes entries whose time has already passed, measured from
 * craftingData.timeStart against the day cycle, and schedules the rest as chained coroutines and
 * DOTween delayed calls that move each entry into completeItems. Interacting while finished items
 * are waiting collects them through OpenRoutine; otherwise it opens the recipe UI, which builds
 * panels for unlocked recipes and refreshes them at most once per frame when the inventory
 * changes. Every change is serialized with ZeroFormatter into meta and broadcast, and received
 * meta resets the visuals and rebuilds the queue.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// A decoration that implements crafting features.
    /// </summary>
    public class CraftingTable : Decoration, IInteractable
    {
        /// <summary>
        /// Divides every recipe's craft time: 2.0 halves it and 0.5 doubles it.
        /// </summary>
        [SerializeField] private float craftSpeedMultiplier = 1.0f;

        // Table can't be used if player doesn't know the owner of this table enough
        [SerializeField]
        protected bool requireRelationship;

        [SerializeField]
        private string interactText = "Craft";

        [SerializeField, Sirenix.OdinInspector.ListDrawerSettings(ShowPaging = false)]
        private List<Recipe> _craftingRecipes = new List<Recipe>();

        [SerializeField]
        private GameObject ui;
        [SerializeField]
        private CraftingPanel _craftingPanelPrefab;

        [SerializeField]
        private CraftingUI craftingUI;

        [SerializeField]
        private CraftingNotificationBubble _notificationBubblePrefab;

        /// <summary>
        /// Holds panels for unlocked recipes only, keyed by recipe; Initialize fills it and Refresh
        /// re-initializes each panel.
        /// </summary>
        private Dictionary<Recipe, CraftingPanel> craftingPanels = new Dictionary<Recipe, CraftingPanel>();
        /// <summary>
        /// Keyed by item ID, so repeated completions of the same item update a single bubble.
        /// </summary>
        private Dictionary<int, CraftingNotificationBubble> _bubbles = new Dictionary<int, CraftingNotificationBubble>();

        /// <summary>
        /// Live timer tweens; each one removes itself on completion, and all of them are killed
        /// whenever the queue is rebuilt, reset or disabled.
        /// </summary>
        private HashSet<Tween> craftTweens = new HashSet<Tween>();

        private Coroutine craftRoutine;

        /// <summary>
        /// Every DelayCraft coroutine started by SetupCraftingQueue, so a rebuild can stop them
        /// all; craftRoutine holds only the latest one.
        /// </summary>
        private List<Coroutine> craftRoutines = new List<Coroutine>();

        protected CraftingTableData craftingData;

        protected bool opening;

        protected Animator animator;

        /// <summary>
        /// Running total of craft time still pending. Craft uses it to decide whether timeStart
        /// must restart, and SetupCraftingQueue uses it as each entry's start offset.
        /// </summary>
        private float queueTime;

        /// <summary>
        /// Set by inventory updates and consumed in LateUpdate, so several updates in one frame
        /// cause a single Refresh.
        /// </summary>
        private bool needsRefresh;

        /*
         * Ability to "breakable" property
         * Decorations are overlayed on tiles, and can be destroyed by tools (Pickaxe) and consumables (bombs) 
         */
        /// <summary>
        /// Damageble trait. Controls if this decoration can be broken.
        /// </summary>
        /// <value></value>
        public override bool Breakable
        {
            get
            {
                // Breakable when there is no data, or when both the queued list and the completed
                // list are empty.
                return craftingData == null || (craftingData.completeItems.Count == 0 && craftingData.items.Count == 0);
            }
        }

        /// <summary>
        /// IInterator Transform reference
        /// </summary>
        /// <value></value>
        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        protected bool Full
        {
            get
            {
                // Goes false while OpenRoutine runs, so an interaction during collection opens the
                // UI instead and the prompt switches back.
                return craftingData != null && craftingData.completeItems.Count > 0 && !opening;
            }
        }

        /*
         * Unity default event function
         * Awake and Start are called once only in this script
         */
        protected override void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
            ui.SetActive(false);

            DisableSliders();

            craftingUI.cancelButton.onClick.AddListener(CancelCrafting);
            craftingUI.closeButton.onClick.AddListener(CloseUI);
        }

        /// <summary>
        /// Unity Event Callback.
        /// Start is called before the first frame update.
        /// </summary>
        private void Start()
        {
            // Setups a listener for when the player is added to the scene. 
            if (Player.Instance)
            {
                Initialize();
            }
            else
            {
                // If the player does not exist yet, panels are built once the player is
                // initialized as owner.
                Player.OnPlayerInitializedAsOwner += Initialize;
            }

        }

        /// <summary>
        /// Unity Event Callback.
        /// LateUpdate is called once EVERY frame, but AFTER every Update
        /// LateUpdate is used to continuously handle graphical elements like UI or Animation.
        /// </summary>
        private void LateUpdate()
        {
            if (needsRefresh) Refresh();
        }

        /*
         * IInteractable Result Implementation
         * This script inherits from the IInteractable Interface, so this script inherits Interactions with that interace
         */

        /// <summary>
        /// Interface Implementation for IInteractable.
        /// </summary>
        public void Interact(int interactType)
        {
            if (requireRelationship)
            {
                // The check fails both when the character has no relationship entry and when its
                // value is below 15; the player stays paused until the dialogue callback removes
                // the same pause key.
                if (!GameSave.Instance.CurrentSave.characterData.Relationships.ContainsKey("Lynn") ||
                    GameSave.Instance.CurrentSave.characterData.Relationships["Lynn"] < 15
                )
                {
                    Player.Instance.AddPauseObject("crafting");
                    DialogueController.Instance.SetDefaultBox("");

                    DialogueController.Instance.PushDialogue(new DialogueNode
                    {
                        dialogueText = new List<string>
                        {
                            "I shouldn't use this without permission. " +
                            "Maybe if I get to know Lynn better, she will let me use it."
                        }
                    }, () =>
                    {
                        Player.Instance.RemovePauseObject("crafting");
                    }, true);

                    return;
                }
            }

            // Waiting completed items take priority: the interaction collects them instead of
            // opening the recipe UI.
            if (Full)
            {
                StartCoroutine(OpenRoutine());
            }
            else
            {
                OpenUI();
            }
        }

        public void EndInteract(int interactType)
        {
            CloseUI();
        }

        public void Target()
        {

        }

        public void UnTarget()
        {
        }

        public InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(size.x / 6f, -0.005f, -0.005f) + new Vector3(0, 0.70710677f, -0.70710677f),
                    interactionText = new List<string> { Full ? "Pickup Items" : interactText },
                };
            }
        }

        /*
         * Decoration Result Implementation
         * This script inherits from the Decoration Class, so this script inherits different settings & methods
         */

        /// <summary>
        /// On save file load, this is called to deserialize data that was serialized by Decoration.SaveMeta()
        /// </summary>
        /// <param name="decorationData">Decoration position data object passed in from SaveData</param>
        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);

            // When DeserializeMeta returns false, both lists are set to empty so the queue logic
            // can iterate them.
            if (!Decoration.DeserializeMeta(decorationData.meta, ref craftingData))
            {
                craftingData.items = new List<ItemCraftInfo>();
                craftingData.completeItems = new List<ItemAmount>();
            }

            SetupCraftingQueue();
        }

        /// <summary>
        /// Standard Crafting-UI close implementation
        /// Modify to add additional features for recipe tables
        /// </summary>
        public virtual void CloseUI()
        {
            UIHandler.Instance.CloseExternalUI(ui);

            var inventory = Player.Instance.Inventory;
            inventory.OnInventoryUpdated -= NeedsRefresh;
        }

        /// <summary>
        /// IMetaSavable Serialization Implementation
        /// </summary>
        public override void SaveMeta()
        {
            meta = ZeroFormatterSerializer.Serialize(craftingData);
        }

        public override void SendNewMeta(byte[] newMeta)
        {
            GameManager.onDecorationMetaUpdated?.Invoke(Position, sceneID, newMeta);
        }

        public override void ReceiveNewMeta(byte[] newMeta)
        {
            if (!DeserializeMeta(newMeta, ref craftingData))
            {
                craftingData.items = new List<ItemCraftInfo>();
                craftingData.completeItems = new List<ItemAmount>();
            }

            // Re-serializing keeps this instance's meta equal to the data it just received, so
            // later saves start from it.
            SaveMeta();

            // Visual state is cleared before the queue is rebuilt, because the old timers refer to
            // the old entries.
            ResetCraftingTable();
            SetupCraftingQueue();
        }

        private void ResetCraftingTable()
        {
            if (animator != null) animator.SetBool("Crafting", false);

            ResetBubbles();

            foreach (var tween in craftTweens)
            {
                tween?.Kill();
            }
            craftTweens.Clear();

            DisableSliders();

            SetCraftingQueueImages();
        }

        /// <summary>
        /// Set crafting queue images
        /// </summary>
        private void SetCraftingQueueImages()
        {
            // Every image is cleared and hidden first, so images past the new queue length
            // disappear.
            foreach (var craftImage in craftingUI.craftingQueueImages)
            {
                craftImage.Initialize(null);
                craftImage.gameObject.SetActive(false);
                craftImage.SetAmount("", 0);
            }

            int queueImageItr = 0;
            for (int i = 0; i < craftingData.items.Count; i++)
            {
                // Once all images are used, the remaining queue entries are not shown, even when
                // they match the last image's item.
                if (queueImageItr < craftingUI.craftingQueueImages.Count)
                {
                    var itemImage = craftingUI.craftingQueueImages[queueImageItr];
                    // The index is clamped to image 0, so the first entry compares against the
                    // image it is about to fill, which was just cleared.
                    var prevItemImage = craftingUI.craftingQueueImages[Mathf.Max(0, queueImageItr - 1)];
                    var workItem = craftingData.items[i];

                    if (queueImageItr < craftingUI.craftingQueueImages.Count)
                    {
                        // Consecutive entries of an equal item share one image with summed
                        // amounts; for example, a queue of A×1, A×1, B×2 shows A 2 on image 0 and
                        // B 2 on image 1.
                        if (prevItemImage.Item != null && prevItemImage.Item.Equals(workItem.item))
                        {
                            int count = (prevItemImage.Amount + workItem.amount);
                            prevItemImage.SetAmount(count.ToString(), count);
                        }
                        else
                        {
                            itemImage.Initialize(workItem.item);
                            itemImage.SetAmount(workItem.amount.ToString(), workItem.amount);
                            itemImage.gameObject.SetActive(true);
                            queueImageItr++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initialize the crafting UI and crafting storages
        /// </summary>
        public void Initialize()
        {
            craftingPanels.Clear();
            // Iterating a Transform yields its children, so this destroys every panel left from a
            // previous call.
            foreach (var item in craftingUI.craftingPane)
            {
                Destroy(((Transform)item).gameObject);
            }

            foreach (var recipe in _craftingRecipes)
            {
                bool unlocked = true;

                // A recipe gets a panel only if every character progress token and then every
                // world progress token is set; the first missing token skips the recipe.
                foreach (var p in recipe.characterProgressTokens)
                {
                    if (!GameSave.Instance.GetProgressBoolCharacter(p.progressID))
                    {
                        unlocked = false;
                        break;
                    }
                }

                if (!unlocked) continue;

                foreach (var p in recipe.worldProgressTokens)
                {
                    if (!GameSave.Instance.GetProgressBoolWorld(p.progressID))
                    {
                        unlocked = false;
                        break;
                    }
                }

                if (!unlocked) continue;

                var panel = Instantiate(_craftingPanelPrefab, craftingUI.craftingPane);
                panel.Initialize(this, recipe);
                craftingPanels.Add(recipe, panel);
            }
        }

        /// <summary>
        /// Raise craftingpanel update flag
        /// </summary>
        public void NeedsRefresh()
        {
            needsRefresh = true;
        }

        /// <summary>
        /// Force update crafting panels
        /// </summary>
        public void Refresh()
        {
            foreach (var recipeData in craftingPanels)
            {
                recipeData.Value.Initialize(this, recipeData.Key);
            }
            needsRefresh = false;
        }

        /// <summary>
        /// Initialize crafting with a recipe
        /// </summary>
        /// <param name="recipe">Item Recipe</param>
        /// <param name="amount">The quantity of crafting to add to the queue</param>
        public void Craft(Recipe recipe, int amount = 1)
        {
            Inventory inventory = Player.Instance.Inventory;
            
            if (!CanCraft(recipe, amount, inventory)) return;

            // An empty queue means no time is pending, so the running total restarts from zero.
            if (craftingData.items.Count <= 0)
            {
                queueTime = 0.0f;
            }

            // With nothing pending, timeStart restarts at the current day-cycle time, so the first
            // new entry's elapsed time counts from now.
            if (queueTime <= 0.0f)
            {
                craftingData.timeStart = TimeFromDate(DayCycle.Instance.Time);
            }

            // Each repetition becomes a separate queue entry with its own inputs, time and output
            // amount.
            for (int i = 0; i < amount; i++)
            {
                List<ItemAmount> rList = new List<ItemAmount>();
                foreach (var inputItems in recipe.input)
                {
                    // The removed stacks are kept as the entry's input; they generate the output
                    // item and are refunded if crafting is cancelled.
                    var items = inventory.RemoveItem(inputItems.item.id, inputItems.amount);
                    rList.AddRange(items);
                }

                var item = recipe.output.item.GenerateItem(rList);

                // For example, hoursToCraft 2 with multiplier 1 gives 120; a meal with Farming1b
                // gives 90, and Mining7b on top of that gives 76.5.
                float craftTime = recipe.hoursToCraft * 60.0f / craftSpeedMultiplier;

                if (recipe.isMeal && GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].
                    GetNode("Farming1b"))
                {
                    craftTime *= 0.75f;
                }

                if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Mining].
                    GetNode("Mining7b"))
                {
                    craftTime *= 0.85f;
                }

                ItemCraftInfo itemCraftInfo = new ItemCraftInfo
                {
                    item = item,
                    craftTime = craftTime,
                    amount = recipe.output.amount,
                    input = rList
                };

                craftingData.items.Add(itemCraftInfo);

                queueTime += itemCraftInfo.craftTime;
            }


            // Rebuilding schedules the new entries after those already pending; Refresh updates
            // the panels now instead of waiting for LateUpdate.
            SetupCraftingQueue();
            Refresh();

            SaveMeta();
            SendNewMeta(meta);
        }

        /// <summary>
        /// Cancel all crafting
        /// </summary>
        public void CancelCrafting()
        {
            // Only queued entries are refunded, from their stored inputs; completed items are
            // cleared below without being added to the inventory.
            foreach (var item in craftingData.items)
            {
                if (item.input != null && item.input.Count > 0)
                {
                    foreach (var input in item.input)
                    {
                        Player.Instance.Inventory.AddItem(input.item, input.amount);
                    }
                }
            }

            StopCraftRoutines();

            craftingData.completeItems.Clear();
            craftingData.items.Clear();

            ResetCraftingTable();

            SaveMeta();
            SendNewMeta(meta);
        }

        /// <summary>
        /// Check if the crafting table can craft a recipe with the inventory
        /// </summary>
        /// <param name="recipe">Item Recipe</param>
        /// <param name="amount">Number of times to craft</param>
        /// <param name="inventory">Crafting Inventory</param>
        /// <returns></returns>
        public bool CanCraft(Recipe recipe, int amount, Inventory inventory)
        {
            foreach (var itemInfo in recipe.input)
            {
                // Each input's requirement is multiplied by amount, so crafting 3 of a recipe that
                // needs 2 of an item checks for 6.
                if (!inventory.HasEnough(itemInfo.item.id, itemInfo.amount * amount))
                {
                    return false;
                }
            }
            return true;
        }

        protected void OpenUI()
        {
            Initialize();

            UIHandler.Instance.OpenUI(ui, transform);

            var inventory = Player.Instance.Inventory;
            // Subscribed here and removed in CloseUI; the two must stay paired so the table stops
            // refreshing after the UI closes.
            inventory.OnInventoryUpdated += NeedsRefresh;
            Refresh();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Stops the DelayCraft coroutines and kills their tweens, so no timer fires while the
            // table is disabled.
            StopAllCoroutines();

            foreach (var tween in craftTweens)
            {
                tween?.Kill();
            }
            craftTweens.Clear();
        }

        private IEnumerator DelayCraft(float delay, ItemCraftInfo itemCraftInfo)
        {
            Tween newTween = null;
            // A negative delay means this entry has already run for -delay; for example, craftTime
            // 60 with delay -15 starts the sliders at 0.25 and finishes after 45.
            if (delay < 0.0f)
            {
                craftingUI.worldProgressSlider.value = -delay / itemCraftInfo.craftTime;
                craftingUI.screenProgressSlider.value = -delay / itemCraftInfo.craftTime;

                newTween = DOVirtual.DelayedCall(itemCraftInfo.craftTime + delay, () =>
                {
                    // Subtracting the finished time keeps queueTime equal to the time still
                    // pending, which later Craft calls rely on.
                    queueTime -= itemCraftInfo.craftTime;
                    FinishItem(itemCraftInfo);

                    craftTweens.Remove(newTween);
                })
                .OnUpdate(() =>
                {
                    craftingUI.worldProgressSlider.gameObject.SetActive(true);
                    // Each tick adds its share of the craft time, so the sliders reach about 1 as
                    // the tween completes.
                    craftingUI.worldProgressSlider.value += Time.deltaTime / itemCraftInfo.craftTime;
                    craftingUI.screenProgressSlider.value += Time.deltaTime / itemCraftInfo.craftTime;
                    if (animator != null) animator.SetBool("Crafting", true);
                });

                craftTweens.Add(newTween);
            }
            else
            {
                // A positive delay waits for the entries ahead to finish before this entry's full
                // timer starts.
                yield return new WaitForSeconds(delay);

                newTween = DOVirtual.DelayedCall(itemCraftInfo.craftTime, () =>
                {
                    queueTime -= itemCraftInfo.craftTime;
                    FinishItem(itemCraftInfo);

                    craftTweens.Remove(newTween);
                })
                .OnUpdate(() =>
                {
                    craftingUI.worldProgressSlider.gameObject.SetActive(true);
                    craftingUI.worldProgressSlider.value += Time.deltaTime / itemCraftInfo.craftTime;
                    craftingUI.screenProgressSlider.value += Time.deltaTime / itemCraftInfo.craftTime;
                    if (animator != null) animator.SetBool("Crafting", true);
                });

                craftTweens.Add(newTween);
            }
        }



        private void FinishItem(ItemCraftInfo item)
        {
            // Restarting timeStart at completion lets the next entry's elapsed time be measured
            // from this moment.
            craftingData.timeStart = TimeFromDate(DayCycle.Instance.Time);

            // The entry is added before the bubble is updated, so the bubble's total includes this
            // output.
            craftingData.completeItems.Add(new ItemAmount { item = item.item, amount = item.amount });
            craftingData.items.Remove(item);

            SetNotificationBubble(item.item, item.amount);
            craftingUI.worldProgressSlider.value = 0.0f;
            craftingUI.screenProgressSlider.value = 0.0f;
            craftingUI.worldProgressSlider.gameObject.SetActive(false);

            if (animator != null) animator.SetBool("Crafting", false);

            SetCraftingQueueImages();

        }

        private void SetNotificationBubble(Item item, int amount)
        {
            CraftingNotificationBubble bubble;
            if (_bubbles.TryGetValue(item.ID(), out CraftingNotificationBubble value))
            {
                bubble = value;

                var bubbleTransform = bubble.GetComponent<RectTransform>();

                // An existing bubble pulses to 1.125 times its resting scale over 0.125 s, then
                // shrinks back after the same delay.
                bubbleTransform.DOScale(new Vector3(0.6666667f, 0.6666667f, 0.6666667f) * 1.125f, 0.125f)
                    .SetEase(Ease.OutSine);
                bubbleTransform.DOScale(new Vector3(0.6666667f, 0.6666667f, 0.6666667f), 0.125f)
                    .SetEase(Ease.InSine).SetDelay(0.125f);
            }
            else
            {
                bubble = Instantiate(_notificationBubblePrefab,
                    craftingUI.notificationContainer.transform.position,
                    craftingUI.notificationContainer.rotation,
                    craftingUI.notificationContainer);

                var bubbleTransform = bubble.GetComponent<RectTransform>();
                // New bubbles stack upward by 0.75 for each bubble already present, are anchored
                // bottom-centre, grow from 0.25 scale and are placed first among their siblings.
                bubbleTransform.anchoredPosition = new Vector2(0, 0.75f * _bubbles.Count);
                bubbleTransform.anchorMax = new Vector2(0.5f, 0);
                bubbleTransform.anchorMin = new Vector2(0.5f, 0);
                bubbleTransform.pivot = new Vector2(0.5f, 0);
                bubbleTransform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

                bubbleTransform.DOScale(new Vector3(0.6666667f, 0.6666667f, 0.6666667f), 0.25f)
                    .SetEase(Ease.OutBack);
                bubble.transform.SetAsFirstSibling();

                _bubbles[item.ID()] = bubble;
            }

            bubble.notificationImage.sprite = ItemDatabase.GetItemData(item.ID()).icon;
            bubble.notificationImage.preserveAspect = true;

            // The label sums every completed entry with this item ID; for example, entries of 2
            // and 3 show x5.
            int itemCount = 0;
            foreach (var itemAmount in craftingData.completeItems)
            {
                if (itemAmount.item.ID() == item.ID()) itemCount += itemAmount.amount;
            }

            bubble.notificationText.text = $"x{itemCount}";
        }

        private void SetupCraftingQueue()
        {
            StopCraftRoutines();
            foreach (var tween in craftTweens)
            {
                tween?.Kill();
            }
            craftTweens.Clear();

            DisableSliders();

            // Time elapsed since the current entry started.
            float deltaTime = TimeFromDate(DayCycle.Instance.Time) - craftingData.timeStart;
            float startTime = craftingData.timeStart;
            float timeTick = 0.0f;

            foreach (var itemAmount in craftingData.completeItems)
            {
                SetNotificationBubble(itemAmount.item, itemAmount.amount);
            }

            // Walks a copy because FinishItem removes entries from craftingData.items.
            var tmpQueueItems = craftingData.items.ToList();
            foreach (var item in tmpQueueItems)
            {
                timeTick += item.craftTime;

                // Example: timeStart 100, now 250 and three entries of 60. Ticks 60 and 120 are
                // below the 150 elapsed, so those entries finish; the third sets timeStart to 100
                // + 180 - 60 = 220.
                if (deltaTime > timeTick)
                {
                    // This item is completed and not in the queue
                    FinishItem(item);
                }
                else
                {
                    // This overrides the timeStart set by the FinishItem calls above with the
                    // current entry's real start; if every entry finishes, timeStart stays at the
                    // last completion time.
                    craftingData.timeStart = startTime + timeTick - item.craftTime;
                    break; // This is the current item
                }
            }

            queueTime = 0.0f;

            // Continuing the example, elapsed is now 30, so the remaining entry gets delay 0 - 30
            // = -30 and runs its last 30, leaving queueTime at 60. Each later entry's delay is the
            // previous total minus elapsed, so entries run one after another.
            deltaTime = TimeFromDate(DayCycle.Instance.Time) - craftingData.timeStart;
            foreach (var item in craftingData.items.ToList())
            {
                craftRoutine = StartCoroutine(DelayCraft(queueTime - deltaTime, item));
                craftRoutines.Add(craftRoutine);
                queueTime += item.craftTime;
            }

            // The Finished trigger fires only when completed items are waiting and nothing is
            // still queued.
            if (craftingData.completeItems.Count > 0 &&
                craftingData.items.Count <= 0 && animator != null)
            {
                animator.SetTrigger("Finished");
            }

            SetCraftingQueueImages();
        }

        private void StopCraftRoutines()
        {
            foreach (var routine in craftRoutines)
            {
                if (routine != null) StopCoroutine(routine);
            }
            craftRoutines.Clear();
        }

        private void DisableSliders()
        {
            craftingUI.worldProgressSlider.value = 0.0f;
            craftingUI.screenProgressSlider.value = 0.0f;
            // Only the world slider's object is hidden; the screen slider is only reset to zero.
            craftingUI.worldProgressSlider.gameObject.SetActive(false);
        }

        protected IEnumerator OpenRoutine()
        {
            // Full reads false while this is set, so an interaction cannot start a second
            // collection.
            opening = true;
            if (animator != null) animator.SetTrigger("Collect");

            ResetBubbles();

            // The completed list is copied, emptied and broadcast before any pickups spawn.
            var completeItems = craftingData.completeItems.ToList();
            craftingData.completeItems.Clear();

            SetCraftingQueueImages();

            SaveMeta();
            SendNewMeta(meta);

            for (int i = 0; i < completeItems.Count; i++)
            {
                Item item = completeItems[i].item;
                Pickup.Spawn(transform.position.x + size.x / 2f / 6f - 0.125f, transform.position.y, transform.position.z,
                item, completeItems[i].amount,
                false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f + (9 - i) * 0.15f, 350);

                // Money is added once per completed entry, whatever its amount.
                Player.Instance.AddMoney((int)Player.Instance.GetStat(StatType.GoldPerCraft));

                if (item is FoodItem food)
                {
                    // Chance(0.1) with Farming5b is tried first; if that fails, Chance(0.15) with
                    // Farming7b is tried. Either success spawns one leftover copy with the same
                    // quality.
                    if ((Utilities.Chance(0.1f) && GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].
                        GetNode("Farming5b")) || (
                        Utilities.Chance(0.15f) && GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].
                        GetNode("Farming7b")))
                    {
                        FoodItem leftovers = new FoodItem(food.ID())
                        {
                            Leftovers = true,
                            Quality = food.Quality
                        };

                        Pickup.Spawn(transform.position.x + size.x / 2f / 6f - 0.125f, transform.position.y, transform.position.z,
                        leftovers, 1, false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f + (9 - i) * 0.15f, 350);
                    }
                }
                // Spawns are spaced 0.15 s apart.
                yield return new WaitForSeconds(0.15f);
            }

            opening = false;
        }

        private void ResetBubbles()
        {
            // Iterates a copy because entries are removed from the dictionary inside the loop.
            foreach (var item in _bubbles.ToList())
            {
                Destroy(item.Value.gameObject);
                _bubbles.Remove(item.Key);
            }
        }
    }

    /// <summary>
    /// ZeroFormatter writes these members by their Index numbers, so changing an index breaks
    /// reading meta saved earlier; it also requires the members to be virtual.
    /// </summary>
    [ZeroFormattable]
    public class CraftingTableData
    {
        [Index(0)] public virtual float timeStart { get; set; }
        [Index(1)] public virtual IList<ItemCraftInfo> items { get; set; }
        [Index(2)] public virtual IList<ItemAmount> completeItems { get; set; }
    }

    [ZeroFormattable]
    public class ItemCraftInfo
    {
        [Index(0)] public virtual float craftTime { get; set; }
        [Index(1)] public virtual Item item { get; set; }
        [Index(2)] public virtual int amount { get; set; }
        [Index(3)] public virtual IList<ItemAmount> input { get; set; }
    }

    [ZeroFormattable]
    public class ItemAmount
    {
        [Index(0)] public virtual Item item { get; set; }
        [Index(1)] public virtual int amount { get; set; }
    }

    [ZeroFormattable]
    public class ItemRecipeInput
    {
        [Index(0)] public virtual List<ItemAmount> input { get; set; }
    }

    public class CraftingUI : MonoBehaviour
    {
        public Transform notificationContainer;
        public Slider worldProgressSlider;
        public Slider screenProgressSlider;
        public Transform craftingPane;
        public UnityEngine.UI.Button cancelButton;
        public UnityEngine.UI.Button closeButton;

        /// <summary>
        /// The number of these images caps how many queue groups SetCraftingQueueImages can show.
        /// </summary>
        public List<ItemImage> craftingQueueImages;
    }
}
