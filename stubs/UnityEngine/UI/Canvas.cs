// Stand-in for UnityEngine's Canvas and CanvasGroup (engine absent; they live in namespace UnityEngine as in the engine): held values; CanvasGroup's interactable and blocksRaycasts are honoured by Selectable and the EventSystem stand-in.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp(value, 0f, 1f); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}
