using System;

namespace BeardedManStudios.Source.Threading
{
	/// <summary>
	/// Marker interface to make sure all thread runners are usable
	/// </summary>
	public interface IThreadRunner
	{
		/// <summary>
		/// Runs the given action, and the implementation decides which thread runs it.
		/// </summary>
		void Execute(Action action);
	}
}
