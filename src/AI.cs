/*
 * Drives a 2D creature or NPC on a Rigidbody2D in every physics step. FixedUpdate first checks
 * that the player and game manager exist, then the Active flag and the scene. When this instance
 * is the owner, it runs the action of the state entry on top of AIFSM, and that action writes
 * targetVelocity. It then eases the rigidbody toward targetVelocity and updates depth and the
 * animator parameters. States are replaced by SetAIState, stacked by PushAIState and removed by
 * PopAIState, so timed animations can hold the AI in Still and then hand control back. SetTarget
 * and FullPathRoutine steer the Pathing state through onDestinationReached, which Pathing fires
 * and clears on each arrival. Die halts the AI, fades the graphics, spawns drops and destroys the
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Wish
{
	/// <summary>
	/// Subclasses add or replace state behaviour by overriding RegisterAIActions and the virtual
	/// state methods. FixedUpdate calls HandleAI only when IsOwner is true, so a non-owner keeps
	/// moving toward whatever value is written into the public targetVelocity.
	/// </summary>
	public class AI : Entity
	{
		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected float _fishingBias;

		/// <summary>
		/// When true, the aggro-start handler in Awake ignores every aggro source other than
		/// Player.Instance.
		/// </summary>
		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected bool attackPlayerOnly = false;

		/// <summary>
		/// Waypoints used by both SetPath overloads and the parameterless SetFullPath overloads;
		/// SaveCurrentPathLocation appends to this list.
		/// </summary>
		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected List<PathDescription> _paths;

		[SerializeField]
		protected bool despawnOffScene = false;

		[SerializeField]
		protected bool _useMeshForHeight = true;
		/// <summary>
		/// When false, FixedUpdate skips the state action and the slope scaling, and
		/// HandleAnimations does not recompute facing, but the velocity still eases toward
		/// targetVelocity.
		/// </summary>
		public bool IsOwner { get; set; } = true;

		/// <summary>
		/// When false, FixedUpdate skips all movement and depth work, and HandleAnimations only
		/// writes Animation and Direction. Wander and Chase set this back to true whenever they
		/// run.
		/// </summary>
		[Header( "Wander Settings" )]
		[SerializeField]
		protected bool _canMove = true;
		public bool CanMove {
			get { return _canMove; }
			set { _canMove = value; }
		}

		/// <summary>
		/// Scales the eased velocity in FixedUpdate; Wander ramps it from 0 to 1 over one second
		/// when it switches to Chase.
		/// </summary>
		[ShowIf( "_canMove", true )]
		[SerializeField]
		public float _moveSpeedMultiplier = 1.0f;

		/// <summary>
		/// Divides time before the noise is sampled in Wander, so larger values make the wander
		/// direction change more slowly.
		/// </summary>
		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected float _wanderSmoothness = 8.0f;

		/// <summary>
		/// An axis only moves when the absolute value of its noise exceeds 1 - _wanderAmount. With
		/// 0.5, noise of 0.6 moves and 0.4 stands still; with 1, any nonzero noise moves.
		/// </summary>
		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected float _wanderAmount = 0.5f;

		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected float _wanderMovementSpeed = 1.0f;
		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected float _chaseMoveSpeed = 2.0f;

		/// <summary>
		/// Final speed that SetTarget ramps toward. FullPathRoutine also multiplies it by
		/// secondsIntoPath to find its starting point along a path.
		/// </summary>
		[ShowIf( "_canMove", true )]
		[SerializeField]
		public float _pathMoveSpeed = 4.0f;

		/// <summary>
		/// Maximum offset from _homePosition on each axis; past it, noise pushing further out is
		/// zeroed, so wandering stays near home.
		/// </summary>
		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected float _wanderBounds = 8.0f;

		/// <summary>
		/// Enables the short box casts in Wander that stop movement toward obstacles on the
		/// npcWander layer mask.
		/// </summary>
		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected bool _avoidCollisionOnWander = true;

		/// <summary>
		/// When false, HandleAnimations returns before updating facing or writing Direction to the
		/// animator.
		/// </summary>
		[ShowIf( "_canMove", true )]
		[SerializeField]
		protected bool canChangeDirection = true;

		[FormerlySerializedAs( "_followGround" )]
		[SerializeField]
		public bool followGround = true;

		[Header( "Drops" )]
		[SerializeField]
		protected List<RandomArray> _drops;

		/// <summary>
		/// Switches UpdateFacingDirection(Vector2) to its two-pair mapping and lets Wander move on
		/// both axes at once instead of only the stronger one.
		/// </summary>
		[Header( "Animation Settings" )]
		public bool diagonal = false;

		/// <summary>
		/// When set, Wander can randomly start animation 1, and SetAnimationState(int) resets the
		/// animation to 0 after this clip's length.
		/// </summary>
		[SerializeField]
		protected UnityEngine.AnimationClip _extraAnimation;

		/// <summary>
		/// Its length sets the fade and destroy delay in Die; without a clip, Die uses 0.65
		/// seconds.
		/// </summary>
		[SerializeField]
		protected UnityEngine.AnimationClip _deathAnimation;
		[SerializeField]
		protected Direction _facingDirection = Direction.South;

		/// <summary>
		/// Remembers the last vertical facing, so diagonal facing can pick the North/South pair or
		/// the East/West pair from horizontal movement alone.
		/// </summary>
		protected Direction _northSouthFacingDirection = Direction.South;

		/// <summary>
		/// Pathing clears this and then invokes it on arrival, so each subscriber runs once;
		/// FullPathRoutine and the three-argument SetTarget subscribe to it.
		/// </summary>
		public UnityAction onDestinationReached;
		/// <summary>
		/// HandleAI runs the action of the entry returned by Peek; timeInState accumulates fixed
		/// steps and is read by Chase.
		/// </summary>
		protected FSM AIFSM;
		/// <summary>
		/// Mirrors the state of the top entry; SetAIState, PushAIState and PopAIState keep the two
		/// in step.
		/// </summary>
		protected AIState _aiState;
		[HideInInspector]
		public Vector2 targetVelocity;
		protected Rigidbody2D _rigidBody;
		/// <summary>
		/// Created in Awake and read by Hurt; while its value is true, FixedUpdate cuts the target
		/// velocity to 35%.
		/// </summary>
		protected BoolTimer _hurtTimer;
		protected AggroRange _aggroRange;
		protected Animator _animator;
		/// <summary>
		/// Maps each state to the method that runs for it; SetAIState and PushAIState ignore states
		/// that are not in this map.
		/// </summary>
		protected Dictionary<AIState, UnityAction> _aiActions = new Dictionary<AIState, UnityAction>();
		protected BoxCollider2D _collider;
		/// <summary>
		/// Once true, Die, SetAIState, PushAIState and PopAIState all return immediately.
		/// </summary>
		protected bool _dead = false;

		/// <summary>
		/// Set by aggro start or SetChaseTarget and cleared by aggro end. Wander switches to Chase
		/// while it is true, and Chase drops its target when it is false and timeInState exceeds 3.
		/// </summary>
		protected bool _targetInRange = false;

		protected Transform _chaseTarget;
		protected Transform _followTarget;
		/// <summary>
		/// Centre of the wander bounds; Awake records the spawn position here.
		/// </summary>
		protected Vector2 _homePosition;

		/// <summary>
		/// Random value in [0, 5) picked in Awake. It seeds the wander noise so instances move
		/// differently, and times 0.001 it gives each instance a graphics y and z offset of up to
		/// -0.005.
		/// </summary>
		protected float _randomID;
		[HideInInspector]
		public int animation = 0;

		protected Vector2 _pathingLocation;
		/// <summary>
		/// Current pathing speed; SetTarget ramps it from 0.02 up to _pathMoveSpeed.
		/// </summary>
		protected float _interpolatedPathSpeed;
		/// <summary>
		/// Time of Awake; Wander waits one second after it before moving or switching to Chase.
		/// </summary>
		protected float _startTime;
		public AIState AIState {
			get {
				return _aiState;
			}
		}

		public bool Hurt {
			get {
				return _hurtTimer.Value;
			}
		}

		protected MeshGenerator _meshGenerator;

		public bool OverrideFacingDirection { get; set; }
		public bool Active { get; set; } = true;

		public ushort ID { get; set; }

		public Direction FacingDirection {
			get {
				return _facingDirection;
			}
			set {
				_facingDirection = value;
			}
		}

		public string Scene { get; set; } = "";
		public bool flying = false;
		public bool freezeMovementAnimation = false;

		/// <summary>
		/// Returns 3 when there is no MeshGenerator; otherwise converts the y of the first square's
		/// top-left corner from pixels to units.
		/// </summary>
		public float Height {
			get {
				if( !_meshGenerator ) {
					return 3f;
				}

				return _meshGenerator.Squares[0].TopLeft.y / Utilities.PIXELS_PER_UNIT;
			}
		}

		public void SetID( ushort id ) {
			ID = id;
			onSetID?.Invoke( id );
		}

		/// <summary>
		/// Sets the animation and facing with no timer and no state push, so both persist.
		/// OverrideFacingDirection stays true, which blocks UpdateFacingDirection() until something
		/// clears it.
		/// </summary>
		public void SetAnimationStatePermanent( int animationState, Direction direction ) {
			OverrideFacingDirection = true;
			_facingDirection = direction;

			animation = animationState;

		}

		/// <summary>
		/// Pushes Still over the current state for clip.length seconds of scaled time, then resets
		/// the animation to 0, pops Still and calls onComplete. The pop only takes effect if Still
		/// is still the current state by then.
		/// </summary>
		public void SetAnimationState( int animationState, Direction direction, UnityEngine.AnimationClip clip, UnityAction onComplete = null ) {
			OverrideFacingDirection = true;
			_facingDirection = direction;

			animation = animationState;

			PushAIState( AIState.Still );

			DOVirtual.DelayedCall( clip.length, () => {
				OverrideFacingDirection = false;
				animation = 0;

				PopAIState( AIState.Still );

				onComplete?.Invoke();
			}, false );
		}

		/// <summary>
		/// Same flow as SetAnimationState, but when the clip ends it restores the animation value
		/// captured at the call instead of 0.
		/// </summary>
		public void SetAnimationStateAndBackToPreviousAnimation( int animationState, Direction direction, UnityEngine.AnimationClip clip, UnityAction onComplete = null ) {
			var prevAnimationState = animation;

			OverrideFacingDirection = true;
			_facingDirection = direction;

			animation = animationState;

			PushAIState( AIState.Still );

			DOVirtual.DelayedCall( clip.length, () => {
				OverrideFacingDirection = false;
				animation = prevAnimationState;

				PopAIState( AIState.Still );

				onComplete?.Invoke();
			}, false );
		}

		/// <summary>
		/// Plays the first tester entry whose state and direction both match; Direction.Any means
		/// the current facing. With no tester or no match, it does nothing.
		/// </summary>
		public void SetAnimationStateFromTester( int animationState, Direction direction = Direction.Any, UnityAction onComplete = null ) {
			var tester = GetComponent<AIAnimationTester>();

			if( !tester ) {
				return;
			}

			AnimationTest animation = null;
			foreach( var anim in tester.animations ) {
				if( anim.animationState == animationState ) {
					if( anim.direction == ( direction == Direction.Any ? _facingDirection : direction ) ) {
						animation = anim;
						break;
					}
				}
			}

			animation?.Test( onComplete );
		}

		/// <summary>
		/// The order matters here. SetAIState needs AIFSM created and RegisterAIActions already
		/// called, because states missing from _aiActions are ignored.
		/// </summary>
		protected override void Awake() {
			base.Awake();

			_rigidBody = GetComponent<Rigidbody2D>();
			_animator = GetComponentInChildren<Animator>();
			_aggroRange = GetComponentInChildren<AggroRange>();
			_collider = GetComponent<BoxCollider2D>();

			// set the homePosition to the current position
			SetHomePosition();

			_randomID = UnityEngine.Random.Range( 0f, 5f );

			// Each instance gets its own small y and z offset on its graphics; UpdateDepth and
			// MakeGraphicsPixelPerfect reapply it after repositioning.
			graphics.transform.localPosition = new Vector3( 0, -_randomID * 0.001f, -_randomID * 0.001f );

			RegisterAIActions();

			_meshGenerator = GetComponentInChildren<MeshGenerator>();
			_hurtTimer = gameObject.AddComponent<BoolTimer>().Constructor( false );

			_startTime = Time.time;
			AIFSM = new FSM();

			SetAIState( _canMove ? AIState.Wander : AIState.Still );

			if( _aggroRange ) {
				// A new aggro source replaces the chase target unless attackPlayerOnly filters it
				// out.
				_aggroRange.OnAggroStart += ( aggroGenerator ) => {
					if( !attackPlayerOnly || aggroGenerator == Player.Instance ) {
						_chaseTarget = aggroGenerator.Transform;
						_targetInRange = true;
					}
				};
				_aggroRange.OnAggroEnd += ( aggroGenerator ) => {
					// Only the current chase target leaving clears the in-range flag. Equals(null)
					// also catches destroyed Unity objects, and _chaseTarget itself stays assigned
					// so Chase can finish its timeout.
					if( aggroGenerator != null && !aggroGenerator.Equals( null ) && aggroGenerator.Transform != null && aggroGenerator.Transform == _chaseTarget ) {
						_targetInRange = false;
					}
				};
			}
		}

		public void SetHomePosition() {
			_homePosition = transform.position;
		}

		/// <summary>
		/// Does not change state; Wander sees _targetInRange and switches to Chase on its next
		/// step, once its one-second start delay has passed.
		/// </summary>
		public void SetChaseTarget( Transform target ) {
			_chaseTarget = target;
			_targetInRange = true;

		}

		/// <summary>
		/// Snaps the graphics position to the grid on x and y, each with its own scale, keeps z,
		/// and then reapplies the per-instance offset.
		/// </summary>
		public void MakeGraphicsPixelPerfect() {
			if( !graphics ) {
				return;
			}

			graphics.transform.position = new Vector3( Mathf.RoundToInt( transform.position.x * Utilities.PIXELS_PER_UNIT ) * Utilities.PIXEL_SIZE, Mathf.RoundToInt( transform.position.y * 16.970562f ) * 0.058925565f, transform.position.z );
			graphics.transform.localPosition += new Vector3( 0, -_randomID * 0.001f, -_randomID * 0.001f );
		}

		protected virtual void FixedUpdate() {
			// Also waits for the area's GameManager, which the ground checks below read.
			if( !Player.Instance || !GameManager.Instance ) {
				return;
			}

			// An inactive AI, or any non-NPC AI whose Scene is set and differs from the active
			// scene, is stopped and hidden on every step.
			if( !Active || ( !( this is NPCAI ) && !Scene.IsNullOrWhitespace() && !Scene.Equals( ScenePortalManager.ActiveSceneName ) ) ) {
				targetVelocity = Vector2.zero;
				_rigidBody.velocity = Vector2.zero;
				Graphics.gameObject.SetActive( false );
				return;
			}

			if( _canMove ) {
				if( !( this is NPCAI ) ) {
					Graphics.gameObject.SetActive( true );
				}
				// Dead AIs, and pets or animals during a scene transition, are stopped but stay
				// visible; they return before HandleAnimations runs.
				if( _dead || ( GameManager.SceneTransitioning && ( this is Pet || this is Animal ) ) ) {
					targetVelocity = Vector2.zero;
					_rigidBody.velocity = Vector2.zero;
					return;
				}

				if( IsOwner ) {
					HandleAI();

					if( !flying ) {
						// Scales the vertical target by the z of GameManager.Normal at this
						// position; flying AIs skip this.
						targetVelocity.y *= GameManager.Instance.Normal( transform.position ).z;
					}
				}

				if( animation == 0 || animation == 1 || animation == 5 ) {
					// Eases toward the target with y boosted by 1.3. While hurt, the target drops
					// to 35% and the lerp rate from 11 to 8 per second; at a 0.02 step, the normal
					// case closes 22% of the gap each step.
					_rigidBody.velocity = Hurt ? Vector2.Lerp( _rigidBody.velocity, new Vector2( targetVelocity.x, targetVelocity.y * 1.3f ) * _moveSpeedMultiplier * 0.35f, Time.fixedDeltaTime * 8f ) : Vector2.Lerp( _rigidBody.velocity, new Vector2( targetVelocity.x, targetVelocity.y * 1.3f ) * _moveSpeedMultiplier, Time.fixedDeltaTime * 11f );
				} else {
					targetVelocity = Vector2.zero;
					_rigidBody.velocity = Vector2.zero;
				}

				if( followGround ) {
					UpdateDepth();
				}
			}

			// Runs even when _canMove is false, so static AIs still receive their animation and
			// direction.
			HandleAnimations();
		}

		/// <summary>
		/// Places the graphics at the ground depth minus 0.002 at the current x and y, then adds
		/// the per-instance offset.
		/// </summary>
		protected void UpdateDepth() {
			var depth = GameManager.Instance.Depth( transform.position );

			graphics.transform.position = new Vector3( transform.position.x, transform.position.y, depth - 0.002f );
			graphics.transform.localPosition += new Vector3( 0, -_randomID * 0.001f, -_randomID * 0.001f );
		}

		/// <summary>
		/// While chasing a target, faces the target instead of the movement. Horizontal wins when
		/// twice |x| exceeds |y|, so (1, 1.5) faces East and (1, 2.5) faces North. Magnitudes of
		/// 0.01 or less keep the previous facing.
		/// </summary>
		protected void UpdateFacingDirection() {
			var velocity = _aiState == AIState.Chase && _chaseTarget ? new Vector2( _chaseTarget.position.x - transform.position.x, _chaseTarget.position.y - transform.position.y ) : targetVelocity;
			if( !OverrideFacingDirection && velocity.magnitude > 0.01f ) {
				if( Mathf.Abs( velocity.x ) * 2 > Mathf.Abs( velocity.y ) ) {
					if( velocity.x > 0.01 ) {
						_facingDirection = Direction.East;
					}

					if( velocity.x < -0.01 ) {
						_facingDirection = Direction.West;
					}

				} else {
					if( velocity.y > 0.01 ) {
						_facingDirection = Direction.North;
						_northSouthFacingDirection = Direction.North;
					}

					if( velocity.y < -0.01 ) {
						_facingDirection = Direction.South;
						_northSouthFacingDirection = Direction.South;
					}
				}
			}
		}
		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so an override that maps an already registered
		/// state must use the indexer. AIState.Pet runs Follow, not Pet.
		/// </summary>
		protected virtual void RegisterAIActions() {
			_aiActions.Add( AIState.Wander, Wander );
			_aiActions.Add( AIState.Chase, Chase );
			_aiActions.Add( AIState.Death, Death );
			_aiActions.Add( AIState.Still, Still );
			_aiActions.Add( AIState.Pathing, Pathing );
			_aiActions.Add( AIState.Follow, Follow );
			_aiActions.Add( AIState.Pet, Follow );
		}

		/// <summary>
		/// Clears the whole stack and installs one entry. Asking for the current state again does
		/// nothing, so a running state is not restarted.
		/// </summary>
		public virtual void SetAIState( AIState state ) {
			if( _dead ) {
				return;
			}

			if( _aiState != state && _aiActions.ContainsKey( state ) ) {
				AIFSM.Clear();
				AIFSM.Push( new AIStateDescription {
					aiState = state,
					action = _aiActions[state]
				} );

				_aiState = state;
			}
		}

		/// <summary>
		/// Pushes even when the state is already on top, so each push needs its own matching pop.
		/// </summary>
		protected virtual void PushAIState( AIState state ) {
			if( _dead ) {
				return;
			}

			if( _aiActions.ContainsKey( state ) ) {
				AIFSM.Push( new AIStateDescription {
					aiState = state,
					action = _aiActions[state]
				} );

				_aiState = state;
			}
		}

		/// <summary>
		/// Pops only when the named state is current. If nothing remains, _aiState falls back to
		/// Still while HandleAI runs no action.
		/// </summary>
		protected virtual void PopAIState( AIState state ) {
			if( _dead ) {
				return;
			}

			if( _aiState == state ) {
				AIFSM.Pop();
				if( AIFSM.Peek() != null ) {
					_aiState = AIFSM.Peek().aiState;
				} else {
					_aiState = AIState.Still;
				}
			}
		}

		public static UnityAction<ushort, AI> onAIInitialized;
		public UnityAction<ushort> onSetID;
		public UnityAction onDisable;

		/// <summary>
		/// SetAIState(Death) must run before _dead is set, because SetAIState returns early once
		/// _dead is true. With the default 0.65 seconds, the alpha fades over 0.65 seconds and the
		/// graphics sink 1 unit in z, starting at 0.4225 seconds.
		/// </summary>
		protected virtual void Die( bool fromLocalPlayer = true ) {
			if( _dead ) {
				return;
			}

			SetAIState( AIState.Death );
			_dead = true;
			// Switches the mesh to the fade material and rebuilds it so the alpha tween below has
			// an effect.
			_meshGenerator.shader = Resources.Load<Material>( "Materials/MainMaterial_Fade" );
			_meshGenerator.GenerateMesh();

			var timeToDie = _deathAnimation ? _deathAnimation.length : 0.65f;

			var col = Color.white;

			DOTween.ToAlpha( () => col, x => graphics.GetComponent<Renderer>().material.SetColor( "_Color", x ), 0f, timeToDie ).SetEase( Ease.InQuad ).SetUpdate( UpdateType.Late );

			graphics.DOMoveZ( 1f, timeToDie * 0.35f ).SetRelative().SetEase( Ease.InCubic ).SetDelay( timeToDie * 0.65f );

			// Every child except graphics and every Behaviour except the animator and this one are
			// turned off, leaving only the fading sprite.
			foreach( Transform child in transform ) {
				if( child != graphics ) {
					child.gameObject.SetActive( false );
				}
			}

			foreach( var behaviour in GetComponents<Behaviour>() ) {
				if( behaviour != _animator && behaviour != this ) {
					behaviour.enabled = false;
				}
			}
			if( fromLocalPlayer ) {

				foreach( var drop in _drops ) {
					if( drop.Length > 0 ) {
						var item = drop.RandomItem( out int amount );
						if( item != null ) {
							// For item id 60000, when the save's Combat profession has the node
							// "Combat4b", there is a 15% chance to double the amount.
							if( item.id == 60000 && SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode( "Combat4b", true ) ) {
								if( Utilities.Chance( 0.15f ) ) {
									amount *= 2;
								}
							}

							Pickup.Spawn( transform.position.x, transform.position.y, transform.position.z, item.id, amount, bounceAnimation: Pickup.BounceAnimation.Normal );
						}
					}
				}
			}

			SetAnimationState( 4 );
			// Writes the animator directly because, for an AI that can move, FixedUpdate returns
			// for dead AIs before HandleAnimations.
			_animator?.SetInteger( "Animation", animation );

			Destroy( gameObject, timeToDie );
		}

		protected virtual void Death() {
			targetVelocity = Vector2.zero;
		}

		protected virtual void Still() {
			_rigidBody.velocity = Vector2.zero;
			targetVelocity = Vector2.zero;
		}

		/// <summary>
		/// Animation 1 means the extra animation is playing, so the AI holds still. Starting it has
		/// a chance of 0.1 × the step time per step, which is about 0.1 per second.
		/// </summary>
		protected virtual void Wander() {
			_canMove = true;
			if( animation == 1 ) {
				_rigidBody.velocity = Vector2.zero;
				targetVelocity = Vector2.zero;
			} else if( animation == 0 && _extraAnimation && UnityEngine.Random.value < 0.1f * Time.fixedDeltaTime ) {
				SetAnimationState( 1 );
				_rigidBody.velocity = Vector2.zero;
				targetVelocity = Vector2.zero;
			} else {
				// For the first second after Awake, the previous targetVelocity is left unchanged.
				if( Time.time > _startTime + 1 ) {
					Vector2 rigidBodyLocation = new Vector3( _rigidBody.position.x, _rigidBody.position.y );
					// Scaling by *2 - 1 turns a sample of 0.5 into 0; _randomID makes each
					// instance read its own part of the noise.
					var horizontalNoise = Noise.GetNoise( Time.timeSinceLevelLoad / _wanderSmoothness, _randomID ) * 2 - 1;
					// While the player is fishing, the noise is pulled toward the player by one
					// fifth of the offset; a player 5 units to the right adds 1.
					if( Player.Instance.IsFishing ) {
						horizontalNoise += ( Player.Instance.transform.position - transform.position ).x / 5f;
					}

					if( horizontalNoise > 0 ) {
						// Rightward noise is zeroed past the bound, or when a thin box just beyond
						// the right edge of the collider hits the npcWander mask within four
						// pixels.
						if( _rigidBody.position.x - _homePosition.x > _wanderBounds || ( _avoidCollisionOnWander && Utilities.BoxCast( rigidBodyLocation + _collider.offset + new Vector2( _collider.size.x * 0.5f + 0.0625f, 0 ), new Vector2( Utilities.PIXEL_SIZE * 2, _collider.size.y ), 0, Vector2.right, Utilities.PIXEL_SIZE * 4, (int)SingletonBehaviour<Prefabs>.Instance.npcWander ) ) ) { // hits a wall??
							horizontalNoise = 0;
						}
					}
					if( horizontalNoise < 0 ) {
						if( _rigidBody.position.x - _homePosition.x < -_wanderBounds || ( _avoidCollisionOnWander && Utilities.BoxCast( rigidBodyLocation + _collider.offset - new Vector2( _collider.size.x * 0.5f + 0.0625f, 0 ), new Vector2( Utilities.PIXEL_SIZE * 2, _collider.size.y ), 0, -Vector2.right, Utilities.PIXEL_SIZE * 4, (int)SingletonBehaviour<Prefabs>.Instance.npcWander ) ) ) { // hits a wall??
							horizontalNoise = 0;
						}
					}

					var verticalNoise = Noise.GetNoise( Time.timeSinceLevelLoad / _wanderSmoothness, _randomID, 15.35f ) * 2 - 1;

					if( Player.Instance.IsFishing ) {
						verticalNoise += ( Player.Instance.transform.position - transform.position ).y / 5f;
					}
					if( verticalNoise > 0 ) {
						if( _rigidBody.position.y - _homePosition.y > _wanderBounds || ( _avoidCollisionOnWander && Utilities.BoxCast( rigidBodyLocation + _collider.offset + new Vector2( 0, _collider.size.y * 0.5f + 0.0625f ), new Vector2( _collider.size.x, Utilities.PIXEL_SIZE * 2 ), 0, Vector2.up, Utilities.PIXEL_SIZE * 4, (int)SingletonBehaviour<Prefabs>.Instance.npcWander ) ) ) { // hits a wall??
							verticalNoise = 0;
						}
					}
					if( verticalNoise < 0 ) {
						// The downward check casts 1 unit rather than four pixels.
						if( _rigidBody.position.y - _homePosition.y < -_wanderBounds || ( _avoidCollisionOnWander && Utilities.BoxCast( rigidBodyLocation + _collider.offset - new Vector2( 0, _collider.size.y * 0.5f + 0.0625f ), new Vector2( _collider.size.x, Utilities.PIXEL_SIZE * 2 ), 0, -Vector2.up, 1f, (int)SingletonBehaviour<Prefabs>.Instance.npcWander ) ) ) { // hits a wall??
							verticalNoise = 0;
						}
					}

					// Without diagonal movement, only the stronger axis may move and the other is
					// zeroed.
					if( !diagonal ) {
						if( Mathf.Abs( verticalNoise ) > Mathf.Abs( horizontalNoise ) ) {
							targetVelocity.x = 0f;
							if( Mathf.Abs( verticalNoise ) > 1.0f - _wanderAmount ) {
								var dir = Mathf.Sign( verticalNoise );
								targetVelocity.y = _wanderMovementSpeed * dir;
							} else {
								targetVelocity.y = 0f;
							}
						} else {
							targetVelocity.y = 0f;
							if( Mathf.Abs( horizontalNoise ) > 1.0f - _wanderAmount ) {
								var dir = Mathf.Sign( horizontalNoise );
								targetVelocity.x = _wanderMovementSpeed * dir;
							} else {
								targetVelocity.x = 0f;
							}
						}
					} else {
						if( Mathf.Abs( verticalNoise ) > 1.0f - _wanderAmount ) {
							var dir = Mathf.Sign( verticalNoise );
							targetVelocity.y = _wanderMovementSpeed * dir;
						} else {
							targetVelocity.y = 0f;
						}

						if( Mathf.Abs( horizontalNoise ) > 1.0f - _wanderAmount ) {
							var dir = Mathf.Sign( horizontalNoise );
							targetVelocity.x = _wanderMovementSpeed * dir;
						} else {
							targetVelocity.x = 0f;
						}
					}
				}
			}

			// Switching to Chase ramps the speed multiplier from 0 to 1 over one second and plays
			// the aggro sound.
			if( _targetInRange && Time.time > _startTime + 1 ) {
				DOVirtual.Float( 0f, 1f, 1f, ( value ) => {
					_moveSpeedMultiplier = value;
				} ).SetEase( Ease.InCubic );

				AudioManager.Instance.PlayOneShot( SingletonBehaviour<Prefabs>.Instance.aggroSound, transform.position, 0.25f, 0.1f, 1f, 1f );
				SetAIState( AIState.Chase );
			}
		}

		/// <summary>
		/// Stops within about 0.59 units (squared distance 0.35) of the target. Once the target has
		/// been out of range while timeInState exceeds 3, it is dropped and the AI goes back to
		/// Wander.
		/// </summary>
		protected virtual void Chase() {
			_canMove = true;
			if( _chaseTarget ) {
				if( !_targetInRange && AIFSM.timeInState > 3 ) {
					_chaseTarget = null;

					SetAIState( AIState.Wander );
					return;
				}
				Vector2 moveDirection = _chaseTarget.position - transform.position;
				if( moveDirection.sqrMagnitude < 0.35f ) {
					targetVelocity = Vector2.zero;
				} else {
					targetVelocity = ( moveDirection ).normalized * _chaseMoveSpeed;
				}

			} else {
				SetAIState( AIState.Wander );
			}
		}

		/// <summary>
		/// Needs _aggroRange and a current target; it aims straight at that target at chase speed.
		/// </summary>
		protected virtual void Hit() {
			Vector2 moveDirection = _aggroRange.Target.Transform.position - transform.position;
			targetVelocity = ( moveDirection ).normalized * _chaseMoveSpeed;
		}

		/// <summary>
		/// An action may replace the stack itself (Chase calling SetAIState, for example); time is
		/// added after it runs.
		/// </summary>
		protected virtual void HandleAI() {
			if( AIFSM.Peek() != null ) {
				AIFSM.Peek().action();
			}

			AIFSM.timeInState += Time.fixedDeltaTime;
		}

		protected virtual void HandleAnimations() {
			if( !_animator ) {
				return;
			}

			if( !_canMove ) {
				_animator.SetInteger( "Animation", animation ); // make sure to set the animation if _canMove = false
				_animator.SetInteger( "Direction", (int)_facingDirection );

				return;
			}

			_animator.SetFloat( "Speed", freezeMovementAnimation ? 0 : targetVelocity.magnitude );
			_animator.SetInteger( "Animation", animation );

			if( !canChangeDirection ) {
				return;
			}

			if( IsOwner ) {
				if( diagonal ) {
					// In diagonal mode, an AI that is nearly stopped and has a chase target faces
					// that target instead of its own movement.
					if( targetVelocity.magnitude < 0.025f && _chaseTarget ) {
						UpdateFacingDirection( _chaseTarget.position - transform.position );
					} else {
						UpdateFacingDirection( targetVelocity );
					}
				} else {
					UpdateFacingDirection();
				}
			}

			_animator.SetInteger( "Direction", (int)_facingDirection );
		}

		/// <summary>
		/// In diagonal mode, the last vertical direction picks the pair and the sign of x picks
		/// within it: up-right gives North, up-left South, down-right East, down-left West.
		/// Movement within 0.01 on x only updates the vertical memory. This overload does not check
		/// OverrideFacingDirection.
		/// </summary>
		protected void UpdateFacingDirection( Vector2 direction ) {

			if( diagonal ) {
				if( direction.y > 0.01f ) {
					_northSouthFacingDirection = Direction.North;
				}

				if( direction.y < -0.01f ) {
					_northSouthFacingDirection = Direction.South;
				}

				if( _northSouthFacingDirection == Direction.North ) {
					if( direction.x > 0.01f ) {
						_facingDirection = Direction.North;
						return;
					}

					if( direction.x < -0.01f ) {
						_facingDirection = Direction.South;
						return;
					}
				} else {
					if( direction.x > 0.01f ) {
						_facingDirection = Direction.East;
						return;
					}

					if( direction.x < -0.01f ) {
						_facingDirection = Direction.West;
						return;
					}
				}
			} else {
				if( Mathf.Abs( direction.x ) * 2 > Mathf.Abs( direction.y ) ) {
					if( direction.x > 0.01 ) {
						_facingDirection = Direction.East;
					}

					if( direction.x < -0.01 ) {
						_facingDirection = Direction.West;
						return;
					}

				} else {
					if( direction.y > 0.01 ) {
						_facingDirection = Direction.North;
						_northSouthFacingDirection = Direction.North;
					}

					if( direction.y < -0.01 ) {
						_facingDirection = Direction.South;
						_northSouthFacingDirection = Direction.South;
					}
				}
			}
		}

		/// <summary>
		/// Speed scales by daySpeed / 60, so a daySpeed of 60 gives full _interpolatedPathSpeed.
		/// Within 0.1 units of the target, the AI snaps exactly onto it, stops and fires the
		/// arrival callbacks.
		/// </summary>
		public virtual void Pathing() {
			var velocity = ( _pathingLocation - new Vector2( transform.position.x, transform.position.y ) );
			targetVelocity = ( velocity ).normalized * _interpolatedPathSpeed;

			if( velocity.sqrMagnitude > 0.01f ) {
				// update the target velocity
				targetVelocity = ( velocity ).normalized * _interpolatedPathSpeed * PlaySettingsManager.PlaySettings.daySpeed / 60f;
			} else {
				transform.position = new Vector3( _pathingLocation.x, _pathingLocation.y, transform.position.z ); // make sure the enemy is locked to the pixel grid
				_rigidBody.velocity = Vector2.zero;
				targetVelocity = Vector2.zero;
				// Clear first, then invoke, so every subscriber fires exactly once per arrival and
				// handlers added during the invoke are kept for the next arrival.
				var reached = onDestinationReached;
				onDestinationReached = null;

				SetAIState( AIState.Still );
				reached?.Invoke();
			}
		}

		/// <summary>
		/// Stands still within 2 units of the follow target and otherwise moves toward it at 5;
		/// with no target it behaves as Still.
		/// </summary>
		public virtual void Follow() {
			if( _followTarget ) {

				Vector2 velocity = _followTarget.position - transform.position;
				targetVelocity = velocity.magnitude < 2 ? Vector2.zero : velocity.normalized * 5f;
			} else {
				Still();
			}
		}

		public virtual void Pet() {
			targetVelocity = Vector2.zero;
		}

		/// <summary>
		/// Ramps _interpolatedPathSpeed from 0.02 to _pathMoveSpeed over smoothness seconds; a
		/// value of zero or less applies the full speed at once. If already Pathing, the state is
		/// kept and only the location changes, because Pathing reads it on each step.
		/// </summary>
		public void SetTarget( Vector2 targetLocation, float smoothness = 0.5f ) {
			if( smoothness > 0.0f ) {
				DOVirtual.Float( 0.02f, _pathMoveSpeed, smoothness, ( value ) => {
					_interpolatedPathSpeed = value;
				} );
			} else {
				_interpolatedPathSpeed = _pathMoveSpeed;
			}

			_pathingLocation = targetLocation;

			var velocity = _pathingLocation - new Vector2( transform.position.x, transform.position.y );
			if( velocity.sqrMagnitude > 0.01f ) {
				targetVelocity = ( velocity ).normalized * _interpolatedPathSpeed;
			}

			SetAIState( AIState.Pathing );
		}

		/// <summary>
		/// Overrides the path speed until the next arrival, when the subscribed handler restores
		/// the previous value.
		/// </summary>
		public void SetTarget( Vector2 targetLocation, float smoothness, float moveSpeed ) {
			var oldSpeed = _pathMoveSpeed;

			_pathMoveSpeed = moveSpeed;
			onDestinationReached += () => {
				_pathMoveSpeed = oldSpeed;
			};

			SetTarget( targetLocation, smoothness );
		}

		/// <summary>
		/// Indices out of range are ignored.
		/// </summary>
		public void SetPath( int to ) {
			if( to >= _paths.Count || to < 0 ) {
				return;
			}
			SetTarget( _paths[to].location, 0.5f );
		}

		[Button]
		public void SetPath( int from, int to, UnityAction onDestinationReached = null ) {
			if( to >= _paths.Count || to < 0 ) {
				return;
			}
			if( from >= _paths.Count || from < 0 ) {
				return;
			}


			transform.position = (Vector3)_paths[from].location;

			var path = new List<PathDescription>();
			path.Add( _paths[from] );
			path.Add( _paths[to] );

			SetFullPath( path, onDestinationReached, 0 );
		}

		protected Coroutine _fullPathRoutine = null;
		/// <summary>
		/// Stopping an older routine also clears onDestinationReached, so its pending handlers
		/// cannot fire during the new path.
		/// </summary>
		public void SetFullPath( List<PathDescription> path, UnityAction onComplete, float secondsIntoPath = 0f ) {
			if( _fullPathRoutine != null ) {
				StopCoroutine( _fullPathRoutine );
				onDestinationReached = null;
			}
			_fullPathRoutine = StartCoroutine( FullPathRoutine( path, onComplete, secondsIntoPath ) );
		}

		public void CancelPath() {
			if( _fullPathRoutine != null ) {
				StopCoroutine( _fullPathRoutine );
				onDestinationReached = null;
			}

			SetAIState( AIState.Still );
		}

		[Button]
		public void SetFullPath() {
			SetFullPath( _paths, null, 0 );
		}

		public void SetFullPath( List<PathDescription> path ) {
			SetFullPath( path, null, 0 );
		}

		public void SetFullPath( UnityAction onComplete ) {
			SetFullPath( _paths, onComplete, 0 );
		}

		/// <summary>
		/// With secondsIntoPath set, the distance travelled is _pathMoveSpeed × secondsIntoPath.
		/// Segment lengths divide dy by 1.3, and teleport segments count as zero. For (0,0), (4,0),
		/// (4,2.6) at speed 4, 1.25 seconds gives distance 5 and lengths 4 then 2. Five falls in
		/// the second segment at (5-6+2)/2 = 0.5, which is (4, 1.3); 1.5 seconds or more reaches
		/// the end and completes at once.
		/// </summary>
		private IEnumerator FullPathRoutine( List<PathDescription> path, UnityAction onComplete, float secondsIntoPath = 0f ) {
			if( path.Count <= 0 ) {
				yield break;
			}

			int currentPathIndex = 0;
			if( secondsIntoPath > 0f && path.Count >= 2 ) {
				float currentSecondsIntoPath = 0f;
				float distanceIntoPath = _pathMoveSpeed * secondsIntoPath;
				for( int i = 0; i < path.Count - 1; i++ ) {
					var from = path[i];
					var to = path[i + 1];

					float distanceFromTo = 0f;
					if( path[i + 1].teleport ) {
						distanceFromTo = 0f;
					} else {
						distanceFromTo = ( new Vector2( to.location.x - from.location.x, ( to.location.y - from.location.y ) / 1.3f ) ).magnitude;
					}

					currentSecondsIntoPath += distanceFromTo;

					currentPathIndex = i;
					if( distanceIntoPath < currentSecondsIntoPath ) {
						float pathLerpValue = ( distanceIntoPath - currentSecondsIntoPath + distanceFromTo ) / distanceFromTo;

						transform.position = Vector2.Lerp( path[i].location, path[i + 1].location, pathLerpValue );
						SetTarget( path[i + 1].location, 0.0f );

						if( !path[i].sceneToLoadString.IsNullOrWhitespace() ) {
							Scene = path[i].sceneToLoadString;
						}
						path[i].action?.Invoke();
						break;
					} else if( i + 1 == path.Count - 1 ) {
						transform.position = path[path.Count - 1].location;
						if( !path[path.Count - 1].sceneToLoadString.IsNullOrWhitespace() ) {
							Scene = path[path.Count - 1].sceneToLoadString;
						}
						path[path.Count - 1].action?.Invoke();

						transform.position = new Vector3( path[path.Count - 1].location.x, path[path.Count - 1].location.y, transform.position.z );
						_rigidBody.velocity = Vector2.zero;
						targetVelocity = Vector2.zero;

						onComplete?.Invoke();
						onDestinationReached?.Invoke();
						onDestinationReached = null;

						SetAIState( AIState.Still );
						yield break;
					}
				}
			} else {
				SetTarget( path[0].location, 0.0f );
				if( !path[0].sceneToLoadString.IsNullOrWhitespace() ) {
					Scene = path[0].sceneToLoadString;
				}
				if( path[0].teleport ) {
					transform.position = path[0].location;
				}
				path[0].action?.Invoke();
			}

			// Pathing clears subscribers on each arrival, so every pass subscribes again and waits
			// frame by frame for the shared flag. It then targets the next waypoint, applies the
			// scene of the waypoint it left and teleports if flagged. The last pass also
			// subscribes onComplete for the final arrival.
			bool destinationReached = false;
			if( currentPathIndex < path.Count - 1 ) {
				for( int i = currentPathIndex; i < path.Count - 1; i++ ) {
					int currentPathDestination = i;
					onDestinationReached += () => {
						destinationReached = true;

						path[currentPathDestination + 1].action?.Invoke();
					};

					while( !destinationReached ) {
						yield return null;
					}

					SetTarget( path[currentPathDestination + 1].location, 0.0f );
					if( !path[currentPathDestination].sceneToLoadString.IsNullOrWhitespace() ) {
						Scene = path[currentPathDestination].sceneToLoadString;
					}
					if( path[currentPathDestination + 1].teleport ) {
						transform.position = path[currentPathDestination + 1].location;
					}

					if( currentPathDestination == path.Count - 2 ) {
						onDestinationReached += () => {
							onComplete?.Invoke();
						};
					}

					destinationReached = false;
				}
			} else {
				// With one waypoint, or with a start already in the last segment, onComplete fires
				// at the next arrival.
				onDestinationReached += () => {
					onComplete?.Invoke();
				};
			}
		}

		/// <summary>
		/// Appends the current position as a new waypoint with no action, scene or teleport set.
		/// </summary>
		[Button]
		public void SaveCurrentPathLocation() {
			_paths.Add( new PathDescription {
				location = transform.position
			} );
		}

		/// <summary>
		/// Takes its width from a temporary collider added to the first child, less four pixels,
		/// with a fixed height. The offset raises it by half the height so its bottom sits at the
		/// pivot; the temporary collider is then removed.
		/// </summary>
		[ContextMenu( "Setup AI Collider" )]
		protected override void SetupCollider() {
			var oldCollider = transform.GetChild( 0 ).gameObject.AddComponent<BoxCollider2D>();
			var newCollider = gameObject.AddComponent<BoxCollider2D>();
			newCollider.size = new Vector2( oldCollider.size.x - Utilities.PIXEL_SIZE * 4, 0.47140452f );
			newCollider.offset = new Vector2( oldCollider.offset.x, newCollider.size.y / 2 );
			newCollider.isTrigger = false;

			DestroyImmediate( oldCollider );
		}

		private void Particles() {
			ParticleManager.Instance.InstantiateParticle( ParticleManager.Instance.expParticle, transform.position ).GetComponentInChildren<particleAttractorLinear>().target = Player.Instance.Graphics;
		}

		/// <summary>
		/// With an extra animation clip, the value resets to 0 after that clip's length; without
		/// one, it stays until changed.
		/// </summary>
		protected void SetAnimationState( int animationState ) {
			animation = animationState;

			if( _extraAnimation ) {
				DOVirtual.DelayedCall( _extraAnimation.length, () => {
					animation = 0;
				}, false );
			}
		}

		protected void SetAnimationState( int animationState, float duration ) {
			animation = animationState;

			DOVirtual.DelayedCall( duration, () => {
				animation = 0;
			}, false );
		}

		/// <summary>
		/// Only heart == true does anything. The heart is parented to graphics, raised and pushed
		/// forward in proportion to Height, and destroyed after the heart animation's length.
		/// </summary>
		public virtual void Emote( bool heart, float yOffset = 0f ) {
			if( heart ) {
				Destroy( Instantiate( SingletonBehaviour<Prefabs>.Instance.Heart, graphics.transform.position + new Vector3( 0f, Height / 1.4142135f + yOffset, -Height / 1.4142135f - 0.25f - yOffset ), Quaternion.identity, graphics ), SingletonBehaviour<Prefabs>.Instance.HeartAnimation.length );
			}
		}
		/// <summary>
		/// Places the wedding heart effect at a z offset scaled by Height.
		/// </summary>
		public virtual void WeddingHeart() {
			ParticleManager.Instance.InstantiateAnimation( SingletonBehaviour<Prefabs>.Instance.WeddingHeart, new Vector3( 0, 0, -Height * 1.4142135f - 0.25f ) );

		}
	}
}
