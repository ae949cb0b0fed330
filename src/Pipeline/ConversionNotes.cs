using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// The notes the conversion writes where it meets Java it cannot convert: a comment line before the
/// construct, "//" and the note's text with the prefix of its kind (ConverterOptions' NoteMessage,
/// WarningMessage or TaskMessage). The first pass writes them and counts them as warnings.
/// </summary>
internal static class ConversionNotes
{
	private static Dictionary<ConversionCommentType, _g633> messages;

	/// <summary>The note texts, from both message files.</summary>
	public static IReadOnlyDictionary<ConversionCommentType, _g633> Messages
	{
		get
		{
			if (messages == null)
			{
				Dictionary<ConversionCommentType, _g633> all = new();
				InitializeMessageDictionaries.PopulateJavaConversionNotesDictionary(all);
				messages = all;
			}
			return messages;
		}
	}

	/// <summary>The notes common to every conversion.</summary>
	public static void PopulateGeneralNotesDictionary(Dictionary<ConversionCommentType, _g633> notes)
	{
		notes.Add(ConversionCommentType.InvalidSyntax, new _g633("The following code has unbalanced braces and may be converted incorrectly:", ScanItemType.Warning, true));
	}

	/// <summary>The notes that the build step met, waiting to be written.</summary>
	public static readonly List<string> Pending = new();
	private static string current;

	public static void AddNote(ScanItemType kind, string text)
	{
		current = new _g633(text, kind, false).Copyright_LorriVik_g636;
	}

	public static void FinishNote()
	{
		if (current != null)
			Pending.Add(current);
		current = null;
	}

	private static readonly Regex localType = new(@"(?<![\w.])(class|record)\s+[A-Za-z_$][\w$]*\s*[({<]|(?<![\w.])(class)\s+[A-Za-z_$][\w$]*\s+(?:extends|implements)\b");
	private static readonly Regex multiCatch = new(@"\bcatch\s*\([^()]*\|");
	private static readonly Regex constructorReference = new(@"::\s*new\b");

	/// <summary>Writes a note before each construct of the Java that the conversion cannot convert; gives their number.</summary>
	public static string InsertNotes(string text, out int count)
	{
		JavaUnit unit = JavaParser.Parse(text, "");
		List<(int Position, ConversionCommentType Kind)> found = new();
		foreach (JavaType type in unit.AllTypes)
		{
			if (type.Kind == TypeDeclarationKind.EnumType && !Options.ConversionOptions.ConvertComplexEnumsToClasses)
			{
				// without the option a complex enum stays an enum, which has no fields, methods or constructor arguments in C#
				foreach (JavaMember member in type.Members.Where(m => m.Kind != StatementKind.Other && !m.IsConstructor))
					found.Add((member.Start, member.Kind == StatementKind.FieldDeclaration ? ConversionCommentType.EnumField : ConversionCommentType.EnumMethod));
				int constants = TextScanner.IndexOfCode(text, type.EnumConstants.FirstOrDefault()?.Name ?? "\0", type.HeaderEnd, true);
				if (type.EnumConstants.Any(c => c.Arguments != null) && constants > 0)
					found.Add((constants, ConversionCommentType.NonOrdinalEnumValueConstruction));
			}
			if (type.Has("strictfp"))
				found.Add((type.ModifiersStart, ConversionCommentType.Strictfp));
			if (type.Has("sealed") && type.Kind == TypeDeclarationKind.InterfaceType)
				found.Add((type.ModifiersStart, ConversionCommentType.SealedInterface));
			if (type.Has("non-sealed"))
				found.Add((type.ModifiersStart, ConversionCommentType.NonSealedClass));
			foreach ((JavaMember member, ConversionCommentType kind) in NameConflicts.Find(type))
				found.Add((member.Start, kind));
			foreach (JavaMember member in type.Members)
			{
				// a class or record declared in a method body is not converted
				if (member.Kind == StatementKind.MethodHeader && member.BodyEnd > member.HeaderEnd)
					foreach (Match local in localType.Matches(text.Substring(0, member.BodyEnd), member.HeaderEnd))
						if (unit.Code[local.Index])
							found.Add((local.Index, local.Groups[1].Value == "record" ? ConversionCommentType.LocalRecord : ConversionCommentType.LocalClass));
				if (member.Has("strictfp"))
					found.Add((member.ModifiersStart, ConversionCommentType.Strictfp));
				if (type.Kind == TypeDeclarationKind.InterfaceType && member.Kind == StatementKind.MethodHeader && !Options.ConversionOptions.AllowExtendedInterfaces)
				{
					if (member.Has("default"))
						found.Add((member.ModifiersStart, ConversionCommentType.NoEquivalentToInterfaceDefaultMethods));
					else if (member.Has("private"))
						found.Add((member.ModifiersStart, ConversionCommentType.NoEquivalentToInterfacePrivateMethods));
					else if (member.Has("static"))
						found.Add((member.ModifiersStart, ConversionCommentType.NoEquivalentToInterfaceStaticMethods));
				}
			}
		}
		foreach ((Regex pattern, ConversionCommentType kind) in new[] { (StatementConverter.RectangularArray, ConversionCommentType.RectangularArrayInitialization), (multiCatch, ConversionCommentType.MultiCatch), (constructorReference, ConversionCommentType.MethodReferenceConstructorSyntax) })
			foreach (Match match in pattern.Matches(text))
				if (unit.Code[match.Index])
					found.Add((match.Index, kind));
		int open = text.Where((c, i) => unit.Code[i] && c == '{').Count();
		int close = text.Where((c, i) => unit.Code[i] && c == '}').Count();
		if (open != close)
			found.Add((0, ConversionCommentType.InvalidSyntax));

		count = 0;
		string newLine = unit.NewLine;
		HashSet<int> lineStarts = new();
		foreach ((int position, ConversionCommentType kind) in found.OrderByDescending(f => f.Position))
		{
			int lineStart = text.LastIndexOfAny(new[] { '\r', '\n' }, System.Math.Max(0, position - 1)) + 1;
			if (position == 0)
				lineStart = 0;
			if (!lineStarts.Add(lineStart * 100 + (int)kind))
				continue;
			string indentation = TextScanner.GetIndentation(text.Substring(lineStart));
			text = text.Insert(lineStart, indentation + _g322._g324 + Messages[kind].Copyright_LorriVik_g636 + newLine);
			count++;
		}
		return text;
	}
}
