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
                    if (!EventSystem.Click(Named(args[0])))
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
                case "wait":
                    Engine.Run(Seconds(args[0]));
                    break;
                case "look":
                    Look();
                    break;
                default:
                    Console.WriteLine("? commands: click NAME, type NAME TEXT, key KEYCODE, hold KEYCODE SECONDS, wait SECONDS, look, quit");
                    break;
            }
        }

        static GameObject Named(string name)
        {
            return Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);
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
        }
    }
}
