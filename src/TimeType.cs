namespace ZensaLor {
	
	public enum TimeType {
		/// <summary>
		/// The engine's real time since start-up, unaffected by the time scale.
		/// </summary>
		RealTime
	}
}
