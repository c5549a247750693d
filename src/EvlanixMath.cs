using System;
using UnityEngine;

public static class EvlanixMath {
	
	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	/// <summary>
	/// The angle in radians of the line from one point to the other, counter-clockwise from the x axis.
	/// </summary>
	public static float GetAngle(Vector2 from, Vector2 to) {
		return Mathf.Atan2(to.y - from.y, to.x - from.x);
	}
	
	public static int DateTimeToUTCSeconds(DateTime dateTime) {
		return (int)(dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
	}
	
	public static DateTime UTCSecondsToDateTime(int seconds) {
		return UnixEpoch.AddSeconds(seconds);
	}
	
	public static int GetUTCNowSeconds() {
		return DateTimeToUTCSeconds(DateTime.UtcNow);
	}
}
