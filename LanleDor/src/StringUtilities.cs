namespace LanleDor
{
    public static class StringUtilities
    {
        /// <summary>
        /// Cuts <paramref name="text"/> to <paramref name="maxLength"/> characters, marking a cut with "..." when asked.
        /// </summary>
        public static string Truncate(string text, int maxLength, bool addEllipsis)
        {
            if (text == null || text.Length <= maxLength)
                return text;
            return text.Substring(0, maxLength) + (addEllipsis ? "..." : string.Empty);
        }
    }
}
