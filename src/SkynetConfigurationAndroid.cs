using System.Collections.Generic;
using UnityEngine;

public static class SkynetConfigurationAndroid {
	
	#region Logging
	
	/// <summary>
	/// The Unity console in the editor, the device's log otherwise.
	/// </summary>
	public static ILogHandler GetLogHandler() {
		if(Application.isEditor) {
			return new LogHandlerUnityEditor();
		}
		return new LogHandlerAndroidNative();
	}
	
	#endregion
	
	#region Advertising
	
	public static string[] ADCOLONY_ZONE_IDS = new string[] { "YOUR_ADCOLONY_ZONE_ID" };
	
	/// <summary>
	/// Every advertising handler of the Android build; each decides whether it loads.
	/// </summary>
	public static List<IAdvertisingHandler> GetAdvertisingHandlers() {
		return new List<IAdvertisingHandler> {
			new AdvertisingHandlerTestBench(),
			new AdvertisingHandlerAdColony(),
			new AdvertisingHandlerApplifier(),
			new AdvertisingHandlerChartBoost(),
			new AdvertisingHandlerOpenClik(),
			new AdvertisingHandlerPlayHaven(),
			new AdvertisingHandlerTapForTap()
		};
	}
	
	#endregion
	
	#region Purchasing
	
	/// <summary>
	/// Every store channel of the Android build; PurchaseManager sets up the one a setting names.
	/// The two simulated stores are the editor's only.
	/// </summary>
	public static IProductStoreHandler[] GetProductStoreHandlers() {
		var handlers = new List<IProductStoreHandler> {
			new ChinaEGamePayStoreHandle(),
			new ChinaMobileSMSStoreHandler(),
			new ChinaMobileGameStoreHandler(),
			new ChinaJSPayStoreHandler()
		};
		if(Application.isEditor) {
			handlers.Add(new ProductStoreHandlerLocal());
			handlers.Add(new ProductStoreHandlerTestBench());
		}
		return handlers.ToArray();
	}
	
	#endregion
}
