namespace Wish
{
    public static class Utilities
    {
        /// <summary>
        /// A string hash that is the same in every run and on every machine (string.GetHashCode
        /// is not), so it can key saved data.
        /// </summary>
        public static int GetStableHashCode(this string text)
        {
            unchecked
            {
                int hash1 = 5381;
                int hash2 = hash1;
                for (int i = 0; i < text.Length && text[i] != '\0'; i += 2)
                {
                    hash1 = ((hash1 << 5) + hash1) ^ text[i];
                    if (i == text.Length - 1 || text[i + 1] == '\0')
                    {
                        break;
                    }
                    hash2 = ((hash2 << 5) + hash2) ^ text[i + 1];
                }
                return hash1 + (hash2 * 1566083941);
            }
        }
    }
}
