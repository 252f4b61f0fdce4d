/*
 * Asset sorting gift items into love, like, good and dislike tiers. Each tier has its own list of
 * response lines, and the Inspector headers label the tiers +4, +3, +1 and -1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    [System.Serializable]
    [CreateAssetMenu (fileName = "NPCGiftTable", menuName = "NPCGiftTable", order = 13)]
    public class NPCGiftTable : ScriptableObject
    {
        [Header("Love (+4)")]
        public List<ItemData> love;

        /// <summary>
        /// Responses are a separate list per tier; nothing here pairs a response with a particular
        /// item.
        /// </summary>
        public List<string> loveResponses;
        [Header("Like (+3)")]
        public List<ItemData> like;

        public List<string> likeResponses;
        [Header("Good (+1)")]
        public List<ItemData> good;

        public List<string> goodResponses;
        [Header("Dislike (-1)")]
        public List<ItemData> dislike;

        public List<string> dislikeResponses;
    }
}
