using System.Text;

namespace LanleDor
{
    public static class StringExtensions
    {
        /// <summary>
        /// Removes every occurrence of <paramref name="toRemove"/>.
        /// </summary>
        public static string Remove(this string s, string toRemove)
        {
            return s.Replace(toRemove, string.Empty);
        }

        /// <summary>
        /// Puts <paramref name="c"/> at position <paramref name="index"/>.
        /// </summary>
        public static string Replace(this string s, char c, int index)
        {
            var builder = new StringBuilder(s);
            builder[index] = c;
            return builder.ToString();
        }
    }
}
