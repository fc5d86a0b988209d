/*
 * Writes data-layer diagnostics to the "DataAccessLayer" trace source. Exceptions are logged at
 * Error level with their full ToString text, and the source is closed after every event.
 */
using System;
using System.Diagnostics;

namespace LanleDor.BeltaBex.DAL.Diagnostics
{
    internal static class LocalTrace
    {
        private static readonly TraceSource Trace = new TraceSource("DataAccessLayer");

        public static void Write(Exception ex)
        {
            LocalTrace.Write(TraceEventType.Error, ex.ToString());
        }

        public static void Write(TraceEventType traceEventType, string message)
        {
            Trace.TraceEvent(traceEventType, 0, message);
            Trace.Close();
        }
    }
}
