// The start: plays the engine player's part. Loads the first scene, runs the frame loop, and reads one command a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Wish.Host
{
    public static class Program
    {
        public const string FirstScene = "MainMenu";

        public static int Main(string[] args)
        {
            Scenes.Register();
            SceneManager.LoadScene(FirstScene);
            Engine.Step();
            string line;
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                string command = words[0];
                if (command == "quit")
                {
                    break;
                }
                try
                {
                    Run(command, words.Skip(1).ToArray());
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("? " + e.Message);
                }
            }
            return 0;
        }

        static void Run(string command, string[] args)
        {
            switch (command)
            {
                case "click":
                case "rclick":
                case "sclick":
                    Click(command, Named(args[0], args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 1, true), args[0]);
                    break;
                case "point":
                    if (Camera.main == null)
                    {
                        Console.WriteLine("? no camera");
                        break;
                    }
                    Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Seconds(args[0]), Seconds(args[1]), 0f));
                    Engine.Step();
                    break;
                case "type":
                    if (!EventSystem.TypeText(Named(args[0]), args.Length > 1 ? args[1] : ""))
                    {
                        Console.WriteLine("? no input field: " + args[0]);
                    }
                    Engine.Step();
                    break;
                case "key":
                    Hold(Key(args[0]), 0f);
                    break;
                case "hold":
                    Hold(Key(args[0]), Seconds(args[1]));
                    break;
                case "set":
                    if (!Set(Named(args[0]), args[1]))
                    {
                        Console.WriteLine("? no slider, toggle or dropdown: " + args[0]);
                    }
                    Engine.Step();
                    break;
                case "wait":
                    Engine.Run(Seconds(args[0]));
                    break;
                case "look":
                    Look();
                    break;
                default:
                    Console.WriteLine("? commands: click NAME [N], rclick NAME [N], sclick NAME [N], point X Y, type NAME TEXT, set NAME VALUE, key KEYCODE, hold KEYCODE SECONDS, wait SECONDS, look, quit");
                    break;
            }
        }

        /// <summary>
        /// The n-th active object of that name (1 = the first), in the order they were made. A click counts
        /// only those that take it (a handler on the object itself), so a button's label of the same name is
        /// not counted; when none does, the click goes through a label to its parent and all are counted.
        /// </summary>
        static GameObject Named(string name, int n = 1, bool clicked = false)
        {
            GameObject[] named = Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ToArray();
            GameObject[] takers = named.Where(g => g.GetComponents<Component>().Any(c => c is IEventSystemHandler)).ToArray();
            return (clicked && takers.Length > 0 ? takers : named).Skip(n - 1).FirstOrDefault();
        }

        /// <summary>
        /// A mouse click as the engine gives it: the button (the right one for rclick, the left one with shift
        /// held for sclick) goes down, the pointer events reach the object, a frame runs, and the button comes
        /// up over the next frame.
        /// </summary>
        static void Click(string command, GameObject go, string name)
        {
            KeyCode button = command == "rclick" ? KeyCode.Mouse1 : KeyCode.Mouse0;
            Input.Press(button);
            if (command == "sclick")
            {
                Input.Press(KeyCode.LeftShift);
            }
            if (!EventSystem.Click(go, button == KeyCode.Mouse1 ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left))
            {
                Console.WriteLine("? nothing to click: " + name);
            }
            Engine.Step();
            Input.Release(button);
            Input.Release(KeyCode.LeftShift);
            Engine.Step();
        }

        /// <summary>Drags a slider to a value, turns a toggle on or off, or picks a dropdown option by index.</summary>
        static bool Set(GameObject go, string value)
        {
            if (go == null)
            {
                return false;
            }
            if (go.GetComponent<UnityEngine.UI.Slider>() is UnityEngine.UI.Slider slider && slider)
            {
                slider.value = Seconds(value);
                return true;
            }
            if (go.GetComponent<UnityEngine.UI.Toggle>() is UnityEngine.UI.Toggle toggle && toggle)
            {
                toggle.isOn = bool.Parse(value);
                return true;
            }
            if (go.GetComponent<TMPro.TMP_Dropdown>() is TMPro.TMP_Dropdown dropdown && dropdown)
            {
                dropdown.value = int.Parse(value, CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }

        static KeyCode Key(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        static float Seconds(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        static void Hold(KeyCode key, float seconds)
        {
            Input.Press(key);
            Engine.Run(seconds);
            Input.Release(key);
            Engine.Step();
        }

        /// <summary>
        /// The screen: the area (the active scene), each text and slider, each item icon with its item and slot,
        /// and, with a camera, the player's position, the mouse's world point and tile, and each other object
        /// with a collider or a renderer in view.
        /// </summary>
        static void Look()
        {
            Console.WriteLine("area: " + SceneManager.GetActiveScene().name);
            foreach (TMPro.TMP_Text text in Object.FindObjectsOfType<TMPro.TMP_Text>())
            {
                Console.WriteLine(text.name + ": " + text.text);
            }
            foreach (UnityEngine.UI.Slider slider in Object.FindObjectsOfType<UnityEngine.UI.Slider>())
            {
                Console.WriteLine(slider.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            }
            int n = 0;
            foreach (ItemIcon icon in Object.FindObjectsOfType<ItemIcon>())
            {
                Console.WriteLine(icon.name + " " + ++n + ": item " + icon.item.ID() + " x" + icon.amount + (icon.slot != null ? " in " + icon.slot.name : ""));
            }
            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }
            Transform player = Player.Instance != null ? Player.Instance.transform : null;
            if (player != null)
            {
                Console.WriteLine("player at " + Where(player.position));
            }
            Vector2Int tile = Utilities.MousePositionInt();
            Console.WriteLine("mouse at " + Where(camera.ScreenToWorldPoint(Input.mousePosition)) + ", tile " + tile.x + " " + tile.y);
            Vector3 low = camera.ScreenToWorldPoint(Vector3.zero);
            Vector3 high = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
            GameObject[] shown = Object.FindObjectsOfType<Component>().Where(c => c is Collider2D || c is Renderer).Select(c => c.gameObject).Distinct()
                .Where(g => g.transform.position.x >= low.x && g.transform.position.x <= high.x && g.transform.position.y >= low.y && g.transform.position.y <= high.y
                    && (player == null || !g.transform.IsChildOf(player))).ToArray();
            // A part (a body's sprite) is shown by the object it belongs to.
            foreach (GameObject go in shown.Where(g => !shown.Any(o => o != g && g.transform.IsChildOf(o.transform))))
            {
                Console.WriteLine(go.name + " at " + Where(go.transform.position));
            }
        }

        static string Where(Vector3 p)
        {
            return p.x.ToString("0.##", CultureInfo.InvariantCulture) + " " + p.y.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
