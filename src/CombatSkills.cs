namespace Wish
{
    /// <summary>
    /// Combat skill-tree node names; a node is looked up by its name, so callers pass
    /// ToString() of a member to Profession.GetNode.
    /// </summary>
    public enum CombatSkills
    {
        Combat1a,
        Combat1b,
        Combat1c,
        Combat1d,
        Combat2a,
        Combat2b,
        Combat2d,
        Combat3a,
        Combat3b,
        Combat3d,
        Combat4a,
        Combat4d,
        Combat5a,
        Combat5c,
        Combat6a,
        Combat6c
    }
}
