using System.Collections.Generic;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// One profession's saved progress: its experience, the skill nodes the character has
    /// learnt (keyed by the node name's stable hash) and its skill points. The level is not
    /// saved; it follows from the experience.
    /// </summary>
    [ZeroFormattable]
    public class Profession
    {
        public const int MAX_LEVEL = 20;

        /// <summary>
        /// How many players in a multiplayer game hold each global node, by the node name's
        /// stable hash. A global node held by anyone counts for everyone.
        /// </summary>
        public static Dictionary<int, int> multiplayerNodes = new Dictionary<int, int>();

        [Index(0)] public virtual float experience { get; set; }
        [Index(1)] public virtual Dictionary<int, bool> nodes { get; set; } = new Dictionary<int, bool>();
        [Index(2)] public virtual int skillPoints { get; set; }

        [IgnoreFormat]
        public Dictionary<int, bool> Nodes => nodes ?? (nodes = new Dictionary<int, bool>());

        private int? _level;

        [IgnoreFormat]
        public int level
        {
            get => _level ?? GetLevelFromExp(experience);
            set => _level = value;
        }

        /// <summary>
        /// With global set, a node that another player holds counts as held too.
        /// </summary>
        public bool GetNode(string nodeName, bool global = false)
        {
            int hash = nodeName.GetStableHashCode();
            if (Nodes.TryGetValue(hash, out bool active) && active)
            {
                return true;
            }
            return global && multiplayerNodes.TryGetValue(hash, out int count) && count > 0;
        }

        public void SetNode(string nodeName, bool active)
        {
            Nodes[nodeName.GetStableHashCode()] = active;
        }

        /// <summary>
        /// Experience needed to go from a level to the next: 100 at level 1, 200 at level 2...
        /// </summary>
        public static float ExpToNextLevel(int level)
        {
            return 100f * level;
        }

        /// <summary>
        /// Level 1 at no experience, up to MAX_LEVEL.
        /// </summary>
        public static int GetLevelFromExp(float experience)
        {
            int level = 1;
            while (level < MAX_LEVEL && experience >= ExpToNextLevel(level))
            {
                experience -= ExpToNextLevel(level);
                level++;
            }
            return level;
        }

        /// <summary>
        /// The share of the way to the next level, 0 to 1, and the same as "gained/needed"
        /// text. At MAX_LEVEL the bar is full.
        /// </summary>
        public static float GetLevelPercentFromExp(float experience, out string progress)
        {
            int level = 1;
            while (level < MAX_LEVEL && experience >= ExpToNextLevel(level))
            {
                experience -= ExpToNextLevel(level);
                level++;
            }
            if (level >= MAX_LEVEL)
            {
                progress = "MAX";
                return 1f;
            }
            float needed = ExpToNextLevel(level);
            progress = Mathf.RoundToInt(experience) + "/" + Mathf.RoundToInt(needed);
            return experience / needed;
        }
    }
}
