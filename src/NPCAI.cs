/*
 * Runs a townsperson the player can talk to and give gifts to. It picks a dialogue cycle or a
 * one-liner and an optional quest, parses the chosen text into a DialogueTree, and plays that tree
 * when the player interacts. Awake builds the tree and runs generation once a player exists;
 * Interact may regenerate the cycle before talking. Text functions inside the dialogue come back
 * through HandleTextFunction to change hearts, open a UI, start quests, change scenes or give
 * items. EndInteract cancels the dialogue, fires any pending quest-start callback and turns the
 * NPC back after a delay. Relationship, gift and once-only flags live in GameSave data keyed by
 * NPCName.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Combines the enemy AI movement states with the interactable contract. Damage is ignored, and
    /// the movement states are overridden so the NPC halts and faces the player while
    /// watchingPlayer is set.
    /// </summary>
    public class NPCAI : EnemyAI, IInteractable
    {
        #region NPC Info
        [Header("NPC Settings")]
        // Name of NPC/Character
        [SerializeField] protected string _npcName;

        /// <summary>
        /// When not blank, this replaces _npcName only for display through ActualNPCName; save keys
        /// and relationship lookups keep using NPCName.
        /// </summary>
        [SerializeField] protected string _overrideNPCName;

        // Title of NPC/Character
        [SerializeField] public string title;

        // Romanceable?
        [SerializeField] protected bool _romanceable;

        [SerializeField] protected bool _shopKeeper;

        [SerializeField] private GameObject ui;
        [HideInInspector] public bool temporary;

        [SerializeField, InlineEditor(InlineEditorModes.GUIOnly, InlineEditorObjectFieldModes.Boxed, Expanded = true)]
        private NPCWalkCycle walkCycle;

        [SerializeField] private NPCGiftTable giftTable;
        public ProgressBasedAnimations progressAnimator;
        
        #endregion
        
        #region Dialogue
        
        [Header("Dialogue Settings")]
        // Portrait!
        [SerializeField] protected Sprite _bust;

        [SerializeField] protected Sprite npcImage;

        // Portrait offset if need be
        [SerializeField] public Vector2 _bustOffset;

        // Cycles of dialogue/One liners
        [SerializeField] protected List<DialogueSelection> _oneLiners;

        // Quests
        [SerializeField] protected List<QuestAsset> _quests;
        [SerializeField] protected List<DialogueCycle> _dialogueCycles;

        /// <summary>
        /// The cycle or one-liner text chosen by GenerateCycle; GetDialogueTree parses it whenever
        /// no quest text is pending.
        /// </summary>
        public TextAsset _currentCycle;
        /// <summary>
        /// Quest dialogue picked by GenerateRandomQuest; when set it takes priority over
        /// _currentCycle, and starting that quest clears it again.
        /// </summary>
        protected TextAsset _currentQuest;

        protected string bep = "00";

        protected string _currentDialogueChunk = "00";
        
        // Quest icons for above head
        protected NPCQuestIcons questIcons;

        /// <summary>
        /// True from Interact until EndInteract; it lets a repeat Interact call continue the
        /// running dialogue and tells EndInteract whether there is dialogue to cancel.
        /// </summary>
        protected bool _talking;

        /// <summary>
        /// Set while talking and cleared by a tween 1.5 seconds after EndInteract; while it is
        /// true, the movement overrides stop the NPC and turn it toward the player.
        /// </summary>
        [HideInInspector] public bool watchingPlayer;
        /// <summary>
        /// The delayed turn-back started by EndInteract; Interact kills it, so a new talk within
        /// the delay keeps the NPC facing the player.
        /// </summary>
        protected Tween watchPlayerTween;

        protected FloatRef moveSpeedIncreaseToCatchUpToWalkPath = new() { value = 2.10f };

        public DialogueTree dialogueTree;

        /// <summary>
        /// Facing saved at the start of a conversation and restored when the turn-back tween fires.
        /// </summary>
        protected Direction previousFacingDirection;
        
        // an action to invoke when a quest is officially started
        public UnityAction onQuestStart;
        // to clean up cases in which onQuestStart is not invoked
        protected bool startedQuest;
        
        /// <summary>
        /// Mirrors the "GaveGift" + NPCName progress flag; Gift sets both, and the generation
        /// methods reload this field from the save.
        /// </summary>
        public bool gaveGiftForDay;
        
        public Sprite Bust => _bust;
        public Sprite NPCImage => npcImage;

        /// <summary>
        /// True only when GenerateCycle picked a dialogue cycle rather than a one-liner; Interact
        /// uses it to decide whether a finished cycle must be replaced.
        /// </summary>
        protected bool hasCycle;

        public string NPCName => _npcName;
        public string ActualNPCName => !string.IsNullOrWhiteSpace(_overrideNPCName) ? _overrideNPCName : _npcName;

        public NPCPath NPCPath { get; private set; }

        public bool InstantiatedNPC { get; set; } = false;

        public bool Romanceable => _romanceable;

        public bool ShopKeeper => _shopKeeper;

        public bool CanTurnInQuests { get; set; } = true;

        public string QuestToTurnIn => dialogueTree.questToTurnIn;

        protected bool InActiveScene => currentScene == ScenePortalManager.ActiveSceneIndex;

        /// <summary>
        /// Seconds of faster movement still owed after being stopped to watch the player while
        /// pathing; Update grows it one-for-one and drains it at half speed.
        /// </summary>
        protected float timeSpentWatchingPlayer;

        protected string currentQuest => dialogueTree.CurrentQuest;

        protected int currentScene;

        protected override void Awake()
        {
            base.Awake();

            questIcons = GetComponentInChildren<NPCQuestIcons>();
            questIcons?.NoQuest();

            dialogueTree = new DialogueTree()
            {
                QuestIcons = questIcons,
                npc = this
            };
            
            // Dialogue ending also ends the interaction, unless a text function opened the NPC's
            // UI; in that case the conversation state is left as it is.
            dialogueTree.OnEnd += () =>
            {
                if (!uiOpen)
                {
                    EndInteract(0);
                }
            };
            dialogueTree.TextFunction += HandleTextFunction;

            // Generation reads the player's quest list, so it runs now only when a player already
            // exists.
            if (Player.Instance)
            {
                GenerateQuestAndCycle();
                
                GetDialogueTree();
            }
            else
            {
                // The handler removes itself after its first run, matching the branch above.
                Player.OnPlayerInitializedAsOwner += OnOwnerInitialized;
            }
        }

        private void OnOwnerInitialized()
        {
            Player.OnPlayerInitializedAsOwner -= OnOwnerInitialized;
            // The NPC may have been destroyed before the player finished initializing; Unity's
            // bool conversion of a destroyed object is false, so generation is skipped.
            if (!this)
            {
                return;
            }

            GenerateQuestAndCycle();

            GetDialogueTree();
        }
        
        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            // Recomputed every physics step. There is no icon when no quest is pending or the
            // player already holds it, otherwise the ready icon shows. The turn-in check comes
            // after, so a pending turn-in is the last call made on the icons each step.
            if (questIcons)
            {
                if (string.IsNullOrEmpty(currentQuest) || Player.Instance.QuestList.HasQuest(currentQuest))
                {
                    questIcons.NoQuest();
                }
                else
                {
                    questIcons.QuestReady();
                }

                if (!string.IsNullOrEmpty(dialogueTree.questToTurnIn))
                {
                    questIcons.QuestComplete();
                }
            }
        }

        private void Update()
        {
            // Only NPCs flagged as instantiated get the catch-up speed.
            if (!InstantiatedNPC)
            {
                return;
            }

            // Example: 2 seconds of watching while pathing builds 2 seconds owed, which takes 4
            // seconds to drain. The multiplier stays at 1.5 while any time is owed, so once
            // released the NPC moves faster for those 4 seconds.
            if (watchingPlayer && _aiState == AIState.Pathing)
            {
                timeSpentWatchingPlayer += Time.deltaTime;
            }
            else
            {
                timeSpentWatchingPlayer = Mathf.Max(0, timeSpentWatchingPlayer - (Time.deltaTime / 2.0f));
            }
            timeSpentWatchingPlayer = Mathf.Max(0.0f, timeSpentWatchingPlayer);

            if (timeSpentWatchingPlayer > 0)
            {
                _moveSpeedMultiplier = 1.5f;
            }
            else
            {
                _moveSpeedMultiplier = 1.0f;
            }
        }

        protected virtual void OnEnable()
        {
            // Closing the inventory closes this NPC's UI; unsubscribing in OnDisable stops
            // disabled NPCs from reacting.
            UIHandler.OnInventoryClosed += CloseUI;
        }

        protected virtual void OnDisable()
        {
            UIHandler.OnInventoryClosed -= CloseUI;
        }

        #endregion

        #region IInteractable

        /// <summary>
        /// Read by InteractionPoint together with whether the graphics are active.
        /// </summary>
        [SerializeField] public bool canInteract = true;
        [SerializeField] public bool canIntroduce = true;
        [SerializeField] public string questLocation = "";

        public virtual void Interact(int interactType)
        {
            // A dialogue started by someone else blocks a new talk, but a repeat call while this
            // NPC is already talking passes through and continues it.
            if (DialogueController.Instance.DialogueOnGoing && !_talking)
            {
                return;
            }
            
            // Overridden dialogue does not count as having talked, so it does not unlock random
            // quests, which require the TalkedTo flag.
            if (!overrideText)
            {
                GameSave.Instance.SetProgressBoolCharacter("TalkedTo" + NPCName);
            }
            
            // Setup runs only on the first call of a conversation.
            if (!_talking)
            {
                DialogueController.Instance.ResetDialogue();
                dialogueTree.readyToTurnInQuest = true;
                
                // If the current cycle's name is already set as a character progress flag, a fresh
                // cycle is picked before the tree is parsed.
                if (hasCycle && GameSave.Instance.GetProgressBoolCharacter(_currentCycle.name))
                {
                    GenerateCycle();
                }
                
                GetDialogueTree();

                // When talking again during the turn-back delay, the facing from before the
                // earlier conversation is kept instead of the player-facing direction.
                if (!watchingPlayer)
                {
                    previousFacingDirection = FacingDirection;
                }
            }

            watchPlayerTween?.Kill();
            watchingPlayer = true;
            
            _talking = true;
            
            DialogueController.Instance.SetDialogueBustVisuals(_bust, _bustOffset, ActualNPCName);
            if (overrideText)
            {
                DialogueController.Instance.PushDialogue(dialogueOverride);
            }
            else
            {
                dialogueTree.Talk(bep);
            }
            Player.Instance.Pause();

            onInteract?.Invoke();
        }
        
        public void EndInteract(int interactType)
        {
            if (_talking)
            {
                // The quest-start callback runs when the cancel completes, after the dialogue has
                // closed. It is cleared afterwards so it fires only once, and startedQuest is
                // reset there even when no quest started.
                DialogueController.Instance.CancelDialogue(true, () =>
                {
                    if (startedQuest)
                    {
                        onQuestStart?.Invoke();
                        onQuestStart = null;
                    }

                    startedQuest = false;
                });
            }
            _talking = false;

            CloseUI();
            if (watchingPlayer)
            {
                // Passing true makes DOTween ignore Time.timeScale, so the turn-back still runs
                // while the game is paused or slowed.
                watchPlayerTween = DOVirtual.DelayedCall(1.5f, () =>
                {
                    FacingDirection = previousFacingDirection;
                    watchingPlayer = false;
                }, true);
            }
            Player.Instance.RemovePauseObject("gifting");
        }

        public void Target()
        {

        }

        public void UnTarget()
        {

        }

        public Transform Transform => transform;

        public InteractionInfo InteractionPoint
        {
            get
            {
                // The point is the graphics position shifted by (0.5, -0.005, -0.005), plus a unit
                // step up and back split evenly by 1/√2 ≈ 0.7071. That gives an offset of about
                // (0.5, 0.702, -0.712). Interaction also requires the graphics to be active.
                return new InteractionInfo
                {
                    transform = transform,
                    interactionPoint = graphics.position + new Vector3(0.5f, -0.005f, -0.005f) + new Vector3(0, 1.0f / Mathf.Sqrt(2.0f), -1.0f / Mathf.Sqrt(2.0f)),
                    interactionText = new List<string> { ActualNPCName },
                    canInteract = canInteract && Graphics.gameObject.activeInHierarchy
                };
            }
        }

        #endregion

        public override DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            // NPCs ignore all damage: nothing is taken and the hit reports as missed.
            return new DamageHit()
            {
                damageTaken = 0.0f,
                hit = false
            };
        }

        #region Dialogue Tree
        /// <summary>
        /// Updates branching dialogue for the NPC. Don't mess with this
        /// </summary>
        public void GetDialogueTree()
        {
            // Nothing is parsed until a cycle exists, even when quest text is set; otherwise quest
            // text wins over the cycle.
            if (_dialogueCycles == null || _currentCycle == null)
            {
                return;
            }
            
            dialogueTree.ParseTextAsset(_currentQuest == null ? _currentCycle : _currentQuest);
        }

        /// <summary>
        /// Handles [text]. Override this for character-specific events, such as "Test123"
        ///
        /// Base code is for character-general events, such as opening a shop screen
        /// </summary>
        /// <param name="function"></param>
        public virtual void HandleTextFunction(string function)
        {
            // Empty text carries no command and is ignored.
            if (function == "")
            {
                return;
            }

            // Function text is split on whitespace into a command, a once-only ID, then arguments.
            // An ID other than "none" is hashed with GetStableHashCode and checked in saved
            // progress, so that function runs once per save. Example: "Relationship gift1 2" adds
            // 2 hearts once, while "Relationship none 2" adds them on every pass.
            string[] functionWithParams = Regex.Split(function, @"\s+");
            if (!functionWithParams[1].Equals("none"))
            {
                if (GameSave.Instance.CurrentSave.characterData.progress.TryGetValue(functionWithParams[1].GetStableHashCode(), out byte[] value) && BitConverter.ToBoolean(value, 0))
                {
                    // Function has already been called. do nothing
                    return;
                }
            }
            
            HandleTextFunctionInternal(functionWithParams);
            
            // The flag is written after the handler, so a handler that throws leaves the function
            // runnable again.
            if (!functionWithParams[1].Equals("none"))
            {
                GameSave.Instance.CurrentSave.characterData.Progress[functionWithParams[1].GetStableHashCode()] = BitConverter.GetBytes(true);
            }
        }

        /// <summary>
        /// Where the function gets handled. use this as a base if you need special events via text functions
        /// </summary>
        /// <param name="functionParams"></param>
        protected virtual void HandleTextFunctionInternal(string[] functionParams)
        {
            // Arguments start at index 2 because index 1 holds the once-only ID read by
            // HandleTextFunction. Commands not listed fall through the switch and do nothing.
            string command = functionParams[0];

            switch (command)
            {
                case "Relationship":
                    AddRelationship(float.Parse(functionParams[2]));
                    break;
                case "OpenUI":
                    // Dialogue is cancelled before the UI opens; uiOpen then stops the tree's end
                    // handler from ending the interaction.
                    DialogueController.Instance.CancelDialogue();
                    OpenUI();
                    break;
                case "Quest":
                    // The quest name doubles as the flag GenerateRandomQuest treats as turned in,
                    // so finished quests are not started again. Clearing _currentQuest lets the
                    // next GetDialogueTree fall back to the cycle, and startedQuest makes
                    // EndInteract fire onQuestStart.
                    if (!GameSave.Instance.GetProgressBoolCharacter(functionParams[2]))
                    {
                        Player.Instance.QuestList.StartQuest(QuestManager.Instance.GetQuest(functionParams[2]));
                        startedQuest = true;
                        _currentQuest = null;
                        dialogueTree.readyToTurnInQuest = false;
                    }
                    break;
                case "Charon":
                    // Any destination other than "Sewer" goes to the "Leftoffarm" scene; both
                    // spawn positions are fixed in code.
                    if (functionParams[2].Equals("Sewer"))
                    {
                        ScenePortalManager.Instance.ChangeScene(new Vector2(134.5833f, 129.813f), "Sewer");
                    }
                    else
                    {
                        ScenePortalManager.Instance.ChangeScene(new Vector2(170.125f, 120.9742f), "Leftoffarm");
                    }
                    break;
                case "AddItem":
                    // The third token may be an item name or a numeric ID. GetID returns -1 when
                    // no name matches, and the token is then parsed as an int; for example, a
                    // token of 42 gives itemID -1 and adds item 42. The fourth token is the
                    // amount.
                    int itemID = ItemDatabase.GetID(functionParams[2]);

                    Player
                        .Instance
                        .Inventory
                        .AddItem(itemID != -1 ? itemID : int.Parse(functionParams[2]),
                            int.Parse(functionParams[3]));

                    // Keepsake flags are keyed on the ID found by name, so items given by numeric
                    // ID reach this switch as -1 and set no keepsake flag.
                    switch (itemID)
                    {
                        case 6205:
                            GameSave.Instance.SetProgressBoolCharacter("AnneKeepsake");
                            break;
                        case 6204:
                            GameSave.Instance.SetProgressBoolCharacter("LynnKeepsake");
                            break;
                        case 6206:
                            GameSave.Instance.SetProgressBoolCharacter("DonovanKeepsake");
                            break;
                        case 6207:
                            GameSave.Instance.SetProgressBoolCharacter("VaanKeepsake");
                            break;
                        case 6208:
                            GameSave.Instance.SetProgressBoolCharacter("XylaKeepsake");
                            break;
                        case 6209:
                            GameSave.Instance.SetProgressBoolCharacter("NathanielKeepsake");
                            break;
                        case 6210:
                            GameSave.Instance.SetProgressBoolCharacter("JunKeepsake");
                            break;
                        case 6211:
                            GameSave.Instance.SetProgressBoolCharacter("LiamKeepsake");
                            break;
                        case 6212:
                            GameSave.Instance.SetProgressBoolCharacter("CatherineKeepsake");
                            break;
                        case 6213:
                            GameSave.Instance.SetProgressBoolCharacter("ClaudeKeepsake");
                            break;
                        case 6214:
                            GameSave.Instance.SetProgressBoolCharacter("KittyKeepsake");
                            break;
                        case 6215:
                            GameSave.Instance.SetProgressBoolCharacter("WornhardtKeepsake");
                            break;
                        case 6216:
                            GameSave.Instance.SetProgressBoolCharacter("DariusKeepsake");
                            break;
                        case 6217:
                            GameSave.Instance.SetProgressBoolCharacter("LuciaKeepsake");
                            break;
                        case 2224:
                            GameSave.Instance.SetProgressBoolCharacter("IrisKeepsake");
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Change NPC Relationships
        /// </summary>
        /// <param name="increase"> Modify amount of hearts. Negative numbers have no romance bonus</param>
        public void AddRelationship(float increase, float romanceBonus = 0.0f)
        {
            // Zero changes return before touching the save or the HUD. Hearts are stored as a
            // float per NPCName, and a missing entry starts from the increase itself with
            // previousRelationship at 0. The HUD gets truncated ints: a previous 3.5 with an
            // increase of -1.5 reports a loss of 1 from level 3.
            if (increase == 0.0f)
            {
                return;
            }
            
            float previousRelationship = 0f;
            if (GameSave.Instance.CurrentSave.characterData.Relationships.ContainsKey(NPCName))
            {
                previousRelationship = GameSave.Instance.CurrentSave.characterData.Relationships[NPCName];
                GameSave.Instance.CurrentSave.characterData.Relationships[NPCName] += increase;
            }
            else
            {
                GameSave.Instance.CurrentSave.characterData.Relationships[NPCName] = increase;
            }

            if (increase > 0)
            {
                // The romance roll is made after the saved value is updated, so a bonus heart is
                // added to the saved value as well. For example, a saved value of 3 plus 4 stores 7,
                // or 8 with the bonus.
                float bonus = Utilities.Chance(romanceBonus + Player.Instance.GetStat(StatType.RomanceBonus) / 5.0f) ? 1 : 0;
                increase += bonus;
                GameSave.Instance.CurrentSave.characterData.Relationships[NPCName] += bonus;
                // The value passed to Utilities.Chance is romanceBonus plus a fifth of the
                // player's RomanceBonus stat, e.g. 0 + 1 / 5 = 0.2. The HUD receives the increase
                // including any bonus heart.
                RelationshipHUD.Instance.AddRelationshipLevel((int)previousRelationship, (int)increase);
                Emote(true);
            }
            else if (increase < 0)
            {
                RelationshipHUD.Instance.SubtractRelationshipLevel((int)previousRelationship, (int)Mathf.Abs(increase));
            }
        }
        #endregion

        public override void Emote(bool heart, float yOffset = 0)
        {
            base.Emote(heart, yOffset);

            SetAnimationStateFromTester(2, Direction.Any);
        }
        
        public void Gift(Item item)
        {
            ItemData itemData = ItemDatabase.GetItemData(item.ID());

            // Bonus hearts stack. A loved meal that is also leftovers, with both the Farming4b and
            // Farming8b nodes, gives 4 + 1 + 2 = 7. A disliked meal with the +1 bonus gives -1 + 1
            // = 0, which AddRelationship ignores. _romanceBonus is always zero here, so only the
            // player's stat drives the romance roll.
            int addBonus = 0;
            float _romanceBonus = 0;

            if (itemData is FoodData { isMeal: true } && GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode("Farming4b"))
            {
                addBonus++;
            }

            if (item is FoodItem { Leftovers: true } && GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode("Farming8b"))
            {
                addBonus += 2;
            }
            
            // Without a gift table, or for an item in none of its lists, the item's own hearts
            // value is used.
            if (giftTable)
            {
                if (giftTable.love.Contains(itemData))
                {
                    AddRelationship((4 + addBonus), _romanceBonus);
                }
                else if (giftTable.like.Contains(itemData))
                {
                    AddRelationship((3 + addBonus), _romanceBonus);
                }
                else if (giftTable.good.Contains(itemData))
                {
                    AddRelationship((1 + addBonus), _romanceBonus);
                }
                else if (giftTable.dislike.Contains(itemData))
                {
                    AddRelationship((-1 + addBonus), _romanceBonus);
                }
                else
                {
                    AddRelationship(itemData.hearts + addBonus, _romanceBonus);
                }
            }
            else
            {
                AddRelationship(itemData.hearts + addBonus, _romanceBonus);
            }

            gaveGiftForDay = true;
            
            // The NPC returned by NPCManager may be a separate instance from this one, so the
            // daily gift flag is set on both and in the save.
            NPCAI realNPC = NPCManager.Instance.GetRealNPC(NPCName);
            if (realNPC)
            {
                realNPC.gaveGiftForDay = true;
            }
            
            GameSave.Instance.SetProgressBoolCharacter("GaveGift" + NPCName);
        }

        public string GiftResponse(ItemData item)
        {
            int giftPreference = 1;

            if (giftTable)
            {
                if (giftTable.love.Contains(item))
                {
                    giftPreference = 4;
                }
                else if (giftTable.like.Contains(item))
                {
                    giftPreference = 3;
                }
                else if (giftTable.good.Contains(item))
                {
                    giftPreference = 1;
                }
                else if (giftTable.dislike.Contains(item))
                {
                    giftPreference = -1;
                }
                else
                {
                    giftPreference = item.hearts;
                }
            }

            switch (giftPreference)
            {
                case -1:
                    return GetGiftResponse(item, giftTable ? giftTable.dislikeResponses : null, "I hate this ITEM.");
                case 1:
                    return GetGiftResponse(item, giftTable ? giftTable.goodResponses : null, "This ITEM is okay.");
                case 3:
                    return GetGiftResponse(item, giftTable ? giftTable.likeResponses : null, "I like this ITEM.");
                case 4:
                    return GetGiftResponse(item, giftTable ? giftTable.loveResponses : null, "I love this ITEM!");
            }

            return "I like this.";
        }

        private string GetGiftResponse(ItemData item, IReadOnlyList<string> giftResponses, string defaultResponse)
        {
            // Random.Range with int bounds excludes the upper bound, so every index from 0 to
            // Count - 1 can be drawn. A missing or empty list falls back to defaultResponse.
            return FormatGiftText(giftResponses != null && giftResponses.Count > 0 ? giftResponses[UnityEngine.Random.Range(0, giftResponses.Count)] : defaultResponse, item);
        }

        private string FormatGiftText(string input, ItemData itemData)
        {
            // Each literal "ITEM" in the response is replaced with the item's formatted name.
            string output = Regex.Replace(input, "ITEM", itemData.FormattedName);
            return output;
        }

        protected virtual bool CheckForQuest(string function, out string quest)
        {
            // Uses the same token layout as HandleTextFunction: for "Quest none Name" it reports
            // Name. No once-only flag is checked here.
            quest = "";
            if (function == "")
            {
                return false;
            }
            
            string[] functionWithParams = Regex.Split(function, @"\s+");
            string command = functionWithParams[0];

            if (command == "Quest")
            {
                quest = functionWithParams[2];
                return true;
            }
            else
            {
                return false;
            }
        }
        
        public void CompleteQuest()
        {
            dialogueTree.CompleteQuest();
        }
        

        #region UI

        /// <summary>
        /// Set by OpenUI and cleared by CloseUI; the dialogue end handler in Awake reads it.
        /// </summary>
        protected bool uiOpen = false;
        public void OpenUI()
        {
            uiOpen = true;
            UIHandler.Instance.OpenUI(ui, transform);
        }

        public virtual void CloseUI()
        {
            uiOpen = false;
            UIHandler.Instance.CloseExternalUI(ui);
        }

        #endregion


        #region Generation

        public void GeneratePath()
        {
            // Leaves NPCPath unchanged when no walk cycle is assigned.
            if (!walkCycle)
            {
                return;
            }
            NPCPath = walkCycle.GetQualifyingNPCPath();
        }

        public bool GenerateQuestAndCycle(bool guaranteeQuest = false, bool fromNewDay = false)
        {
            // fromNewDay clears the saved gift flag before gaveGiftForDay is reloaded, so gifting
            // is allowed again each new day. The return value is whether a quest was picked.
            if (fromNewDay)
            {
                GameSave.Instance.SetProgressBoolCharacter("GaveGift" + NPCName, false);
            }
            gaveGiftForDay = GameSave.Instance.GetProgressBoolCharacter("GaveGift" + NPCName);
            
            GenerateCycle();
            
            return GenerateRandomQuest(guaranteeQuest);
        }

        public void GenerateCycleOnly(bool fromNewDay = false)
        {
            // Same as GenerateQuestAndCycle without the quest roll, so _currentQuest keeps its
            // previous value.
            if (fromNewDay)
            {
                GameSave.Instance.SetProgressBoolCharacter("GaveGift" + NPCName, false);
            }
            gaveGiftForDay = GameSave.Instance.GetProgressBoolCharacter("GaveGift" + NPCName);
            
            GenerateCycle();
        }

        public void GenerateCycle()
        {
            // The animator is chosen first, so it matches current progress on every regeneration.
            GetAnimator();
            hasCycle = false;
            DialogueCycle specialDialogue = null;
            if (_dialogueCycles != null && Utilities.Chance(1.0f))
            {
                // Cycles are allowed when the saved "UsedDialogueCycle" int is below DayCycle.Day
                // - 1, or on day 1 while it is still 0. Example: a saved 3 allows a cycle on day 5
                // (3 < 4) but not on day 4 (3 < 3 fails). On day 1 with 0, 0 < 0 fails, so only
                // the second clause allows it.
                if (GameSave.Instance.GetProgressIntCharacter("UsedDialogueCycle" + NPCName) < DayCycle.Day - 1 ||
                    DayCycle.Day == 1 &&
                    GameSave.Instance.GetProgressIntCharacter("UsedDialogueCycle" + NPCName) == 0)
                {
                    _currentCycle = DialogueSelector.GetText(ref _dialogueCycles, NPCName, out specialDialogue);

                    // A null result falls through to the one-liners, and specialDialogue from this
                    // call can still supply them.
                    if (_currentCycle != null)
                    {
                        hasCycle = true;
                        return;
                    }
                }
            }

            // specialDialogue's one-liners replace the NPC's own only when that list exists and is
            // not empty; hasCycle stays false on this path.
            List<DialogueSelection> cycleToUse = specialDialogue is { oneLiners: not null } && specialDialogue.oneLiners.Count > 0
                ? specialDialogue.oneLiners
                : _oneLiners;
            
            _currentCycle = DialogueSelector.GetText(ref cycleToUse);
        }

        public bool GenerateRandomQuest(bool guaranteeQuest)
        {
            // Cleared first, so every false return leaves no quest pending.
            _currentQuest = null;
            
            if (_quests == null || _quests.Count <= 0)
            {
                return false;
            }
            
            // Without a guarantee, no quest is offered before the player has talked to this NPC. A
            // Utilities.Chance(0.5f) call that returns true also skips the quest.
            if (!guaranteeQuest && (!GameSave.Instance.GetProgressBoolCharacter("TalkedTo" + NPCName) || Utilities.Chance(0.5f)))
            {
                return false;
            }

            List<TextAsset> validQuests = new List<TextAsset>();

            // A quest qualifies when its name is not a set character flag, the player does not
            // hold it, and every character and world requirement flag is set; empty requirement
            // lists pass. One qualifying dialogue text is then drawn at random.
            foreach (QuestAsset quest in _quests)
            {
                // if it's already been turned in, don't allow it
                if (GameSave.Instance.GetProgressBoolCharacter(quest.name))
                {
                    continue;
                }
                // If it's already active, don't allow it
                if (Player.Instance.QuestList.HasQuest(quest.name))
                {
                    continue;
                }

                bool requirementsMet = true;
                
                // Check for character-level progress requirements
                foreach (var requirement in quest.characterProgressRequirements)
                {
                    if (!GameSave.Instance.GetProgressBoolCharacter(requirement.progressID))
                    {
                        requirementsMet = false;
                        break;
                    }
                }

                if (!requirementsMet)
                {
                    continue;
                }
                
                // Check for world-level progress requirements
                foreach (var requirement in quest.worldProgressRequirements)
                {
                    if (!GameSave.Instance.GetProgressBoolWorld(requirement.progressID))
                    {
                        requirementsMet = false;
                        break;
                    }
                }

                if (!requirementsMet)
                {
                    continue;
                }
                
                validQuests.Add(quest.questDialogueText);
            }

            _currentQuest = validQuests.Count < 1 ? null : validQuests[UnityEngine.Random.Range(0, validQuests.Count)];

            return _currentQuest != null;
        }

        public void QuestReadyToTurnIn(string quest, UnityAction onQuestTurnIn = null)
        {
            dialogueTree.QuestReadyToTurnIn(quest, onQuestTurnIn);
        }

        public void QuestNotReadyToTurnIn()
        {
            dialogueTree.QuestNotReadyToTurnIn();
        }
        
        public void SetOneLinersOnly()
        {
            // The quest and cycle lists are cleared in place, then regenerated. No quest can be
            // picked, and GetDialogueTree reparses whatever GenerateCycle leaves in _currentCycle.
            _quests.Clear();
            _dialogueCycles.Clear();
            GenerateQuestAndCycle();
            GetDialogueTree();
        }

        public void SetQuestList(List<QuestAsset> quests, UnityAction onQuestStart = null)
        {
            // The callback is added with +=, so callbacks from several calls build up until
            // EndInteract invokes and clears them after a quest starts. The guarantee skips the
            // talked-to and chance checks.
            _quests = quests;
            this.onQuestStart += onQuestStart;
            GenerateQuestAndCycle(true);
            GetDialogueTree();
        }

        #endregion
        
        #region Text Override
        public bool overrideText = false;
        public DialogueNode dialogueOverride;
        
        public void OverrideDialogue(DialogueNode dialogue)
        {
            // While set, Interact pushes this node instead of running the tree and skips the
            // TalkedTo flag.
            overrideText = true;
            dialogueOverride = dialogue;
        }

        public void CancelDialogueOverride()
        {
            // Only the flag is cleared; dialogueOverride keeps its node but is no longer used.
            overrideText = false;
        }
        
        public UnityAction onInteract;

        #endregion
        
        #region Movement Override
        protected override void Still()
        {
            // While watching, velocity is zeroed and OverrideFacingDirection is set, so facing
            // follows the player instead of movement.
            if (watchingPlayer)
            {
                OverrideFacingDirection = true;
                targetVelocity = Vector2.zero;
                _rigidBody.velocity = Vector2.zero;
                UpdateFacingDirection(Player.Instance.transform.position - transform.position);
            }
            else
            {
                OverrideFacingDirection = false;
                base.Still();
            }
        }
        
        protected override void Wander()
        {
            // Unlike the other two overrides, base.Wander is never called, so this NPC does not
            // wander even when it is not watching.
            if (watchingPlayer)
            {
                OverrideFacingDirection = true;
                targetVelocity = Vector2.zero;
                _rigidBody.velocity = Vector2.zero;
                UpdateFacingDirection(Player.Instance.transform.position - transform.position);
            }
            else
            {
                OverrideFacingDirection = false;
            }
        }
        
        public override void Pathing()
        {
            // Halting here while watching is what builds timeSpentWatchingPlayer, since Update
            // counts it only in the Pathing state.
            if (watchingPlayer)
            {
                OverrideFacingDirection = true;
                targetVelocity = Vector2.zero;
                _rigidBody.velocity = Vector2.zero;
                UpdateFacingDirection(Player.Instance.transform.position - transform.position);
            }
            else
            {
                OverrideFacingDirection = false;
                base.Pathing();
            }
        }
        #endregion

        private void GetAnimator()
        {
            // With no progress animator or no default, the current controller is kept. Entries are
            // tried in list order, and the first whose character and world tokens are all set
            // wins, so earlier entries take priority; an entry with no tokens matches at once.
            if (progressAnimator == null || progressAnimator.defaultAnimator == null)
            {
                return;
            }
            
            // Select the animator based on progress
            foreach (ProgressBasedAnimator pb in progressAnimator.animations)
            {
                bool tokensSatisfied = true;

                foreach (var token in pb.characterProgressToken)
                {
                    if (!GameSave.Instance.GetProgressBoolCharacter(token.progressID))
                    {
                        tokensSatisfied = false;
                        break;
                    }
                }

                if (!tokensSatisfied)
                {
                    continue;
                }

                foreach (var token in pb.worldProgressToken)
                {
                    if (!GameSave.Instance.GetProgressBoolWorld(token.progressID))
                    {
                        tokensSatisfied = false;
                        break;
                    }
                }

                if (!tokensSatisfied)
                {
                    continue;
                }

                // All Tokens are satisfied
                _animator.runtimeAnimatorController = pb.animator;
                return;
            }

            // Set default animator
            _animator.runtimeAnimatorController = progressAnimator.defaultAnimator;
        }
        
    }

    /// <summary>
    /// One progress-gated animator, applied only when every listed character and world progress
    /// flag is set.
    /// </summary>
    [System.Serializable]
    public class ProgressBasedAnimator
    {
        public List<Progress> characterProgressToken;
        public List<Progress> worldProgressToken;
        public RuntimeAnimatorController animator;
    }

    /// <summary>
    /// A fallback controller plus an ordered list of gated ones, read by GetAnimator whenever a
    /// cycle is generated.
    /// </summary>
    [System.Serializable]
    public class ProgressBasedAnimations
    {
        public RuntimeAnimatorController defaultAnimator;
        public List<ProgressBasedAnimator> animations;
    }
}
