using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Keeps count of farm animal room: each barn houses a set amount of capacity, and each
    /// animal takes up its own animalCapacity of it.
    /// </summary>
    public class FarmAnimalHandler : SingletonBehaviour<FarmAnimalHandler>
    {
        [SerializeField] private int _capacityPerBarn = 8;

        private int _totalCapacity;
        private int _usedCapacity;

        /// <summary>
        /// Recounts the room from the barns and animals that are loaded now.
        /// </summary>
        public void SetupAnimalCapacity()
        {
            _totalCapacity = FindObjectsOfType<Barn>().Length * _capacityPerBarn;
            _usedCapacity = 0;
            foreach (Animal animal in FindObjectsOfType<Animal>())
            {
                _usedCapacity += animal.animalCapacity;
            }
        }

        /// <summary>
        /// Whether an animal taking up this much capacity still fits, as of the last
        /// SetupAnimalCapacity.
        /// </summary>
        public bool CanPlaceNewFarmAnimal(int animalCapacity)
        {
            return _usedCapacity + animalCapacity <= _totalCapacity;
        }
    }
}
