/*
 * Spike that plays a directional animation, hoes its tile 0.15 s after Initialize on the owning
 * client, and destroys itself after 1.25 s. Initialize must be called once after spawn.
 */
using DG.Tweening;
using UnityEngine;

namespace Wish
{
    public class Earthspike : Entity
    {
        [SerializeField] private Animator animator;
        public void Initialize(Vector2Int position, Direction direction, bool fromLocalPlayer = true)
        {
            animator.SetInteger("Direction", (int)direction);
            
            if (fromLocalPlayer)
            {
                DOVirtual.DelayedCall(0.15f, () =>
                {
                    TileManager.Instance.Hoe(position, ScenePortalManager.ActiveSceneIndex, true);
                });
            }

            Destroy(gameObject, 1.25f);
        }
    }
}
