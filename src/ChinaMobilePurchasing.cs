/*
 * Wraps a Java purchase SDK as static calls through Unity's Android bridge. The static constructor
 * fetches the SDK singleton, the current Unity activity and one shared PurchaseStatus object. Each
 * operation first calls the matching start method on that status object, then passes the activity
 * and the status object to the SDK; the boolean properties poll the status object's completion
 * flags. On other platforms the constructor stops early, and the operations do nothing or return
 * an empty string.
 */
using UnityEngine;

public class ChinaMobilePurchasing {
	
	private static AndroidJavaObject _plugin;
	private static AndroidJavaObject _context;
	private static AndroidJavaObject _purchaseStatus;
	
	/// <summary>
	/// Runs once, on first use of the class; outside Android all three fields stay null.
	/// </summary>
	static ChinaMobilePurchasing() {
		
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		// The using block disposes only the class handle, while the instance it returned is kept
		// in _plugin.
		using(var pluginClass = new AndroidJavaClass("mm.purchasesdk.Purchase")) {
			
			_plugin = pluginClass.CallStatic<AndroidJavaObject>("getInstance");
		}
		
		var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		_context = jc.GetStatic<AndroidJavaObject>("currentActivity");
		_purchaseStatus = new AndroidJavaObject("mm.purchasesdk.PurchaseStatus");
	}
	
	public static void SetAppInfo(string appId, string appKey) {
		
		if(Application.platform == RuntimePlatform.Android)
			_plugin.Call("setAppInfo", appId, appKey);
	}
	
	public static void SetTimeout(int connectTimeout, int dataTimeout) {
		
		if(Application.platform == RuntimePlatform.Android)
			_plugin.Call("setTimeout", connectTimeout, dataTimeout);
	}
	
	public static void Init() {
		
		if(Application.platform == RuntimePlatform.Android)
			_plugin.Call("init", _context, _purchaseStatus);
	}
	
	/// <summary>
	/// These getters have no platform check, so they need the status object that is created only on
	/// Android.
	/// </summary>
	public static bool InitComplete {
		
		get {
			return _purchaseStatus.Call<bool>("isInitComplete");
		}
	}
	
	public static bool PurchaseComplete {
		
		get {
			return _purchaseStatus.Call<bool>("isPurchaseComplete");
		}
	}
	
	public static bool QueryComplete {
		
		get {
			return _purchaseStatus.Call<bool>("isQueryComplete");
		}
	}
	
	public static bool UnsubscribeComplete {
		
		get {
			return _purchaseStatus.Call<bool>("isUnsubscribeComplete");
		}
	}
	
	/// <summary>
	/// The Order overloads differ only in the extra arguments they forward; each returns the SDK's
	/// string result on Android and an empty string elsewhere.
	/// </summary>
	public static string Order(string payCode) {
		
		if(Application.platform == RuntimePlatform.Android) {
			
			// The status object is told that an order is starting before the SDK call that
			// receives it.
			_purchaseStatus.Call("startOrder");
			return _plugin.Call<string>("order", _context, payCode, _purchaseStatus);
		}
		else
			return string.Empty;
	}
	
	public static string Order(string payCode, int count) {
		
		if(Application.platform == RuntimePlatform.Android) {
			
			_purchaseStatus.Call("startOrder");
			return _plugin.Call<string>("order", _context, payCode, count, _purchaseStatus);
		}
		else
			return string.Empty;
	}
	
	public static string Order(string payCode, int count, bool nextCycle) {
		
		if(Application.platform == RuntimePlatform.Android) {
			
			_purchaseStatus.Call("startOrder");
			return _plugin.Call<string>("order", _context, payCode, count, nextCycle, _purchaseStatus);
		}
		else
			return string.Empty;
	}
	
	public static string Order(string payCode, int count, string data, bool nextCycle) {
		
		if(Application.platform == RuntimePlatform.Android) {
			
			_purchaseStatus.Call("startOrder");
			return _plugin.Call<string>("order", _context, payCode, count, data, nextCycle, _purchaseStatus);
		}
		else
			return string.Empty;
	}
	
	/// <summary>
	/// Query returns nothing here; the shared status object passed to the SDK is the one that
	/// QueryComplete polls.
	/// </summary>
	public static void Query(string payCode) {
		
		if(Application.platform == RuntimePlatform.Android) {
			
			_purchaseStatus.Call("startQuery");
			_plugin.Call("query", _context, payCode, _purchaseStatus);
		}
	}
	
	public static void Query(string payCode, string orderId) {
		
		if(Application.platform == RuntimePlatform.Android) {
			
			_purchaseStatus.Call("startQuery");
			_plugin.Call("query", _context, payCode, orderId, _purchaseStatus);
		}
	}
	
	/// <summary>
	/// Follows the same pattern, marking the status object with startUnsubscribe before handing it
	/// to the SDK.
	/// </summary>
	public static void Unsubscribe(string payCode) {
		
		if(Application.platform == RuntimePlatform.Android) {
			
			_purchaseStatus.Call("startUnsubscribe");
			_plugin.Call("unsubscribe", _context, payCode, _purchaseStatus);
		}
	}
}
