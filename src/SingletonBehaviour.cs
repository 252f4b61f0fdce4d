/*
 * A lazy singleton accessor. The first read searches the scene for an active T and caches it;
 * while none is found, each read searches again and returns null.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Wish
{
    public class SingletonBehaviour<T> : SerializedMonoBehaviour where T : SerializedMonoBehaviour
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }
    }
}
