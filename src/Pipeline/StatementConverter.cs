using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Converts the statements of a method body that C# writes otherwise: labelled break and continue
/// (gotos to labels after and at the end of the loop), switch sections that fall into default (a
/// goto default), rectangular array creation (a call of the RectangularArrays helper), enhanced for
/// loops (foreach ... in), the switch forms, instanceof and lambda arrows.
/// </summary>
internal static class StatementConverter
{
	/// <summary>The name of the helper method that holds the case lines of a default switch.</summary>
	public const string SwitchCaseGotoHelperMethod = "SwitchCaseGotoHelper";

	private static readonly Regex label = new(@"^(\w+)\s*:(?!:)\s*(.*)$");
	/// <summary>"new T[a][b]": an array of two or more sized dimensions and no initializer.</summary>
	internal static readonly Regex RectangularArray = new(@"\bnew\s+([\w.]+(?:<[^<>]*>)?)\s*((?:\[[^\[\]]+\]\s*){2,})(?!\s*\{)");

	public static string Convert(string body)
	{
		List<string> lines = FallThroughs(ConvertSwitches(ConversionBase.SplitIntoLines(BraceLabelledLoops(body))));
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
			t = RectangularArray.Replace(t, RectangularArrayCall);
			t = EnhancedFor(t);
			// a final local is a constant where C# has one of its value, else a plain one; super's members are base's
			t = Regex.Replace(t, @"^final\s+(?=[\w.<>\[\], ?]+\s+\w+\s*(=|;))", m => IsConstant(t.Substring(m.Length)) ? "const " : "");
			t = CodeReplace(t, @"\bsuper\s*\.", "base.");
			t = UnsignedShifts(CharArithmetic(t));
			t = CodeReplace(t, @"\binstanceof\b", "is");
			t = CodeReplace(t, @"->", "=>");

			if (Regex.IsMatch(t, @"^(for|foreach)\s*\("))
				header = BlockTypes.ForBlock;
			else if (Regex.IsMatch(t, @"^while\s*\(") && !t.EndsWith(";"))
				header = BlockTypes.WhileBlock;
			else if (Regex.IsMatch(t, @"^do$"))
				header = BlockTypes.DoWhileBlock;
			else if (Regex.IsMatch(t, @"^switch\s*\("))
			{
				header = BlockTypes.SwitchBlock;
				SwitchContext.Push(Brackets.GetContents(t, t.IndexOf('(')));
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

	private static readonly Regex constantDeclaration = new(@"^(?:int|long|short|byte|char|float|double|boolean|String|bool|string)\s+[\w$]+\s*=(?:\s*(?:[-+*/%()]|\d[\w.]*|""(?:[^""\\]|\\.)*""|'(?:[^'\\]|\\.)+'|true|false))+\s*;$");

	/// <summary>The declaration (after its final) is of a primitive or a string, with a value of literals only, which C# has a constant of.</summary>
	internal static bool IsConstant(string declaration) => constantDeclaration.IsMatch(declaration.Trim());

	/// <summary>The body of a labelled loop without braces is braced, so that the labels of its break and continue stand in it and after it.</summary>
	private static string BraceLabelledLoops(string body)
	{
		bool[] code = JavaParser.CodeMask(body);
		foreach (Match m in Regex.Matches(body, @"(?<![\w$.])[A-Za-z_$][\w$]*\s*:\s*(?:for|while)\s*\(").Reverse())
		{
			int close = code[m.Index] ? Brackets.FindClosing(body, m.Index + m.Length - 1, code) : -1;
			int start = close < 0 ? -1 : SkipWhiteSpace(body, close + 1);
			int end = start < 0 || start >= body.Length || body[start] == '{' ? -1 : StatementEnd(body, code, start);
			if (end < 0)
				continue;
			body = body.Substring(0, start) + "{ " + body.Substring(start, end + 1 - start) + " }" + body.Substring(end + 1);
			code = JavaParser.CodeMask(body);
		}
		return body;
	}

	private static int SkipWhiteSpace(string text, int i)
	{
		while (i < text.Length && char.IsWhiteSpace(text[i]))
			i++;
		return i;
	}

	/// <summary>The index of the last character of the statement that starts at start: a block, a control statement with its body (an if's with its else, a do's with its condition), or what ends at its ';'; -1 where it does not end.</summary>
	internal static int StatementEnd(string text, bool[] code, int start)
	{
		start = SkipWhiteSpace(text, start);
		if (start >= text.Length)
			return -1;
		if (text[start] == '{')
			return Brackets.FindClosing(text, start, code);
		Match control = Regex.Match(text.Substring(start, System.Math.Min(20, text.Length - start)), @"^(?:(if|for|while|switch|synchronized)\s*\(|do\b)");
		if (control.Success)
		{
			int close = control.Groups[1].Success ? Brackets.FindClosing(text, start + control.Length - 1, code) : start + 1;
			int end = close < 0 ? -1 : StatementEnd(text, code, close + 1);
			if (end >= 0 && control.Groups[1].Value == "if" && Regex.Match(text.Substring(end + 1), @"^\s*else\b") is { Success: true } otherwise)
				end = StatementEnd(text, code, end + 1 + otherwise.Length);
			if (end >= 0 && !control.Groups[1].Success)
				end = Regex.Match(text.Substring(end + 1), @"^\s*while\s*\(") is { Success: true } condition && Brackets.FindClosing(text, end + condition.Length, code) is int after && after > 0 ? text.IndexOf(';', after) : -1;
			return end;
		}
		int depth = 0;
		for (int i = start; i < text.Length; i++)
		{
			if (!code[i])
				continue;
			depth += text[i] is '(' or '[' or '{' ? 1 : text[i] is ')' or ']' or '}' ? -1 : 0;
			if (depth < 0)
				return -1;
			if (text[i] == ';' && depth == 0)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Java's unsigned shifts: kept as C#'s own &gt;&gt;&gt; with the option UseCShaprUnsignedShift, else the
	/// shift of the unsigned type cast back ("(int)((uint)a &gt;&gt; n)", through ulong for a long).
	/// </summary>
	private static string UnsignedShifts(string line)
	{
		if (Options.ConversionOptions.UseCShaprUnsignedShift)
			return line;
		for (int i = line.IndexOf(">>>"); i >= 0; i = line.IndexOf(">>>", i + 1))
		{
			if (!JavaParser.CodeMask(line)[i])
				continue;
			bool assignment = i + 3 < line.Length && line[i + 3] == '=';
			// the closing brackets of nested type arguments are no shift
			if (!assignment && Brackets.FindOpeningAngle(line, i + 2) >= 0)
				continue;
			string left = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, i, assignment ? OperationPrecedence.UnaryOps : OperationPrecedence.BitShiftsOrHigher).Trim();
			// the end of the right operand (exclusive): the statement's end for an assignment
			int end = assignment ? line.LastIndexOf(';') : i + 3 + Code_Conversion_Core.ExpressionScanner.GetRightOperand(line, i + 2, OperationPrecedence.BitShiftsOrHigher).Length;
			int rightStart = i + (assignment ? 4 : 3);
			if (left.Length == 0 || end <= rightStart || line.Substring(rightStart, end - rightStart).Trim().Length == 0)
				continue;
			string right = line.Substring(rightStart, end - rightStart).Trim();
			bool isLong = ConversionContext.Current.TypeOf(left) is "long" or "Long" || ExpressionTypes.TryGetExpressionType(left, out string inferred, out _, out _, false, false) && inferred == "long"
				|| Regex.IsMatch(left, @"^(?:long\.(?:Min|Max)Value|Long\.(?:MIN|MAX)_VALUE|\(?\s*-?\s*\d+[lL]\)?)$");
			// an assignment to a target that has side effects (an index's increment, a call) reads and writes it once, through a reference
			bool once = assignment && Regex.IsMatch(left, @"\+\+|--|\(") && Regex.IsMatch(line.Substring(end), @"^\s*;\s*$") && line.Substring(0, line.LastIndexOf(left, i, System.StringComparison.Ordinal)).Trim().Length == 0;
			string target = once ? "shifted" : left;
			string operand = Scanner.IsValidIdentifierName(target.Replace(".", "")) ? target : "(" + target + ")";
			// a constant, which may be negative, is cast unchecked: one of literals and constants' names alone
			string cast = "(" + (isLong ? "ulong" : "uint") + ")" + operand;
			string shift = "(" + (isLong ? "long" : "int") + ")(" + (!Regex.IsMatch(Regex.Replace(left, @"\b(?:int|long)\.", ""), @"(?<![\w$.])[a-z_$]") ? "unchecked(" + cast + ")" : cast) + " >> " + right + ")";
			int start = line.LastIndexOf(left, i, System.StringComparison.Ordinal);
			if (once)
				line = line.Substring(0, start) + "{ ref " + (isLong ? "long" : "int") + " shifted = ref " + left + "; shifted = " + shift + "; }";
			else
				line = line.Substring(0, start) + (assignment ? left + " = " + shift : shift) + line.Substring(end);
		}
		return line;
	}

	/// <summary>
	/// Arithmetic assigned to a char, which C# does not narrow by itself, is cast: "c += 2" gives
	/// "c = (char)(c + 2)", "char n = 'a' + 1" gives "char n = (char)('a' + 1)".
	/// </summary>
	private static string CharArithmetic(string line)
	{
		Match assignment = Regex.Match(line, @"^(char\s+)?([\w$.\[\]]+)\s*([+\-*/%]?)=\s*([^=;][^;]*);$");
		if (!assignment.Success || !(assignment.Groups[1].Success || ConversionContext.Current.TypeOf(assignment.Groups[2].Value) == "char"))
			return line;
		string value = assignment.Groups[4].Value.Trim();
		bool[] code = JavaParser.CodeMask(value);
		if (assignment.Groups[3].Length == 0 && !value.Where((c, i) => code[i] && "+-*/%".Contains(c) && i > 0).Any())
			return line;
		string target = assignment.Groups[2].Value;
		// the right side of a compound assignment is one operand
		string operation = assignment.Groups[3].Length > 0 ? target + " " + assignment.Groups[3].Value + " " + (Code_Conversion_Core.ExpressionScanner.IsComplexExpression(value) ? "(" + value + ")" : value) : value;
		return assignment.Groups[1].Value + target + " = (char)(" + operation + ");";
	}

	/// <summary>An enhanced for loop, wherever it stands on the line (a braceless body of another statement too), as foreach: "for (int x : xs) t += x;" gives "foreach (int x in xs) t += x;".</summary>
	private static string EnhancedFor(string line)
	{
		bool[] code = JavaParser.CodeMask(line);
		foreach (Match header in Regex.Matches(line, @"(?<![\w$.])for\s*\(").Reverse())
		{
			int close = code[header.Index] ? Brackets.FindClosing(line, header.Index + header.Length - 1, code) : -1;
			Match loop = close < 0 ? Match.Empty : Regex.Match(line.Substring(header.Index + header.Length, close - header.Index - header.Length), @"^\s*(?:final\s+)?([^;()]+?)\s+(\w+)\s*:(?!:)\s*([^;]+)$");
			if (loop.Success)
				line = line.Substring(0, header.Index) + Keywords.Foreach + " (" + loop.Groups[1].Value + " " + loop.Groups[2].Value + " in " + loop.Groups[3].Value.Trim() + ")" + line.Substring(close + 1);
		}
		return line;
	}

	/// <summary>The pattern replaced where it stands in code, not in a literal or comment.</summary>
	private static string CodeReplace(string line, string pattern, string replacement)
	{
		bool[] code = JavaParser.CodeMask(line);
		return Regex.Replace(line, pattern, m => code[m.Index] ? replacement : m.Value);
	}

	private static readonly Regex switchHeader = new(@"^(?<prefix>.*?[-=(,+*/%&|^?:<>!~]\s*|return\s+|)switch\s*\((?<subject>.*)\)$");
	private static readonly Regex arrowArm = new(@"^(?:case\s+(?<labels>.+?)|(?<default>default))\s*->\s*(?<body>.*)$");

	/// <summary>
	/// Java's switch forms that C# writes otherwise: a switch expression becomes "subject switch"
	/// with one arm a line ("A or B => value,", "_ => value"), a switch statement with arrow cases
	/// gets colon labels each followed by its statement and a break, and the constants of an enum
	/// subject are qualified by the enum's name.
	/// </summary>
	private static List<string> ConvertSwitches(List<string> lines)
	{
		List<string> result = new();
		for (int i = 0; i < lines.Count; i++)
		{
			Match header = switchHeader.Match(lines[i]);
			if (!header.Success || i + 1 >= lines.Count || lines[i + 1] != "{")
			{
				result.Add(lines[i]);
				continue;
			}
			int end = BlockEnd(lines, i + 1);
			if (end < i + 2)
			{
				// the block of an incomplete input that never closes
				result.Add(lines[i]);
				continue;
			}
			string subject = header.Groups["subject"].Value.Trim();
			string enumLine = "switch (" + subject + ")";
			Expression block = new(BlockTypes.SwitchBlock, null);
			block.CheckSwitchOnEnum(ref enumLine);
			string enumName = block.SwitchEnumTypeName;
			if (block.SwitchOnEnumClass)
				subject = Brackets.GetContents(enumLine, enumLine.IndexOf('('));
			// the switches within it first
			List<string> inner = ConvertSwitches(lines.GetRange(i + 2, end - i - 2));
			bool isExpression = header.Groups["prefix"].Value.Length > 0 || end + 1 < lines.Count && lines[end] == "};";
			// a switch expression with block arms stays as it is, under its note
			if (isExpression && inner.Any(l => l.StartsWith("yield ") || l.EndsWith("->")))
			{
				result.AddRange(lines.GetRange(i, end - i + 1));
				i = end;
				continue;
			}
			if (isExpression)
			{
				List<string> arms = new();
				foreach (string arm in inner)
				{
					Match m = arrowArm.Match(arm);
					if (!m.Success)
					{
						arms.Add(arm);
						continue;
					}
					string labels = m.Groups["default"].Success ? "_" : string.Join(" or ", TextScanner.SplitTopLevel(m.Groups["labels"].Value, ',', false).Select(l => Qualify(l.Trim(), enumName)));
					arms.Add(labels + " => " + m.Groups["body"].Value.TrimEnd().TrimEnd(';'));
				}
				// the switch binds its subject before any operator does
				result.Add(header.Groups["prefix"].Value + (Regex.IsMatch(subject, @"^[\w$.]+$") ? subject : "(" + subject + ")") + " switch");
				result.Add("{");
				for (int a = 0; a < arms.Count; a++)
					result.Add(arms[a] + (a < arms.Count - 1 ? "," : ""));
				result.Add(lines[end]);
			}
			else
			{
				result.Add(header.Groups["prefix"].Value + "switch (" + subject + ")");
				result.Add("{");
				for (int a = 0, depth = 0; a < inner.Count; a++)
				{
					// the blocks within a section are their statements'
					if (depth > 0 || inner[a] == "{")
					{
						result.Add(inner[a]);
						depth += inner[a] == "{" ? 1 : inner[a].StartsWith("}") ? -1 : 0;
						continue;
					}
					Match m = arrowArm.Match(inner[a]);
					Match colon = Regex.Match(inner[a], @"^case\s+(.+?)\s*:$");
					if (colon.Success)
						result.Add("case " + string.Join(": case ", TextScanner.SplitTopLevel(colon.Groups[1].Value, ',', false).Select(l => Qualify(l.Trim(), enumName))) + ":");
					else if (m.Success)
					{
						result.Add(m.Groups["default"].Success ? "default:" : string.Join(" ", TextScanner.SplitTopLevel(m.Groups["labels"].Value, ',', false).Select(l => "case " + Qualify(l.Trim(), enumName) + ":")));
						if (m.Groups["body"].Value.Length > 0)
							result.Add(m.Groups["body"].Value);
						// a block arm, or a statement that goes on in a block ("next = switch (c)" and its arms), takes the block
						if ((m.Groups["body"].Value.Length == 0 || !m.Groups["body"].Value.EndsWith(';')) && a + 1 < inner.Count && inner[a + 1] == "{")
						{
							int blockEnd = BlockEnd(inner, a + 1);
							result.AddRange(inner.GetRange(a + 1, blockEnd - a));
							a = blockEnd;
						}
						if (!Regex.IsMatch(result[^1], @"^(break|return|throw|continue|goto)\b"))
							result.Add("break;");
					}
					else
						result.Add(inner[a]);
				}
				result.Add(lines[end]);
			}
			i = end;
		}
		return result;
	}

	/// <summary>
	/// The switch sections that C# does not let fall through: a section that runs into the next
	/// label jumps to it ("goto case 2;"; into default, the goto default is written where the
	/// sections are converted), and a last section that ends without a jump gets its break.
	/// </summary>
	private static List<string> FallThroughs(List<string> lines)
	{
		for (int i = lines.Count - 1; i >= 0; i--)
		{
			if (!Regex.IsMatch(lines[i], @"^switch\s*\(") || i + 1 >= lines.Count || lines[i + 1] != "{")
				continue;
			int end = BlockEnd(lines, i + 1);
			List<int> labels = new();
			for (int j = i + 2, depth = 0; j < end; j++)
			{
				if (depth == 0 && Regex.IsMatch(lines[j], @"^(case\s.*|default\s*):$"))
					labels.Add(j);
				depth += lines[j] == "{" ? 1 : lines[j].StartsWith("}") ? -1 : 0;
			}
			for (int k = labels.Count - 1; k >= 0; k--)
			{
				int sectionEnd = k + 1 < labels.Count ? labels[k + 1] : end;
				List<string> statements = new();
				for (int j = labels[k] + 1, depth = 0; j < sectionEnd; j++)
				{
					if (depth == 0 && lines[j].Length > 0 && !lines[j].StartsWith("//"))
						statements.Add(lines[j]);
					depth += lines[j] == "{" ? 1 : lines[j].StartsWith("}") ? -1 : 0;
				}
				if (statements.Count == 0)
					continue;
				string last = statements[^1];
				// a section that is one block ends as its block does
				if (statements.Count == 2 && statements[0] == "{" && last == "}")
					last = lines.GetRange(labels[k] + 1, sectionEnd - labels[k] - 1).LastOrDefault(l => l.Length > 0 && l != "}" && !l.StartsWith("//")) ?? "";
				if (Regex.IsMatch(last, @"^(break|return|throw|continue|goto)\b") || k + 1 < labels.Count && lines[labels[k + 1]].StartsWith("default"))
					continue;
				Match next = k + 1 < labels.Count ? Regex.Match(lines[labels[k + 1]], @"^case\s+(.+?)\s*:(?!:)") : null;
				lines.Insert(sectionEnd, next == null ? "break;" : "goto case " + next.Groups[1].Value + ";");
			}
		}
		return lines;
	}

	/// <summary>The index of the line that closes the block opening at the line at open.</summary>
	private static int BlockEnd(List<string> lines, int open)
	{
		int depth = 0;
		for (int i = open; i < lines.Count; i++)
		{
			if (lines[i] == "{")
				depth++;
			else if (lines[i].StartsWith("}") && --depth == 0)
				return i;
		}
		return lines.Count - 1;
	}

	/// <summary>An enum constant of the switch subject, qualified by its enum's name.</summary>
	private static string Qualify(string label, string enumName) =>
		enumName.Length > 0 && Options.ConversionOptions.ConvertComplexEnumsToClasses && TypeRegistry.Enums.IsComplexEnum(enumName) ? enumName + ".InnerEnum." + label :
		enumName.Length > 0 && Scanner.IsValidIdentifierName(label) && label.IndexOf('.') < 0 ? enumName + "." + label : label;

	/// <summary>"new int[2][3]" gives "RectangularArrays.RectangularIntArray(2, 3)", and the helper gets the method.</summary>
	private static string RectangularArrayCall(Match match)
	{
		// the helper's methods are written in C#, of C#'s names of the primitive types
		string typeName = TypeConverter.ConvertAnySpecifiedSymbol(match.Groups[1].Value);
		if (Keywords.IsPrimitiveType(typeName) || typeName == "String")
			typeName = ExpressionTypes.GetTypeName(ExpressionTypes.GetBasicType(typeName));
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
internal static class FileHelper
{
	public static void WriteAllText(string path, string text, Encoding encoding) => System.IO.File.WriteAllText(path, text, encoding);

	public static void AppendAllText(string path, string text, Encoding encoding) => System.IO.File.AppendAllText(path, text, encoding);
}

/// <summary>The status line: the console's error stream, so that it does not mix with the converted code.</summary>
internal static class StatusBar
{
	public static void Display(string text) => System.Console.Error.WriteLine("Helper class added: " + text);
}
