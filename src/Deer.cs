/*
 * Ambient deer that idles until the player enters its trigger. 0.5 s later it flees horizontally
 * away from the player, speeding up to runSpeed over one second. The flight spreads to linked deer
 * after short random delays, and the deer destroys itself destroyTime seconds later. The
 * runningAway flag stops any trigger or link from starting a second flight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Wish
{
    public class Deer : Entity
    {
        [SerializeField] private float runSpeed = 5f;
        /// <summary>
        /// facingLeft only sets the starting idle pose and direction.
        /// </summary>
        [SerializeField] private bool facingLeft;
        [SerializeField] private float destroyTime = 5f;
        [SerializeField] private List<Deer> linkedDeers;
        Animator animator;
        Rigidbody2D rigidbody2D;
        bool runningAway;

        protected override void Awake()
        {
            base.Awake();
            animator = GetComponentInChildren<Animator>();
            rigidbody2D = GetComponent<Rigidbody2D>();
            Idle(facingLeft);
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            if (runningAway)
            {
                return;
            }

            Player player = col.GetComponent<Player>();

            if (player)
            {
                // A negative offset means the player is to the left, so RunAway(true) sends the
                // deer east, away from the player.
                var targetPosX = player.transform.position.x - transform.position.x;
                // Set immediately rather than in RunAway, so further trigger entries during the
                // 0.5 s delay are ignored.
                runningAway = true;
                DOVirtual.DelayedCall(0.5f, () => RunAway(targetPosX < 0f));
            }
        }

        void RunAway(bool left)
        {
            runningAway = true;
            // Velocity ramps from 0 to runSpeed over 1 s: +x when left is true, −x otherwise.
            var tween = DOVirtual.Float(0f, runSpeed, 1f, (x) => rigidbody2D.velocity = (left)
                ? (new Vector2(x, 0f))
                : (new Vector2(-x, 0f)));

            animator.SetInteger("Animation", 1);
            animator.SetInteger("Direction", (left) ? 0 : 1);

            foreach (Deer linkedDeer in linkedDeers)
            {
                DOVirtual.DelayedCall(UnityEngine.Random.Range(0.5f, 0.65f), () =>
                {
                    // The runningAway check stops linked deer from re-triggering each other in a
                    // loop; the null check skips deer already destroyed.
                    if (linkedDeer != null && !linkedDeer.runningAway)
                    {
                        linkedDeer.RunAway(left);
                    }
                });
            }

            Destroy(gameObject, destroyTime);
        }

        void Idle(bool left)
        {
            rigidbody2D.velocity = Vector2.zero;
            animator.SetInteger("Animation", 0);
            animator.SetInteger("Direction", (left) ? 1 : 0);
            // The idle clip starts at a random normalised time so nearby deer do not animate in
            // sync.
            animator.Play((left) ? ("Base Layer.IdleWest") : ("Base Layer.IdleEast"), 0, UnityEngine.Random.Range(0f, 1f));
        }
    }
}
