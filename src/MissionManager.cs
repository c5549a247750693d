using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The missions, played one after another from the bundled missions data, and the player level
/// they raise. Progress is kept in settings; tasks complete as the statistics rise.
/// </summary>
public class MissionManager : SingletonMonoBehaviour<MissionManager>, ISkynetManager {
	
	public const int MISSION_TASK_MIN_MAX = 3;
	
	public TextAsset _missions;
	
	private List<Hashtable> _missionData;
	private List<string> _playerLevelNames;
	private Mission _currentMission;
	
	#region ISkynetManager
	bool ISkynetManager.CanBeInstantiated {
		get { return true; }
	}
	
	void ISkynetManager.SetupPreInstantiation() { }
	#endregion
	
	protected override void Awake() {
		base.Awake();
		TextAsset missions = _missions != null ? _missions : (TextAsset)Resources.Load("missions", typeof(TextAsset));
		Hashtable data = missions.text.hashtableFromJson();
		_missionData = data.GetValueAsArrayList("Missions").Cast<Hashtable>().ToList();
		_playerLevelNames = data.GetValueAsArrayList("PlayerLevelNames").Cast<string>().ToList();
		StatisticsManager.OnStatisticIncremented += StatisticsManager_OnStatisticIncremented;
	}
	
	private void OnDestroy() {
		StatisticsManager.OnStatisticIncremented -= StatisticsManager_OnStatisticIncremented;
	}
	
	private void StatisticsManager_OnStatisticIncremented(StatisticType statisticType) {
		foreach(MissionTask task in CurrentMission.Tasks.Where(t => t.StatisticType == statisticType)) {
			task.TryComplete();
		}
	}
	
	#region Missions
	private int CurrentMissionNumber {
		get { return Mathf.Min(SettingsManager.GetInt("MISSION_CURRENT", 0), _missionData.Count - 1); }
		set { SettingsManager.SetInt("MISSION_CURRENT", value); }
	}
	
	public Mission CurrentMission {
		get {
			if(_currentMission == null || _currentMission.Number != CurrentMissionNumber) {
				_currentMission = new Mission(CurrentMissionNumber, _missionData[CurrentMissionNumber]);
			}
			return _currentMission;
		}
	}
	
	public IList<MissionTag> MissionTags {
		get { return CurrentMission.Tags; }
	}
	
	public bool HasAnIncompleteSkipTaskTask {
		get { return CurrentMission.HasAnIncompleteSkipTaskTask; }
	}
	
	/// <summary>
	/// A task that asks the player to buy in the store, which is not yet done.
	/// </summary>
	public bool HasAnIncompleteVisitStoreTask {
		get { return CurrentMission.Tasks.Any(task => task.StatisticType == StatisticType.ItemsPurchased && !task.IsComplete); }
	}
	
	/// <summary>
	/// Moves on to the next mission; false when the current one is the last.
	/// </summary>
	public bool TryLoadNextMission() {
		if(CurrentMissionNumber + 1 >= _missionData.Count) {
			Log.Debug(this, "No mission after {0}", CurrentMission.Name);
			return false;
		}
		CurrentMissionNumber = CurrentMissionNumber + 1;
		SettingsManager.Save();
		Log.Debug(this, "Loaded mission {0}: {1}", CurrentMissionNumber + 1, CurrentMission.Name);
		return true;
	}
	
	/// <summary>
	/// The first mission reward item, from the current mission on, that the player does not own yet.
	/// </summary>
	public MissionRewardData GetNextMissionRewardItem() {
		PurchaseManager purchaseManager = SingletonMonoBehaviour<PurchaseManager>.instance;
		for(int number = CurrentMissionNumber; number < _missionData.Count; number++) {
			Mission mission = number == CurrentMissionNumber ? CurrentMission : new Mission(number, _missionData[number]);
			if(!mission.HasRewardItem) {
				continue;
			}
			bool isOwned = mission.RewardItem.GetIsUpgradable()
				? purchaseManager.GetIsPurchased(mission.RewardItem, mission.RewardItemLevel)
				: purchaseManager.GetIsPurchased(mission.RewardItem);
			if(!isOwned) {
				return new MissionRewardData(number, mission.RewardItem, mission.RewardItemLevel);
			}
		}
		return null;
	}
	
	/// <summary>
	/// Reads the progress again, as after it was deleted.
	/// </summary>
	public void Reset() {
		_currentMission = null;
		Log.Debug(this, "Missions reset to {0}", CurrentMission.Name);
	}
	#endregion
	
	#region Player Level
	public int PlayerLevel {
		get { return SettingsManager.GetInt("PLAYER_LEVEL", 1); }
		set {
			SettingsManager.SetInt("PLAYER_LEVEL", value);
			SettingsManager.Save();
		}
	}
	
	public string PlayerLevelName {
		get { return SingletonMonoBehaviour<LocalizationManager>.instance.Get(_playerLevelNames[Mathf.Clamp(PlayerLevel - 1, 0, _playerLevelNames.Count - 1)]); }
	}
	#endregion
}
