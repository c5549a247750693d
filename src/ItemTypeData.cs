/*
 * Builds one item type's definition from a parsed JSON hashtable. The top-level fields are read
 * first, then each entry of the "Levels" array becomes a Level through Level.FromHashTable. Each
 * phase catches any exception, logs the key being read (and the level index for levels), and
 * returns early. IsValid is then left false, so callers should check it before using the data.
 */
using UnityEngine;
using System.Collections;


public class ItemTypeData
{
	public class Level
	{


        private Level()
        {
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public int Cost { get; private set; }
        public CurrencyType CurrencyType { get; private set; }
        public IconType Icon { get; private set; }

        /// <summary>
        /// Assigning currentKey before each lookup means that, if a cast or conversion throws, the
        /// caller's out variable still names the key that failed.
        /// </summary>
        public static Level FromHashTable(Hashtable levelData, out string currentKey)
        {
            return new Level
            {
                Name = LocalizationManager.instance.GetWithLineFeeds((string)levelData[currentKey = "Name"]),
                Description = LocalizationManager.instance.GetWithLineFeeds((string)levelData[currentKey = "Description"]),
                Cost = levelData.GetValueAsInteger(currentKey = "Cost"),
                CurrencyType = levelData.GetValueAsEnum<CurrencyType>(currentKey = "CurrencyType", CurrencyType.Coins),
                Icon = levelData.GetValueAsEnum<IconType>(currentKey = "Icon", IconType.None)
            };
        }
	}

    public ItemTypeData(Hashtable jsonData)
    {
        IsValid = false;
        // Each lookup below assigns key, so the catch block can report which key was being read.
        string key = null;
        ArrayList levelData;
        try
        {
            ItemType = jsonData.GetValueAsEnum<ItemType>(key = "ItemType", global::ItemType.None);
            Category = jsonData.GetValueAsEnum<ItemTypeCategory>(key = "Category", ItemTypeCategory.None);
            // A direct cast, so a missing or non-bool value throws and is caught below.
            IsConsumable = (bool)jsonData[key = "IsConsumable"];
            levelData = jsonData.GetValueAsArrayList(key = "Levels");
        }
        catch (System.Exception ex)
        {
            Log.Error(this, "Error parsing ItemTypeData json on key '{0}':\n{1}", key, ex);
            return;
        }

        var i = 0;
        try
        {
            Levels = new Level[levelData.Count];
            // i is declared outside the try so the catch can log the failing level index.
            for (i = 0; i < levelData.Count; i++)
            {
                var curLevelData = levelData.GetValueAsHashtable(i);
                var lvl = Level.FromHashTable(curLevelData, out key);
                Levels[i] = lvl;
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(this, "Error parsing ItemTypeData.Level json on key '{0}' and index '{1}':\n{2}", key, i, ex);
            return;
        }
        // Reached only when both phases finish without an exception.
        IsValid = true;
        Log.Debug(this, "Succesfully loaded ItemTypeData for {0}", ItemType);
    }

    public ItemType ItemType { get; private set; }
    public ItemTypeCategory Category { get; private set; }
    public bool IsConsumable { get; private set; }
    /// <summary>
    /// For example, two levels makes the type upgradable, while a single level does not.
    /// </summary>
    public bool IsUpgradable { get { return Levels.Length > 1; } }
    public Level[] Levels { get; private set; }

    public bool IsValid { get; private set; }
}
