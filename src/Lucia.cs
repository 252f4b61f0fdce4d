/*
 * Component holding an Inspector-assigned Light and a public method for handing the player a
 * spotlight.
 */
using UnityEngine;

namespace Wish
{
    public class Lucia : MonoBehaviour
    {
        [SerializeField]
        private Light playerSpotLight;
        public void GivePlayerSpotLight()
        {
        }
    }
}
