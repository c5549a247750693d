using System.Linq;
using System.Reflection;
using Stubs;

/// <summary>Every test starts on a fresh host: no objects, time at zero, empty prefs and settings.</summary>
public abstract class HostTest
{
	protected HostTest()
	{
		Host.Reset();
		Host.Echo = false;
		SettingsManager.DeleteAll();
		SetStatic(typeof(Log), "_currentLogLevel", LogLevel.Debug);
		SetStatic(typeof(Log), "_iLogHandler", new LogHandlerAndroidNative());
	}

	protected static void SetStatic(System.Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	protected static bool Logged(string text) { lock(Host.Output) return Host.Output.Any(line => line.Contains(text)); }
}
