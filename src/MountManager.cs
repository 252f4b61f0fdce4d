/*
 * Indexes the serialized mounts by id at Awake and answers lookups, returning null for ids it
 * doesn't know.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class MountManager : SingletonBehaviour<MountManager>
    {
        [SerializeField] private List<PlayerMount> mounts;
        
        private Dictionary<int, PlayerMount> mountDictionary = new Dictionary<int, PlayerMount>();

        private void Awake()
        {
            foreach (var m in mounts)
            {
                // If two mounts share an id, the later one in the list wins.
                mountDictionary[m.id] = m;
            }
        }

        /// <summary>
        /// Gets the corresponding PlayerMount instance for the given mount ID.
        /// </summary>
        public PlayerMount GetMountByID(int id)
        {
            return mountDictionary.TryGetValue(id, out var mount) ? mount : null;
        }
    }
}
