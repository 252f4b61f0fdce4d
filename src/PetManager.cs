/*
 * Indexes pet prefabs by lowercased name and by item id, spawns a pet for a player, and for the
 * local player writes the choice to the save. Spawning by item resolves the name and then
 * delegates. An empty name or "none" despawns instead.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.Utilities;

namespace Wish
{
    public class PetManager : SingletonBehaviour<PetManager>
    {
        [SerializeField] private List<Pet> _pets;
        private Dictionary<string, Pet> _petDictionary;
        private Dictionary<int, Pet> _petIDDictionary;

        public void Awake()
        {
            _petDictionary = new Dictionary<string, Pet>();
            _petIDDictionary = new Dictionary<int, Pet>();
            foreach (var pet in _pets)
            {
                // Duplicate names or ids keep the last pet in the list.
                _petDictionary[pet.name.ToLower()] = pet;
                _petIDDictionary[pet.petItemData.id] = pet;
            }
        }

        public string GetPetName(int petID)
        {
            // An unknown id returns an empty string.
            return _petIDDictionary.TryGetValue(petID, out var pet) ? pet.name : "";
        }

        public Pet SpawnPet(Player player, PetItem item)
        {
            // An unknown id yields an empty name, which the overload treats as a despawn.
            var petName = _petIDDictionary.TryGetValue(item.id, out var pet) ? pet.name : "";
            return SpawnPet(petName, player, item);
        }

        public Pet SpawnPet(string pet, Player player, PetItem item)
        {
            if (pet.IsNullOrWhitespace() || pet.Equals("none"))
            {
                DespawnPet(player);
                return null;
            }

            pet = pet.ToLower();
            // An unknown name returns null and leaves the current pet alone.
            if (!_petDictionary.ContainsKey(pet))
                return null;
            
            // Any existing pet is destroyed before the new one is created.
            if(player.PlayerPet)
                Destroy(player.PlayerPet.gameObject);
            
            // Spawned one unit below the player.
            var newPet = Instantiate(_petDictionary[pet], player.transform.position + new Vector3(0, -1), Quaternion.identity);
            // Without an item, a fresh one is generated from the database data for the prefab's
            // id.
            if (item == null)
                item = (PetItem)ItemDatabase.GetItemData<PetData>(newPet.petItemData.id).GenerateItem();
            
            newPet.SetPetItem(item);

            // The pet survives scene loads.
            DontDestroyOnLoad(newPet.gameObject);

            newPet.Initialize(player, new Vector2(item.petData.x, item.petData.y));
            player.SetPet(newPet);

            // Only the local player's choice is written into the save.
            if (player == Player.Instance)
            {
                Debug.Log("Setting player pet");
                SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.pet = item;
                // The pet panel's icons read the chosen pet's name from this flag.
                SingletonBehaviour<GameSave>.Instance.SetProgressStringCharacter("pet", _petDictionary[pet].name);
            }
            
            return newPet;
        }

        /// <summary>
        /// Clears the pet both in memory and, for the local player, in the save.
        /// </summary>
        public void DespawnPet(Player player)
        {
            if (player.PlayerPet)
                Destroy(player.PlayerPet.gameObject);
            
            player.SetPet(null);
            if (player == Player.Instance)
            {
                SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.pet = null;
                SingletonBehaviour<GameSave>.Instance.SetProgressStringCharacter("pet", "");
            }
        }
    }
}
