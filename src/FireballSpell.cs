/*
 * Spell item that shoots a fireball projectile toward the mouse after a short charge. UseDown1
 * checks mana and Attack, spends mana, starts Cast and raises SpellEvent with the aim. A received
 * remote use runs Cast with the sent offset and localPlayer false. Cast turns the offset into an
 * angle and calls FireBall, which spawns, scales and launches the projectile, times it out and
 * assigns its damage source.
 */
using System.Collections;
using UnityEngine;

namespace Wish
{
    public class FireballSpell : SpellUseItem
    {
        [SerializeField] private float fireballSpeed = 20.0f;
        
        [SerializeField] private Projectile fireball;

        public override void UseDown1()
        {
            var mousePosition = Utilities.DirectionFromMouse(Input.mousePosition, player.transform.position + new Vector3(0, Mathf.Sqrt(2.0f)/2 - player.Graphics.position.z, 0f)); // Convert from point to ortho
            
            if (global::Wish.Player.Instance.Mana < manaCost || !Attack(mousePosition)) return;

            // Unlike the other spells here, mana is spent before the cast coroutine starts.
            global::Wish.Player.Instance.UseMana(manaCost);
            StartCoroutine(Cast(mousePosition));
            
            SpellEvent(mousePosition);
        }

        public override void ReceiveUseEvent(Vector2 offset, byte[] meta)
        {
            Attack(offset);
            StartCoroutine(Cast(offset, false));
        }
        
        IEnumerator Cast(Vector2 offset, bool localPlayer = true)
        {
            Casting = true;
            
            _swingAnimation = SwingAnimation.SpellCharge;
            yield return new WaitForSeconds(0.25f / AttackSpeed());
            _swingAnimation = SwingAnimation.SpellCast;
            yield return new WaitForSeconds(0.1f / AttackSpeed());

            // The angle is in degrees; FireBall converts it with Deg2Rad.
            float angle = Utilities.AngleFromOffset(offset);
            
            FireBall(angle, localPlayer);

            yield return new WaitForSeconds(0.35f / AttackSpeed());
            _swingAnimation = SwingAnimation.None;
            
            Casting = false;
        }

        public void FireBall(float angle, bool localPlayer = true)
        {
            AudioManager.Instance.PlayOneShot(Prefabs.Instance.crossbowShoot, transform.position, 0.25f);
            
            Projectile fireballInstance = Instantiate(fireball, transform.position, Quaternion.Euler(0, 0, angle));
            // The scale stretches with the heading. At 0° x is 1 and y is sqrt(2), and at 90° x is
            // sqrt(2) and y is 1. At 45° both lerp by about 0.707, giving roughly 1.29.
            fireballInstance.transform.localScale = new Vector3(Mathf.Lerp(1, Mathf.Sqrt(2f),Mathf.Abs(Mathf.Sin(angle*Mathf.Deg2Rad))), Mathf.Lerp(1, Mathf.Sqrt(2f), Mathf.Abs(Mathf.Cos(angle*Mathf.Deg2Rad))), 1.0f);
            // The cos and sin pair has unit length, so the speed equals fireballSpeed in every
            // direction.
            Vector3 velocity = new Vector2(fireballSpeed * Mathf.Cos(angle * Mathf.Deg2Rad), fireballSpeed * Mathf.Sin(angle * Mathf.Deg2Rad));
            // The spawn point moves half a unit along the aim, so the projectile starts ahead of
            // the caster.
            fireballInstance.transform.position += velocity.normalized/2;
            fireballInstance.GetComponent<Rigidbody2D>().velocity = velocity;

            // Local shots take their damage stats from the local player; remote copies use the
            // non-local setup instead.
            if (localPlayer)
            {
                fireballInstance.GetComponent<DamageSource>().SetStatUser(global::Wish.Player.Instance);
            }
            else
            {
                fireballInstance.GetComponent<DamageSource>().SetupForNonLocalPlayer();
            }
            
            // The projectile is removed after 5 s if it still exists.
            Destroy(fireballInstance.gameObject, 5.0f);
        }
    }
}
