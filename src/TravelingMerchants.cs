/*
 * Holds serialized lists of merchant objects and spot transforms. Its scene-load Initialize is
 * empty, and it reports Order 200.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class TravelingMerchants : MonoBehaviour, IInitializeOnSceneLoad
    {
        [SerializeField]
        private List<GameObject> travelingMerchants;
        [SerializeField]
        private List<Transform> spots;

        public void Initialize()
        {

        }

        public int Order => 200;
    }
}
