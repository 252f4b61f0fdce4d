using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// The character the user plays: walks and jumps from the keyboard, holds the item of the
    /// selected action bar slot, spends money, mana and health, sleeps at the end of the day and
    /// carries the camera. The local character becomes Instance once it is initialized as the
    /// owner; the main menu's walking preview never does.
    /// </summary>
    public class Player : Character, IStatUser, IAggroGenerator, IDamageReceiver
    {
        public static Player Instance;

        /// <summary>
        /// Raised once the local player has finished initializing, for scripts that woke first.
        /// </summary>
        public static UnityAction OnPlayerInitializedAsOwner;
        public static UnityAction OnEnterCombat;
        public static UnityAction OnExitCombat;
        /// <summary>
        /// Raised the first time the character holds a melee weapon.
        /// </summary>
        public static UnityAction OnObtainedWeapon;
        public static UnityAction onAirSkip;
        /// <summary>
        /// Raised when a night's sleep is over, whether the overnight screen was shown or skipped.
        /// </summary>
        public static UnityAction onCompleteSleep;
        /// <summary>
        /// Held items and the two spell slots broadcast their use through these, with the mouse
        /// offset and an optional payload, so other clients can replay it.
        /// </summary>
        public static UnityAction<Vector2, byte[]> useEvent;
        public static UnityAction<Vector2, byte[]> spell1Event;
        public static UnityAction<Vector2, byte[]> spell2Event;

        private const string DialoguePause = "dialogue";
        private const string SleepPause = "sleep";
        private const string PetPause = "pet";

        [SerializeField] private float _moveSpeed = 5f;
        [SerializeField] private float _jumpPower = 10f;
        [SerializeField] private float _jumpDuration = 1.25f;
        /// <summary>
        /// Seconds without a hit after which the player counts as out of combat.
        /// </summary>
        [SerializeField] private float _combatDuration = 5f;
        /// <summary>
        /// How long petting an animal holds the player still.
        /// </summary>
        [SerializeField] private float _petDuration = 0.5f;
        /// <summary>
        /// Seconds a zoom change eases over when SetZoom is asked to animate.
        /// </summary>
        [SerializeField] private float _zoomDuration = 0.25f;
        /// <summary>
        /// The character's own stats before save bonuses, skills and armor are added.
        /// </summary>
        [SerializeField] private List<Stat> _baseStats = new List<Stat>();

        public Direction facingDirection = Direction.South;
        /// <summary>
        /// The last vertical facing (North or South), kept while walking sideways so north and
        /// south portals still accept a diagonal approach.
        /// </summary>
        public Direction northSouthFacingDirection = Direction.South;
        public bool rotateChestDirection;
        public List<FloatRef> moveSpeedMultipliers = new List<FloatRef>();
        /// <summary>
        /// Multiply the time spent in the air: 2 makes a jump fall half as fast.
        /// </summary>
        public List<FloatRef> jumpMultipliers = new List<FloatRef>();
        public UnityAction OnLand;

        private readonly HashSet<string> _pauseObjects = new HashSet<string>();
        private Stats _stats;
        private Rigidbody2D _rigidbody;
        private Vector2 _velocity;
        private Vector3 _graphicsRestLocalPosition;
        private float _jumpHeight;
        private float _currentJumpPower;
        private bool _jumping;

        private PlayerInventory _inventory;
        private QuestList _questList;
        private PlayerAnimationLayers _animationLayers;
        private PlayerInteractions _interactions;
        private CameraController _cameraController;
        private Camera _camera;
        private Vector3 _cameraOffset;
        private Tween _cameraTween;
        private Tween _zoomTween;
        private float _cameraZoomLevel;
        private float _settingsZoomLevel;
        private SkillStats _skillStats;

        private int _equippedItemID;
        private UseItem _useItem;
        private readonly Dictionary<int, SpellUseItem> _spells = new Dictionary<int, SpellUseItem>();
        private PlayerAnimation _playerAnimation;

        private PlayerMount _mount;
        private PlayerMount _mountSource;

        private Coroutine _pathRoutine;
        private bool _onPath;

        private float _lastHitTime;
        private bool _inCombat;
        private float _health;
        private float _mana;

        /// <summary>
        /// The id the network knows this player by; 0 for the single-player character.
        /// </summary>
        public uint ID => NetworkObject != null ? NetworkObject.Owner.NetworkId : 0;

        /// <summary>
        /// Whether this machine controls the character. The single-player character is always
        /// local; a networked one is controlled by the machine that owns its network object.
        /// </summary>
        public bool IsOwner => NetworkObject == null || NetworkObject.IsOwner;

        private BeardedManStudios.Forge.Networking.Generated.PlayerNetworkObject NetworkObject
        {
            get
            {
                NetworkPlayer networkPlayer = GetComponent<NetworkPlayer>();
                return networkPlayer ? networkPlayer.networkObject : null;
            }
        }

        public PlayerInventory Inventory
        {
            get
            {
                if (!_inventory)
                {
                    _inventory = GetComponentInChildren<PlayerInventory>(true);
                }
                return _inventory;
            }
        }

        public QuestList QuestList
        {
            get
            {
                if (!_questList)
                {
                    _questList = GetComponentInChildren<QuestList>(true);
                }
                return _questList;
            }
        }

        public PlayerAnimationLayers AnimationLayers
        {
            get
            {
                if (!_animationLayers)
                {
                    _animationLayers = GetComponentInChildren<PlayerAnimationLayers>(true);
                }
                return _animationLayers;
            }
        }

        public PlayerInteractions Interactions
        {
            get
            {
                if (!_interactions)
                {
                    _interactions = GetComponentInChildren<PlayerInteractions>(true);
                }
                return _interactions;
            }
        }

        public CameraController CameraController => _cameraController;

        public Transform Transform => transform;

        /// <summary>
        /// Where the player stands, unrounded, in tile units (world y divided by √2), as the mouse's
        /// tile position is.
        /// </summary>
        public Vector2 ExactPosition => new Vector2(transform.position.x, transform.position.y / Constants.SQRT_TWO);

        /// <summary>
        /// The tile the player stands on.
        /// </summary>
        public Vector2Int Position => new Vector2Int((int)Math.Floor(transform.position.x), (int)Math.Floor(transform.position.y / Constants.SQRT_TWO));

        /// <summary>
        /// Where the drawn character is, including the height of a jump.
        /// </summary>
        public Vector3 GraphicsPosition => Graphics ? Graphics.position : transform.position;

        public Vector2 ExactGraphicsPosition => new Vector2(GraphicsPosition.x, GraphicsPosition.y / Constants.SQRT_TWO);

        public Vector3 HitPosition => GraphicsPosition;

        public Vector2 Velocity => _velocity;

        /// <summary>
        /// The movement keys held this frame, as a vector of length 0 or 1.
        /// </summary>
        public Vector2 input { get; private set; }

        public bool Grounded => !_jumping;

        public bool FreezeWalkAnimations { get; set; }

        public bool FreezeJumpAnimation { get; set; }

        public bool Invincible { get; set; }

        public bool Paused => _pauseObjects.Count > 0;

        public float Health => _health;

        public float Mana => _mana;

        public float WoodcuttingSkill => GetStat(StatType.ExplorationSkill);

        public bool Sleeping { get; private set; }

        /// <summary>
        /// Set once the player has dismissed the overnight screen.
        /// </summary>
        public bool CompleteOvernight { get; set; }

        /// <summary>
        /// Asleep, or the play settings do not ask for a bed, so midnight can end the day.
        /// </summary>
        public bool ReadyToSleep => Sleeping || (PlaySettingsManager.Instance && !PlaySettingsManager.PlaySettings.requireBed);

        public Pet PlayerPet { get; private set; }

        public bool Mounted => _mount && _mount.OnMount;

        /// <summary>
        /// The cart the player rides; a riding player sits under the cart in the hierarchy.
        /// </summary>
        public Cart MineCart => transform.parent ? transform.parent.GetComponentInParent<Cart>() : null;

        public bool InMineCart => MineCart;

        public bool IsFishing => _useItem is FishingRod fishingRod && fishingRod.BobberInWater;

        /// <summary>
        /// The orthographic size of the player camera; 22.5 divided by the zoom setting.
        /// </summary>
        public float CameraZoomLevel
        {
            get => _cameraZoomLevel;
            set
            {
                _zoomTween?.Kill();
                ApplyCameraZoom(value);
            }
        }

        /// <summary>
        /// While set, SetZoom only remembers the setting and leaves the camera to whoever set it.
        /// </summary>
        public bool OverrideCameraZoomLevel { get; set; }

        /// <summary>
        /// The action bar slot whose item is held: the one last chosen in the inventory.
        /// </summary>
        public int ItemIndex => Inventory ? Inventory.ActionBarSlot : 0;

        /// <summary>
        /// The item in the selected action bar slot, or null when there is none.
        /// </summary>
        public Item CurrentItem
        {
            get
            {
                PlayerInventory inventory = Inventory;
                int index = ItemIndex;
                if (!inventory || inventory.Items == null || index < 0 || index >= inventory.Items.Count)
                {
                    return null;
                }
                return inventory.Items[index].item;
            }
        }

        /// <summary>
        /// The id of the held item, 0 for an empty hand.
        /// </summary>
        public int Item
        {
            get
            {
                global::Wish.Item item = CurrentItem;
                return item != null ? item.ID() : 0;
            }
        }

        /// <summary>
        /// The behaviour of the held item, kept in step with the selected slot.
        /// </summary>
        public UseItem UseItem
        {
            get
            {
                RefreshUseItem();
                return _useItem;
            }
        }

        public bool CanUseUseItem => _useItem && !Paused && !Sleeping;

        private CharacterData CharacterSave => GameSave.Instance && GameSave.Instance.CurrentSave != null ? GameSave.Instance.CurrentSave.characterData : null;

        private bool IsMainMenuPlayer => MainMenuController.Instance && MainMenuController.Instance.mainMenuPlayerController == this;

        protected override void Awake()
        {
            base.Awake();
            if (!graphics)
            {
                graphics = transform;
            }
            _graphicsRestLocalPosition = graphics == transform ? Vector3.zero : graphics.localPosition;
            _rigidbody = GetComponent<Rigidbody2D>();
            _animator = GetComponent<Animator>();
            if (!_animator && graphics)
            {
                _animator = graphics.GetComponentInChildren<Animator>();
            }
            _stats = new Stats(_baseStats);
            _skillStats = GetComponentInChildren<SkillStats>(true);
            _cameraController = GetComponentInChildren<CameraController>(true);
            if (!_cameraController)
            {
                _cameraController = FindObjectOfType<CameraController>();
            }
            if (_cameraController)
            {
                _camera = _cameraController.GetComponentInChildren<Camera>(true);
                _cameraOffset = _cameraController.transform.position - transform.position;
                if (_camera)
                {
                    _cameraZoomLevel = _camera.orthographicSize;
                    _settingsZoomLevel = _cameraZoomLevel;
                }
            }
        }

        /// <summary>
        /// The controlling player opens PlayerInput (all allow flags on, no blockers) before it
        /// reads any button; the game's player then initializes as the owner.
        /// </summary>
        private void Start()
        {
            if (!IsOwner)
            {
                return;
            }
            PlayerInput.ResetInput();
            if (!IsMainMenuPlayer)
            {
                InitializeAsOwner();
            }
        }

        /// <summary>
        /// Makes this the local player: sets Instance, runs every IPlayerOwnerInitialized below
        /// it, loads the saved inventory and held quests, dresses the character, applies the zoom
        /// setting, fills health and mana, then raises OnPlayerInitializedAsOwner. Its pet comes
        /// back once the loaded world has put the player in place.
        /// </summary>
        private void InitializeAsOwner()
        {
            Instance = this;

            foreach (IPlayerOwnerInitialized initialized in GetComponentsInChildren<IPlayerOwnerInitialized>(true))
            {
                initialized.Initialize();
            }

            CharacterData character = CharacterSave;
            if (character != null)
            {
                if (Inventory)
                {
                    GameSave.Instance.LoadPlayerInventory();
                }
                if (QuestList)
                {
                    GameSave.Instance.LoadQuests(QuestList);
                }
                if (CharacterClothingStyles.Instance && AnimationLayers)
                {
                    CharacterClothingStyles.Instance.SetCharacterStyles(AnimationLayers, character);
                }
                if (character.pet != null)
                {
                    ScenePortalManager.onLoadedWorld += SpawnSavedPet;
                }
            }

            if (Settings.UserSettings != null)
            {
                SetZoom(Settings.Zoom, false);
            }

            _health = GetStat(StatType.Health);
            _mana = GetStat(StatType.Mana);
            RefreshUseItem();

            OnPlayerInitializedAsOwner?.Invoke();
        }

        private void SpawnSavedPet()
        {
            ScenePortalManager.onLoadedWorld -= SpawnSavedPet;
            CharacterData character = CharacterSave;
            if (this && character?.pet != null && SingletonBehaviour<PetManager>.Instance)
            {
                SingletonBehaviour<PetManager>.Instance.SpawnPet(this, character.pet);
            }
        }

        /// <summary>
        /// Dresses this player as the given character for the main menu, where it walks around
        /// without becoming the game's player.
        /// </summary>
        public void InitializeAsMainMenuPlayer(CharacterData characterData)
        {
            if (CharacterClothingStyles.Instance && AnimationLayers)
            {
                CharacterClothingStyles.Instance.SetCharacterStyles(AnimationLayers, characterData);
            }
        }

        private void Update()
        {
            if (!IsOwner)
            {
                return;
            }

            ReleaseFinishedDialoguePause();

            if (this == Instance)
            {
                RefreshUseItem();
                Regenerate();
                UpdateCombat();
            }

            if (_onPath)
            {
                HandleAnimations();
                return;
            }

            input = ReadMovementInput();
            Move(input);

            if (this == Instance)
            {
                HandleActionBarInput();
                HandleUseInput();
                HandleInteractInput();
            }

            if (CanAct() && Grounded && PlayerInput.GetButtonDown(Button.Jump))
            {
                Jump(1f);
            }

            HandleAnimations();
        }

        private void LateUpdate()
        {
            UpdateJump();
        }

        private void OnDestroy()
        {
            if (PlayerPet)
            {
                Destroy(PlayerPet.gameObject);
            }
            if (Instance == this)
            {
                Instance = null;
            }
        }

        #region Movement

        private bool CanAct()
        {
            if (Paused || Sleeping || InMineCart)
            {
                return false;
            }
            return PlayerInput.AllowInput;
        }

        /// <summary>
        /// WASD always, the arrow keys only while PlayerInput allows them; nothing while paused or
        /// while movement is blocked.
        /// </summary>
        private Vector2 ReadMovementInput()
        {
            if (!CanAct() || !PlayerInput.AllowMovement)
            {
                return Vector2.zero;
            }

            bool arrows = PlayerInput.AllowArrowKeys;
            float x = 0f;
            float y = 0f;
            if (Input.GetKey(KeyCode.D) || (arrows && Input.GetKey(KeyCode.RightArrow)))
            {
                x += 1f;
            }
            if (Input.GetKey(KeyCode.A) || (arrows && Input.GetKey(KeyCode.LeftArrow)))
            {
                x -= 1f;
            }
            if (Input.GetKey(KeyCode.W) || (arrows && Input.GetKey(KeyCode.UpArrow)))
            {
                y += 1f;
            }
            if (Input.GetKey(KeyCode.S) || (arrows && Input.GetKey(KeyCode.DownArrow)))
            {
                y -= 1f;
            }
            Vector2 direction = new Vector2(x, y);
            return direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
        }

        /// <summary>
        /// Base speed raised by the Movespeed stat and scaled by every multiplier (a mount adds
        /// one).
        /// </summary>
        private float MoveSpeed()
        {
            float speed = _moveSpeed * (1f + GetStat(StatType.Movespeed));
            foreach (FloatRef multiplier in moveSpeedMultipliers)
            {
                speed *= multiplier.value;
            }
            return speed;
        }

        private void Move(Vector2 direction)
        {
            SetVelocity(direction * MoveSpeed());
            if (direction.sqrMagnitude > 0f)
            {
                Face(direction);
            }
        }

        /// <summary>
        /// Moves through the Rigidbody2D when there is one, otherwise straight through the
        /// transform.
        /// </summary>
        private void SetVelocity(Vector2 velocity)
        {
            _velocity = velocity;
            if (_rigidbody)
            {
                _rigidbody.velocity = velocity;
            }
            else if (velocity.sqrMagnitude > 0f)
            {
                transform.position += (Vector3)(velocity * Time.deltaTime);
            }
        }

        /// <summary>
        /// Sideways movement decides the facing when it is at least as strong as vertical
        /// movement; the vertical part is still kept in northSouthFacingDirection. A held player
        /// animation keeps its own facing.
        /// </summary>
        private void Face(Vector2 direction)
        {
            if (direction.y > 0f)
            {
                northSouthFacingDirection = Direction.North;
            }
            else if (direction.y < 0f)
            {
                northSouthFacingDirection = Direction.South;
            }

            if (_playerAnimation != null)
            {
                return;
            }

            if (Mathf.Abs(direction.x) >= Mathf.Abs(direction.y) && direction.x != 0f)
            {
                facingDirection = direction.x > 0f ? Direction.East : Direction.West;
            }
            else if (direction.y != 0f)
            {
                facingDirection = direction.y > 0f ? Direction.North : Direction.South;
            }
        }

        /// <summary>
        /// Puts the player at a spot at once, keeping its depth, and stops it there.
        /// </summary>
        public void SetPosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
            SetVelocity(Vector2.zero);
        }

        /// <summary>
        /// Walks the player through the points at the given speed, ignoring the keyboard. A point
        /// marked teleport is jumped to; each point's action runs on arrival and onComplete after
        /// the last.
        /// </summary>
        public void SetFullPath(List<PathDescription> path, float speed, UnityAction onComplete = null)
        {
            StopPath();
            _pathRoutine = StartCoroutine(FullPathRoutine(path, speed, onComplete));
        }

        /// <summary>
        /// Ends a walk started by SetFullPath where the player is, without calling its onComplete.
        /// </summary>
        public void StopPath()
        {
            if (_pathRoutine != null)
            {
                StopCoroutine(_pathRoutine);
                _pathRoutine = null;
            }
            if (_onPath)
            {
                _onPath = false;
                input = Vector2.zero;
                SetVelocity(Vector2.zero);
            }
        }

        private IEnumerator FullPathRoutine(List<PathDescription> path, float speed, UnityAction onComplete)
        {
            _onPath = true;
            foreach (PathDescription point in path)
            {
                if (point.teleport)
                {
                    SetPosition(point.location);
                }
                else
                {
                    while (true)
                    {
                        Vector2 toTarget = point.location - (Vector2)transform.position;
                        float step = speed * Time.deltaTime;
                        if (toTarget.magnitude <= step)
                        {
                            SetPosition(point.location);
                            break;
                        }
                        Vector2 direction = toTarget.normalized;
                        input = direction;
                        Face(direction);
                        _velocity = direction * speed;
                        if (_rigidbody)
                        {
                            _rigidbody.velocity = Vector2.zero;
                        }
                        Vector2 next = (Vector2)transform.position + direction * step;
                        transform.position = new Vector3(next.x, next.y, transform.position.z);
                        yield return null;
                    }
                }
                point.action?.Invoke();
            }
            _onPath = false;
            _pathRoutine = null;
            input = Vector2.zero;
            SetVelocity(Vector2.zero);
            onComplete?.Invoke();
        }

        #endregion

        #region Jump

        /// <summary>
        /// Leaves the ground with the jump power times the multiplier, raised by the Jump stat.
        /// </summary>
        public void Jump(float multiplier)
        {
            _currentJumpPower = _jumpPower * multiplier * (1f + GetStat(StatType.Jump));
            _jumping = true;
        }

        /// <summary>
        /// Rises and falls like EntityMovement: the upward speed drops by 60/_jumpDuration per
        /// second, slowed by the jump multipliers. Touching down raises OnLand.
        /// </summary>
        private void UpdateJump()
        {
            if (_jumping)
            {
                float airMultiplier = 1f;
                foreach (FloatRef multiplier in jumpMultipliers)
                {
                    airMultiplier *= multiplier.value;
                }
                _jumpHeight += _currentJumpPower * Time.deltaTime;
                _currentJumpPower -= Time.deltaTime / _jumpDuration * 60f / Mathf.Max(airMultiplier, 0.1f);
                if (_jumpHeight <= 0f)
                {
                    _jumpHeight = 0f;
                    _currentJumpPower = 0f;
                    _jumping = false;
                    OnLand?.Invoke();
                }
            }

            if (graphics && graphics != transform)
            {
                // Height is drawn as a step toward the camera, along -z.
                graphics.localPosition = _graphicsRestLocalPosition + new Vector3(0f, 0f, -_jumpHeight);
            }
        }

        #endregion

        #region Items and input

        /// <summary>
        /// Number keys pick the action bar slot unless changing items is blocked.
        /// </summary>
        private void HandleActionBarInput()
        {
            if (!CanAct() || !PlayerInput.AllowChangeActionBarItem || !Inventory)
            {
                return;
            }
            for (int slot = 0; slot < 10; slot++)
            {
                if (PlayerInput.GetButtonDown(Button.InventorySlot1 + slot))
                {
                    Inventory.SetActionBarSlot(slot);
                    RefreshUseItem();
                    return;
                }
            }
        }

        /// <summary>
        /// The swing button drives the held item (UseDown1 on press, Use1 while held, UseUp1 on
        /// release); the spell buttons drive the item in their slot the same way.
        /// </summary>
        private void HandleUseInput()
        {
            bool blocked = !CanAct() || UIHandler.InventoryOpen;

            if (_useItem)
            {
                if (!blocked && PlayerInput.GetButtonDown(Button.Swing))
                {
                    _useItem.UseDown1();
                }
                if (!blocked && PlayerInput.GetButton(Button.Swing))
                {
                    _useItem.Use1();
                }
                if (PlayerInput.GetButtonUp(Button.Swing, true))
                {
                    _useItem.UseUp1();
                }
            }

            UseSpell(1, Button.Spell1, blocked);
            UseSpell(2, Button.Spell2, blocked);
        }

        private void UseSpell(int slot, Button button, bool blocked)
        {
            if (!_spells.TryGetValue(slot, out SpellUseItem spell) || !spell)
            {
                return;
            }
            if (!blocked && PlayerInput.GetButtonDown(button))
            {
                spell.UseDown1();
            }
            if (!blocked && PlayerInput.GetButton(button))
            {
                spell.Use1();
            }
            if (PlayerInput.GetButtonUp(button, true))
            {
                spell.UseUp1();
            }
        }

        /// <summary>
        /// The interact button acts on the nearest interactable.
        /// </summary>
        private void HandleInteractInput()
        {
            if (!CanAct() || !Interactions || !PlayerInput.GetButtonDown(Button.Interact))
            {
                return;
            }
            IInteractable target = Interactions.FirstInteractable;
            if (target != null)
            {
                target.Interact(Interactions.GetInteractionType());
            }
        }

        /// <summary>
        /// Keeps the held item's behaviour in step with the selected slot: when the item id there
        /// changes, the old behaviour is removed and the new item's useItem is created under the
        /// player.
        /// </summary>
        private void RefreshUseItem()
        {
            int id = Item;
            if (id == _equippedItemID && (_useItem || id == 0))
            {
                return;
            }
            _equippedItemID = id;

            if (_useItem)
            {
                Destroy(_useItem.gameObject);
                _useItem = null;
            }
            if (id == 0)
            {
                return;
            }

            ItemData itemData = ItemDatabase.GetItemData(id);
            UseItem prefab = itemData ? itemData.useItem : null;
            if (!prefab)
            {
                return;
            }
            _useItem = Instantiate(prefab, transform);
            ApplyPlayerAnimationToUseItem();

            // The first melee weapon held marks the character as armed.
            if (_useItem is Weapon && !(_useItem is Tool) && !(_useItem is SpellUseItem) && this == Instance && CharacterSave != null
                && !GameSave.Instance.GetProgressBoolCharacter("ObtainedWeapon"))
            {
                GameSave.Instance.SetProgressBoolCharacter("ObtainedWeapon", true);
                OnObtainedWeapon?.Invoke();
            }
        }

        /// <summary>
        /// Puts the spell item with this id in spell slot 1 or 2, replacing what was there.
        /// </summary>
        public void SetSpell(ushort item, int spellSlot)
        {
            if (_spells.TryGetValue(spellSlot, out SpellUseItem old) && old)
            {
                Destroy(old.gameObject);
            }
            _spells.Remove(spellSlot);

            ItemData itemData = ItemDatabase.GetItemData(item);
            SpellUseItem prefab = itemData ? itemData.useItem as SpellUseItem : null;
            if (!prefab)
            {
                return;
            }
            SpellUseItem spell = Instantiate(prefab, transform);
            spell.SpellSlot = (byte)spellSlot;
            _spells[spellSlot] = spell;
        }

        /// <summary>
        /// Puts one new item of this kind in the inventory.
        /// </summary>
        public void Pickup(ItemData itemData)
        {
            Inventory.AddItem(itemData.GenerateItem(), 1, true);
        }

        #endregion

        #region Animation

        /// <summary>
        /// Holds a pose (facing, swing, grip) until CancelPlayerAnimation; walking does not turn
        /// the player meanwhile.
        /// </summary>
        public void SetPlayerAnimation(PlayerAnimation playerAnimation)
        {
            _playerAnimation = playerAnimation;
            facingDirection = playerAnimation.facingDirection;
            ApplyPlayerAnimationToUseItem();
            HandleAnimations();
        }

        public void CancelPlayerAnimation()
        {
            _playerAnimation = null;
            ApplyPlayerAnimationToUseItem();
            HandleAnimations();
        }

        /// <summary>
        /// A pose asking to hide the held item stops drawing it.
        /// </summary>
        private void ApplyPlayerAnimationToUseItem()
        {
            if (!_useItem)
            {
                return;
            }
            bool hide = _playerAnimation != null && _playerAnimation.hideUseItem;
            foreach (Renderer itemRenderer in _useItem.GetComponentsInChildren<Renderer>(true))
            {
                itemRenderer.enabled = !hide;
            }
        }

        /// <summary>
        /// Pets an animal: a short push pose that holds the player still.
        /// </summary>
        public void Pet()
        {
            AddPauseObject(PetPause);
            SetPlayerAnimation(new PlayerAnimation
            {
                facingDirection = facingDirection,
                hold = WeaponHold.NoGrip,
                swing = SwingAnimation.Push
            });
            DOVirtual.DelayedCall(_petDuration, () =>
            {
                RemovePauseObject(PetPause);
                CancelPlayerAnimation();
            });
        }

        /// <summary>
        /// Feeds the animator the facing, walking speed, ground contact and held pose. A mount
        /// freezes the walk and jump animations.
        /// </summary>
        protected override void HandleAnimations()
        {
            if (!_animator)
            {
                return;
            }
            _animator.SetInteger("Direction", (int)facingDirection);
            _animator.SetFloat("Speed", FreezeWalkAnimations ? 0f : _velocity.magnitude);
            _animator.SetBool("Grounded", FreezeJumpAnimation || Grounded);
            _animator.SetInteger("Swing", _playerAnimation != null ? (int)_playerAnimation.swing : (int)SwingAnimation.None);
            _animator.SetInteger("Hold", _playerAnimation != null ? (int)_playerAnimation.hold : (int)WeaponHold.NoGrip);
        }

        public void HideGraphics()
        {
            if (graphics && graphics != transform)
            {
                graphics.gameObject.SetActive(false);
            }
        }

        public void ShowGraphics()
        {
            if (graphics && graphics != transform)
            {
                graphics.gameObject.SetActive(true);
            }
        }

        #endregion

        #region Pause

        /// <summary>
        /// Each caller pauses under its own id; the player moves and uses items again once every
        /// id is removed.
        /// </summary>
        public void AddPauseObject(string id)
        {
            _pauseObjects.Add(id);
            input = Vector2.zero;
            SetVelocity(Vector2.zero);
        }

        public void RemovePauseObject(string id)
        {
            _pauseObjects.Remove(id);
        }

        /// <summary>
        /// Holds the player for the dialogue that has just opened; released when it closes.
        /// </summary>
        public void Pause()
        {
            AddPauseObject(DialoguePause);
        }

        /// <summary>
        /// Shows one line of dialogue and keeps the player paused under the id until it closes.
        /// </summary>
        public void PausePlayerWithDialogue(string id, string text)
        {
            AddPauseObject(id);
            DialogueController.Instance.SetDefaultBox("");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string> { text }
            }, () =>
            {
                RemovePauseObject(id);
            }, true);
        }

        private void ReleaseFinishedDialoguePause()
        {
            if (_pauseObjects.Contains(DialoguePause) && !(DialogueController.Instance != null && DialogueController.Instance.DialogueOnGoing))
            {
                RemovePauseObject(DialoguePause);
            }
        }

        #endregion

        #region Stats, health and mana

        /// <summary>
        /// The base stat plus the save's stat bonuses, learned skills and the stats of the armor
        /// worn.
        /// </summary>
        public float GetStat(StatType statType)
        {
            Stats total = new Stats();
            total.Add(_stats ?? new Stats(_baseStats));

            CharacterData character = CharacterSave;
            if (character != null)
            {
                if (character.StatBonuses.TryGetValue(statType, out float bonus))
                {
                    total.Add(statType, bonus);
                }
                if (_skillStats && Instance)
                {
                    total.Add(statType, _skillStats.GetStat(statType));
                }
            }

            PlayerInventory inventory = Inventory;
            if (inventory && inventory.Items != null)
            {
                foreach (ArmorType armorType in Enum.GetValues(typeof(ArmorType)))
                {
                    int index = PlayerInventory.GetIndexByArmorType(armorType);
                    if (index < 0 || index >= inventory.Items.Count)
                    {
                        continue;
                    }
                    if (inventory.Items[index].item is ArmorItem armor && armor.Stats != null)
                    {
                        foreach (Stat stat in armor.Stats)
                        {
                            total.Add(stat);
                        }
                    }
                }
            }

            return total.GetStat(statType);
        }

        /// <summary>
        /// Health and mana refill by their regen stats each second, up to their stat maximum.
        /// </summary>
        private void Regenerate()
        {
            _health = Mathf.Min(_health + GetStat(StatType.HealthRegen) * Time.deltaTime, Mathf.Max(_health, GetStat(StatType.Health)));
            _mana = Mathf.Min(_mana + GetStat(StatType.ManaRegen) * Time.deltaTime, Mathf.Max(_mana, GetStat(StatType.Mana)));
        }

        public void Heal(float amount)
        {
            _health = Mathf.Clamp(_health + amount, 0f, Mathf.Max(_health, GetStat(StatType.Health)));
        }

        public void AddMana(float amount)
        {
            _mana = Mathf.Clamp(_mana + amount, 0f, Mathf.Max(_mana, GetStat(StatType.Mana)));
        }

        /// <summary>
        /// Spends mana, never below zero; callers check Mana first.
        /// </summary>
        public void UseMana(float amount)
        {
            _mana = Mathf.Max(0f, _mana - amount);
        }

        public void AddEXP(ProfessionType professionType, float amount)
        {
            GameSave.Instance.CurrentSave.characterData.AddExp(professionType, amount);
        }

        /// <summary>
        /// Enemy damage, reduced by Defense and DamageReduction, comes off health. Anything else,
        /// or any hit while invincible or asleep, misses.
        /// </summary>
        public DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            if (damageInfo.damageType != DamageType.Enemy || Invincible || Sleeping)
            {
                return new DamageHit { hit = false, damageTaken = 0f };
            }
            float damage = DamageCalculator.CalculateFinalDamage(damageInfo.damage, GetStat(StatType.Defense), GetStat(StatType.DamageReduction));
            _health = Mathf.Max(0f, _health - damage);
            return new DamageHit { hit = true, damageTaken = damage };
        }

        /// <summary>
        /// Records a hit given or taken at this time; the first one enters combat.
        /// </summary>
        public void Hit(float time)
        {
            _lastHitTime = time;
            if (!_inCombat)
            {
                _inCombat = true;
                OnEnterCombat?.Invoke();
            }
        }

        private void UpdateCombat()
        {
            if (_inCombat && Time.time > _lastHitTime + _combatDuration)
            {
                _inCombat = false;
                OnExitCombat?.Invoke();
            }
        }

        #endregion

        #region Money

        /// <summary>
        /// Coins, orbs and tickets belong to the world save; the change is sent to the other
        /// players and floats above this player's head.
        /// </summary>
        public void AddMoney(int amount)
        {
            GameSave.Instance.AddCoins(ID, amount, true);
            if (FloatingTextManager.Instance != null)
            {
                FloatingTextManager.Instance.SpawnFloatingGoldText(amount, GraphicsPosition + new Vector3(0, 3, 0));
            }
        }

        public void AddOrbs(int amount)
        {
            GameSave.Instance.AddOrbs(ID, amount, true);
            if (FloatingTextManager.Instance != null)
            {
                FloatingTextManager.Instance.SpawnFloatingOrbsText(amount, GraphicsPosition + new Vector3(0, 3, 0));
            }
        }

        public void AddTickets(int amount)
        {
            GameSave.Instance.AddTickets(ID, amount, true);
            if (FloatingTextManager.Instance != null)
            {
                FloatingTextManager.Instance.SpawnFloatingTicketsText(amount, GraphicsPosition + new Vector3(0, 3, 0));
            }
        }

        /// <summary>
        /// Puts a letter in the character's mailbox unless it is already waiting there.
        /// </summary>
        public void SendMail(MailAsset mail)
        {
            Dictionary<string, MailData> mailbox = GameSave.Instance.CurrentSave.characterData.Mail;
            if (mailbox.ContainsKey(mail.name))
            {
                return;
            }
            List<ItemAmount> items = new List<ItemAmount>();
            if (mail.items != null)
            {
                foreach (ItemInfo itemInfo in mail.items)
                {
                    items.Add(new ItemAmount { item = itemInfo.item.GenerateItem(), amount = itemInfo.amount });
                }
            }
            mailbox[mail.name] = new MailData { items = items };
        }

        #endregion

        #region Sleep

        /// <summary>
        /// The day has ended: the player falls asleep where it stands and the overnight screen
        /// opens. FinishSleeping wakes it.
        /// </summary>
        public void PassOut()
        {
            Sleeping = true;
            CompleteOvernight = false;
            AddPauseObject(SleepPause);
            UIHandler.Instance.ShowOvernightUI();
        }

        /// <summary>
        /// The day ended with the end-of-day screen turned off: the night passes at once.
        /// </summary>
        public void SkipSleep()
        {
            FinishSleeping();
        }

        /// <summary>
        /// Runs the overnight pass (the world's on the host or in single player, then the
        /// character's), starts the next day at its morning hour, wakes the player and raises
        /// onCompleteSleep.
        /// </summary>
        public void FinishSleeping()
        {
            Sleeping = false;
            CompleteOvernight = false;
            RemovePauseObject(SleepPause);
            if (SingletonBehaviour<DayCycle>.Instance)
            {
                if (GameManager.Owner)
                {
                    SingletonBehaviour<WorldController>.Instance.UpdateWorldForOverNight();
                }
                SingletonBehaviour<WorldController>.Instance.UpdateCharacterOvernight();
                SingletonBehaviour<DayCycle>.Instance.GoToNextDay();
                SingletonBehaviour<DayCycle>.Instance.DayEnding = false;
            }
            onCompleteSleep?.Invoke();
        }

        #endregion

        #region Pet and mount

        public void SetPet(Pet pet)
        {
            PlayerPet = pet;
        }

        /// <summary>
        /// Makes this mount the one the whistle summons, replacing (and dismounting) any other.
        /// </summary>
        public void ChangeMount(PlayerMount mount)
        {
            if (_mount && _mountSource == mount)
            {
                return;
            }
            if (_mount)
            {
                if (_mount.OnMount)
                {
                    _mount.UnMount();
                }
                Destroy(_mount.gameObject);
            }
            _mountSource = mount;
            _mount = Instantiate(mount, transform);
            _mount.transform.localPosition = Vector3.zero;
            _mount.SetPlayer(this);
            _mount.gameObject.SetActive(false);
        }

        public void SummonMount()
        {
            if (_mount)
            {
                _mount.SummonMount();
            }
        }

        public void UnMount()
        {
            if (_mount)
            {
                _mount.UnMount();
            }
        }

        #endregion

        #region Camera

        /// <summary>
        /// Remembers the zoom setting (2 to 4) as camera size 22.5 / zoom and applies it, easing
        /// over a moment when animate is set. A placement zoom that overrides the camera keeps it
        /// until released.
        /// </summary>
        public void SetZoom(float zoom, bool animate)
        {
            _settingsZoomLevel = 22.5f / zoom;
            if (OverrideCameraZoomLevel)
            {
                return;
            }
            _zoomTween?.Kill();
            if (animate)
            {
                _zoomTween = DOVirtual.Float(_cameraZoomLevel, _settingsZoomLevel, _zoomDuration, ApplyCameraZoom);
            }
            else
            {
                ApplyCameraZoom(_settingsZoomLevel);
            }
        }

        private void ApplyCameraZoom(float zoomLevel)
        {
            _cameraZoomLevel = zoomLevel;
            if (_camera)
            {
                _camera.orthographicSize = zoomLevel;
            }
        }

        /// <summary>
        /// Hands the view back after a cutscene: the player camera starts where the cutscene
        /// camera stopped and glides back to its place by the player over the given seconds.
        /// </summary>
        public void ResetPlayerCamera(Vector3 fromPosition, float duration = 2.5f)
        {
            if (!_cameraController)
            {
                return;
            }
            Transform cameraTransform = _cameraController.transform;
            _cameraTween?.Kill();
            cameraTransform.position = fromPosition;
            _cameraTween = DOVirtual.Float(0f, 1f, duration, t =>
            {
                Vector3 target = transform.position + _cameraOffset;
                cameraTransform.position = fromPosition + (target - fromPosition) * t;
            });
        }

        #endregion
    }
}
