using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// At start-up fetches the remote settings from the settings server and stores them. The local
/// setting SETTINGS_URL, when set, points the request elsewhere.
/// </summary>
public class SettingsUpdateManager : MonoBehaviour {
	
	#region Events
	public static Action OnSettingsUpdated;
	public static Action OnSettingsNotUpdated;
	#endregion
	
	public string _settingsUrl = "http://settings.example/settings.json";
	
	private void Start() {
		StartCoroutine(UpdateSettings());
	}
	
	private IEnumerator UpdateSettings() {
		string url = SettingsManager.GetString("SETTINGS_URL", _settingsUrl);
		Log.Debug(this, "Requesting settings from {0}", url);
		WWW www = new WWW(url);
		yield return www;
		
		if(string.IsNullOrEmpty(www.error) && SettingsManager.SetRemoteSettings(www.text)) {
			Log.Debug(this, "Settings updated, update id {0}", SettingsManager.SettingUpdateId);
			ZensaLor.ActionUtils.TryCall(OnSettingsUpdated);
		} else {
			Log.Warning(this, "Settings not updated: {0}", string.IsNullOrEmpty(www.error) ? "invalid settings" : www.error);
			ZensaLor.ActionUtils.TryCall(OnSettingsNotUpdated);
		}
	}
}
