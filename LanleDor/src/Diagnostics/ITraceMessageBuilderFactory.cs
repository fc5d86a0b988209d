namespace LanleDor.Diagnostics
{
    /// <summary>
    /// Defines an object that creates <see cref="ITraceMessageBuilder"/> objects.
    /// </summary>
    public interface ITraceMessageBuilderFactory
    {
        /// <summary>
        /// Creates an <see cref="ITraceMessageBuilder"/>.
        /// </summary>
        /// <returns>The created <see cref="ITraceMessageBuilder"/>.</returns>
        ITraceMessageBuilder Create();
    }
}
