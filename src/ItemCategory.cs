/*
 * Lists item categories, with members valued zero through five by position.
 */
namespace Wish
{
    public enum ItemCategory
    {
        Equip,
        Use,
        Craftable,
        Monster,
        Furniture,
        Quest
    }
}
