using System;

namespace LanleDor.Diagnostics
{
    /// <summary>
    /// Defines an object that determines the appropriate response to an <see cref="Exception"/>.
    /// </summary>
    /// <seealso cref="ErrorComponent"/>
    /// <seealso cref="ErrorResponse"/>
    /// <seealso cref="ErrorSeverity"/>
    public interface IErrorResponder
    {
        /// <summary>
        /// Gets the response to the specified <see cref="Exception"/>.
        /// </summary>
        /// <param name="ex">The exception being responded to.</param>
        /// <param name="allowContinue">true to allow the <see cref="ErrorResponse.Continue"/> option; otherwise false.</param>
        /// <param name="component">The component that generated the exception.</param>
        /// <param name="severity">The severity of the exception.</param>
        /// <returns>The response suggested by the <see cref="IErrorResponder"/>.</returns>
        ErrorResponse GetResponse(Exception ex, bool allowContinue, string component, string severity);
    }
}
