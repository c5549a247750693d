/// <summary>
/// Ordered from most to least verbose; Disabled turns logging off.
/// </summary>
public enum LogLevel {
	Debug,
	Warning,
	Error,
	Disabled
}
