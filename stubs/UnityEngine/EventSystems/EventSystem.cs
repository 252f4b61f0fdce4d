// Stand-in for UnityEngine.EventSystems.EventSystem (engine absent): no raycasts; the host or a test names the object, and pointer and selection events are delivered to it.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The pointer and the selection are one per process, as in a game with one mouse. An event goes to
    /// the named object or, when that object has no enabled handler for it, to the nearest parent that has
    /// one (so clicking a button's label clicks the button). A parent CanvasGroup with blocksRaycasts off
    /// hides the object from the pointer.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        private static GameObject hovered;
        private static GameObject selected;

        static EventSystem()
        {
            Engine.Resetting += () =>
            {
                hovered = null;
                selected = null;
            };
        }

        /// <summary>The selected object (an input field being typed into), or null.</summary>
        public static GameObject SelectedObject
        {
            get { return selected != null ? selected : null; }
        }

        /// <summary>The object under the pointer, or null.</summary>
        public static GameObject HoveredObject
        {
            get { return hovered != null ? hovered : null; }
        }

        /// <summary>
        /// Moves the pointer onto go (null: onto nothing): exit goes to the object it leaves, enter to the
        /// one it reaches.
        /// </summary>
        public static void Hover(GameObject go)
        {
            if (go != null && !Reachable(go))
            {
                go = null;
            }
            if (go == hovered && go != null)
            {
                return;
            }
            GameObject left = hovered;
            hovered = go;
            if (left != null)
            {
                Execute<IPointerExitHandler>(left, h => h.OnPointerExit(new PointerEventData(null)));
            }
            if (go != null)
            {
                Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(new PointerEventData(null)));
            }
        }

        /// <summary>
        /// A click on go: the pointer moves there, then pointer-down, the selection moves to go's input
        /// field (or is cleared), then the click. Answers false, doing nothing, when go is inactive or
        /// hidden from the pointer. A Button fires onClick through its click handler.
        /// </summary>
        public static bool Click(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (go == null || !Reachable(go))
            {
                return false;
            }
            Hover(go);
            PointerEventData data = new PointerEventData(null);
            data.button = button;
            Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (go == null || !go.activeInHierarchy)
            {
                return true;
            }
            GameObject selectable = HandlerObject<ISelectHandler>(go);
            Selectable target = selectable != null ? selectable.GetComponent<Selectable>() : null;
            SetSelected(target != null && !target.IsInteractable() ? null : selectable);
            if (go == null || !go.activeInHierarchy)
            {
                return true;
            }
            Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return true;
        }

        /// <summary>
        /// Types text into the input field on go (or its nearest parent): the field is selected, its text
        /// replaced (onValueChanged), and the focus then leaves it (onEndEdit, onDeselect). Answers false
        /// when there is no reachable, interactable field.
        /// </summary>
        public static bool TypeText(GameObject go, string text)
        {
            if (go == null || !Reachable(go))
            {
                return false;
            }
            TMPro.TMP_InputField field = go.GetComponentInParent<TMPro.TMP_InputField>();
            if (field == null || !field.isActiveAndEnabled || !field.IsInteractable())
            {
                return false;
            }
            SetSelected(field.gameObject);
            field.text = text;
            SetSelected(null);
            return true;
        }

        /// <summary>Moves the selection to go (null: clears it), sending deselect and select.</summary>
        public static void SetSelected(GameObject go)
        {
            if (go == selected && go != null)
            {
                return;
            }
            GameObject previous = selected;
            selected = go;
            if (previous != null)
            {
                Execute<IDeselectHandler>(previous, h => h.OnDeselect(new BaseEventData(null)));
            }
            if (go != null)
            {
                Execute<ISelectHandler>(go, h => h.OnSelect(new BaseEventData(null)));
            }
        }

        /// <summary>Active, and no enclosing CanvasGroup lets the pointer through it.</summary>
        private static bool Reachable(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>The nearest object from go upwards with an enabled handler of type T.</summary>
        private static GameObject HandlerObject<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> handlers = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                if (handler == null)
                {
                    continue;
                }
                Behaviour behaviour = c as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                handlers.Add(handler);
            }
            return handlers;
        }

        /// <summary>Calls every handler of type T on the nearest object from go upwards that has one.</summary>
        private static void Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject target = HandlerObject<T>(go);
            if (target == null)
            {
                return;
            }
            foreach (T handler in Handlers<T>(target))
            {
                call(handler);
            }
        }
    }
}
