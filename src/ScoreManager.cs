using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Signs the player in to the platform's leaderboards.
/// </summary>
public class ScoreManager : SingletonMonoBehaviour<ScoreManager>, ISkynetManager {
	
	#region ISkynetManager
	bool ISkynetManager.CanBeInstantiated {
		get { return true; }
	}
	
	void ISkynetManager.SetupPreInstantiation() { }
	#endregion
	
	public bool IsPlayerAuthenticated {
		get { return Social.localUser.authenticated; }
	}
	
	/// <summary>
	/// Answers whether the sign-in succeeded.
	/// </summary>
	public Task<bool> AuthenticatePlayerAsync() {
		TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();
		Log.Debug(this, "Signing in the player");
		Social.localUser.Authenticate(success => {
			Log.Debug(this, "Sign-in {0}", success ? "succeeded" : "failed");
			completion.SetResult(success);
		});
		return completion.Task;
	}
}
