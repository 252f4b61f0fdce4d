/*
 * Serializable data for one step of a scripted conversation: an opening line, player options that
 * each carry a relationship change, and, for the branching types, NPC replies and a second round
 * of options. The default list sizes of two, two, four and four match the indices HangoutCutscene
 * reads, so a DoubleTree entry needs all of them filled.
 */
using System.Collections.Generic;

namespace Wish
{
    [System.Serializable]
    public class DialogueChain
    {
        public DialogueTreeType dialogueType;

        [UnityEngine.TextAreaAttribute] public string opener;
        public List<RelationshipResponse> options = new List<RelationshipResponse>()
        {
            new RelationshipResponse(),
            new RelationshipResponse()
        };
        
        [UnityEngine.TextAreaAttribute,
         Sirenix.OdinInspector.ShowIf("@(dialogueType == DialogueTreeType.SingleWithResponse || dialogueType == DialogueTreeType.DoubleTree)")]
        public List<string> responses = new List<string>()
        {
            "",
            ""
        };

        /// <summary>
        /// ShowIf only hides this list in the inspector; it keeps its four entries and is still
        /// serialized for the other tree types.
        /// </summary>
        [Sirenix.OdinInspector.ShowIf("dialogueType",DialogueTreeType.DoubleTree)]
        public List<RelationshipResponse> finalOptions = new List<RelationshipResponse>()
        {
            new RelationshipResponse(),
            new RelationshipResponse(),
            new RelationshipResponse(),
            new RelationshipResponse()
        };
        
        [UnityEngine.TextAreaAttribute, Sirenix.OdinInspector.ShowIf("dialogueType",DialogueTreeType.DoubleTree)]
        public List<string> finalResponses = new List<string>()
        {
            "",
            "",
            "",
            ""
        };
    }

    [System.Serializable]
    public class RelationshipResponse
    {
        [UnityEngine.TextAreaAttribute] public string dialogue;
        public int relationshipIncrease = 0;
    }
}
