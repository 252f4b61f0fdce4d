/*
 * Gives the game a static input layer made of a fixed table of key and mouse bindings and two ways
 * to block input by string id. Any id in disableInputObjects blocks every button, while
 * DisabledButtons blocks a single button for as long as any id stays registered for it. GetButton,
 * GetButtonDown and GetButtonUp apply those blocks unless told to ignore them, then look up the
 * binding and query Unity's Input. Callers must pair DisableInput with EnableInput, and
 * AddDisableButton with RemoveDisableButton, using the same id.
 */
namespace Wish
{
	using System;
	using UnityEngine;
    using System.Collections.Generic;
	using UnityEngine.EventSystems;
	using Sirenix.OdinInspector;
	using Sirenix.Utilities;
	using UnityEngine.Serialization;

	/// <summary>
	/// Pairs a caller id with a button type and is serializable for the inspector.
	/// </summary>
	[Serializable]
	public class DisableButton
	{
		public string caller;
		public ButtonType buttonType;
	}

	public class PlayerInput : MonoBehaviour, IPlayerOwnerInitialized
	{
        /// <summary>
        /// Holds the ids that currently block all input. Because it is a set, adding the same id
        /// twice still needs only one EnableInput.
        /// </summary>
        public static HashSet<string> disableInputObjects = new HashSet<string>();
		
		/// <summary>
		/// This table is private and only read after it is built, so every lookup sees these
		/// defaults.
		/// </summary>
		static readonly Dictionary<Button, ButtonData> _keyBinds = DefaultKeyBinds();

		/// <summary>
		/// Every button has an entry; the emotes start unbound.
		/// </summary>
		static Dictionary<Button, ButtonData> DefaultKeyBinds()
		{
			var binds = new Dictionary<Button, ButtonData>();
			// Seeding every Button value first means _keyBinds[button] never throws
			// KeyNotFoundException for a defined button; unbound buttons report None.
			foreach (Button button in Enum.GetValues(typeof(Button)))
			{
				binds[button] = new ButtonData { buttonType = ButtonType.None };
			}
			binds[Button.Swing] = new ButtonData { buttonType = ButtonType.MouseButton, mouseButton = UnityEngine.UIElements.MouseButton.LeftMouse };
			binds[Button.Use2] = new ButtonData { buttonType = ButtonType.MouseButton, mouseButton = UnityEngine.UIElements.MouseButton.RightMouse };
			binds[Button.Jump] = new ButtonData { keyCode = KeyCode.Space };
			binds[Button.Inventory] = new ButtonData { keyCode = KeyCode.E, secondKeyCode = KeyCode.I };
			binds[Button.Interact] = new ButtonData { keyCode = KeyCode.F };
			binds[Button.Continue] = new ButtonData { keyCode = KeyCode.Space, secondKeyCode = KeyCode.Return };
			binds[Button.Back] = new ButtonData { keyCode = KeyCode.Escape };
			binds[Button.Escape] = new ButtonData { keyCode = KeyCode.Escape };
			binds[Button.Skills] = new ButtonData { keyCode = KeyCode.K };
			binds[Button.Quests] = new ButtonData { keyCode = KeyCode.Q };
			binds[Button.Spell1] = new ButtonData { keyCode = KeyCode.Z };
			binds[Button.Spell2] = new ButtonData { keyCode = KeyCode.X };
			binds[Button.SwapActionbar] = new ButtonData { keyCode = KeyCode.Tab };
			for (int i = 0; i < 10; i++)
			{
				// Slots 1 to 9 map to Alpha1 to Alpha9, and slot 10 (i = 9) maps to Alpha0; i = 3
				// gives InventorySlot1 + 3 and Alpha4. This relies on the ten slot values being
				// consecutive in the Button enum.
				binds[Button.InventorySlot1 + i] = new ButtonData { keyCode = i == 9 ? KeyCode.Alpha0 : KeyCode.Alpha1 + i };
			}
			return binds;
		}

        [HideInInspector]
        public static System.Collections.Generic.Dictionary<Button, HashSet<string>> DisabledButtons { get; set; } = new Dictionary<Button, HashSet<string>>();

        public static bool AllowChangeActionBarItem { get; set; }

        public static bool AllowInput => disableInputObjects.Count <= 0;
        public static bool AllowMovement { get; set; }
		public static bool AllowArrowKeys { get; set; }

		void Awake()
		{
		}

		void Update()
		{
			// DisableInput can add a null id to the set; it is dropped here once per frame so that
			// it stops blocking input.
			disableInputObjects.RemoveWhere(item => item == null);
		}

		/// <summary>
		/// Also re-enables movement and arrow keys, which Initialize leaves as they are; neither
		/// method clears DisabledButtons.
		/// </summary>
		public static void ResetInput()
		{
			disableInputObjects = new HashSet<string>();

			AllowChangeActionBarItem = true;

			AllowMovement = true;
			AllowArrowKeys = true;
		}

		public static bool GetButton(Button button, bool ignoreAllowInput = false)
		{

            // ignoreAllowInput skips both the global block and the per-button block.
            if (!ignoreAllowInput)
            {
				if (!AllowInput || DisabledButtons.ContainsKey(button) || disableInputObjects.Count > 0)
				{
					return false;
				}
			}

            var data = _keyBinds[button];
			switch (data.buttonType)
			{
				case ButtonType.Key:
					// A key binding counts as held if either its primary key or its second key is
					// held.
					return Input.GetKey(data.keyCode) || Input.GetKey(data.secondKeyCode);
				case ButtonType.MouseButton:
					// Input takes 0 for the left button and 1 for the right, which match the
					// LeftMouse and RightMouse values stored in the bindings.
					return Input.GetMouseButton((int)data.mouseButton);
				case ButtonType.None:
				default:
					return false;
			}
		}

		public static bool GetButtonDown(Button button, bool ignoreAllowInput = false)
		{
            if (!ignoreAllowInput)
            {
				if (!AllowInput || DisabledButtons.ContainsKey(button) || disableInputObjects.Count > 0)
				{
					return false;
				}
			}
			var data = _keyBinds[button];
			switch (data.buttonType)
			{
				case ButtonType.Key:
					return Input.GetKeyDown(data.keyCode) || Input.GetKeyDown(data.secondKeyCode);
				case ButtonType.MouseButton:
					return Input.GetMouseButtonDown((int)data.mouseButton);
				case ButtonType.None:
				default:
					return false;
			}
		}

		public static bool GetButtonUp(Button button, bool ignoreAllowInput = false)
		{
            if (!ignoreAllowInput)
            {
				if (!AllowInput || DisabledButtons.ContainsKey(button) || disableInputObjects.Count > 0)
				{
					return false;
				}
			}

			var data = _keyBinds[button];
			switch (data.buttonType)
			{
				case ButtonType.Key:
					return Input.GetKeyUp(data.keyCode) || Input.GetKeyUp(data.secondKeyCode);
				case ButtonType.MouseButton:
					return Input.GetMouseButtonUp((int)data.mouseButton);
				case ButtonType.None:
				default:
					return false;
			}
		}

		/// <summary>
		/// Digit, minus and equals keys return their printed characters. Other keys and mouse
		/// buttons return the enum name, such as Tab or LeftMouse, and unbound buttons return an
		/// empty string.
		/// </summary>
		public static string ButtonName(Button button)
		{
			var data = _keyBinds[button];
			switch (data.buttonType)
			{
				case ButtonType.Key:
					switch (data.keyCode)
					{
						case KeyCode.Alpha0:
							return "0";
						case KeyCode.Alpha1:
							return "1";
						case KeyCode.Alpha2:
							return "2";
						case KeyCode.Alpha3:
							return "3";
						case KeyCode.Alpha4:
							return "4";
						case KeyCode.Alpha5:
							return "5";
						case KeyCode.Alpha6:
							return "6";
						case KeyCode.Alpha7:
							return "7";
						case KeyCode.Alpha8:
							return "8";
						case KeyCode.Alpha9:
							return "9";
						case KeyCode.Minus:
							return "-";
						case KeyCode.Equals:
							return "=";
					}

					return _keyBinds[button].keyCode.ToString();
				case ButtonType.MouseButton:
					return _keyBinds[button].mouseButton.ToString();
				case ButtonType.None:
				default:
					return string.Empty;
			}
		}

		public static void DisableInput(string obj) => disableInputObjects.Add(obj);

		public static void EnableInput(string obj) => disableInputObjects.Remove(obj);

		/// <summary>
		/// Clears the global blocks and re-allows action bar changes, but keeps the movement flags
		/// and the per-button blocks.
		/// </summary>
		public void Initialize()
		{
			disableInputObjects = new HashSet<string>();
			AllowChangeActionBarItem = true;
		}

        public static void AddDisableButton(string id, Button button)
        {
            if (!DisabledButtons.ContainsKey(button))
            {
                DisabledButtons[button] = new HashSet<string>();
            }
            DisabledButtons[button].Add(id);
        }

        /// <summary>
        /// Removing the last id deletes the button's entry, because the getters treat any entry as
        /// blocked, even one holding an empty set.
        /// </summary>
        public static void RemoveDisableButton(string id, Button button)
        {
            if (DisabledButtons.ContainsKey(button))
            {
                DisabledButtons[button].Remove(id);
                if (DisabledButtons[button].Count <= 0)
                {
                    DisabledButtons.Remove(button);
                }
            }
        }
    }
}
