using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The routes one NPC can walk; the first entry is the fallback when no other route
    /// qualifies.
    /// </summary>
    [CreateAssetMenu(fileName = "NPCWalkCycle", menuName = "NPCWalkCycle")]
    public class NPCWalkCycle : ScriptableObject
    {
        public List<NPCPath> paths = new List<NPCPath>();

        /// <summary>
        /// The highest-priority route whose tokens are all set, with the first route as the
        /// fallback; ties keep the earlier route. Null when there are no routes.
        /// </summary>
        public NPCPath GetQualifyingNPCPath()
        {
            if (paths == null || paths.Count <= 0)
            {
                return null;
            }

            NPCPath best = paths[0];
            foreach (NPCPath npcPath in paths)
            {
                if (npcPath == null || npcPath.priority <= best.priority || !TokensSet(npcPath))
                {
                    continue;
                }
                best = npcPath;
            }
            return best;
        }

        private static bool TokensSet(NPCPath npcPath)
        {
            foreach (Progress token in npcPath.characterProgressTokens)
            {
                if (!GameSave.Instance.GetProgressBoolCharacter(token.progressID))
                {
                    return false;
                }
            }
            foreach (Progress token in npcPath.worldProgressTokens)
            {
                if (!GameSave.Instance.GetProgressBoolWorld(token.progressID))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
