using System;

public static class LoggableClassTypes {
	
	/// <summary>
	/// Every class may log unless SkynetConfiguration mutes its type.
	/// </summary>
	public static bool CanLogForClass(Type classType) {
		return Array.IndexOf(SkynetConfiguration.LOG_MUTED_CLASS_TYPES, classType) < 0;
	}
}
