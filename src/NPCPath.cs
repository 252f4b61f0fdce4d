using System;
using System.Collections.Generic;

namespace Wish
{
    /// <summary>
    /// One daily route of an NPC. NPCWalkCycle picks the highest-priority route whose character and
    /// world progress tokens are all set.
    /// </summary>
    [Serializable]
    public class NPCPath
    {
        public int priority;
        public List<Progress> characterProgressTokens = new List<Progress>();
        public List<Progress> worldProgressTokens = new List<Progress>();
        public List<PathDescription> path = new List<PathDescription>();
    }
}
