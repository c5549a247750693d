/// <summary>
/// The item a mission gives, and which mission (counted from 0) gives it.
/// </summary>
public class MissionRewardData {
	
	public MissionRewardData(int missionNumber, ItemType rewardItem, int rewardItemLevel) {
		MissionNumber = missionNumber;
		RewardItem = rewardItem;
		RewardItemLevel = rewardItemLevel;
	}
	
	public int MissionNumber { get; private set; }
	public ItemType RewardItem { get; private set; }
	public int RewardItemLevel { get; private set; }
}
