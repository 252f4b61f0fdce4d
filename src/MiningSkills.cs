namespace Wish
{
    /// <summary>
    /// Mining skill-tree node names; a node is looked up by its name, so callers pass
    /// ToString() of a member to Profession.GetNode.
    /// </summary>
    public enum MiningSkills
    {
        Mining1c,
        Mining2c,
        Mining3a,
        Mining5c,
        Mining6a
    }
}
