using System;

/// <summary>
/// Bracket matching outside string and char literals. Each search gives -1 when there is no match
/// or the index given is not a bracket.
/// </summary>
internal static class Brackets
{
	/// <summary>The characters that may stand inside a generic type argument list.</summary>
	private const string GenericListChars = " \t\r\n.,?[]&$_";

	private static bool IsOpen(char c) => c == '(' || c == '[' || c == '{';
	private static bool IsClose(char c) => c == ')' || c == ']' || c == '}';

	/// <summary>The text between the two brackets, as it stands.</summary>
	public static string GetTextBetween(string text, int openIndex, int closeIndex) => text.Substring(openIndex + 1, closeIndex - openIndex - 1);

	/// <summary>The text between the bracket at openIndex ('(', '[', '{' or a generic '&lt;') and its partner, trimmed; "" without a partner.</summary>
	public static string GetContents(string text, int openIndex)
	{
		if (openIndex < 0 || openIndex >= text.Length)
			return "";
		int close = text[openIndex] == '<' ? FindClosingAngle(text, openIndex) : FindClosing(text, openIndex);
		return close < 0 ? "" : GetContents(text, openIndex, close);
	}

	/// <summary>The text between the two indexes, trimmed.</summary>
	public static string GetContents(string text, int openIndex, int closeIndex) => GetTextBetween(text, openIndex, closeIndex).Trim();

	/// <summary>
	/// The bracket that closes the '(', '[', '{' or '&lt;' at openIndex, counting only the code characters
	/// of the text (its code mask where none is given), or -1. Angle brackets count only themselves and
	/// end at ';', '{' or '}'; the others count all three kinds.
	/// </summary>
	public static int FindClosing(string text, int openIndex, bool[] code = null)
	{
		if (openIndex < 0 || openIndex >= text.Length || !IsOpen(text[openIndex]) && text[openIndex] != '<')
			return -1;
		code ??= JavaParser.CodeMask(text);
		char open = text[openIndex];
		int depth = 0;
		for (int i = openIndex; i < text.Length; i++)
		{
			if (!code[i])
				continue;
			char c = text[i];
			if (open == '<')
			{
				if (c == '<')
					depth++;
				else if (c == '>' && --depth == 0)
					return i;
				else if (c == ';' || c == '{' || c == '}')
					return -1;
			}
			else if (IsOpen(c))
				depth++;
			else if (IsClose(c) && --depth == 0)
				return i;
		}
		return -1;
	}

	/// <summary>The bracket that opens the ')', ']' or '}' at closeIndex.</summary>
	public static int FindOpening(string text, int closeIndex)
	{
		if (closeIndex < 0 || closeIndex >= text.Length || !IsClose(text[closeIndex]))
			return -1;
		bool[] inside = TextScanner.LiteralMask(text);
		int depth = 0;
		for (int i = closeIndex; i >= 0; i--)
		{
			char c = text[i];
			if (inside[i])
				continue;
			if (IsClose(c))
				depth++;
			else if (IsOpen(c) && --depth == 0)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// The start of the run of adjacent bracket groups that ends at closeIndex: "a[1][2]" gives the
	/// first '[', "f(a)(b)" the '(' after f. With one group it is the group's opening bracket.
	/// </summary>
	public static int FindAdjacentGroupsStart(string text, int closeIndex)
	{
		int open = FindOpening(text, closeIndex);
		while (open > 0 && (text[open - 1] == ']' || text[open - 1] == ')'))
		{
			int previous = FindOpening(text, open - 1);
			if (previous < 0)
				break;
			open = previous;
		}
		return open;
	}

	/// <summary>True when index lies inside a pair of brackets of that kind.</summary>
	public static bool IsInside(string text, int index, BracketType kind)
	{
		bool[] inside = TextScanner.LiteralMask(text);
		if (kind == BracketType.Angle)
		{
			for (int i = Math.Min(index, text.Length) - 1; i >= 0; i--)
				if (text[i] == '<' && !inside[i] && FindClosingAngle(text, i) >= index)
					return true;
			return false;
		}
		char open = kind switch { BracketType.Square => '[', BracketType.Curly => '{', _ => '(' };
		for (int i = Math.Min(index, text.Length) - 1; i >= 0; i--)
		{
			if (text[i] == open && !inside[i])
			{
				int close = FindClosing(text, i);
				if (close < 0 || close >= index)
					return true;
			}
		}
		return false;
	}

	/// <summary>The closing index of the last group in the run of adjacent bracket groups that starts at openIndex.</summary>
	public static int FindAdjacentGroupsEnd(string text, int openIndex)
	{
		int close = FindClosing(text, openIndex);
		while (close >= 0 && close + 1 < text.Length && (text[close + 1] == '(' || text[close + 1] == '['))
		{
			int next = FindClosing(text, close + 1);
			if (next < 0)
				break;
			close = next;
		}
		return close;
	}

	/// <summary>The '&gt;' that closes the generic list opening at openIndex, or -1 when that '&lt;' is an operator.</summary>
	public static int FindClosingAngle(string text, int openIndex)
	{
		if (openIndex < 0 || openIndex >= text.Length || text[openIndex] != '<')
			return -1;
		int depth = 0;
		for (int i = openIndex; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '<')
				depth++;
			else if (c == '>')
			{
				if (--depth == 0)
					return i;
			}
			else if (c == '&' && i + 1 < text.Length && text[i + 1] == '&')
				return -1;
			else if (!Scanner.IsNameChar(c) && GenericListChars.IndexOf(c) < 0)
				return -1;
		}
		return -1;
	}

	/// <summary>The '&lt;' that opens the generic list closing at closeIndex, or -1 when that '&gt;' is an operator.</summary>
	public static int FindOpeningAngle(string text, int closeIndex)
	{
		if (closeIndex < 0 || closeIndex >= text.Length || text[closeIndex] != '>' || (closeIndex > 0 && text[closeIndex - 1] == '-'))
			return -1;
		int depth = 0;
		for (int i = closeIndex; i >= 0; i--)
		{
			char c = text[i];
			if (c == '>')
				depth++;
			else if (c == '<')
			{
				if (--depth == 0)
					return i > 0 && Scanner.IsNameChar(TextScanner.CharBehind(text, i - 1)) || i > 0 && TextScanner.CharBehind(text, i - 1) == '.' ? i : -1;
			}
			else if (c == '&' && i > 0 && text[i - 1] == '&')
				return -1;
			else if (!Scanner.IsNameChar(c) && GenericListChars.IndexOf(c) < 0)
				return -1;
		}
		return -1;
	}

	/// <summary>The partner of the bracket at index, whichever of ( [ { &lt; or ) ] } &gt; it is.</summary>
	public static int FindMatchingBracket(string text, int index)
	{
		if (index < 0 || index >= text.Length)
			return -1;
		return text[index] switch
		{
			'<' => FindClosingAngle(text, index),
			'>' => FindOpeningAngle(text, index),
			')' or ']' or '}' => FindOpening(text, index),
			_ => FindClosing(text, index)
		};
	}

	/// <summary>The number of '{' less the number of '}' before index, outside literals.</summary>
	public static int GetBraceLevel(string text, int index)
	{
		bool[] inside = TextScanner.LiteralMask(text);
		int level = 0;
		for (int i = 0; i < index && i < text.Length; i++)
		{
			if (text[i] == '{' && !inside[i])
				level++;
			else if (text[i] == '}' && !inside[i])
				level--;
		}
		return level;
	}

	/// <summary>The number of '(' before position that are not closed before it, outside literals.</summary>
	public static int GetParenthesisDepth(string text, int position)
	{
		bool[] inside = TextScanner.LiteralMask(text);
		int depth = 0;
		for (int i = 0; i < position && i < text.Length; i++)
		{
			if (text[i] == '(' && !inside[i])
				depth++;
			else if (text[i] == ')' && !inside[i] && depth > 0)
				depth--;
		}
		return depth;
	}
}
