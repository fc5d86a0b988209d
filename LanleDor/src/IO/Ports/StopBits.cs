/*
 * Values are codes, not counts: OnePointFive is 1 and One is 0.
 */
namespace LanleDor.IO.Ports
{
    public enum StopBits : byte
    {
        One = 0,
        OnePointFive = 1,
        Two = 2
    }
}
