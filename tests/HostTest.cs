using Stubs;

/// <summary>Every test starts on a fresh host: no objects, time at zero, empty prefs.</summary>
public abstract class HostTest
{
	protected HostTest()
	{
		Host.Reset();
		Host.Echo = false;
	}
}
