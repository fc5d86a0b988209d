using System;
using System.Reflection;

namespace LanleDor.Diagnostics {
	/// <summary>
	/// Defines an object that builds trace messages.
	/// </summary>
	public interface ITraceMessageBuilder {
		/// <summary>
		/// Sets the method that called the trace method.
		/// </summary>
		void SetMethodBase(MethodBase methodBase);
		/// <summary>
		/// Sets the message.
		/// </summary>
		void SetMessage(string message);
		/// <summary>
		/// Sets the exception.
		/// </summary>
		void SetException(Exception exception);
		/// <summary>
		/// Gets the built message.
		/// </summary>
		string GetMessage();
	}
}
