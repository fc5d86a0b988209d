namespace LanleDor.BeltaBex.Core.IO
{
    /// <summary>
    /// Specifies if and when the client should check for applicable updates.
    /// </summary>
    public enum UpdateCheckOption
    {
        /// <summary>
        /// Update checks are never run automatically.
        /// </summary>
        Never,
        /// <summary>
        /// Update checks run on the hour.
        /// </summary>
        OnHour,
        OnStartup
    }
}
