/*
 * Tests a serial receiver in two ways: against a pseudo-terminal pair started through an external
 * socat process, and against a port path that cannot be opened. The pair class starts socat with
 * two raw, linked pty ends in a new temporary folder and polls until both links exist. Disposing
 * the pair kills socat and waits for it to exit. The line test subscribes to StringReceived,
 * writes bytes into the other end and collects the events in a blocking collection. The failure
 * test adds a responder to the shared ErrorReporting list and removes it in finally.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using LanleDor.Diagnostics;
using LanleDor.Net.Ports;
using Xunit;

namespace LanleDor.Tests
{
    /// <summary>
    /// A pseudo-terminal pair from socat stands in for the serial line: the receiver opens one end,
    /// the test writes into or reads from the other.
    /// </summary>
    public sealed class PseudoTerminalPair : IDisposable
    {
        private readonly Process socat;

        public PseudoTerminalPair()
        {
            string folder = Directory.CreateTempSubdirectory("pty").FullName;
            this.PortName = Path.Combine(folder, "port");
            this.OtherEnd = Path.Combine(folder, "device");
            this.socat = Process.Start("socat", $"pty,raw,echo=0,link={this.PortName} pty,raw,echo=0,link={this.OtherEnd}");
            // Polls at most 100 times with 50 ms pauses, so the constructor waits up to about five
            // seconds for socat to create both links.
            for (int i = 0; i < 100 && !(File.Exists(this.PortName) && File.Exists(this.OtherEnd)); i++)
                Thread.Sleep(50);
        }

        public string PortName { get; }
        public string OtherEnd { get; }

        public void Dispose()
        {
            this.socat.Kill();
            this.socat.WaitForExit();
        }
    }

    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, which keeps the shared ErrorReporting
    /// responder list from being changed by other classes mid-test.
    /// </summary>
    [Collection("ErrorReporting")]
    public class SerialReceiverTests
    {
        [Fact]
        public void LinesWrittenToThePortAreRaisedOneByOne()
        {
            using var pair = new PseudoTerminalPair();
            var receiver = new SerialReceiver(pair.PortName);
            var received = new BlockingCollection<string>();
            receiver.StringReceived += (s, e) => received.Add(e.ReceivedString);
            receiver.Start();
            // Gives the receiver's worker time to open the port before any bytes are written to
            // the other end.
            Thread.Sleep(300);

            // Writes two records: the first ends in CR LF followed by a NUL, the second ends in a
            // lone CR. The assertions expect exactly one event per record, with the terminators
            // and the NUL stripped.
            File.AppendAllText(pair.OtherEnd, SensorStringTests.NewString + "\r\n\0" + SensorStringTests.OldString + "\r");

            // The 5000 ms timeout makes a missing line fail the assertion instead of blocking the
            // test forever.
            Assert.True(received.TryTake(out string first, 5000));
            Assert.True(received.TryTake(out string second, 5000));
            Assert.Equal(SensorStringTests.NewString, first);
            Assert.Equal(SensorStringTests.OldString, second);
            receiver.Stop();
        }

        private sealed class StoppingResponder : IErrorResponder
        {
            public int Calls;

            public ErrorResponse GetResponse(Exception ex, bool allowContinue, string component, string severity)
            {
                // Counted with Interlocked because the test thread reads the count while the
                // receiver is still running.
                Interlocked.Increment(ref this.Calls);
                return ErrorResponse.Stop;
            }
        }

        [Fact]
        public void AFailingPortIsRetriedUntilMaxReadFailsThenTheResponderStopsIt()
        {
            var responder = new StoppingResponder();
            ErrorReporting.Responders.Add(responder);
            try
            {
                // With MaxReadFails of 3 and RetryTimeout of 100, the test expects three failed
                // opens separated by two 100 ms waits, which gives at least 200 ms elapsed, and
                // one call to the responder.
                var receiver = new SerialReceiver("/nonexistent/tty") { MaxReadFails = 3, RetryTimeout = 100 };
                var watch = Stopwatch.StartNew();
                receiver.Start();
                for (int i = 0; i < 100 && receiver.State != WorkerState.Stopped; i++)
                    Thread.Sleep(50);

                Assert.Equal(WorkerState.Stopped, receiver.State);
                Assert.Equal(1, responder.Calls);
                Assert.Equal(3, receiver.ReadFailCount);
                Assert.True(watch.ElapsedMilliseconds >= 200);
            }
            finally
            {
                ErrorReporting.Responders.Remove(responder);
            }
        }
    }
}
