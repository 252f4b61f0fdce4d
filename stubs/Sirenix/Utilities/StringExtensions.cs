// Stand-in for Odin's Sirenix.Utilities string helpers (absent): computed for real.
namespace Sirenix.Utilities
{
    /// <summary>
    /// True for null, empty or all-whitespace text.
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsNullOrWhitespace(this string str)
        {
            if (str == null)
            {
                return true;
            }

            for (int i = 0; i < str.Length; i++)
            {
                if (!char.IsWhiteSpace(str[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
