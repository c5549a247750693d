using System;

public static class EnumUtil {
	
	/// <summary>
	/// Parses a member name, ignoring case; numbers and unknown names fail.
	/// </summary>
	public static bool TryParse<T>(string value, out T result) where T : struct {
		result = default(T);
		if(!IsDefinedCaseInsensitive(typeof(T), value)) {
			return false;
		}
		result = (T)Enum.Parse(typeof(T), value, true);
		return true;
	}
	
	public static bool IsDefinedCaseInsensitive(Type enumType, string value) {
		if(string.IsNullOrEmpty(value)) {
			return false;
		}
		foreach(string name in Enum.GetNames(enumType)) {
			if(string.Equals(name, value, StringComparison.OrdinalIgnoreCase)) {
				return true;
			}
		}
		return false;
	}
}
