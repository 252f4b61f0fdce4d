using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Chopping tool: targets the tree or wood debris nearest the mouse within reach and hits it
    /// after the swing delay. Each hit is broadcast through onAxeHit so other clients replay it.
    /// </summary>
    [DefaultExecutionOrder(8000)]
    public class Axe : Tool
    {
        [Header("Axe Settings")]
        [SerializeField] private float _power = 1f;

        private Tree _currentTree;
        private Wood _currentWood;

        /// <summary>
        /// Raised for each hit by the local player: the tree's position, the damage dealt and
        /// whether it was a critical hit.
        /// </summary>
        public static UnityAction<Vector2Int, float, bool> onAxeHit;

        /// <summary>
        /// Looks through the sub-tiles within one tile of the clamped mouse position and targets
        /// the tree, or else the wood debris, whose sub-tile is nearest to it.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (!player.IsOwner || GameManager.SceneTransitioning)
            {
                return;
            }

            if (!Attacking)
            {
                _currentTree = null;
                _currentWood = null;
                float nearest = float.MaxValue;
                float nearestWood = float.MaxValue;
                for (int xOffset = -GameManager.tileSize; xOffset <= GameManager.tileSize; xOffset++)
                {
                    for (int yOffset = -GameManager.tileSize; yOffset <= GameManager.tileSize; yOffset++)
                    {
                        Vector3Int subTile = new Vector3Int(pos.x + xOffset, pos.y + yOffset, 0);
                        if (SingletonBehaviour<GameManager>.Instance.TryGetObjectSubTile(subTile, out Tree tree))
                        {
                            float distance = new Vector2(xOffset, yOffset).sqrMagnitude;
                            if (distance < nearest)
                            {
                                nearest = distance;
                                _currentTree = tree;
                            }
                        }
                        else if (SingletonBehaviour<GameManager>.Instance.TryGetObjectSubTile(subTile, out Wood wood))
                        {
                            float distance = new Vector2(xOffset, yOffset).sqrMagnitude;
                            if (distance < nearestWood)
                            {
                                nearestWood = distance;
                                _currentWood = wood;
                            }
                        }
                    }
                }
            }

            if (_currentTree)
            {
                SetSelectionOnDecoration(_currentTree);
            }
            else if (_currentWood)
            {
                SetSelectionOnDecoration(_currentWood);
            }
            else if (_selection)
            {
                _selection.SetActive(false);
            }

            _animator.SetInteger("Direction", (int)player.facingDirection);
            _animator.SetBool("Swinging", Attacking);
            _animator.SetFloat("AttackSpeed", AttackSpeed());
        }

        /// <summary>
        /// Damage is the axe's power times 0.75 to 1.25, doubled on a crit (WoodcuttingCrit
        /// chance). The tree falls away from the player; wood debris needs the axe's power.
        /// </summary>
        protected override void Action(Vector2Int position)
        {
            base.Action(position);
            bool crit = Utilities.Chance(player.GetStat(StatType.WoodcuttingCrit));
            float damage = (crit ? _power * 2f : _power) * Random.Range(0.75f, 1.25f);
            if (!_currentTree)
            {
                if (_currentWood)
                {
                    _currentWood.Hit(damage, _power, crit);
                }
                return;
            }

            float damageDealt = _currentTree.Hit(damage, player.transform.position, crit);
            if (damageDealt > 0f)
            {
                onAxeHit?.Invoke(new Vector2Int(_currentTree.Position.x, _currentTree.Position.y), damageDealt, crit);
            }
        }
    }
}
