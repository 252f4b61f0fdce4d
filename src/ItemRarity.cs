/*
 * Item rarity tiers run from Common at zero to Legendary at four, with no None member.
 */
namespace Wish
{
    public enum ItemRarity
    {
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary
    }
}
