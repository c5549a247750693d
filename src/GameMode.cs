/// <summary>
/// The ways a match can be played.
/// </summary>
public enum GameMode {
	Endless,
	TimeAttack
}

public static class GameModeExtensions {
	
	public static IconType GetIcon(this GameMode gameMode) {
		return gameMode == GameMode.TimeAttack ? IconType.GameModeTimeAttack : IconType.GameModeEndless;
	}
}
