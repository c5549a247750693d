using System.Collections;

public static class JsonDataExtensions {
	
	/// <summary>
	/// Each cast throws if the stored value has another type; a missing key yields null.
	/// </summary>
	public static Hashtable GetValueAsHashtable(this Hashtable hashTable, object key) {
		return (Hashtable)hashTable[key];
	}
	
	public static Hashtable GetValueAsHashtable(this ArrayList arrayList, int index) {
		return (Hashtable)arrayList[index];
	}
	
	public static ArrayList GetValueAsArrayList(this Hashtable hashTable, object key) {
		return (ArrayList)hashTable[key];
	}
	
}
