using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
				if (this.TrimControlChars)
					readText = readText.Trim(new char[] { '\n', '\r', '\0' });
			}
			catch (Exception ex)
			{
				// Stop closes the socket under a waiting Receive; any other failure is reported
				// and the next run receives again.
				if (this.State != WorkerState.Stopped)
					ErrorReporting.Report(ex);
			}

			if (String.IsNullOrEmpty(readText) == false)
				this.OnStringReceived(new StringReceivedEventArgs(readText));
		}
	}
}
