/*
 * Runs a fishing rod tool through charge, cast, wait, and reel-in or cancel. UseDown1 starts
 * charging, Use1 raises the cast power while held, and UseUp1 casts only if the landing cell has
 * water. A delayed Action then tweens the bobber out, and LateUpdate starts its bobbing once it
 * has landed. Pressing again with a hooked fish reels it in and awards a pickup; pressing with
 * none cancels. The owner broadcasts each step as a FishingData state (0 start, 1 cast, 2 cancel,
 * 3 reel), and ReceiveUseEvent replays these on other clients. The steps share the _fishing,
 * _startCastingLine, Reeling, ReadyForFish, _power and _currentDirection fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using QFSW.QC;
using Sirenix.OdinInspector;
using ZeroFormatter;
using Sirenix.Serialization;

namespace Wish
{
    public class FishingRod : Tool
    {
        [Header("Fishing Settings")]
        public int fishingPower;
        public int fishAttractionRate = 1;
        public float throwDistance = 4;
        public float powerIncreaseSpeed = 1f;
        /// <summary>
        /// Base flight time of a cast; Action shortens or lengthens it by the height difference
        /// between the rod tip and the water.
        /// </summary>
        private float _duration = 1.25f;
        private bool _canUseFishingRod = true;

        [SerializeField] private Bobber _bobber;
        [SerializeField] private AnimationCurve _bobberCurve;
        [SerializeField] private Transform _bobberStart;
        [SerializeField] private LineRenderer _lineRenderer;
        [SerializeField] private ParticleSystem _bobberHitWaterParticles;
        [SerializeField] private ParticleSystem _waterDistortionParticles;
        [SerializeField] private CatenaryLineRenderer _catenary;
        [SerializeField] private Slider _powerSlider;
        [SerializeField] private List<Image> _sliderImages;
        [SerializeField] private Image _powerSliderFillImage;
        [SerializeField] private AudioClip bobberHitWaterSound;
        [SerializeField] private AudioClip pullFishSound;
        /// <summary>
        /// True from CastLine until the line is reeled in or cancelled. It selects the ActionDelay
        /// and animation duration and locks the cast direction.
        /// </summary>
        private bool _fishing;
        /// <summary>
        /// Set when the bobber's arc tween finishes; LateUpdate reads it together with
        /// BobberInWater to start bobbing exactly once per landing.
        /// </summary>
        private bool _fishingAnimationComplete;
		/// <summary>
		/// Captured by GetAttackDirection while not fishing, or copied from a remote cast payload,
		/// so the whole cast keeps one direction.
		/// </summary>
		private Direction _currentDirection;
        private float _power;
        /// <summary>
        /// True while the use button is held before a cast; Use1 only charges power during this
        /// window.
        /// </summary>
        private bool _startCastingLine;
        public bool BobberInWater { get; set; }
        public bool ReadyForFish { get; set; }
        public Fish CurrentFish { get; set; }
        public Fish TargetFish { get; set; }
        public bool Reeling { get; private set; }
        /// <summary>
        /// Raised after the catch dialogue closes and the rod and player controls are unlocked
        /// again.
        /// </summary>
        public static UnityAction winMiniGame;
        /// <summary>
        /// While fishing, the clip length is scaled by attack speed; otherwise -1 is returned.
        /// </summary>
        protected override float AttackAnimationDuration => _fishing ? (_attackAnimation.length / AttackSpeed()) : -1;
        /// <summary>
        /// CastLine sets _fishing before it reads this value, so it gets _actionDelay. ReelInFish
        /// clears _fishing first, so it gets 1.375 / AttackSpeed(); with speed 1 that is a 1.375s
        /// wait before Action.
        /// </summary>
        protected override float ActionDelay => _fishing ? (_actionDelay) : 1.375f / AttackSpeed();

        protected override void Awake()
        {
            base.Awake();
            // Gives the bobber a back-reference to this rod before any cast can happen.
            _bobber.FishingRod = this;
            _fishing = false;
            _fishingAnimationComplete = true;
			_bobber.gameObject.SetActive(false);
			_lineRenderer.gameObject.SetActive(false);
            DisableFishingPowerSlider();
        }

        protected override void LateUpdate()
        {
			if (GameManager.SceneTransitioning) return;

            // Runs once per landing because the flag is cleared right away. It starts an endless
            // yoyo bob of -0.09 on z every 2s and marks the rod ready for a bite.
            if (BobberInWater && _fishingAnimationComplete)
            {
                _bobber.transform.DOBlendableMoveBy(new Vector3(0, 0, -0.09f), 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
                _fishingAnimationComplete = false;
                ReadyForFish = true;
                _bobber.Bobbing(true);
            }

            _animator.SetInteger("Direction", (int)player.facingDirection);
            _animator.SetBool("Swinging", Attacking);
            _animator.SetBool("Fishing", _startCastingLine || _fishing);
            _animator.SetFloat("AttackSpeed", AttackSpeed());
        }

        protected override void OnDisable()
        {
            // Skipped while the application quits, so no manager singletons are touched during
            // teardown.
            if (!GameManager.ApplicationQuitting) {
                base.OnDisable();
                Player.Instance.RemovePauseObject("fishingrod");
                // The bobber is destroyed explicitly because it may have been unparented from the
                // rod.
                if (_bobber.gameObject != null) Destroy(_bobber.gameObject);
            }
        }

        /// <summary>
        /// Runs after a delay from CastLine or ReelInFish. With _fishing true it throws the bobber;
        /// with _fishing false it pulls the line back in.
        /// </summary>
        protected override void Action(Vector2Int position)
        {
            // Caught fish?
            if (player.IsOwner && CurrentFish)
            {
                // Only the owner turns a hooked fish into a catch, so remote replays don't spawn a
                // second pickup.
                StartMiniGame();
            }

            CurrentFish = null;
            TargetFish = null;
            Reeling = false;

			_fishingAnimationComplete = false;
            // The bobber and line are shown only while casting; on reel-in they are hidden at this
            // point.
            _bobber.gameObject.SetActive(_fishing);
            _lineRenderer.gameObject.SetActive(_fishing);
            // Stops the bob loop and any earlier throw tweens so they don't blend into the new
            // movement.
            _bobber.transform.DOKill();

			if (_fishing)
			{
                _bobber.Bobbing(false);
                _swingAnimation = SwingAnimation.VerticalSlash;
                _bobber.transform.position = _bobberStart.position;
                float bobberHeight = GetBobberHeight(player.transform.position, _currentDirection);
                // The flight time shrinks by a third of the height drop. Example: rod z 0 and
                // water z -0.75 give 1.25 - 0.25 = 1.0s.
                float duration = _duration - (_bobberStart.transform.position.z - bobberHeight)/3;

                // North and South distances are multiplied by sqrt(2), and CheckForWater divides
                // the y offset by the same factor when converting to a grid cell.
                switch (_currentDirection)
                {
                    case Direction.North:
                        _bobber.transform.DOBlendableMoveBy(new Vector3(0, throwDistance * _power * 1.41421356f, 0), duration).SetEase(Ease.OutCubic).SetUpdate(UpdateType.Fixed);
                        break;
                    case Direction.South:
                        _bobber.transform.DOBlendableMoveBy(new Vector3(0, -throwDistance * _power * 1.41421356f, 0), duration).SetEase(Ease.OutCubic).SetUpdate(UpdateType.Fixed);
                        break;
                    case Direction.East:
                        _bobber.transform.DOBlendableMoveBy(new Vector3(throwDistance * _power, 0, 0), duration).SetEase(Ease.OutCubic).SetUpdate(UpdateType.Fixed);
                        break;
                    case Direction.West:
                        _bobber.transform.DOBlendableMoveBy(new Vector3(-throwDistance * _power, 0, 0), duration).SetEase(Ease.OutCubic).SetUpdate(UpdateType.Fixed);
                        break;
                }
                // Blendable moves add together, so this z arc runs alongside the ground throw. It
                // ends 0.5s sooner and then flags the landing for LateUpdate.
                _bobber.transform.DOBlendableMoveBy(new Vector3(0,0, _bobberStart.transform.position.z - bobberHeight), duration-0.5f).SetEase(_bobberCurve).OnComplete(()=> _fishingAnimationComplete = true).SetUpdate(UpdateType.Fixed);
                // Play splash sound effect on water
                DOVirtual.DelayedCall(duration - 1, () => {
                    AudioManager.Instance.PlayOneShot(bobberHitWaterSound, _bobber.transform.position, 0.25f, randomPitch: 0.1f);
                }, false);
                _bobber.transform.localEulerAngles = new Vector3(0, 0, -45);
                _bobber.transform.DOLocalRotate(new Vector3(0, 0, -165), duration - 1);
                _bobber.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.75f).SetDelay(duration - 1);
                DOVirtual.DelayedCall(duration - 1, () => {
                    ParticleManager.Instance.InstantiateParticle(_bobberHitWaterParticles, _bobber.transform.position);
                }, true);
                DOVirtual.DelayedCall(duration - 1, () => {
                    ParticleManager.Instance.InstantiateParticle(_waterDistortionParticles, _bobber.transform.position + new Vector3(0, 0.5f, 0));
                }, true);
                // Lowers the catenary's midpoint from -0.1 to -0.8 over the flight, so the line
                // sags as the bobber flies out.
                DOVirtual.Float(-0.1f, -0.8f, duration - 1, (x) => _catenary.midOffset = x).SetEase(Ease.InCubic);
			}
			else
			{
                _swingAnimation = SwingAnimation.Pull;
                _bobber.transform.SetParent(transform);
			}
        }

        public override void Use1()
        {
            // Only the owner acts on input; remote clients are driven through ReceiveUseEvent.
            if (!player.IsOwner || !_canUseFishingRod || Reeling) return;

            if (_fishing)
            {
                if (ReadyForFish)
                {
                    var pos = GetOffset();
                    // A hooked fish reels in only if Attack succeeds at the offset; any other
                    // press while ready cancels the cast.
                    if (CurrentFish && Attack(pos))
                    {
                        ReelInFish();
                    }
                    else
                    {
                        CancelFishingAnimation();
                    }
                }
            }
            else
            {
                if (_startCastingLine)
                {
                    // Each call adds 0.33 × frame time × powerIncreaseSpeed. At speed 1, power
                    // climbs from 0.33 to the 1.0 clamp in about 2s of calls.
                    _power += (33f/100)* Time.deltaTime* powerIncreaseSpeed;
                    _power = Mathf.Clamp(_power, 33f/100, 100f/100);
                    // On a scale of 0 to 100: 33 to 100
                    _powerSlider.value = (_power - (33f/100))*1.5f;
                    Color color = Color.Lerp(Color.red, Color.green, _powerSlider.value);
                    _powerSliderFillImage.color = new Color(color.r, color.g, color.b, _powerSliderFillImage.color.a);
                }
            }
        }

        private void ReelInFish()
        {
            _frameRate = 8;
            ReadyForFish = false;
            Reeling = true;
            // Only called while _fishing is true, so this always clears it. Action then takes its
            // pull-back branch and ActionDelay takes its non-fishing value.
            _fishing = !_fishing;
            _swingAnimation = (_fishing ? SwingAnimation.DiagUp : SwingAnimation.Pull);
            // Copies the field so the delayed Action uses the position from the moment of reeling.
            var mousePos = pos;

            DOVirtual.DelayedCall(ActionDelay / AttackSpeed(), () => Action(mousePos));
            SendFishingState(3);
        }

        /// <summary>
        /// Replays a broadcast state on a non-owner. The send calls made inside these methods don't
        /// re-broadcast, because SendFishingState checks IsOwner.
        /// </summary>
        public override void ReceiveUseEvent(Vector2 mousePosition, byte[] meta)
        {
            if (UseItem.DeserializeMeta<FishingData>(meta, out var item))
            {
                // The owner's target position is stored first, so CastLine and ReelInFish capture
                // it.
                pos = item.position.ToVector2Int();

                switch (item.state)
                {
                    case 0:
                        Attack(mousePosition, true);
						StartCast();
						break;
					case 1:
						// Direction and power are copied from the payload so the remote bobber
						// lands where the owner's did.
						_currentDirection = item.direction;
						_power = item.power;
						CastLine();
						break;
                    case 2:
                        CancelFishingAnimation();
                        break;
                    case 3:
                        Attack(mousePosition, true);
                        ReelInFish();
                        break;
                }
            }
        }

        public override void UseDown1()
        {
            if (!player.IsOwner || !_canUseFishingRod || Reeling) return;

            if (!_fishing)
            {
				var pos = GetOffset();
                // A new cast starts only if one isn't already charging and Attack at the offset
                // succeeds.
                if (!_startCastingLine && Attack(pos))
				{
					StartCast();
				}
			}
        }

        private void StartCast()
        {
            _startCastingLine = true;
			_frameRate = 0;
            // Power always starts at the 0.33 minimum, which matches the clamp in Use1 and a
            // slider value of 0.
            _power = 33f/100;
            _fishing = false;
            _swingAnimation = SwingAnimation.VerticalSlash;
			_powerSliderFillImage.color = Color.red;
			EnableFishingPowerSlider();
            _powerSlider.value = 0;
            SendFishingState(0);
        }

        public override void UseUp1()
		{
			if (!player.IsOwner || !_canUseFishingRod || Reeling) return;

			if (!_fishing)
			{
                if (_startCastingLine)
                {
                    // The slider is faded out before the water check, so it hides on both a cast
                    // and a cancel.
                    DisableFishingPowerSliderWithAnimation();

                    // Check for water
                    if (CheckForWater(_bobberStart.position, _currentDirection))
                    {
                        CastLine();
                    }
                    else
                    {
                        CancelFishingAnimation();
                    }
                }
            }

            // Cleared on every release, which stops Use1 from charging further.
            _startCastingLine = false;
        }


        private void CastLine()
        {
			// _fishing must be set before ActionDelay is read below, so the cast uses
			// _actionDelay.
			_frameRate = 8;
			ReadyForFish = false;
            Reeling = false;
			_swingAnimation = SwingAnimation.VerticalSlash;
            var mousePos = pos;
            _fishing = true;
            
            DOVirtual.DelayedCall(ActionDelay / AttackSpeed(), () => Action(mousePos));
            SendFishingState(1);
        }

        private void SendFishingState(byte state)
        {
            // Only the owner sends. The payload carries the state, the locked direction, the
            // target position and the current power, in FishingData's field order.
            var mousePos = GetOffset();

			if (player.IsOwner)
			{
                Player.useEvent?.Invoke(mousePos, ZeroFormatterSerializer.Serialize(new FishingData
				{
                    state = state,
                    direction = _currentDirection,
					position = new SerializedVector2Int(pos.x, pos.y),
					power = _power
				}));
            }
		}

		/// <summary>
		/// Resets every fishing flag, hides the bobber and line, and locks the rod for 0.5s. It
		/// runs on remote clients too, through state 2.
		/// </summary>
		protected void CancelFishingAnimation()
		{	
				FinishAttackAnimation();
				CurrentFish = null;
				TargetFish = null;
				Reeling = false;
				_fishing = false;
				_canAttack = true;
				_fishingAnimationComplete = true;
				_startCastingLine = false;
				
                _bobber.gameObject.SetActive(_fishing);
                _lineRenderer.gameObject.SetActive(_fishing);
                _bobber.transform.DOKill();
                // Reparents the bobber to the rod so the next cast starts from the rod.
                _bobber.transform.SetParent(transform);
                StartCoroutine(ResetFishingRodRoutine());
				SendFishingState(2);
		}

        // Disable Player Facing direction while fishing. Cast in direction you are facing when you start.
        protected override Direction GetAttackDirection(Vector2 mousePos)
        {
            // The direction is recomputed only when not fishing, so turning mid-cast doesn't
            // change where the line is.
            if(!_fishing)
            {
                _currentDirection = base.GetAttackDirection(mousePos);
            }
            return _currentDirection;
        }
        public void HasFish(Fish fish)
        {
            // Sets the fish that Use1 and Action check; while it is null, pressing after a cast
            // cancels it.
            CurrentFish = fish;
        }

        private void StartMiniGame()
        {
            WinMiniGame();
        }
        
        void WinMiniGame()
        {
            AudioManager.Instance.PlayOneShot(pullFishSound, _bobber.transform.position, 0.25f, randomPitch: 0.1f);
            // Locks the rod, the action bar and the player until the catch dialogue closes.
            _canUseFishingRod = false;
            PlayerInput.AllowChangeActionBarItem = false;
            Player.Instance.AddPauseObject("fishingrod");

            // Every NPC within 500 units whose name contains Cow or Chicken is switched to
            // animation state 2.
            foreach (var entity in Utilities.NPCCast(transform.position, 500f)) {
                if (entity.name.Contains("Cow") || entity.name.Contains("Chicken")) {
                    entity.SetAnimationStateFromTester(2);
                }
            }

            // The fish data and pickup are kept in locals because CurrentFish is destroyed below,
            // before the pickup reaches the player.
            FishData fishItem = CurrentFish.fishData;
            var fishPickup = Pickup.Spawn(CurrentFish.transform.position.x, CurrentFish.transform.position.y, CurrentFish.transform.position.z, fishItem.id, 1, homeIn: true, bounceAnimation: Pickup.BounceAnimation.Fish);
            fishPickup.OnReachedPlayer += () =>
            {
                // The dialogue, unlock and experience steps run only when this rod belongs to the
                // local player.
                if(player == Player.Instance)
                {
                    DialogueController.Instance.CancelDialogue();
                    DialogueController.Instance.SetDefaultBox();
                    DialogueController.Instance.PushDialogue(new DialogueNode()
                    {
                        dialogueText = new List<string> { $"You caught a {fishItem.FormattedName} !"  }
                    }, () =>
                    {
                        Player.Instance.CancelPlayerAnimation();
                        fishPickup.DestroyPickup();
                        _canUseFishingRod = true;
                        PlayerInput.AllowChangeActionBarItem = true;
                        PlayerInput.AllowMovement = true;
                        Player.Instance.RemovePauseObject("fishingrod");
                        winMiniGame?.Invoke();
                    }, true);

                    // Experience is the fish's base value times the quality multiplier. For
                    // example, 10 experience at Epic quality gives 17.5.
                    Player.Instance.AddEXP(ProfessionType.Exploration, fishItem.experience * QualityExperienceMultiplier(((FishItem)fishPickup.Item).Quality));
                }
            };
            
            CurrentFish.Catch();
            Destroy(CurrentFish.gameObject);
            CurrentFish = null;
        }

        /// <summary>
        /// Projects the landing point the same way Action moves the bobber. It returns the z of the
        /// water collider found there, or 0 if there is none.
        /// </summary>
        float GetBobberHeight(Vector2 currentPosition, Direction direction)
        {
            Vector2 bobberPos = currentPosition;
            switch (direction)
            {
                case Direction.North:
                    bobberPos += new Vector2(0, throwDistance * _power * 1.41421356f);
                    break;
                case Direction.South:
                    bobberPos += new Vector2(0, -throwDistance * _power * 1.41421356f);
                    break;
                case Direction.East:
                    bobberPos += new Vector2(throwDistance * _power, 0);
                    break;
                case Direction.West:
                    bobberPos += new Vector2(-throwDistance * _power, 0);
                    break;
            }

            // A zero-distance circle cast with radius 0.25 tests only the landing spot against the
            // Water layer.
            RaycastHit2D cast = Physics2D.CircleCast(bobberPos, 0.25f, Vector2.zero, 0f, 1 << LayerMask.NameToLayer("Water"));
            if (cast)
            {
                Debug.Log("Found Water " + cast.collider.name);
                return cast.collider.transform.position.z;
            }
            return 0f;
        }

        bool CheckForWater(Vector2 currentPosition, Direction direction)
        {
            Vector2 targetPosition = currentPosition;
            // Checks the landing point, e.g. power 0.5 checks 0.5 * throwDistance ahead.
            float relativePower = _power;
            switch (direction)
            {
                case Direction.North:
                    targetPosition += new Vector2(0, throwDistance * relativePower * 1.41421356f);
                    break;
                case Direction.South:
                    targetPosition += new Vector2(0, -throwDistance * relativePower * 1.41421356f);
                    break;
                case Direction.East:
                    targetPosition += new Vector2(throwDistance * relativePower, 0);
                    break;
                case Direction.West:
                    targetPosition += new Vector2(-throwDistance * relativePower, 0);
                    break;
            }
            Vector2Int targetPositionInt = new Vector2Int((int)targetPosition.x, (int)(targetPosition.y / 1.41421356f));
            return GameManager.Instance.HasWater(targetPositionInt);
        }


        /// <summary>
        /// Normal quality and any unlisted quality return 1.0.
        /// </summary>
        private static float QualityExperienceMultiplier(ItemQuality quality)
        {
            switch (quality)
            {
                case ItemQuality.Normal:
                    break;
                case ItemQuality.Rare:
                    return 1.25f;
                case ItemQuality.Epic:
                    return 1.75f;
                case ItemQuality.Legendary:
                    return 2.5f;
            }
            return 1.0f;
        }

        // <summary>
        // Power Slider
        // </summary>

        private void EnableFishingPowerSlider()
        {
            // Only the owner sees the slider fade in, from transparent to opaque over 0.25s.
            if (!player.IsOwner) return;

            foreach (Image image in _sliderImages)
            {
                var currentColor = image.color;
                image.color = new Color(currentColor.r, currentColor.g, currentColor.b, 0);
                image.DOColor(new Color(currentColor.r, currentColor.g, currentColor.b, 1), 0.25f);
            }
        }

        private void DisableFishingPowerSlider()
        {
            // Hides the slider instantly, with no tween.
            foreach (Image image in _sliderImages)
            {
                var currentColor = image.color;
                image.color = new Color(currentColor.r, currentColor.g, currentColor.b, 0);
            }
        }

        private void DisableFishingPowerSliderWithAnimation()
        {
            // The shake strength scales with power: at full power it is 0.2 horizontally and 0.1
            // vertically. The images fade out over 0.5s after a 0.25s delay.
            _powerSlider.transform.DOShakePosition(0.4f, new Vector3(0.2f * _power, 0.1f * _power), 45, 90, false, true);
            foreach (Image image in _sliderImages)
            {
                var currentColor = image.color;
                image.color = new Color(currentColor.r, currentColor.g, currentColor.b, 1);
                image.DOColor(new Color(currentColor.r, currentColor.g, currentColor.b, 0), 0.5f).SetDelay(0.25f);
            }
        }

        private IEnumerator ResetFishingRodRoutine()
        {
            // Blocks Use1, UseDown1 and UseUp1 for half a second after a cancel.
            _canUseFishingRod = false;
            yield return new WaitForSeconds(0.5f);
            _canUseFishingRod = true;
        }
    }

	/// <summary>
	/// Payload for a fishing state broadcast. The Index values set the serialized order and must
	/// match between sender and receiver.
	/// </summary>
	[ZeroFormattable]
	public class FishingData
	{
		/// <summary>
		/// 0 starts a cast, 1 casts the line, 2 cancels, and 3 reels in, as handled in
		/// ReceiveUseEvent.
		/// </summary>
		[Index(0)] public virtual byte state { get; set; }
		[Index(1)] public virtual SerializedVector2Int position { get; set; }
		[Index(2)] public virtual Direction direction { get; set; }
		[Index(3)] public virtual float power { get; set; }
    }
}
