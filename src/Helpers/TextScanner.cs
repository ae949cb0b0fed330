using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Scanning code text. "Outside literals" means that the inside of string and char literals is
/// skipped; an opening quote itself is code. Whitespace is any char.IsWhiteSpace character.
/// </summary>
internal static class TextScanner
{
	public const string NoIndentation = "";

	private static readonly MaskCache literalMasks = new(ReadLiteralMask);

	/// <summary>True for each character inside a string or char literal (the closing quote included, the opening quote not).</summary>
	internal static bool[] LiteralMask(string text) => literalMasks.Of(text);

	private static bool[] ReadLiteralMask(string text)
	{
		bool[] inside = new bool[text.Length];
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c != '"' && c != '\'')
				continue;
			int end = c == '"' ? FindStringLiteralEnd(text, i) : FindCharLiteralEnd(text, i);
			if (end < 0)
				end = text.Length - 1;
			for (int j = i + 1; j <= end; j++)
				inside[j] = true;
			i = end;
		}
		return inside;
	}

	private static bool IsIdentifierEdge(char c) => Scanner.IsNameChar(c);

	/// <summary>The first non-whitespace character at or after index, or '\0'.</summary>
	public static char CharAhead(string text, int index)
	{
		for (int i = Math.Max(index, 0); i < text.Length; i++)
			if (!char.IsWhiteSpace(text[i]))
				return text[i];
		return '\0';
	}

	/// <summary>The first non-whitespace character at or before index, scanning left, or '\0'.</summary>
	public static char CharBehind(string text, int index)
	{
		for (int i = Math.Min(index, text.Length - 1); i >= 0; i--)
			if (!char.IsWhiteSpace(text[i]))
				return text[i];
		return '\0';
	}

	public static bool ContainsCharsOtherThan(string text, string allowedChars)
	{
		foreach (char c in text)
			if (allowedChars.IndexOf(c) < 0)
				return true;
		return false;
	}

	/// <summary>
	/// True when the token ends at lastIndex (after skipping whitespace to the left first when asked).
	/// A token that starts with an identifier character must not continue an identifier.
	/// </summary>
	public static bool EndsWithTokenAt(string text, int lastIndex, string token, bool skipWhitespace, bool caseSensitive)
	{
		if (lastIndex >= text.Length)
			return false;
		if (skipWhitespace)
			while (lastIndex >= 0 && char.IsWhiteSpace(text[lastIndex]))
				lastIndex--;
		int start = lastIndex - token.Length + 1;
		if (token.Length == 0 || start < 0)
			return false;
		if (string.Compare(text, start, token, 0, token.Length, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) != 0)
			return false;
		return !(IsIdentifierEdge(token[0]) && start > 0 && IsIdentifierEdge(text[start - 1]));
	}

	/// <summary>
	/// True when the token stands at index (after skipping whitespace first when asked). A token that
	/// ends with an identifier character must not run on into an identifier; operators are not checked.
	/// </summary>
	public static bool StartsWithTokenAt(string text, int index, string token, bool skipWhitespace, bool caseSensitive)
	{
		if (index < 0)
			return false;
		if (skipWhitespace)
			while (index < text.Length && char.IsWhiteSpace(text[index]))
				index++;
		if (token.Length == 0 || index + token.Length > text.Length)
			return false;
		if (string.Compare(text, index, token, 0, token.Length, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) != 0)
			return false;
		int after = index + token.Length;
		return !(IsIdentifierEdge(token[^1]) && after < text.Length && IsIdentifierEdge(text[after]));
	}

	public static bool StartsWithTokenAt(string text, int index, char token, bool skipWhitespace)
	{
		return skipWhitespace ? CharAhead(text, index) == token : index >= 0 && index < text.Length && text[index] == token;
	}

	/// <summary>The closing quote of the string literal whose opening quote is at openQuoteIndex, or -1.</summary>
	public static int FindStringLiteralEnd(string text, int openQuoteIndex)
	{
		for (int i = openQuoteIndex + 1; i < text.Length; i++)
		{
			if (text[i] == '\\' && !AppCore.IsVBSyntax)
				i++;
			else if (text[i] == '"')
			{
				if (AppCore.IsVBSyntax && i + 1 < text.Length && text[i + 1] == '"')
					i++;
				else
					return i;
			}
		}
		return -1;
	}

	/// <summary>The closing quote of the char literal that opens at openQuoteIndex ('\'' included), or -1.</summary>
	public static int FindCharLiteralEnd(string text, int openQuoteIndex)
	{
		for (int i = openQuoteIndex + 1; i < text.Length; i++)
		{
			if (text[i] == '\\')
				i++;
			else if (text[i] == '\'')
				return i;
		}
		return -1;
	}

	/// <summary>The opening quote of the char literal that closes at closeQuoteIndex, or -1.</summary>
	public static int FindCharLiteralStart(string text, int closeQuoteIndex)
	{
		for (int i = closeQuoteIndex - 1; i >= 0; i--)
		{
			if (text[i] == '\'' && !(i > 0 && text[i - 1] == '\\' && !(i > 1 && text[i - 2] == '\\')))
				return i;
		}
		return -1;
	}

	/// <summary>The string literal that starts at text[0], quotes included; the rest of the text when it is not closed.</summary>
	public static string GetLeadingStringLiteral(string text)
	{
		int end = FindStringLiteralEnd(text, 0);
		return end < 0 ? text : text.Substring(0, end + 1);
	}

	/// <summary>The string literal that ends with the last character of the text, quotes included.</summary>
	public static string GetTrailingStringLiteral(string text)
	{
		for (int i = text.Length - 2; i >= 0; i--)
		{
			if (text[i] != '"')
				continue;
			int backslashes = 0;
			for (int j = i - 1; j >= 0 && text[j] == '\\'; j--)
				backslashes++;
			if (backslashes % 2 == 0 || AppCore.IsVBSyntax)
				return text.Substring(i);
		}
		return text;
	}

	public static string GetIndentForLevel(int level) => Repeat(level, CodeStyle.Indent);

	/// <summary>The leading whitespace of the line.</summary>
	public static string GetIndentation(string line)
	{
		int i = 0;
		while (i < line.Length && (line[i] == ' ' || line[i] == '\t'))
			i++;
		return line.Substring(0, i);
	}

	/// <summary>The text without up to count leading whitespace characters.</summary>
	public static string RemoveIndentation(string text, int count)
	{
		int i = 0;
		while (i < count && i < text.Length && (text[i] == ' ' || text[i] == '\t'))
			i++;
		return text.Substring(i);
	}

	/// <summary>The first index of the character at or after startIndex, outside literals, or -1.</summary>
	public static int IndexOfCode(string text, char value, int startIndex)
	{
		bool[] inside = LiteralMask(text);
		for (int i = Math.Max(startIndex, 0); i < text.Length; i++)
			if (text[i] == value && !inside[i])
				return i;
		return -1;
	}

	/// <summary>The first index of the value at or after startIndex, outside literals, or -1.</summary>
	public static int IndexOfCode(string text, string value, int startIndex, bool caseSensitive)
	{
		bool[] inside = LiteralMask(text);
		StringComparison comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
		for (int i = Math.Max(startIndex, 0); i + value.Length <= text.Length; i++)
			if (!inside[i] && string.Compare(text, i, value, 0, value.Length, comparison) == 0)
				return i;
		return -1;
	}

	/// <summary>The last index of the character at or before startIndex (from the end when startIndex is negative), outside literals, or -1.</summary>
	public static int LastIndexOfCode(string text, char value, int startIndex)
	{
		bool[] inside = LiteralMask(text);
		for (int i = startIndex < 0 || startIndex >= text.Length ? text.Length - 1 : startIndex; i >= 0; i--)
			if (text[i] == value && !inside[i])
				return i;
		return -1;
	}

	/// <summary>The first whole-word occurrence at or after startIndex, outside literals, or -1: "List" is not found in "ArrayList".</summary>
	public static int IndexOfWord(string text, string word, int startIndex, bool caseSensitive)
	{
		for (int i = IndexOfCode(text, word, startIndex, caseSensitive); i >= 0; i = IndexOfCode(text, word, i + 1, caseSensitive))
		{
			bool before = i > 0 && IsIdentifierEdge(text[i - 1]) && IsIdentifierEdge(word[0]);
			bool after = i + word.Length < text.Length && IsIdentifierEdge(text[i + word.Length]) && IsIdentifierEdge(word[^1]);
			if (!before && !after)
				return i;
		}
		return -1;
	}

	public static bool IsInsideLiteral(string text, int index) => index >= 0 && index < text.Length && LiteralMask(text)[index];

	public static bool IsBooleanLiteral(string text) => AppCore.IsVBSyntax || AppCore.IsTargetPython ? text == "True" || text == "False" : text == "true" || text == "false";

	public static bool IsNullLiteral(string text) => text == "null" || (AppCore.IsVBSyntax && text == "Nothing") || (AppCore.IsTargetPython && text == "None") || (AppCore.IsCppSyntax && text == "nullptr");

	/// <summary>The whole text is one char literal: 'x', '\n', '\''.</summary>
	public static bool IsCharLiteral(string text) => text.Length >= 3 && text[0] == '\'' && FindCharLiteralEnd(text, 0) == text.Length - 1;

	/// <summary>The whole text is one string literal.</summary>
	public static bool IsStringLiteral(string text) => text.Length >= 2 && text[0] == '"' && FindStringLiteralEnd(text, 0) == text.Length - 1;

	/// <summary>A VB char literal: "x"c.</summary>
	public static bool IsVBCharLiteral(string text) => text.Length == 4 && text[0] == '"' && text[2] == '"' && (text[3] == 'c' || text[3] == 'C');

	/// <summary>A VB date literal: #...#.</summary>
	public static bool IsDateLiteral(string text) => text.Length >= 2 && text[0] == '#' && text[^1] == '#';

	/// <summary>Every occurrence outside literals replaced; with wholeWord, only those that are not part of a longer identifier.</summary>
	public static string ReplaceCode(string text, string find, string replacement, bool wholeWord, bool caseSensitive)
	{
		StringBuilder result = new();
		int from = 0;
		int i = wholeWord ? IndexOfWord(text, find, 0, caseSensitive) : IndexOfCode(text, find, 0, caseSensitive);
		while (i >= 0 && find.Length > 0)
		{
			result.Append(text, from, i - from).Append(replacement);
			from = i + find.Length;
			i = wholeWord ? IndexOfWord(text, find, from, caseSensitive) : IndexOfCode(text, find, from, caseSensitive);
		}
		return result.Append(text, from, text.Length - from).ToString();
	}

	/// <summary>Every whole-word occurrence outside literals replaced.</summary>
	public static string ReplaceWord(string text, string word, string replacement, bool wholeWord, bool caseSensitive) => ReplaceCode(text, word, replacement, true, caseSensitive);

	public static string[] SplitLines(string text) => text.Split("\r\n");

	/// <summary>
	/// Splits at the separator where it stands outside (), [], {}, &lt;&gt; and literals; always at least
	/// one part. With trimTrailingEmptyStrings, empty parts at the end are dropped (but one part stays).
	/// </summary>
	public static string[] SplitTopLevel(string text, char separator, bool trimTrailingEmptyStrings)
	{
		bool[] inside = LiteralMask(text);
		List<string> parts = new();
		int depth = 0, start = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (inside[i])
				continue;
			char c = text[i];
			if (c == separator && depth == 0)
			{
				parts.Add(text.Substring(start, i - start));
				start = i + 1;
			}
			else if (c == '(' || c == '[' || c == '{' || c == '<')
				depth++;
			// a lambda's arrow closes no type arguments
			else if ((c == ')' || c == ']' || c == '}' || c == '>' && (i == 0 || text[i - 1] != '-')) && depth > 0)
				depth--;
		}
		parts.Add(text.Substring(start));
		if (trimTrailingEmptyStrings)
			while (parts.Count > 1 && parts[^1].Trim().Length == 0)
				parts.RemoveAt(parts.Count - 1);
		return parts.ToArray();
	}

	/// <summary>The text count times ("" for a count of 0 or less).</summary>
	public static string Repeat(int count, string text)
	{
		StringBuilder result = new();
		for (int i = 0; i < count; i++)
			result.Append(text);
		return result.ToString();
	}

	/// <summary>A continuation line that the breaking of a long line made: C# statements run on over line breaks without a mark.</summary>
	public static string FormatContinuationLine(string line) => line;

	/// <summary>The text with its first character upper-cased: "int" gives "Int".</summary>
	public static string UpperCaseFirst(string text) => text.Length == 0 ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);

	/// <summary>
	/// Collapses the whitespace that the removal of a type argument list leaves in an identifier,
	/// outside literals: none stays beside . , &lt; &gt; [ ] ( ), and a run elsewhere becomes one space
	/// ("List  x" gives "List x", "a .b" gives "a.b").
	/// </summary>
	public static void RemoveIdentifierStringTypeNameEmbeddedWhiteSpaces(ref string identifier)
	{
		bool[] inside = LiteralMask(identifier);
		StringBuilder result = new();
		for (int i = 0; i < identifier.Length; i++)
		{
			if (inside[i] || !char.IsWhiteSpace(identifier[i]))
			{
				result.Append(identifier[i]);
				continue;
			}
			int next = i;
			while (next < identifier.Length && char.IsWhiteSpace(identifier[next]) && !inside[next])
				next++;
			char before = result.Length > 0 ? result[^1] : '\0';
			char after = next < identifier.Length ? identifier[next] : '\0';
			if (before != '\0' && after != '\0' && ".,<>[]()".IndexOf(before) < 0 && ".,<>[]()".IndexOf(after) < 0)
				result.Append(' ');
			i = next - 1;
		}
		identifier = result.ToString();
	}
}

/// <summary>
/// The masks of the last long text and the last short text read, so that a scan that repeats over
/// one text reads it once; a short text's mask does not put out a long one's, which the scans of
/// the long text come back to.
/// </summary>
internal sealed class MaskCache
{
	private readonly Func<string, bool[]> read;
	private string longText, shortText;
	private bool[] longMask, shortMask;

	public MaskCache(Func<string, bool[]> read) => this.read = read;

	public bool[] Of(string text)
	{
		if (ReferenceEquals(text, longText))
			return longMask;
		if (ReferenceEquals(text, shortText))
			return shortMask;
		bool[] mask = read(text);
		if (text.Length < 256)
			(shortText, shortMask) = (text, mask);
		else
			(longText, longMask) = (text, mask);
		return mask;
	}
}
