/*
 * A clickable toggle whose state is saved as the character progress flag "Visible"+index and
 * defaults to true the first time. Clicking flips and saves the state. The visibleImage is shown
 * while the state is off.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Wish
{
    public class VisibilityToggle : MonoBehaviour, IPointerDownHandler
    {
        public bool Visible { get; private set; } = true;

        [SerializeField]
        private GameObject visibleImage;

        [SerializeField]
        private int index;

        private void Start()
        {
            Intialize();
        }

        public void Intialize()
        {
            // Writes true for a missing key first, so the read below gets a stored value on first
            // use.
            if (!SingletonBehaviour<GameSave>.Instance.TryGetProgressBoolCharacter("Visible" + index, out _))
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("Visible" + index, true);

            Visible = SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("Visible" + index);

            SetVisible(Visible);
        }

        //Make sure this always appears above target list
        void LateUpdate()
        {
            transform.SetAsLastSibling();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SetVisible(!Visible);
        }

        public void SetVisible(bool visible)
        {
            visibleImage.SetActive(!visible);
            Visible = visible;

            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("Visible" + index, Visible);
        }
    }
}
