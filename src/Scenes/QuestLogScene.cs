/*
 * Builds the UI that drives the quest log and the relationships page, using DialogueScene's Child
 * helper and blank sprites. BuildQuestList puts the list component under the given parent, but
 * places the panel it fills inside the separate quests panel. It also makes the tracker and the
 * start banner. Row prefabs are made with Engine.Prefab and given a RectTransform before any UI
 * children, so they can sit in layout panels. BuildRelationships makes its own row prefab the same
 * way and hands it to the Relationships component.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// The quest log that QuestList drives, placed under the player's UI (Player finds its
    /// QuestList among its children): the list panel of quest panels in the quests panel that Q
    /// opens, the tracker's lines on the HUD with their show/hide toggle, and the "quest started"
    /// banner. Art is blank.
    /// </summary>
    public static class QuestLogScene
    {
        public static QuestList BuildQuestList(GameObject parent, GameObject questsPanel)
        {
            // Every object here is a RectTransform child, so it lays out as UI under the parent.
            GameObject root = DialogueScene.Child(parent, "QuestList", typeof(RectTransform));
            QuestList questList = root.AddComponent<QuestList>();
            SceneFields.Set(questList, "questPanelPrefab", BuildQuestPanelPrefab());
            SceneFields.Set(questList, "questTrackingDescriptionPrefab", BuildTrackingPrefab());
            // The list panel lives under questsPanel, not under root, so quest entries show in the
            // log window while the tracker stays with root.
            SceneFields.Set(questList, "questListPanel", DialogueScene.Child(questsPanel, "QuestListPanel", typeof(RectTransform)).transform);
            GameObject tracker = DialogueScene.Child(root, "QuestTrackingPanel", typeof(RectTransform));
            // The header is an empty child made before any tracking lines are added, so it stays
            // first in the panel.
            DialogueScene.Child(tracker, "Header", typeof(RectTransform));
            SceneFields.Set(questList, "questTrackingPanel", tracker.transform);
            // The eye button that shows and hides the tracker's lines; each image shows what a
            // click will do.
            GameObject toggle = DialogueScene.Child(root, "QuestTracker", typeof(RectTransform));
            QuestTracker questTracker = toggle.AddComponent<QuestTracker>();
            SceneFields.Set(questTracker, "visibleImage", DialogueScene.Child(toggle, "Show", typeof(RectTransform)));
            SceneFields.Set(questTracker, "unvisibleImage", DialogueScene.Child(toggle, "Hide", typeof(RectTransform)));
            // The toggle receives the whole tracking panel, not its individual lines.
            SceneFields.Set(questTracker, "questTracker", tracker);
            GameObject banner = DialogueScene.Child(root, "QuestStart", typeof(RectTransform));
            // The banner gets a CanvasGroup instead of an Image, so its whole subtree can be shown
            // or faded as one.
            SceneFields.Set(questList, "questStart", banner.AddComponent<CanvasGroup>());
            SceneFields.Set(questList, "questStartNameTMP", DialogueScene.Child(banner, "Name", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            return questList;
        }

        /// <summary>
        /// The relationships page beside the quest log: a row per befriended villager, with
        /// portrait, name, title, ten hearts (five points each) and the gift and keepsake marks.
        /// </summary>
        public static Relationships BuildRelationships(GameObject parent)
        {
            GameObject root = DialogueScene.Child(parent, "Relationships", typeof(RectTransform));
            Relationships relationships = root.AddComponent<Relationships>();
            // Rows is the parent that copies of the row prefab are added under.
            SceneFields.Set(relationships, "panel", DialogueScene.Child(root, "Rows", typeof(RectTransform)).transform);

            GameObject row = Engine.Prefab("RelationshipPanel");
            row.AddComponent<RectTransform>();
            RelationshipPanel panel = row.AddComponent<RelationshipPanel>();
            panel.npcImage = DialogueScene.Child(row, "Portrait", typeof(RectTransform)).AddComponent<Image>();
            panel.npcNameTMP = Text(row, "Name");
            panel.npcTitleTMP = Text(row, "Title");
            panel.hearts = new List<Slider>();
            // Makes ten sliders, named Heart0 to Heart9.
            for (int i = 0; i < 10; i++)
            {
                panel.hearts.Add(DialogueScene.Child(row, "Heart" + i, typeof(RectTransform)).AddComponent<Slider>());
            }
            panel.giftedImage = DialogueScene.Child(row, "Gifted", typeof(RectTransform)).AddComponent<Image>();
            panel.talkedToImage = DialogueScene.Child(row, "TalkedTo", typeof(RectTransform)).AddComponent<Image>();
            panel.keepsakeImage = DialogueScene.Child(row, "Keepsake", typeof(RectTransform)).AddComponent<Image>();
            // The mark images switch between two separate blank sprites.
            panel.checkBoxOff = DialogueScene.BlankSprite();
            panel.checkBoxOn = DialogueScene.BlankSprite();
            SceneFields.Set(relationships, "relationshipPanelPrefab", panel);
            return relationships;
        }

        private static QuestPanel BuildQuestPanelPrefab()
        {
            GameObject root = Engine.Prefab("QuestPanel");
            // Added before children are made, which turns the root into a UI object.
            root.AddComponent<RectTransform>();
            QuestPanel panel = root.AddComponent<QuestPanel>();
            panel.questNameTMP = Text(root, "Name");
            panel.questDescription = Text(root, "Description");
            panel.questProgress = Text(root, "Progress");
            // Both the portrait object and its Image are stored, so the panel can hide the whole
            // portrait or just swap the picture.
            panel.npcPortrait = DialogueScene.Child(root, "NPCPortrait", typeof(RectTransform));
            panel.npcImage = panel.npcPortrait.AddComponent<Image>();
            panel.npcName = Text(root, "NPCName");
            panel.abandonButton = DialogueScene.Child(root, "Abandon", typeof(RectTransform)).AddComponent<UnityEngine.UI.Button>();
            GameObject tracking = DialogueScene.Child(root, "Tracking", typeof(RectTransform));
            // The button and the checkbox image share one object, so the swapped sprite appears on
            // the thing that is clicked.
            panel.trackingButton = tracking.AddComponent<UnityEngine.UI.Button>();
            panel.trackingImage = tracking.AddComponent<Image>();
            panel.checkBoxOff = DialogueScene.BlankSprite();
            panel.checkBoxOn = DialogueScene.BlankSprite();
            return panel;
        }

        private static QuestTrackingDescription BuildTrackingPrefab()
        {
            GameObject root = Engine.Prefab("QuestTrackingDescription");
            root.AddComponent<RectTransform>();
            QuestTrackingDescription description = root.AddComponent<QuestTrackingDescription>();
            description.questName = Text(root, "Text");
            // The TextSizer on the root is pointed at the same text the description writes to.
            root.AddComponent<TextSizer>().text = description.questName;
            return description;
        }

        private static TextMeshProUGUI Text(GameObject parent, string name)
        {
            return DialogueScene.Child(parent, name, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        }
    }
}
