using UnityEngine;

public static class SkynetConfigurationAndroid {
	
	#region Logging
	
	/// <summary>
	/// The Unity console in the editor, the device's log otherwise.
	/// </summary>
	public static ILogHandler GetLogHandler() {
		if(Application.isEditor) {
			return new LogHandlerUnityEditor();
		}
		return new LogHandlerAndroidNative();
	}
	
	#endregion
}
