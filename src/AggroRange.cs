/*
 * Tracks a single 2D trigger target that carries an IAggroGenerator component. It raises
 * OnAggroStart when that target enters and OnAggroEnd when it leaves; other colliders entering
 * while a target is held are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class AggroRange : MonoBehaviour
    {
        public IAggroGenerator Target
        {
            get; private set;
        }

        public UnityAction<IAggroGenerator> OnAggroStart;
        public UnityAction<IAggroGenerator> OnAggroEnd;

        void OnEnable() { }

        void OnTriggerEnter2D(Collider2D collider)
        {
            if (Target != null)
            {
                return;
            }

            IAggroGenerator aggroGenerator = collider.GetComponent<IAggroGenerator>();

            if (aggroGenerator != null)
            {
                Target = aggroGenerator;
                OnAggroStart?.Invoke(Target);
            }
        }

        void OnTriggerExit2D(Collider2D collider)
        {
            // When no target is held, any exiting collider without a generator also matches (null
            // equals null), so OnAggroEnd can fire with a null argument.
            if (collider.GetComponent<IAggroGenerator>() == Target)
            {
                OnAggroEnd?.Invoke(Target);
                Target = null;
            }
        }
    }
}
