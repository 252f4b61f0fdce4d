/*
 * Minecart ride kinds Start, Finish and Constant, valued zero to two.
 */
namespace Wish
{
    public enum MinecartRide
    {
        Start,
        Finish,
        Constant
    }
}
