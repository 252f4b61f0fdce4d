/*
 * Rain cloud that drifts one way for eight seconds and waters tiles beneath it before destroying
 * itself. SetCloudPath must be called right after spawn. It records the start time, starts the
 * grow, shrink, drift and fade tweens, and stores whether this client owns the cloud. Update
 * waters tiles only for the owning client, so a remote copy is visual only.
 */
using DG.Tweening;
using UnityEngine;

namespace Wish
{
    public class Cloud : Entity
    {
        /// <summary>
        /// Time.time when the path began; Update uses it to ramp up the watering chance.
        /// </summary>
        private float _timeStart;
        private const float _duration = 8.0f;
        private bool fromLocalPlayer = false;

        public void SetCloudPath(Direction direction, bool fromLocalPlayer = true)
        {
            _timeStart = Time.time;
            transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutSine);
            // The delay starts the shrink 0.25 s before the drift ends, so it finishes as the
            // drift completes and destroys the object.
            transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.25f).SetDelay(_duration - 0.25f).SetEase(Ease.InSine);
            // The move covers the direction's offset times 8, so the cloud travels one offset per
            // second.
            transform.DOBlendableLocalMoveBy(Utilities.OffsetFromDirection(direction) * _duration, _duration).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(gameObject);
            });
            Color treeColor = Renderer.material.GetColor("_Color");
            Renderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 0.8f));
            // The tweened color keeps the RGB captured from the material before it was overwritten
            // with white. Its alpha runs from 0.1 up to 0.8 over 0.25 s.
            DOTween.ToAlpha(() => treeColor, x => Renderer.material.SetColor("_Color", x), 0.8f, 0.25f).SetEase(Ease.Linear).From(0.1f);
            this.fromLocalPlayer = fromLocalPlayer;
        }
        
        protected virtual void Update()
        {
            if (!fromLocalPlayer) return;
            
            // x and y each run from -3 to 2, and the circle test keeps only offsets within radius
            // 3.
            for (int x = -3; x < 3; x++)
            {
                // Each kept offset is tried every frame with chance 0.75 × deltaTime × a factor.
                // The factor ramps from 0.333 to 2.0 over five seconds and, because Lerp clamps,
                // stays at 2.0 afterwards. At 60 fps that is about 0.025 per tile per frame.
                for (int y = -3; y < 3; y++)
                {
                    // 2*x^2 + 2*y^2 <= 18
                    if(x*x + y*y <= 9 && 
                       Utilities.Chance(0.75f * Time.deltaTime * Mathf.Lerp(0.333f, 2.0f, (Time.time - _timeStart) / 5.0f)))
                    {
                        // World y is divided by sqrt(2) to turn stretched rows back into tile
                        // rows. The int cast then truncates toward zero.
                        Vector3 currentPosition = new Vector3(this.transform.position.x + x, this.transform.position.y/Mathf.Sqrt(2.0f) + y);
                        Vector2Int currentPositionInt = new Vector2Int((int)currentPosition.x, (int) currentPosition.y);
                        if(TileManager.Instance.IsWaterable(currentPositionInt))
                            TileManager.Instance.Water(currentPositionInt, ScenePortalManager.ActiveSceneIndex);
                    }
                }
            }
        }
    }
}
