using UnityEngine;

/// <summary>
/// Turns the music on or off when released, and shows which.
/// </summary>
public class MenuPageButtonSoundMusicToggle : MonoBehaviour
{
    public UISprite _icon;

    private void Start()
    {
        Refresh();
    }

    private void OnPressUp()
    {
        AudioController.EnableMusic(!AudioController.IsMusicEnabled());
        Refresh();
    }

    private void Refresh()
    {
        _icon.spriteName = AudioController.IsMusicEnabled() ? "MusicOn" : "MusicOff";
    }
}
