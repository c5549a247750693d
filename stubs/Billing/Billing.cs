// Stand-ins for the Chinese billing SDKs: the Java classes behind AndroidJavaClass
// (cn.legame.MMSmsIapManager, cn.evrevio.JSPayManager, com.egame.GamePayUnity, mm.purchasesdk.Purchase
// and its status object) and the C# plugin classes CmBillingAndroid and ChinaEGameAndroid. They are
// billing services, so they answer unpaid; only a test's own call may set Billing.Paid. Results come
// back on a later frame through UnitySendMessage, in the formats the game's managers parse.
using Stubs;

namespace Stubs
{
	public static class Billing
	{
		/// <summary>Whether a payment goes through. Unpaid unless a test says otherwise.</summary>
		public static bool Paid;

		internal static void Answer(string gameObjectName, string methodName, string message)
		{
			Host.Print(string.Format("Billing: {0}.{1}({2})", gameObjectName, methodName, message));
			UnityPlayer.UnitySendMessage(gameObjectName, methodName, message);
		}
	}

	[JavaClass("cn.legame.MMSmsIapManager")]
	public class MMSmsIapManager
	{
		private static readonly MMSmsIapManager _instance = new MMSmsIapManager();
		private string _callbackObject, _initMethod, _successMethod, _failMethod;

		public static MMSmsIapManager GetInstance() { return _instance; }
		public void SetInitCallback(string gameObjectName, string methodName) { _callbackObject = gameObjectName; _initMethod = methodName; }
		public void SetupSMSIap(string appId, string appKey, Activity activity) { Billing.Answer(_callbackObject, _initMethod, "init"); }

		public void SetPurchaseCallback(string gameObjectName, string successMethod, string failMethod)
		{
			_callbackObject = gameObjectName;
			_successMethod = successMethod;
			_failMethod = failMethod;
		}

		public void Order(string payCode, string extra) { Billing.Answer(_callbackObject, Billing.Paid ? _successMethod : _failMethod, payCode); }
	}

	[JavaClass("cn.evrevio.JSPayManager")]
	public class JSPayManager
	{
		private static readonly JSPayManager _instance = new JSPayManager();
		private string _callbackObject, _successMethod, _failMethod;

		public static JSPayManager GetInstance() { return _instance; }
		public void SetupSMSIap(Activity activity) { }

		public void SetPurchaseCallback(string gameObjectName, string successMethod, string failMethod)
		{
			_callbackObject = gameObjectName;
			_successMethod = successMethod;
			_failMethod = failMethod;
		}

		public void Buy(float price, string description) { Billing.Answer(_callbackObject, Billing.Paid ? _successMethod : _failMethod, description); }
	}

	/// <summary>The exit dialog of the eGame channel; the player confirms ("1").</summary>
	[JavaClass("com.egame.GamePayUnity")]
	public static class GamePayUnity
	{
		public static void exit(Activity activity, string gameObjectName, string methodName) { Billing.Answer(gameObjectName, methodName, "1"); }
	}

	/// <summary>China Mobile MM's purchase SDK: init, order, query and unsubscribe report into the status object.</summary>
	[JavaClass("mm.purchasesdk.Purchase")]
	public class Purchase
	{
		private static readonly Purchase _instance = new Purchase();
		private int _orders;

		public static Purchase getInstance() { return _instance; }
		public void setAppInfo(string appId, string appKey) { Host.Print("Billing: MM app " + appId); }
		public void setTimeout(int connectTimeout, int dataTimeout) { }
		public void init(Activity context, PurchaseStatus status) { Host.RunOnMainThread(() => status._initComplete = true); }
		public string order(Activity context, string payCode, PurchaseStatus status) { return Order(payCode, status); }
		public string order(Activity context, string payCode, int count, PurchaseStatus status) { return Order(payCode, status); }
		public string order(Activity context, string payCode, int count, bool nextCycle, PurchaseStatus status) { return Order(payCode, status); }
		public string order(Activity context, string payCode, int count, string data, bool nextCycle, PurchaseStatus status) { return Order(payCode, status); }
		public void query(Activity context, string payCode, PurchaseStatus status) { Host.RunOnMainThread(() => status._queryComplete = true); }
		public void query(Activity context, string payCode, string orderId, PurchaseStatus status) { query(context, payCode, status); }
		public void unsubscribe(Activity context, string payCode, PurchaseStatus status) { Host.RunOnMainThread(() => status._unsubscribeComplete = true); }

		/// <summary>The order completes on a later frame only when it is paid.</summary>
		private string Order(string payCode, PurchaseStatus status)
		{
			bool paid = Billing.Paid;
			Host.RunOnMainThread(() => status._purchaseComplete = paid);
			return payCode + "-" + (++_orders);
		}
	}

	[JavaClass("mm.purchasesdk.PurchaseStatus")]
	public class PurchaseStatus
	{
		internal bool _initComplete, _purchaseComplete, _queryComplete, _unsubscribeComplete;

		public void startOrder() { _purchaseComplete = false; }
		public void startQuery() { _queryComplete = false; }
		public void startUnsubscribe() { _unsubscribeComplete = false; }
		public bool isInitComplete() { return _initComplete; }
		public bool isPurchaseComplete() { return _purchaseComplete; }
		public bool isQueryComplete() { return _queryComplete; }
		public bool isUnsubscribeComplete() { return _unsubscribeComplete; }
	}
}

/// <summary>China Mobile's game billing plugin: billing answers "index|1" when paid, "index|0" when not.</summary>
public class CmBillingAndroid
{
	public static CmBillingAndroid Instance { get; } = new CmBillingAndroid();

	public void InitializeApp() { Host.Print("Billing: CM initialized"); }
	public void Exit() { }
	public bool GetActivateFlag(string billingIndex) { return false; }

	public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string description, string gameObjectName, string methodName)
	{
		Billing.Answer(gameObjectName, methodName, billingIndex + "|" + (Billing.Paid ? "1" : "0"));
	}

	/// <summary>The exit dialog; the player confirms ("1").</summary>
	public void ExitWithUI(string gameObjectName, string methodName) { Billing.Answer(gameObjectName, methodName, "1"); }
}

/// <summary>China Telecom's eGame plugin: payment answers "index|0" when paid, "index|1" when not.</summary>
public class ChinaEGameAndroid
{
	public static ChinaEGameAndroid Instance { get; } = new ChinaEGameAndroid();

	public void InitializeApp() { Host.Print("Billing: eGame initialized"); }

	public void Pay(string payCode, string description, string gameObjectName, string methodName)
	{
		Billing.Answer(gameObjectName, methodName, payCode + "|" + (Billing.Paid ? "0" : "1"));
	}

	/// <summary>The channel's more-games page, a device service.</summary>
	public void More() { Host.Print("Billing: eGame more games"); }
}
