/*
 * Spell item that breathes a line of fire in the facing direction, spawning one flame segment
 * every _timeBetweenFire seconds. Cast moves a spawn point one tile per step and gives the newest
 * segment a head sprite. When the next segment appears, the previous one becomes a flickering
 * mid-section that later decays through three sprite sets. A child sprite shows during the cast,
 * and LateUpdate pins the item to startPos while _casting is set.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Wish
{
    public class FireSpell : SpellUseItem
    {
         /// <summary>
         /// Number of segments; each is one tile further along the facing direction.
         /// </summary>
         [SerializeField] private int _numFire = 16;
        /// <summary>
        /// Base interval; every flame timing below is a multiple of it.
        /// </summary>
        [SerializeField] private float _timeBetweenFire = 0.05f;

        /// <summary>
        /// Child sprite that is visible only during a cast; Awake hides it.
        /// </summary>
        private SpriteRenderer _spriteRenderer;
        [SerializeField] private Entity _fire;
        
        [SerializeField] private Sprite[] _midSectionFireSprites;
        [SerializeField] private Sprite[] _midSectionFireDecay1Sprites;
        
        [SerializeField] private Sprite[] _midSectionFireDecay2Sprites;
        
        [SerializeField] private Sprite[] _midSectionFireDecay3Sprites;
        [SerializeField] private Sprite[] _headFireSprites;
        
        [SerializeField] private ParticleSystem _fireParticles;

        /// <summary>
        /// Point the item is pinned to each LateUpdate while _casting is set. It is assigned once
        /// per cast, before the flames begin.
        /// </summary>
        private Vector3 startPos;
        /// <summary>
        /// Separate from the base Casting flag. It gates the LateUpdate pin and is cleared once the
        /// last segment has spawned.
        /// </summary>
        private bool _casting;
        
        protected virtual void Awake()
        {
            _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            _spriteRenderer.gameObject.SetActive(false);
        }

        protected virtual void LateUpdate()
        {
            // LateUpdate runs after the frame's other updates, so this position wins over anything
            // set earlier in the frame.
            if (_casting)
                transform.position = startPos + new Vector3(0.0f, 0.02f, -0.02f);
        }

        public override void UseDown1()
        {
            var mousePosition = GetOffset();
                
            if (global::Wish.Player.Instance.Mana < manaCost || !Attack(mousePosition)) return;

            StartCoroutine(Cast(player.facingDirection));
            
            global::Wish.Player.Instance.UseMana(manaCost);
            
            SpellEvent(mousePosition);
        }

        public override void ReceiveUseEvent(Vector2 offset, byte[] meta)
        {
            Attack(offset);
            // A remote use runs the same Cast, using the facing direction the player has on
            // receipt.
            StartCoroutine(Cast(player.facingDirection));
        }
        
        IEnumerator Cast(Direction direction)
        {
            Casting = true;
            
            _swingAnimation = SwingAnimation.SpellCharge;
            yield return new WaitForSeconds(0.3f / AttackSpeed());
            
            _swingAnimation = SwingAnimation.SpellCast;

            // The start point is 0.625 up and back from the player, nudged 5/24 toward the facing
            // side. North and South steps are scaled by sqrt(2) because rows are stretched in
            // world y.
            var pos = player.transform.position + new Vector3(0.0f, 0.625f, -0.625f);

            switch(direction){
                case Direction.North:
                    pos += Vector3.up * Mathf.Sqrt(2.0f) * 5.0f / 24.0f;
                    break;
                case Direction.South:
                    pos += Vector3.down * Mathf.Sqrt(2.0f) * 5.0f / 24.0f;
                    break;
                case Direction.East:
                    pos += Vector3.right * 5.0f / 24.0f;
                    break;
                case Direction.West:
                    pos += Vector3.left * 5.0f / 24.0f;
                    break;
            }

            startPos = pos;
            
            // One WaitForSeconds instance is reused for every step.
            var waitTime = new WaitForSeconds(_timeBetweenFire);

            Entity prevEntity = null;

            _spriteRenderer.gameObject.SetActive(true);
            // The true argument runs these delayed calls on unscaled time. The child sprite is
            // hidden after 52 intervals, 2.6 s at 0.05, matching the last decay step.
            DOVirtual.DelayedCall(_timeBetweenFire * 52.0f, () =>
            {
                _spriteRenderer.gameObject.SetActive(false);
            }, true);

            transform.rotation = Utilities.RotationFromDirection(direction);
            _spriteRenderer.transform.localScale = Utilities.ScaleFromDirection(direction);
            
            _casting = true;
            
            // The point advances before spawning, so the first segment lies one tile past the
            // start point.
            for (int i = 0; i < _numFire; i++)
            {
                switch(direction){
                    case Direction.North:
                        pos += Vector3.up * Mathf.Sqrt(2.0f);
                        break;
                    case Direction.South:
                        pos += Vector3.down * Mathf.Sqrt(2.0f);
                        break;
                    case Direction.East:
                        pos += Vector3.right;
                        break;
                    case Direction.West:
                        pos += Vector3.left;
                        break;
                }
                
                // Once a newer segment exists, the previous one loses its head role. It gets a
                // random mid-section sprite, re-rolled every two intervals by an endless sequence.
                // At 50, 51 and 52 intervals from now, the loop is killed and the segment steps
                // through the three decay sets. Its light is turned off so the lights go out
                // behind the head.
                if (prevEntity != null)
                {
                    // Copied to a local so each closure holds its own segment; prevEntity is
                    // reassigned at the end of every iteration.
                    var prevFireEntity = prevEntity;
                    prevFireEntity.SpriteRenderer.sprite = _midSectionFireSprites[Random.Range(0, _midSectionFireSprites.Length)];
                
                    var spriteCycle = DOTween.Sequence().Append(DOVirtual.DelayedCall(_timeBetweenFire * 2.0f, () =>
                    {
                        prevFireEntity.SpriteRenderer.sprite = _midSectionFireSprites[Random.Range(0, _midSectionFireSprites.Length)];
                    }, true)).SetLoops(-1);
                
                    DOVirtual.DelayedCall(_timeBetweenFire * 50.0f, () =>
                    {
                        spriteCycle.Kill();
                        prevFireEntity.SpriteRenderer.sprite = _midSectionFireDecay1Sprites[Random.Range(0, _midSectionFireDecay1Sprites.Length)];
                    }, true);
                    
                    DOVirtual.DelayedCall(_timeBetweenFire * 51.0f, () =>
                    {
                        prevFireEntity.SpriteRenderer.sprite = _midSectionFireDecay2Sprites[Random.Range(0, _midSectionFireDecay2Sprites.Length)];
                    }, true);
                    
                    DOVirtual.DelayedCall(_timeBetweenFire * 52.0f, () =>
                    {
                        prevFireEntity.SpriteRenderer.sprite = _midSectionFireDecay3Sprites[Random.Range(0, _midSectionFireDecay3Sprites.Length)];
                    }, true);

                    prevEntity.GetComponentInChildren<Light>().enabled = false;
                }
                
                Entity fireEntity = Instantiate(_fire, pos, Quaternion.identity);
                // Segment and particles both last 55 intervals, 2.75 s at 0.05, outlasting the
                // decay steps.
                Transform fireParticles = ParticleManager.Instance.InstantiateParticle(_fireParticles, pos, _timeBetweenFire * 55.0f).transform;
                fireEntity.transform.rotation = Utilities.RotationFromDirection(direction);
                fireEntity.transform.localScale = Vector3.one;
                fireEntity.Graphics.localScale = Utilities.ScaleFromDirection(direction);
                fireParticles.rotation = Utilities.RotationFromDirection(direction);
                // The sqrt(2) y scale matches the stretched rows.
                fireParticles.localScale = new Vector3(1.0f, Mathf.Sqrt(2.0f), 1.0f);

                fireEntity.SpriteRenderer.sprite = _headFireSprites[Random.Range(0, _headFireSprites.Length)];
                Destroy(fireEntity.gameObject, _timeBetweenFire * 55.0f);

                prevEntity = fireEntity;
                
                yield return waitTime;
            }
            
            // Reached after _numFire steps, 0.8 s at the defaults; the base Casting flag clears
            // here with no closing wait.
            _spriteRenderer.gameObject.SetActive(false);
            _casting = false;
            
            Casting = false;
        }
    }
}
