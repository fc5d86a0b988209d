/*
 * Lists serial baud rates, and each member's numeric value equals the rate in its name.
 */
using System;

namespace LanleDor.IO.Ports
{
    /// <summary>
    /// Marked not CLS-compliant because the enum's underlying type is uint.
    /// </summary>
    [CLSCompliant(false)]
    public enum BaudRate : uint
    {
        BR110 = 110,
        BR300 = 300,
        BR600 = 600,
        BR1200 = 1200,
        BR2400 = 2400,
        BR4800 = 4800,
        BR9600 = 9600,
        BR14400 = 14400,
        BR19200 = 19200,
        BR38400 = 38400,
        BR57600 = 57600,
        BR115200 = 115200,
        BR128000 = 128000,
        BR256000 = 256000
    }
}
