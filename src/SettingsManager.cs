using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Settings read by key: remote values from the settings server win over local values, which are
/// kept in PlayerPrefs. The remote values are kept in PlayerPrefs too, so they last until the next update.
/// </summary>
public static class SettingsManager {
	
	private const string REMOTE_SETTINGS_KEY = "SETTINGS_REMOTE";
	private const string SETTING_UPDATE_ID_KEY = "SETTINGS_UPDATE_ID";
	
	private static Hashtable _remoteSettings;
	private static string _remoteSettingsJson;
	
	#region Remote Settings
	
	private static Hashtable RemoteSettings {
		get {
			if(_remoteSettings == null) {
				_remoteSettingsJson = PlayerPrefs.GetString(REMOTE_SETTINGS_KEY);
				_remoteSettings = _remoteSettingsJson.hashtableFromJson() ?? new Hashtable();
			}
			return _remoteSettings;
		}
	}
	
	/// <summary>
	/// Changes whenever new remote settings are stored.
	/// </summary>
	public static string SettingUpdateId {
		get { return PlayerPrefs.GetInt(SETTING_UPDATE_ID_KEY).ToString(CultureInfo.InvariantCulture); }
	}
	
	/// <summary>
	/// Replaces the remote settings with a JSON object of the settings server; false when the text is not one.
	/// </summary>
	public static bool SetRemoteSettings(string json) {
		Hashtable settings = json.hashtableFromJson();
		if(settings == null) {
			return false;
		}
		_remoteSettings = settings;
		_remoteSettingsJson = json;
		PlayerPrefs.SetString(REMOTE_SETTINGS_KEY, json);
		PlayerPrefs.SetInt(SETTING_UPDATE_ID_KEY, PlayerPrefs.GetInt(SETTING_UPDATE_ID_KEY) + 1);
		PlayerPrefs.Save();
		return true;
	}
	
	/// <summary>
	/// A remote value as text: strings as they are, numbers and booleans invariantly, objects and arrays as JSON.
	/// </summary>
	private static bool TryGetRemote(string key, out string value) {
		value = null;
		if(!RemoteSettings.ContainsKey(key)) {
			return false;
		}
		object remote = RemoteSettings[key];
		if(remote is IEnumerable && !(remote is string)) {
			value = System.Text.Json.JsonSerializer.Serialize(remote);
		} else if(remote is bool) {
			value = (bool)remote ? "1" : "0";
		} else {
			value = Convert.ToString(remote, CultureInfo.InvariantCulture);
		}
		return true;
	}
	
	#endregion
	
	#region Get and Set
	
	public static string GetString(string key, string defaultValue = null) {
		string remote;
		if(TryGetRemote(key, out remote)) {
			return remote;
		}
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
	}
	
	public static int GetInt(string key, int defaultValue = 0) {
		string remote;
		int value;
		if(TryGetRemote(key, out remote) && int.TryParse(remote, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
			return value;
		}
		return PlayerPrefs.GetInt(key, defaultValue);
	}
	
	public static float GetFloat(string key, float defaultValue = 0f) {
		string remote;
		float value;
		if(TryGetRemote(key, out remote) && float.TryParse(remote, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
			return value;
		}
		return PlayerPrefs.GetFloat(key, defaultValue);
	}
	
	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}
	
	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}
	
	/// <summary>
	/// Writes the settings to storage; the remote values too unless told otherwise.
	/// </summary>
	public static void Save(bool includeRemoteSettings = true) {
		if(includeRemoteSettings && !string.IsNullOrEmpty(_remoteSettingsJson)) {
			PlayerPrefs.SetString(REMOTE_SETTINGS_KEY, _remoteSettingsJson);
		}
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Deletes every local value; the remote values stay in use until the next start.
	/// </summary>
	public static void DeleteAll() {
		PlayerPrefs.DeleteAll();
	}
	
	#endregion
	
	#region Typed Settings
	
	public static bool AdvertisingEnabled {
		get { return GetInt("ADVERTISING_ENABLED", 1) == 1; }
	}
	
	public static bool IsPaidApp {
		get { return GetInt("IS_PAID_APP", 0) == 1; }
	}
	
	public static AdvertisingSystem AdvertisingSystemInterstitial {
		get { return GetAdvertisingSystem("ADVERTISING_SYSTEM_INTERSTITIAL"); }
	}
	
	public static AdvertisingSystem AdvertisingSystemVideo {
		get { return GetAdvertisingSystem("ADVERTISING_SYSTEM_VIDEO"); }
	}
	
	public static AdvertisingSystem AdvertisingSystemMoreScreen {
		get { return GetAdvertisingSystem("ADVERTISING_SYSTEM_MORE_SCREEN"); }
	}
	
	/// <summary>
	/// Seconds that must pass between two interstitials.
	/// </summary>
	public static float AdvertisingInterstitialShowFrequency {
		get { return GetFloat("ADVERTISING_INTERSTITIAL_SHOW_FREQUENCY", 180f); }
	}
	
	/// <summary>
	/// Seconds to wait for an interstitial to be cached before giving up.
	/// </summary>
	public static float AdvertisingInterstitialCacheTimeout {
		get { return GetFloat("ADVERTISING_INTERSTITIAL_CACHE_TIMEOUT", 5f); }
	}
	
	/// <summary>
	/// Seconds after the install during which no interstitial shows.
	/// </summary>
	public static int AdvertisingInterstitialDelayFromGameInstall {
		get { return GetInt("ADVERTISING_INTERSTITIAL_DELAY_FROM_GAME_INSTALL", 0); }
	}
	
	public static bool AdvertisingShowGameRelaunchInterstitial {
		get { return GetInt("ADVERTISING_SHOW_GAME_RELAUNCH_INTERSTITIAL", 1) == 1; }
	}
	
	public static bool GameLaunchInterstialAffectsShowFrequency {
		get { return GetInt("GAME_LAUNCH_INTERSTITIAL_AFFECTS_SHOW_FREQUENCY", 0) == 1; }
	}
	
	/// <summary>
	/// When the game was first started, recorded then.
	/// </summary>
	public static DateTime InstalledDate {
		get {
			if(!PlayerPrefs.HasKey("INSTALLED_DATE")) {
				SetInt("INSTALLED_DATE", EvlanixMath.GetUTCNowSeconds());
				Save();
			}
			return EvlanixMath.UTCSecondsToDateTime(GetInt("INSTALLED_DATE"));
		}
	}
	
	public static string InstalledVersion {
		get { return GetString("INSTALLED_VERSION", "1.0"); }
	}
	
	public static bool ButtonJoinMailingListEnabled {
		get { return GetInt("BUTTON_JOIN_MAILING_LIST_ENABLED", 1) == 1; }
	}
	
	/// <summary>
	/// Asks the player to rate the game, and opens its store page on yes.
	/// </summary>
	public static void ShowRateGameDialog() {
		MessageBox.Show("PROMPT_RATE_GAME_MESSAGE", "PROMPT_RATE_GAME_TITLE", MessageBoxButtonStyle.YesNo, result => {
			if(result) {
				Application.OpenURL(GetString("RATE_GAME_URL", "http://store.example/game"));
			}
		});
	}
	
	private static AdvertisingSystem GetAdvertisingSystem(string key) {
		AdvertisingSystem advertisingSystem;
		return EnumUtil.TryParse(GetString(key, string.Empty), out advertisingSystem) ? advertisingSystem : AdvertisingSystem.None;
	}
	
	public static int MoreGamesNotifierNumberMinHideDays {
		get { return GetInt("MORE_GAMES_NOTIFIER_NUMBER_MIN_HIDE_DAYS", 1); }
	}
	
	/// <summary>
	/// The swipe code (U, D, L, R) that turns god mode on; empty turns it off.
	/// </summary>
	public static string GodModeGestureSequence {
		get { return GetString("GOD_MODE_GESTURE_SEQUENCE", string.Empty); }
	}
	
	#endregion
}
