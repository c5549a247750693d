// Stand-in for the Audio Toolkit's AudioController: a device stand-in that plays nothing, logs what
// it was asked to play and keeps the music state.
using System.Collections.Generic;
using Stubs;

public static class AudioController
{
	private static readonly HashSet<string> _playing = new HashSet<string>();
	private static string _music;
	private static bool _musicEnabled = true;

	public static void Play(string audioID)
	{
		Host.Print("Audio: play " + audioID);
	}

	public static void PlayMusic(string audioID)
	{
		if(_music != null) _playing.Remove(_music);
		_music = audioID;
		_playing.Add(audioID);
		Host.Print("Audio: music " + audioID);
	}

	public static void StopMusic(float fadeOut = 0f)
	{
		if(_music != null) _playing.Remove(_music);
		_music = null;
		Host.Print("Audio: music stopped");
	}

	public static bool IsPlaying(string audioID) { return _playing.Contains(audioID); }

	public static bool IsMusicEnabled() { return _musicEnabled; }

	public static void EnableMusic(bool enable)
	{
		_musicEnabled = enable;
		if(!enable) StopMusic();
		Host.Print("Audio: music " + (enable ? "enabled" : "disabled"));
	}
}
