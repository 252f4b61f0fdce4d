/*
 * An object that can draw aggro exposes its Transform.
 */
using UnityEngine;

namespace Wish
{
	public interface IAggroGenerator
	{
		Transform Transform { get; }
	}
}
