using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's counts, kept in settings and cached in memory.
/// </summary>
public class StatisticsManager : SingletonMonoBehaviour<StatisticsManager>, ISkynetManager {
	
	/// <summary>
	/// Raised after a count rises.
	/// </summary>
	public static Action<StatisticType> OnStatisticIncremented;
	
	private readonly Dictionary<string, int> _cache = new Dictionary<string, int>();
	
	#region ISkynetManager
	bool ISkynetManager.CanBeInstantiated {
		get { return true; }
	}
	
	void ISkynetManager.SetupPreInstantiation() { }
	#endregion
	
	private static string GetKey(StatisticType statisticType, StatisticStoreType storeType) {
		return string.Format("STATISTIC_{0}_{1}", storeType, statisticType).ToUpper();
	}
	
	public int GetStatistic(StatisticType statisticType, StatisticStoreType storeType) {
		string key = GetKey(statisticType, storeType);
		int value;
		if(!_cache.TryGetValue(key, out value)) {
			value = SettingsManager.GetInt(key, 0);
			_cache[key] = value;
		}
		return value;
	}
	
	/// <summary>
	/// Adds to the current and the total count.
	/// </summary>
	public void IncrementStatistic(StatisticType statisticType, int amount = 1) {
		foreach(StatisticStoreType storeType in new[] { StatisticStoreType.Current, StatisticStoreType.Total }) {
			string key = GetKey(statisticType, storeType);
			_cache[key] = GetStatistic(statisticType, storeType) + amount;
			SettingsManager.SetInt(key, _cache[key]);
		}
		SettingsManager.Save();
		Log.Debug(this, "{0} is now {1} (total {2})", statisticType, GetStatistic(statisticType, StatisticStoreType.Current), GetStatistic(statisticType, StatisticStoreType.Total));
		ZensaLor.ActionUtils.TryCall(OnStatisticIncremented, statisticType);
	}
	
	/// <summary>
	/// Starts the current counts again from zero, as for a new mission.
	/// </summary>
	public void ResetCurrentStatistics() {
		foreach(StatisticType statisticType in Enum.GetValues(typeof(StatisticType))) {
			string key = GetKey(statisticType, StatisticStoreType.Current);
			_cache[key] = 0;
			SettingsManager.SetInt(key, 0);
		}
		SettingsManager.Save();
	}
	
	/// <summary>
	/// Drops the cached counts, so they are read from the settings again.
	/// </summary>
	public void FlushStatisticsCache() {
		_cache.Clear();
	}
}
