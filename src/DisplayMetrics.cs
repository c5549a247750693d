using UnityEngine;

public static class DisplayMetrics {
	
	public enum DisplayMetricsType {
		/// <summary>
		/// The physical screen as the device reports it.
		/// </summary>
		Hard
	}
	
	public static float GetScreenDPI(DisplayMetricsType displayMetricsType) {
		return Screen.dpi;
	}
	
	public static float GetDiagonalScreenSizeInInches(DisplayMetricsType displayMetricsType) {
		float dpi = GetScreenDPI(displayMetricsType);
		return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi;
	}
}
