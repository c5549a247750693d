using System.Linq;
using System.Reflection;
using System.Threading;
using Stubs;
using Xunit;

/// <summary>Every test starts on a fresh host: no objects, time at zero, empty prefs and settings.</summary>
public abstract class HostTest : System.IDisposable
{
	protected HostTest()
	{
		Host.Reset();
		Host.Echo = System.Environment.GetEnvironmentVariable("ECHO") != null;
		Host.HttpProxy = Host.HttpProxy ?? "http://127.0.0.1:9";
		SetStatic(typeof(Log), "_currentLogLevel", LogLevel.Debug);
		SetStatic(typeof(Log), "_iLogHandler", new LogHandlerAndroidNative());
		SetStatic(typeof(SettingsManager), "_remoteSettings", null);
		SetStatic(typeof(SettingsManager), "_remoteSettingsJson", null);
		SettingsUpdateManager.OnSettingsUpdated = SettingsUpdateManager.OnSettingsNotUpdated = null;
		PurchaseManager.OnTryPurchase = null;
		PerformanceManager.OnFrameRateUpdated = null;
	}

	/// <summary>A test fails when the game threw, as Unity would have logged it.</summary>
	public virtual void Dispose()
	{
		Assert.Empty(Host.Exceptions);
	}

	protected static void SetStatic(System.Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	/// <summary>The managers, with the item data loaded.</summary>
	protected static PurchaseManager Managers()
	{
		typeof(ItemTypeDataStore).GetProperty("IsLoaded").SetValue(null, false);
		Scenes.AddManagers();
		Host.Frame();
		Assert.True(SpinWait.SpinUntil(() => ItemTypeDataStore.IsLoaded, 5000));
		return SingletonMonoBehaviour<PurchaseManager>.instance;
	}

	protected static bool Logged(string text) { lock(Host.Output) return Host.Output.Any(line => line.Contains(text)); }
}
