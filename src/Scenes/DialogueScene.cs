/*
 * Builds the dialogue UI hierarchy in code and hands each part to DialogueController through Set,
 * which binds by field name, so each string must match a controller field. Everything hangs under
 * one DialogueBox. Response buttons and their texts are added to two lists in the same loop, so
 * index i in one list matches index i in the other.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// The dialogue box that DialogueController drives: the box with its text, name plate, bust,
    /// a Continue button covering the box with its indicator, and four response buttons. Art is
    /// blank.
    /// </summary>
    public static class DialogueScene
    {
        /// <summary>
        /// Number of response button and text pairs built; both lists get this many entries.
        /// </summary>
        public const int ResponseButtons = 4;

        public static DialogueController BuildDialogueController()
        {
            GameObject root = new GameObject("DialogueController", typeof(RectTransform));
            DialogueController controller = root.AddComponent<DialogueController>();

            GameObject box = Child(root, "DialogueBox", typeof(RectTransform));
            Set(controller, "dialogueBox", box);
            // The Button sits on the box itself, so clicking anywhere on the box acts as continue.
            Set(controller, "continueButton", box.AddComponent<UnityEngine.UI.Button>());
            Set(controller, "dialogueText", Child(box, "Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());

            GameObject namePlate = Child(box, "NamePlate", typeof(RectTransform));
            Set(controller, "namePlate", namePlate);
            Set(controller, "nameText", Child(namePlate, "Name", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());

            GameObject bust = Child(box, "Bust", typeof(RectTransform));
            Set(controller, "bustImage", bust.AddComponent<Image>());
            Set(controller, "bustTransform", (RectTransform)bust.transform);
            // The Image, RectTransform and CanvasGroup are all on one Bust object, so changing the
            // group's alpha fades the bust image.
            Set(controller, "bustGroup", bust.AddComponent<CanvasGroup>());

            Set(controller, "continueIndicator", Child(box, "ContinueIndicator", typeof(RectTransform)));

            List<UnityEngine.UI.Button> buttons = new List<UnityEngine.UI.Button>();
            List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();
            for (int i = 0; i < ResponseButtons; i++)
            {
                GameObject response = Child(box, "Response" + i, typeof(RectTransform));
                buttons.Add(response.AddComponent<UnityEngine.UI.Button>());
                texts.Add(Child(response, "Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            }
            Set(controller, "responseButtons", buttons);
            Set(controller, "responseTexts", texts);
            return controller;
        }

        /// <summary>
        /// Creates the object with the listed components and parents it with worldPositionStays
        /// false, so it keeps its default local position and scale.
        /// </summary>
        internal static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        internal static Sprite BlankSprite()
        {
            // A new 24x24 texture with a centred pivot and the default pixels per unit.
            return Sprite.Create(new Texture2D(24, 24), new Rect(0, 0, 24, 24), new Vector2(0.5f, 0.5f));
        }

    }
}
