/*
 * Mining is set to 3, so Exploration becomes 4 and no member has value 2.
 */
namespace Wish
{
    public enum ProfessionType
    {
        Combat,
        Farming,
        Mining = 3,
        Exploration
    }
}
