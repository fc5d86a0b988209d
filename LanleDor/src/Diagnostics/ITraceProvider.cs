/*
 * Declares a sink that records a message tagged with a TraceEventType.
 */
using System.Diagnostics;

namespace LanleDor.Diagnostics {
	public interface ITraceProvider {
		void Trace(TraceEventType eventType, string message);
	}
}
