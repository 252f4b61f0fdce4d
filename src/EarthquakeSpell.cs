/*
 * Spell item that raises rings of earth spikes around the caster's tile; each spike hoes its tile
 * on the owning client. UseDown1 checks mana and Attack, then casts, spends mana and raises
 * SpellEvent. A remote use runs the same Cast with fromLocalPlayer false. Cast starts
 * SpawnEarthquake as its own coroutine, so rings keep spawning after the cast animation has ended.
 */
using System.Collections;
using UnityEngine;

namespace Wish
{
    public class EarthquakeSpell : SpellUseItem
    {
        [SerializeField] private float fireballSpeed = 20.0f;
        [SerializeField] private int numRings = 4;
        
        [SerializeField] private Earthspike earthSpike;
        
        public override void UseDown1()
        {
            // The aim reference is the player position shifted in y by sqrt(2)/2 minus the
            // graphics' z.
            var mousePosition = Utilities.DirectionFromMouse(Input.mousePosition, player.transform.position + new Vector3(0, Mathf.Sqrt(2.0f)/2 - player.Graphics.position.z, 0f));
            
            if (global::Wish.Player.Instance.Mana < manaCost || !Attack(mousePosition)) return;

            StartCoroutine(Cast());
            global::Wish.Player.Instance.UseMana(manaCost);
            SpellEvent(mousePosition);
        }

        public override void ReceiveUseEvent(Vector2 mousePosition, byte[] meta)
        {
            Attack(mousePosition);
            StartCoroutine(Cast(false));
        }

        IEnumerator Cast(bool fromLocalPlayer = true)
        {
            Casting = true;
            
            _swingAnimation = SwingAnimation.SpellCharge;
            yield return new WaitForSeconds(0.25f / AttackSpeed());
            
            _swingAnimation = SwingAnimation.SpellCast;
            
            yield return new WaitForSeconds(0.1f / AttackSpeed());
            
            // Not yielded: SpawnEarthquake paces itself at 0.1 s per ring, and this coroutine's
            // final wait runs alongside it.
            StartCoroutine(SpawnEarthquake(player.Position, fromLocalPlayer));
            
            yield return new WaitForSeconds(0.35f / AttackSpeed());
            
            _swingAnimation = SwingAnimation.None;
            Casting = false;
        }
    
        public IEnumerator SpawnEarthquake(Vector2Int position, bool fromLocalPlayer = true)
        {
            // Rows are stretched by sqrt(2) in world y. This puts the centre tile in the same
            // space as the spike positions, so distances compare like for like.
            var realPosition = new Vector2(position.x, position.y * Mathf.Sqrt(2.0f));
            
            // Ring n is the square border at Chebyshev distance n. With numRings 4 that gives 1,
            // 8, 16 and 24 cells, one ring every 0.1 s.
            for(int n = 0; n < numRings; n++)
            {
                for (int x = -n; x <= n; x++)
                {
                    for (int y = -n; y <= n; y++)
                    {
                        // Interior cells were covered by earlier rings and are skipped.
                        if (x != -n && x != n && y != -n && y != n) continue;
                        
                        Vector2Int currentPosition = new Vector2Int(position.x + x, position.y + y);
                        // Only tiles that are hoeable or farmable get a spike; other border cells
                        // leave a gap in the ring.
                        if (!(TileManager.Instance.IsHoeable(currentPosition) ||
                              TileManager.Instance.IsFarmable(currentPosition))) continue;

                        Vector2 currentPositionPointSpace = new Vector3(position.x + x, (position.y + y) * Mathf.Sqrt(2));
                        // The spike is shifted half a unit right of the tile's corner position.
                        var spike = Instantiate(earthSpike, currentPositionPointSpace + new Vector2(0.5f, 0.0f), Quaternion.identity);
                        
                        var distance = currentPositionPointSpace - realPosition;

                        Direction direction;
                        // Y distance is divided by sqrt(2) back to tile units, so the spike faces
                        // along the dominant axis away from the centre; a tile offset of (2, 1)
                        // gives East. Ties fall to North or South. At the centre cell,
                        // Mathf.Sign(0) is 1, so that spike faces North.
                        if (Mathf.Abs(distance.x) > Mathf.Abs(distance.y/Mathf.Sqrt(2)))
                        {
                            direction = Mathf.Sign(distance.x) == 1 ? Direction.East : Direction.West;
                        }
                        else
                        {
                            direction = Mathf.Sign(distance.y) == 1 ? Direction.North : Direction.South;
                        }
                        
                        spike.Initialize(currentPosition, direction, fromLocalPlayer);
                    }   
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
