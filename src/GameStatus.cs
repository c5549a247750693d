using UnityEngine;

/// <summary>
/// The state of play: starting, pausing, the player falling, reviving and ending a match, and
/// which menu each leads to. The level itself calls PlayerFell when the player falls.
/// </summary>
public class GameStatus : SingletonMonoBehaviour<GameStatus> {
	
	public enum State {
		Menu,
		Playing,
		Paused,
		Fallen,
		Ended
	}
	
	/// <summary>
	/// Revives allowed in one match.
	/// </summary>
	public int _maxRevivesPerGame = 3;
	/// <summary>
	/// Difficulty, in percent, gained each second of play.
	/// </summary>
	public float _difficultyPerSecond = 1f;
	
	private int _revivesThisGame;
	private float _playTime;
	
	public static ItemType MatchWeapon { get; set; }
	public static GameMode GameMode { get; set; }
	
	static GameStatus() {
		MatchWeapon = ItemType.WeaponBat;
		GameMode = GameMode.Endless;
	}
	
	public State CurrentState { get; private set; }
	
	/// <summary>
	/// The match's difficulty in percent, rising with the time played.
	/// </summary>
	public float Difficulty {
		get { return Mathf.Min(100f, _playTime * _difficultyPerSecond); }
	}
	
	/// <summary>
	/// Whether the fallen player may still be revived in this match.
	/// </summary>
	public bool AllowRevive {
		get { return CurrentState == State.Fallen && _revivesThisGame < _maxRevivesPerGame; }
	}
	
	private void Update() {
		if(CurrentState == State.Playing) {
			_playTime += Time.deltaTime;
		}
	}
	
	private void OnApplicationPause(bool didPause) {
		if(didPause && CurrentState == State.Playing) {
			PauseGame();
		}
	}
	
	public void StartGame() {
		CurrentState = State.Playing;
		_revivesThisGame = 0;
		_playTime = 0f;
		Log.Debug(this, "Starting a {0} game with {1}", GameMode, MatchWeapon);
		SingletonMonoBehaviour<StatisticsManager>.instance.IncrementStatistic(StatisticType.GamePlayed);
		SingletonMonoBehaviour<TutorialController>.instance.TryPlayTutorial();
		MenuPageManager.HideCurrentMenu();
		string musicTrackName = SingletonMonoBehaviour<LevelGenerator>.instance.MusicTrackName;
		if(AudioController.IsMusicEnabled() && !AudioController.IsPlaying(musicTrackName)) {
			AudioController.PlayMusic(musicTrackName);
		}
	}
	
	public void PauseGame() {
		if(CurrentState != State.Playing) {
			return;
		}
		CurrentState = State.Paused;
		Log.Debug(this, "Game paused");
		MenuPageManager.ShowMenu("Paused");
	}
	
	public void UnpauseGame() {
		if(CurrentState != State.Paused) {
			return;
		}
		CurrentState = State.Playing;
		Log.Debug(this, "Game unpaused");
		MenuPageManager.HideCurrentMenu();
	}
	
	/// <summary>
	/// Called by the level when the player falls, with the distance run: play stops and the mission
	/// results show.
	/// </summary>
	public void PlayerFell(string distance) {
		if(CurrentState != State.Playing) {
			return;
		}
		CurrentState = State.Fallen;
		int metres = string.IsNullOrEmpty(distance) ? 0 : int.Parse(distance);
		Log.Debug(this, "The player fell after {0}m", metres);
		if(metres > 0) {
			SingletonMonoBehaviour<StatisticsManager>.instance.IncrementStatistic(StatisticType.Distance, metres);
		}
		MenuPageManager.ShowMenu("Mission");
	}
	
	public void ReviveGame() {
		if(CurrentState != State.Fallen) {
			return;
		}
		CurrentState = State.Playing;
		_revivesThisGame++;
		Log.Debug(this, "Revived ({0} this game)", _revivesThisGame);
		SingletonMonoBehaviour<StatisticsManager>.instance.IncrementStatistic(StatisticType.RevivesUsed);
		MenuPageManager.HideCurrentMenu();
	}
	
	/// <summary>
	/// Ends the match; the game over page shows when asked.
	/// </summary>
	public void EndGame(bool showGameOver) {
		if(CurrentState == State.Ended || CurrentState == State.Menu) {
			return;
		}
		CurrentState = State.Ended;
		Log.Debug(this, "Game ended after {0:f1} seconds", _playTime);
		if(showGameOver) {
			MenuPageManager.ShowMenu("GameOver");
		}
	}
	
	public void RestartGame() {
		EndGame(false);
		StartGame();
	}
	
	public void ExitGame() {
		EndGame(false);
		CurrentState = State.Menu;
		MenuPageManager.HideCurrentMenu();
		MenuPageManager.ShowMenu("Main");
	}
}
