/// <summary>
/// The loader of the game's manager prefabs (settings update, localization, purchases, ads,
/// statistics, missions, performance), created once and kept across scenes.
/// </summary>
public class SkynetMultiLevelGameObjectManager : MultiLevelGameObjectManager {
}
