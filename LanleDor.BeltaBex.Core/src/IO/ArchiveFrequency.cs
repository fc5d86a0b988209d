namespace LanleDor.BeltaBex.Core.IO
{
    /// <summary>
    /// Selects which received data is archived, either all of it or only storm-mode data.
    /// </summary>
    public enum ArchiveFrequency
    {
        /// <summary>
        /// Indicates that all data received should be archived.
        /// </summary>
        All,
        /// <summary>
        /// Indicates that only data received while the system is in storm mode should be archived.
        /// </summary>
        Storm
    }
}
