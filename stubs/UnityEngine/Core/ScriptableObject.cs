// Stand-in for UnityEngine.ScriptableObject (engine absent): data assets made in code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Makes data assets in code, running Awake then OnEnable.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.InitSerialized(instance, 0);
            Engine.Call(instance, "Awake", null);
            Engine.Call(instance, "OnEnable", null);
            return instance;
        }
    }
}
