namespace ZensaLor {
	
	/// <summary>
	/// Counts down a duration in seconds on the engine's clock.
	/// </summary>
	public class Timer {
		
		private float _endTime;
		
		public static Timer StartNew(float duration) {
			return new Timer { _endTime = Stopwatch.GetTime(TimeType.RealTime) + duration };
		}
		
		public bool IsFinished(TimeType timeType) {
			return Stopwatch.GetTime(timeType) >= _endTime;
		}
	}
}
