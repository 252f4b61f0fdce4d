using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Base of every scripted scene. Begin runs the subclass's SceneRoutine as a coroutine; the
    /// routine waits on its own callbacks through Continue / WaitForContinue and ends with
    /// Complete, which closes the dialogue, clears Active and saves the scene's progress flag.
    /// </summary>
    public abstract class Cutscene : MonoBehaviour, IInitializeOnSceneLoad
    {
        /// <summary>
        /// Set while any cutscene routine runs; portals, hotkeys, the clock and NPC despawns check
        /// it.
        /// </summary>
        public static bool Active { get; set; }

        /// <summary>
        /// Set by the first part of a scene split over several cutscenes and cleared by its last
        /// part, so the gameplay between the parts still counts as cutscene time.
        /// </summary>
        public static bool WithinMultipartCutscene { get; set; }

        /// <summary>
        /// Set by scenes played in an area of their own (the intro wagon, the bandit camp).
        /// </summary>
        public static bool InInstancedCustcene { get; set; }

        /// <summary>
        /// The character flag that marks this scene as played; written by Complete.
        /// </summary>
        [SerializeField] protected Progress _cutsceneProgress;

        public Progress Progress => _cutsceneProgress;

        /// <summary>
        /// Scenes initialise after the scene's managers and decorations.
        /// </summary>
        public int Order => 100;

        /// <summary>
        /// Continue calls not yet used up by a WaitForContinue. Each wait takes one, so two
        /// callbacks that both call Continue are waited for with two waits, in either order.
        /// </summary>
        private int _continues;

        private Coroutine _sceneRoutine;

        /// <summary>
        /// True from Begin until SceneRoutine has ended or been skipped.
        /// </summary>
        private bool _running;

        /// <summary>
        /// Starts the scene. Also fits UnityAction, so events can start it directly. A scene whose
        /// routine is still running is not started a second time, nor one whose progress flag is
        /// saved already.
        /// </summary>
        public void Begin()
        {
            if (_running || (_cutsceneProgress && SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter(_cutsceneProgress.progressID)))
            {
                return;
            }

            Active = true;
            _running = true;
            _continues = 0;
            _sceneRoutine = StartCoroutine(RunScene());
        }

        /// <summary>
        /// Runs SceneRoutine and notes when it has ended, whether or not the subclass's Complete
        /// calls the base one.
        /// </summary>
        private IEnumerator RunScene()
        {
            yield return SceneRoutine();
            _running = false;
            _sceneRoutine = null;
        }

        /// <summary>
        /// The scene itself; it must end by calling Complete.
        /// </summary>
        protected abstract IEnumerator SceneRoutine();

        /// <summary>
        /// Runs on every scene load. A scene already played (its flag saved) that is not running
        /// now is skipped, so whatever it left behind is cleared. A running scene is left alone,
        /// since scenes that change area are initialised again midway.
        /// </summary>
        public virtual void Initialize()
        {
            if (!_running && _cutsceneProgress && SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter(_cutsceneProgress.progressID))
            {
                Skip();
            }
        }

        /// <summary>
        /// Ends the scene: closes any open dialogue (firing its callbacks), clears Active and saves
        /// the progress flag when a progress asset is assigned.
        /// </summary>
        public virtual void Complete()
        {
            DialogueController.Instance.CancelDialogue(true);
            Active = false;

            if (_cutsceneProgress)
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter(_cutsceneProgress.progressID, true);
            }
        }

        /// <summary>
        /// Drops the scene without playing the rest of it: the routine is stopped if it runs (which
        /// also releases Active) and pending Continue calls are discarded.
        /// </summary>
        protected virtual void Skip()
        {
            if (_running)
            {
                StopCoroutine(_sceneRoutine);
                _running = false;
                _sceneRoutine = null;
                Active = false;
            }

            _continues = 0;
        }

        /// <summary>
        /// True when this scene may start: its flag is not saved yet and no other scene runs.
        /// </summary>
        protected bool CheckProgress()
        {
            if (Active)
            {
                return false;
            }

            return !_cutsceneProgress || !SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter(_cutsceneProgress.progressID);
        }

        /// <summary>
        /// Releases one WaitForContinue; passed as the callback of paths, fades and dialogue, and
        /// called from outside for a scene that waits on something else (TemplateCutscene).
        /// </summary>
        public void Continue()
        {
            _continues++;
        }

        /// <summary>
        /// Waits until a Continue call is available and uses it up.
        /// </summary>
        protected IEnumerator WaitForContinue()
        {
            while (_continues <= 0)
            {
                yield return null;
            }

            _continues--;
        }

        /// <summary>
        /// One line with answers to pick from; each answer runs its action (null for none). With
        /// last set the dialogue box is closed after the pick, otherwise it stays open for the next
        /// line.
        /// </summary>
        protected IEnumerator DialogueSingle(string text, List<(string, UnityAction)> options, bool last = false)
        {
            int picked = -1;
            DialogueController.Instance.PushDialogue(ChoiceNode(text, options, index => picked = index));

            while (picked < 0)
            {
                yield return null;
            }

            if (last)
            {
                DialogueController.Instance.CancelDialogue(true);
            }
        }

        /// <summary>
        /// One line without answers; returns once the player has read it through and the dialogue
        /// calls back. waitForClickInput is handed on to DialogueController.PushDialogue.
        /// </summary>
        protected IEnumerator DialogueSingleNoResponse(string text, bool waitForClickInput = false)
        {
            bool done = false;
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string> { text }
            }, () => done = true, true, waitForClickInput);

            while (!done)
            {
                yield return null;
            }
        }

        /// <summary>
        /// A line with answers, then the reply with the same index as the picked answer. With last
        /// set the dialogue box is closed after the reply.
        /// </summary>
        protected IEnumerator DialogueSingleWithResponse(string text, List<(string, UnityAction)> options, List<string> replies, bool last = false)
        {
            int picked = -1;
            DialogueController.Instance.PushDialogue(ChoiceNode(text, options, index => picked = index));

            while (picked < 0)
            {
                yield return null;
            }

            yield return DialogueSingleNoResponse(replies[picked]);

            if (last)
            {
                DialogueController.Instance.CancelDialogue(true);
            }
        }

        /// <summary>
        /// Two levels of choices: the opener's answers lead to their reply, and the picked branch
        /// then offers finalOptions[i], answered by finalReplies[i].
        /// </summary>
        protected IEnumerator DialogueTreeChain(string opener, List<(string, UnityAction)> options, List<string> replies, List<List<(string, UnityAction)>> finalOptions, List<List<string>> finalReplies, bool last = false)
        {
            int picked = -1;
            DialogueController.Instance.PushDialogue(ChoiceNode(opener, options, index => picked = index));

            while (picked < 0)
            {
                yield return null;
            }

            yield return DialogueSingleWithResponse(replies[picked], finalOptions[picked], finalReplies[picked], last);
        }

        /// <summary>
        /// A node whose responses are keyed from 1 in list order; picking one runs its action and
        /// then reports its 0-based index.
        /// </summary>
        private static DialogueNode ChoiceNode(string text, List<(string, UnityAction)> options, UnityAction<int> onPicked)
        {
            Dictionary<int, Response> responses = new Dictionary<int, Response>();
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                string answer = options[i].Item1;
                UnityAction action = options[i].Item2;
                responses.Add(i + 1, new Response
                {
                    responseText = () => answer,
                    action = () =>
                    {
                        action?.Invoke();
                        onPicked(index);
                    }
                });
            }

            return new DialogueNode
            {
                dialogueText = new List<string> { text },
                responses = responses
            };
        }
    }
}
