/*
 * Abstracts file access behind members that open streams and read or write whole text.
 */
using System.IO;

namespace LanleDor.IO
{
    public interface IFileSystem
    {
        FileStream Create(string filePath);

        FileStream OpenWrite(string filePath);
        FileStream OpenAppend(string filePath);

        string Read(string filePath);

        /// <summary>
        /// Contents come before the path, unlike every other member.
        /// </summary>
        void Write(string contents, string filePath);
    }
}
