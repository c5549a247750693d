using System;
using ZensaLor;
using UnityEngine;

public class AdvertisingHandlerChartBoost : IAdvertisingHandler
{
    private bool _hasInitialized = false;
    private bool _hasCachedMoreGames;
    
    public AdvertisingSystem AdvertisingSystem { get { return AdvertisingSystem.ChartBoost; } }
    public bool ShouldLoadHandler { get { return true; } }
    
	// IAdvertisingHandler implementation
    #region IAdvertisingHandler implementation
    public void Setup()
    {
		if ( !_hasInitialized )
		{
            _hasInitialized = true;
                        
            if ( Debug.isDebugBuild ) 
            {
                Log.Debug(this, "Listening for Chartboost events in debug mode");
                this.PrepareEventListeners();
            }
            
            Log.Debug(this, "Initializing Chartboost with AppId: {0}", "YOUR_CHARTBOOST_APP_ID");
			#if UNITY_ANDROID
            ChartboostAndroid.init( "YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", true );
			#endif
        }
		else
		{
			Log.Debug(this, "Already initialized");
		}
    }
    
    public void Teardown()
    {
    }
    
    private void PrepareEventListeners()
    {
        #if UNITY_ANDROID
        ChartboostAndroidManager.didFailToCacheInterstitialEvent += this.ChartboostManagerAndroid_didFailToCacheInterstitialEvent;
        ChartboostAndroidManager.didFinishInterstitialEvent += this.ChartboostManager_didFinishInterstitialEvent;
        ChartboostAndroidManager.didCacheInterstitialEvent += this.ChartboostManagerAndroid_didCacheInterstitialEvent;
        ChartboostAndroidManager.didFailToCacheMoreAppsEvent += this.ChartboostManager_didFailToCacheMoreAppsEvent;
        ChartboostAndroidManager.didFinishMoreAppsEvent += this.ChartboostManager_didFinishMoreAppsEvent;
        ChartboostAndroidManager.didCacheMoreAppsEvent += this.ChartboostManager_didCacheMoreAppsEvent;
        ChartboostAndroidManager.didCloseMoreAppsEvent += this.ChartboostManager_didCloseMoreAppsEvent;
        ChartboostAndroidManager.didShowInterstitialEvent += this.ChartboostManagerAndroid_didShowInterstitialEvent;
        ChartboostAndroidManager.didShowMoreAppsEvent += this.ChartboostManager_didShowMoreAppsEvent;
		#endif
    }
    
    #region invterstitals
    public bool SupportsInterstitals { get { return true; } }
    #endregion

    #region video
    public bool SupportsVideos { get { return false; } }
    
    public bool SupportsMoreGames { get { return true; } }
    
    public void SetupForVideos()
    {
        Log.Debug(this, "Invalid call");
    }
    
    public bool IsVideoAvailable()
    {
        Log.Debug(this, "Invalid call");
        return false;
    }
    
    public RewardItem GetRewardItemForShowingVideo()
    {
        Log.Debug(this, "Invalid call");
        return null;
    }
    
    public bool ShowVideo( Action<RewardItem> processRewardItemForShowingVideoAndNotifyHandler )
    {
        Log.Debug(this, "Invalid call");
        return false;
    }
    #endregion

    #region cached interstitials
    public bool CanCacheInterstitials { get { return false; } }
    
    public bool HasCachedInterstitial(AdvertisingPoint advertisingPoint )
    {
        // chartboost doesn't offer a way to tell if a cached item exists, so we have cache it every time we need it
        return true;
    }
    
    public void CacheInterstital(AdvertisingPoint advertisingPoint )
    {
        // chart boost doesn't offer a way to cache ahead of time
    }
    
    public bool ShowInterstitial(AdvertisingPoint advertisingPoint)
    {
        #if UNITY_ANDROID
        ChartboostAndroid.showInterstitial( advertisingPoint.ToString() );
		#endif
        return true;
    }
    #endregion
    
    #region cached more games
    public bool CanCacheMoreGames { get { return true; } }
    
    public bool HasCachedMoreGames()
    {
        return _hasCachedMoreGames;
    }
    
    public bool ShowMoreGames()
    {
        _hasCachedMoreGames = false;
		#if UNITY_ANDROID
        ChartboostAndroid.showMoreApps();
		#endif
        return true;
    }
    
    public void CacheMoreGames()
    {
		#if UNITY_ANDROID
        ChartboostAndroid.cacheMoreApps();
		#endif
        _hasCachedMoreGames = true;
    }
    #endregion

    public void TurnOffAdvertising()
    {
    }
    #endregion
	
    #region chartboost events
    private void ChartboostManagerAndroid_didFailToCacheInterstitialEvent(string location)
    {
        Log.Debug(this, "ChartboostManager_didFailToLoadInterstitialEvent: {0}", location);
    }

    private void ChartboostManagerAndroid_didCacheInterstitialEvent(string location)
    {
        Log.Debug(this, "ChartboostManager_didCacheInterstitialEvent: {0}", location);
    }
    
    private void ChartboostManagerAndroid_didShowInterstitialEvent(string location)
    {
        Log.Debug(this, "ChartboostManager_didShowInterstitialEvent: {0}", location);
    }

    private void ChartboostManager_didFinishInterstitialEvent(string param)
    {
        Log.Debug(this, "ChartboostManager_didFinishInterstitialEvent: {0}", param);
    }

    private void ChartboostManager_didFailToCacheMoreAppsEvent()
    {
        Log.Debug(this, "ChartboostManager_didFailToLoadMoreAppsEvent");
    }
    
    private void ChartboostManager_didFinishMoreAppsEvent(string param)
    {
        Log.Debug(this, "ChartboostManager_didFinishMoreAppsEvent: {0}", param);
    }
    
    private void ChartboostManager_didCacheMoreAppsEvent()
    {
        Log.Debug(this, "ChartboostManager_didCacheMoreAppsEvent");
    }

    private void ChartboostManager_didCloseMoreAppsEvent()
    {
        Log.Debug(this, "ChartboostManager_didCloseMoreAppsEvent");
    }
    
    private void ChartboostManager_didShowMoreAppsEvent()
    {
        Log.Debug(this, "ChartboostManager_didShowMoreAppsEvent");
    }
	#endregion
}
