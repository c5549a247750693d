/*
 * Keeps a static lookup from ItemType to ItemTypeData, filled by parsing a JSON array of objects.
 * Rebuild prefers the remote configuration string from SettingsManager and falls back to the given
 * TextAsset's text. A settings update triggers a rebuild only when remote text is present. Parsing
 * runs as a background coroutine that holds a lock on the dictionary for the whole clear-and-fill,
 * and GetItemTypeData takes the same lock, so readers wait rather than see a half-built table.
 * IsLoaded is shared by all instances and is false from the start of a rebuild until the parse
 * finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ZensaLor;

public class ItemTypeDataStore {
	
	/// <summary>
	/// Every new instance subscribes again to settings updates and sets the shared IsLoaded back to
	/// false.
	/// </summary>
	public ItemTypeDataStore() {
		SettingsUpdateManager.OnSettingsUpdated += SettingsUpdateManager_OnSettingsUpdated;
		IsLoaded = false;
	}
	
	private const string REMOTE_CONFIGURATION_KEY = "ITEM_TYPE_DATA_CONFIGURATION"; 
	
	public static bool IsLoaded { get; private set; }
	
	private static Dictionary<ItemType, ItemTypeData> _dataStore = new Dictionary<ItemType, ItemTypeData>();
	
	public void Rebuild(TextAsset textAsset) {
		// Remote text wins whenever it is non-empty, even if the TextAsset holds different data.
		string remoteConfigurationText = SettingsManager.GetString(REMOTE_CONFIGURATION_KEY);
		if(!string.IsNullOrEmpty(remoteConfigurationText)) {
			Log.Debug(this, "Rebuilding ItemTypeData configuration from remote configuration...");
			RebuildInternal(remoteConfigurationText);
		} else {
			Log.Debug(this, "Rebuilding ItemTypeData configuration from local configuration...");
			RebuildInternal(textAsset.text);
		}
	}
	
	/// <summary>
	/// Unlike Rebuild, this keeps the current table when no remote text exists, because it has no
	/// local text to fall back on.
	/// </summary>
	private void SettingsUpdateManager_OnSettingsUpdated() {
		string remoteConfigurationText = SettingsManager.GetString(REMOTE_CONFIGURATION_KEY);
		if(!string.IsNullOrEmpty(remoteConfigurationText)) {
			Log.Debug(this, "Settings update detected with remote ItemTypeData configuration, rebuilding store...");
			RebuildInternal(remoteConfigurationText);
		}
	}
	
	private void RebuildInternal(string jsonText) {
		// Taking and releasing the lock at once makes the caller wait for any thread that
		// currently holds it before the coroutine is queued.
		lock(_dataStore) {}
		CoroutineManager.StartCoroutine(this, CoroutineManager.ThreadType.Background, RebuildInternalBackground(jsonText));
	}
	
	private IEnumerator RebuildInternalBackground(string jsonText) {
		int elementIndex = 0;
		int elementsSkipped = 0;
		// The lock covers the clear and the whole parse. No yield return happens inside it, so the
		// lock is held for the full rebuild.
		lock(_dataStore) {
			IsLoaded = false;
			_dataStore.Clear();
			
			try {
				ArrayList jsonData = MiniJsonExtensions.arrayListFromJson(jsonText);
				foreach(Hashtable item in jsonData) {
					ItemTypeData data = new ItemTypeData(item);
					// The first valid entry for an ItemType wins, and later duplicates are counted
					// as skipped. Invalid entries are also skipped and logged with their index.
					if(data.IsValid && !_dataStore.ContainsKey(data.ItemType)) {
						_dataStore.Add(data.ItemType, data);
					} else if(data.IsValid) {
						Log.Warning(this, "Found duplicate ItemTypeData entry for ItemType {0}, ignoring...", data.ItemType);
						elementsSkipped++;
					} else {
						Log.Error(this, "Failed parsing ItemTypeData ArrayList json on element index {0}, data was {1}", elementIndex, item.ToStringEx());
						elementsSkipped++;
					}
					elementIndex++;
				}
			} catch(Exception ex) {
				Log.Error(this, "Error parsing ItemTypeData ArrayList json on element index {0}: {1}", elementIndex, ex);
				yield break;
			}
            IsLoaded = true;
		}
		// For example, 5 elements with one duplicate and one invalid entry log 3 loaded out of 5.
		Log.Debug(this, "Succesfully loaded {0:N0} ItemTypeData configuration items out of {1:N0} elements", (elementIndex - elementsSkipped), elementIndex);
		yield break;
	}
	
	/// <summary>
	/// Returns null for a type with no entry, and blocks while a rebuild holds the lock.
	/// </summary>
	public static ItemTypeData GetItemTypeData(ItemType itemType) {
		lock(_dataStore) {
			ItemTypeData entry = null;
			return _dataStore.TryGetValue(itemType, out entry) ? entry : null;
		}
	}
	
}
