using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>Numeric literals of the code scanned.</summary>
internal static class NumberLiterals
{
	public const string HexDigitChars = "0123456789abcdefABCDEF";

	private static readonly Regex decimalLiteral = new(@"^[+-]?(\d[\d_]*\.?[\d_]*|\.\d[\d_]*)([eE][+-]?\d+)?[fFdDmMlLuU]*$");
	private static readonly Regex leadingNumber = new(@"^[+-]?(\d[\d_]*\.?[\d_]*|\.\d[\d_]*)([eE][+-]?\d+)?[fFdDmMlLuU]*");
	private static readonly Regex trailingNumber = new(@"(\d[\d_]*\.?[\d_]*|\.\d[\d_]*)([eE][+-]?\d+)?[fFdDmMlLuU]*$");

	/// <summary>A decimal literal: "1", "1.5", ".5", "1e10", "2L", "3.0f".</summary>
	public static bool IsNumericLiteral(string text) => decimalLiteral.IsMatch(text);

	public static bool IsHexLiteral(string text) => Regex.IsMatch(text, @"^(0[xX][\da-fA-F_]+[lLuU]*|&[hH][\da-fA-F]+)$");

	public static bool IsOctalLiteral(string text) => Regex.IsMatch(text, @"^(0[0-7_]+[lL]?|&[oO][0-7]+)$");

	public static bool IsBinaryLiteral(string text) => Regex.IsMatch(text, @"^(0[bB][01_]+[lL]?|&[bB][01]+)$");

	/// <summary>The numeric literal at the start of the text (at least its first character).</summary>
	public static string GetLeadingNumber(string text)
	{
		Match m = leadingNumber.Match(text);
		return m.Success && m.Length > 0 ? m.Value : text.Substring(0, Math.Min(1, text.Length));
	}

	/// <summary>The numeric literal that ends the text, read back from its end: "x = 1.5" gives "1.5".</summary>
	public static string GetTrailingNumber(string text)
	{
		Match m = trailingNumber.Match(text);
		return m.Success ? m.Value : "";
	}

	/// <summary>An integer literal, decimal or hex, without '.', exponent or type suffix.</summary>
	public static bool IsIntegerLiteral(string text) => Regex.IsMatch(text.Trim(), @"^([+-]?\d[\d_]*|0[xX][\da-fA-F_]+|&[hH][\da-fA-F]+)$");

	/// <summary>The length of the "0x..." literal (with its suffix) at the start of the text.</summary>
	public static int GetHexNumberLength(string text) => Regex.Match(text, @"^0[xX][\da-fA-F_]*[lLuU]*").Length;

	public static int GetVBHexNumberLength(string text) => Regex.Match(text, @"^&[hH][\da-fA-F]+[%&@!#SILUR]*").Length;

	public static int GetVBOctalNumberLength(string text) => Regex.Match(text, @"^&[oO][0-7]+[%&@!#SILUR]*").Length;

	public static int GetVBBinaryNumberLength(string text) => Regex.Match(text, @"^&[bB][01]+[%&@!#SILUR]*").Length;
}

/// <summary>Parsing numeric text.</summary>
internal static class NumericText
{
	/// <summary>The integer the text stands for, or 0 when it is not one or does not fit.</summary>
	public static int ToInt(string text) => int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;

	public static long ToLong(string text) => long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : 0;

	public static ulong ToULong(string text) => ulong.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong value) ? value : 0;

	public static double ToDouble(string text) => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0;

	/// <summary>
	/// A numeric literal, with the kind its suffix gives (L long, F float, D double, M decimal, U
	/// unsigned), or None when it has no suffix.
	/// </summary>
	public static bool TryGetLiteralKind(string text, out BasicType kind)
	{
		kind = BasicType.None;
		string t = text.Trim();
		if (!NumberLiterals.IsNumericLiteral(t) && !NumberLiterals.IsHexLiteral(t) && !NumberLiterals.IsOctalLiteral(t) && !NumberLiterals.IsBinaryLiteral(t))
			return false;
		string suffix = t.Substring(t.TrimEnd('l', 'L', 'u', 'U', 'f', 'F', 'd', 'D', 'm', 'M').Length).ToLowerInvariant();
		if (t.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && (suffix.Contains('d') || suffix.Contains('f')))
			suffix = suffix.Replace("d", "").Replace("f", "");
		kind = suffix switch
		{
			"l" => BasicType.Long,
			"u" => BasicType.UnsignedInt,
			"ul" or "lu" => BasicType.UnsignedLong,
			"f" => BasicType.Float,
			"d" => BasicType.Double,
			"m" => BasicType.Decimal,
			_ => BasicType.None
		};
		return true;
	}

	/// <summary>A floating-point literal by its form: with an exponent.</summary>
	public static bool IsExponentLiteral(string literal) => System.Text.RegularExpressions.Regex.IsMatch(literal.Trim(), @"^[+-]?(\d+\.?\d*|\.\d+)[eE][+-]?\d+[fFdD]?$");

	/// <summary>The kind of a numeric expression: a literal, or literals joined by arithmetic operators, of the widest kind among them.</summary>
	public static bool TryGetArithmeticKind(string expression, out BasicType type)
	{
		type = BasicType.None;
		string[] parts = System.Text.RegularExpressions.Regex.Split(expression.Trim(), @"\s*[-+*/%]\s*").Where(p => p.Length > 0).ToArray();
		if (parts.Length == 0)
			return false;
		BasicType[] order = { BasicType.Int, BasicType.UnsignedInt, BasicType.Long, BasicType.UnsignedLong, BasicType.Float, BasicType.Double, BasicType.Decimal };
		foreach (string part in parts)
		{
			if (!TryGetLiteralKind(part.Trim('(', ')'), out BasicType kind))
				return false;
			if (kind == BasicType.None)
				kind = part.IndexOf('.') >= 0 || IsExponentLiteral(part) ? BasicType.Double : ToLong(part) > int.MaxValue ? BasicType.Long : BasicType.Int;
			if (Array.IndexOf(order, kind) > Array.IndexOf(order, type))
				type = kind;
		}
		return true;
	}
}

/// <summary>The single-line comment of the target language.</summary>
internal static class TargetLanguage
{
	public static string CommentPrefix => AppCore.IsTargetVB ? "'" : AppCore.IsTargetPython ? "#" : "//";
}

/// <summary>Comments in the lines being scanned.</summary>
internal static class Comments
{
	/// <summary>The marker that starts a comment line in the code scanned.</summary>
	public static string CommentStart => AppCore.IsVBSyntax ? "'" : AppCore.IsTargetPython ? "#" : "//";

	/// <summary>Cuts a trailing line comment (outside literals) off the line, whose end is then trimmed; the comment comes without its marker.</summary>
	public static void SplitTrailingComment(ref string line, out string comment)
	{
		int start = TextScanner.IndexOfCode(line, CommentStart, 0, true);
		if (start < 0)
		{
			comment = "";
			return;
		}
		comment = line.Substring(start + CommentStart.Length);
		line = line.Substring(0, start).TrimEnd();
	}
}

/// <summary>Blanks string and char literals so that scans for operators ignore them.</summary>
internal static class LiteralRemover
{
	/// <summary>Each string literal becomes "" and each char literal ''.</summary>
	public static void RemoveStringLiterals(ref string text)
	{
		string original = text;
		bool[] inside = TextScanner.LiteralMask(original);
		text = new string(original.Where((c, i) => !inside[i] || i + 1 == original.Length || !inside[i + 1]).ToArray());
	}

	public static void RemoveVBStringLiterals(ref string text) => RemoveStringLiterals(ref text);
}

/// <summary>
/// Blocks in a list of lines whose block headers have their '{' and '}' on lines of their own:
/// each Find gives the index of the line that closes the block (or its last branch), or -1.
/// </summary>
internal static class BlockLocator
{
	private static string Code(string line)
	{
		Comments.SplitTrailingComment(ref line, out _);
		return line.Trim();
	}

	/// <summary>The closing line of the body that starts at or after headerIndex.</summary>
	private static int BodyEnd(IReadOnlyList<string> lines, int headerIndex)
	{
		int depth = 0;
		bool opened = false;
		for (int i = headerIndex; i < lines.Count; i++)
		{
			string code = Code(lines[i]);
			bool[] inside = TextScanner.LiteralMask(code);
			for (int c = 0; c < code.Length; c++)
			{
				if (inside[c])
					continue;
				if (code[c] == '{')
				{
					depth++;
					opened = true;
				}
				else if (code[c] == '}' && --depth == 0 && opened)
					return i;
			}
			if (!opened && i > headerIndex && code.EndsWith(';'))
				return i;
		}
		return -1;
	}

	/// <summary>The end of the block at headerIndex; for an if, of its whole else-if and else chain.</summary>
	public static int FindBlockEnd(IReadOnlyList<string> lines, int headerIndex)
	{
		int end = BodyEnd(lines, headerIndex);
		while (end >= 0 && end + 1 < lines.Count && IsIfStatement(Code(lines[headerIndex])) && Regex.IsMatch(Code(lines[end + 1]), @"^else\b"))
			end = BodyEnd(lines, end + 1);
		return end;
	}

	public static int FindForBlockEnd(IReadOnlyList<string> lines, int headerIndex) => BodyEnd(lines, headerIndex);

	/// <summary>The end of a while body; for the tail of a do-while, the header itself. doWhile tells which it was.</summary>
	public static int FindWhileBlockEnd(IReadOnlyList<string> lines, int headerIndex, out bool doWhile)
	{
		doWhile = Code(lines[headerIndex]).EndsWith(';');
		return doWhile ? headerIndex : BodyEnd(lines, headerIndex);
	}

	public static bool IsIfStatement(string line) => Regex.IsMatch(Code(line), @"^if\s*\(");

	public static bool IsElseIfStatement(string line) => Regex.IsMatch(Code(line), @"^(else\s+if\s*\(|ElseIf\b|elif\b)");

	/// <summary>The line is a while condition: isWhileLoop for a loop header, false for the tail of a do-while; doWhileTail the reverse.</summary>
	public static bool IsWhileStatement(string line, out bool isWhileLoop, out bool doWhileTail)
	{
		string code = Code(line);
		bool isWhile = Regex.IsMatch(code, @"^(\}\s*)?while\s*\(");
		doWhileTail = isWhile && code.EndsWith(';');
		isWhileLoop = isWhile && !doWhileTail;
		return isWhile;
	}
}

/// <summary>Puts the braces of a block on lines of their own, adding them around a single-statement body.</summary>
internal static class BlockFormatter
{
	public static void NormalizeBraces(List<string> lines, int headerIndex)
	{
		if (headerIndex < 0 || headerIndex >= lines.Count || AppCore.IsVBSyntax || AppCore.IsTargetPython)
			return;
		string header = lines[headerIndex];
		string indentation = TextScanner.GetIndentation(header);
		string code = header.Trim();
		int brace = TextScanner.IndexOfCode(code, '{', 0);
		if (brace > 0)
		{
			// "if (x) {" gives "if (x)" and "{"
			lines[headerIndex] = indentation + code.Substring(0, brace).TrimEnd();
			lines.Insert(headerIndex + 1, indentation + code.Substring(brace));
			return;
		}
		if (headerIndex + 1 < lines.Count && lines[headerIndex + 1].Trim().StartsWith('{'))
			return;
		if (headerIndex + 1 < lines.Count)
		{
			// a single statement body gets braces
			lines.Insert(headerIndex + 1, indentation + "{");
			lines.Insert(headerIndex + 3, indentation + "}");
		}
	}
}

/// <summary>The single-line comment markers of the comments whose code the options convert.</summary>
internal static class CommentMarkers
{
	public const string CodeCommentMarker = "//";
	public const string TextCommentMarker = "//";
}

/// <summary>Comment lines, as ConverterOptions reads them.</summary>
internal static class CodeStringHelper
{
	/// <summary>What stands before the comment marker of the line: its indentation.</summary>
	public static string dorbevo_subCommentStart(string line)
	{
		int start = TextScanner.IndexOfCode(line, CommentMarkers.TextCommentMarker, 0, true);
		return start < 0 ? TextScanner.GetIndentation(line) : line.Substring(0, start);
	}

	/// <summary>The comment line without the whitespace around it.</summary>
	public static string dorbevo_getTrimmedCommentText(string line) => line.Trim();
}

namespace Code
{
	/// <summary>
	/// Renamed names that would clash with another name by case alone. C# names are
	/// case-sensitive, so for this target a renamed name never clashes by case.
	/// </summary>
	internal static class CaseInsensitiveReplacer
	{
		public static bool TryResolveTypeConflict(string name, bool isMember, out string converted)
		{
			converted = name;
			return false;
		}

		public static bool TryResolveMethodConflict(string name, bool isMember, out string converted)
		{
			converted = name;
			return false;
		}

		public static bool TryResolveLocalConflict(string name, out string converted)
		{
			converted = name;
			return false;
		}
	}
}

/// <summary>
/// Where a parameter's type uses the type parameters of its method or class. Positions are
/// zero-based; -1 means none.
/// </summary>
internal sealed class TypeParameterUsage
{
	/// <summary>The position in the method's type arguments that the parameter's type is, or -1.</summary>
	public int PositionInTypeArguments { get; }
	/// <summary>The position in the method's type arguments that the parameter's element type is, or -1.</summary>
	public int ElementPositionInTypeArguments { get; }
	/// <summary>The position in the class's type arguments that the parameter's type stands for, or -1.</summary>
	public int SubstitutedTypeVariablePosition { get; }
	public int SubstitutedElementTypeVariablePosition { get; }

	public bool UsesTypeArguments => PositionInTypeArguments > -1 || ElementPositionInTypeArguments > -1;
	public bool IsTypeVariable => SubstitutedTypeVariablePosition > -1 || SubstitutedElementTypeVariablePosition > -1;

	public TypeParameterUsage(int positionInTypeArguments, int elementPositionInTypeArguments, int substitutedTypeVariablePosition, int substitutedElementTypeVariablePosition)
	{
		PositionInTypeArguments = positionInTypeArguments;
		ElementPositionInTypeArguments = elementPositionInTypeArguments;
		SubstitutedTypeVariablePosition = substitutedTypeVariablePosition;
		SubstitutedElementTypeVariablePosition = substitutedElementTypeVariablePosition;
	}
}

/// <summary>A method parameter as the type inference sees it.</summary>
internal sealed class MethodParameter
{
	public TypeParameterUsage TypeUsage { get; }
	/// <summary>The array brackets of the parameter's type, "" when it is no array.</summary>
	public string ArrayDims { get; }

	public MethodParameter(TypeParameterUsage typeUsage, string arrayDims)
	{
		TypeUsage = typeUsage;
		ArrayDims = arrayDims;
	}
}

/// <summary>The names the user gives the names the conversion makes up (such as "tempVar").</summary>
internal static class GeneratedNames
{
	/// <summary>The replacement set in the settings for the generated name, if there is one.</summary>
	public static bool TryGetReplacement(string name, out string replacement)
	{
		replacement = Common.AppSettings.GetString("generated_name_" + name, "");
		return replacement.Length > 0;
	}
}

/// <summary>The licence text's format.</summary>
internal static class Copyright_LorriVik_g1551
{
	/// <summary>The padding around the serial number in a licence text; this build's licence text carries none.</summary>
	public static string Copyright_LorriVik_g1571() => "";
}
