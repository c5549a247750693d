public enum StatisticStoreType {
	/// <summary>
	/// Counted since the current mission began.
	/// </summary>
	Current,
	/// <summary>
	/// Counted since the install.
	/// </summary>
	Total
}
