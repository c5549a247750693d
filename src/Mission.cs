/*
 * A mission is built from its number and one parsed data table. The number also forms the key that
 * names its tasks and its saved reward flag. Completion and rewards of single tasks come from the
 * MissionTask objects. Whether the mission itself was rewarded is read from settings and written
 * back with an immediate save.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A mission: three tasks, and what completing them gives.
/// </summary>
public class Mission {
	
	private readonly string _key;
	
	public Mission(int number, Hashtable data) {
		// Mission 3 gives MISSION_3, its tasks MISSION_3_TASK_0 onwards, and the flag
		// MISSION_3_REWARDED.
		_key = "MISSION_" + number;
		Number = number;
		// A missing Name gives null here; a value that is not a string makes the cast throw.
		NameKey = (string)data["Name"];
		TaskSkipCost = data.GetValueAsInteger("TaskSkipCost");
		RewardItem = data.GetValueAsEnum<ItemType>("RewardItem", ItemType.None);
		// A missing level or amount defaults to 0, and an amount of 0 makes HasRewardCurrency
		// false.
		RewardItemLevel = data.ContainsKey("RewardItemLevel") ? data.GetValueAsInteger("RewardItemLevel") : 0;
		RewardCurrencyType = data.GetValueAsEnum<CurrencyType>("RewardCurrencyType", CurrencyType.Coins);
		RewardCurrencyAmount = data.ContainsKey("RewardCurrencyAmount") ? data.GetValueAsInteger("RewardCurrencyAmount") : 0;
		// A missing entry means local; a present one must be a boolean or the cast throws.
		IsLocalMission = !data.ContainsKey("IsLocalMission") || (bool)data["IsLocalMission"];
		Tags = new List<MissionTag>();
		if(data.ContainsKey("Tags")) {
			foreach(string tag in data.GetValueAsArrayList("Tags")) {
				// Tag names match MissionTag ignoring case; an unknown name throws.
				Tags.Add((MissionTag)System.Enum.Parse(typeof(MissionTag), tag, true));
			}
		}
		Tasks = new List<MissionTask>();
		// Task order in the data gives the index in each task key.
		ArrayList tasks = data.GetValueAsArrayList("Tasks");
		for(int i = 0; i < tasks.Count; i++) {
			Tasks.Add(new MissionTask(_key + "_TASK_" + i, tasks.GetValueAsHashtable(i)));
		}
	}
	
	public int Number { get; private set; }
	public string NameKey { get; private set; }
	public IList<MissionTask> Tasks { get; private set; }
	public IList<MissionTag> Tags { get; private set; }
	public int TaskSkipCost { get; private set; }
	public ItemType RewardItem { get; private set; }
	public int RewardItemLevel { get; private set; }
	public CurrencyType RewardCurrencyType { get; private set; }
	public int RewardCurrencyAmount { get; private set; }
	public bool IsLocalMission { get; private set; }
	
	public string Name {
		get { return SingletonMonoBehaviour<LocalizationManager>.instance.Get(NameKey); }
	}
	
	public bool HasRewardItem {
		get { return RewardItem != ItemType.None; }
	}
	
	public bool HasRewardCurrency {
		get { return RewardCurrencyAmount > 0; }
	}
	
	public bool IsComplete {
		// A mission with no tasks counts as complete.
		get { return Tasks.All(task => task.IsComplete); }
	}
	
	public bool HasUnrewardedTasks {
		get { return Tasks.Any(task => task.IsComplete && !task.HasPlayerBeenRewarded); }
	}
	
	/// <summary>
	/// A task that asks the player to skip a task, which is not yet done.
	/// </summary>
	public bool HasAnIncompleteSkipTaskTask {
		get { return Tasks.Any(task => task.StatisticType == StatisticType.TasksSkipped && !task.IsComplete); }
	}
	
	public bool HasPlayerBeenRewarded {
		// Only a stored 1 counts as rewarded; the default 0 covers a mission never saved.
		get { return SettingsManager.GetInt(_key + "_REWARDED", 0) == 1; }
		set {
			SettingsManager.SetInt(_key + "_REWARDED", value ? 1 : 0);
			// Each set saves the settings at once.
			SettingsManager.Save();
		}
	}
}
