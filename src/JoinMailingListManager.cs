using UnityEngine;

/// <summary>
/// Signs the player up to the game's mailing list on its web page.
/// </summary>
public class JoinMailingListManager : MonoBehaviour
{
    public void JoinMailingList()
    {
        string url = SettingsManager.GetString("MAILING_LIST_URL", "http://news.example/join");
        Log.Debug(this, "Joining the mailing list at {0}", url);
        Application.OpenURL(url);
    }
}
