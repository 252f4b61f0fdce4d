/*
 * A single parameterless Initialize hook for player-owner setup.
 */
namespace Wish
{
	public interface IPlayerOwnerInitialized
	{
		void Initialize();
	}
}
