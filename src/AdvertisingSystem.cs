/// <summary>
/// The ad networks; a setting chooses one for each kind of advertisement.
/// </summary>
public enum AdvertisingSystem {
	None,
	TestBench,
	AdColony,
	ApplifierImpact,
	ChartBoost,
	OpenClik,
	PlayHaven,
	TapForTap
}
