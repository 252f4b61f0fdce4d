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
                    if (!EventSystem.Click(Named(args[0], args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 1)))
                    {
                        Console.WriteLine("? nothing to click: " + args[0]);
                    }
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
                    Console.WriteLine("? commands: click NAME [N], type NAME TEXT, set NAME VALUE, key KEYCODE, hold KEYCODE SECONDS, wait SECONDS, look, quit");
                    break;
            }
        }

        /// <summary>The n-th active object of that name (1 = the first), in the order they were made.</summary>
        static GameObject Named(string name, int n = 1)
        {
            return Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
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

        static void Look()
        {
            foreach (TMPro.TMP_Text text in Object.FindObjectsOfType<TMPro.TMP_Text>())
            {
                Console.WriteLine(text.name + ": " + text.text);
            }
            foreach (UnityEngine.UI.Slider slider in Object.FindObjectsOfType<UnityEngine.UI.Slider>())
            {
                Console.WriteLine(slider.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            }
        }
    }
}
