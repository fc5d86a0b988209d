/*
 * Carries one received string, as the receiver passes it, to the StringReceived handlers.
 */
using System;

namespace LanleDor.Net.Ports
{
    public class StringReceivedEventArgs : EventArgs
    {
        public StringReceivedEventArgs(string receivedString)
        {
            this.ReceivedString = receivedString;
        }

        public string ReceivedString { get; private set; }
    }
}
