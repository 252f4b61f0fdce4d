/*
 * Item types; Normal is zero, so default-initialized fields read as Normal.
 */
namespace Wish
{
    public enum ItemType
    {
        Normal,
        Armor,
        Food,
        Fish,
        Crop,
        WateringCan,
        Animal,
        Pet
    }
}
