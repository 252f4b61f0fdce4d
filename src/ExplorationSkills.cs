namespace Wish
{
    /// <summary>
    /// Exploration skill-tree node names. The nodes keep the older "Foraging" prefix, and a node
    /// is looked up by its name, so callers pass ToString() of a member to Profession.GetNode.
    /// </summary>
    public enum ExplorationSkills
    {
        Foraging2a,
        Foraging5a,
        Foraging6a,
        Foraging7b,
        Foraging8a
    }
}
