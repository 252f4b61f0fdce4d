/*
 * Data asset, created from the Create menu, that describes one piece of mail: its message text,
 * attached items, an optional quest to start, two lists of progress IDs and an optional
 * relationship requirement.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Wish
{
    [System.Serializable]
    [CreateAssetMenu (fileName = "Mail", menuName = "Mail", order = 13)]
    public class MailAsset : ScriptableObject
    {
        [TextArea(30, 50)]
        public string message;
        public List<ItemInfo> items;
        public QuestAsset questToStart;

        public List<Progress> characterProgressIDs;
        public List<Progress> worldProgressIDs;

        [SerializeField]
        public bool hasRelationshipRequirement;

        /// <summary>
        /// Odin hides this in the Inspector until hasRelationshipRequirement is ticked, and draws
        /// its fields inline without a label.
        /// </summary>
        [HideLabel]
        [InlineProperty]
        [ShowIf("hasRelationshipRequirement", true)]
        [SerializeField]
        public NPCRelationship npcRelationship;
    }
}
