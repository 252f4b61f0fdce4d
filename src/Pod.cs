/*
 * A scripted chase in which Pod, the dog and Topee follow paths until Pod catches the dog, and
 * both are swapped for one combined animated object. Awake records the three start positions.
 * ChaseDog, started from the inspector button or by F9, resets those positions and sets all three
 * paths at once. Pod's path callback plays the catch: it shows the combined object, sends the dog
 * off and then hides it at fixed fractions of the clip, and at the clip's end brings back the
 * separate objects.
 */
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class Pod : AI
    {
        [Header("Pod Settings")]
        [SerializeField]
        private GameObject _podAndDog;

        [SerializeField]
        private UnityEngine.AnimationClip _podAndDogAnimation;

        [SerializeField]
        private AI _dog;

        [SerializeField]
        private AI _topee;

        private Vector3 _dogStartPos;
        private Vector3 _podStartPos;
        private Vector3 _topeeStartPos;

        protected override void Awake()
        {
            base.Awake();
            _podStartPos = transform.position;
            _dogStartPos = _dog.transform.position;
            _topeeStartPos = _topee.transform.position;
        }

        [Button]
        public void ChaseDog()
        {
            transform.position = _podStartPos;
            _dog.transform.position = _dogStartPos;
            _topee.transform.position = _topeeStartPos;

            _podAndDog.SetActive(false);
            _dog.gameObject.SetActive(true);
            gameObject.SetActive(true);

            SetFullPath(_paths, () =>
            {
                _podAndDog.SetActive(true);
                gameObject.SetActive(false);
                _podAndDog.transform.position = transform.position + new Vector3(-0.9f, 0, 0);
                // The combined object starts 0.9 units left of Pod and slides 1.2 units right over
                // 19/15.2 = 1.25 s.
                _podAndDog.transform.DOBlendableLocalMoveBy(new Vector3(1.2f, 0, 0), 19f / 15.2f).SetEase(Ease.OutQuad);
                DOVirtual.DelayedCall(_podAndDogAnimation.length, () =>
                {
                    _podAndDog.SetActive(false);
                    _dog.gameObject.SetActive(true);
                    gameObject.SetActive(true);
                }, true);

                // These delays are fractions of the clip. With a 6.2 s clip the dog is sent 0.75
                // units right of the fifth path point at 0.5 s and hidden at 1.7 s.
                DOVirtual.DelayedCall(_podAndDogAnimation.length * 5f / 62f, () =>
                {
                    _dog.SetTarget(_paths[4].location + new Vector2(12f / 16f, 0), 0, 0.8f);
                }, true);

                DOVirtual.DelayedCall(_podAndDogAnimation.length * 17f / 62f, () =>
                {
                    _dog.gameObject.SetActive(false);
                }, true);
            }, 0f);
            {
                // This block runs as soon as SetFullPath returns, not in its callback, so the dog
                // starts along the same path as Pod straight away.
                _dog.SetFullPath(_paths);

                // Topee's path is a copy with three changes: a point one unit below the second
                // point is appended, the fifth point moves one unit right, and the first point is
                // dropped. Topee therefore starts at the second point and ends just below it. This
                // needs at least five path points.
                var extendedPaths = Utilities.Clone(_paths).ToList();

                PathDescription topeeMove = (PathDescription)extendedPaths[1].Clone();
                topeeMove.location += new Vector2(0, -1);
                extendedPaths.Add(topeeMove);

                extendedPaths[4].location += new Vector2(1f, 0);

                extendedPaths.RemoveAt(0);
                _topee.SetFullPath(extendedPaths, () =>
                {
                    // Topee finishes facing south.
                    _topee.SetAnimationStatePermanent(0, Direction.South);
                }, 0f);
            }
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            // F9 can restart the chase at any time, because ChaseDog first resets all positions.
            if (Input.GetKeyDown(KeyCode.F9))
            {
                ChaseDog();
            }
        }
    }
}
