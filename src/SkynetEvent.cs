using System;

public static class SkynetEvent {
	
	/// <summary>
	/// Raised just before the game shows something, such as an advertisement, that pauses the application.
	/// </summary>
	public static Action OnBeforeManualApplicationPause;
}
