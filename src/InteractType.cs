namespace Wish
{
    /// <summary>
    /// Which of an interactable's interaction texts the player chose, by its index.
    /// </summary>
    public enum InteractType
    {
        Use
    }
}
