using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// The formatter: every block brace on a line of its own, one statement a line, indentation by
/// brace depth (tabs, or TabSize spaces, by the options), switch labels at their brace's depth and
/// their statements one deeper, one space before a trailing comment, no trailing whitespace, runs
/// of blank lines made one, and the line breaks of the input.
/// </summary>
internal static class ConversionBase
{
	public static string ProcessText(string text, string file, bool addTabForMultiLineStrings)
	{
		return ConversionContext.Guard("format", file, () =>
		{
			string newLine = JavaParser.NewLineOf(text);
			string formatted = Indent(SplitLines(text), newLine);
			ConversionBypass.RemoveMarkers(ref formatted);
			formatted = KeywordIdentifiers.Unmark(formatted);
			for (int i = 0; i < ConversionContext.UnconvertedCode.Count; i++)
				formatted = System.Text.RegularExpressions.Regex.Replace(formatted, @"[ \t]*" + System.Text.RegularExpressions.Regex.Escape(ConversionContext.UnconvertedCodeMarker(i)),
					_ => System.Text.RegularExpressions.Regex.Replace(ConversionContext.UnconvertedCode[i], "\r\n|\r|\n", newLine).TrimStart('\r', '\n'));
			return formatted;
		}, text);
	}

	private sealed class Line
	{
		public readonly StringBuilder Text = new();
		/// <summary>The line starts inside a multi-line literal or comment.</summary>
		public bool StartsInLiteral;
		public bool StartsInComment;
	}

	/// <summary>The text as lines with block braces and statements on lines of their own, their indentation dropped, without blank lines at either end.</summary>
	internal static List<string> SplitIntoLines(string text)
	{
		List<string> lines = SplitLines(text).Select(l => l.Text.ToString().Trim()).SkipWhile(l => l.Length == 0).ToList();
		while (lines.Count > 0 && lines[^1].Length == 0)
			lines.RemoveAt(lines.Count - 1);
		return lines;
	}

	/// <summary>A creation that a collection initializer's brace follows: "new List&lt;int&gt; {".</summary>
	private static readonly System.Text.RegularExpressions.Regex collectionCreation = new(@"\bnew\s+[\w.]+\s*<.*>\s*$");

	/// <summary>Splits the text into lines, moving block braces and second statements onto lines of their own.</summary>
	private static List<Line> SplitLines(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		List<Line> lines = new() { new Line() };
		Stack<bool> braces = new(); // true: a block brace; false: an initializer brace
		int parens = 0;
		bool breakBeforeCode = false;
		char previous = '\0';

		void NewLine(int at)
		{
			Line line = new();
			if (at < text.Length && !code[at])
			{
				int start = at;
				while (start > 0 && !code[start - 1])
					start--;
				bool comment = text[start] == '/';
				line.StartsInComment = comment;
				line.StartsInLiteral = !comment;
			}
			lines.Add(line);
		}
		bool LineHasCode() => lines[^1].Text.ToString().Trim().Length > 0;

		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					i++;
				NewLine(i + 1);
				breakBeforeCode = false;
				continue;
			}
			if (!code[i])
			{
				// a comment after a statement stays on its line; other text after it starts a new line
				bool comment = c == '/' && (i == 0 || code[i - 1]);
				if (breakBeforeCode && !comment && LineHasCode())
					NewLine(i);
				breakBeforeCode = false;
				lines[^1].Text.Append(c);
				continue;
			}
			if (char.IsWhiteSpace(c))
			{
				lines[^1].Text.Append(c);
				continue;
			}
			if (breakBeforeCode && !(previous == '}' && (c == ';' || c == ')' || c == ',' || c == '.' || c == '=')))
			{
				if (LineHasCode())
					NewLine(i);
			}
			breakBeforeCode = false;
			if (c == '{')
			{
				bool block = !(previous == '=' || previous == ',' || previous == '(' || previous == '[' || previous == '{' || previous == ']' || collectionCreation.IsMatch(lines[^1].Text.ToString()));
				braces.Push(block);
				if (block)
				{
					if (LineHasCode())
						NewLine(i);
					lines[^1].Text.Append(c);
					breakBeforeCode = true;
				}
				else
					lines[^1].Text.Append(c);
			}
			else if (c == '}')
			{
				bool block = braces.Count == 0 || braces.Pop();
				if (block && LineHasCode())
					NewLine(i);
				lines[^1].Text.Append(c);
				breakBeforeCode = block;
			}
			else
			{
				if (c == '(')
					parens++;
				else if (c == ')')
					parens--;
				lines[^1].Text.Append(c);
				if (c == ';' && parens == 0)
					breakBeforeCode = true;
				else if (c == ':' && parens == 0 && (i + 1 >= text.Length || text[i + 1] != ':'))
				{
					// the statements after a case label go on the lines below it; an arrow arm's colon is its conditional's
					string sofar = lines[^1].Text.ToString().Trim();
					breakBeforeCode = IsCaseLabel(sofar) && sofar.IndexOf(':') == sofar.Length - 1 && !sofar.Contains("->");
				}
			}
			previous = c;
		}
		return lines;
	}

	private sealed class Block
	{
		public int Level;
		public bool IsSwitch;
		/// <summary>The control headers without braces that the block's opening line stood under, the last its own.</summary>
		public List<bool> Headers = new();
	}

	private static string Indent(List<Line> lines, string newLine)
	{
		string unit = Options.ConverterOptions.LeadingWhiteSpaceTabs ? "\t" : CodeStyle.Indent;
		List<string> result = new();
		Stack<Block> blocks = new();
		Stack<int> parens = new(); // the number of open blocks where each open parenthesis stands
		bool switchPending = false;
		// the control headers above whose bodies have no braces (true: an if), and those a body just ended, for an else
		List<bool> headers = new();
		List<bool> ended = new();
		foreach (Line line in lines)
		{
			string raw = line.Text.ToString();
			if (line.StartsInLiteral)
			{
				result.Add(raw);
				continue;
			}
			string t = raw.Trim();
			if (t.Length == 0)
			{
				if (result.Count > 0 && result[^1].Length > 0 && result[^1].Trim() != "{")
					result.Add("");
				continue;
			}
			int level = blocks.Count == 0 ? 0 : blocks.Peek().Level + 1;
			if (line.StartsInComment)
			{
				result.Add(TextScanner.Repeat(level, unit) + (t.StartsWith('*') ? " " : "") + t);
				continue;
			}
			t = OneSpaceBeforeComment(t);
			bool[] code = JavaParser.CodeMask(t);

			if (t[0] == '}')
			{
				level = blocks.Count == 0 ? 0 : blocks.Peek().Level;
				if (result.Count > 0 && result[^1].Length == 0)
					result.RemoveAt(result.Count - 1);
			}
			else
			{
				if (t[0] != '{' && parens.Count > 0 && parens.Peek() == blocks.Count)
					level++;
				if (blocks.Count > 0 && blocks.Peek().IsSwitch && IsCaseLabel(t))
					level--;
				// an else stands where its if does, under the headers above that if
				if ((t == "else" || t.StartsWith("else ")) && ended.LastIndexOf(true) is int ifAt && ifAt >= 0)
					headers = ended.Take(ifAt).ToList();
				// the body of a control header without braces is one deeper for each such header
				level += Math.Max(0, headers.Count - (t[0] == '{' ? 1 : 0));
			}
			List<bool> opened = t[0] == '{' ? headers : null;
			ended = new List<bool>();
			if (IsBracelessHeader(t))
				headers.Add(t.StartsWith("if") || t.StartsWith("else if"));
			else
			{
				ended = t[0] == '}' ? new List<bool>() : headers;
				headers = new List<bool>();
			}
			AddFormattedLine(result, TextScanner.Repeat(level, unit) + t, unit);

			for (int i = 0; i < t.Length; i++)
			{
				if (!code[i])
					continue;
				if (t[i] == '{')
				{
					blocks.Push(new Block { Level = level, IsSwitch = switchPending, Headers = opened ?? new List<bool>() });
					opened = null;
					switchPending = false;
				}
				else if (t[i] == '}' && blocks.Count > 0)
					ended = blocks.Pop().Headers;
				else if (t[i] == '(')
					parens.Push(blocks.Count);
				else if (t[i] == ')' && parens.Count > 0)
					parens.Pop();
			}
			if (t != "{")
				switchPending = System.Text.RegularExpressions.Regex.IsMatch(t, @"\bswitch\b") && t[^1] != ';';
		}
		while (result.Count > 0 && result[^1].Length == 0)
			result.RemoveAt(result.Count - 1);
		return string.Join(newLine, result) + (lines.Count > 1 && lines[^1].Text.Length == 0 ? newLine : "");
	}

	/// <summary>The code line, broken by the Break* options (ConverterOptions.FormatLine), its continuation lines indented in the output's own unit.</summary>
	private static void AddFormattedLine(List<string> result, string line, string unit)
	{
		result.Add(line);
		int at = result.Count - 1;
		Options.ConverterOptions.FormatLine(ref line, result, at);
		List<string> broken = line.Split("\r\n").Concat(result.Skip(at + 1)).Select(l =>
		{
			string indentation = TextScanner.GetIndentation(l);
			return indentation.Replace(CodeStyle.Indent, unit) + l.Substring(indentation.Length);
		}).ToList();
		result.RemoveRange(at, result.Count - at);
		result.AddRange(broken);
	}

	/// <summary>A control header alone on its line: "if (...)", "for (...)", "while (...)", "else", "do".</summary>
	private static bool IsBracelessHeader(string line)
	{
		if (line == "else" || line == "do")
			return true;
		System.Text.RegularExpressions.Match header = System.Text.RegularExpressions.Regex.Match(line, @"^(if|else\s+if|for|foreach|while|lock|using)\s*\(");
		return header.Success && Brackets.FindClosing(line, header.Length - 1) == line.Length - 1;
	}

	private static bool IsCaseLabel(string line) => line.StartsWith("case ") || line.StartsWith("default:") || line.StartsWith("default ->") || line == "default";

	/// <summary>Exactly one space between the code of a line and its trailing // comment.</summary>
	private static string OneSpaceBeforeComment(string line)
	{
		string code = line;
		Comments.SplitTrailingComment(ref code, out string comment);
		return code == line || code.Length == 0 ? line : code + " " + TargetLanguage.CommentPrefix + comment;
	}
}
