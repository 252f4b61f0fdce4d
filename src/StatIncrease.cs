/*
 * Stat increase sizes, ordered from VerySmall at zero up to Huge at four.
 */
namespace Wish
{
    public enum StatIncrease
    {
        VerySmall,
        Small,
        Moderate,
        Large,
        Huge
    }
}
