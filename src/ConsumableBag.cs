/*
 * Opens a bag-like item: rolls one random drop from each configured drop table into the player's
 * inventory, adds bonus profession rolls for one specific bag id, then removes one bag from the
 * used slot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class ConsumableBag : UseItem
    {
        [SerializeField]
        protected List<RandomArray> _drops;
        [SerializeField]
        protected ItemData itemData;

        public override bool HasConsume => true;

        public override void Consume(int slot)
        {
            foreach (RandomArray dropArray in _drops)
            {
                if (dropArray.Length > 0)
                {
                    // RandomItem returns the chosen item and, through min, the amount to add; a
                    // null pick adds nothing.
                    ItemData dropData = dropArray.RandomItem(out int min);
                    if(dropData != null)
                        Player.Instance.Inventory.AddItem(dropData.GenerateItem(), min, true);
                }
            }
            // Only the bag with this id gets bonus rolls; each profession check rolls on its own,
            // so both bonuses can land at once.
            if (itemData.id == 18000)
            {
                Profession foranging = SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration];
                if (foranging.GetNode("Foraging3c", true) && Utilities.Chance(0.12f))
                {
                    Player.Instance.Inventory.AddItem(60000, 1000, true);
                }

                Profession mining = SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Mining];
                if (mining.GetNode("Mining4c", true) && Utilities.Chance(0.2f))
                {
                    Player.Instance.Inventory.AddItem(60000, 1000, true);
                }
            }
            Player.Instance.Inventory.RemoveItem(itemData.id, 1, slot);
        }
    }
}
