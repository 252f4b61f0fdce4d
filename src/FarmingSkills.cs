namespace Wish
{
    /// <summary>
    /// Farming skill-tree node names; a node is looked up by its name, so callers pass
    /// ToString() of a member to Profession.GetNode.
    /// </summary>
    public enum FarmingSkills
    {
        Farming4a,
        Farming5c,
        Farming6a,
        Farming8a
    }
}
