using UnityEngine;

/// <summary>
/// The level of a match; here only the music it plays.
/// </summary>
public class LevelGenerator : SingletonMonoBehaviour<LevelGenerator> {
	
	public string _musicTrackName = "LevelMusic";
	
	public string MusicTrackName {
		get { return _musicTrackName; }
	}
}
