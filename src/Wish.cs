/*
 * A held wish jar. Using it plays the wish animation, launches a star and fades the screen, and
 * Wishing blocks another use until the routine ends. OnEnable and OnDisable show and hide the
 * wish-bottle UI. Update places the jar beside the player according to the facing direction.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class Wish : UseItem
    {
        [SerializeField]
        private UnityEngine.AnimationClip _wishJarAnimation;

        [SerializeField]
        private GameObject _wishStarPrefab;

        [SerializeField]
        private Color _screenFadeColor;

        private Animator _animator;

        public bool Wishing { get; private set; }
        public bool CompletedWish { get; private set; }

        private void Awake()
        {
            _animator = transform.GetChild(0).GetComponent<Animator>();
        }

        private void OnEnable()
        {
            UIHandler.Instance.EnableWishBottle();
            // Each enable starts idle, with no wish running and the last one counted as completed.
            CompletedWish = true;
            Wishing = false;
        }

        private void OnDisable()
        {
            UIHandler.Instance.DisableWishBottle();
        }

        public override void UseDown1()
        {
            // The Wishing check stops repeated presses from starting overlapping routines.
            if (!Wishing)
            {
                StartCoroutine(WishRoutine());
            }
        }

        private IEnumerator WishRoutine()
        {
            CompletedWish = false;
            _animator.SetTrigger("Wish");
            UIHandler.Instance.DisableWishBottle();
            Wishing = true;
            // CompletedWish becomes true 0.75 s before the jar animation ends, so a 2 s clip gives
            // a 1.25 s wait. A clip shorter than 0.75 s gives effectively no wait.
            yield return new WaitForSeconds(_wishJarAnimation.length - 0.75f);
            CompletedWish = true;

            GameObject wishStar = Instantiate(_wishStarPrefab, transform.position + new Vector3(0, -0.25f, -0.2f), Quaternion.identity);
            // The star moves 4 units right, 24 up and 12 toward negative z over 2.25 s, easing in.
            wishStar.transform.DOBlendableLocalMoveBy(new Vector3(4, 24, -12), 2.25f).SetEase(Ease.InSine);
            yield return new WaitForSeconds(1f);
            // One second after launch the screen fades using the set colour, and the callback
            // passed to the fade destroys the star.
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(_screenFadeColor, 32f, new UnityAction(() =>
            {
                Destroy(wishStar);
            }), null);

            yield return new WaitForSeconds(1f);

            // Wishing clears 2 s after the star spawns, which allows the next UseDown1.
            Wishing = false;
        }

        private void Update()
        {
            // East and west put the jar 26/48 units to either side. North and south keep it
            // centred, with small z offsets of opposite sign.
            switch (player.facingDirection)
            {
                case Direction.North:
                    transform.localPosition = new Vector3(0, -1f / 12f, 0.01f);
                    break;
                case Direction.South:
                    transform.localPosition = new Vector3(0, -1f / 12f, -0.01f);
                    break;
                case Direction.East:
                    transform.localPosition = new Vector3(26f / 48f, -1f / 12f, 0f);
                    break;
                case Direction.West:
                    transform.localPosition = new Vector3(-26f / 48f, -1f / 12f, 0f);
                    break;
            }
        }
    }
}
