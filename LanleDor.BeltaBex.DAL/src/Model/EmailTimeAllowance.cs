namespace LanleDor.BeltaBex.DAL.Model
{
    /// <summary>
    /// Base of the allowed-sending-time entries; times are kept as strings, and their format and
    /// the DayOfWeek numbering come from the stored data.
    /// </summary>
    public abstract class EmailTimeAllowance
    {
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the time allowance is enabled
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets the day of the week the time allowance
        /// </summary>
        public int DayOfWeek { get; set; }

        /// <summary>
        /// Gets the start time of the time allowance
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// Gets the end time of the time allowance
        /// </summary>
        public string EndTime { get; set; }

        #endregion
    }
}
