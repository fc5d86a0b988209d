/*
 * Declares the handler delegate and the event data for a finished test sequence. The event data
 * adds no members to EventArgs.
 */
namespace LanleDor.Diagnostics.Testing {
	#region TestSequenceFinished
	public delegate void TestSequenceFinishedEventHandler(object sender, TestSequenceFinishedEventArgs e);
	#endregion

	public class TestSequenceFinishedEventArgs : System.EventArgs {
	}
}
