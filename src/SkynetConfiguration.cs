using System;

public static class SkynetConfiguration {
	
	#region Logging
	
	public static LogLevel LOG_LEVEL_DEVELOPMENT = LogLevel.Debug;
	public static LogLevel LOG_LEVEL_PRODUCTION = LogLevel.Warning;
	/// <summary>
	/// Prefixes each line with the frame count and the real time.
	/// </summary>
	public static bool LOG_TIME = false;
	/// <summary>
	/// Classes whose debug and warning lines are dropped.
	/// </summary>
	public static Type[] LOG_MUTED_CLASS_TYPES = new Type[0];
	
	#endregion
	
	#region Advertising
	
	/// <summary>
	/// The advertising points cached once the settings are known, and again after each is shown.
	/// </summary>
	public static AdvertisingPoint[] ADVERTISINGMANAGER_ADVERTISING_POINTS_TO_CACHE = new AdvertisingPoint[] {
		AdvertisingPoint.main_menu,
		AdvertisingPoint.game_relaunch,
		AdvertisingPoint.more_games
	};
	
	#endregion
	
	#region Purchasing
	
	/// <summary>
	/// The store products the game sells, by SKU.
	/// </summary>
	public static string[] STORE_PRODUCT_SKUS = new string[] {
		"zombitsucoindoubler", "zombitsucoins1000", "zombitsucoins5500", "zombitsucoins12000", "zombitsucoins50000",
		"zombitsugems50", "zombitsugems150", "zombitsugems300", "zombitsugems600", "zombitsugems1500"
	};
	
	#endregion
}
