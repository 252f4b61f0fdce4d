using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// One entry of an FSM stack: the state and the action run for it every frame while it is on
    /// top.
    /// </summary>
    public class AIStateDescription
    {
        public AIState aiState;
        public UnityAction action;
    }
}
