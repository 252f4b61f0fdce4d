/*
 * Two portal kinds, Automatic at zero and Confirm at one.
 */
namespace Wish
{
    [System.Serializable]
    public enum PortalType
    {
        Automatic,
        Confirm
    }
}
