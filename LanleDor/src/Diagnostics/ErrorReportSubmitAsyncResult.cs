using System;
using System.Threading;

namespace LanleDor.Diagnostics
{
    /// <summary>
    /// The completed result of an error report submission; <see cref="Exception"/> is null when it succeeded.
    /// </summary>
    public class ErrorReportSubmitAsyncResult : IAsyncResult
    {
        public ErrorReportSubmitAsyncResult(object asyncState, Exception exception)
        {
            this.AsyncState = asyncState;
            this.Exception = exception;
        }

        public Exception Exception { get; private set; }
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
        public bool CompletedSynchronously { get { return false; } }
        public bool IsCompleted { get { return true; } }
    }
}
