/*
 * Generic contract for producing an interpolated value of T, with a lerp factor, an enabled switch
 * and a timestep.
 */
namespace BeardedManStudios.Forge.Networking
{
	public interface IInterpolator<T>
	{
		float LerpT { get; set; }
		bool Enabled { get; set; }
		ulong Timestep { get; set; }
		T Interpolate();
	}
}
