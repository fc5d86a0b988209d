/*
 * Thrown for an unusable packet, with the reason as its message.
 */
using System;

namespace LanleDor.Net
{
    public class BadPacketException : Exception
    {
        public BadPacketException(string message)
            : base(message) { }
    }
}
