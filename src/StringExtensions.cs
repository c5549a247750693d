using System;

namespace ZensaLor {
	
	public static class StringExtensions {
		
		/// <summary>
		/// The comma-separated parts, trimmed, with empty ones left out.
		/// </summary>
		public static string[] SplitByComma(this string text) {
			if(string.IsNullOrEmpty(text)) {
				return new string[0];
			}
			return Array.FindAll(Array.ConvertAll(text.Split(','), s => s.Trim()), s => s.Length > 0);
		}
	}
}
