/*
 * Spell item that casts the arcane burst at the caster's own position after a charge-and-cast
 * animation. A local use checks mana and Attack, starts Cast, spends mana and raises SpellEvent
 * with the aim offset. A received remote use runs Attack and the same Cast with fromLocalPlayer
 * false. That copy of the burst has its collider turned off, so its trigger cannot hit rocks.
 */
using System.Collections;
using UnityEngine;

namespace Wish
{
    public class ArcaneExplosionSpell : SpellUseItem
    {
        [SerializeField] private AudioClip soundEffect;
        [SerializeField] private Entity _explosionPrefab;
        
        public override void UseDown1()
        {
            var mousePosition = GetOffset();
            // Mana is tested first, so Attack is not called when mana is short. If Attack returns
            // false, no mana is spent.
            if (global::Wish.Player.Instance.Mana < manaCost || !Attack(mousePosition)) return;

            StartCoroutine(Cast());
            global::Wish.Player.Instance.UseMana(manaCost);
            SpellEvent(mousePosition);
        }

        public override void ReceiveUseEvent(Vector2 offset, byte[] meta)
        {
            Attack(offset);
            StartCoroutine(Cast(false));
        }

        IEnumerator Cast(bool fromLocalPlayer = true)
        {
            Casting = true;
            
            _swingAnimation = SwingAnimation.SpellCharge;
            // Every wait is divided by AttackSpeed(). At speed 2 the three phases take 0.15, 0.05
            // and 0.225 s instead of 0.3, 0.1 and 0.45 s.
            yield return new WaitForSeconds(0.3f / AttackSpeed());
            
            _swingAnimation = SwingAnimation.SpellCast;
            
            yield return new WaitForSeconds(0.1f / AttackSpeed());
            // The burst spawns at the item's position at the moment of the cast, not at the mouse.
            Entity arcaneExplosion = Instantiate(_explosionPrefab, transform.position, Quaternion.identity);
            if (!fromLocalPlayer)
                arcaneExplosion.GetComponent<Collider2D>().enabled = false;
            
            AudioManager.Instance.PlayOneShot(soundEffect, transform.position, 0.25f);
            
            yield return new WaitForSeconds(0.45f / AttackSpeed());
            
            Casting = false;
            _swingAnimation = SwingAnimation.None;
        }
    }
}
