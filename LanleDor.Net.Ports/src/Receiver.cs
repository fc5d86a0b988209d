using System;

namespace LanleDor.Net.Ports
{
    /// <summary>
    /// A worker that reads strings from a source, one read per run, and raises
    /// <see cref="StringReceived"/> for each one.
    /// </summary>
    public abstract class Receiver : Worker<string>
    {
        /// <summary>
        /// Raised on the receiver's thread for each string read.
        /// </summary>
        public event EventHandler<StringReceivedEventArgs> StringReceived;

        /// <summary>
        /// Gets or sets the number of failed reads in a row.
        /// </summary>
        public int ReadFailCount { get; protected set; }

        /// <summary>
        /// Gets or sets the number of failed reads in a row after which the error is reported.
        /// </summary>
        public int MaxReadFails { get; set; } = 3;

        /// <summary>
        /// Gets or sets the milliseconds to wait after a failed read before the next one.
        /// </summary>
        public int RetryTimeout { get; set; } = 1000;

        /// <summary>
        /// Gets or sets whether line ends and nulls are trimmed from what is read.
        /// </summary>
        public bool TrimControlChars { get; set; } = true;

        protected void OnStringReceived(StringReceivedEventArgs e)
        {
            this.StringReceived?.Invoke(this, e);
        }
    }
}
