/*
 * An item that exposes a settable SwingAnimation as its Hold.
 */
namespace Wish
{
	public interface IAnimationItem
	{
		SwingAnimation Hold { get; set; }
	}
}
