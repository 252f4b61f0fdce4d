// Stand-in for UnityEngine's Shader (engine absent): named shaders and global shader values kept in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

        static Shader()
        {
            Engine.Resetting += () => globalFloats.Clear();
        }

        Shader()
        {
        }

        // No shader files exist here, so every name finds a shader: the same object for the same name.
        public static Shader Find(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            Shader shader;
            if (!shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                shaders[name] = shader;
            }
            return shader;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            globalFloats[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            float value;
            return globalFloats.TryGetValue(name, out value) ? value : 0f;
        }
    }
}
