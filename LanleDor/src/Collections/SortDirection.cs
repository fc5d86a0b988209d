namespace LanleDor.Collections {
	/// <summary>
	/// Defines sorting directions.
	/// </summary>
	public enum SortDirection {
		/// <summary>
		/// From lowest to highest.
		/// </summary>
		Ascending,
		/// <summary>
		/// From highest to lowest.
		/// </summary>
		Descending
	}
}
