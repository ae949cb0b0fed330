using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Converts the statements of a method body that C# has no form for: labelled break and continue
/// (gotos to labels after and at the end of the loop), switch sections that fall into default (a
/// goto default), and rectangular array creation (a call of the RectangularArrays helper).
/// </summary>
internal static class StatementConverter
{
	/// <summary>The name of the helper method that holds the case lines of a default switch.</summary>
	public const string SwitchCaseGotoHelperMethod = "SwitchCaseGotoHelper";

	private static readonly Regex label = new(@"^(\w+)\s*:(?!:)\s*(.*)$");
	private static readonly Regex rectangularArray = new(@"\bnew\s+([\w.]+(?:<[^<>]*>)?)\s*((?:\[[^\[\]]+\]\s*){2,})(?!\s*\{)");

	public static string Convert(string body)
	{
		List<string> lines = ConversionBase.SplitIntoLines(body);
		StringBuilder output = new();
		Stack<Expression> blocks = new();
		BlockTypes? header = null;
		string trailingComment = "";
		bool gotoDefaultPending = false;
		for (int i = 0; i < lines.Count; i++)
		{
			string t = lines[i].Trim();
			Match labelled = label.Match(t);
			if (labelled.Success && labelled.Groups[1].Value != "default" && !t.StartsWith("case ") && (labelled.Groups[2].Value.Length == 0 || Regex.IsMatch(labelled.Groups[2].Value, @"^(for|while|do|switch)\b|^\{")))
			{
				ConversionContext.Current.PendingLabel = labelled.Groups[1].Value;
				t = labelled.Groups[2].Value;
				if (t.Length == 0)
					continue;
			}
			t = Regex.Replace(t, @"(?<![\w.])break\s+(\w+)\s*;", m => "goto " + m.Groups[1].Value + PassConverter.BreakLabelSuffix + ";");
			t = Regex.Replace(t, @"(?<![\w.])continue\s+(\w+)\s*;", m => "goto " + m.Groups[1].Value + PassConverter.ContinueLabelSuffix + ";");
			t = rectangularArray.Replace(t, RectangularArrayCall);

			if (Regex.IsMatch(t, @"^(for|foreach)\s*\("))
				header = BlockTypes.ForBlock;
			else if (Regex.IsMatch(t, @"^while\s*\(") && !t.EndsWith(";"))
				header = BlockTypes.WhileBlock;
			else if (Regex.IsMatch(t, @"^do$"))
				header = BlockTypes.DoWhileBlock;
			else if (Regex.IsMatch(t, @"^switch\s*\("))
			{
				header = BlockTypes.SwitchBlock;
				SwitchContext.Push(Copyright_LorriVik_g261._g267(t, t.IndexOf('(')));
			}

			if (t == "{")
			{
				blocks.Push(header == null && ConversionContext.Current.PendingLabel.Length == 0 ? null : new Expression(header ?? BlockTypes.UnknownBlock, ConversionContext.Current));
				header = null;
				output.Append("\r\n" + t);
				continue;
			}
			if (t.StartsWith("}") && blocks.Count > 0)
			{
				Expression block = blocks.Pop();
				if (block == null)
				{
					output.Append("\r\n" + t);
					continue;
				}
				if (block.BlockType == BlockTypes.SwitchBlock)
					SwitchContext.Pop();
				string closing = t;
				if (block.BlockType == BlockTypes.DoWhileBlock && i + 1 < lines.Count && lines[i + 1].Trim().StartsWith("while"))
					closing += " " + lines[++i].Trim();
				block.AppendClosingLine(closing, lines, i, output, ref trailingComment, true);
				continue;
			}
			if (blocks.Count > 0 && blocks.Peek()?.BlockType == BlockTypes.SwitchBlock && Regex.IsMatch(t, @"^(case\s.*|default\s*):$"))
			{
				if (gotoDefaultPending && t.StartsWith("default"))
					output.Append("\r\ngoto default;");
				CsharpConverter.ProcessIfDefaultCase(lines, i, false, false, out gotoDefaultPending);
			}
			output.Append("\r\n" + t);
		}
		return output.ToString();
	}

	/// <summary>"new int[2][3]" gives "RectangularArrays.RectangularIntArray(2, 3)", and the helper gets the method.</summary>
	private static string RectangularArrayCall(Match match)
	{
		string typeName = match.Groups[1].Value;
		List<string> sizes = Regex.Matches(match.Groups[2].Value, @"\[([^\[\]]+)\]").Select(m => m.Groups[1].Value.Trim()).ToList();
		RectangularArrayHelper.AddArrayType(typeName, "", sizes);
		return RectangularArrayHelper.ClassName + "." + RectangularArrayHelper.GetMethodName(typeName) + "(" + string.Join(", ", sizes) + ")";
	}
}

/// <summary>The switch statements being converted, innermost first; Expression is the innermost one's subject.</summary>
internal sealed class SwitchContext
{
	private static readonly Stack<string> expressions = new();

	public static SwitchContext Current { get; } = new();

	public string Expression => expressions.Count > 0 ? expressions.Peek() : "";

	public static void Push(string expression) => expressions.Push(expression);

	public static void Pop()
	{
		if (expressions.Count > 0)
			expressions.Pop();
	}
}

internal static class SwitchBlockProcessor
{
	/// <summary>The lines of the switch section whose label is at index, up to the next label of the switch or its end, its braces included.</summary>
	public static void ProcessSwitchBlock(List<string> lines, int index, List<string> sectionLines)
	{
		int depth = 0;
		for (int i = index + 1; i < lines.Count; i++)
		{
			string t = lines[i].Trim();
			if (depth == 0 && (Regex.IsMatch(t, @"^(case\s.*|default\s*):$") || t.StartsWith("}")))
				return;
			depth += t.Count(c => c == '{') - t.Count(c => c == '}');
			sectionLines.Add(lines[i]);
		}
	}
}

internal static class JavaSwitchBlockSectionHasGotoDefaultStatement
{
	/// <summary>
	/// True when the switch section whose label is at index falls through into a default label:
	/// its last statement neither breaks, returns, throws, continues nor jumps, and the next label
	/// is default.
	/// </summary>
	public static bool CheckJavaSwitchBlockSection(List<string> lines, int index, bool isCloneOrHelperPending)
	{
		if (isCloneOrHelperPending)
			return false;
		List<string> section = new();
		SwitchBlockProcessor.ProcessSwitchBlock(lines, index, section);
		int next = index + 1 + section.Count;
		if (next >= lines.Count || !Regex.IsMatch(lines[next].Trim(), @"^default\s*:$"))
			return false;
		string last = section.Select(l => l.Trim()).LastOrDefault(l => l.Length > 0 && l != "{" && l != "}" && !l.StartsWith("//")) ?? "";
		return section.Count > 0 && !Regex.IsMatch(last, @"^(break|return|throw|continue|goto)\b");
	}
}

/// <summary>The thread helper class: Java's sleeping in milliseconds.</summary>
internal static class ConverterHelper
{
	public static string ThreadHelperClassName => "ThreadHelper";

	public static string ThreadHelperFileName => "Corvel" + ThreadHelperClassName + AppCore.CodeFileExtension;

	public static string ThreadHelperClassText =>
		"// ----------------------------------------------------------------------------------------\r" +
		"// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r" +
		"// This class can be used by anyone provided that the copyright notice remains intact.\r" +
		"//\r// This class is used to replace calls to Java's Thread.sleep with the C# equivalent.\r" +
		"// ----------------------------------------------------------------------------------------\r" +
		"internal static class " + ThreadHelperClassName + "\r{\r" +
		"\tpublic static void Sleep(long milliseconds)\r\t{\r\t\tSystem.Threading.Thread.Sleep(System.TimeSpan.FromMilliseconds(milliseconds));\r\t}\r}";
}

/// <summary>Whole-file writes and appends.</summary>
internal static class _g982
{
	public static void ElvaLin_g996(string path, string text, Encoding encoding) => System.IO.File.WriteAllText(path, text, encoding);

	public static void _g997(string path, string text, Encoding encoding) => System.IO.File.AppendAllText(path, text, encoding);
}

/// <summary>The status line: the console's error stream, so that it does not mix with the converted code.</summary>
internal static class StatusBar
{
	public static void Display(string text) => System.Console.Error.WriteLine("Helper class added: " + text);
}
