/*
 * Keeps the player's active quests in a dictionary keyed by quest asset name, and pairs each quest
 * with its journal panel and its tracker entry. StartQuest builds both UI pieces and registers the
 * quest in the save's QuestData. It then either begins the quest fresh (tracking on, fading start
 * banner, accept event) or restores it from save. Every frame, CheckQuestsForComplete reorders the
 * panels, re-evaluates completion, moves NPC turn-in markers and rewrites the tracker text.
 * Completing or abandoning a quest removes the save entry, sets the quest's character progress
 * bool to true, destroys both UI pieces and drops the dictionary entry.
 */
using Sirenix.Serialization;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace Wish
{
    public class QuestList : MonoBehaviour
    {
        [SerializeField]
        private QuestPanel questPanelPrefab;
        [SerializeField]
        private QuestTrackingDescription questTrackingDescriptionPrefab;
        [SerializeField]
        private Transform questListPanel;
        [SerializeField]
        private Transform questTrackingPanel;

        // Start Quest UI
        [SerializeField]
        private CanvasGroup questStart;
        [SerializeField]
        private TextMeshProUGUI questStartNameTMP;

        /// <summary>
        /// Keyed by the QuestAsset name, the same key used for the save's QuestData and for the
        /// character progress bool that marks a finished quest.
        /// </summary>
        public Dictionary<string, QuestBundle> questLog { get; set; } = new Dictionary<string, QuestBundle>();

        /// <summary>
        /// Raised only for quests started fresh, never for quests restored with fromSave set.
        /// </summary>
        public static UnityAction<Quest> OnAcceptQuest;

        private void Awake()
        {
            // If the player already exists, completion is evaluated at once without touching NPC
            // icons; otherwise the first evaluation waits for the player's owner initialization
            // event.
            if (Player.Instance)
            {
                CheckQuestsForComplete(false);
            }
            else
            {
                Player.OnPlayerInitializedAsOwner += () => {
                    CheckQuestsForComplete(false);
                };
            }
            // The banner object is made active but fully transparent, so StartQuest only has to
            // set alpha and fade it.
            questStart.gameObject.SetActive(true);
            questStart.alpha = 0;
        }

        private void Update()
        {
            // Runs every frame with NPC icon updates enabled, so the complete flags and tracker
            // texts are at most one frame stale.
            CheckQuestsForComplete();
        }

        private void CheckQuestsForComplete(bool updateNPCQuestIcons = true)
        {
            var questLogList = questLog.Values.ToList();
            // Sort key is the quest type's integer value times 1000 plus importance, descending;
            // for example, type 1 with importance 5 gives 1005 and ranks above type 0 with
            // importance 900, which gives 900, so type dominates while importance stays under
            // 1000.
            questLogList = questLogList.OrderByDescending(x => ((int)x.quest.questAsset.questType * 1000f) + x.quest.questAsset.importance).ToList();

            for (int i = 0; i < questLogList.Count; i++)
            {
                questLogList[i].questPanel.transform.SetSiblingIndex(i);
                // Offset by one, so sibling index 0 of the tracking panel is never taken by a
                // quest entry.
                questLogList[i].questTrackingDescription.transform.SetSiblingIndex(i + 1);
            }

            foreach (var quest in questLog.Values)
            {
                // The turn-in NPC name comes from QuestManager's asset for this quest; the result
                // may be null, and each use below checks it first.
                var associatedNPCforRealQuest = SingletonBehaviour<NPCManager>.Instance.GetRealNPCForQuest(SingletonBehaviour<QuestManager>.Instance.GetQuest(quest.quest.name).npcToTurnInTo);

                // Completion is recomputed on each call, so a quest can flip back to incomplete,
                // for example after its required items leave the inventory.
                if (quest.quest.CheckForCompletion(quest.questPanel))
                {
                    quest.complete = true;

                    if (associatedNPCforRealQuest && updateNPCQuestIcons)
                    {
                        associatedNPCforRealQuest.QuestReadyToTurnIn(quest.quest.name, null);
                    }
                }
                else
                {
                    // Clears the NPC's turn-in marker only when that NPC's current turn-in quest
                    // is this one, so a marker set by another quest on the same NPC survives.
                    if (associatedNPCforRealQuest && !string.IsNullOrEmpty(associatedNPCforRealQuest.QuestToTurnIn) && associatedNPCforRealQuest.QuestToTurnIn.Equals(quest.quest.name))
                    {
                        if (updateNPCQuestIcons)
                        {
                            associatedNPCforRealQuest.QuestNotReadyToTurnIn();
                        }
                    }
                    quest.complete = false;
                }
                // Both branches give the same size tag, so main and side quests render alike.
                string size = quest.quest.questAsset.questType == QuestType.Main ? "<size=9.5>" : "<size=9.5>";
                // Tracker text is the quest name in italic yellow, then a line with the panel's
                // progress text at size 9.
                quest.questTrackingDescription.questName.text = $"{size}<i><color=#FFF164>{SingletonBehaviour<QuestManager>.Instance.GetQuest(quest.quest.name).questName}</i>\n<size=9>{quest.questPanel.questProgress.text}";
                // Refreshed after every text change so the entry resizes to the new text.
                quest.questTrackingDescription.GetComponent<TextSizer>().Refresh();
            }
        }

        public void StartQuest(string questName)
        {
            // A name QuestManager cannot resolve gives null, which the overload below turns into a
            // no-op.
            StartQuest(SingletonBehaviour<QuestManager>.Instance.GetQuest(questName));
        }

        public void StartQuest(QuestAsset questAsset, Dictionary<string, byte[]> meta = null, bool fromSave = false)
        {
            // HasQuest reads save data, which already holds restored quests, so fromSave bypasses
            // the duplicate check; fresh starts of a quest already in QuestData return here.
            if (questAsset == null || (!fromSave && HasQuest(questAsset.name)))
            {
                return;
            }

            // Create Quest panel
            QuestPanel qp = Instantiate(questPanelPrefab, questListPanel);
            qp.questDescription.text = questAsset.questDescription;
            // Only non-main quests get a working abandon button.
            if (questAsset.questType != QuestType.Main)
            {
                qp.abandonButton.interactable = true;
                qp.abandonButton.onClick.AddListener(() =>
                {
                    AbandonQuest(questAsset.name);
                });
            }
            else
            {
                qp.abandonButton.interactable = false;
            }
            qp.questNameTMP.text = questAsset.questName;
            // Portrait and NPC name are shown only when NPCManager has an image for the turn-in
            // NPC.
            if (SingletonBehaviour<NPCManager>.Instance.npcImages.TryGetValue(questAsset.npcToTurnInTo, out Sprite image))
            {
                qp.npcPortrait.SetActive(true);
                qp.npcImage.sprite = image;
                qp.npcImage.SetNativeSize();
                qp.npcName.gameObject.SetActive(true);
                qp.npcName.text = questAsset.npcToTurnInTo;
            }
            else
            {
                qp.npcName.gameObject.SetActive(false);
                qp.npcPortrait.SetActive(false);
            }

            // Create Quest Tracking panel
            QuestTrackingDescription qtp = Instantiate(questTrackingDescriptionPrefab, questTrackingPanel);

            // Add quest to dictionary
            questLog[questAsset.name] = new QuestBundle()
            {
                quest = questAsset.GenerateQuest(meta == null ? new Dictionary<string, byte[]>() : meta),
                questPanel = qp,
                questTrackingDescription = qtp,
                complete = false
            };

            // Added only when missing, so a restored quest keeps its existing save entry.
            if (!SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData.ContainsKey(questAsset.name))
            {
                SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData.Add(questAsset.name, questLog[questAsset.name].quest.progress);
            }

            if (!fromSave)
            {
                // A fresh quest starts tracked, which the tracking read further down turns into a
                // visible tracker entry.
                questLog[questAsset.name].quest.SetProgress("tracking", 1);

                // start animation
                questStartNameTMP.text = questAsset.questName;
                questStart.alpha = 1;
                // The banner shows at once, holds for 4 seconds, then fades out over 2 seconds.
                questStart.DOFade(0, 2).SetDelay(4);

                questLog[questAsset.name].quest.StartQuest();
                // Runs after the quest has started so the item refresh sees it as active.
                SingletonBehaviour<QuestManager>.Instance.UpdateQuestItems();

                OnAcceptQuest?.Invoke(questLog[questAsset.name].quest);
            }
            else
            {
                questLog[questAsset.name].quest.StartQuestFromSave();
            }

            // For restored quests this is the saved tracking value; for fresh ones it is the 1
            // written above.
            bool track = questLog[questAsset.name].quest.GetProgress("tracking") > 0;
            qp.SetTracking(track);
            // Each press toggles tracking through TrackQuest.
            qp.trackingButton.onClick.AddListener(() => {
                TrackQuest(questAsset.name);
            });

            qtp.gameObject.SetActive(track);
        }

        /// <summary>
        /// True from the moment StartQuest registers the quest until CompleteQuest or AbandonQuest
        /// removes it from save data, independent of questLog.
        /// </summary>
        public bool HasQuest(string quest)
        {
            return SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData.ContainsKey(quest);
        }

        public bool HasQuestOrCompletedQuest(string quest)
        {
            return HasQuest(quest) || QuestComplete(quest);
        }


        /// <summary>
        /// Holds for a quest still in save data whose QuestComplete result is true, for example one
        /// finished but not yet turned in.
        /// </summary>
        public bool HasQuestAndCompletedQuest(string quest)
        {
            return HasQuest(quest) && QuestComplete(quest);
        }

        public Quest GetQuest(string quest)
        {
            // Throws KeyNotFoundException for a quest not in questLog.
            return questLog[quest].quest;
        }

        /// <summary>
        /// Active quests report their live flag; for others it falls back to the character progress
        /// bool, which CompleteQuest and AbandonQuest both set to true.
        /// </summary>
        public bool QuestComplete(string quest)
        {
            if (questLog.ContainsKey(quest))
            {
                return questLog[quest].complete;
            }
            return SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter(quest);
        }

        /// <summary>
        /// Unknown quests are ignored; for known ones, the cleanup is appended to the caller's
        /// callback and only happens when Quest.CompleteQuest invokes that callback.
        /// </summary>
        public void CompleteQuest(string quest, UnityAction onAccept = null)
        {
            if (!questLog.ContainsKey(quest))
            {
                return;
            }

            // Adding to a null UnityAction is allowed and yields a delegate holding just this
            // cleanup.
            onAccept += () =>
            {
                if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData.ContainsKey(quest))
                {
                    SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData.Remove(quest);
                }

                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter(quest, true);

                Destroy(questLog[quest].questPanel.gameObject);
                Destroy(questLog[quest].questTrackingDescription.gameObject);
                questLog.Remove(quest);
            };

            questLog[quest].quest.CompleteQuest(Player.Instance, onAccept);
        }

        /// <summary>
        /// Indexes questLog directly, so calling it for a quest not in questLog throws after the
        /// save entry has already been changed.
        /// </summary>
        public void AbandonQuest(string quest)
        {
            if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData.ContainsKey(quest))
            {
                SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData.Remove(quest);
            }

            // Sets the same progress bool as completion, so QuestComplete reports an abandoned
            // quest as complete.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter(quest, true);

            Destroy(questLog[quest].questPanel.gameObject);
            Destroy(questLog[quest].questTrackingDescription.gameObject);
            // Uses GetNPC by name, unlike the per-frame check, and clears that NPC's turn-in
            // marker if it exists.
            var npcTemp = SingletonBehaviour<NPCManager>.Instance.GetNPC(SingletonBehaviour<QuestManager>.Instance.GetQuest(quest).npcToTurnInTo);
            if (npcTemp)
            {
                npcTemp.QuestNotReadyToTurnIn();
            }
            questLog.Remove(quest);
        }

        /// <summary>
        /// Flips tracking: a stored value above 0 becomes 0 and hides the tracker entry, anything
        /// else becomes 1 and shows it; the value lives in quest progress, so it is saved with the
        /// quest.
        /// </summary>
        public void TrackQuest(string quest)
        {
            bool track = questLog[quest].quest.GetProgress("tracking") > 0;
            track = !track;
            questLog[quest].quest.SetProgress("tracking", track ? 1 : 0);
            questLog[quest].questTrackingDescription.gameObject.SetActive(track);
            questLog[quest].questPanel.SetTracking(track);
        }
    }

    /// <summary>
    /// Groups one active quest with its two UI pieces; complete is rewritten by each
    /// CheckQuestsForComplete pass.
    /// </summary>
    public class QuestBundle
    {
        public Quest quest;
        public QuestPanel questPanel;
        public QuestTrackingDescription questTrackingDescription;
        public bool complete;
    }

    /// <summary>
    /// Journal entry widgets; QuestList fills the texts, portrait and button listeners.
    /// </summary>
    public class QuestPanel : MonoBehaviour
    {
        public TextMeshProUGUI questDescription;
        public TextMeshProUGUI questProgress;
        public TextMeshProUGUI questNameTMP;

        public TextMeshProUGUI npcName;
        public Image npcImage;
        public GameObject npcPortrait;

        public Image trackingImage;
        public UnityEngine.UI.Button abandonButton;
        public UnityEngine.UI.Button trackingButton;

        public Sprite checkBoxOff;
        public Sprite checkBoxOn;


        /// <summary>
        /// Switches the checkbox sprite only; the tracker entry's visibility is set separately by
        /// QuestList.
        /// </summary>
        public void SetTracking(bool tracking)
        {
            trackingImage.sprite = tracking ? checkBoxOn : checkBoxOff;
        }
    }
}
