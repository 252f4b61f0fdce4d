namespace Wish
{
    /// <summary>
    /// Ids of help hints sent and cleared from more than one place; the value is the hint id
    /// given to HelpNotification.
    /// </summary>
    public enum HelpNotificationType
    {
        Task = 6,
        FishingLevel = 8,
        FishingXP = 9
    }
}
