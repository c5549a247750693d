/// <summary>
/// What the game counts; mission tasks complete when a count reaches their target.
/// </summary>
public enum StatisticType {
	GamePlayed,
	RevivesUsed,
	Distance,
	TasksSkipped,
	ItemsPurchased
}
