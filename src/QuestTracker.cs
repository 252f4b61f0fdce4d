/*
 * Toggle for the quest tracker HUD. A click flips visibility, swaps the two icons, bounces the
 * button, and saves the choice as the character progress bool "QuestTrackerVisible".
 * SetTempVisible changes the same state without animation or saving, and SetToPlayerPrefVisible
 * restores the saved choice.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Wish
{
    public class QuestTracker : SingletonBehaviour<QuestTracker>, IPointerDownHandler
    {
        [SerializeField]
        private GameObject visibleImage;
        [SerializeField]
        private GameObject unvisibleImage;
        [SerializeField]
        private GameObject questTracker;

        public bool Visible { get; private set; } = true;

        private void Start()
        {
            // Defaults to visible on the first run for a character.
            if (!SingletonBehaviour<GameSave>.Instance.TryGetProgressBoolCharacter("QuestTrackerVisible", out bool visible))
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("QuestTrackerVisible", true);
            }
            SetToPlayerPrefVisible();
        }

        private void LateUpdate()
        {
            // Re-sent to the last sibling every frame so it draws above its siblings.
            transform.SetAsLastSibling();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SetVisible(!Visible);
        }

        public void SetVisible(bool visible)
        {
            RectTransform rect = GetComponent<RectTransform>();
            // Completing any running tween first snaps the rect to that tween's end, so repeated
            // relative bounces cannot drift it.
            rect.DOKill(true);
            // Moves 1.5 units down relative to its position over 0.1 s and yoyos back.
            rect.DOAnchorPos(new Vector2(0, -1.5f), 0.1f).SetRelative().SetLoops(2, LoopType.Yoyo);

            // Each icon shows the opposite of the current state, i.e. the action a click performs.
            visibleImage.SetActive(!visible);
            unvisibleImage.SetActive(visible);
            questTracker.SetActive(visible);
            Visible = visible;

            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("QuestTrackerVisible", Visible);
        }

        /// <summary>
        /// Used for temporary hiding or showing; the saved preference is untouched, so
        /// SetToPlayerPrefVisible can restore it.
        /// </summary>
        public void SetTempVisible(bool visible)
        {
            visibleImage.SetActive(!visible);
            unvisibleImage.SetActive(visible);
            questTracker.SetActive(visible);
            Visible = visible;
        }

        public void SetToPlayerPrefVisible()
        {
            Visible = SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("QuestTrackerVisible");
            SetVisible(Visible);
        }
    }
}
