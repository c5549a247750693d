/*
 * A static logger gates each message by a level threshold that is chosen once at startup. Debug
 * and Warning messages also need the caller's runtime type to pass LoggableClassTypes, while
 * errors skip that filter. Each line is prefixed with the caller's type name. Lines from a
 * background thread are marked "BG - ", and other lines carry the frame count and real time when
 * LOG_TIME is set. Output goes to a handler obtained from SkynetConfigurationAndroid.
 */
using System;
using ZensaLor;
using UnityEngine;

public static class Log {
	
	
	/// <summary>
	/// Set once in the static constructor and used by every log call afterwards.
	/// </summary>
	private static ILogHandler _iLogHandler;
	private static LogLevel    _currentLogLevel;
	
	#region Initialization
	
	static Log() {
		/* Make sure we always initialize the CoroutineManager so we can log from other threads */
		CoroutineManager.Initialize();
		
		// Debug builds and the editor use the development level, and all other builds use the
		// production level.
		_currentLogLevel = (UnityEngine.Debug.isDebugBuild || Application.isEditor) ? SkynetConfiguration.LOG_LEVEL_DEVELOPMENT : SkynetConfiguration.LOG_LEVEL_PRODUCTION;
		_iLogHandler = SkynetConfigurationAndroid.GetLogHandler();
		
		// The handler object stands in as the caller here, so this line is tagged with the
		// handler's type name and goes through the class filter.
		Debug(_iLogHandler, "Loaded log handler of type {0} and logging at level {1}", _iLogHandler.GetType().Name, _currentLogLevel);
	}
	
	#endregion
	
	#region Log Level
	
	/* Convenience function for checking if logging is enabled for a class */
	public static bool IsLoggingEnabledForClass(object obj) {
		Type classType;
		return IsLoggingEnabledForClass(obj, out classType);
	}
	
	/* Convenience function for checking if logging is enabled for a class and getting the type of the class as an out param */
	private static bool IsLoggingEnabledForClass(object obj, out Type classType) {
		// The filter uses the runtime type of the caller, so subclasses are checked on their own
		// and not under their base class.
		classType = obj.GetType();
		return LoggableClassTypes.CanLogForClass(classType);
	}
	
	/// <summary>
	/// Disabled blocks everything. Otherwise a message passes when its level is at or after the
	/// current level in LogLevel's declared order.
	/// </summary>
	private static bool CanLogForLevel(LogLevel requestedLogLevel) {
		if(_currentLogLevel == LogLevel.Disabled) {
			return false;
		}
		return _currentLogLevel <= requestedLogLevel;
	}
	
	#endregion
	
	#region Debug
	
	/* NOTE: imlementation is duplicated in several methods to avoid extra method calls */
	
	public static void Debug(object callingClass, object message) {
		Type classType;
		// The cheap level check runs first, so the class lookup is skipped when Debug is off.
		if(CanLogForLevel(LogLevel.Debug) && IsLoggingEnabledForClass(callingClass, out classType)) {
			if(CoroutineManager.IsInBackgroundThread) {
				_iLogHandler.LogDebug(string.Format("BG - {0}: {1}", classType.Name, message)); 
			} else if (SkynetConfiguration.LOG_TIME) {
				_iLogHandler.LogDebug(string.Format("{0} - {1} {2}: {3}", Time.frameCount, Time.realtimeSinceStartup, classType.Name, message)); 
			} else {
				_iLogHandler.LogDebug(string.Format("{0}: {1}", classType.Name, message)); 
			}
		}
	}

	public static void Debug(object callingClass, string message, params object[] args) {
		Type classType;
		if(CanLogForLevel(LogLevel.Debug) && IsLoggingEnabledForClass(callingClass, out classType)) {
			if(CoroutineManager.IsInBackgroundThread) {
				// The caller's arguments are formatted into the message first and then wrapped
				// with the prefix. Braces in the message that are not valid placeholders make
				// string.Format throw.
				_iLogHandler.LogDebug(string.Format("BG - {0}: {1}", classType.Name, string.Format(message, args))); 
			} else if (SkynetConfiguration.LOG_TIME) {
				_iLogHandler.LogDebug(string.Format("{0} - {1} {2}: {3}", Time.frameCount, Time.realtimeSinceStartup, classType.Name, string.Format(message, args))); 
			} else {
				_iLogHandler.LogDebug(string.Format("{0}: {1}", classType.Name, string.Format(message, args))); 
			}
		}
	}
	
	#endregion
	
	#region Warning
	
	public static void Warning(object callingClass, object message) {
		Type classType;
		if(CanLogForLevel(LogLevel.Warning) && IsLoggingEnabledForClass(callingClass, out classType)) {
			if(CoroutineManager.IsInBackgroundThread) {
				_iLogHandler.LogWarning(string.Format("BG - {0}: {1}", classType.Name, message)); 
			} else if (SkynetConfiguration.LOG_TIME) {
				_iLogHandler.LogWarning(string.Format("{0} - {1} {2}: {3}", Time.frameCount, Time.realtimeSinceStartup, classType.Name, message)); 
			} else {
				_iLogHandler.LogWarning(string.Format("{0}: {1}", classType.Name, message)); 
			}
		}
	}
	
	public static void Warning(object callingClass, string message, params object[] args) {
		Type classType;
		if(CanLogForLevel(LogLevel.Warning) && IsLoggingEnabledForClass(callingClass, out classType)) {
			if(CoroutineManager.IsInBackgroundThread) {
				_iLogHandler.LogWarning(string.Format("BG - {0}: {1}", classType.Name, string.Format(message, args))); 
			} else if (SkynetConfiguration.LOG_TIME) {
				_iLogHandler.LogWarning(string.Format("{0} - {1} {2}: {3}", Time.frameCount, Time.realtimeSinceStartup, classType.Name, string.Format(message, args))); 
			} else {
				_iLogHandler.LogWarning(string.Format("{0}: {1}", classType.Name, string.Format(message, args))); 
			}
		}
	}
	
	#endregion
	
	#region Error
	
	public static void Error(object callingClass, object message) {
		// No class filter is applied, so errors from any caller are emitted whenever the Error
		// level passes.
		if(CanLogForLevel(LogLevel.Error)) {
			Type classType = callingClass.GetType();
			if(CoroutineManager.IsInBackgroundThread) {
				_iLogHandler.LogError(string.Format("BG - {0}: {1}", classType.Name, message)); 
			} else if (SkynetConfiguration.LOG_TIME) {
				_iLogHandler.LogError(string.Format("{0} - {1} {2}: {3}", Time.frameCount, Time.realtimeSinceStartup, classType.Name, message)); 
			} else {
				_iLogHandler.LogError(string.Format("{0}: {1}", classType.Name, message)); 
			}
		}
	}
	
	public static void Error(object callingClass, string message, params object[] args) {
		if(CanLogForLevel(LogLevel.Error)) {
			Type classType = callingClass.GetType();
			if(CoroutineManager.IsInBackgroundThread) {
				_iLogHandler.LogError(string.Format("BG - {0}: {1}", classType.Name, string.Format(message, args))); 
			} else if (SkynetConfiguration.LOG_TIME) {
				_iLogHandler.LogError(string.Format("{0} - {1} {2}: {3}", Time.frameCount, Time.realtimeSinceStartup, classType.Name, string.Format(message, args))); 
			} else {
				_iLogHandler.LogError(string.Format("{0}: {1}", classType.Name, string.Format(message, args))); 
			}
		}
	}

	#endregion

}
