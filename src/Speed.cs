/*
 * Speed steps have ordinal values zero to four, not the numbers in their names.
 */
namespace Wish
{
    public enum Speed
    {
        x0,
        x1,
        x10,
        x100,
        x1000,
    }
}
