/*
 * Reads a Java source text into a JavaUnit of declarations and their character positions, without
 * reading statements. Parse first builds the code mask, which marks every character outside
 * comments and string or char literals. A Reader then walks the whole text with ReadBody. ReadBody
 * gathers annotations and modifiers, takes package and import lines at the top level, and passes
 * type headers to ReadType and everything else to ReadMember; ReadType calls ReadBody again on the
 * type's body. Every scan checks the mask, so brackets, semicolons and keywords inside comments or
 * literals are never seen, and every bracket search is bounded by the end of the range being read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One Java source text read into its declarations: the package, the imports and the types with
/// their members. Positions index the text, so the build step can rewrite a declaration in place.
/// </summary>
internal sealed class JavaUnit
{
	public string File;
	public string Text;
	public string NewLine;
	/// <summary>True where the character is code: not inside a comment or a string or char literal.</summary>
	public bool[] Code;
	/// <summary>
	/// Stays empty, with PackageStart and PackageEnd at -1, when the text has no package line.
	/// Otherwise it holds the dotted name, and the range runs from the 'package' word to one past
	/// its ';'.
	/// </summary>
	public string Package = "";
	public int PackageStart = -1;
	public int PackageEnd = -1;
	/// <summary>
	/// Filled in source order, and only from the top level of the text.
	/// </summary>
	public readonly List<JavaImport> Imports = new();
	/// <summary>
	/// Only top-level types go here; nested ones hang off their outer type's NestedTypes.
	/// </summary>
	public readonly List<JavaType> Types = new();
	/// <summary>Top-level declarations that are not types (methods, fields, statements).</summary>
	public readonly List<JavaMember> TopLevelMembers = new();

	/// <summary>Every type of the unit, nested ones after theirs; read once the unit is read.</summary>
	public IEnumerable<JavaType> AllTypes => allTypes ??= Types.SelectMany(t => t.SelfAndNested).ToList();
	/// <summary>
	/// Built on the first read of AllTypes and kept. A type added to Types or to a NestedTypes list
	/// after that does not show in AllTypes.
	/// </summary>
	private List<JavaType> allTypes;
}

/// <summary>
/// One import line: Start is its 'import' word and End is one past its ';'. For 'import static
/// java.lang.Math.max;' Name is 'java.lang.Math.max' and IsStatic is true; a wildcard import keeps
/// its '.*' in Name.
/// </summary>
internal sealed class JavaImport
{
	public string Name;
	public bool IsStatic;
	public int Start;
	public int End;
}

/// <summary>
/// Name is the text after '@' up to the first character that is neither a name character nor '.',
/// so a qualified annotation keeps its dots. Arguments is the trimmed text inside the parentheses,
/// or empty when there are none. Start is the '@', and End is one past the name or the ')'.
/// </summary>
internal sealed class JavaAnnotation
{
	public string Name;
	public string Arguments;
	public int Start;
	public int End;
}

/// <summary>
/// One type declaration, with its header parts kept as text. Start is the first annotation, or the
/// first modifier or keyword when there are none, and ModifiersStart is the first word after the
/// annotations. HeaderEnd is the '{' or ';' that ends the header. BodyEnd is the '}' that closes
/// the body, or equals HeaderEnd when there is no body.
/// </summary>
internal sealed class JavaType
{
	public string Name;
	public TypeDeclarationKind Kind;
	public bool IsAnnotationType;
	public JavaType Outer;
	public string File;
	public readonly List<JavaAnnotation> Annotations = new();
	public readonly List<string> Modifiers = new();
	/// <summary>
	/// Kept with its angle brackets, as in '&lt;T extends Comparable&lt;T&gt;&gt;'; empty when the
	/// type has none.
	/// </summary>
	public string TypeParameters = "";
	/// <summary>
	/// The trimmed text inside the parentheses after the name, as in 'String product, int qty'. It
	/// stays null when the header has no parentheses.
	/// </summary>
	public string RecordComponents;
	/// <summary>
	/// For an interface, the names after 'extends' go to Implements instead, so this list stays
	/// empty for interfaces.
	/// </summary>
	public readonly List<string> Extends = new();
	public readonly List<string> Implements = new();
	public readonly List<JavaMember> Members = new();
	public readonly List<JavaType> NestedTypes = new();
	public readonly List<JavaEnumConstant> EnumConstants = new();
	/// <summary>The end of an enum's constants: its ';', or where the body ends when it has none.</summary>
	public int ConstantsEnd = -1;
	public int Start;
	public int ModifiersStart;
	public int HeaderEnd;
	public int BodyEnd;

	// what the recording phases add
	public bool IsComplexEnum;
	/// <summary>A functional interface that becomes a delegate.</summary>
	public bool IsDelegate;
	/// <summary>
	/// The parser already fills this for a record, with the component names in order: 'String
	/// product, int qty' gives product and qty.
	/// </summary>
	public readonly List<string> RecordFields = new();
	public JavaType BaseClass;
	public readonly List<JavaType> Interfaces = new();
	public readonly HashSet<JavaMember> ImplementedInterfaceMembers = new();
	public readonly Dictionary<string, string> FieldTypes = new();
	public readonly Dictionary<string, string> FieldInitializers = new();

	/// <summary>
	/// Joins the outer names with dots: Level nested in T gives 'T.Level'.
	/// </summary>
	public string FullName => Outer == null ? Name : Outer.FullName + "." + Name;
	public bool Has(string modifier) => Modifiers.Contains(modifier);
	/// <summary>
	/// Depth first, with each type before its nested ones, in declaration order.
	/// </summary>
	public IEnumerable<JavaType> SelfAndNested => new[] { this }.Concat(NestedTypes.SelectMany(t => t.SelfAndNested));
	/// <summary>
	/// Constructors are included, because they are read as method headers too. A record's compact
	/// constructor and initializer blocks have Kind Other and are left out.
	/// </summary>
	public IEnumerable<JavaMember> Methods => Members.Where(m => m.Kind == StatementKind.MethodHeader || m.Kind == StatementKind.AbstractMethodHeader);
}

/// <summary>
/// Arguments is the trimmed text inside the constant's parentheses and stays null when there are
/// none. HasBody marks a constant with its own class body, whose contents are skipped and not read.
/// </summary>
internal sealed class JavaEnumConstant
{
	public string Name;
	public string Arguments;
	public bool HasBody;
}

/// <summary>
/// One member of a type, or a top-level declaration or statement when Owner is null. Kind is
/// MethodHeader when the member has a body and AbstractMethodHeader when a ';' ends it. It is
/// FieldDeclaration when no parenthesis comes before '=', ';' or '{', and Other for initializer
/// blocks and compact record constructors.
/// </summary>
internal sealed class JavaMember
{
	public StatementKind Kind;
	public bool IsConstructor;
	public JavaType Owner;
	public readonly List<JavaAnnotation> Annotations = new();
	public readonly List<string> Modifiers = new();
	public string TypeParameters = "";
	/// <summary>
	/// Empty for a constructor; this is how IsConstructor is set.
	/// </summary>
	public string Type = "";
	public string Name = "";
	/// <summary>
	/// The raw text between the parentheses, with annotations and 'final' included; ParameterList
	/// holds the cleaned pairs.
	/// </summary>
	public string Parameters = "";
	public readonly List<(string Type, string Name)> ParameterList = new();
	/// <summary>
	/// Set only for an annotation element: from 'int size() default 5;' it is '5'.
	/// </summary>
	public string DefaultValue = "";
	/// <summary>
	/// Holds only the first declarator's initializer: from 'int a = 1, b = 2;' the member is a with
	/// '1', and b is not recorded.
	/// </summary>
	public string Initializer = "";
	public int Start;
	public int ModifiersStart;
	public int TypeStart;
	/// <summary>The '{' of the body, or the ';' that ends the declaration.</summary>
	public int HeaderEnd;
	/// <summary>
	/// Stays -1 for fields and bodiless methods; otherwise it is the '}' that closes the body.
	/// </summary>
	public int BodyEnd = -1;

	// what the recording phases add
	public readonly Dictionary<string, string> Locals = new();

	public bool Has(string modifier) => Modifiers.Contains(modifier);
	public bool HasAnnotation(string name) => Annotations.Any(a => a.Name == name);
}

/// <summary>
/// Reads Java source into a JavaUnit: declarations and their ranges, not statements. Comments and
/// string and char literals are skipped wherever brackets and keywords are looked for.
/// </summary>
internal static class JavaParser
{
	/// <summary>
	/// 'non-sealed' can match because WordAt lets a '-' continue a word that starts with 'non'.
	/// 'default' is taken only when no ':' follows it, since 'default:' is a switch label.
	/// </summary>
	private static readonly HashSet<string> modifierWords = new()
	{
		"public", "protected", "private", "static", "final", "abstract", "default", "synchronized",
		"native", "transient", "volatile", "strictfp", "sealed", "non-sealed"
	};

	private static readonly Dictionary<string, TypeDeclarationKind> typeWords = new()
	{
		["class"] = TypeDeclarationKind.ClassType,
		["interface"] = TypeDeclarationKind.InterfaceType,
		["enum"] = TypeDeclarationKind.EnumType,
		["record"] = TypeDeclarationKind.RecordType
	};

	public static JavaUnit Parse(string text, string file)
	{
		// A null file name becomes empty. The whole text is read as one body with no owner, so the
		// package, the imports, the types and the top-level members all go straight to the unit.
		JavaUnit unit = new() { File = file ?? "", Text = text, Code = CodeMask(text), NewLine = NewLineOf(text) };
		new Reader(unit).ReadBody(0, text.Length, null);
		return unit;
	}

	/// <summary>The first line break of the text, or CRLF when it has none.</summary>
	public static string NewLineOf(string text)
	{
		// 'a\r\nb' gives CRLF, 'a\rb' gives a lone CR, and 'a\nb' gives LF. A CR counts as CRLF
		// only when an LF follows it directly.
		int i = text.IndexOfAny(new[] { '\r', '\n' });
		if (i < 0)
			return "\r\n";
		if (text[i] == '\r')
			return i + 1 < text.Length && text[i + 1] == '\n' ? "\r\n" : "\r";
		return "\n";
	}

	private static readonly MaskCache codeMasks = new(ReadCodeMask);

	/// <summary>
	/// Marks the characters that are code. Comments, string literals (also Java text blocks and C#
	/// verbatim strings) and char literals are not code, their quotes included.
	/// </summary>
	public static bool[] CodeMask(string text) => codeMasks.Of(text);

	/// <summary>
	/// Makes one pass over the text. At each character it checks whether a comment or literal
	/// starts there; if so, it finds where that run ends and jumps there, leaving the run false.
	/// Any other character is marked true. An unclosed block comment, text block or verbatim string
	/// runs to the end of the text, while an unclosed ordinary literal stops at its line break.
	/// </summary>
	private static bool[] ReadCodeMask(string text)
	{
		bool[] code = new bool[text.Length];
		int i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			int end;
			if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
			{
				// The line break itself stays code, so SkipTrivia still treats it as whitespace.
				end = text.IndexOfAny(new[] { '\r', '\n' }, i);
				if (end < 0)
					end = text.Length;
			}
			else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
			{
				end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
				end = end < 0 ? text.Length : end + 2;
			}
			else if (c == '"' && string.CompareOrdinal(text, i, "\"\"\"", 0, 3) == 0)
			{
				end = text.IndexOf("\"\"\"", i + 3, StringComparison.Ordinal);
				end = end < 0 ? text.Length : end + 3;
			}
			else if (c == '@' && i + 1 < text.Length && text[i + 1] == '"')
			{
				end = i + 2;
				while (end < text.Length && !(text[end] == '"' && (end + 1 >= text.Length || text[end + 1] != '"')))
					end += text[end] == '"' ? 2 : 1;
				end = Math.Min(end + 1, text.Length);
			}
			else if (c == '"' || c == '\'')
			{
				// A backslash skips the character after it, so an escaped quote does not close the
				// literal. The scan also stops at a line break, which becomes part of the non-code
				// run, so an unclosed literal cannot swallow the lines after it.
				end = i + 1;
				while (end < text.Length && text[end] != c && text[end] != '\n' && text[end] != '\r')
					end += text[end] == '\\' ? 2 : 1;
				end = Math.Min(end + 1, text.Length);
			}
			else
			{
				code[i] = true;
				i++;
				continue;
			}
			i = end;
		}
		return code;
	}

	/// <summary>Splits at the separator where it stands outside brackets and literals; the parts are trimmed, and blank text has none.</summary>
	public static List<string> SplitTopLevel(string text, char separator) =>
		text.Trim().Length == 0 ? new List<string>() : TextScanner.SplitTopLevel(text, separator, false).Select(p => p.Trim()).ToList();

	/// <summary>Splits "Type name" (or "final Type... name") into the type and the name.</summary>
	public static (string Type, string Name) SplitDeclaration(string declaration)
	{
		// Trailing brackets after the name move to the type: 'int a[]' gives ('int[]', 'a') and
		// 'int[] m[]' gives ('int[][]', 'm'). A lone name such as 'Foo' gives an empty type, which
		// is how ReadMember recognises a constructor.
		string d = declaration.Trim();
		int end = d.Length;
		while (end > 0 && d[end - 1] == ']' && d.LastIndexOf('[', end - 1) >= 0)
			end = d.LastIndexOf('[', end - 1);
		int nameStart = end;
		while (nameStart > 0 && Scanner.IsNameChar(d[nameStart - 1]))
			nameStart--;
		// Spaces are removed from the moved brackets, so 'a [ ]' adds '[]' to the type.
		string type = d.Substring(0, nameStart).Trim() + d.Substring(end).Replace(" ", "");
		return (type, d.Substring(nameStart, end - nameStart));
	}

	/// <summary>
	/// Walks the unit's text using the unit's mask. Every method takes absolute positions into
	/// Text, together with an end bound it does not read past.
	/// </summary>
	private sealed class Reader
	{
		private readonly JavaUnit unit;
		private readonly string text;
		private readonly bool[] code;

		public Reader(JavaUnit unit)
		{
			this.unit = unit;
			text = unit.Text;
			code = unit.Code;
		}

		/// <summary>
		/// Skips whitespace and everything the mask marks as not code, so a comment or a literal
		/// between tokens is stepped over like a space.
		/// </summary>
		private int SkipTrivia(int i, int end)
		{
			while (i < end && (!code[i] || char.IsWhiteSpace(At(i))))
				i++;
			return i;
		}

		/// <summary>
		/// Reads name characters that are code; a '-' continues the word only when the word so far
		/// is 'non'. Returns empty at end or when i is not at a name character.
		/// </summary>
		private string WordAt(int i, int end)
		{
			if (i >= end)
				return "";
			int j = i;
			while (j < end && code[j] && (Scanner.IsNameChar(At(j)) || (At(j) == '-' && text.Substring(i, j - i) == "non")))
				j++;
			return text.Substring(i, j - i);
		}

		/// <summary>The first code character at or after i at bracket depth 0 that is one of stops, or end.</summary>
		private int FindTopLevel(int i, int end, string stops)
		{
			// Angle brackets are not counted here, only parentheses, square brackets and braces.
			for (; i < end; i++)
			{
				if (!code[i])
					continue;
				char c = At(i);
				// Stops are tested before brackets, so a '(' or '{' that is itself a stop is
				// returned rather than skipped.
				if (stops.IndexOf(c) >= 0)
					return i;
				if (c == '(' || c == '[' || c == '{')
				{
					// Jumps to the matching closer, and the loop's i++ steps past it. An unclosed
					// bracket sets i to the end, which ends the loop.
					i = Close(i, end);
				}
			}
			return end;
		}

		/// <summary>The bracket that closes the one at open, or end when it is not closed before end.</summary>
		private int Close(int open, int end)
		{
			// A negative result, or a closer at or after end, both become end, so callers never
			// read past their range.
			int close = Brackets.FindClosing(text, open, code);
			return close >= 0 && close < end ? close : end;
		}

		/// <summary>
		/// Returns empty when to is not after from. Otherwise to is clamped to the text length and
		/// the slice is trimmed.
		/// </summary>
		private string Slice(int from, int to) => to > from ? text.Substring(from, Math.Min(to, text.Length) - from).Trim() : "";

		/// <summary>
		/// Returns a NUL character outside the text, so lookahead at either end needs no bounds
		/// test.
		/// </summary>
		private char At(int i) => i >= 0 && i < text.Length ? text[i] : '\0';

		/// <summary>
		/// Reads one declaration per turn until end: annotations, then modifiers, then a package or
		/// import line, a type, or a member. For an enum owner the constants are read first. Every
		/// branch returns a position past its start, so the loop always moves forward.
		/// </summary>
		public void ReadBody(int from, int end, JavaType owner)
		{
			int i = from;
			if (owner != null && owner.Kind == TypeDeclarationKind.EnumType)
				i = ReadEnumConstants(i, end, owner);
			while (true)
			{
				i = SkipTrivia(i, end);
				if (i >= end)
					return;
				// Stray semicolons between declarations are skipped.
				if (At(i) == ';')
				{
					i++;
					continue;
				}
				// start stays at the first annotation, so a declaration's Start covers its
				// annotations.
				int start = i;
				List<JavaAnnotation> annotations = new();
				// '@interface' ends the annotations, because it begins an annotation type
				// declaration, which is handled below.
				while (At(i) == '@' && WordAt(i + 1, end) != "interface")
				{
					int nameEnd = i + 1;
					while (nameEnd < end && (Scanner.IsNameChar(At(nameEnd)) || At(nameEnd) == '.'))
						nameEnd++;
					JavaAnnotation annotation = new() { Name = text.Substring(i + 1, nameEnd - i - 1), Arguments = "", Start = i };
					int next = SkipTrivia(nameEnd, end);
					// Only parentheses right after the name are the annotation's arguments;
					// comments and spaces may come between.
					if (next < end && At(next) == '(')
					{
						int close = Close(next, end);
						annotation.Arguments = Slice(next + 1, close);
						nameEnd = close + 1;
					}
					annotation.End = nameEnd;
					annotations.Add(annotation);
					i = SkipTrivia(nameEnd, end);
				}
				int modifiersStart = i;
				List<string> modifiers = new();
				string word = WordAt(i, end);
				// A 'default' followed by ':' is a switch label, not a modifier, and is left for
				// ReadMember.
				while (modifierWords.Contains(word) && !(word == "default" && SkipTrivia(i + word.Length, end) < end && At(SkipTrivia(i + word.Length, end)) == ':'))
				{
					modifiers.Add(word);
					i = SkipTrivia(i + word.Length, end);
					word = WordAt(i, end);
				}
				// Package and import lines are taken only at the top level and only when nothing
				// precedes the word. For 'import static java.util.Map.Entry;' the slice is 'static
				// java.util.Map.Entry', and the 7 characters of 'static ' are cut off.
				if (owner == null && modifiers.Count == 0 && annotations.Count == 0 && (word == "package" || word == "import"))
				{
					int semicolon = FindTopLevel(i, end, ";");
					string name = Slice(i + word.Length, semicolon);
					if (word == "package")
					{
						unit.Package = name;
						unit.PackageStart = i;
						unit.PackageEnd = semicolon + 1;
					}
					else
					{
						bool isStatic = name.StartsWith("static ", StringComparison.Ordinal);
						unit.Imports.Add(new JavaImport { Name = isStatic ? name.Substring(7).Trim() : name, IsStatic = isStatic, Start = i, End = semicolon + 1 });
					}
					i = semicolon + 1;
					continue;
				}
				// A '@' still here can only start '@interface', because the annotation loop
				// stopped at it. The keyword position passed on is the 'interface' word after the
				// '@'.
				bool annotationType = At(i) == '@';
				if (annotationType)
					word = "interface";
				// 'record' counts as a type word only when a name follows it, so 'record = 1;' or
				// 'record.size()' is read as a member. The other type words always start a type.
				if (typeWords.TryGetValue(word, out TypeDeclarationKind kind) && (kind != TypeDeclarationKind.RecordType || Scanner.IsFirstNameChar(At(SkipTrivia(i + word.Length, end)))))
				{
					i = ReadType(start, modifiersStart, annotationType ? SkipTrivia(i + 1, end) : i, end, kind, annotationType, annotations, modifiers, owner);
					continue;
				}
				JavaMember member = new() { Owner = owner, Start = start, ModifiersStart = modifiersStart };
				member.Annotations.AddRange(annotations);
				member.Modifiers.AddRange(modifiers);
				i = ReadMember(member, i, end, owner);
				if (owner == null)
					unit.TopLevelMembers.Add(member);
				else
					owner.Members.Add(member);
			}
		}

		/// <summary>
		/// Reads the name, type parameters, record components and the extends, implements and
		/// permits clauses up to the '{' or ';'. It then adds the type to its owner or to the unit,
		/// reads the body with ReadBody, and returns the position after the '}'.
		/// </summary>
		private int ReadType(int start, int modifiersStart, int keyword, int end, TypeDeclarationKind kind, bool annotationType, List<JavaAnnotation> annotations, List<string> modifiers, JavaType owner)
		{
			string keywordText = WordAt(keyword, end);
			int i = SkipTrivia(keyword + keywordText.Length, end);
			JavaType type = new() { Kind = kind, IsAnnotationType = annotationType, Outer = owner, File = unit.File, Start = start, ModifiersStart = modifiersStart };
			type.Annotations.AddRange(annotations);
			type.Modifiers.AddRange(modifiers);
			type.Name = WordAt(i, end);
			i = SkipTrivia(i + type.Name.Length, end);
			if (i < end && At(i) == '<')
			{
				int close = Close(i, end);
				type.TypeParameters = Slice(i, close + 1);
				i = SkipTrivia(close + 1, end);
			}
			// Any parenthesis after the name is taken as record components, whatever the kind.
			if (i < end && At(i) == '(')
			{
				int close = Close(i, end);
				type.RecordComponents = Slice(i + 1, close);
				type.RecordFields.AddRange(SplitTopLevel(type.RecordComponents, ',').Select(c => SplitDeclaration(c).Name));
				i = close + 1;
			}
			// The header ends at the first top-level '{' or ';', or at end when there is neither.
			int brace = FindTopLevel(i, end, "{;");
			List<string> current = null;
			// Each clause word switches which list the following text goes to, and the permits
			// list is dropped. For example, 'extends B implements C, D' gives Extends [B] and
			// Implements [C, D].
			foreach (string part in SplitClauses(Slice(i, brace)))
			{
				if (part == "extends")
					current = kind == TypeDeclarationKind.InterfaceType ? type.Implements : type.Extends;
				else if (part == "implements")
					current = type.Implements;
				else if (part == "permits")
					current = null;
				else
					current?.AddRange(SplitTopLevel(part, ','));
			}
			type.HeaderEnd = brace;
			// With no '{' the type has no body, BodyEnd equals HeaderEnd, and ReadBody is not
			// called.
			type.BodyEnd = brace < end && At(brace) == '{' ? Close(brace, end) : brace;
			// The type is added before its body is read, so nested types come after their outer
			// type.
			if (owner == null)
				unit.Types.Add(type);
			else
				owner.NestedTypes.Add(type);
			if (type.BodyEnd > brace)
				ReadBody(brace + 1, type.BodyEnd, type);
			return type.BodyEnd + 1;
		}

		/// <summary>Splits a header tail into the words extends/implements/permits and the text between them.</summary>
		private static IEnumerable<string> SplitClauses(string tail)
		{
			// Runs on a mask of the tail itself, so clause words inside a comment or literal there
			// are not matched.
			bool[] mask = CodeMask(tail);
			int start = 0, depth = 0;
			for (int i = 0; i < tail.Length; i++)
			{
				if (!mask[i])
					continue;
				// depth counts angle brackets, so a word inside type arguments, such as the
				// 'extends' in 'Base<? extends X>', is not taken as a clause.
				if (tail[i] == '<')
					depth++;
				else if (tail[i] == '>')
					depth--;
				foreach (string clause in new[] { "extends", "implements", "permits" })
				{
					// The word must stand alone: 'extendsX' and 'myimplements' are not clauses.
					if (depth == 0 && string.CompareOrdinal(tail, i, clause, 0, clause.Length) == 0 && (i == 0 || !Scanner.IsNameChar(tail[i - 1])) && (i + clause.Length == tail.Length || !Scanner.IsNameChar(tail[i + clause.Length])))
					{
						if (tail.Substring(start, i - start).Trim().Length > 0)
							yield return tail.Substring(start, i - start).Trim();
						yield return clause;
						start = i + clause.Length;
						// Sets i so that the loop's i++ lands just after the word, and break makes
						// the clause search start again from there.
						i = start - 1;
						break;
					}
				}
			}
			if (tail.Substring(start).Trim().Length > 0)
				yield return tail.Substring(start).Trim();
		}

		/// <summary>
		/// Reads constants until a ';', the end, or a position where no name starts. Annotations on
		/// constants are stepped over and not recorded, and a constant's class body is skipped.
		/// ConstantsEnd is the ';' or the stopping position, and the return is past the ';' so that
		/// ReadBody goes on with the members. The comma after a constant is optional here, so a
		/// trailing comma before ';' is accepted.
		/// </summary>
		private int ReadEnumConstants(int i, int end, JavaType owner)
		{
			while (true)
			{
				i = SkipTrivia(i, end);
				while (i < end && At(i) == '@')
				{
					int nameEnd = i + 1;
					while (nameEnd < end && (Scanner.IsNameChar(At(nameEnd)) || At(nameEnd) == '.'))
						nameEnd++;
					i = SkipTrivia(nameEnd, end);
					if (i < end && At(i) == '(')
						i = SkipTrivia(Close(i, end) + 1, end);
				}
				if (i >= end || At(i) == ';')
				{
					owner.ConstantsEnd = i;
					return i < end ? i + 1 : i;
				}
				string name = WordAt(i, end);
				// A character that cannot start a name ends the constants without being consumed,
				// and ReadBody reads on from there.
				if (name.Length == 0)
				{
					owner.ConstantsEnd = i;
					return i;
				}
				JavaEnumConstant constant = new() { Name = name };
				i = SkipTrivia(i + name.Length, end);
				if (i < end && At(i) == '(')
				{
					int close = Close(i, end);
					constant.Arguments = Slice(i + 1, close);
					i = SkipTrivia(close + 1, end);
				}
				if (i < end && At(i) == '{')
				{
					constant.HasBody = true;
					i = SkipTrivia(Close(i, end) + 1, end);
				}
				owner.EnumConstants.Add(constant);
				if (i < end && At(i) == ',')
					i++;
			}
		}

		/// <summary>
		/// Tells the kinds apart by the first top-level '(', '=', ';' or '{' after any type
		/// parameters. A '{' at the very start is an initializer block, and a '{' after only the
		/// record's name is a compact constructor. A '(' means a method or constructor, and
		/// anything else is a field read up to its ';'. Because '=' is a stop, 'Runnable r = ()
		/// -&gt; {};' is a field even though parentheses follow.
		/// </summary>
		private int ReadMember(JavaMember member, int i, int end, JavaType owner)
		{
			member.TypeStart = i;
			// A static initializer arrives here with 'static' already taken as a modifier, so both
			// kinds of initializer block end up here.
			if (At(i) == '{')
			{
				member.Kind = StatementKind.Other;
				member.HeaderEnd = i;
				member.BodyEnd = Close(i, end);
				return member.BodyEnd + 1;
			}
			if (At(i) == '<')
			{
				int close = Close(i, end);
				member.TypeParameters = Slice(i, close + 1);
				i = SkipTrivia(close + 1, end);
			}
			int stop = FindTopLevel(i, end, "(=;{");
			// a record's compact constructor: its name and a block
			if (stop < end && At(stop) == '{' && owner?.Kind == TypeDeclarationKind.RecordType && Slice(i, stop) == owner.Name)
			{
				member.Kind = StatementKind.Other;
				member.Name = owner.Name;
				member.HeaderEnd = stop;
				member.BodyEnd = Close(stop, end);
				return member.BodyEnd + 1;
			}
			// For 'Foo(int x)' SplitDeclaration gives an empty type, which marks a constructor.
			if (stop < end && At(stop) == '(')
			{
				(member.Type, member.Name) = SplitDeclaration(Slice(i, stop));
				member.IsConstructor = member.Type.Length == 0;
				int close = Close(stop, end);
				member.Parameters = Slice(stop + 1, close);
				foreach (string parameter in SplitTopLevel(member.Parameters, ','))
				{
					// the declared type alone: no annotations or final, and a varargs parameter is an array
					(string type, string name) = SplitDeclaration(System.Text.RegularExpressions.Regex.Replace(parameter, @"@[\w.]+(\([^)]*\))?\s*|\bfinal\s+", ""));
					// '@NonNull final String... args' becomes ('String[]', 'args').
					member.ParameterList.Add((type.Replace("...", "[]"), name));
				}
				// The text between ')' and the body or ';' is a throws clause or an annotation
				// element's default; only the default is kept.
				int bodyStart = FindTopLevel(close + 1, end, "{;");
				string tail = Slice(close + 1, bodyStart);
				if (tail.StartsWith("default", StringComparison.Ordinal))
					member.DefaultValue = tail.Substring(7).Trim();
				member.HeaderEnd = bodyStart;
				// A ';' ends a bodiless method, as in an interface or in an abstract or native
				// method. When neither '{' nor ';' comes before end, the method is also treated as
				// bodiless and the return is past end.
				if (bodyStart < end && At(bodyStart) == '{')
				{
					member.Kind = StatementKind.MethodHeader;
					member.BodyEnd = Close(bodyStart, end);
					return member.BodyEnd + 1;
				}
				member.Kind = StatementKind.AbstractMethodHeader;
				return bodyStart + 1;
			}
			// Everything without a '(' before '=', ';' or '{' is read as a field.
			member.Kind = StatementKind.FieldDeclaration;
			int semicolon = FindTopLevel(i, end, ";");
			List<string> declarators = SplitTopLevel(Slice(i, semicolon), ',');
			string first = declarators.Count > 0 ? declarators[0] : "";
			int equals = first.IndexOf('=');
			(member.Type, member.Name) = SplitDeclaration(equals < 0 ? first : first.Substring(0, equals));
			if (equals >= 0)
				member.Initializer = first.Substring(equals + 1).Trim();
			member.HeaderEnd = semicolon;
			return semicolon + 1;
		}
	}
}
