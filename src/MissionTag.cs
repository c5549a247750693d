/// <summary>
/// Marks that change how the game behaves while a mission is current.
/// </summary>
public enum MissionTag {
	/// <summary>
	/// No count of newly affordable items is shown.
	/// </summary>
	ItemNotifierNumbersOff
}
