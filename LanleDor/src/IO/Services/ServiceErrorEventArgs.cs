/*
 * Declares the handler delegate and memberless event data for service errors.
 */
namespace LanleDor.IO.Services {
	public delegate void ServiceErrorEventHandler(object sender, ServiceErrorEventArgs e);

	public class ServiceErrorEventArgs : System.EventArgs {
	}
}
