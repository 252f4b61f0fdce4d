using System.Collections.Generic;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Stack of AI states. The top entry is the running state; timeInState counts how long it has
    /// been on top and restarts at 0 whenever the top entry changes.
    /// </summary>
    public class FSM
    {
        private readonly List<AIStateDescription> _stack = new List<AIStateDescription>();

        /// <summary>
        /// Seconds the current top state has run. Callers add the frame time and may reset it.
        /// </summary>
        public float timeInState;

        public void Push(AIStateDescription state)
        {
            _stack.Add(state);
            timeInState = 0f;
        }

        public void Push(AIState state, UnityAction action)
        {
            Push(new AIStateDescription
            {
                aiState = state,
                action = action
            });
        }

        /// <summary>
        /// Removes the top state; an empty stack is left as it is.
        /// </summary>
        public void Pop()
        {
            if (_stack.Count > 0)
            {
                _stack.RemoveAt(_stack.Count - 1);
                timeInState = 0f;
            }
        }

        /// <summary>
        /// The running state, or null when the stack is empty.
        /// </summary>
        public AIStateDescription Peek()
        {
            return _stack.Count > 0 ? _stack[_stack.Count - 1] : null;
        }

        public void Clear()
        {
            _stack.Clear();
            timeInState = 0f;
        }
    }
}
