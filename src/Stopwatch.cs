using UnityEngine;

namespace ZensaLor {
	
	/// <summary>
	/// Measures elapsed seconds on the engine's clock.
	/// </summary>
	public class Stopwatch {
		
		private float _startTime;
		private float? _stopTime;
		
		public static Stopwatch StartNew() {
			return new Stopwatch { _startTime = GetTime(TimeType.RealTime) };
		}
		
		public void Stop() {
			_stopTime = GetTime(TimeType.RealTime);
		}
		
		/// <summary>
		/// Seconds from start to stop, or to now while running.
		/// </summary>
		public float GetElapsedTime(TimeType timeType) {
			return (_stopTime ?? GetTime(timeType)) - _startTime;
		}
		
		internal static float GetTime(TimeType timeType) {
			return Time.realtimeSinceStartup;
		}
	}
}
