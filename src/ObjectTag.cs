/// <summary>
/// The scene tags the game reads; None stands for any other tag.
/// </summary>
public enum ObjectTag {
	None,
	Player,
	MainCamera
}
