using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// Shows one DialogueNode at a time in the dialogue box: its text page by page, then its
    /// responses as buttons on the last page. The Continue button (or a click on the box) turns the
    /// page; a node without responses completes after its last page, and a node with responses
    /// completes when one is picked. Completing runs the node's onComplete and closes the box
    /// unless something new was shown meanwhile.
    /// </summary>
    public class DialogueController : MonoBehaviour
    {
        public static DialogueController Instance { get; private set; }

        [SerializeField] private GameObject dialogueBox;
        [SerializeField] private TextMeshProUGUI dialogueText;
        [SerializeField] private GameObject namePlate;
        [SerializeField] private TextMeshProUGUI nameText;

        /// <summary>
        /// The speaker's bust; hidden in the default box.
        /// </summary>
        [SerializeField] private Image bustImage;
        [SerializeField] private RectTransform bustTransform;
        [SerializeField] private CanvasGroup bustGroup;

        /// <summary>
        /// Covers the box; clicking it counts as Continue.
        /// </summary>
        [SerializeField] private UnityEngine.UI.Button continueButton;

        /// <summary>
        /// Shown while Continue turns the page or finishes the line.
        /// </summary>
        [SerializeField] private GameObject continueIndicator;

        [SerializeField] private List<UnityEngine.UI.Button> responseButtons = new List<UnityEngine.UI.Button>();
        [SerializeField] private List<TextMeshProUGUI> responseTexts = new List<TextMeshProUGUI>();

        /// <summary>
        /// Seconds a cancelled box takes to close when not closed instantly.
        /// </summary>
        [SerializeField] private float closeDuration = 0.2f;

        /// <summary>
        /// Seconds of the bust slide-in and fade-in.
        /// </summary>
        [SerializeField] private float bustAnimationDuration = 0.25f;

        /// <summary>
        /// How far below its place the bust starts its slide-in.
        /// </summary>
        [SerializeField] private float bustSlideDistance = 40f;

        private DialogueNode _current;
        private UnityAction _onComplete;
        private bool _waitForClickInput;
        private int _page;
        private int _shownFrame = -1;
        private int _pushCount;
        private readonly List<int> _shownResponseKeys = new List<int>();

        private UnityAction _graphicRemover;

        private bool _useBust;
        private Sprite _bustSprite;
        private Vector2 _bustOffset;
        private string _speakerName = "";
        private Vector2 _bustRestPosition;

        /// <summary>
        /// True while a node is shown and not yet completed or cancelled.
        /// </summary>
        public bool DialogueOnGoing => _current != null;

        private void Awake()
        {
            Instance = this;

            if (bustTransform)
            {
                _bustRestPosition = bustTransform.anchoredPosition;
            }

            if (continueButton)
            {
                continueButton.onClick.AddListener(() => Advance(true));
            }

            for (int i = 0; i < responseButtons.Count; i++)
            {
                int index = i;
                responseButtons[i].onClick.AddListener(() =>
                {
                    if (index < _shownResponseKeys.Count)
                    {
                        ChooseResponse(_shownResponseKeys[index]);
                    }
                });
            }

            ApplySpeakerVisuals(false);
            CloseBox();
        }

        private void Update()
        {
            // A node shown this frame ignores the press that may have opened it.
            if (_current == null || Time.frameCount == _shownFrame)
            {
                return;
            }

            if (PlayerInput.GetButtonDown(Button.Continue, true))
            {
                Advance(false);
            }
        }

        /// <summary>
        /// Shows a node, replacing whatever node is shown (the replaced node's onComplete is not
        /// run). onComplete runs once the node completes. callPreviousGraphicRemover removes the
        /// previous line's speaker graphic first, so the bust fades in anew; false swaps the bust
        /// in place. waitForClickInput makes the last page wait for a click on the box: the
        /// Continue key alone cannot skip it.
        /// </summary>
        public void PushDialogue(DialogueNode dialogue, UnityAction onComplete = null, bool callPreviousGraphicRemover = true, bool waitForClickInput = false)
        {
            if (callPreviousGraphicRemover && _graphicRemover != null)
            {
                UnityAction remover = _graphicRemover;
                _graphicRemover = null;
                remover();
            }

            _onComplete = onComplete;
            _waitForClickInput = waitForClickInput;
            _page = 0;
            Show(dialogue);
        }

        /// <summary>
        /// Replaces the shown node with a rebuilt one (e.g. a shop menu after a purchase), keeping
        /// its onComplete and the page reached.
        /// </summary>
        public void RefreshDialogue(DialogueNode dialogue)
        {
            Show(dialogue);
        }

        /// <summary>
        /// Ends the shown node. With callEvent its onComplete runs now. The box closes at once with
        /// instant, otherwise after closeDuration; onComplete given here runs once it has closed.
        /// It runs even when nothing was shown.
        /// </summary>
        public void CancelDialogue(bool callEvent = true, UnityAction onComplete = null, bool instant = false)
        {
            UnityAction nodeOnComplete = _onComplete;
            _current = null;
            _onComplete = null;
            HideResponses();

            if (instant)
            {
                CloseBox();
            }

            if (callEvent)
            {
                nodeOnComplete?.Invoke();
            }

            if (instant)
            {
                onComplete?.Invoke();
                return;
            }

            DOVirtual.DelayedCall(closeDuration, () =>
            {
                // A node shown during the closing keeps the box open.
                if (_current == null)
                {
                    CloseBox();
                }
                onComplete?.Invoke();
            }, true);
        }

        /// <summary>
        /// Drops the shown node without running any callback, closes the box and returns to the
        /// default box without a name, ready for a fresh conversation.
        /// </summary>
        public void ResetDialogue()
        {
            _current = null;
            _onComplete = null;
            _waitForClickInput = false;
            _graphicRemover = null;
            _useBust = false;
            _bustSprite = null;
            _bustOffset = Vector2.zero;
            _speakerName = "";
            ApplySpeakerVisuals(false);
            CloseBox();
        }

        /// <summary>
        /// Switches to the plain box without a bust, showing npcName on the name plate (none when
        /// empty).
        /// </summary>
        public void SetDefaultBox(string npcName = "")
        {
            _useBust = false;
            _bustSprite = null;
            _bustOffset = Vector2.zero;
            _speakerName = npcName ?? "";
            ApplySpeakerVisuals(false);
        }

        /// <summary>
        /// Shows the speaker's bust and name; the bust slides in.
        /// </summary>
        public void SetDialogueBustVisuals(Sprite bust, string npcName)
        {
            SetBust(bust, Vector2.zero, npcName, true);
        }

        /// <summary>
        /// Shows the speaker's bust and name; with animate false the bust is placed at once instead
        /// of sliding in.
        /// </summary>
        public void SetDialogueBustVisuals(Sprite bust, string npcName, bool animate)
        {
            SetBust(bust, Vector2.zero, npcName, animate);
        }

        /// <summary>
        /// Shows the speaker's bust moved by offset from its usual place, and the name.
        /// </summary>
        public void SetDialogueBustVisuals(Sprite bust, Vector2 offset, string npcName)
        {
            SetBust(bust, offset, npcName, true);
        }

        private void SetBust(Sprite bust, Vector2 offset, string npcName, bool animate)
        {
            _useBust = true;
            _bustSprite = bust;
            _bustOffset = offset;
            _speakerName = npcName ?? "";
            ApplySpeakerVisuals(animate);
        }

        private void Show(DialogueNode dialogue)
        {
            if (dialogue.dialogueText == null)
            {
                dialogue.dialogueText = new List<string>();
            }
            dialogue.ProcessText();

            _current = dialogue;
            _page = Mathf.Clamp(_page, 0, Mathf.Max(0, dialogue.dialogueText.Count - 1));
            _shownFrame = Time.frameCount;
            _pushCount++;

            dialogueBox.SetActive(true);
            ShowPage();
        }

        private void ShowPage()
        {
            List<string> pages = _current.dialogueText;
            // Every "XX" in a line becomes the character's name, as in the mailbox's letters.
            dialogueText.text = _page < pages.Count ? pages[_page].Replace("XX", GameSave.Instance.CurrentSave.characterData.characterName) : "";

            bool lastPage = _page >= pages.Count - 1;
            bool hasResponses = _current.responses != null && _current.responses.Count > 0;

            HideResponses();
            if (lastPage && hasResponses)
            {
                ShowResponses(_current.responses);
            }

            if (continueIndicator)
            {
                continueIndicator.SetActive(!(lastPage && hasResponses));
            }
        }

        /// <summary>
        /// Responses are shown in the node's order, one per button; a disabled response shows but
        /// cannot be picked.
        /// </summary>
        private void ShowResponses(Dictionary<int, Response> responses)
        {
            int i = 0;
            foreach (KeyValuePair<int, Response> pair in responses)
            {
                if (i >= responseButtons.Count)
                {
                    break;
                }
                _shownResponseKeys.Add(pair.Key);
                responseButtons[i].gameObject.SetActive(true);
                responseButtons[i].interactable = pair.Value.enabled;
                responseTexts[i].text = pair.Value.responseText != null ? pair.Value.responseText() : "";
                i++;
            }
        }

        private void HideResponses()
        {
            _shownResponseKeys.Clear();
            foreach (UnityEngine.UI.Button button in responseButtons)
            {
                button.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Turns the page, or completes a node without responses on its last page. A node with
        /// responses waits on its last page for a pick.
        /// </summary>
        private void Advance(bool fromClick)
        {
            if (_current == null)
            {
                return;
            }

            if (_page < _current.dialogueText.Count - 1)
            {
                _page++;
                ShowPage();
                return;
            }

            if (_current.responses != null && _current.responses.Count > 0)
            {
                return;
            }

            if (_waitForClickInput && !fromClick)
            {
                return;
            }

            Complete();
        }

        /// <summary>
        /// Runs the picked response's action. If the action showed another node, that node carries
        /// on; if it ended the dialogue itself, nothing more happens; otherwise the node completes.
        /// </summary>
        private void ChooseResponse(int key)
        {
            DialogueNode node = _current;
            if (node == null || node.responses == null || !node.responses.TryGetValue(key, out Response response) || !response.enabled)
            {
                return;
            }

            int pushes = _pushCount;
            HideResponses();
            response.action?.Invoke();

            if (_pushCount != pushes || _current != node)
            {
                return;
            }
            Complete();
        }

        private void Complete()
        {
            UnityAction onComplete = _onComplete;
            int pushes = _pushCount;
            _current = null;
            _onComplete = null;
            HideResponses();

            onComplete?.Invoke();

            if (_current == null && _pushCount == pushes)
            {
                CloseBox();
            }
        }

        private void CloseBox()
        {
            HideResponses();
            dialogueText.text = "";
            if (continueIndicator)
            {
                continueIndicator.SetActive(false);
            }
            dialogueBox.SetActive(false);
        }

        /// <summary>
        /// Puts the chosen speaker on the box: the bust (or none for the default box) and the name
        /// plate, shown only for a non-empty name. Showing a bust also registers how it is removed
        /// again when the next line asks for it.
        /// </summary>
        private void ApplySpeakerVisuals(bool animate)
        {
            nameText.text = _speakerName;
            if (namePlate)
            {
                namePlate.SetActive(!string.IsNullOrEmpty(_speakerName));
            }

            bustImage.gameObject.SetActive(_useBust && _bustSprite);
            if (!_useBust)
            {
                _graphicRemover = null;
                return;
            }

            bustImage.sprite = _bustSprite;
            Vector2 target = _bustRestPosition + _bustOffset;
            if (bustTransform)
            {
                bustTransform.DOKill();
                if (animate)
                {
                    bustTransform.anchoredPosition = target + new Vector2(0f, -bustSlideDistance);
                    bustTransform.DOAnchorPos(target, bustAnimationDuration);
                }
                else
                {
                    bustTransform.anchoredPosition = target;
                }
            }

            if (bustGroup)
            {
                bustGroup.alpha = 1f;
                _graphicRemover = () =>
                {
                    bustGroup.DOKill();
                    bustGroup.alpha = 0f;
                    bustGroup.DOFade(1f, bustAnimationDuration);
                };
            }
        }
    }
}
