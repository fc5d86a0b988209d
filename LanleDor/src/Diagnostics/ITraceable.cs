/*
 * Lets an object expose an ITraceProvider to its callers.
 */
namespace LanleDor.Diagnostics
{
    public interface ITraceable
    {
        ITraceProvider TraceProvider { get; }
    }
}
