/*
 * A bird that flies in when spawned, lands, pecks at random intervals and, when _flyAway is set,
 * later flies off and destroys itself. Awake schedules all of it with DOTween: a 3 s fade-in and
 * two blended moves bring the bird to its placed position, a timed call starts the landing, and
 * the end of the move starts the peck loop. The fly-away call stops that loop with
 * StopAllCoroutines before it repeats the moves outward and fades the bird out.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Wish
{
    public class Bird : Entity
    {
        [SerializeField]
        private UnityEngine.AnimationClip _landAnimation;
        [SerializeField]
        private bool _flyAway = true;

        private Animator _animator;

        protected override void Awake()
        {
            base.Awake();

            _animator = GetComponent<Animator>();

            // Setting alpha to 0 first makes the alpha tween below fade the bird in from 0 to 1
            // over 3 s.
            Renderer.material.SetColor("_Color", new Color(1, 1, 1, 0));

            var color = Renderer.material.GetColor("_Color");
            DOTween.ToAlpha(() => color, x => Renderer.material.SetColor("_Color", x), 1f, 3f).SetEase(Ease.OutExpo);

            _animator.SetInteger("Animation", (int)SwingAnimation.BirdFlyHigh);

            // The sign of localScale.x picks the side. With scale 1 the bird starts 10 units left
            // and 10 units further along z; with -1 it starts 10 units right. The two moves below
            // undo this offset exactly.
            transform.position = new Vector3(transform.position.x - 10 * transform.localScale.x, transform.position.y, transform.position.z - 10);

            transform.DOBlendableMoveBy(new Vector3(10 * transform.localScale.x, 0, 0), 3f).SetEase(Ease.Linear);
            transform.DOBlendableMoveBy(new Vector3(0, 0, 10), 3f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                StartCoroutine(PeckRoutine());
            });

            // Firing the land trigger half a clip before the 3 s approach ends centres the landing
            // on arrival, so a 1 s clip triggers at 2.5 s. The false argument keeps the delay on
            // scaled time.
            DOVirtual.DelayedCall(3f - _landAnimation.length / 2, () =>
            {
                _animator.SetInteger("Animation", 0);
                _animator.SetTrigger("Land");
            }, false);


            if (_flyAway)
            {
                DOVirtual.DelayedCall(Random.Range(10f, 15f), () =>
                {
                    StopAllCoroutines();
                    _animator.SetInteger("Animation", (int)SwingAnimation.BirdFlyHigh);
                    transform.DOBlendableMoveBy(new Vector3(10 * transform.localScale.x, 0, 0), 3f).SetEase(Ease.Linear);
                    transform.DOBlendableMoveBy(new Vector3(0, 0, -10), 3f).SetEase(Ease.InSine).OnComplete(() =>
                    {
                        Destroy(gameObject);
                    });
                    var birdColor = Renderer.material.GetColor("_Color");
                    DOTween.ToAlpha(() => birdColor, x => Renderer.material.SetColor("_Color", x), 0f, 3f).SetEase(Ease.InExpo);
                }, false);
            }
        }

        /// <summary>
        /// Each run waits 3 to 5 s, fires one peck and starts a fresh copy of itself, so pecking
        /// repeats until StopAllCoroutines ends it.
        /// </summary>
        private IEnumerator PeckRoutine()
        {
            yield return new WaitForSeconds(Random.Range(3f, 5f));
            _animator.SetTrigger("Peck");
            StartCoroutine(PeckRoutine());
        }
    }
}
