/*
 * Drives an Android Java pay manager. Init fetches the manager's singleton and the current
 * activity, then sets up payment on the UI thread. Buy registers this object's callback method
 * names and then asks the manager to buy on the UI thread. Native replies arrive at
 * OnPurchaseSuccess or OnPurchaseFail and are forwarded as events. Buy uses the static Java
 * references set in Init, so Init must run first.
 */
using UnityEngine;
using System;

public class ChinaJSPayPurshaseManager : MonoBehaviour
{
#region Logic Singleton
	static ChinaJSPayPurshaseManager mInstance;
	/// <summary>
	/// Searches the scene on every access and creates a named GameObject only when none exists.
	/// </summary>
	public static ChinaJSPayPurshaseManager instance
	{
		get
		{
			mInstance = FindObjectOfType(typeof(ChinaJSPayPurshaseManager)) as ChinaJSPayPurshaseManager;
			if (mInstance == null)
			{
				mInstance = new GameObject { name = typeof(ChinaJSPayPurshaseManager).ToString() }.AddComponent<ChinaJSPayPurshaseManager>();
			}

			return mInstance;
		}
	}
#endregion
	
#region Events
    public event EventHandler<EventArgs> PurchaseSuccessEvent;
    public event EventHandler<EventArgs> PurchaseFailEvent;
#endregion

	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
	}

	public static AndroidJavaClass iapManagerClass;
	public static AndroidJavaObject iapManagerObject;
	public static AndroidJavaObject activity;

	public void Init()
	{
		iapManagerClass = new AndroidJavaClass("cn.evrevio.JSPayManager");
		iapManagerObject = iapManagerClass.CallStatic<AndroidJavaObject>("GetInstance");
		
		Debug.Log("iapManagerObject -- " + iapManagerObject.GetRawObject());
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		Debug.Log("setup callback in unity");
			// Payment setup runs on the Android UI thread after the references above have been
			// set.
			activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
				{
					Debug.Log("runOnUiThread of " + activity + "-- " + activity.GetRawObject() + "  -- " + iapManagerObject.GetRawObject());
					iapManagerObject.Call("SetupSMSIap", activity);
				})); 
	}

	public void Buy(float price, string desc)
	{
		// The callback names are registered again on every purchase; the object name matches the
		// one the instance getter gives to a GameObject it creates.
		iapManagerObject.Call("SetPurchaseCallback", "ChinaJSPayPurshaseManager", "OnPurchaseSuccess", "OnPurchaseFail");
				activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
				{
					iapManagerObject.Call("Buy", price, desc);
				})); 	
	}
	protected virtual void OnInitSuccess(string info)
	{
		
	}
	
	//called from native.
    public void OnPurchaseSuccess(string info)
    {
        Debug.Log(this + " OnPurchaseSuccess");
        OnPurchaseSuccessEvent(EventArgs.Empty);
    }
    protected virtual void OnPurchaseSuccessEvent(EventArgs e)
    {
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
