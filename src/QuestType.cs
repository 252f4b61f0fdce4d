/*
 * Quest kinds Task, Normal and Main, valued zero through two.
 */
namespace Wish
{
    public enum QuestType
    {
        Task,
        Normal,
        Main
    }
}
