/*
 * Drives a Java SMS purchase manager from Unity and turns its replies into C# events. Init stores
 * the app id and key, looks up the Java singleton and the current activity, registers
 * OnInitSuccess as the init reply target, and runs SMS setup on the Android UI thread. Buy places
 * an order only after OnInitSuccess has set hasInited; otherwise it repeats Init and returns.
 * Purchase replies arrive at OnPurchaseSuccess or OnPurchaseFail and raise the matching events.
 */
using UnityEngine;

public class ChinaMobileSMSPurchaseManager : MonoBehaviour 
{
	private static ChinaMobileSMSPurchaseManager mInstance = null;

	public event System.EventHandler<System.EventArgs> InitSuccessEvent;
	public event System.EventHandler<System.EventArgs> PurchaseSuccessEvent;
	public event System.EventHandler<System.EventArgs> PurchaseFailEvent;

	public static AndroidJavaClass iapManagerClass;
	public static AndroidJavaObject iapManagerObject;
	public static AndroidJavaObject activity;

	private string appId;
	private string appKey;
	
	private bool hasInited = false;

	/// <summary>
	/// Looks the component up in the scene on every access and creates one if it is missing; the
	/// GameObject's name equals the class name, which the Java side is given as its reply target.
	/// </summary>
	public static ChinaMobileSMSPurchaseManager instance
	{
		get
		{
			mInstance = FindObjectOfType(typeof(ChinaMobileSMSPurchaseManager)) as ChinaMobileSMSPurchaseManager;
			if (mInstance == null)
			{
				GameObject obj = new GameObject();
				obj.name = typeof(ChinaMobileSMSPurchaseManager).ToString();
				mInstance = obj.AddComponent<ChinaMobileSMSPurchaseManager>();
			}
			return mInstance;
		}
	}

	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	void Update() 
	{
		
	}

	public void Init(string appId, string appKey)
	{
		this.appId = appId;
		this.appKey = appKey;

		iapManagerClass = new AndroidJavaClass("cn.legame.MMSmsIapManager");
		iapManagerObject = iapManagerClass.CallStatic<AndroidJavaObject>("GetInstance");
		Debug.Log("iapManagerObject -- "+iapManagerObject.GetRawObject());
		
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jc.Dispose();

		// The init reply target is registered before setup starts, so the reply to SetupSMSIap has
		// somewhere to go.
		iapManagerObject.Call("SetInitCallback","ChinaMobileSMSPurchaseManager","OnInitSuccess");
		Debug.Log("setup callback in unity");
		// SetupSMSIap is run on the Android UI thread through runOnUiThread rather than on the
		// calling thread.
		activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate 
		                                                       {
			Debug.Log("runOnUiThread of " + activity+ "-- " + activity.GetRawObject() +"  -- "+ iapManagerObject.GetRawObject()    );
			iapManagerObject.Call("SetupSMSIap", appId, appKey, activity);
		}));
	}

	public void Buy(string buyCode)
	{
		// Before init has succeeded, this call only retries Init with the stored id and key; no
		// order is placed and no purchase event follows, so the caller has to call Buy again.
		if(!hasInited)
		{
			Init(appId, appKey);
			return;
		}
		// The purchase reply targets are registered on every Buy, before the order is placed on
		// the UI thread with an empty second argument.
		iapManagerObject.Call("SetPurchaseCallback","ChinaMobileSMSPurchaseManager", "OnPurchaseSuccess", "OnPurchaseFail");
		activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate 
		                                                       {
			iapManagerObject.Call("Order",buyCode, string.Empty);
		}));	
	}

	/// <summary>
	/// This is the only place where hasInited becomes true, which unblocks Buy.
	/// </summary>
	public void OnInitSuccess(string info)
	{
		hasInited = true;
		Debug.Log(this + " OnInitSuccessEvent");
		OnInitSuccessEvent(System.EventArgs.Empty);
	}
	
	protected virtual void OnInitSuccessEvent(System.EventArgs e)
	{
		if(InitSuccessEvent != null)
		{
			InitSuccessEvent(this,e);
		}
	}
	
	public void OnPurchaseSuccess(string info)
	{
		
		Debug.Log(this + " OnPurchaseSuccess");
		OnPurchaseSuccessEvent(System.EventArgs.Empty);
	}
	
	protected virtual void OnPurchaseSuccessEvent(System.EventArgs e)
	{
		if(PurchaseSuccessEvent != null)
		{
			PurchaseSuccessEvent(this,e);
		}
	}
	
	public void OnPurchaseFail(string info)
	{
		
		Debug.Log(this + " OnPurchaseFail");
		
		OnPurchaseFailEvent(System.EventArgs.Empty);
	}
	
	protected virtual void OnPurchaseFailEvent(System.EventArgs e)
	{
		if(PurchaseFailEvent != null)
		{
			PurchaseFailEvent(this,e);
		}
	}
}
