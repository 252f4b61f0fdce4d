/*
 * Water kinds: None at zero, Water at one, FishableWater at two.
 */
namespace Wish
{
    public enum WaterType
    {
        None,
        Water,
        FishableWater
    }
}
