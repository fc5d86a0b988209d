using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace LanleDor.Diagnostics
{
    /// <summary>
    /// The program-wide point where exceptions are reported: each one is traced and handed to the
    /// listeners, and the responders are asked in turn what to do about it.
    /// </summary>
    public static class ErrorReporting
    {
        private static readonly TraceSource Trace = new TraceSource("ErrorReporting");

        public static List<IErrorListener> Listeners { get; } = new List<IErrorListener>();

        public static List<IErrorResponder> Responders { get; } = new List<IErrorResponder>();

        public static IErrorReportSubmissionProvider ErrorReportSubmissionProvider { get; set; }

        /// <summary>
        /// Reports an exception to the trace and to every listener.
        /// </summary>
        public static void Report(Exception ex)
        {
            Trace.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            lock (Listeners)
            {
                Listeners.ForEach(l => l.Report(ex));
            }
        }

        /// <summary>
        /// Reports the exception and asks for a response, allowing the process to continue.
        /// </summary>
        public static ErrorResponse GetResponse(Exception ex)
        {
            return GetResponse(ex, true, false, ErrorComponent.Other, ErrorSeverity.Normal);
        }

        /// <summary>
        /// Reports the exception; unless silent, the responders are asked in turn until one gives
        /// a response other than <see cref="ErrorResponse.Default"/>. Without one, the process
        /// continues when that is allowed and stops otherwise.
        /// </summary>
        public static ErrorResponse GetResponse(Exception ex, bool allowContinue, bool silent, string component, string severity)
        {
            Report(ex);
            if (!silent)
            {
                lock (Responders)
                {
                    foreach (var responder in Responders)
                    {
                        var response = responder.GetResponse(ex, allowContinue, component, severity);
                        if (response != ErrorResponse.Default)
                            return response;
                    }
                }
            }
            return allowContinue ? ErrorResponse.Continue : ErrorResponse.Stop;
        }
    }
}
