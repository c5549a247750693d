using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ZensaLor {
	
	public static class CollectionExtensions {
		
		public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action) {
			foreach(T item in collection) {
				action(item);
			}
		}
		
		/// <summary>
		/// Adds or replaces each entry of the other dictionary.
		/// </summary>
		public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> other) {
			foreach(KeyValuePair<TKey, TValue> pair in other) {
				dictionary[pair.Key] = pair.Value;
			}
		}
		
		/// <summary>
		/// Adds the item unless the list holds it already; returns whether it was added.
		/// </summary>
		public static bool AddUnique<T>(this IList<T> list, T item) {
			if(list.Contains(item)) {
				return false;
			}
			list.Add(item);
			return true;
		}
		
		/// <summary>
		/// Lists the elements (a dictionary's as key: value) between brackets, one a line when multiline.
		/// </summary>
		public static string ToStringEx(this IEnumerable collection, bool multiline = true) {
			if(collection == null) {
				return "null";
			}
			List<string> elements = new List<string>();
			foreach(object element in collection) {
				if(element is DictionaryEntry) {
					DictionaryEntry entry = (DictionaryEntry)element;
					elements.Add(string.Format("{0}: {1}", entry.Key, ToStringEx(entry.Value, multiline)));
				} else {
					elements.Add(ToStringEx(element, multiline));
				}
			}
			string separator = multiline ? ",\n" : ", ";
			bool isDictionary = collection is IDictionary;
			StringBuilder sb = new StringBuilder(isDictionary ? "{" : "[");
			sb.Append(multiline && elements.Count > 0 ? "\n" : "");
			sb.Append(string.Join(separator, elements.ToArray()));
			sb.Append(multiline && elements.Count > 0 ? "\n" : "");
			sb.Append(isDictionary ? "}" : "]");
			return sb.ToString();
		}
		
		private static string ToStringEx(object value, bool multiline) {
			if(value == null) {
				return "null";
			}
			if(value is IEnumerable && !(value is string)) {
				return ToStringEx((IEnumerable)value, multiline);
			}
			return value.ToString();
		}
	}
}
