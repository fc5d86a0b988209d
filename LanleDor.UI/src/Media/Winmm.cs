/*
 * Gives managed code the Windows media control interface through winmm.dll.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LanleDor.UI.Media
{
    /// <summary>
    /// The Windows multimedia API (winmm.dll).
    /// </summary>
    internal static class Winmm
    {
        /// <summary>
        /// The reply goes into returnString, up to returnLength characters; zero means success.
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        public static extern uint mciSendString(string command, StringBuilder returnString, uint returnLength, IntPtr hwndCallback);
    }
}
