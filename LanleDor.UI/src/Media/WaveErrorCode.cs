/*
 * Enumerates wave-output error codes, with Unknown as the zero default.
 */
namespace LanleDor.UI.Media
{
    public enum WaveErrorCode
    {
        Unknown = 0,
        OutputUnsuitable = 326
    }
}
