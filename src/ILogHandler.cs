/// <summary>
/// Receives log messages at three levels: debug, warning and error.
/// </summary>
public interface ILogHandler {
	void LogDebug(string message);
	void LogWarning(string message);
	void LogError(string message);
}
