using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Wish.Tests
{
    /// <summary>
    /// A new character's game started in "Town9" as Play starts it, with the clock stopped (tests
    /// raise its hour and day events), and the player's input: keys, clicks, walking up to
    /// someone.
    /// </summary>
    public abstract class TownRig : WorldRig
    {
        protected TownRig()
        {
            Start(Speed.x0);
            // The screen fades in from the start before the player may act.
            Engine.Run(2f);
        }

        /// <summary>
        /// Travels to the area by the game's scene change, as a portal does, to a spot of the area's
        /// frame.
        /// </summary>
        protected static void Travel(string area, Vector2 position)
        {
            ScenePortalManager.Instance.ChangeScene(In(area, position), area, null, null, null);
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == area && !GameManager.SceneTransitioning, 5f);
        }

        protected static NPCAI Mira => NPCManager.Instance.GetRealNPC(QuestContent.NPCName);

        protected static void Key(KeyCode key)
        {
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Step();
        }

        protected static void Click(GameObject go)
        {
            Input.Press(KeyCode.Mouse0);
            EventSystem.Click(go);
            Input.Release(KeyCode.Mouse0);
            Engine.Step();
        }

        /// <summary>
        /// Stands the player just left of target and presses the interact key.
        /// </summary>
        protected static void Interact(Transform target)
        {
            Player.Instance.transform.position = target.position + new Vector3(-0.8f, 0f, 0f);
            Engine.Step();
            Key(KeyCode.F);
        }

        protected static GameObject Box(string path)
        {
            return DialogueController.Instance.transform.Find("DialogueBox/" + path).gameObject;
        }

        protected static string Shown(string path = "Text")
        {
            return Box(path).GetComponent<TextMeshProUGUI>().text;
        }

        /// <summary>
        /// Clicks the shown response with that text.
        /// </summary>
        protected static void Choose(string text)
        {
            for (int i = 0; i < DialogueScene.ResponseButtons; i++)
            {
                GameObject button = Box("Response" + i);
                if (button.activeInHierarchy && Shown("Response" + i + "/Text").Contains(text))
                {
                    Click(button);
                    return;
                }
            }
            throw new InvalidOperationException("No response " + text + " shown");
        }

        protected static GameObject UI(string name)
        {
            return Player.Instance.transform.Find("UI").GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        }
    }
}
