/*
 * Consumes a stat item: rolls an amount from statRange, applies mana-tome profession bonuses when
 * flagged, and stores the truncated amount as a permanent stat bonus before removing one item.
 */
using UnityEngine;

namespace Wish
{
    public class ConsumableStat : UseItem
    {
        [SerializeField]
        protected ItemData itemData;
        [SerializeField]
        protected StatType stat;
        [SerializeField] 
        protected Vector2Int statRange = new Vector2Int(1, 3);
        [SerializeField]
        protected bool isManaTome;

        public override bool HasConsume => true;

        public override void Consume(int slot)
        {
            // Both bounds are ints, so the integer overload runs and excludes the upper bound: the
            // default (1, 3) yields 1 or 2.
            float amt = Random.Range(statRange.x, statRange.y);
            if (isManaTome)
            {
                Profession foranging = SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration];
                if (foranging.GetNode("Foraging3a", true))
                {
                    // The product is truncated when stored: 1 becomes 1.5 and stays 1, while 2
                    // becomes 3.
                    amt *= 1.5f;
                }
                if (foranging.GetNode("Foraging7a", true))
                {
                    Player.Instance.AddMana(Player.Instance.GetStat(StatType.Mana) * 0.35f);
                }
            }
            SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.AddStatBonus(stat, (int)amt);
            Player.Instance.Inventory.RemoveItem(itemData.id, 1, slot);
        }
    }
}
