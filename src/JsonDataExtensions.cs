/*
 * Typed accessors over the Hashtable and ArrayList trees produced by JSON parsing. Each one casts
 * or converts the raw value, so a value of the wrong type throws. A missing Hashtable key gives
 * null for the reference casts and 0 through Convert.ToInt32.
 */
using System;
using System.Collections;

public static class JsonDataExtensions {
	
	public static Hashtable GetValueAsHashtable(this Hashtable hashTable, object key) {
		return (Hashtable)hashTable[key];
	}
	
	public static Hashtable GetValueAsHashtable(this ArrayList arrayList, int index) {
		return (Hashtable)arrayList[index];
	}
	
	public static ArrayList GetValueAsArrayList(this Hashtable hashTable, object key) {
		return (ArrayList)hashTable[key];
	}
	
	public static int GetValueAsInteger(this Hashtable hashTable, object key) {
		return Convert.ToInt32(hashTable[key]);
	}
	
	/// <summary>
	/// A missing key yields the default; a name the enum does not define throws.
	/// </summary>
	public static T GetValueAsEnum<T>(this Hashtable hashTable, object key, T defaultValue) where T : struct {
		object value = hashTable[key];
		if(value == null) {
			return defaultValue;
		}
		// The name check ignores case to match the case-insensitive Enum.Parse below.
		if(!EnumUtil.IsDefinedCaseInsensitive(typeof(T), value.ToString())) {
			throw new ArgumentException(string.Format("'{0}' is not a {1}", value, typeof(T).Name));
		}
		return (T)Enum.Parse(typeof(T), value.ToString(), true);
	}
	
}
