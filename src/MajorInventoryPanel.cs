namespace Wish
{
    /// <summary>
    /// The panels of the inventory screen; UIHandler passes them to PlayerInventory as ints, and
    /// Inventory is zero, the panel shown by default.
    /// </summary>
    public enum MajorInventoryPanel
    {
        Inventory,
        Skills,
        Quests,
        Options
    }
}
