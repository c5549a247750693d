/*
 * Loads every advertising handler at Awake, keyed by its AdvertisingSystem, and for each ad type
 * uses the one selected in SettingsManager. Showing an interstitial goes through checks on
 * settings, paid status, purchase state, the delay since install and the show frequency. The first
 * interstitial is deferred by _initialShowDelay. Cache requests run after a delay when settings
 * arrive and again after each show, and game launch interstitials are requested from every handler
 * in Start. Handlers set _ignoreNextApplicationUnpause before opening an ad, so the resume that
 * follows it does not trigger a relaunch interstitial. Each static method forwards to the
 * instance, or returns false or null when there is none.
 */
using System.Collections.Generic;
using System.Collections;
using ZensaLor;
using System;

/// <summary>
/// Advertising manager.
/// </summary>
public class AdvertisingManager : SingletonMonoBehaviour<AdvertisingManager>, ISkynetManager {

	#region Events
	/// <summary>
	/// Invoked with the consumed reward after a video, or with null when no video could be shown.
	/// </summary>
	public static Action<RewardItem> OnVideoFinished;
	/// <summary>
	/// Raised with the ad type just before an interstitial, video or more games screen is shown.
	/// </summary>
	public static Action<AdvertisementType> OnBeforeShowAdvertisement;
	#endregion

	#region Fields
	/// <summary>
	/// Seconds that only the first ShowInterstitial call waits before showing.
	/// </summary>
	public float _initialShowDelay = 3f;
	/// <summary>
	/// Seconds to wait before sending cache requests to handlers.
	/// </summary>
	private float _cacheAdvertisingDelay = 5f;

	public AdColony _prefabAdColony;
	public OpenClikManager _prefabOpenClik;
	public UnityAds _prefabUnityAds;

	/// <summary>
	/// Counted in every build, but read only in the editor to cap videos at five.
	/// </summary>
	private int _editorOnlyVideoShowCount = 0;

	/// <summary>
	/// Points to cache, from configuration. TryCacheAdvertisingPoint also uses it to decide whether
	/// a point is cached again after being shown.
	/// </summary>
	private AdvertisingPoint[] _advertisingPointsToCache;
	/// <summary>
	/// Time in realtimeSinceStartup seconds; 0 until the first timer reset, and float.MinValue
	/// after a forced show.
	/// </summary>
	private float _lastInterstitialShowTime = 0f;
	/// <summary>
	/// Cleared on the next resume whether or not it was set, so it affects only one unpause.
	/// </summary>
	private bool _ignoreNextApplicationUnpause = false;
	/// <summary>
	/// True until the first interstitial request that passes the settings checks.
	/// </summary>
	private bool _isInitialInterstitialShow = true;
	/// <summary>
	/// Started in Start, it limits how long ShowInterstitialAfterCached waits for a game_launch
	/// interstitial.
	/// </summary>
	private Timer _gameLaunchInterstitialCacheTimer;

	/// <summary>
	/// At most one handler per AdvertisingSystem.
	/// </summary>
	private Dictionary<AdvertisingSystem, IAdvertisingHandler> _loadedHandlers = new Dictionary<AdvertisingSystem, IAdvertisingHandler>();
	#endregion

	#region Constructors

	#endregion

	#region Methods

	#region ISkynetManager
	void ISkynetManager.SetupPreInstantiation() { }

	bool ISkynetManager.CanBeInstantiated {
		get { return false; }
	}
	#endregion

	#region Static Interface Methods
	/// <summary>
	/// Returns false when no instance exists; otherwise true means showing was started or
	/// scheduled, not that an ad appeared.
	/// </summary>
	public static bool ShowInterstitialAfterCached(AdvertisingPoint advertisingPoint, System.Action callback) {
		if (instance != null) {
			return instance.ShowInterstitialAfterCachedInternal(advertisingPoint, callback);
		} else {
			return false;
		}
	}

	public static bool ShowInterstitial(AdvertisingPoint advertisingPoint, bool force = false) {
		if (instance != null) {
			return instance.ShowInterstitialInternal(advertisingPoint, force);
		} else {
			return false;
		}
	}

	public static bool ShowMoreGames() {
		if (instance != null) {
			return instance.ShowMoreGamesInternal();
		} else {
			return false;
		}
	}

	public static void HideAdvertising() {
		if (instance != null) {
			instance.HideAdvertisingInternal();
		}
	}

	public static bool ShowVideo() {
		if (instance != null) {
			return instance.ShowVideoInternal();
		} else {
			return false;
		}
	}

	public static bool IsVideoAdvertisingEnabled {
		get {
			if (instance != null) {
				return instance.IsVideoAdvertisingEnabledInternal;
			} else {
				return false;
			}
		}
	}

	public static RewardItem GetRewardAmountForShowingVideo() {
		if (instance != null) {
			return instance.GetRewardAmountForShowingVideoInternal();
		} else {
			return null;
		}
	}

	/// <summary>
	/// Handlers call this right before opening an ad, because closing the ad resumes the
	/// application.
	/// </summary>
	public static void IgnoreNextApplicaitonUnpause() {
		instance._ignoreNextApplicationUnpause = true;
	}
	#endregion

	#region Unity Callbacks
	/// <summary>
	/// Both settings events lead to the same method, so caching starts whether or not new settings
	/// arrived. Handlers are loaded here, before Start caches game launch ads from them.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		SettingsUpdateManager.OnSettingsUpdated += SettingsUpdateManager_OnSettingsUpdated;
		SettingsUpdateManager.OnSettingsNotUpdated += SettingsUpdateManager_OnSettingsUpdated;

		_advertisingPointsToCache = SkynetConfiguration.ADVERTISINGMANAGER_ADVERTISING_POINTS_TO_CACHE;
		
		SetupAdvertisingHandlers();
	}

	private void Start() {
		CacheGameLaunchInterstitalForAllHandlers();
	}

	/// <summary>
	/// Example: frequency 60 s, last show at 100 s and resume at 170 s gives 70 &gt; 60, so a
	/// relaunch interstitial is requested.
	/// </summary>
	private void OnApplicationPause(bool didPause) {

		// When the game is resumed and it hasn't been asked to ignore the unpause,
		// show a game relaunch interstitial if it is enabled.
		if (didPause == false &&
			_ignoreNextApplicationUnpause == false &&
			SettingsManager.AdvertisingShowGameRelaunchInterstitial &&
			TimeSinceLastInterstitial > SettingsManager.AdvertisingInterstitialShowFrequency) { // Check the show frequency
			
			// Goes through the full non-forced path, so every show check still applies.
			ShowInterstitial(AdvertisingPoint.game_relaunch, false);
		}
		// Only the next unpause is ignored.
		if (didPause == false) {
			_ignoreNextApplicationUnpause = false;
		}
	}
	#endregion

	#region Internal Functions

	/// <summary>
	/// Existing handlers are torn down first, so calling this again does not leave old listeners
	/// registered.
	/// </summary>
	private void SetupAdvertisingHandlers() {
		CleanUpLoadedAdvertisingHandlers();
		LoadValidAdvertisingHandlers();
	}

	private void CleanUpLoadedAdvertisingHandlers() {
		_loadedHandlers.ForEach((h) => {
			h.Value.Teardown();
		});
		_loadedHandlers.Clear();
	}

	private void LoadValidAdvertisingHandlers() {
		// Instantiate all advertising handlers, which according to policy should make their own internal
		// decisions about if they should handle all their logic.
		SkynetConfigurationAndroid.GetAdvertisingHandlers().ForEach((h) => {
			// Handlers whose ShouldLoadHandler is false are logged and skipped.
			TryLoadAdvertisingHandler(h);
		});
	}

	private void TryLoadAdvertisingHandler(IAdvertisingHandler advertisingHandler) {

		if (advertisingHandler.ShouldLoadHandler) {
			Log.Debug(this, "Loading advertising handler of type {0} for system {1} (Interstitials: {2}, More Games: {3}, Video: {4})",
			          advertisingHandler.GetType().Name,
			          advertisingHandler.AdvertisingSystem,
			          advertisingHandler.SupportsInterstitals,
			          advertisingHandler.SupportsMoreGames,
			          advertisingHandler.SupportsVideos);

			// Each handler should be able to handle all the functionalities and failures on its own, implementing policy about
			// which engine to show first, or wether to fall back to another handler etc.
			advertisingHandler.Setup();
			// Dictionary.Add throws on a duplicate key, so two handlers reporting the same
			// AdvertisingSystem cannot both be loaded.
			_loadedHandlers.Add(advertisingHandler.AdvertisingSystem, advertisingHandler);
		}
		else {
			Log.Debug(this, "Not loading advertising handler of type {0} for system {1}, it should not be loaded",
			          advertisingHandler.GetType().Name,
			          advertisingHandler.AdvertisingSystem);
		}
	}

	// Some advertising salespersons don't like when we precache advertising points right after requesting it, so we give the game
	// a little time to settle
	private void StartCacheAdvertisingPointsDelayed(AdvertisingPoint[] advertisingPointsToCache) {
		StartCoroutine(CacheAdvertisingPointsDelayed(_cacheAdvertisingDelay, advertisingPointsToCache));
	}

	/// <summary>
	/// Started as a coroutine by StartCacheAdvertisingPointsDelayed, so the wait does not block the
	/// frame.
	/// </summary>
	private IEnumerator CacheAdvertisingPointsDelayed(float delay, AdvertisingPoint[] advertisingPointsToCache) {
		yield return new UnityEngine.WaitForSeconds(delay);

		CacheAdvertisingPoints(advertisingPointsToCache);
	}

	/// <summary>
	/// Sends requests only to the handlers currently selected for more games and for interstitials;
	/// the interstitial handler gets one request per point.
	/// </summary>
	private void CacheAdvertisingPoints(AdvertisingPoint[] advertisingPointsToCache) {
		IAdvertisingHandler moreGamesHandler = GetSelectedMoreGamesAdHandler();
		IAdvertisingHandler interstitialHandler = GetSelectedInterstitialAdHandler();

		// Cache any appropriate advertisements.
		if (moreGamesHandler != null && moreGamesHandler.CanCacheMoreGames) {
			Log.Debug(this, "Caching more games with advertising system {0}", moreGamesHandler.AdvertisingSystem);
			moreGamesHandler.CacheMoreGames();
		}

		if (interstitialHandler != null && interstitialHandler.CanCacheInterstitials) {

			// All valid advertising points should be cached here
			foreach (AdvertisingPoint advertisingPoint in advertisingPointsToCache) {
				interstitialHandler.CacheInterstital(advertisingPoint);
			}
		}
	}

	/// <summary>
	/// Points not listed in configuration are not cached again after being shown.
	/// </summary>
	private void TryCacheAdvertisingPoint(AdvertisingPoint advertisingPoint) {
		if (ShouldCacheAdvertisingPoint(advertisingPoint)) {
			StartCacheAdvertisingPointsDelayed(new AdvertisingPoint[] {
				advertisingPoint
			});
		}
	}

	private bool ShouldCacheAdvertisingPoint(AdvertisingPoint advertisingPoint) {
		foreach (AdvertisingPoint currentAdvertisingPoint in _advertisingPointsToCache) {
			if (advertisingPoint == currentAdvertisingPoint) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// With advertising disabled, loaded handlers are turned off and only more_games can still be
	/// cached, if it is listed. Otherwise every configured point is cached after the delay. The
	/// video handler is set up in both cases.
	/// </summary>
	void SettingsUpdateManager_OnSettingsUpdated() {
		if (SettingsManager.AdvertisingEnabled == false) {
			HideAdvertising();
			TryCacheAdvertisingPoint(AdvertisingPoint.more_games);
		} else {
			StartCacheAdvertisingPointsDelayed(_advertisingPointsToCache);
		}

		InitializeConfiguredVideoAdvertisingSystem();
	}

	private void InitializeConfiguredVideoAdvertisingSystem() {
		IAdvertisingHandler videoHandler = GetSelectedVideoAdHandler();
		if (videoHandler != null) {
			videoHandler.SetupForVideos();
		}
	}

	/// <summary>
	/// Checks run in this order: disabled advertising and a paid app block only non-forced calls,
	/// while an active purchase blocks every call.
	/// </summary>
	private bool ShowInterstitialInternal(AdvertisingPoint advertisingPoint, bool force = false) {
		if (force == false && SettingsManager.AdvertisingEnabled == false) {
			HideAdvertising();
			return false;
		}
		if (force == false && SettingsManager.IsPaidApp) {
			return false;
		}

		// Subtracting float.MinValue makes TimeSinceLastInterstitial huge, so the frequency check
		// in ShowInterstitialInternalImmediately lets this show through.
		if (force) {
			// By resetting the last interstitial show time, we guarantee that this interstitial does not pass the
			// frequency check.
			_lastInterstitialShowTime = float.MinValue;
		}

		if (SingletonMonoBehaviour<PurchaseManager>.instance.IsProcessing == true)
			return false;
		
		
		// Advertisements should be delayed on launch
		if (_isInitialInterstitialShow == true) {
			// Returns true at once even though the delayed show may still be refused by its own
			// checks.
			StartCoroutine(ShowInterstitialDelayed(_initialShowDelay, advertisingPoint));
			_isInitialInterstitialShow = false;
			return true;
		} else {
			return ShowInterstitialInternalImmediately(advertisingPoint);
		}
	}

	private IEnumerator ShowInterstitialDelayed(float delay, AdvertisingPoint advertisingPoint) {
		yield return new UnityEngine.WaitForSeconds(delay);

		ShowInterstitialInternalImmediately(advertisingPoint);
	}

	/// <summary>
	/// A purchase in progress blocks interstitials unless it is only loading products in the
	/// background.
	/// </summary>
	private bool IsAllowedToShowInterstitial() {
		return (SettingsManager.AdvertisingEnabled &&
				SettingsManager.IsPaidApp == false &&
				(SingletonMonoBehaviour<PurchaseManager>.instance.IsProcessing == false ||
				SingletonMonoBehaviour<PurchaseManager>.instance.IsBackgroundLoadingProducts == true));
	}

	/// <summary>
	/// Returns false only when interstitials are not allowed. When caching is supported, the
	/// callback runs later from the coroutine.
	/// </summary>
	private bool ShowInterstitialAfterCachedInternal(AdvertisingPoint advertisingPoint, System.Action callback) {

		if (IsAllowedToShowInterstitial() == false)
			return false;

		bool allowsCaching = SelectedInterstitialAdHandlerSupportsCaching();
		if (allowsCaching == true) {
			Log.Debug(this, "ShowInterstitialAfterCached(): Showing interstitial using advertising system {0} once advertising point {1} is cached",
			          SettingsManager.AdvertisingSystemInterstitial,
			          advertisingPoint);

			CacheInterstitialAdForSelectedAdHandler(advertisingPoint);
			StartCoroutine(ShowInterstitialAfterCachedCoroutine(advertisingPoint, callback));
		}
		else {
			Log.Debug(this, "ShowInterstitialAfterCached(): Interstitial caching not supported for advertising system {0}, showing interstitial for advertising point {1} immediately",
			          SettingsManager.AdvertisingSystemInterstitial,
			          advertisingPoint);

			// Without caching the ad is shown now and the callback runs right away, even if the
			// show was refused.
			ShowInterstitialInternalImmediately(advertisingPoint);
			ActionUtils.TryCall(callback);
		}

		return true;
	}

	/// <summary>
	/// Polls every 0.05 s until the point is cached, interstitials stop being allowed,
	/// AdvertisingInterstitialCacheTimeout passes in real time, or the game launch timer runs out.
	/// </summary>
	private IEnumerator ShowInterstitialAfterCachedCoroutine(AdvertisingPoint advertisingPoint, System.Action callback) {
		Stopwatch sw = Stopwatch.StartNew();
		while (IsAllowedToShowInterstitial() &&
				(sw.GetElapsedTime(TimeType.RealTime) < SettingsManager.AdvertisingInterstitialCacheTimeout) &&
		       GameLaunchTimerExceededTimeout(advertisingPoint) == false) {
			yield return new UnityEngine.WaitForSeconds(0.05f);

			// Verify if the necessary cache is complete
			if (IsInterstitialAdvertisingSystemAndPointCached(advertisingPoint) == false) {
				continue;
			}

			Log.Debug(this, "ShowInterstitialAfterCached(): Cached advertising point {0} for system {1} after {2} seconds, displaying NOW",
				advertisingPoint,
				SettingsManager.AdvertisingSystemInterstitial,
				sw.GetElapsedTime(TimeType.RealTime));

			// Uses the public path, so the first-show delay and the other checks apply again.
			ShowInterstitial(advertisingPoint, false);
			ActionUtils.TryCall(callback);

			yield break;
		}

		if (IsAllowedToShowInterstitial()) {
			Log.Debug(this, "ShowInterstitialAfterCached(): Timed out after {0} seconds while trying to cache advertising point {1} for advertising system {2}",
			          SettingsManager.AdvertisingInterstitialCacheTimeout,
			          advertisingPoint,
			          SettingsManager.AdvertisingSystemInterstitial);
		}
		else {
			Log.Debug(this, "ShowInterstitialAfterCached(): Cancelled display of advertising point {0} for advertising system {1} because interstitials are not allowed",
				advertisingPoint,
				SettingsManager.AdvertisingSystemInterstitial);
		}

		// Reached on timeout or cancellation. The callback also runs here, so the caller is
		// notified on every exit.
		TryTurnOffGameLaunchInterstitialTimer(advertisingPoint);
		ActionUtils.TryCall(callback);
	}

	/// <summary>
	/// Returns true when the selected handler cannot cache, so the polling loop shows at once.
	/// </summary>
	private bool IsInterstitialAdvertisingSystemAndPointCached(AdvertisingPoint advertisingPoint) {
		IAdvertisingHandler advertisingHandler = GetSelectedInterstitialAdHandler();

		if (advertisingHandler != null && advertisingHandler.CanCacheInterstitials) {
			return advertisingHandler.HasCachedInterstitial(advertisingPoint);
		}
		else {
			// It doesn't matter, as the advertisement would be immediately shown and not cached at all
			return true;
		}
	}

	/// <summary>
	/// Sends the request to every loaded handler that can cache interstitials, not only the
	/// selected one. The shared timer starts here.
	/// </summary>
	private void CacheGameLaunchInterstitalForAllHandlers() {
		// Do not apply the policy of only caching if there was a cache before.  One can cache all the interstitls, always.
		_gameLaunchInterstitialCacheTimer = Timer.StartNew(SettingsManager.AdvertisingInterstitialCacheTimeout);

		foreach (KeyValuePair<AdvertisingSystem, IAdvertisingHandler> handlerPair in _loadedHandlers) {
			if (handlerPair.Value.SupportsInterstitals && handlerPair.Value.CanCacheInterstitials) {

				// Only cache the first time
				if (handlerPair.Value.HasCachedInterstitial(AdvertisingPoint.game_launch) == false) {
					handlerPair.Value.CacheInterstital(AdvertisingPoint.game_launch);
				}
			}
		}
	}

	/// <summary>
	/// The timer is cleared only when the point is not game_launch.
	/// </summary>
	private void TryTurnOffGameLaunchInterstitialTimer(AdvertisingPoint advertisingPoint) {
		if (advertisingPoint != AdvertisingPoint.game_launch) {
			_gameLaunchInterstitialCacheTimer = null;
		}
	}

	/// <summary>
	/// Only game_launch requests are limited by the launch timer; it is true once the timer has
	/// finished.
	/// </summary>
	private bool GameLaunchTimerExceededTimeout(AdvertisingPoint advertisingPoint) {
		if (advertisingPoint != AdvertisingPoint.game_launch) {
			return false;
		}

		if (_gameLaunchInterstitialCacheTimer != null) {
			return _gameLaunchInterstitialCacheTimer.IsFinished(TimeType.RealTime);
		}

		return false;
	}

	/// <summary>
	/// Seconds since the last counted interstitial.
	/// </summary>
	private float TimeSinceLastInterstitial {
		get {
			return UnityEngine.Time.realtimeSinceStartup - _lastInterstitialShowTime;
		}
	}
	private void ResetInterstitialShowTimer() {
		_lastInterstitialShowTime = UnityEngine.Time.realtimeSinceStartup;
	}

	// Wait for "x" seconds after user installs game so that they can enjoy the game without ads.
	private bool AdDelayFromInstallHasExpired() {
		// Example: with the install time at T and a delay of 86400, interstitials are allowed once
		// the current UTC seconds exceed T + 86400.
		int installDateUNIX = EvlanixMath.DateTimeToUTCSeconds(SettingsManager.InstalledDate.AddSeconds(SettingsManager.AdvertisingInterstitialDelayFromGameInstall));
		return installDateUNIX < EvlanixMath.GetUTCNowSeconds();
	}

	private bool ShowInterstitialInternalImmediately(AdvertisingPoint advertisingPoint) {
		if (AdDelayFromInstallHasExpired() == false) {
			Log.Debug(this, "Not displaying Interstitial Advertising for {0} because of delay({1} seconds) in advertising from game install({2}) and it is currently({3})", 
			          advertisingPoint,
			          SettingsManager.AdvertisingInterstitialDelayFromGameInstall,
			          SettingsManager.InstalledDate,
			          EvlanixMath.UTCSecondsToDateTime(EvlanixMath.GetUTCNowSeconds()));
			return false;
		}

		// Check wether the advertisement is allowed to be shown again, considering the last time that it was shown
		if (advertisingPoint != AdvertisingPoint.game_launch &&
			TimeSinceLastInterstitial < SettingsManager.AdvertisingInterstitialShowFrequency) {
			
			// game_launch skips this frequency check. Example: frequency 60 s and 45 s since the
			// last show logs that 15 s are left.
			Log.Debug(this, "Not displaying Interstitial Advertising for {0} because {1} seconds are left in the show frequency",
			          advertisingPoint,
			          SettingsManager.AdvertisingInterstitialShowFrequency - TimeSinceLastInterstitial);
			return false;
		}

		IAdvertisingHandler chosenAdvertisingHandler = GetSelectedInterstitialAdHandler();

		bool shown = false;
		if (chosenAdvertisingHandler != null) {
			// Only reset the show timer if the interstitial is not a game launch interstitial.
			// App relaunch interstitials SHOULD reset the timer
			bool resetTimer = (advertisingPoint != AdvertisingPoint.game_launch) || (SettingsManager.GameLaunchInterstialAffectsShowFrequency == true);
			if (resetTimer == true) {
				ResetInterstitialShowTimer();
			}

			Log.Debug(this, "Showing interstitial for advertising point: {0}, using advertising system: {1}, reset show timer: {2}",
				advertisingPoint,
				chosenAdvertisingHandler.AdvertisingSystem,
				resetTimer);

			// Listeners and the pause event are notified before the handler opens the ad.
			ActionUtils.TryCall<AdvertisementType>(OnBeforeShowAdvertisement, AdvertisementType.Interstitial);

			ActionUtils.TryCall(SkynetEvent.OnBeforeManualApplicationPause);

			// The result is whatever the handler reports. The point is then queued for caching
			// again if it is configured.
			shown = chosenAdvertisingHandler.ShowInterstitial(advertisingPoint);
			TryCacheAdvertisingPoint(advertisingPoint);
		}
		else {
			Log.Debug(this, "Unable to show interstitial for advertising point: {0}, no handler found",
				advertisingPoint);
			shown = false;
		}

		return shown;
	}

	/// <summary>
	/// The editor does not ask a handler: five videos are allowed, counted by ShowVideoInternal.
	/// </summary>
	private bool IsVideoAdvertisingEnabledInternal {
		get {
			if (UnityEngine.Application.isEditor) {
				return (_editorOnlyVideoShowCount < 5);
			} else {
				return SelectedVideoAdHandlerIsVideoAdvertisingAvailable();
			}
		}
	}

	private bool ShowVideoInternal() {
		_editorOnlyVideoShowCount++;

		IAdvertisingHandler chosenAdvertisingHandler = GetSelectedVideoAdHandler();

		if (chosenAdvertisingHandler != null && chosenAdvertisingHandler.IsVideoAvailable()) {
			ActionUtils.TryCall<AdvertisementType>(OnBeforeShowAdvertisement, AdvertisementType.Video);

			ActionUtils.TryCall(SkynetEvent.OnBeforeManualApplicationPause);

			Log.Debug(this, "Showing video using advertising system: {0}",
				chosenAdvertisingHandler.AdvertisingSystem);
			// Closing the video resumes the app, and this keeps that resume from showing a
			// relaunch interstitial.
			IgnoreNextApplicaitonUnpause();

			LogVideoView(chosenAdvertisingHandler);

			// The handler calls back with the reward, which is consumed and passed on through
			// OnVideoFinished.
			chosenAdvertisingHandler.ShowVideo(ProcessRewardItemForShowingVideoAndNotify);

			return true;
		} else {
			if (chosenAdvertisingHandler == null) {
				Log.Debug(this, "Unable to show video, no handler found");
			} else {
				Log.Debug(this, "Unable to show video, video is unavailable");
			}

			// A null reward tells OnVideoFinished listeners that no video was shown.
			ActionUtils.TryCall<RewardItem>(OnVideoFinished, null);
		}

		return false;
	}

	/// <summary>
	/// Asks the handler for the reward item separately from the one passed to the show callback.
	/// The current menu details are added when a menu manager exists.
	/// </summary>
	private void LogVideoView(IAdvertisingHandler advertisingHandler) {
		Dictionary<string, object> showVideoDetails = new Dictionary<string, object>() {
			{ "AdvertisingSystem", advertisingHandler.AdvertisingSystem.ToString() },
			{ "RewardItem", advertisingHandler.GetRewardItemForShowingVideo().ToString() }
		};

		if (MenuPageManager.instance != null) {
			showVideoDetails.AddRange(MenuPageManager.GetCurrentMenuDetails());
		}

		AnalyticsManager.LogEvent("Show Video", showVideoDetails);
	}

	private RewardItem GetRewardAmountForShowingVideoInternal() {
		RewardItem rewardItem = null;
		IAdvertisingHandler chosenAdvertisingHandler = GetSelectedVideoAdHandler();
		if (chosenAdvertisingHandler != null) {
			rewardItem = chosenAdvertisingHandler.GetRewardItemForShowingVideo();
		}
		
		return rewardItem;
	}

	/// <summary>
	/// Consume runs before listeners are notified.
	/// </summary>
	private void ProcessRewardItemForShowingVideoAndNotify(RewardItem rewardItem) {
		rewardItem.Consume();

		ActionUtils.TryCall<RewardItem>(OnVideoFinished, rewardItem);
	}

	/// <summary>
	/// Returns true whenever a handler is selected, even if the handler's own ShowMoreGames returns
	/// false.
	/// </summary>
	private bool ShowMoreGamesInternal() {

		IAdvertisingHandler chosenAdvertisingHandler = GetSelectedMoreGamesAdHandler();

		if (chosenAdvertisingHandler != null) {
			ActionUtils.TryCall<AdvertisementType>(OnBeforeShowAdvertisement, AdvertisementType.MoreGames);
			
			ActionUtils.TryCall(SkynetEvent.OnBeforeManualApplicationPause);
			
			Log.Debug(this, "Showing more games for advertising point: {0}, using advertising system: {1}",
				AdvertisingPoint.more_games,
				chosenAdvertisingHandler.AdvertisingSystem);
			
			chosenAdvertisingHandler.ShowMoreGames();
			TryCacheAdvertisingPoint(AdvertisingPoint.more_games);
			
			return true;
		} else {
			Log.Debug(this, "Unable to show more games for advertising point: {0}, no handler found",
				AdvertisingPoint.more_games);
			
			return false;
		}
	}

	private bool SelectedInterstitialAdHandlerSupportsCaching() {
		IAdvertisingHandler advertisingHandler = GetSelectedInterstitialAdHandler();
		return (advertisingHandler != null && advertisingHandler.CanCacheInterstitials);
	}

	/// <summary>
	/// Every loaded handler is turned off, not only the selected ones.
	/// </summary>
	private void HideAdvertisingInternal() {
		foreach (KeyValuePair<AdvertisingSystem,IAdvertisingHandler> pair in _loadedHandlers) {
			pair.Value.TurnOffAdvertising();
		}
	}

	/// <summary>
	/// Returns null when the selected system is not loaded or does not support interstitials; the
	/// video and more games lookups follow the same rule.
	/// </summary>
	private IAdvertisingHandler GetSelectedInterstitialAdHandler() {
		IAdvertisingHandler retAdvertisingHandler = null;
		if (_loadedHandlers.TryGetValue(SettingsManager.AdvertisingSystemInterstitial, out retAdvertisingHandler)) {
			if (retAdvertisingHandler != null && retAdvertisingHandler.SupportsInterstitals) {
				// Advertising handler is valid and supports interstitials
				return retAdvertisingHandler;
			} else {
				// Advertising handler is (possibly) valid, but it does not support interstitials
				return null;
			}
		} else {
			// Advertising handler is not valid
			return null;
		}
	}

	private IAdvertisingHandler GetSelectedVideoAdHandler() {
		IAdvertisingHandler retAdvertisingHandler = null;
		if (_loadedHandlers.TryGetValue(SettingsManager.AdvertisingSystemVideo, out retAdvertisingHandler)) {
			if (retAdvertisingHandler != null && retAdvertisingHandler.SupportsVideos) {
				// Advertising handler is valid and supports videos
				return retAdvertisingHandler;
			} else {
				// Advertising handler is (possibly) valid, but it does not support videos
				return null;
			}
		} else {
			// Advertising handler is not valid
			return null;
		}
	}

	private IAdvertisingHandler GetSelectedMoreGamesAdHandler() {
		IAdvertisingHandler retAdvertisingHandler = null;
		if (_loadedHandlers.TryGetValue(SettingsManager.AdvertisingSystemMoreScreen, out retAdvertisingHandler)) {
			if (retAdvertisingHandler != null && retAdvertisingHandler.SupportsMoreGames) {
				// Advertising handler is valid and supports more games
				return retAdvertisingHandler;
			} else {
				// Advertising handler is (possibly) valid, but it does not support more games
				return null;
			}
		} else {
			// Advertising handler is not valid
			return null;
		}
	}

	private bool SelectedVideoAdHandlerIsVideoAdvertisingAvailable() {
		IAdvertisingHandler chosenAdvertisingHandler = GetSelectedVideoAdHandler();
		return chosenAdvertisingHandler != null && chosenAdvertisingHandler.IsVideoAvailable();
	}

	private void CacheInterstitialAdForSelectedAdHandler(AdvertisingPoint advertisingPoint) {
		IAdvertisingHandler advertisingHandler = GetSelectedInterstitialAdHandler();

		if (advertisingHandler != null) {
			advertisingHandler.CacheInterstital(advertisingPoint);
		}
	}

	public UnityAds GetPrefabUnityAds() {
		return _prefabUnityAds;
	}

	public AdColony GetPrefabAdColony() {
		return _prefabAdColony;
	}

	public OpenClikManager GetPrefabOpenClik() {
		return _prefabOpenClik;
	}

	/// <summary>
	/// Instantiate a handler based on a type, instead of a prefab.  This handler will be name based on the generic type and not
	/// on the prefab.
	/// </summary>
	public T InstantiteAdManagerType<T>() where T : UnityEngine.MonoBehaviour {
		// The new object is parented to the manager and kept across scene loads.
		UnityEngine.GameObject gameObject = new UnityEngine.GameObject(typeof(T).Name);
		T retObject = gameObject.AddComponent<T>();
		
		retObject.transform.parent = instance.transform;
		UnityEngine.Object.DontDestroyOnLoad(retObject);
		return retObject;
	}
	
	/// <summary>
	/// Instantiate a handler based on a prefab, setting its name based on the prefab name.
	/// </summary>
	public T InstantiteAdManagerPrefab<T>(T prefab) where T : UnityEngine.MonoBehaviour {
		// The prefab's name is copied because Instantiate would otherwise name the copy after the
		// prefab with a suffix.
		T retObject = (T)UnityEngine.Object.Instantiate(prefab);
		retObject.name = prefab.name;
		
		retObject.transform.parent = instance.transform;
		UnityEngine.Object.DontDestroyOnLoad(retObject);
		return retObject;
	}
	#endregion

	#endregion
}
