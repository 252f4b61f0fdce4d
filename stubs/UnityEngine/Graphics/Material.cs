// Stand-in for UnityEngine's Material (engine absent): a shader plus named property values kept in dictionaries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Shader shaderValue;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            if (shader == null)
            {
                throw new ArgumentNullException(nameof(shader));
            }
            shaderValue = shader;
        }

        // Copies the source's shader and every property value.
        public Material(Material source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            shaderValue = source.shaderValue;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            textureScales = new Dictionary<string, Vector2>(source.textureScales);
        }

        public Shader shader
        {
            get { return shaderValue; }
            set { shaderValue = value; }
        }

        public Texture mainTexture
        {
            get
            {
                Texture texture;
                return textures.TryGetValue("_MainTex", out texture) ? texture : null;
            }
            set { textures["_MainTex"] = value; }
        }

        // A property exists once the material holds a value for it (set here, or copied from a source
        // material); the stand-in's shaders declare no properties of their own.
        public bool HasProperty(string name)
        {
            return floats.ContainsKey(name) || colors.ContainsKey(name) || textures.ContainsKey(name) || textureScales.ContainsKey(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        // A property never set reads as (0, 0, 0, 0), as the engine answers for a missing property.
        public Color GetColor(string name)
        {
            Color value;
            return colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            textureScales[name] = value;
        }
    }
}
