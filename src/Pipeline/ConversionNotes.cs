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
	private static Dictionary<ConversionCommentType, Msg> messages;

	/// <summary>The note texts, from both message files.</summary>
	public static IReadOnlyDictionary<ConversionCommentType, Msg> Messages
	{
		get
		{
			if (messages == null)
			{
				Dictionary<ConversionCommentType, Msg> all = new();
				InitializeMessageDictionaries.PopulateJavaConversionNotesDictionary(all);
				messages = all;
			}
			return messages;
		}
	}

	/// <summary>The notes common to every conversion.</summary>
	public static void PopulateGeneralNotesDictionary(Dictionary<ConversionCommentType, Msg> notes)
	{
		notes.Add(ConversionCommentType.InvalidSyntax, new Msg("The following code has unbalanced braces and may be converted incorrectly:", ScanItemType.Warning, true));
	}

	/// <summary>The number of notes the build step wrote in the conversion under way.</summary>
	public static int BuildNotes;

	/// <summary>A note line that the build step writes, counted.</summary>
	public static string BuildNote(ConversionCommentType kind)
	{
		BuildNotes++;
		return TargetLanguage.CommentPrefix + Messages[kind].PrefixedText + "\n";
	}

	/// <summary>The notes the build step met in a method body, each with the index of the line it goes before.</summary>
	private static readonly List<(int Line, ConversionCommentType Kind)> lineNotes = new();

	public static void AddLineNote(string code, int position, ConversionCommentType kind)
	{
		int line = code.Take(position).Count(c => c == '\n');
		if (!lineNotes.Contains((line, kind)))
			lineNotes.Add((line, kind));
	}

	/// <summary>The body with the notes its mappings met, each before its line, counted; the list is emptied.</summary>
	public static string WriteLineNotes(string body)
	{
		List<string> lines = body.Split('\n').ToList();
		foreach ((int line, ConversionCommentType kind) in lineNotes.OrderByDescending(n => n.Line))
			if (line < lines.Count)
				lines.Insert(line, TextScanner.GetIndentation(lines[line]) + BuildNote(kind).TrimEnd('\n'));
		lineNotes.Clear();
		return string.Join("\n", lines);
	}

	/// <summary>The notes that the build step met, waiting to be written.</summary>
	public static readonly List<string> Pending = new();
	private static string current;

	public static void AddNote(ScanItemType kind, string text)
	{
		current = new Msg(text, kind, false).PrefixedText;
	}

	public static void FinishNote()
	{
		if (current != null)
			Pending.Add(current);
		current = null;
	}

	private static readonly Regex localType = new(@"(?<![\w.])(class|record)\s+[A-Za-z_$][\w$]*\s*[({<]|(?<![\w.])(class)\s+[A-Za-z_$][\w$]*\s+(?:extends|implements)\b");
	private static readonly Regex constructorReference = new(@"::\s*new\b");

	private static readonly Regex wildcard = new(@"[<,]\s*\?(?=\s*(?:extends\b|super\b|[,>]))");
	private static readonly Regex methodReference = new(@"(?<![\w$.])([A-Za-z_$][\w$]*(?:\.[A-Za-z_$][\w$]*)*)\s*::\s*([A-Za-z_$][\w$]*)");
	/// <summary>The throws clause of a method in a body, which is an anonymous class's.</summary>
	private static readonly Regex anonymousMethodThrows = new(@"\)\s*throws\s+[\w$.]+(?:\s*,\s*[\w$.]+)*\s*\{");
	private static readonly Regex finalCatch = new(@"\bcatch\s*\(\s*final\s");
	/// <summary>A pattern of a generic type, or one that deconstructs a record, which C# reads otherwise.</summary>
	private static readonly Regex unkeptPattern = new(@"\binstanceof\s+(?:final\s+)?[\w$.]+\s*(?:<[^;()]*>\s*[\w$]+|\()");
	/// <summary>A final local, at the start of its line.</summary>
	private static readonly Regex finalLocal = new(@"(?<=^[ \t]*)final\s+([\w$.]+(?:\s*<[^;=()]*>)?(?:\s*\[\s*\])*\s+[\w$]+\s*(?:=[^;]*)?;)", RegexOptions.Multiline);
	/// <summary>The loading of a native method's library, whose statement the build step comments out under the note.</summary>
	internal static readonly Regex LoadLibrary = new(@"(?<![\w$.])(?:java\.lang\.)?System\s*\.\s*loadLibrary\s*\([^;]*\)\s*;");
	private static readonly Regex superFinalize = new(@"\bsuper\s*\.\s*finalize\s*\(\s*\)\s*;");
	private static readonly Regex switchExpression = new(@"(?:[-=(,+*/%&|^?:<>!~]|\breturn)\s*switch\s*\(");

	/// <summary>
	/// The notes on declarations: a snippet's static initializer or constructor without its class,
	/// a record's compact constructor, a finalizer's base call, final parameters, throws clauses,
	/// wildcards, enum constants with bodies or lambdas, native methods.
	/// </summary>
	private static void DeclarationNotes(JavaUnit unit, List<(int Position, ConversionCommentType Kind)> found, bool isSnippet)
	{
		string text = unit.Text;
		foreach (JavaMember member in unit.TopLevelMembers)
		{
			if (member.Kind == StatementKind.Other && member.Has("static"))
				found.Add((member.Start, ConversionCommentType.StaticInitializerButNoClass));
			else if (member.IsConstructor && member.Kind == StatementKind.MethodHeader && !Keywords.IsSourceKeyword(member.Name))
				found.Add((member.Start, ConversionCommentType.ConstructorOutsideOfClass));
		}
		foreach (JavaMember member in unit.AllTypes.SelectMany(t => t.Members).Concat(unit.TopLevelMembers))
		{
			JavaType type = member.Owner;
			if (type?.Kind == TypeDeclarationKind.RecordType && member.Kind == StatementKind.Other && member.Name == type.Name)
				found.Add((member.Start, ConversionCommentType.RecordCompactConstructor));
			if (member.Kind == StatementKind.FieldDeclaration && member.Type.Contains('?'))
				found.Add((member.Start, ConversionCommentType.WildcardGenerics));
			if (member.Kind != StatementKind.MethodHeader && member.Kind != StatementKind.AbstractMethodHeader)
				continue;
			if (member.Name == "finalize" && member.ParameterList.Count == 0 && member.BodyEnd > member.HeaderEnd && superFinalize.Match(text.Substring(0, member.BodyEnd), member.HeaderEnd) is { Success: true } call)
				found.Add((call.Index, ConversionCommentType.BaseClassFinalizer));
			if (!Options.ConversionOptions.ConvertFinalParamsToCSharpInParams && Regex.IsMatch(member.Parameters, @"(^|,)\s*(@[\w.]+\s*)*final\s"))
				found.Add((member.Start, ConversionCommentType.FinalParameter));
			int close = Brackets.FindClosing(text, text.IndexOf('(', member.TypeStart), unit.Code);
			if (close > 0 && close < member.HeaderEnd && Regex.IsMatch(text.Substring(close + 1, member.HeaderEnd - close - 1), @"^\s*throws\b"))
				found.Add((member.Start, ConversionCommentType.MethodThrowsClause));
			// a 'super' bound, of a parameter's wildcard or of a type parameter, has no C# form
			if (Regex.IsMatch(member.Parameters + member.TypeParameters, @"\?\s+super\b"))
				found.Add((member.Start, ConversionCommentType.GenericSuperConstraint));
			if (member.Parameters.Contains('?') && (member.IsConstructor || isSnippet))
				found.Add((member.Start, member.IsConstructor ? ConversionCommentType.WildcardGenericsInConstructorParameters : ConversionCommentType.WildcardGenericsInConstructorParametersSimplified));
			else if (member.Type.Contains('?'))
				found.Add((member.Start, ConversionCommentType.WildcardGenerics));
			if (member.Has("native"))
				found.Add((member.Start, ConversionCommentType.ReplaceUnknownWithAppropriateDLLName));
			if (member.BodyEnd <= member.HeaderEnd)
				continue;
			// in the body: wildcards of local types
			foreach (Match local in wildcard.Matches(text.Substring(0, member.BodyEnd), member.HeaderEnd))
				if (unit.Code[local.Index])
					found.Add((local.Index, ConversionCommentType.WildcardGenerics));
		}
		// in a body or an initializer: switch expressions with block arms, method references on an arbitrary object, the throws of an anonymous class's methods
		foreach (JavaMember member in unit.AllTypes.SelectMany(t => t.Members).Concat(unit.TopLevelMembers))
		{
			(int start, int end) = member.Kind == StatementKind.FieldDeclaration ? (member.TypeStart, member.HeaderEnd) : (member.HeaderEnd, member.BodyEnd);
			if (end <= start || member.Kind == StatementKind.AbstractMethodHeader)
				continue;
			string body = text.Substring(0, end);
			foreach (Match expression in switchExpression.Matches(body, start))
			{
				int open = body.IndexOf('{', expression.Index);
				int close = open < 0 ? -1 : Brackets.FindClosing(text, open, unit.Code);
				if (unit.Code[expression.Index] && close > 0 && Regex.IsMatch(text.Substring(open, close - open), @"->\s*\{|\byield\b"))
					found.Add((expression.Index, ConversionCommentType.SwitchExpressionNotConverted));
			}
			foreach (Match reference in methodReference.Matches(body, start))
				if (unit.Code[reference.Index] && reference.Groups[2].Value != "new" && IsArbitraryObjectReference(unit, reference.Groups[1].Value, reference.Groups[2].Value))
					found.Add((reference.Index, ConversionCommentType.MethodReferenceArbitraryObjectSyntax));
			foreach (Match throws in anonymousMethodThrows.Matches(body, start))
				if (unit.Code[throws.Index])
					found.Add((throws.Index, ConversionCommentType.MethodThrowsClause));
			foreach (Match load in LoadLibrary.Matches(body, start))
				if (unit.Code[load.Index])
					found.Add((load.Index, ConversionCommentType.LibraryIsSpecifiedInDllImportAttribute));
			foreach ((Regex pattern, ConversionCommentType kind) in new[] { (finalCatch, ConversionCommentType.FinalCatchParameter), (unkeptPattern, ConversionCommentType.InstanceOfOperatorPatternVariable), (finalLocal, ConversionCommentType.OriginalVariableMarkedFinal) })
				foreach (Match match in pattern.Matches(body, start))
					if (unit.Code[match.Index] && (kind != ConversionCommentType.OriginalVariableMarkedFinal || !StatementConverter.IsConstant(match.Groups[1].Value)))
						found.Add((match.Index, kind));
			// an anonymous class of an initializer block, which the anonymous class step does not reach
			if (member.Kind == StatementKind.Other)
				foreach (Match anonymous in CSharpBuilder.AnonymousClass.Matches(body, start))
					if (unit.Code[anonymous.Index])
						found.Add((anonymous.Index, ConversionCommentType.AnonymousInnerClassCouldNotBeConverted));
		}
		foreach (JavaType type in unit.AllTypes.Where(t => t.Kind == TypeDeclarationKind.EnumType))
		{
			foreach (JavaEnumConstant constant in type.EnumConstants)
			{
				int position = TextScanner.IndexOfWord(text, constant.Name, type.HeaderEnd, true);
				if (position > 0 && constant.HasBody)
					found.Add((position, ConversionCommentType.EnumMemberValueSpecificClassBody));
				else if (position > 0 && constant.Arguments != null && constant.Arguments.Contains("->"))
					found.Add((position, ConversionCommentType.EnumMemberLambdaInConstructorCall));
			}
		}
		foreach (JavaImport import in unit.Imports.Where(i => i.IsStatic && JavaImportsConverter.StaticImportTarget(i.Name).Length == 0 && !JavaImportsConverter.IsRegroupedMember(i.Name)))
			found.Add((import.Start, ConversionCommentType.JavaImportStaticCouldNotBeConverted));
	}

	/// <summary>"Type::method" names an instance method of the type, called on the object a caller passes: not a static method, nor one of an object ("out::println", "this::f").</summary>
	internal static bool IsArbitraryObjectReference(JavaUnit unit, string qualifier, string method)
	{
		string simple = qualifier.Substring(qualifier.LastIndexOf('.') + 1);
		if (simple.Length == 0 || !char.IsUpper(simple[0]) || ConversionTables.GetStaticMemberName(qualifier + "." + method).Length > 0 || ConversionTables.GetStaticMemberName(simple + "." + method).Length > 0
			|| Enumerable.Range(0, 4).Any(arity => ConversionTables.GetStaticMethodMapping(simple + "." + method, arity) != null))
			return false;
		JavaType declared = unit?.AllTypes.FirstOrDefault(t => t.Name == simple) ?? ConversionContext.FindType(qualifier);
		return declared == null ? ExpressionTypes.GetBasicType(simple) != BasicType.None || ConversionTables.QualifiedJavaName(simple) != simple : declared.Methods.Any(m => m.Name == method && !m.Has("static"));
	}

	/// <summary>Writes a note before each construct of the Java that the conversion cannot convert; gives their number.</summary>
	public static string InsertNotes(string text, out int count, bool isSnippet = false)
	{
		JavaUnit unit = JavaParser.Parse(text, "");
		List<(int Position, ConversionCommentType Kind)> found = new();
		DeclarationNotes(unit, found, isSnippet);
		foreach (JavaType type in unit.AllTypes)
		{
			if (type.Kind == TypeDeclarationKind.EnumType && !Options.ConversionOptions.ConvertComplexEnumsToClasses)
			{
				// a type within an enum, which stays an enum
				foreach (JavaType nested in type.NestedTypes)
					found.Add((nested.ModifiersStart, ConversionCommentType.TypesWithinEnumsAreNotConverted));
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
		foreach ((Regex pattern, ConversionCommentType kind) in new[] { (StatementConverter.RectangularArray, ConversionCommentType.RectangularArrayInitialization), (constructorReference, ConversionCommentType.MethodReferenceConstructorSyntax) })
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
			text = text.Insert(lineStart, indentation + TargetLanguage.CommentPrefix + Messages[kind].PrefixedText + newLine);
			count++;
		}
		return text;
	}
}
