using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// The drawn mouse cursor: the default pointer, or the "use" pointer while the mouse is over
    /// something that can be used.
    /// </summary>
    public class MouseVisualManager : SingletonBehaviour<MouseVisualManager>
    {
        [SerializeField]
        private Image _cursorImage;
        [SerializeField]
        private Sprite _defaultCursor;
        [SerializeField]
        private Sprite _useCursor;

        public void SetUse()
        {
            _cursorImage.sprite = _useCursor;
        }

        public void SetDefault()
        {
            _cursorImage.sprite = _defaultCursor;
        }
    }
}
