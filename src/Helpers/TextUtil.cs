using System;
using System.Linq;

/// <summary>
/// Ordinal string tests and edits. Every comparison is ordinal and case-sensitive unless its name
/// says otherwise.
/// </summary>
internal static class TextUtil
{
	/// <summary>The text without any whitespace: "for (" gives "for(".</summary>
	public static string RemoveWhitespace(string text) => new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());

	/// <summary>The text with the range replaced.</summary>
	public static string ReplaceAt(string text, int start, int length, string replacement) => text.Remove(start, length).Insert(start, replacement);

	/// <summary>The text with the one character at index replaced.</summary>
	public static string ReplaceCharAt(string text, int index, char c) => ReplaceAt(text, index, 1, c.ToString());

	public static string ReplaceCharAt(string text, int index, string s) => ReplaceAt(text, index, 1, s);

	/// <summary>The text with the range replaced by one character.</summary>
	public static string ReplaceCharsAt(string text, int index, int length, char c) => ReplaceAt(text, index, length, c.ToString());

	/// <summary>Starts with the character.</summary>
	public static bool StartsWithChar(string text, char c) => text.Length > 0 && text[0] == c;

	/// <summary>Starts with the value.</summary>
	public static bool StartsWithOrdinal(string text, string value) => text.StartsWith(value, StringComparison.Ordinal);

	public static bool StartsWithIgnoreCase(string text, string value) => text.StartsWith(value, StringComparison.OrdinalIgnoreCase);

	/// <summary>Ends with the character.</summary>
	public static bool EndsWithChar(string text, char c) => text.Length > 0 && text[^1] == c;

	/// <summary>Ends with the value.</summary>
	public static bool EndsWithOrdinal(string text, string value) => text.EndsWith(value, StringComparison.Ordinal);

	/// <summary>The text with only the listed characters kept: "[3, 4]" with "[]," gives "[,]".</summary>
	public static string KeepOnly(string text, string keep) => new string(text.Where(c => keep.IndexOf(c) >= 0).ToArray());

	public static bool ContainsChar(string text, char c) => text.IndexOf(c) >= 0;

	public static bool ContainsText(string text, string value) => text.Contains(value, StringComparison.Ordinal);

	/// <summary>The first index of the value, or -1.</summary>
	public static int IndexOfOrdinal(string text, string value) => text.IndexOf(value, StringComparison.Ordinal);

	public static int IndexOfOrdinal(string text, string value, int startIndex) => startIndex > text.Length ? -1 : text.IndexOf(value, startIndex, StringComparison.Ordinal);

	/// <summary>The last index of the value that lies within [0, startIndex], or -1 (also for a negative startIndex).</summary>
	public static int LastIndexOfOrdinal(string text, string value, int startIndex)
	{
		if (startIndex < 0 || text.Length == 0)
			return -1;
		return text.LastIndexOf(value, Math.Min(startIndex, text.Length - 1), StringComparison.Ordinal);
	}
}
