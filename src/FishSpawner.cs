/*
 * Marks a fish spawn point: GetFish picks a random fish name from its list, while FishSpawnManager
 * sets ID and CurrentFish.
 */
using UnityEngine;

namespace Wish
{
    public class FishSpawner : MonoBehaviour
    {
        public RandomStringArray _fish;

        public ushort ID { get; set; }

        public Fish CurrentFish { get; set; }

        public string GetFish()
        {
            return _fish.RandomItem();
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "Fish.png");
        }
    }
}
