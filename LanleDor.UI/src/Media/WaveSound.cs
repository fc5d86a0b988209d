/*
 * Holds a .wav file's bytes in a stream together with a length obtained from the Windows MCI layer
 * through Winmm.mciSendString. GetWaveFileLength opens the file under the alias "wave", reads its
 * length status and closes it, turning each non-zero MCI result into a WaveException that carries
 * that code. The path constructor loads the file into memory and runs that query; the stream
 * constructor takes a caller's stream and length as given.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace LanleDor.UI.Media
{
    public sealed class WaveException : Exception
    {
        #region Constructors

        public WaveException(string message, int code) : base(message)
        {
            Code = code;
        }

        #endregion

        #region Properties

        public int Code { get; private set; }
        
        #endregion
    }

    public sealed class WaveSound : IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Gets the length in bytes of the wave file using the Win32 API.
        /// </summary>
        /// <param name="path">The full path to the wave file.</param>
        public static long GetWaveFileLength(string path)
        {
            // The extension match is exact and case-sensitive, so "sound.WAV" ends in the
            // ArgumentException below.
            if (System.IO.Path.GetExtension(path) == ".wav")
            {
                uint result;
                long length = 0;
                // Its capacity of 32 is passed as the buffer size, so the status text must fit in
                // it.
                StringBuilder returnString = new StringBuilder(32);

                // The path is quoted so paths containing spaces reach MCI as one argument.
                result = Winmm.mciSendString(string.Format("open \"{0}\" type waveaudio alias wave", path), null, 0, IntPtr.Zero);

                if (result != 0)
                {
                    throw new WaveException("The call to open wave audio using mciSendString() failed.", (int)result);
                }
                
                result = Winmm.mciSendString("status wave length", returnString, (uint)returnString.Capacity, IntPtr.Zero);
                
                if (result != 0)
                {
                    // The device is closed first, so the alias is free for the next open.
                    Winmm.mciSendString("close wave", null, 0, IntPtr.Zero);
                    throw new WaveException("The call to get wave audio length using mciSendString() failed.", (int)result);
                }

                // A failed close throws even though the length was already read.
                result = Winmm.mciSendString("close wave", null, 0, IntPtr.Zero);
                
                if (result != 0)
                {
                    throw new WaveException("The call to close wave audio using mciSendString() failed.", (int)result);
                }
                
                // Parsed as a plain integer with the invariant culture; anything else in the
                // buffer becomes a FormatException.
                if (long.TryParse(returnString.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out length))
                {
                    return length;
                }

                throw new FormatException(string.Format("Unable to parse '{0}' to length of .wav file.", returnString.ToString()));
            }

            throw new ArgumentException("The file path must be a valid .wav file.");
        }

        #endregion

        #region Constructors

        public WaveSound(string path)
        {
            if (System.IO.Path.GetExtension(path) == ".wav")
            {
                // The whole file is read into a read-only MemoryStream, then opened again by MCI
                // to get its length.
                Stream = new MemoryStream(File.ReadAllBytes(path), false);
                Stream.Seek(0, SeekOrigin.Begin);
                Length = GetWaveFileLength(path);
            }
            else
            {
                throw new ArgumentException("The file path must be a valid .wav file.");
            }
        }

        /// <summary>
        /// Seek is called on the stream, so it must be seekable; the length is not checked against
        /// it.
        /// </summary>
        public WaveSound(Stream s, long length)
        {
            Stream = s;
            Stream.Seek(0, SeekOrigin.Begin);
            Length = length;
        }

        #endregion

        #region Public Methods

        public void Rewind()
        {
            Stream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Closes whichever stream was given, including one passed in by the caller.
        /// </summary>
        public void Dispose()
        {
            Stream.Close();
            Length = 0;
        }

        #endregion

        #region Properties

        public Stream Stream { get; private set; }

        public long Length { get; private set; }

        #endregion
    }
}
