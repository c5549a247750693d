/*
 * Forwards log lines through JNI to the static i, w and e methods of android.util.Log, all under
 * the tag "Unity". Debug output therefore appears at Android's info level. Each call is skipped
 * unless the app runs on Android.
 */
using UnityEngine;

public class LogHandlerAndroidNative : ILogHandler {
	
	static string TAG = "Unity";
	
	public LogHandlerAndroidNative() {
		_androidLog = new AndroidJavaClass("android.util.Log");
	}
	
	private AndroidJavaClass _androidLog;
	
	public void LogDebug(string message) {
		if(Application.platform == RuntimePlatform.Android) {
			_androidLog.CallStatic<int>("i", TAG, message);
		}
	}

	public void LogWarning(string message) {
		if(Application.platform == RuntimePlatform.Android) {
			_androidLog.CallStatic<int>("w", TAG, message);
		}
	}

	public void LogError(string message) {
		if(Application.platform == RuntimePlatform.Android) {
			_androidLog.CallStatic<int>("e", TAG, message);
		}
	}
	
}
