/*
 * Map kinds, with Normal as the zero default.
 */
namespace Wish
{
    public enum MapType
    {
        Normal,
        Farm,
        Mine,
        House,
        Forest
    }
}
