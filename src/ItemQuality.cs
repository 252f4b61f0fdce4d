/*
 * Item quality levels run from None at zero up to Legendary at four.
 */
namespace Wish
{
    public enum ItemQuality
    {
        None,
        Normal,
        Rare,
        Epic,
        Legendary
    }
}
