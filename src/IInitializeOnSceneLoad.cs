/*
 * Pairs an Initialize call with an integer Order that callers can sort by.
 */
namespace Wish
{
	public interface IInitializeOnSceneLoad
	{
		void Initialize();
		int Order { get; }
	}
}
