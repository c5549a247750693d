/*
 * Bridges the game to an Android payment plugin. Init loads the Java pay class and the current
 * Unity activity, Buy hands a pay request to ChinaEGameAndroid, and the native side answers by
 * messaging this object's OnBillingResult or OnExit. Billing results become PurchaseSuccessEvent
 * or PurchaseFailEvent for listeners, and Exit stores the game's callbacks until the native exit
 * dialog replies. Init must run before Exit, which uses the static Java references that Init sets.
 */
using UnityEngine;
using System;

public class ChinaEGamePayPuechaseManager : MonoBehaviour
{
#region Logic Singleton
	static ChinaEGamePayPuechaseManager mInstance;
	/// <summary>
	/// Searches the scene on every access and creates a new GameObject, named after the type, only
	/// when none exists.
	/// </summary>
	public static ChinaEGamePayPuechaseManager instance
	{
		get
		{
			mInstance = FindObjectOfType(typeof(ChinaEGamePayPuechaseManager)) as ChinaEGamePayPuechaseManager;
			if (mInstance == null)
			{
				mInstance = new GameObject { name = typeof(ChinaEGamePayPuechaseManager).ToString() }.AddComponent<ChinaEGamePayPuechaseManager>();
			}

			return mInstance;
		}
	}
#endregion
	
#region Events
    public event EventHandler<EventArgs> PurchaseSuccessEvent;
    public event EventHandler<EventArgs> PurchaseFailEvent;
#endregion

	/// <summary>
	/// Set by Exit and used when OnExit receives the native reply.
	/// </summary>
	System.Action _game_confirmExitCallback;
	System.Action _game_cancelExitCallback;

	void Start()
	{
		// Keeps the object across scene loads so that native replies can still find it.
		DontDestroyOnLoad(gameObject);
	}
	
	void Update()
	{
	}

	public static AndroidJavaClass klass ;
	public static AndroidJavaObject activity;
	public void Init()
	{
		ChinaEGameAndroid.Instance.InitializeApp ();
		klass = new AndroidJavaClass("com.egame.GamePayUnity");
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public void UnInit()
	{
	}

	public void Buy(string index, string desc)
	{
		// The object and method names tell the native side where to send the result; this name
		// matches the one the instance getter gives to a GameObject it creates.
		ChinaEGameAndroid.Instance.Pay (index, desc, "ChinaEGamePayPuechaseManager", "OnBillingResult");
	}

	public void Exit(System.Action confirmExitCallback, System.Action cancelExitCallback)
	{
		_game_confirmExitCallback = confirmExitCallback;
		_game_cancelExitCallback = cancelExitCallback;
		// The native exit call is made on the Android UI thread.
		activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate() 
			                                                    {
				klass.CallStatic("exit", activity, "ChinaEGamePayPuechaseManager", "OnExit");
			                                                    }));
	}

	public void OnExit(string info)
	{
		// "0" runs the cancel callback, "1" runs the confirm callback, and any other reply runs
		// neither.
		if ("0" == info)
		{
			ZensaLor.ActionUtils.TryCall(_game_cancelExitCallback);
		}
		else if ("1" == info)
		{
			ZensaLor.ActionUtils.TryCall(_game_confirmExitCallback);
		}
	}

	protected virtual void OnInitSuccess(string info)
	{

	}

	//called from native.
	void OnBillingResult(string result)
	{
		Debug.Log("BillingResult=" + result);
		// The second '|'-separated field decides the outcome: "0" means success and any other
		// value means failure.
		string[] results = result.Split('|');
		if ("0" == results[1])// success  
		{
			OnPurchaseSuccess(results[1]);
		}
		else                  // fail
		{	 
			OnPurchaseFail(results[1]);
		}
	}

    //called from native.
    public void OnPurchaseSuccess(string info)
    {
        Debug.Log(this + " OnPurchaseSuccess");
        OnPurchaseSuccessEvent(EventArgs.Empty);
    }
    protected virtual void OnPurchaseSuccessEvent(EventArgs e)
    {
        // Raised only when there is at least one subscriber.
        if (PurchaseSuccessEvent != null)
            PurchaseSuccessEvent(this, e);
    }

    //called from native.
    public void OnPurchaseFail(string info)
    {
        Debug.Log(this + " OnPurchaseFail");
        OnPurchaseFailEvent(EventArgs.Empty);
    }

    protected virtual void OnPurchaseFailEvent(EventArgs e)
    {
        if (PurchaseFailEvent != null)
            PurchaseFailEvent(this, e);
    }
}
