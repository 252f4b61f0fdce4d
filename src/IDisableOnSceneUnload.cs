/*
 * Pairs a Disable call with an integer Order that callers can sort by.
 */
namespace Wish
{
	public interface IDisableOnSceneUnload
	{
		void Disable();
		int Order { get; }
	}
}
