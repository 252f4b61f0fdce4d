/*
 * Two liquid kinds; the zero default is Water.
 */
namespace Wish
{
    public enum LiquidType
    {
        Water,
        Lava
    }
}
