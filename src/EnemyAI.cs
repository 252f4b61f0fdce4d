/*
 * Combat enemy on the AI state machine that adds an Attack state. ReceiveDamage rejects or scales
 * a hit by level gap and defense, scales knockback by power gap, sets the sender as chase target
 * and may switch to Chase. SendDamage then lowers health, updates the bar, applies knockback, stun
 * and hit sound. HandleHealth either kills the enemy or schedules a delayed heal. Callbacks from
 * the attack AggroRange set _targetInAttackRange, which Chase and Attack read to switch between
 * states. Buffs tick in FixedUpdate, and idle sounds loop from a coroutine.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Sirenix.Utilities;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using DG.Tweening;

namespace Wish
{
    #region Base AIs
    public class EnemyAI : AI, IDamageReceiver, IBuffReceiver, IDisableOnSceneUnload
    #endregion Inherits AI
    {
        [Header("Enemy Settings")]
        [SerializeField] public string enemyName;
        [SerializeField] protected string enemySpawnerName;
        /// <summary>
        /// _health is the maximum, exposed as Health; currentHealth holds the live value.
        /// </summary>
        [SerializeField] protected float _health = 100f;
        [SerializeField] protected float _powerLevel;
        [SerializeField] protected float _experience = 25f;
        [SerializeField] protected float defense;

        [SerializeField] protected bool _hasAttack;
        [SerializeField] protected bool _attacking;
        /// <summary>
        /// Scales sideways noise movement while chasing; 0 turns strafing off.
        /// </summary>
        [SerializeField] protected float strafeRate;

        [SerializeField] protected AggroRange _attackRange;


        [Space]
        [SerializeField] protected List<AudioClip> _hitAudioClips;
        [SerializeField] protected List<AudioClip> _idleAudioClips;

        #region Classification
        protected EnemyCanvas enemyCanvas;
        #endregion Classification
        #region Variables
        protected float currentHealth;
        #endregion Variables
        #region Generating Variables
        protected Tween healTween;
        #endregion Generating Variables
        #region Events
        public UnityAction<DamageInfo> onReceiveDamage;
        #endregion Events
        #region IDamageReceiver
        public float Health => _health;
        public string EnemySpawnerName => (!enemySpawnerName.IsNullOrWhitespace()) ? (enemySpawnerName) : (enemyName);
        public bool Invincible { get; protected set; }
        #endregion IDamageReceiver

        List<Buff> _buffs = new List<Buff>();

        protected bool _targetInAttackRange;

        protected override void Awake()
        {
            base.Awake();
            if (_attackRange)
            {
                _attackRange.OnAggroStart += (IAggroGenerator aggroGenerator) =>
                {
                    // Entering the attack range counts only for the current chase target, and,
                    // when attackPlayerOnly is set, only for the local player.
                    if (aggroGenerator.Transform == _chaseTarget)
                    {
                        if (!attackPlayerOnly || (Player)aggroGenerator == Player.Instance)
                        {
                            _targetInAttackRange = true;
                        }
                    }
                };

                _attackRange.OnAggroEnd += (IAggroGenerator aggroGenerator) =>
                {
                    // Equals(null) also catches destroyed Unity objects whose C# reference is
                    // still non-null. The null check covers OnAggroEnd firing with no target.
                    if (aggroGenerator is not null && !aggroGenerator.Equals(null))
                    { 
                        if (aggroGenerator.Transform != null)
                        {
                            if (aggroGenerator.Transform == _chaseTarget)
                            {
                                _targetInAttackRange = false;
                            }
                        }
                    }
                };
            }
            // Idle sounds start after a random 1–4 s so spawned enemies do not sound in unison.
            // The check skips objects destroyed or deactivated meanwhile.
            DOVirtual.DelayedCall(UnityEngine.Random.Range(1f, 4f), () =>
            {
                if (gameObject && gameObject.activeInHierarchy)
                {
                    StartCoroutine(SoundRoutine());
                }
            });
            currentHealth = _health;
            enemyCanvas = GetComponentInChildren<EnemyCanvas>();
            if (enemyCanvas)
            {
                // The health slider is looked up from the children and shown full at spawn.
                enemyCanvas.healthSlider = GetComponentInChildren<Slider>();
                enemyCanvas.healthSlider.value = 1f;
                enemyCanvas.level.text = ((int)_powerLevel).ToString();
                enemyCanvas.name.text = enemyName;
            }
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            // Iterates a copy so completed buffs can be removed from the list inside the loop.
            foreach (Buff b in _buffs.ToArray())
            {
                b.UpdateBuff();
                if (b.Complete())
                {
                    _buffs.Remove(b);
                }
            }
        }

        #region IDamageReceiver
        public virtual DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            // Enemy-typed damage, a dead enemy or an invincible one returns a miss with zero
            // damage.
            if(damageInfo.damageType == DamageType.Enemy || _dead || Invincible)
            {
                return new DamageHit { hit = false, damageTaken = 0 };
            }

            // Multiplier is clamp(1 − (powerLevel − level − 1)/5, 0, 1). With powerLevel 5,
            // attacker level 2 gives 0.6, level 4 or more gives 1, and level −1 or less gives 0.
            damageInfo.damage *= Mathf.Clamp(1f - ((_powerLevel - damageInfo.level - 1f) / 5f), 0f, 1f);
            damageInfo.damage = DamageCalculator.CalculateFinalDamage(damageInfo.damage, defense, 0f);

            _chaseTarget = damageInfo.sender;
            // Multiplier is clamp(1 + (power − powerLevel)/5, 0.25, 1), so knockback is only ever
            // reduced. Equal power gives 1, 2 below gives 0.6, and 4 or more below gives 0.25.
            float knockBack = damageInfo.knockBack * Mathf.Clamp(1f + ((damageInfo.power - _powerLevel) / 5f), 0.25f, 1f);
            damageInfo.knockBack = knockBack;

            // Hits below 10% of maximum health (not current health) cut knockback to a tenth.
            if (damageInfo.damage < Health * 0.1f)
            {
                damageInfo.knockBack *= 0.1f;
            }

            // A wandering enemy always turns to chase when hit; an attacking one only for
            // knockback above 0.25. animation is reset first to clear the attack pose.
            if(_aiState == AIState.Wander || (_aiState == AIState.Attack && damageInfo.knockBack > 0.25f))
            {
                animation = 0;
                SetAIState(AIState.Chase);
            }

            SendDamage(damageInfo.damage, damageInfo.hitPoint, damageInfo.knockBack, damageInfo.damageType, damageInfo.stun, damageInfo.crit);
            onReceiveDamage?.Invoke(damageInfo);

            return new DamageHit { hit = true, damageTaken = damageInfo.damage };
        }
        #endregion IDamageReceiver

        protected virtual void HandleHealth(bool fromLocalPlayer = true)
        {
            if (currentHealth <= 0)
            {
                Die(fromLocalPlayer);
                if (enemyCanvas)
                {
                    enemyCanvas.gameObject.SetActive(false);
                }
            }
            else
            {
                if (enemyCanvas)
                {
                    // 15 s after a non-lethal hit, currentHealth tweens back to maximum over 1 s.
                    // Because healTween is reassigned to the inner tween, the Kill in SendDamage
                    // stops either phase, so every hit restarts the 15 s wait. No regen is
                    // scheduled without a canvas.
                    healTween = DOVirtual.DelayedCall(15f, () =>
                    {
                        healTween = DOVirtual.Float(currentHealth, _health, 1f, (x) =>
                        {
                            currentHealth = x;
                            if (enemyCanvas)
                            {
                                enemyCanvas.healthSlider.value = Mathf.Clamp(currentHealth / _health, 0f, 1f);
                            }
                        }).SetEase(Ease.OutQuad).OnComplete(() =>
                        {
                        });
                    });
                }
            }
        }

        #region Public 
        public void SendDamage(float damage, Vector3 hitPoint, float knockBack, DamageType damageType, bool stun, bool crit, bool fromLocalPlayer = true)
        {
            // Health can go negative; HandleHealth treats any value at or below 0 as death.
            currentHealth -= damage;
            if (enemyCanvas)
            {
                healTween?.Kill();
                enemyCanvas.healthSlider.DOValue(Mathf.Clamp(currentHealth / _health, 0f, 1f), 0.125f);
            }
            FloatingTextManager.Instance.SpawnFloatingDamageText((int)damage, (enemyCanvas ? enemyCanvas.transform.position : transform.position) + Vector3.up, damageType, crit);

            switch (damageType)
            {
                case DamageType.PlayerNormal:
                case DamageType.PlayerThorn:
                case DamageType.Enemy:
                    // Pushes away from the hit point, with its z folded into y and the graphics
                    // height offset divided by √2. The speed is 8 × knockBack / 1.3, so a
                    // knockBack of 1 gives about 6.15.
                    _rigidBody.velocity = ((transform.position - new Vector3(hitPoint.x, hitPoint.y - hitPoint.z) + new Vector3(0f, -graphics.localPosition.z / Mathf.Pow(2f, 0.5f))).normalized * 8f * knockBack) / 1.3f;
                    // Knockback of 0.25 or more interrupts with hurt animation 3 and the stun
                    // particles, for 1 s on a stun and 0.35 s otherwise.
                    if (knockBack >= 0.25f)
                    {
                        SetAnimationState(3, stun ? 1f : 0.35f);
                        float time = (stun ? 1f : 0.35f);
                        _hurtTimer.UpdateValue(time);
                        ParticleManager.Instance.InstantiateAnimation(SingletonBehaviour<Prefabs>.Instance.stunParticles, (enemyCanvas ? enemyCanvas.healthSlider.transform.position : transform.position) + new Vector3(0f, -0.25f, 0.2f), time);
                    }
                    if (_hitAudioClips != null && _hitAudioClips.Count > 0)
                    {
                        AudioManager.Instance.PlayOneShot(_hitAudioClips.RandomItem(), graphics.transform.position, 0.125f, 0.1f, 1f, 1f);
                    }
                    break;
                // Bleed damage lowers health but skips knockback, stun and hit sound.
                case DamageType.PlayerBleed:
                    break;
            }
            HandleHealth(fromLocalPlayer);
        }
        /// <summary>
        /// Offsets up and back by Height/1.75 each, matching the 45° view used elsewhere.
        /// </summary>
        public Vector3 HitPosition => graphics.transform.position + new Vector3(0f, Height / 1.75f, -Height / 1.75f);

        protected override void Die(bool fromLocalPlayer = true)
        {
            // The early return keeps EXP and the kill counter from being granted twice.
            if (_dead) { return; }
            base.Die(fromLocalPlayer);
            if (fromLocalPlayer)
            {
                Player.Instance.AddEXP(ProfessionType.Combat, _experience);
                // Kill counts are stored as a progress float keyed by enemyName + "killed",
                // incremented by 1.
                SingletonBehaviour<GameSave>.Instance.SetProgressFloat(enemyName + "killed", SingletonBehaviour<GameSave>.Instance.GetProgressFloat(enemyName + "killed") + 1f);
            }
        }
        #endregion
        #region Attack
        protected virtual void Attack()
        {
            // Each tick stops movement and reapplies attack animation 5; the branches below may
            // override it.
            animation = 5;
            targetVelocity = Vector2.zero;
            _rigidBody.velocity = Vector2.zero;

            // Branches are checked in order. Past 3 s with the target out of attack range returns
            // to Chase. Past 2 s with the target out of detection range drops it and wanders.
            // Between 4 and 6 s the animation rests at 0, and past 6 s the timer resets so the
            // attack cycle repeats.
            if (!_targetInAttackRange && AIFSM.timeInState > 3f)
            {
                animation = 0;
                SetAIState(AIState.Chase);
            } 
            else if(!_targetInRange && AIFSM.timeInState > 2f)
            {
                _chaseTarget = null;
                animation = 0;
                SetAIState(AIState.Wander);
            }
            else if(AIFSM.timeInState > 4f)
            {
                animation = 0;
                if (AIFSM.timeInState > 6)
                {
                    AIFSM.timeInState = 0f;
                }
            }
        }
        #endregion Attack
        protected override void Chase()
        {
            if (_chaseTarget)
            {
                // After 8 s of chasing a target outside detection range, the target is dropped.
                if (!_targetInRange && AIFSM.timeInState > 8f)
                {
                    _chaseTarget = null;
                    SetAIState(AIState.Wander);
                    return;
                }
                Vector2 dir = _chaseTarget.position - transform.position;
                float distance = dir.magnitude;
                dir = dir.normalized;

                if(strafeRate > 0f)
                {
                    // Noise n is remapped to 2n − 1, then its magnitude is lifted into 0.4..1
                    // keeping the sign, e.g. n = 0.6 gives 0.2, then 0.52.
                    float strafe = Noise.GetNoise((Time.timeSinceLevelLoad / _wanderSmoothness), _randomID, 0);
                    strafe = strafe * 2f - 1f;
                    strafe = Mathf.Lerp(0.4f, 1f, Mathf.Abs(strafe)) * Mathf.Sign(strafe);
                    Vector2 cross = new(dir.y, -dir.x);

                    // A 1.5-unit raycast hitting another enemy cuts the sideways or forward
                    // component to 0.2, steering around crowding enemies.
                    cross *= Physics2D.Raycast(transform.position, cross, 1.5f, LayerMask.GetMask("Enemy")) ? 0.2f : 1f;
                    dir *= Physics2D.Raycast(transform.position, dir, 1.5f, LayerMask.GetMask("Enemy")) ? 0.2f : 1f;

                    // Strafe weight Lerp(2, 0, d²/4) is 2 at distance 0, 1.5 at d = 1 and 0 from d
                    // = 2 on, since Lerp clamps.
                    dir += cross * strafe * Mathf.Lerp(2f, 0f, distance * distance / 4f) * strafeRate;
                }

                // Within 0.8 units the enemy stops instead of pushing into the target.
                targetVelocity = (distance < 0.8f) ? (Vector2.zero) : (dir.normalized * _chaseMoveSpeed);

                // Attack needs at least 2 s in Chase, so a freshly provoked enemy closes in before
                // attacking.
                if (_hasAttack && _targetInAttackRange && AIFSM.timeInState > 2f)
                {
                    SetAIState(AIState.Attack);
                    return;
                }
            }
            else
            {
                SetAIState(AIState.Wander);
            }
        }

        protected override void RegisterAIActions()
        {
            base.RegisterAIActions();
            // Adds Attack to the state-to-action table used by the base state machine.
            _aiActions.Add(AIState.Attack, Attack);
        }
        #region Sound
        IEnumerator SoundRoutine()
        {
            if (_idleAudioClips != null && _idleAudioClips.Count > 0)
            {
                AudioManager.Instance.PlayOneShot(_idleAudioClips.RandomItem(), graphics.transform.position, 0.075f, 0.1f, 1f, 1f);
            }
            // Each run waits 3–5 s, then starts a fresh copy of itself, giving an endless
            // idle-sound loop while the object is active.
            yield return new WaitForSeconds(Random.Range(3f, 5f));
            StartCoroutine(SoundRoutine());
        }
        #endregion Sound

        public int Order => 50;
        public void ReceiveBuff(Buff buff) { _buffs.Add(buff); buff.StartBuff(); }
        public void Disable()
        {
            // Acts only for despawnOffScene enemies whose scene equals the active scene name. In
            // multiplayer only the owner raises onDisable; otherwise the object is destroyed
            // directly.
            if (despawnOffScene && Scene.Equals(ScenePortalManager.ActiveSceneName))
            {
                if (GameManager.Multiplayer)
                {
                    if (IsOwner)
                    {
                        onDisable?.Invoke();
                    }
                }
                else
                {
                    Debug.Log("Destroy from here");
                    Destroy(gameObject);
                }
            }
        }
        public void SpawnThorn()
        {
            SingletonBehaviour<ProjectileManager>.Instance.SpawnThorn(this, Player.Instance);
        }
    }
}
