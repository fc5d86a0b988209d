namespace LanleDor.Diagnostics
{
    /// <summary>
    /// Defines the possible responses to an exception.
    /// </summary>
    public enum ErrorResponse
    {
        /// <summary>
        /// The <see cref="IErrorResponder"/> continues to process the exception until a valid response can be determined.
        /// </summary>
        Default = 0,
        /// <summary>
        /// The process that generated the exception is allowed to continue.
        /// </summary>
        Continue = 1,
        /// <summary>
        /// The process that generated the exception must stop.
        /// </summary>
        Stop = 2
    }
}
