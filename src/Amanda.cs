/*
 * An NPC that, after each frame's updates, sets the animator's Animation integer to 0 while
 * talking and 1 otherwise.
 */
using UnityEngine;

namespace Wish
{
    public class Amanda : NPCAI
    {
        private bool wasTalking = false;
        private bool idle = false;
        protected virtual void LateUpdate()
        {
            if (_talking)
                wasTalking = true;
            
            _animator.SetInteger("Animation", _talking ? 0 : 1);
        
        }
    }
}
