using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's strings, read from a plain KEY=text file in Resources; a missing key reads as itself.
/// A literal \n in a string becomes a line feed when asked for.
/// </summary>
public class LocalizationManager : SingletonMonoBehaviour<LocalizationManager>, ISkynetManager {
	
	/// <summary>
	/// The text of one string, with whether the key was found.
	/// </summary>
	public class LocalizedText {
		public string text;
		public bool found;
	}
	
	public TextAsset _strings;
	
	private Dictionary<string, string> _table;
	
	#region ISkynetManager
	bool ISkynetManager.CanBeInstantiated {
		get { return true; }
	}
	
	void ISkynetManager.SetupPreInstantiation() { }
	#endregion
	
	private Dictionary<string, string> Table {
		get {
			if(_table == null) {
				_table = new Dictionary<string, string>();
				TextAsset strings = _strings != null ? _strings : (TextAsset)Resources.Load("strings", typeof(TextAsset));
				if(strings == null) {
					Log.Error(this, "No strings found, keys will read as themselves");
				} else {
					foreach(string line in strings.text.Split('\n')) {
						int separator = line.IndexOf('=');
						if(separator > 0 && !line.StartsWith("#")) {
							_table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
						}
					}
				}
			}
			return _table;
		}
	}
	
	public string Get(string key) {
		return GetEx(key, false).text;
	}
	
	public string GetWithLineFeeds(string key) {
		return GetEx(key, true).text;
	}
	
	/// <summary>
	/// The string for the key, with line feeds when asked, formatted with the arguments when there are any.
	/// </summary>
	public LocalizedText GetEx(string key, bool withLineFeeds, params object[] args) {
		key = key ?? string.Empty;
		string text;
		bool found = Table.TryGetValue(key, out text);
		if(!found) {
			text = key;
		}
		if(withLineFeeds) {
			text = text.Replace("\\n", "\n");
		}
		if(args != null && args.Length > 0) {
			text = string.Format(CultureInfo.InvariantCulture, text, args);
		}
		return new LocalizedText { text = text, found = found };
	}
}
