/*
 * Upgrades the selected player house to houseTier, consuming one held item only when the upgrade
 * reports success.
 */
using UnityEngine;

namespace Wish
{
    public class HouseUpgrade : Selectable<PlayerHouse>
    {
        [SerializeField]
        private int houseTier = 2;

        public override void UseDown1()
        {
            if (_currentDecoration && _currentDecoration.Upgrade(houseTier))
            {
                Player.Instance.Inventory.RemoveItemAt(Player.Instance.ItemIndex, 1);
            }
        }
    }
}
