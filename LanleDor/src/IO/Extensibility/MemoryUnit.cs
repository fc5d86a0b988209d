/*
 * Lists memory size units as ints, from Byte at 0 upward.
 */
namespace LanleDor.IO.Extensibility
{
    public enum MemoryUnit : int
    {
        Byte = 0,
        Kilobyte = 1,
        Megabyte = 2,
        Gigabyte = 3,
        Terabyte = 4
    }
}
