/*
 * Each event goes to the debug log under its name. Its details, when given, are formatted through
 * ToStringEx, and no details print as an empty string. The ISkynetManager members always allow
 * this manager to be created and do nothing before creation.
 */
using System.Collections.Generic;
using UnityEngine;
using ZensaLor;

/// <summary>
/// Records the game's analytics events in the log.
/// </summary>
public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>, ISkynetManager {
	
	#region ISkynetManager
	bool ISkynetManager.CanBeInstantiated {
		get { return true; }
	}
	
	void ISkynetManager.SetupPreInstantiation() { }
	#endregion
	
	public static void LogEvent(string eventName, Dictionary<string, object> details = null) {
		Log.Debug(instance, "Event {0} {1}", eventName, details == null ? string.Empty : details.ToStringEx(false));
	}
}
