/*
 * Picks one monetization offer per refresh, such as buying the coin doubler, watching a video,
 * liking the page, or inviting friends, and draws it through the base Refresh. Menu refreshes
 * rotate through a comma-separated list of Mode names taken from settings, when cycling is on.
 * Other refreshes use a fixed priority. Clicks dispatch on the last mode shown. Purchase, video
 * and like events redraw the card while it is active in the hierarchy.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using ZensaLor;

public class ButtonGameOverMonetize : ButtonGameOverBase
{
	/// <summary>
	/// Names are parsed case-insensitively from settings. IsModeAvailable returns false for Hint,
	/// InviteFriends and None, so cycling never settles on them.
	/// </summary>
	private enum Mode
	{
		None,
		CoinDoubler,
		WatchVideo,
		[Obsolete] Hint,
		[Obsolete] InviteFriends,
		FacebookLike,
	}

	private string CYCLE_DEFAULT = "CoinDoubler";

	public Color _buttonBorderColorSpend = Color.red;

	public Color _buttonBorderColorEarn = Color.green;

	private AbstractGoTween _tween;

	/// <summary>
	/// The last mode drawn, which drives click dispatch and whether the next redraw animates.
	/// </summary>
	private Mode _currentMode;

	/// <summary>
	/// Built on first use and kept between refreshes, so the rotation carries on from call to call.
	/// </summary>
	private Queue<Mode> _modeCycleQueue;

	private void OnEnable()
	{
		PurchaseManager.OnTryPurchase += PurchaseManager_OnTryPurchase;
		AdvertisingManager.OnVideoFinished += AdvertisingManager_OnVideoFinished;
		FacebookSkynetManager.OnApplicationPageLikeSuccess += FacebookSkynetManager_OnApplicationPageLikeSuccess;
	}

	private void OnDisable()
	{
		PurchaseManager.OnTryPurchase -= PurchaseManager_OnTryPurchase;
		AdvertisingManager.OnVideoFinished -= AdvertisingManager_OnVideoFinished;
		FacebookSkynetManager.OnApplicationPageLikeSuccess -= FacebookSkynetManager_OnApplicationPageLikeSuccess;
	}

	private void BuildModeCycleQueue()
	{
		// Falls back to the default list when the setting yields no valid names.
		_modeCycleQueue = BuildModeCycleQueue(SettingsManager.GetString("GAME_OVER_MONETIZE_BUTTON_CYCLES", CYCLE_DEFAULT));
		if(_modeCycleQueue == null) _modeCycleQueue = BuildModeCycleQueue(CYCLE_DEFAULT);
	}

	private Queue<Mode> BuildModeCycleQueue(string modes)
	{
		Queue<Mode> modeCycleQueue = new Queue<Mode>();
		// Example: "CoinDoubler,watchvideo,Foo" gives the queue CoinDoubler then WatchVideo and a
		// warning for Foo; a list with no valid names returns null.
		string[] modeSplit = modes.SplitByComma();
		foreach(string modeString in modeSplit)
		{
			if(EnumUtil.IsDefinedCaseInsensitive(typeof(Mode), modeString)) modeCycleQueue.Enqueue((Mode)Enum.Parse(typeof(Mode), modeString, true));
			else
			{
				Log.Warning(this, "Unknown display mode: {0}", modeString);
				continue;
			}
		}
		return modeCycleQueue.Count > 0 ? modeCycleQueue : null;
	}

	public void Refresh(bool isMenuRefresh, bool animate)
	{
		// Rotation happens only on menu refreshes, and only while the setting is 1, which is its
		// default.
		bool cycle = isMenuRefresh && SettingsManager.GetInt("GAME_OVER_CYCLE_MONETIZE_BUTTON", 1) == 1;
		Mode mode = ChooseNextMode(cycle);
		// Modes without an entry here, such as None and Hint, leave setDisplay null.
		Action<bool> setDisplay = null;
		switch(mode)
		{
		case Mode.CoinDoubler: setDisplay = SetCoinDoublerDisplay; break;
		case Mode.WatchVideo: setDisplay = SetVideoDisplay; break;
		case Mode.FacebookLike: setDisplay = SetFacebookLikeDisplay; break;
		case Mode.InviteFriends: setDisplay = SetInviteFriendsDisplay; break;
		}
		// The card fades only when the mode changes, so redrawing CoinDoubler over CoinDoubler
		// updates it without a fade.
		setDisplay.TryCall(animate && _currentMode != mode);
		_currentMode = mode;
	}

	private bool IsModeAvailable(Mode mode)
	{
		switch(mode)
		{
		case Mode.FacebookLike:
			return !FacebookSkynetManager.HasLikedApplicationPage;
		case Mode.CoinDoubler:
			return !SingletonMonoBehaviour<PurchaseManager>.instance.GetIsPurchased(ItemType.CoinDoubler);
		case Mode.WatchVideo:
			return AdvertisingManager.IsVideoAdvertisingEnabled;
		case Mode.InviteFriends:
			return false;
		case Mode.Hint:
			return false;
		default:
			return false;
		}
	}

	private Mode ChooseNextMode(bool cycle)
	{
		if(_modeCycleQueue == null) BuildModeCycleQueue();
		if(cycle)
		{
			if(_modeCycleQueue == null) return Mode.Hint;
			// Starting from None, which is never available, forces at least one dequeue. Each mode
			// is re-enqueued at the back. With the queue CoinDoubler then WatchVideo and the
			// doubler already bought, CoinDoubler is skipped, WatchVideo is chosen, and the queue
			// returns to its first order.
			Mode mode = Mode.None;
			int maxTries = 10;
			int i = 0;
			while(!IsModeAvailable(mode))
			{
				i++;
				// After at most nine dequeues the search gives up with Hint, which has no display.
				if(i == maxTries)
				{
					mode = Mode.Hint;
					break;
				}
				mode = _modeCycleQueue.Dequeue();
				_modeCycleQueue.Enqueue(mode);
			}
			return mode;
		}
		else
		{
			// Without rotation the priority is the unbought doubler first, then video, then
			// invite.
			if(!SingletonMonoBehaviour<PurchaseManager>.instance.GetIsPurchased(ItemType.CoinDoubler)) return Mode.CoinDoubler;
			else if(AdvertisingManager.IsVideoAdvertisingEnabled) return Mode.WatchVideo;
			else return Mode.InviteFriends;
		}
	}
	
	private void Button_Click()
	{
		Log.Error(this, "Button_Click({0})", _currentMode);
		switch(_currentMode)
		{
		case Mode.CoinDoubler: CoinDoubler_Click(); break;
		case Mode.WatchVideo: Video_Click(); break;
		case Mode.FacebookLike: FacebookLike_Click(); break;
		case Mode.InviteFriends: InviteFriends_Click(); break;
		}
	}
	
	/// <summary>
	/// Runs the action at once if the player is authenticated; otherwise it runs only after
	/// authentication succeeds, and a failed attempt drops it.
	/// </summary>
	private void AuthenticateScoreManagerPlayerAndCall(Action action)
	{
		if(SingletonMonoBehaviour<ScoreManager>.instance.IsPlayerAuthenticated)
		{
			action.TryCall();
			return;
		}
		SingletonMonoBehaviour<ScoreManager>.instance.AuthenticatePlayerAsync().ContinueWithInForeground(t =>
		{
			if(t.IsSuccessful()) action.TryCall();
		});
	}
	
	private void SetFacebookLikeDisplay(bool animate)
	{
		RewardItem reward = FacebookSkynetManager.GetLikeRewardItem();
		string buttonText = SingletonMonoBehaviour<LocalizationManager>.instance.Get("MENU_STORE_BUTTON_EARN") + " " + GetLocalizedCost(reward.Quantity, reward.CurrencyType);
		// Earn offers use the earn colour at rest and the spend colour when pressed;
		// SetCoinDoublerDisplay reverses the two.
		_button._buttonBackground.color = _buttonBorderColorEarn;
		_button._buttonBackgroundColorDown = _buttonBorderColorSpend;
		Refresh(null, null, "BUTTON_FACEBOOK_LIKE", null, buttonText, IconType.FacebookColored, animate);
	}
	
	private void FacebookLike_Click()
	{
		AuthenticateScoreManagerPlayerAndCall(FacebookSkynetManager.LikeApplicationPage);
	}
	
	private void FacebookSkynetManager_OnApplicationPageLikeSuccess()
	{
		if(!this.gameObject.activeInHierarchy) return;
		
		// This is not a menu refresh, so it uses the fixed priority and animates only if the mode
		// changes.
		Refresh(false, true);
	}
	
	private void SetInviteFriendsDisplay(bool animate)
	{
		_button._buttonBackground.color = _buttonBorderColorEarn;
		_button._buttonBackgroundColorDown = _buttonBorderColorSpend;
		Refresh(null, null, null, null, "BUTTON_INVITE_FRIENDS", IconType.FacebookColored, animate);
	}

	private void InviteFriends_Click()
	{
		AuthenticateScoreManagerPlayerAndCall(FacebookSkynetManager.InviteFriends);
	}

	private void SetCoinDoublerDisplay(bool animate)
	{
		_button._buttonBackground.color = _buttonBorderColorSpend;
		_button._buttonBackgroundColorDown = _buttonBorderColorEarn;
		Refresh(null, null, "zombitsuCoinDoubler_NAME", null, "MENU_STORE_BUTTON_PURCHASE", IconType.CoinDoubler, animate);
	}
	
	private void CoinDoubler_Click()
	{
		// Redraws the card before showing the confirmation box; only a yes answer starts the
		// purchase.
		Refresh(false, true);
		MessageBox.Show("MENU_GAME_OVER_BUY_COIN_DOUBLER_DESC", "zombitsuCoinDoubler_NAME", MessageBoxButtonStyle.YesNo, result =>
		{
			if(result) TryPurchaseCoinDoubler();
		}, null, null, IconType.CoinDoubler);
	}
	
	private void TryPurchaseCoinDoubler()
	{
		SingletonMonoBehaviour<PurchaseManager>.instance.LoadProducts(storeProducts =>
		{
			// Products load asynchronously, and the first one of coin doubler type is bought.
			StoreProduct storeProduct = storeProducts.Where(item => item.StoreProductType == StoreProductType.CoinDoubler).FirstOrDefault();
			if(storeProduct != null) SingletonMonoBehaviour<PurchaseManager>.instance.TryPurchase(storeProduct);
			else Log.Error(this, "Unable to find coin doubler store product type in available store products");
		});
	}
	
	private void PurchaseManager_OnTryPurchase(object item, bool success)
	{
		if(!this.gameObject.activeInHierarchy) return;
		
		StoreProduct storeProduct = item as StoreProduct;
		// Only coin doubler products trigger a redraw, whether or not the purchase succeeded.
		if(storeProduct != null && storeProduct.StoreProductType == StoreProductType.CoinDoubler)
		{
			Refresh(false, true);
		}
	}
	
	private void SetVideoDisplay(bool animate)
	{
		RewardItem reward = AdvertisingManager.GetRewardAmountForShowingVideo();
		string buttonText = SingletonMonoBehaviour<LocalizationManager>.instance.Get("MENU_STORE_BUTTON_EARN") + " " + GetLocalizedCost(reward.Quantity, reward.CurrencyType);
		_button._buttonBackground.color = _buttonBorderColorEarn;
		_button._buttonBackgroundColorDown = _buttonBorderColorSpend;
		Refresh(null, null, "MENU_STORE_WATCH_VIDEO_NAME", null, buttonText, IconType.TV, animate);
	}
	
	private void Video_Click()
	{
		AdvertisingManager.ShowVideo();
	}
	
	private void AdvertisingManager_OnVideoFinished(RewardItem rewardItem)
	{
		if(!this.gameObject.activeInHierarchy) return;
		
		Refresh(false, true);
	}
}
