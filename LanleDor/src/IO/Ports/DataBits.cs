/*
 * Lists data bit counts, and each value equals its count.
 */
namespace LanleDor.IO.Ports
{
    public enum DataBits : byte
    {
        Seven = 7,
        Eight = 8
    }
}
