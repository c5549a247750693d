// Stand-ins for the ad networks' SDKs (AdColony, Chartboost, Upsight, Tap for Tap, Unity Ads and
// OpenClik). They are ad services, so nothing is shown: each request is logged and answered on a
// later frame as the SDK would answer it (content cached, shown, a video finished with its reward).
using System;
using System.Collections.Generic;
using Stubs;
using UnityEngine;

internal static class AdNetwork
{
	/// <summary>Logs the request and answers it on the next frame.</summary>
	public static void Answer(string request, Action answer)
	{
		Host.Print("Ads: " + request);
		if(answer != null) Host.RunOnMainThread(answer);
	}
}

public class AdColony : MonoBehaviour
{
	/// <summary>The reward of the video zones, as set on the network's dashboard.</summary>
	public static string RewardName = "Coins250";
	public static Action<bool, string, int> OnV4VCResult;
	private static string[] _zoneIds = new string[0];

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		_zoneIds = zoneIds;
		AdNetwork.Answer("AdColony configured " + appId, null);
	}

	/// <summary>
	/// Any configured zone counts as available in this stub, unlike AdColony, which reports a zone
	/// available only once a video is ready.
	/// </summary>
	public static bool IsV4VCAvailable(string zoneId) { return Array.IndexOf(_zoneIds, zoneId) >= 0; }

	/// <summary>
	/// zoneId is ignored here, so every zone reports the same reward name, unlike AdColony, which
	/// gives each zone's own reward.
	/// </summary>
	public static string GetV4VCName(string zoneId) { return RewardName; }

	public static bool ShowV4VC(bool popup, string zoneId)
	{
		if(!IsV4VCAvailable(zoneId)) return false;
		AdNetwork.Answer("AdColony video " + zoneId, () => OnV4VCResult?.Invoke(true, RewardName, 1));
		return true;
	}
}

public static class ChartboostAndroid
{
	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession) { AdNetwork.Answer("Chartboost init " + appId, null); }

	public static void showInterstitial(string location)
	{
		AdNetwork.Answer("Chartboost interstitial " + location, () =>
		{
			ChartboostAndroidManager.Raise(ChartboostAndroidManager.didShowInterstitialEvent, location);
			ChartboostAndroidManager.Raise(ChartboostAndroidManager.didFinishInterstitialEvent, "dismiss");
		});
	}

	public static void cacheMoreApps() { AdNetwork.Answer("Chartboost cache more apps", () => ChartboostAndroidManager.didCacheMoreAppsEvent?.Invoke()); }

	public static void showMoreApps()
	{
		AdNetwork.Answer("Chartboost more apps", () =>
		{
			ChartboostAndroidManager.didShowMoreAppsEvent?.Invoke();
			ChartboostAndroidManager.Raise(ChartboostAndroidManager.didFinishMoreAppsEvent, "close");
			ChartboostAndroidManager.didCloseMoreAppsEvent?.Invoke();
		});
	}
}

public static class ChartboostAndroidManager
{
	public static Action<string> didFailToCacheInterstitialEvent, didFinishInterstitialEvent, didCacheInterstitialEvent, didShowInterstitialEvent, didFinishMoreAppsEvent;
	public static Action didFailToCacheMoreAppsEvent, didCacheMoreAppsEvent, didCloseMoreAppsEvent, didShowMoreAppsEvent;

	internal static void Raise(Action<string> handler, string value) { handler?.Invoke(value); }
}

public static class Upsight
{
	public static void init(string appToken, string appSecret, string gcmProjectNumber) { AdNetwork.Answer("Upsight init " + appToken, null); }

	public static void requestAppOpen() { AdNetwork.Answer("Upsight app open", null); }

	public static void preloadContentRequest(string placementId)
	{
		AdNetwork.Answer("Upsight preload " + placementId, () => UpsightManager.contentPreloadSucceededEvent?.Invoke(placementId));
	}

	public static void sendContentRequest(string placementId, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dimensions)
	{
		AdNetwork.Answer("Upsight content " + placementId, null);
	}
}

public static class UpsightManager
{
	public static Action<string> contentPreloadSucceededEvent;
	public static Action<string, string> contentPreloadFailedEvent;
}

public interface ITapForTapInterstitial
{
	void OnReceive();
	void OnShow();
	void OnTap();
	void OnDismiss();
	void OnFail(string reason);
}

public interface ITapForTapAppWall
{
	void OnReceive();
	void OnShow();
	void OnTap();
	void OnDismiss();
	void OnFail(string reason);
}

public static class TapForTap
{
	private static ITapForTapInterstitial _interstitialListener;
	private static ITapForTapAppWall _appWallListener;
	/// <summary>When set (by a test), interstitials fail to load with this reason.</summary>
	public static string FailReason;

	public static void initialize(string apiKey) { AdNetwork.Answer("TapForTap init " + apiKey, null); }
	public static void setInterstitiallListener(ITapForTapInterstitial listener) { _interstitialListener = listener; }
	public static void setAppWallListener(ITapForTapAppWall listener) { _appWallListener = listener; }

	public static void PrepareInterstitial()
	{
		string failReason = FailReason;
		AdNetwork.Answer("TapForTap prepare interstitial", () => { if(failReason == null) _interstitialListener?.OnReceive(); else _interstitialListener?.OnFail(failReason); });
	}

	public static void PrepareAppWall() { AdNetwork.Answer("TapForTap prepare app wall", () => _appWallListener?.OnReceive()); }

	public static void ShowInterstitial()
	{
		AdNetwork.Answer("TapForTap interstitial", () =>
		{
			_interstitialListener?.OnShow();
			_interstitialListener?.OnDismiss();
		});
	}

	public static void ShowAppWall()
	{
		AdNetwork.Answer("TapForTap app wall", () =>
		{
			_appWallListener?.OnShow();
			_appWallListener?.OnDismiss();
		});
	}
}

/// <summary>Videos can show once an instance of the prefab is alive; a shown video completes with the reward key set.</summary>
public class UnityAds : MonoBehaviour
{
	public bool debugModeEnabled;
	public string gameIdForIOS;
	public string gameIdForAndroid;

	/// <summary>The reward as set on the network's dashboard.</summary>
	public static string DefaultRewardItemKey = "Coins200";
	/// <summary>Whether the player skips the videos shown (set by a test).</summary>
	public static bool Skipped;
	private static UnityAds _instance;
	private static Action<string, bool> _videoCompleted;
	private static string _rewardItemKey;

	private void Awake()
	{
		_instance = this;
		AdNetwork.Answer("UnityAds init " + gameIdForAndroid, null);
	}

	public static void setVideoCompletedDelegate(Action<string, bool> videoCompleted) { _videoCompleted = videoCompleted; }
	public static void setRewardItemKey(string rewardItemKey) { _rewardItemKey = rewardItemKey; }
	public static string getDefaultRewardItemKey() { return DefaultRewardItemKey; }
	public static bool canShow() { return _instance != null; }
	public static bool canShowAds() { return _instance != null; }
	public static void hide() { AdNetwork.Answer("UnityAds hide", null); }

	public static bool show(string zoneId)
	{
		if(!canShow()) return false;
		string rewardItemKey = _rewardItemKey ?? DefaultRewardItemKey;
		AdNetwork.Answer("UnityAds video", () => _videoCompleted?.Invoke(rewardItemKey, Skipped));
		return true;
	}
}

public class OpenClikManager : MonoBehaviour
{
	public enum AdType { INTERSTITIAL }

	public string _appKey;
	public static OpenClikManager instance { get; private set; }
	public bool IsAdReady { get; private set; }

	private void Awake() { instance = this; }

	public void Request(AdType adType) { AdNetwork.Answer("OpenClik request " + adType, () => IsAdReady = true); }

	public void Show(AdType adType)
	{
		IsAdReady = false;
		AdNetwork.Answer("OpenClik show " + adType, null);
	}

	public void Hide() { AdNetwork.Answer("OpenClik hide", null); }
}
