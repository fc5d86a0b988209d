namespace LanleDor.Diagnostics
{
    /// <summary>
    /// Defines constants describing the severity of a reported exception.
    /// </summary>
    /// <seealso cref="LanleDor.Diagnostics.ErrorReport" />
    /// <seealso cref="LanleDor.Diagnostics.IErrorResponder" />
    /// <seealso cref="LanleDor.Diagnostics.ErrorResponse" />
    public static class ErrorSeverity
    {
        /// <summary>
        /// System-critical.
        /// </summary>
        public const string Blocker = "Blocker";
        /// <summary>
        /// Fatal.
        /// </summary>
        public const string Crash = "Crash";
        /// <summary>
        /// Typical severity that does not affect the system.
        /// </summary>
        public const string Normal = "Normal";
        /// <summary>
        /// Not severe.
        /// </summary>
        public const string Trival = "Trival";
    }
}
