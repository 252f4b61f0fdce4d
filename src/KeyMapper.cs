/*
 * Serializable binding for one input: a key or a mouse button, chosen by buttonType, with a second
 * key code.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UIElements;

namespace Wish
{
	[System.Serializable]
	public struct ButtonData
	{
		public ButtonType buttonType;

		[ShowIf("buttonType", ButtonType.Key)]
		public KeyCode keyCode;

        /// <summary>
        /// secondKeyCode has no ShowIf, so the inspector shows it for every buttonType.
        /// </summary>
        public KeyCode secondKeyCode;

        [ShowIf("buttonType", ButtonType.MouseButton)]
        public MouseButton mouseButton;
	}
	public enum ButtonType
	{
		Key, 
		MouseButton,
		None
	}
}
