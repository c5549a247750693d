/*
 * Bridges CmBillingAndroid billing calls to C# events. Buy starts billing for a code and gives
 * this object's name and "OnBillingResult" as the reply target; the parsed reply then raises
 * PurchaseSuccessEvent or PurchaseFailEvent for subscribers. Exit stores two callbacks and shows
 * the exit UI, whose answer comes back through OnExit.
 */
using UnityEngine;
using ZensaLor;

public class ChinaMobileGamePuechaseManager : MonoBehaviour {
	
	private static ChinaMobileGamePuechaseManager mInstance = null;
	
	public event System.EventHandler<System.EventArgs> PurchaseSuccessEvent;
	public event System.EventHandler<System.EventArgs> PurchaseFailEvent;
	
	private System.Action _game_confirmExitCallback;
	private System.Action _game_cancelExitCallback;
	
	/// <summary>
	/// Searches the scene on every access and creates a GameObject named after the class when none
	/// exists; that name matches the target string passed to the billing calls.
	/// </summary>
	public static ChinaMobileGamePuechaseManager instance
	{
		get
		{
			mInstance = FindObjectOfType(typeof(ChinaMobileGamePuechaseManager)) as ChinaMobileGamePuechaseManager;
			if (mInstance == null)
			{
				GameObject obj = new GameObject();
				obj.name = typeof(ChinaMobileGamePuechaseManager).ToString();
				mInstance = obj.AddComponent<ChinaMobileGamePuechaseManager>();
			}
			return mInstance;
		}
	}
	
	void Start()
	{
		// Keeps the object alive across scene loads so billing and exit replies still find it.
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Update() 
	{
		
	}
	
	public void Init()
	{
		CmBillingAndroid.Instance.InitializeApp();

	}
	
	public void UnInit()
	{
		CmBillingAndroid.Instance.Exit();
	}
	
	public void Buy(string index)
	{
		// When the activate flag for this code is already set, no billing starts and neither event
		// is raised.
		if(!CmBillingAndroid.Instance.GetActivateFlag(index)) 
		{
			CmBillingAndroid.Instance.DoBilling(true, true,index,    
			                                    "Payment callback information:",
			                                    "ChinaMobileGamePuechaseManager",
			                                    "OnBillingResult");
		}
	}
	
	public void Exit(System.Action confirmExitCallback, System.Action cancelExitCallback)
	{
		_game_confirmExitCallback = confirmExitCallback;
		_game_cancelExitCallback = cancelExitCallback;
		CmBillingAndroid.Instance.ExitWithUI("ChinaMobileGamePuechaseManager","OnExit");
	}
	
	public void OnExit(string info) 
	{
		// "0" runs the cancel callback and "1" the confirm callback; any other value runs neither.
		if("0" == info)
		{
			_game_cancelExitCallback.TryCall();
		}
		else if("1" == info)
		{
			_game_confirmExitCallback.TryCall();
		}
	}
	
	protected virtual void OnInitSuccess(string info)
	{
		
	}
	
	private void OnBillingResult(string result)
	{
		Debug.Log("BillingResult=" + result);
		// The second '|'-separated field decides the outcome: for example, "a|1|b" succeeds and
		// "a|0|b" fails. A reply with fewer than two fields throws here.
		string[] temp = result.Split('|');
		if(temp[1] == "1")
		{
			OnPurchaseSuccess(temp[1]);
		}else 
		{
			OnPurchaseFail(temp[1]);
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
