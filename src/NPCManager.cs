using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Owns the NPCs. Each prefab in npcPrefabs is instantiated once as the resident ("real") NPC
    /// of that name; cutscenes and quest managers add temporary copies by name and remove them
    /// again. It also keeps track of the placed animals and pets.
    /// </summary>
    public class NPCManager : SingletonBehaviour<NPCManager>
    {
        [SerializeField] private List<NPCAI> npcPrefabs = new List<NPCAI>();
        /// <summary>
        /// NPCs that only ever appear as temporary copies, e.g. guards in cutscenes.
        /// </summary>
        [SerializeField] private List<NPCAI> temporaryNPCPrefabs = new List<NPCAI>();

        /// <summary>
        /// Portraits by NPC name, for the quest log, task popups and the relationship panel.
        /// </summary>
        public Dictionary<string, Sprite> npcImages = new Dictionary<string, Sprite>();

        /// <summary>
        /// The resident NPCs by NPCName.
        /// </summary>
        public Dictionary<string, NPCAI> _npcs = new Dictionary<string, NPCAI>();

        public static UnityAction<AnimalPositionData> onDeleteAnimal;
        public static UnityAction<PetPositionData> onDeletePet;

        private readonly List<NPCAI> _temporaryNPCs = new List<NPCAI>();
        private readonly Dictionary<int, Animal> _animals = new Dictionary<int, Animal>();
        private readonly Dictionary<int, Pet> _pets = new Dictionary<int, Pet>();

        private void Awake()
        {
            foreach (NPCAI prefab in npcPrefabs)
            {
                NPCAI npc = Instantiate(prefab, transform);
                npc.name = prefab.NPCName;
                npc.InstantiatedNPC = true;
                _npcs[npc.NPCName] = npc;
            }
        }

        private void OnEnable()
        {
            DayCycle.OnDayStart += OnDayStart;
        }

        private void OnDisable()
        {
            DayCycle.OnDayStart -= OnDayStart;
        }

        /// <summary>
        /// A new day rolls every resident's gift flag, dialogue cycle, quest offer and walk route,
        /// and each resident sets off along its route.
        /// </summary>
        private void OnDayStart()
        {
            foreach (NPCAI npc in _npcs.Values)
            {
                if (npc)
                {
                    npc.GenerateQuestAndCycle(false, true);
                    npc.GeneratePath();
                    if (npc.NPCPath != null)
                    {
                        npc.SetFullPath(npc.NPCPath.path, null);
                    }
                }
            }
        }

        /// <summary>
        /// The resident NPC of that name, or else a live temporary one; null when neither exists.
        /// </summary>
        public NPCAI GetNPC(string npcName)
        {
            NPCAI npc = GetRealNPC(npcName);
            if (npc)
            {
                return npc;
            }
            return FindTemporaryNPC(npcName, false);
        }

        /// <summary>
        /// The resident NPC of that name only, never a temporary copy.
        /// </summary>
        public NPCAI GetRealNPC(string npcName)
        {
            if (string.IsNullOrEmpty(npcName))
            {
                return null;
            }
            return _npcs.TryGetValue(npcName, out NPCAI npc) && npc ? npc : null;
        }

        /// <summary>
        /// The NPC that takes quest turn-ins for that name: a temporary copy that was allowed to
        /// (CanTurnInQuests), otherwise the resident if it may; null when none may.
        /// </summary>
        public NPCAI GetRealNPCForQuest(string npcName)
        {
            NPCAI temporary = FindTemporaryNPC(npcName, true);
            if (temporary)
            {
                return temporary;
            }
            NPCAI npc = GetRealNPC(npcName);
            return npc && npc.CanTurnInQuests ? npc : null;
        }

        /// <summary>
        /// Creates a temporary copy of the named NPC at position, bound to scene (empty: every
        /// scene). Copies do not take quest turn-ins unless CanTurnInQuests is set on them. A copy
        /// takes the place of one already standing under that name.
        /// </summary>
        public NPCAI InstantiateTemporaryNPC(string npcName, Vector3 position = default, string scene = "")
        {
            NPCAI prefab = FindPrefab(npcName);
            if (prefab == null)
            {
                throw new ArgumentException("No NPC prefab named " + npcName);
            }
            DestroyTemporaryNPC(npcName);

            NPCAI npc = Instantiate(prefab, position, Quaternion.identity, transform);
            npc.name = npcName + " (Temporary)";
            npc.temporary = true;
            npc.InstantiatedNPC = true;
            npc.CanTurnInQuests = false;
            npc.Scene = scene ?? "";
            _temporaryNPCs.Add(npc);
            return npc;
        }

        /// <summary>
        /// Removes a temporary NPC; null and resident NPCs are ignored.
        /// </summary>
        public void DestroyTemporaryNPC(NPCAI npc)
        {
            _temporaryNPCs.RemoveAll(x => !x);
            if (npc && _temporaryNPCs.Remove(npc))
            {
                Destroy(npc.gameObject);
            }
        }

        /// <summary>
        /// Removes every temporary NPC with that name.
        /// </summary>
        public void DestroyTemporaryNPC(string npcName)
        {
            _temporaryNPCs.RemoveAll(x => !x);
            foreach (NPCAI npc in _temporaryNPCs.FindAll(x => x.NPCName == npcName))
            {
                _temporaryNPCs.Remove(npc);
                Destroy(npc.gameObject);
            }
        }

        /// <summary>
        /// Records a spawned animal by its unique id. An older animal with the same id is removed,
        /// so one saved animal never shows twice.
        /// </summary>
        public void RegisterAnimal(AnimalPositionData animalPositionData, Animal animal)
        {
            if (_animals.TryGetValue(animalPositionData.uniqueID, out Animal old) && old && old != animal)
            {
                Destroy(old.gameObject);
            }
            _animals[animalPositionData.uniqueID] = animal;
        }

        /// <summary>
        /// Records a spawned pet by its unique id, replacing an older pet with the same id.
        /// </summary>
        public void RegisterPet(PetPositionData petPositionData, Pet pet)
        {
            if (_pets.TryGetValue(petPositionData.uniqueID, out Pet old) && old && old != pet)
            {
                Destroy(old.gameObject);
            }
            _pets[petPositionData.uniqueID] = pet;
        }

        /// <summary>
        /// Removes a picked-up animal from the world save and the scene, then raises onDeleteAnimal
        /// with its data.
        /// </summary>
        public void DeleteAnimal(Animal animal)
        {
            AnimalPositionData data = animal.animalItem?.animalData;
            if (data != null)
            {
                SingletonBehaviour<GameSave>.Instance.CurrentWorld.animals?.Remove(data);
                _animals.Remove(data.uniqueID);
            }
            Destroy(animal.gameObject);
            if (data != null)
            {
                onDeleteAnimal?.Invoke(data);
            }
        }

        /// <summary>
        /// Every saved animal gets one step hungrier overnight (hunger counts down to 0, feeding
        /// counts it up), and may give its product again the next day.
        /// </summary>
        public void UpdateAnimalsOvernight()
        {
            IList<AnimalPositionData> animals = SingletonBehaviour<GameSave>.Instance.CurrentWorld.animals;
            if (animals == null)
            {
                return;
            }
            foreach (AnimalPositionData animal in animals)
            {
                if (animal.hunger > 0)
                {
                    animal.hunger--;
                }
                animal.droppedItem = false;
            }
        }

        private NPCAI FindPrefab(string npcName)
        {
            foreach (NPCAI prefab in npcPrefabs)
            {
                if (prefab && prefab.NPCName == npcName)
                {
                    return prefab;
                }
            }
            foreach (NPCAI prefab in temporaryNPCPrefabs)
            {
                if (prefab && prefab.NPCName == npcName)
                {
                    return prefab;
                }
            }
            return null;
        }

        private NPCAI FindTemporaryNPC(string npcName, bool mustTurnInQuests)
        {
            if (string.IsNullOrEmpty(npcName))
            {
                return null;
            }
            foreach (NPCAI npc in _temporaryNPCs)
            {
                if (npc && npc.NPCName == npcName && (!mustTurnInQuests || npc.CanTurnInQuests))
                {
                    return npc;
                }
            }
            return null;
        }
    }
}
