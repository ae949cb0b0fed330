/*
 * Holds the block type, parse state and optional label of one code block while it is rewritten. It
 * can switch an else-if to an else, detect a switch on an enum, and emit the block's closing line
 * with any labels the block needs.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class Expression
{
	public BlockTypes BlockType { get; private set; }
	public BlockStates State { get; private set; }
	public bool SwitchOnEnumClass { get; private set; }

	/// <summary>
	/// Filled from the conversion context at construction. When it stays empty, no continue or
	/// break label is emitted.
	/// </summary>
	private readonly string _label = "";

	public string SwitchEnumTypeName { get; private set; } = "";

	public Expression(BlockTypes blockType, ConversionContext context)
	{
		BlockType = blockType;
		State = BlockStates.HeaderState;

		if (context != null)
		{
			context.GetLabel(BlockType, out string label);
			_label = label;
		}
	}

	/// <summary>
	/// Runs the first constructor, including the label lookup, and then overrides the header state
	/// with the given one.
	/// </summary>
	public Expression(BlockTypes blockType, BlockStates state, ConversionContext context) :
		this(blockType, context)
	{
		State = state;
	}

	public Expression Clone => (Expression)MemberwiseClone();

	public void WaitForClosingBrace() => State = BlockStates.WaitingForClosingBrace;

	public void ChangeElseIfToElse()
	{
		if (BlockType == BlockTypes.ElseIfBlock)
			BlockType = BlockTypes.ElseBlock;
	}

	/// <summary>
	/// For a labelled loop, the continue label goes before the closing line so that it stays inside
	/// the loop, and the break label goes after the line. The trailing comment is written after the
	/// line and then cleared, so the caller cannot emit it twice.
	/// </summary>
	public void AppendClosingLine(string line, List<string> lines, int lineIndex, StringBuilder output, ref string trailingComment, bool keepSemicolon)
	{
		if (IsLoop(BlockType) && _label.Length > 0)
			AppendLabel(output, CodeStyle.Indent + _label + PassConverter.ContinueLabelSuffix + ":", true, lines, lineIndex);

		if (keepSemicolon)
			output.Append("\r\n" + line);
		else
			output.Append("\r\n" + line.TrimEnd(';'));

		if (trailingComment.Length > 0)
		{
			output.Append(" " + TargetLanguage.CommentPrefix + trailingComment);
			trailingComment = "";
		}

		if (_label.Length > 0)
			AppendLabel(output, _label + PassConverter.BreakLabelSuffix + ":", false, lines, lineIndex);
	}

	/// <summary>
	/// Gets the type of the expression inside the first parentheses; for a nullable type it uses
	/// the inner type between the generic brackets. For a complex enum converted to a class, the
	/// last character is replaced, so "switch (color)" becomes "switch (color.innerEnumValue)".
	/// </summary>
	public void CheckSwitchOnEnum(ref string line)
	{
		int openParenthesisIndex = line.IndexOf('(');
		if (openParenthesisIndex > -1 && ExpressionTypes.TryGetExpressionType(Brackets.GetContents(line, openParenthesisIndex), out string typeName, out string generics, out _, false, false))
		{
			if (Options.ConversionOptions.EnumTypesToNullableTypes && typeName == "System.Nullable" && generics.Length > 0)
			{
				string innerTypeName = Brackets.GetContents(generics, 0);
				if (TypeRegistry.Enums.Contains(innerTypeName))
					SwitchEnumTypeName = innerTypeName;
			}
			else if (TypeRegistry.Enums.Contains(typeName))
			{
				SwitchEnumTypeName = typeName;
			}

			if (SwitchEnumTypeName.Length > 0 && Options.ConversionOptions.ConvertComplexEnumsToClasses && TypeRegistry.Enums.IsComplexEnum(SwitchEnumTypeName))
			{
				SwitchOnEnumClass = true;
				line = line.Substring(0, line.Length - 1) + ".innerEnumValue)";
			}
		}
	}

	private static bool IsLoop(BlockTypes blockType) =>
		blockType == BlockTypes.ForBlock || blockType == BlockTypes.DoWhileBlock || blockType == BlockTypes.WhileBlock;

	/// <summary>
	/// A C# label must precede a statement, so an empty statement ';' is added when the label is
	/// last or comes right before a closing brace. The continue label always gets one because the
	/// closing line follows it.
	/// </summary>
	private static void AppendLabel(StringBuilder output, string label, bool alwaysAddSemicolon, List<string> lines, int lineIndex)
	{
		bool addSemicolon = false;
		if (alwaysAddSemicolon)
		{
			addSemicolon = true;
		}
		else if (lineIndex < lines.Count - 1)
		{
			int nextLineIndex = Code_Conversion_Core.ExpressionScanner.NextCodeLineIndex(lines, lineIndex + 1);
			if (nextLineIndex == -1)
				addSemicolon = true;
			else if (TextScanner.StartsWithTokenAt(lines[nextLineIndex], 0, '}', true))
				addSemicolon = true;
		}
		else
		{
			addSemicolon = true;
		}

		output.Append("\r\n" + label + (addSemicolon ? ";" : ""));
	}
}
