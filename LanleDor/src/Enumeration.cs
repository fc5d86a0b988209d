using System;

namespace LanleDor
{
    /// <summary>
    /// Parses enumeration names and values without throwing.
    /// </summary>
    public static class Enumeration
    {
        public static T TryParse<T>(string value, T defaultValue) where T : struct, Enum
        {
            T result;
            return TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Parses a defined member name or value; case is ignored.
        /// </summary>
        public static bool TryParse<T>(string value, out T result) where T : struct, Enum
        {
            return Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result);
        }
    }
}
