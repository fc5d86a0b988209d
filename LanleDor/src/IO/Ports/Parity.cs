/*
 * Lists serial parity modes as byte codes, declared out of numeric order.
 */
namespace LanleDor.IO.Ports
{
    public enum Parity : byte
    {
        Even = 2,
        Odd = 1,
        None = 0,
        Mark = 3,
        Space = 4
    }
}
