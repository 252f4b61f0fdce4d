/*
 * Multiplayer platform choice; Native is zero, the default value.
 */
namespace Wish
{
    public enum MultiplayerPlatform
    {
        Native,
        Steam
    }
}
