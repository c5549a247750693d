using System;
using UnityEngine;

/// <summary>
/// The game's Facebook page: liking it once gives a reward. The social network itself is reached
/// through the device's browser.
/// </summary>
public static class FacebookSkynetManager {
	
	private const string HAS_LIKED_KEY = "FACEBOOK_HAS_LIKED_APPLICATION_PAGE";
	
	public static Action OnApplicationPageLikeSuccess;
	
	public static bool HasLikedApplicationPage {
		get { return SettingsManager.GetInt(HAS_LIKED_KEY, 0) == 1; }
	}
	
	public static RewardItem GetLikeRewardItem() {
		return new RewardItem(SettingsManager.GetString("FACEBOOK_LIKE_REWARD", "Coins500"));
	}
	
	/// <summary>
	/// Opens the page to be liked; the first like gives the reward.
	/// </summary>
	public static void LikeApplicationPage() {
		Application.OpenURL(SettingsManager.GetString("FACEBOOK_PAGE_URL", "http://facebook.example/game"));
		if(HasLikedApplicationPage) {
			return;
		}
		SettingsManager.SetInt(HAS_LIKED_KEY, 1);
		GetLikeRewardItem().Consume();
		ZensaLor.ActionUtils.TryCall(OnApplicationPageLikeSuccess);
	}
	
	public static void InviteFriends() {
		Application.OpenURL(SettingsManager.GetString("FACEBOOK_INVITE_URL", "http://facebook.example/invite"));
	}
}
