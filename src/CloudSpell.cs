/*
 * Spell item that launches a rain cloud from the caster in the player's facing direction. A local
 * use checks mana and Attack, then casts, spends mana and raises SpellEvent. A received remote use
 * casts with fromLocalPlayer false, so that cloud moves but waters nothing.
 */
using System.Collections;
using UnityEngine;

namespace Wish
{
    public class CloudSpell : SpellUseItem
    {
        [SerializeField] private Cloud _cloudPrefab;
        
        public override void UseDown1()
        {
            var mousePosition = GetOffset();
            
            if (global::Wish.Player.Instance.Mana < manaCost || !Attack(mousePosition)) return;

            // The facing direction is read at click time and passed in, so turning during the
            // charge does not change the cloud's path.
            StartCoroutine(Cast(player.facingDirection));
            global::Wish.Player.Instance.UseMana(manaCost);
            SpellEvent(mousePosition);
        }

        public override void ReceiveUseEvent(Vector2 mousePosition, byte[] meta)
        {
            Attack(mousePosition);
            StartCoroutine(Cast(player.facingDirection, false));
        }

        IEnumerator Cast(Direction direction, bool fromLocalPlayer = true)
        {
            Casting = true;
            
            _swingAnimation = SwingAnimation.SpellCharge;
            yield return new WaitForSeconds(0.3f / AttackSpeed());
            
            _swingAnimation = SwingAnimation.SpellCast;
            
            yield return new WaitForSeconds(0.1f / AttackSpeed());
            
            // The cloud spawns 6 units lower in z than the caster.
            var cloud = Instantiate(_cloudPrefab, transform.position + new Vector3(0.0f, 0.0f, -6.0f), Quaternion.identity);
            // SetCloudPath runs right after Instantiate, before the cloud's first Update, so
            // Update never sees an unset start time or owner flag.
            cloud.SetCloudPath(direction, fromLocalPlayer);
            
            yield return new WaitForSeconds(0.45f / AttackSpeed());
            
            // The animation resets 0.85 / AttackSpeed seconds after the cast began, while the
            // cloud keeps drifting on its own tweens.
            _swingAnimation = SwingAnimation.None;
            Casting = false;
        }
    }
}
