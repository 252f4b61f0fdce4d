/*
 * Returns a float stat value for the requested StatType.
 */
namespace Wish
{
	public interface IStatUser
	{
		float GetStat(StatType statType);
	}
}
