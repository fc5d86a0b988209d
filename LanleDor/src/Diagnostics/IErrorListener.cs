using System;

namespace LanleDor.Diagnostics
{
    /// <summary>
    /// Defines an object that listens for reported errors.
    /// </summary>
    public interface IErrorListener
    {
        /// <summary>
        /// Reports an <see cref="Exception"/>.
        /// </summary>
        /// <param name="ex">The <see cref="Exception"/> being reported.</param>
        void Report(Exception ex);
    }
}
