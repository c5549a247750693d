using System.Collections;
using UnityEngine;

/// <summary>
/// One task of a mission: a statistic to bring to a target since the mission began. Its state is
/// kept in settings.
/// </summary>
public class MissionTask {
	
	private readonly string _key;
	
	public MissionTask(string key, Hashtable data) {
		_key = key;
		StatisticType = data.GetValueAsEnum<StatisticType>("Statistic", StatisticType.GamePlayed);
		Target = data.GetValueAsInteger("Target");
		TextKey = (string)data["Text"];
	}
	
	public StatisticType StatisticType { get; private set; }
	public int Target { get; private set; }
	public string TextKey { get; private set; }
	
	/// <summary>
	/// What the task asks, with its target.
	/// </summary>
	public string Text {
		get { return SingletonMonoBehaviour<LocalizationManager>.instance.GetEx(TextKey, true, Target).text; }
	}
	
	/// <summary>
	/// How far the statistic is, up to the target.
	/// </summary>
	public int Progress {
		get { return IsComplete ? Target : Mathf.Min(Target, SingletonMonoBehaviour<StatisticsManager>.instance.GetStatistic(StatisticType, StatisticStoreType.Current)); }
	}
	
	public bool IsComplete {
		get { return SettingsManager.GetInt(_key + "_COMPLETE", 0) == 1; }
		private set { SettingsManager.SetInt(_key + "_COMPLETE", value ? 1 : 0); }
	}
	
	public bool HasPlayerBeenRewarded {
		get { return SettingsManager.GetInt(_key + "_REWARDED", 0) == 1; }
		set {
			SettingsManager.SetInt(_key + "_REWARDED", value ? 1 : 0);
			SettingsManager.Save();
		}
	}
	
	/// <summary>
	/// Completes the task once its statistic reaches the target, or at once when forced, as when the
	/// player pays to skip it; a skip is counted.
	/// </summary>
	public bool TryComplete(bool force = false) {
		if(IsComplete) {
			return false;
		}
		if(!force && SingletonMonoBehaviour<StatisticsManager>.instance.GetStatistic(StatisticType, StatisticStoreType.Current) < Target) {
			return false;
		}
		IsComplete = true;
		SettingsManager.Save();
		Log.Debug(this, "Task complete: {0}{1}", Text, force ? " (skipped)" : string.Empty);
		if(force) {
			SingletonMonoBehaviour<StatisticsManager>.instance.IncrementStatistic(StatisticType.TasksSkipped);
		}
		return true;
	}
}
