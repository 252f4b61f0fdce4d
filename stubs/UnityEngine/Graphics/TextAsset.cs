// Stand-in for UnityEngine's TextAsset (engine absent): a named asset holding text.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string textValue;

        public TextAsset(string text)
        {
            textValue = text ?? "";
        }

        public string text
        {
            get { return textValue; }
        }
    }
}
