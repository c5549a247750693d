using UnityEngine;

/// <summary>
/// Plays the tutorial in the first match, and again after it is reset.
/// </summary>
public class TutorialController : SingletonMonoBehaviour<TutorialController> {
	
	private const string TUTORIAL_COMPLETE_KEY = "TUTORIAL_COMPLETE";
	
	public void TryPlayTutorial() {
		if(SettingsManager.GetInt(TUTORIAL_COMPLETE_KEY, 0) == 1) {
			return;
		}
		Log.Debug(this, "Playing the tutorial");
		SettingsManager.SetInt(TUTORIAL_COMPLETE_KEY, 1);
		SettingsManager.Save();
	}
	
	public void ResetTutorials() {
		SettingsManager.SetInt(TUTORIAL_COMPLETE_KEY, 0);
		SettingsManager.Save();
		Log.Debug(this, "Tutorials reset");
	}
}
