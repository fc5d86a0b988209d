namespace LanleDor
{
	/// <summary>
	/// Defines considerations for processing on a worker.
	/// </summary>
	public enum WorkerOption
	{
		/// <summary>
		/// Start worker.
		/// </summary>
		Start = 0,
		/// <summary>
		/// Stop worker entirely.
		/// </summary>
		Stop = 1,
		/// <summary>
		/// Pause worker.
		/// </summary>
		Idle = 2,
		/// <summary>
		/// Resume worker from idle.
		/// </summary>
		Resume = 3
	}
}
