/*
 * Passes each log level to the matching UnityEngine.Debug console call.
 */
using UnityEngine;

public class LogHandlerUnityEditor : ILogHandler {
	
	public LogHandlerUnityEditor() {
	}

	public void LogDebug(string message) {
		Debug.Log(message);
	}

	public void LogWarning(string message) {
		Debug.LogWarning(message);
	}

	public void LogError(string message) {
		Debug.LogError(message);
	}
	
}
