/*
 * Drives a 2D character that can take damage, wander, chase, stand still, walk to a point and be
 * talked to. Awake builds an FSM that starts in Still. Each Update runs the FSM's top action
 * through HandleAI, which writes _targetVelocity, then eases the Rigidbody2D toward that velocity
 * and picks a walk or idle animation for the facing direction. ReceiveDamage applies knockback,
 * shows damage text, switches to Chase and calls Die at zero health. SetAIState replaces the FSM
 * contents whenever the state changes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace Wish
{
    public class NPC : Entity, IDamageReceiver, IInteractable
    {
        /// <summary>
        /// Drawn from once when the NPC dies; if the array is empty, no pickup spawns.
        /// </summary>
        [Header("Drops")]
        [SerializeField]
        private RandomArray _drops;

        /// <summary>
        /// Lowered by each accepted hit, and Die runs once it reaches zero or below.
        /// </summary>
        [SerializeField]
        protected float _health = 100;
        public float Health { get { return _health; } }

        /// <summary>
        /// State stack. HandleAI runs the top entry's action every frame and adds deltaTime to
        /// timeInState, which Chase reads.
        /// </summary>
        protected FSM AIFSM;

        /// <summary>
        /// Velocity requested by the state actions. Update blends the rigidbody toward it instead
        /// of setting it directly, so knockback fades out.
        /// </summary>
        private Vector2 _targetVelocity;
        private Rigidbody2D _rigidBody;
        /// <summary>
        /// Added as a component in Awake. ReceiveDamage calls UpdateValue(.35f) on it, and while
        /// Hurt reads true, Update uses the slower blend factor.
        /// </summary>
        private BoolTimer _hurtTimer;
        public bool Hurt { get { return _hurtTimer.Value; } }

        private AnimationHandler _animationHandler;
        /// <summary>
        /// Holds the last direction of movement, so the idle animation keeps facing the way the NPC
        /// last walked.
        /// </summary>
        public Direction facingDirection = Direction.South;

        [Header("Wander Settings")]
        [SerializeField]
        private float _wanderSmoothness = 8f;
        [SerializeField]
        private float _wanderAmount = .5f;
        [SerializeField]
        private float _wanderMovementSpeed = 1f;

        [Header("Chase Settings")]
        [SerializeField]
        private float _chaseMoveSpeed = 2f;

        /// <summary>
        /// Last requested state. SetAIState compares against it so that asking for the current
        /// state does not rebuild the FSM.
        /// </summary>
        private AIState _aiState;
        private bool _dead;
        private bool _targetInRange;
        private Transform _target;

        private Vector2 _targetLocation;
        /// <summary>
        /// Invoked once on arrival and then cleared, so each SetTarget needs a fresh subscription.
        /// </summary>
        public UnityAction OnDestinationReached;

        [Header("Dialogue Settings")]
        [SerializeField]
        protected DialogueType _dialogueType;
        [SerializeField]
        protected List<string> _dialogueText;
        [SerializeField]
        protected Sprite _dialogueBox;
        [ShowIf("_dialogueType", DialogueType.Portrait, true)]
        [SerializeField]
        protected Sprite _portrait;
        [ShowIf("_dialogueType", DialogueType.Bust, true)]
        [SerializeField]
        protected Sprite _bust;
        protected int _dialogueIndex;

        /// <summary>
        /// Static, so every NPC shares one tree. Each key maps to lines of text and an optional
        /// list of (label, action) options, which is null for "default".
        /// </summary>
        private static Dictionary<string, (List<string> text, List<(string optionText, UnityAction<BaseEventData> optionAction)> options)> _dialogueTree = new()
        {
            { "default", (new() { "Whatever you're wishing for, I'm sure you'll find it here." }, null) }
        };

        /// <summary>
        /// Static and shared by every NPC; Interact passes it to Talk.
        /// </summary>
        protected static string _currentDialogueKey = "default";

        protected override void Awake()
        {
            base.Awake();
            _rigidBody = GetComponent<Rigidbody2D>();
            _animationHandler = GetComponent<AnimationHandler>();
            _hurtTimer = gameObject.AddComponent<BoolTimer>().Constructor(false);
            AIFSM = new FSM();
            // Still is pushed and _aiState is set to match it, so a later SetAIState(Still) does
            // not push a second time.
            AIFSM.Push(AIState.Still, Still);
            _aiState = AIState.Still;
        }

        protected virtual void Update()
        {
            // Once dead, the body is held in place and AI and animation updates are skipped, so
            // the Death animation started in Die is not overwritten.
            if (_dead)
            {
                _rigidBody.velocity = Vector2.zero;
                return;
            }

            // This runs before HandleAI. Any state action that assigns y this frame overrides the
            // scaling, so it only takes effect on frames where the action leaves y alone, such as
            // Pathing's arrival frame.
            _targetVelocity.y *= Mathf.Sqrt(2f);

            HandleAI();

            if (Hurt)
            {
                // At 60 fps, deltaTime * 8 is about .133, so the gap closes more slowly than the
                // normal .167 and knockback lasts longer.
                _rigidBody.velocity = Vector2.Lerp(_rigidBody.velocity, _targetVelocity, Time.deltaTime * 8f);
            }
            else
            {
                _rigidBody.velocity = Vector2.Lerp(_rigidBody.velocity, _targetVelocity, Time.deltaTime * 10f);
            }

            // This is a squared value, so the .01 threshold means a speed of .1.
            var currentSpeed = _targetVelocity.sqrMagnitude;
            if (_targetVelocity.sqrMagnitude > .01f)
            {
                if (_targetVelocity.y > .01)
                {
                    facingDirection = Direction.North;
                }
                if (_targetVelocity.y < -.01)
                {
                    facingDirection = Direction.South;
                }
                // The checks run in order and later ones win, so horizontal movement decides the
                // facing; for example, (1, 1) faces East.
                if (_targetVelocity.x > .01)
                {
                    facingDirection = Direction.East;
                }
                if (_targetVelocity.x < -.01)
                {
                    facingDirection = Direction.West;
                }
            }

            switch (facingDirection)
            {
                case (Direction.North):
                    _animationHandler.SetAnimation(currentSpeed > .01f ? "WalkNorth" : "IdleNorth");
                    break;
                case (Direction.South):
                    _animationHandler.SetAnimation(currentSpeed > .01f ? "WalkSouth" : "IdleSouth");
                    break;
                case (Direction.East):
                    _animationHandler.SetAnimation(currentSpeed > .01f ? "WalkEast" : "IdleEast");
                    break;
                case (Direction.West):
                    _animationHandler.SetAnimation(currentSpeed > .01f ? "WalkWest" : "IdleWest");
                    break;
            }
        }

        public DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            // Enemy-type damage is ignored and reported as a miss with zero damage.
            if (damageInfo.damageType == DamageType.Enemy)
            {
                return new DamageHit { hit = false, damageTaken = 0 };
            }
            _target = damageInfo.sender;
            _health -= damageInfo.damage;
            // Pushes the NPC away from the hit point at 8 times knockBack; with knockBack 1 the
            // speed is 8, and Update then blends it back toward _targetVelocity.
            _rigidBody.velocity = (transform.position - damageInfo.hitPoint).normalized * 8 * damageInfo.knockBack;
            var hurtAnimation = _rigidBody.velocity.x > 0f ? "HurtWest" : "HurtEast";
            _animationHandler.SetAnimation(hurtAnimation);
            _hurtTimer.UpdateValue(.35f);


            // The damage is cast to int, so 12.7 shows as 12, and the text appears 2 units above
            // the hit point.
            FloatingTextManager.Instance.SpawnFloatingDamageText((int)damageInfo.damage, damageInfo.hitPoint + Vector3.up * 2f, damageInfo.damageType);

            // Chase is set before the death check, because SetAIState ignores every call once
            // _dead is true.
            SetAIState(AIState.Chase);

            // The _dead guard stops later hits from running Die again, which would fade again and
            // drop a second item.
            if (_health <= 0f && !_dead)
            {
                Die();
            }

            // Reports the full damage, not limited to the health that was left.
            return new DamageHit { hit = true, damageTaken = damageInfo.damage };
        }

        protected virtual void SetAIState(AIState state)
        {
            if (_dead)
            {
                return;
            }

            // Each state clears the FSM and pushes its own action only when it differs from the
            // current state. Values outside these cases, such as Death, only update _aiState.
            switch (state)
            {
                case (AIState.Wander):
                    if (_aiState != AIState.Wander)
                    {
                        AIFSM.Clear();
                        AIFSM.Push(AIState.Wander, Wander);
                    }
                    break;
                case (AIState.Chase):
                    if (_aiState != AIState.Chase)
                    {
                        AIFSM.Clear();
                        AIFSM.Push(AIState.Chase, Chase);
                    }
                    break;
                case (AIState.Still):
                    if (_aiState != AIState.Still)
                    {
                        AIFSM.Clear();
                        AIFSM.Push(AIState.Still, Still);
                    }
                    break;
                case (AIState.Pathing):
                    if (_aiState != AIState.Pathing)
                    {
                        AIFSM.Clear();
                        AIFSM.Push(AIState.Pathing, Pathing);
                    }
                    break;
            }
            _aiState = state;
        }

        protected virtual void Die()
        {
            // This is set first, so Update and SetAIState stop acting immediately.
            _dead = true;
            var deathDuration = _animationHandler.Duration("Death");
            var color = Color.white;
            // Fades the sprite material's _Tint alpha from 1 to 0 over the length of the Death
            // animation, easing in.
            DOTween.ToAlpha(() => color, x =>
            {
                graphics.GetComponent<SpriteRenderer>().material.SetColor("_Tint", x);
            }, 0f, deathDuration).SetEase(Ease.InQuad);

            // The particles spawn halfway through the death animation.
            Invoke("Particles", deathDuration / 2);

            // Hides every child object except the graphics, so only the fading sprite stays
            // visible.
            foreach (Transform child in transform)
            {
                if (child != graphics)
                {
                    child.gameObject.SetActive(false);
                }
            }
            // Disables every behaviour except the animation handler and this one; this one stays
            // enabled so the pending Invoke and the tween setup keep working.
            foreach (Behaviour behaviour in GetComponents<Behaviour>())
            {
                if (behaviour != _animationHandler && behaviour != this)
                {
                    behaviour.enabled = false;
                }
            }
            if (_drops.Length > 0)
            {
                int quality;
                // Spawns one item of the quality that RandomItem returns, at the NPC's position.
                Pickup.Spawn(transform.position.x, transform.position.y, _drops.RandomItem(out quality).id, quality, 1, false, 0.4f,
                    Pickup.BounceAnimation.Normal, 0.3f, 250f);
            }
            _animationHandler.SetAnimation("Death");
            // The object is destroyed once the Death animation has finished.
            Object.Destroy(gameObject, deathDuration);
            AIFSM.Push(AIState.Death, Death);
        }

        /// <summary>
        /// If the NPC is already pathing, the FSM entry is kept and the new location is used from
        /// the next frame.
        /// </summary>
        public void SetTarget(Vector2 targetLocation)
        {
            _targetLocation = targetLocation;
            SetAIState(AIState.Pathing);
        }

        private void Particles()
        {
            // Points the spawned particles' attractor at the player's graphics.
            ParticleManager.Instance.InstantiateParticle(ParticleManager.Instance.expParticle, transform.position)
                .GetComponentInChildren<particleAttractorLinear>().target = Player.Instance.Graphics;
        }

        protected virtual void Death()
        {
            _targetVelocity = Vector2.zero;
        }

        protected virtual void Wander()
        {
            // Samples Perlin noise along scaled time, with the instance ID as the second
            // coordinate so each NPC wanders differently, then maps it from [0,1] to [-1,1].
            var noise = (Mathf.PerlinNoise(Time.timeSinceLevelLoad / _wanderSmoothness, gameObject.GetInstanceID()) * 2) - 1;
            if (Mathf.Abs(noise) > 1 - _wanderAmount)
            {
                var direction = Mathf.Sign(noise);
                _targetVelocity.x = _wanderMovementSpeed * direction;
            }
            else
            {
                _targetVelocity.x = 0;
            }
            // The 15.24 offset samples a different noise row, so y moves independently of x.
            noise = (Mathf.PerlinNoise(Time.timeSinceLevelLoad / _wanderSmoothness, gameObject.GetInstanceID() + 15.24f) * 2) - 1;
            if (Mathf.Abs(noise) > 1 - _wanderAmount)
            {
                var direction = Mathf.Sign(noise);
                _targetVelocity.y = _wanderMovementSpeed * direction;
            }
            else
            {
                _targetVelocity.y = 0;
            }
            if (_targetInRange)
            {
                SetAIState(AIState.Chase);
            }
        }

        protected virtual void Chase()
        {
            if (_target)
            {
                // A target that is out of range is dropped after more than 3 seconds in this
                // state, and the NPC goes back to wandering.
                if (!_targetInRange && AIFSM.timeInState > 3f)
                {
                    _target = null;
                    SetAIState(AIState.Wander);
                    return;
                }
                Vector2 direction = (_target.position - transform.position);
                // The NPC stops once the squared distance is under .75, about .87 units.
                _targetVelocity = direction.sqrMagnitude < .75f ? Vector2.zero : direction.normalized * _chaseMoveSpeed;
            }
            else
            {
                SetAIState(AIState.Wander);
            }
        }

        protected virtual void Still()
        {
            _targetVelocity = Vector2.zero;
        }

        protected virtual void Pathing()
        {
            Vector2 direction = _targetLocation - new Vector2(transform.position.x, transform.position.y);
            // The squared distance is compared with 1, so the NPC moves until it is within 1 unit.
            if (direction.sqrMagnitude > 1f)
            {
                _targetVelocity = direction.normalized * _chaseMoveSpeed;
            }
            else
            {
                // The callback runs before it is cleared and before the switch to Still, so
                // anything it sets up, such as a new SetTarget or a new callback, is overridden.
                OnDestinationReached?.Invoke();
                OnDestinationReached = null;
                SetAIState(AIState.Still);
            }
        }

        protected virtual void HandleAI()
        {
            if (AIFSM.Peek() != null)
            {
                AIFSM.Peek().action.Invoke();
            }
            // The time still accumulates when the FSM is empty.
            AIFSM.timeInState += Time.deltaTime;
        }

        public void Interact(int interactType)
        {
            // The GameObject name is used as the speaker name; interactType is not used.
            DialogueController.Instance.SetDialogueBustVisuals(_bust, name);
            Talk(_currentDialogueKey, false);
            Player.Instance.Pause();
        }

        public void EndInteract(int interactType)
        {
            DialogueController.Instance.CancelDialogue();
        }

        /// <summary>
        /// Static. The default true cancels any open dialogue first, while Interact passes false.
        /// </summary>
        public static void Talk(string key, bool cancelDialogue = true)
        {
            if (cancelDialogue)
                DialogueController.Instance.CancelDialogue(false);
        }

        public void Target()
        {
        }

        public void UnTarget()
        {
        }

        public Transform Transform { get => transform; }

        /// <summary>
        /// Builds a new InteractionInfo on every read, placed at the NPC's position, with the
        /// single option "Talk".
        /// </summary>
        public InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo
                {
                    transform = this.transform,
                    interactionPoint = this.transform.position,
                    interactionText = new List<string> { "Talk" }
                };
            }
        }
        public Vector3 HitPosition { get => transform.position; }
    }
}
