/*
 * Deals damage to any IDamageReceiver that a 2D trigger touches, at most once per receiver per
 * cooldown window. Each hit is recorded as a receiver with a countdown that Update ticks down.
 * Connected sources share that check, so several colliders of one attack land only once. For the
 * local player, damage is rolled from the range and Player.Instance's stats. Other sources deal no
 * damage and record nothing but still play the hit sound, particles and OnSuccesfulHit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wish {
	/// <summary>
	/// Pairs a receiver with the seconds left before this source may hit it again.
	/// </summary>
	public class ReceiverHitCooldown {
		public IDamageReceiver damageReceiver;
		public float cooldown;
	}

	public class DamageInfo {
		public float damage;
		public DamageType damageType;
		public HitType hitType;
		public Vector3 hitPoint;
		public float knockBack;
		public Transform sender;
		public bool crit;
		public float power;
		public bool stun;
        public int level;
	}

    public class BuffInfo {
        public BuffType buffType;
    }

    public class DamageSource : MonoBehaviour {
        [SerializeField]
        protected DamageType _damageType;
        [SerializeField]
				protected HitType _hitType;
        [SerializeField]
        public Vector2 _damageRange = new Vector2(5, 10);
        [SerializeField]
        protected float _power;
        [SerializeField]
        protected float _hitCooldown = 0.1f;
        [SerializeField]
        protected float _knockBack = 1;
        [SerializeField]
        protected AudioClip _hitAudioClip;
        [SerializeField]
        protected List<GameObject> _hitParticles;

				[HideInInspector]
				public float damageMultiplier = 1f;

				[SerializeField]
				public bool scaleBasedOnMana = false;

				/// <summary>
				/// Cleared by SetupForNonLocalPlayer, and when false a contact neither deals damage
				/// nor starts a cooldown.
				/// </summary>
				protected bool fromLocalPlayer = true;

				/// <summary>
				/// A receiver already in any of these sources' hit lists is skipped here too.
				/// </summary>
				public List<DamageSource> connectedDamageSources = new List<DamageSource>();

				protected IStatUser _statUser;

				protected List<ReceiverHitCooldown> _enemiesHit = new List<ReceiverHitCooldown>();

				protected virtual void Update() {
					// Counts each entry down by frame time and drops it once it expires or its
					// receiver is gone, so that receiver can be hit again.
					for(int i = 0; i < _enemiesHit.Count; i++) {
						_enemiesHit[i].cooldown -= Time.deltaTime;
						if(_enemiesHit[i].cooldown <= 0 || _enemiesHit[i].damageReceiver == null) {
							_enemiesHit.RemoveAt(i);
						}
					}
				}

				protected virtual void OnEnable() {
						// Re-enabling forgets earlier hits, so a reused source can strike the same
						// targets again.
						_enemiesHit.Clear();
				}

        protected void OnTriggerEnter2D(Collider2D collision) {
            // Forwarding to Stay makes the first contact frame count, and the cooldown list keeps
            // Stay from hitting every frame.
            OnTriggerStay2D(collision);
        }

        protected virtual void OnTriggerStay2D(Collider2D collision) {
					// Unity still sends trigger callbacks to a disabled component, so this check
					// stops it from hitting.
					if(!enabled) return;
					HitCharacter(collision.gameObject);
        }

        protected virtual void HitCharacter(GameObject enemy) {
					IDamageReceiver damageReceiver = enemy.GetComponent<IDamageReceiver>();
					
					if(damageReceiver == null) return;
					// Stats always come from Player.Instance here, replacing whatever SetStatUser
					// stored.
					_statUser = Player.Instance;
					DamageHit result = null;
					if(fromLocalPlayer) {
							if(_enemiesHit.Any(x => x.damageReceiver == damageReceiver)) return;
							foreach(DamageSource ds in connectedDamageSources) {
								if(ds._enemiesHit.Any(x => x.damageReceiver == damageReceiver)) return;
							}
							if(_statUser != null && (fromLocalPlayer)) {
								// Crit and StunChance are compared with a uniform 0–1 roll, so a
								// stat of 0.25 gives a 25% chance.
								bool crit = _statUser.GetStat(StatType.Crit) > UnityEngine.Random.value;
								bool stun = _statUser.GetStat(StatType.StunChance) > UnityEngine.Random.value;
								float mult = damageMultiplier;
								if(scaleBasedOnMana) {
									// Example: 75 Mana multiplies mult by 1.5.
									mult *= (1f + _statUser.GetStat(StatType.Mana)/150f);
								}
								// Example: a range of 5–10 with Accuracy 0.5 rolls in 7.5–10. A
								// roll of 8 with mult 1 and FlatDamage 2 gives 10, AttackDamage 20
								// makes it 12, and a crit makes it 24.
								var damageInfo = new DamageInfo() {
									damage = (UnityEngine.Random.Range(Mathf.Lerp(_damageRange.x, _damageRange.y, _statUser.GetStat(StatType.Accuracy)), _damageRange.y) * mult + _statUser.GetStat(StatType.FlatDamage)) * (scaleBasedOnMana? 1f : (1f + _statUser.GetStat(StatType.AttackDamage) * .01f)) * (crit ? 2 : 1),
									damageType = _damageType,
									hitType = _hitType,
									hitPoint = transform.position,
									knockBack = _knockBack * (1f + _statUser.GetStat(StatType.Knockback)),
									sender = Player.Instance.transform,
									crit = crit,
									power = _power,
									stun = stun,
									level = GameSave.Instance.CurrentSave.characterData.professions[ProfessionType.Combat].level
								};
								if(_statUser as Player == Player.Instance) {
									ModifyDamageSourceFromSkills(damageInfo);
									IBuffReceiver buffReceiver;
									if((buffReceiver = damageReceiver as IBuffReceiver) != null)
										ApplyDebuffs(damageInfo, buffReceiver, enemy.GetComponent<Entity>());
										// This check runs whether or not the receiver accepts
										// buffs, so any EnemyAI target reports a hit to the player
										// with the current time.
										if(damageReceiver is EnemyAI)
											Player.Instance.Hit(Time.time);
								}
								result = damageReceiver.ReceiveDamage(damageInfo);
                } else {
								// With no stat user the damage is a plain uniform roll times the
								// multiplier, with no crit and level 1.
								result = damageReceiver.ReceiveDamage(new DamageInfo() {
									damage = UnityEngine.Random.Range(_damageRange.x, _damageRange.y) * damageMultiplier,
									damageType = _damageType,
									hitType = _hitType,
									hitPoint = transform.position,
									knockBack = _knockBack,
									sender = Player.Instance.transform,
									crit = false,
									power = _power,
                                    level = 1
								});
                }
								Player p;
								// A hit is reported to the player only when the player is the
								// receiver, the source is enemy-type and it sits on the
								// EnemyDamageSource layer.
								if((p = damageReceiver as Player) != null && p == Player.Instance && _damageType == DamageType.Enemy && gameObject.layer == LayerMask.NameToLayer("EnemyDamageSource"))
									Player.Instance.Hit(Time.time);
						// Recording the receiver starts its cooldown and also blocks connected
						// sources that check this list.
						_enemiesHit.Add(new ReceiverHitCooldown() {cooldown = _hitCooldown, damageReceiver = damageReceiver});
        }
					// The sound plays on every contact with a receiver, even when the receiver
					// reports no hit.
					if(_hitAudioClip) AudioManager.Instance.PlayOneShot(_hitAudioClip, transform.position, .1f, .1f, 1, 1);
					
					if(result == null || result.hit) {
        if(_hitParticles != null && _hitParticles.Count > 0) {
							Vector2 randomOffset = new Vector2(UnityEngine.Random.Range(-.25f, .25f), UnityEngine.Random.Range(-.125f, .125f));
							// Particles spawn near the receiver's HitPosition, moved 0.25 down and
							// back plus a small random jitter.
							ParticleManager.Instance.InstantiateAnimation(_hitParticles[UnityEngine.Random.Range(0, _hitParticles.Count)], damageReceiver.HitPosition + new Vector3(randomOffset.x, -.25f + randomOffset.y, -.25f - randomOffset.y));
						}
					}
					if(result == null || result.hit)
						OnSuccesfulHit();
    }

        public void SetStatUser(IStatUser statUser) {
			_statUser = statUser;
			// A Player stat user that is not owned locally destroys this source's GameObject at
			// once.
			if(_statUser as Player != null && !(_statUser as Player).IsOwner)
				Destroy(gameObject);
		}
		
		public void SetupForNonLocalPlayer() {
			fromLocalPlayer = false;
		}

		public virtual void OnSuccesfulHit() { }

		public void AddEnemyHit(IDamageReceiver receiver) {
			// Marks a receiver as already hit so it is blocked for one cooldown.
			_enemiesHit.Add(new ReceiverHitCooldown() {cooldown = _hitCooldown, damageReceiver = receiver });
		}

		private void ModifyDamageSourceFromSkills(DamageInfo damageInfo) {
			float mult = 1f;
			damageInfo.damage *= mult;
		}

		private void ApplyDebuffs(DamageInfo damageInfo, IBuffReceiver buffReceiver, Entity entity) {
			float mult = 1f;
			damageInfo.damage *= mult;
					}
		
		public void SetDamageType(DamageType damageType) {
			_damageType = damageType;
		}
	}
}
