/*
 * Tree kinds; None is zero, so default fields read as None.
 */
namespace Wish
{
    public enum TreeType
    {
        None,
        NelvariTree,
        Oak
    }
}
