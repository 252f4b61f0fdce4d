/*
 * A single floating tooltip that follows the mouse while shown and belongs to whichever object
 * enabled it. Instance is set only by Initialize and cleared on destroy if it still points here.
 * EnableTooltip takes ownership only when no one holds it, and DisableTooltip only releases it for
 * the current owner, so a late exit from another icon cannot hide it.
 */
#pragma warning disable 0649

using UnityEngine;
using TMPro;

namespace Wish
{
    public class Tooltip : MonoBehaviour, IPlayerOwnerInitialized
    {
        public static Tooltip Instance;

        [Header("UI References")]
        [SerializeField]
        protected TextMeshProUGUI _descriptionTMP;
        public Object CurrentIcon;

        RectTransform _rectTransform;
        bool _pointerHovering;

        public float Size => _rectTransform.sizeDelta.y;

        /// <summary>
        /// The Enable/Disable pair resets state; before Initialize, Instance is null and
        /// EnableTooltip returns early.
        /// </summary>
        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();

            gameObject.SetActive(false);
            SetText("", "");
            EnableTooltip(this);
            DisableTooltip(this);
            // Places the box 20 pixels right of the cursor and 12 plus 1.5 times its height above
            // it.
            transform.position = Input.mousePosition + new Vector3(20, 12 + Size * 1.5f);
        }

        void LateUpdate()
        {
            if (_pointerHovering)
                transform.position = Input.mousePosition + new Vector3(20, 12 + Instance.Size * 1.5f);
        }

        public void SetText(string name, string description)
        {
            // Shows the name at 125% size and the description below it in italics at 80%.
            _descriptionTMP.text = $"<size=125%>{name}\n<size=80%><i>{description}";
        }

        public void EnableTooltip(Object icon)
        {
            if (!Instance)
                return;

            gameObject.SetActive(true);

            if (!_pointerHovering)
            {
                CurrentIcon = icon;

                _pointerHovering = true;
            }
        }

        public void DisableTooltip(Object icon)
        {
            if (_pointerHovering && icon == CurrentIcon)
            {
                gameObject.SetActive(false);
                CurrentIcon = null;

                _pointerHovering = false;
            }
        }

        public void Initialize()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }
    }
}
