/*
 * Two shopping center kinds, PreWish at zero and PostWish at one.
 */
namespace Wish
{
    public enum ShoppingCenterType
    {
        PreWish,
        PostWish
    }
}
