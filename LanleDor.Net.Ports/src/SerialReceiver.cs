/*
 * Reads carriage-return-terminated lines from a serial port at 9600 baud, 8N1, and raises the
 * string-received event for each non-empty line. Each OnRun call opens the port if needed and
 * reads one line. A failed read closes the port, then sleeps for the retry timeout or, at the
 * failure limit, stops or clears the count according to the error-reporting response.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.IO.Ports;
using LanleDor.Diagnostics;

namespace LanleDor.Net.Ports
{
	public sealed class SerialReceiver : Receiver
	{
		private static readonly TraceSource Trace = new TraceSource("DataReception");

		private readonly SerialPort serialPort;

		/// <summary>
		/// Initializes a new, not yet running instance of the <see cref="SerialReceiver">SerialReceiver class</see>.
		/// </summary>
		public SerialReceiver(string portName)
		{
			this.serialPort = new SerialPort(
				// port name
				portName,
				// baud rate
				9600,
				//parity
				System.IO.Ports.Parity.None,
				//data bits
				8,
				//stop bits
				System.IO.Ports.StopBits.One)
			{
				NewLine = "\r"
			};
			Trace.TraceInformation("Initialized ComReceiver.");
		}

		/// <summary>
		/// Closes the serial port and stops processing.
		/// </summary>
		public override void Stop()
		{
			base.Stop();
			this.serialPort.Close();
		}

		protected override void OnRun()
		{
			string readText = null;

			try
			{
				if (this.serialPort.IsOpen == false)
				{
					this.serialPort.Open();
				}
				Trace.TraceInformation("Reading port...");
				// Blocks until the carriage return set as NewLine arrives, and returns the text
				// without it; the optional trim below removes any leftover line feeds or nulls.
				readText = this.serialPort.ReadLine();
				this.ReadFailCount = 0;
				if (this.TrimControlChars)
				{
					readText = readText.Trim(new char[] { '\n', '\r', '\0' });
				}
			}
			catch (Exception ex)
			{
				this.serialPort.Close();
				// With MaxReadFails of 3, failures one and two only sleep, and the third logs the
				// error and asks ErrorReporting how to respond.
				if (++this.ReadFailCount >= this.MaxReadFails)
				{
					Trace.TraceEvent(TraceEventType.Error, 1, ex.Message);
					switch (ErrorReporting.GetResponse(ex))
					{
						case ErrorResponse.Stop:
							this.Stop();
							break;
						case ErrorResponse.Continue:
						case ErrorResponse.Default:
							this.ReadFailCount = 0;
							break;
						default:
							break;
					}
				}
				else
				{
					Thread.Sleep(this.RetryTimeout);
				}
			}

			// After a failed read, readText is still null, so no event is raised.
			if (String.IsNullOrEmpty(readText) == false)
			{
				Trace.TraceInformation("Read success. Raising StringReceived event.");
				this.OnStringReceived(new StringReceivedEventArgs(readText));
			}
		}
	}
}
