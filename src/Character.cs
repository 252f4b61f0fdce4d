/*
 * An Entity subtype holding an Animator reference and an empty, overridable animation hook.
 */
using UnityEngine;

namespace Wish {
	public class Character : Entity 
	{
		protected Animator _animator;
		
		protected virtual void HandleAnimations() {
			
		}
	}
}
