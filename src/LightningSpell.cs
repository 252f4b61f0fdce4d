/*
 * A chain-lightning spell. A cast picks the enemy nearest the cast origin among those within 5
 * units of the mouse, and draws a bolt toward it as a trail of fire entities, one per interval.
 * Cast runs the charge and cast animation phases and pins the item in place. Segment grows the
 * bolt and, on reaching its target, branches through SegmentCast to each unhit enemy within 8
 * units. Each locally grown segment broadcasts its endpoints so that ReceiveUseEvent can replay
 * it. _enemiesHit and _lightningDamageSources are shared by every segment of a cast and are
 * cleared when a new cast starts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    public class LightningSpell : SpellUseItem
    {
        private SpriteRenderer _spriteRenderer;

        /// <summary>
        /// The most fire pieces one segment can spawn. At about one unit per step, the default 16
        /// covers about 16 units.
        /// </summary>
        [SerializeField]
        private int _numFire = 16;

        /// <summary>
        /// Seconds between fire pieces, and also the unit for the timings built from length.
        /// </summary>
        [SerializeField]
        private float _timeBetweenFire = 0.05f;

        [SerializeField]
        private Entity _fire;

        /// <summary>
        /// The matching glow arrays are indexed with the index drawn from this array, so each must
        /// be at least as long; the head arrays follow the same rule.
        /// </summary>
        [SerializeField]
        private Sprite[] _midSectionFireSprites;

        [SerializeField]
        private Sprite[] _midSectionTopGlowSprites;

        [SerializeField]
        private Sprite[] _midSectionBottomGlowSprites;

        [SerializeField]
        private Sprite[] _headFireSprites;

        [SerializeField]
        private Sprite[] _headTopGlowSprites;

        [SerializeField]
        private Sprite[] _headBottomGlowSprites;

        [SerializeField]
        private ParticleSystem _fireParticles;

        /// <summary>
        /// Enemies already targeted in the current cast, so that each is chained to at most once.
        /// </summary>
        private HashSet<Transform> _enemiesHit = new HashSet<Transform>();
        /// <summary>
        /// Every fire damage source of the current cast, linked to one another as they spawn.
        /// </summary>
        private HashSet<DamageSource> _lightningDamageSources = new HashSet<DamageSource>();

        /// <summary>
        /// Position the item is pinned near while _casting is set.
        /// </summary>
        private Vector3 startPos;
        private bool _casting;

        /// <summary>
        /// Payload of a segment event. ZeroFormatter needs the indexed virtual properties and the
        /// parameterless constructor.
        /// </summary>
        [ZeroFormattableAttribute]
        public class LightningSpellData
        {
            [IndexAttribute(0)]
            public virtual SerializedVector3 to { get; set; }
            [IndexAttribute(1)]
            public virtual SerializedVector3 from { get; set; }

            public LightningSpellData()
            { }
        }

        /// <summary>
        /// Used only for timing: the sprite is hidden after length + 2 intervals and each fire
        /// piece lives length + 5 intervals (0.9 s and 1.05 s at the default 0.05 s). It is
        /// separate from _numFire.
        /// </summary>
        private const int length = 16;

        protected virtual void Awake()
        {
            _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            _spriteRenderer.gameObject.SetActive(false);
        }
        /// <summary>
        /// While casting, holds the item at startPos, shifted 0.02 up and 0.02 toward negative z.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (_casting)
            {
                transform.position = startPos + new Vector3(0, 0.02f, -0.02f);
            }
        }

        /// <summary>
        /// Casts only with enough mana and a successful Attack. The event with null meta makes
        /// other clients play the animation phases. Mana is spent later in Cast, and only once a
        /// target is found.
        /// </summary>
        public override void UseDown1()
        {
            var offset = GetOffset();
            if (Player.Instance.Mana >= manaCost && Attack(offset, false))
            {
                StartCoroutine(Cast(player.facingDirection, true));
                SpellEvent(offset, null);
            }
        }

        /// <summary>
        /// An event carrying segment data replays that piece of bolt as non-local and with no
        /// target, so it never branches. The meta-less event sent by UseDown1 falls through to
        /// Attack and a non-local Cast.
        /// </summary>
        public override void ReceiveUseEvent(Vector2 offset, byte[] meta)
        {
            if (DeserializeMeta(meta, out LightningSpellData data))
                StartCoroutine(Segment(data.from.ToVector3(), data.to.ToVector3(), null, false));
            else
            {
                Attack(offset, false);
                StartCoroutine(Cast(player.facingDirection, false));
            }
        }

        private IEnumerator Cast(Direction direction, bool fromLocalPlayer = true)
        {
            Casting = true;

            Vector3 pos = player.Graphics.position + new Vector3(0, 10f / 16f, -10f / 16f);

            List<EnemyAI> enemies = Utilities.EnemyCast(Utilities.MousePosition(), 5f);
            if (fromLocalPlayer)
            {
                enemies = Utilities.EnemyCast(Utilities.MousePosition(), 5f);
                // Sorts nearest first, measuring from the cast origin to each enemy position
                // offset by half a unit on x and y; enemies[0] becomes the first target.
                enemies = enemies.OrderBy(x => Vector2.Distance(pos, x.transform.position + new Vector3(0.5f, 0.5f))).ToList();

                // With no enemy the cast ends here, before any mana is spent.
                if (enemies.Count <= 0)
                {
                    FinishAttackAnimation();
                    Casting = false;
                    yield break;
                }
                Player.Instance.UseMana(manaCost);
            }
            _swingAnimation = SwingAnimation.SpellCharge;

            // The charge phase lasts 0.3 s divided by AttackSpeed, so 0.2 s at an attack speed of
            // 1.5.
            yield return new WaitForSeconds(0.3f / AttackSpeed());

            _swingAnimation = SwingAnimation.SpellCast;
            
            // Hides the bolt sprite length + 2 intervals later, which is 0.9 s with the defaults,
            // whatever this coroutine is doing by then.
            DOVirtual.DelayedCall(_timeBetweenFire * (length + 2), () =>
            {
                _spriteRenderer.gameObject.SetActive(false);
            });

            // Clearing here starts a fresh chain; the segments and branches of this cast then
            // share both sets.
            _enemiesHit.Clear();
            _lightningDamageSources.Clear();

            transform.rotation = Utilities.RotationFromDirection(direction);
            _spriteRenderer.transform.localScale = Utilities.ScaleFromDirection(direction);


            _casting = true;
            if (fromLocalPlayer)
            {
                // The first segment starts at pos before the facing offset below is added, so the
                // offset only affects where the item is pinned.
                Transform target = enemies[0].transform;
                StartCoroutine(SegmentCast(pos, target, true));
                switch (direction)
                {
                    case Direction.North:
                        // The north and south offsets are scaled by √2, the same vertical stretch
                        // Segment gives its steps.
                        pos += Vector3.up * Mathf.Sqrt(2) * 5f / 24f;
                        break;
                    case Direction.South:
                        pos += Vector3.down * Mathf.Sqrt(2) * 5f / 24f;
                        break;
                    case Direction.East:
                        pos += Vector3.right * 5f / 24f;
                        break;
                    case Direction.West:
                        pos += Vector3.left * 5f / 24f;
                        break;
                }

                startPos = pos;
            }

            // The cast phase lasts the same scaled 0.3 s. The bolt keeps growing in its own
            // coroutines after this phase ends.
            yield return new WaitForSeconds(0.3f / AttackSpeed());

            _spriteRenderer.gameObject.SetActive(false);
            _casting = false;
            Casting = false;
        }

        /// <summary>
        /// Grows one piece of bolt from `from` toward `to`, one fire entity per interval, up to
        /// _numFire pieces. A local segment first sends its endpoints to other clients. Getting
        /// within 1.01 units of `to` ends the segment and, for a local segment with a target,
        /// starts branches to nearby unhit enemies.
        /// </summary>
        private IEnumerator Segment(Vector3 from, Vector3 to, Transform target = null, bool fromLocalPlayer = true)
        {
            if (fromLocalPlayer)
            {
                SpellEvent(GetOffset(), ZeroFormatterSerializer.Serialize(new LightningSpellData()
                {
                    from = new SerializedVector3(from.x, from.y, from.z),
                    to = new SerializedVector3(to.x, to.y, to.z)
                }));
            }

            WaitForSeconds waitTime = new WaitForSeconds(_timeBetweenFire);
            Entity prevEntity = null;
            yield return waitTime;
            for (int i = 0; i < _numFire; i++)
            {
                // Recomputed every step because `from` moves, so the bolt keeps aiming at `to`.
                float angle = Utilities.Angle(to, from);

                // Each step is about 1.002 units, with the vertical part stretched by √2. Because
                // the stop test below uses 1.01, the segment ends once it is less than about one
                // step from `to`.
                from += (new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad) * Mathf.Sqrt(2))) * 24.05f / 24f;

                // The previous head turns into a mid-section. Its fire and glows get matching
                // random mid sprites and its light is switched off, so only the newest piece is
                // lit.
                if (prevEntity != null)
                {
                    Entity prevFireEntity = prevEntity;
                    SpriteRenderer prevGlow = prevFireEntity.transform.Find("Glow").GetComponent<SpriteRenderer>();
                    SpriteRenderer prevBottomGlow = prevFireEntity.transform.Find("BottomGlow").GetComponent<SpriteRenderer>();
                    int index = UnityEngine.Random.Range(0, _midSectionFireSprites.Length);

                    prevFireEntity.SpriteRenderer.sprite = _midSectionFireSprites[index];
                    prevGlow.sprite = _midSectionTopGlowSprites[index];
                    prevBottomGlow.sprite = _midSectionBottomGlowSprites[index];
                    prevFireEntity.GetComponentInChildren<Light>().enabled = false;

                    // Picks new mid sprites every 4 intervals (0.2 s), up to 32 times. The check
                    // kills the sequence once the piece has been destroyed at 1.05 s, well before
                    // 32 × 0.2 = 6.4 s.
                    Sequence mySequence = DOTween.Sequence();
                    mySequence.Append(DOVirtual.DelayedCall(_timeBetweenFire * 4, () =>
                    {
                        int newIndex = UnityEngine.Random.Range(0, _midSectionFireSprites.Length);
                        if (!prevFireEntity || !prevFireEntity.SpriteRenderer)
                        {
                            mySequence.Kill();
                            return;
                        }

                        prevFireEntity.SpriteRenderer.sprite = _midSectionFireSprites[newIndex];
                        prevGlow.sprite = _midSectionTopGlowSprites[newIndex];
                        prevBottomGlow.sprite = _midSectionBottomGlowSprites[newIndex];
                    }));
                    mySequence.SetLoops(32);
                    prevEntity.GetComponentInChildren<Light>().enabled = false;
                }

                Entity entity = Instantiate(_fire, from, Quaternion.identity);

                DamageSource damageSource = entity.GetComponent<DamageSource>();

                if (!fromLocalPlayer)
                {
                    damageSource.SetupForNonLocalPlayer();
                }

                // The source is added before the loop, so it is linked to itself as well, and
                // every pair of sources in the set ends up linked both ways.
                _lightningDamageSources.Add(damageSource);

                foreach (DamageSource source in _lightningDamageSources)
                {
                    source.connectedDamageSources.Add(damageSource);
                    damageSource.connectedDamageSources.Add(source);
                }

                // The particles live exactly as long as the fire piece, length + 5 intervals.
                Transform fireBallTransform = ParticleManager.Instance.InstantiateParticle(
                    _fireParticles, from, _timeBetweenFire * (length + 5)).transform;
                
                SpriteRenderer glow = entity.transform.Find("Glow").GetComponent<SpriteRenderer>();
                SpriteRenderer bottomGlow = entity.transform.Find("BottomGlow").GetComponent<SpriteRenderer>();

                entity.Graphics.transform.rotation = Quaternion.Euler(0, 0, angle);
                glow.transform.rotation = Quaternion.Euler(0, 0, angle);
                bottomGlow.transform.rotation = Quaternion.Euler(0, 0, angle);

                entity.transform.localScale = Constants.SCALE;

                // The particle effect takes the glow's spawn position and rotation.
                fireBallTransform.transform.SetPositionAndRotation(glow.transform.position, glow.transform.rotation);

                int index2 = UnityEngine.Random.Range(0, _headFireSprites.Length);

                entity.SpriteRenderer.sprite = _headFireSprites[index2];
                glow.sprite = _headTopGlowSprites[index2];
                bottomGlow.sprite = _headBottomGlowSprites[index2];

                // Each piece destroys itself length + 5 intervals after it spawns, which is 1.05 s
                // with the defaults.
                Destroy(entity.gameObject, _timeBetweenFire * (length + 5));

                prevEntity = entity;

                // Example: a target 5.5 units straight to the side is 1.49 units away after four
                // steps and 0.49 units after five, so this segment ends with five pieces.
                if ((new Vector2(from.x, from.y) - new Vector2(to.x, to.y)).magnitude < 1.01f)
                {
                    if (fromLocalPlayer && target != null)
                    {
                        // Branches go to every enemy within 8 units of the end point except the
                        // target and any already hit. Each enemy is marked hit before its branch
                        // starts, so two branches never chain to the same enemy.
                        List<EnemyAI> enemies = Utilities.EnemyCast(from, 8f);
                        foreach (EnemyAI enemy in enemies)
                        {
                            if (enemy.transform != target && !_enemiesHit.Contains(enemy.transform))
                            {
                                Vector3 vector = from - to;
                                _enemiesHit.Add(enemy.transform);
                                // Each branch starts 2/16 unit back from the end point, on the
                                // side away from `to`.
                                StartCoroutine(SegmentCast(from + vector.normalized * 2f / 16f, enemy.transform));
                            }
                        }
                    }

                    break;
                }

                yield return waitTime;
            }
        }

        /// <summary>
        /// Marks the target hit before the segment grows, so later branch searches skip it; the
        /// segment then runs inside this coroutine.
        /// </summary>
        private IEnumerator SegmentCast(Vector3 from, Transform target, bool fromLocalPlayer = true)
        {
            _enemiesHit.Add(target);
            yield return Segment(from, target.position, target, fromLocalPlayer);
        }
    }
}
