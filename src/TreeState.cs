/*
 * Tree states; None is zero, followed by Fallen and Grown.
 */
namespace Wish
{
    public enum TreeState
    {
        None,
        Fallen,
        Grown
    }
}
