/*
 * Sends line-based text commands to a device over a serial port at 115200 baud, 8 data bits, no
 * parity, one stop bit, no handshake, ASCII with Environment.NewLine terminators. Callers must
 * call Connect before Play, Stop or Reset, which throw InvalidOperationException when the port is
 * closed. Dispose closes and releases the port.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Text;

namespace LanleDor.BeltaBex.Core.Media
{
    public sealed class DapController : IDisposable
    {
        private readonly SerialPort port;

        public DapController(string portName)
        {
            this.port = new SerialPort();
            this.port.BaudRate = 115200;
            this.port.DataBits = 8;
            this.port.Encoding = Encoding.ASCII;
            this.port.Handshake = Handshake.None;
            this.port.NewLine = Environment.NewLine;
            this.port.Parity = Parity.None;
            this.port.PortName = portName;
            this.port.StopBits = StopBits.One;
            // A write blocked for more than 100 ms raises TimeoutException to the caller.
            this.port.WriteTimeout = 100;
        }

        public string PortName
        {
            get { return this.port.PortName; }
            set { this.port.PortName = value; }
        }

        public bool IsConnected
        {
            get { return this.port.IsOpen; }
        }
        public void Connect()
        {
            this.port.Open();
        }

        public void Disconnect()
        {
            this.port.Close();
        }

        public void Play(int trackNum)
        {
            if (!this.IsConnected)
                throw new InvalidOperationException("The DapController is not connected.");

            // Any playing track is stopped before the new one starts; e.g. track 2 sends "STP" and
            // then "PLY2".
            this.Stop();
            this.port.WriteLine("PLY" + trackNum.ToString(CultureInfo.InvariantCulture));
        }
        
        public void Stop()
        {
            if (!this.IsConnected)
                throw new InvalidOperationException("The DapController is not connected.");

            this.port.WriteLine("STP");
        }

        public void Reset()
        {
            if (!this.IsConnected)
                throw new InvalidOperationException("The DapController is not connected.");

            // Reset also sends a stop first, then "RST".
            this.Stop();
            this.port.WriteLine("RST");
        }

        public void Dispose()
        {
            this.Disconnect();
            this.port.Dispose();
        }
    }
}
