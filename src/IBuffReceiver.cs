/*
 * An object that can be given a Buff through ReceiveBuff.
 */
namespace Wish
{
	public interface IBuffReceiver
	{
		void ReceiveBuff(Buff buff);
	}
}
