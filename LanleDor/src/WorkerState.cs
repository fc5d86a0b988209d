namespace LanleDor
{
	/// <summary>
	/// Defines information about the current state of a worker
	/// </summary>
	public enum WorkerState
	{
		/// <summary>
		/// Stopped.
		/// </summary>
		Stopped = 0,
		/// <summary>
		/// Paused.
		/// </summary>
		Paused = 1,
		/// <summary>
		/// Not started.
		/// </summary>
		NotStarted = 2,
		/// <summary>
		/// Running.
		/// </summary>
		Running = 3
	}
}
