/// <summary>
/// A manager that SingletonMonoBehaviour may create on first use when none exists yet.
/// </summary>
public interface ISkynetManager {
	
	/// <summary>
	/// Whether the manager may be created on demand rather than being expected in a scene.
	/// </summary>
	bool CanBeInstantiated { get; }
	
	/// <summary>
	/// Called on the new instance before it awakes.
	/// </summary>
	void SetupPreInstantiation();
}
