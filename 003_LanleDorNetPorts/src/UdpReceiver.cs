using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LanleDor.Diagnostics;

namespace LanleDor.Net.Ports
{
	/// <summary>
	/// Receives sensor strings as UDP datagrams, one string a datagram.
	/// </summary>
	public sealed class UdpReceiver : Receiver
	{
		private static readonly TraceSource Trace = new TraceSource("DataReception");

		private readonly UdpClient client;

		public UdpReceiver(string address, int port)
		{
			this.client = new UdpClient(new IPEndPoint(IPAddress.Parse(address), port));
			Trace.TraceInformation("Initialized UdpReceiver.");
		}

		/// <summary>
		/// Closes the socket and stops processing.
		/// </summary>
		public override void Stop()
		{
			base.Stop();
			this.client.Close();
		}

		protected override void OnRun()
		{
			string readText = null;

			try
			{
				IPEndPoint sender = null;
				readText = Encoding.ASCII.GetString(this.client.Receive(ref sender));
				this.ReadFailCount = 0;
				if (this.TrimControlChars)
					readText = readText.Trim(new char[] { '\n', '\r', '\0' });
			}
			catch (Exception ex)
			{
				if (this.State == WorkerState.Stopped)
					return;
				if (++this.ReadFailCount >= this.MaxReadFails)
				{
					Trace.TraceEvent(TraceEventType.Error, 1, ex.Message);
					if (ErrorReporting.GetResponse(ex) == ErrorResponse.Stop)
						this.Stop();
					else
						this.ReadFailCount = 0;
				}
				else
				{
					Thread.Sleep(this.RetryTimeout);
				}
			}

			if (String.IsNullOrEmpty(readText) == false)
				this.OnStringReceived(new StringReceivedEventArgs(readText));
		}
	}
}
