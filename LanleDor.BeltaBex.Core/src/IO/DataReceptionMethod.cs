namespace LanleDor.BeltaBex.Core.IO
{
    public enum DataReceptionMethod
    {
        /// <summary>
        /// Indicates data should be received via hardware interfaces like COM ports.
        /// </summary>
        Serial,
        /// <summary>
        /// Alternative to Serial, in which data is received over UDP.
        /// </summary>
        UDP
    }
}
