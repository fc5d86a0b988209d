using System;
using System.Text;

namespace LanleDor.IO
{
    /// <summary>
    /// Hides text written to files from a casual reader: its UTF-8 bytes are mixed with a rolling
    /// key and written as one line of base 64.
    /// </summary>
    public static class Obfuscator
    {
        public static string Obfuscate(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] ^= (byte)(0xA5 + i * 7);
            return Convert.ToBase64String(bytes);
        }
    }
}
