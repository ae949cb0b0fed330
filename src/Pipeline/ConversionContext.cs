using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// What a conversion knows: the Java read from each file (by the file's path, "" for a snippet)
/// and what the recording phases found in it. In a folder conversion the types of every file are
/// known while any file is converted.
/// </summary>
internal sealed class ConversionContext
{
	private static readonly Dictionary<string, JavaUnit> units = new();

	/// <summary>The package of the file, and the type and method, that the build step is in.</summary>
	public string PackageName { get; set; } = "";
	public JavaType CurrentType { get; set; }
	public JavaMember CurrentMethod { get; set; }
	public string ClassName => CurrentType?.Name ?? "";

	/// <summary>The names of the inner classes that the Java of the conversion creates on an instance of their outer class ("s.new In()").</summary>
	public HashSet<string> CreatedOnInstances { get; } = new();

	/// <summary>The code the build step wrote calls LINQ, whose using the file needs.</summary>
	public bool UsesLinq { get; set; }

	/// <summary>The Java label standing before the next block the statement converter opens.</summary>
	public string PendingLabel { get; set; } = "";

	/// <summary>The label of the block being opened (a loop, a switch or a labelled block), "" when it has none; it is used once.</summary>
	public void GetLabel(BlockTypes blockType, out string label)
	{
		label = PendingLabel;
		PendingLabel = "";
	}

	/// <summary>The member rules that apply to the code (TypeMapping.AddRulesForType adds them); null when none.</summary>
	public IReadOnlyList<MemberRule> Rules => rules.Count == 0 ? null : rules;
	private readonly List<MemberRule> rules = new();
	private readonly HashSet<MemberRule> ruleSet = new();

	public void AddRules(IReadOnlyList<MemberRule> typeRules)
	{
		foreach (MemberRule rule in typeRules)
			if (ruleSet.Add(rule))
				rules.Add(rule);
	}

	/// <summary>Where the name stands in the code as a whole word, outside literals.</summary>
	public bool FindWord(string code, string text, out int start, out int end)
	{
		start = TextScanner.IndexOfWord(code, text, 0, true);
		end = start < 0 ? -1 : start + text.Length - 1;
		return start >= 0;
	}

	/// <summary>Where the text stands in the code, outside literals.</summary>
	public bool FindText(string code, string text, out int start, out int end)
	{
		start = TextScanner.IndexOfCode(code, text, 0, true);
		end = start < 0 ? -1 : start + text.Length - 1;
		return start >= 0;
	}

	/// <summary>The candidate names the member of the current type: "x", "this.x" or "Foo.x".</summary>
	public bool MatchesMember(string memberName, string candidateName) =>
		candidateName == memberName || candidateName == "this." + memberName || ClassName.Length > 0 && candidateName == ClassName + "." + memberName;

	/// <summary>
	/// The declared Java type of a name or member access, as the recording phases found it: a
	/// parameter or local of the current method, a field of the current type (or its outer and base
	/// types), and for "a.b" the field b of a's type. "" when it is not known.
	/// </summary>
	public string TypeOf(string expression)
	{
		string e = System.Text.RegularExpressions.Regex.Replace(expression.Trim(), @"^[!~]+\s*", "");
		if (e.Length == 0)
			return "";
		// a cast is of the type it names
		if (System.Text.RegularExpressions.Regex.Match(e, @"^\(\s*([A-Za-z_$][\w$.]*\s*(?:<.*>)?(?:\[\s*\])*)\s*\)\s*[\w$(]") is { Success: true } cast)
			return cast.Groups[1].Value.Trim();
		// a field of a creation is read as any other field
		if (e[^1] == ')' || e[^1] == ']' || e[0] == '"' || e.StartsWith("new ", StringComparison.Ordinal) && !Scanner.IsNameChar(e[^1]))
			return ExpressionType(e);
		int dot = e.LastIndexOf('.');
		if (dot < 0)
		{
			if (ScopeText != null && NearestDeclaration(ScopeText, ScopePosition, e) is { Length: > 0 } declared)
				return declared;
			if (CurrentMethod != null && CurrentMethod.Locals.TryGetValue(e, out string local))
				return local;
			for (JavaType t = CurrentType; t != null; t = t.Outer)
				for (JavaType b = t; b != null; b = b.BaseClass)
					if (b.FieldTypes.TryGetValue(e, out string field))
						return field;
			return "";
		}
		string qualifier = e.Substring(0, dot);
		string qualifierType = qualifier is "this" or "super" ? "" : TypeOf(qualifier);
		JavaType owner = qualifier == "this" ? CurrentType : qualifier == "super" ? CurrentType?.BaseClass : FindType(qualifierType) ?? FindType(qualifier);
		for (JavaType b = owner; b != null; b = b.BaseClass)
			if (b.FieldTypes.TryGetValue(e.Substring(dot + 1), out string field))
				return b == owner ? OfTypeArguments(field, owner, qualifierType) : field;
		// an enum's constant is of its enum
		return owner != null && owner.Kind == TypeDeclarationKind.EnumType && owner.EnumConstants.Any(c => c.Name == e.Substring(dot + 1)) ? owner.Name : "";
	}

	/// <summary>
	/// The Java type of an expression that is not a name: a literal string, a creation, an element
	/// of an array, a parenthesized expression or cast, and a call, by the return type of the method
	/// (of the conversion's types, or of the Java API by its table) on the receiver's type.
	/// </summary>
	private string ExpressionType(string e)
	{
		if (System.Text.RegularExpressions.Regex.IsMatch(e, @"^""(?:[^""\\]|\\.)*""$"))
			return "String";
		System.Text.RegularExpressions.Match creation = System.Text.RegularExpressions.Regex.Match(e, @"^new\s+([\w.]+\s*(?:<.*>)?)\s*(\(|\[)");
		// a creation, not a chain of calls on one
		if (creation.Success && (creation.Groups[2].Value == "[" || Brackets.FindClosing(e, creation.Length - 1) is int end && (end == e.Length - 1 || e.Substring(end + 1).TrimStart().StartsWith('{') && e[^1] == '}')))
			return creation.Groups[2].Value == "(" ? creation.Groups[1].Value : creation.Groups[1].Value + "[]";
		bool[] code = JavaParser.CodeMask(e);
		int open = Brackets.FindOpening(e, e.Length - 1);
		if (e[^1] == ']')
		{
			int bracket = e.LastIndexOf('[');
			string array = bracket > 0 ? TypeOf(e.Substring(0, bracket)) : "";
			return array.EndsWith("[]", StringComparison.Ordinal) ? array.Substring(0, array.Length - 2) : "";
		}
		if (open < 0)
			return "";
		if (open == 0)
			return TypeOf(e.Substring(1, e.Length - 2));
		string callee = e.Substring(0, open).Trim();
		if (callee.StartsWith("(", StringComparison.Ordinal))
		{
			// a cast: the type it names
			int close = Brackets.FindClosing(callee, 0);
			if (close > 0 && close < callee.Length - 1 && callee[close + 1] != '.')
				return callee.Substring(1, close - 1).Trim();
		}
		// a simple enum's values, in the form the call step gave them
		if (System.Text.RegularExpressions.Regex.Match(callee, @"^System\.Enum\.(GetValues|Parse)<(.+)>$") is { Success: true } values)
			return values.Groups[2].Value + (values.Groups[1].Value == "GetValues" ? "[]" : "");
		string arguments = e.Substring(open + 1, e.Length - open - 2);
		int count = arguments.Trim().Length == 0 ? 0 : JavaParser.SplitTopLevel(arguments, ',').Count;
		int dot = callee.LastIndexOf('.');
		string member = callee.Substring(dot + 1);
		string receiver = dot < 0 ? "" : callee.Substring(0, dot).Trim();
		string receiverType = receiver is "" or "this" or "super" ? "" : TypeOf(receiver);
		JavaType owner = dot < 0 || receiver == "this" ? CurrentType : receiver == "super" ? CurrentType?.BaseClass : FindType(receiverType) ?? (dot > 0 ? FindType(receiver) : null);
		// the members every object has, in the forms the call step gave them
		if (count == 0 && member is "ToString" or "GetHashCode" or "toString" or "hashCode")
			return member is "ToString" or "toString" ? "String" : "int";
		if (count == 1 && member is "equals" or "Equals")
			return "boolean";
		// a record's component accessor is of its component's type
		if (owner?.RecordComponents != null && count == 0 && owner.RecordFields.Contains(member))
			return JavaParser.SplitTopLevel(owner.RecordComponents, ',').Select(JavaParser.SplitDeclaration).FirstOrDefault(c => c.Name == member).Type ?? "";
		if (owner != null && owner.Kind == TypeDeclarationKind.EnumType && (member == "values" && count == 0 || member == "valueOf" && count == 1))
			return owner.Name + (count == 0 ? "[]" : "");
		for (JavaType t = owner; t != null; t = dot < 0 ? t.Outer ?? t.BaseClass : t.BaseClass)
			if (t.Methods.FirstOrDefault(m => m.Name == member && m.ParameterList.Count == count) is JavaMember method)
				return t == owner ? OfTypeArguments(method.Type, owner, receiverType) : method.Type;
		// the greatest or least element of a collection is of its element type
		if (System.Text.RegularExpressions.Regex.IsMatch(callee, @"^(java\.util\.)?Collections\.(max|min)$") && TypeOf(arguments.Split(',')[0]) is string collection && collection.Contains('<'))
			return collection.Substring(collection.IndexOf('<') + 1, collection.Length - collection.IndexOf('<') - 2).Trim();
		// a list or set of the arguments is of their type; an array's stream and list are of its element type
		if (System.Text.RegularExpressions.Regex.Match(callee, @"^(?:(?:java\.util\.)?(?:Arrays\.(stream|asList)|(List|Set)\.of)|System\.Linq\.Enumerable\.To(List))$") is { Success: true } factory && count > 0)
		{
			string first = TypeOf(JavaParser.SplitTopLevel(arguments, ',')[0]);
			bool array = count == 1 && first.EndsWith("[]") && (factory.Groups[1].Value == "stream" || !Keywords.IsPrimitiveType(first[..^2].Trim()));
			string kind = factory.Groups[1].Value == "stream" ? "Stream" : factory.Groups[2].Success ? factory.Groups[2].Value : "List";
			array |= factory.Groups[3].Success && first.EndsWith("[]");
			if (first.Length > 0 && (array || kind != "Stream"))
				return kind + "<" + (array ? first[..^2].Trim() : first) + ">";
		}
		// a static member of the Java API is typed by its class's name
		if (receiverType.Length == 0 && dot > 0 && (char.IsUpper(callee[0]) || callee.StartsWith("java.", StringComparison.Ordinal)))
			receiverType = System.Text.RegularExpressions.Regex.Replace(callee.Substring(0, dot), @"^java\.(?:[a-z]\w*\.)*", "");
		// a type of the conversion that extends one of the Java API has that type's members
		for (JavaType t = dot > 0 ? owner : null; t != null; t = t.BaseClass)
			if (t.BaseClass == null && t.Extends.Count > 0)
				receiverType = t.Extends[0];
		// a stream's map is a stream of what its lambda returns (a block's last return), the lambda's parameter being of the stream's elements
		if (member == "map" && count == 1 && receiverType.EndsWith(">") && ConversionTables.GetReturnType(receiverType, member, count).StartsWith("Stream<", StringComparison.Ordinal)
			&& System.Text.RegularExpressions.Regex.Match(arguments.Trim(), @"^(?:\(\s*([A-Za-z_$][\w$]*)\s*\)|([A-Za-z_$][\w$]*))\s*->\s*(?:\{[\s\S]*\breturn\s+([^;]+);\s*\}|([^{\s][\s\S]*))$") is { Success: true } lambda)
		{
			string parameter = lambda.Groups[1].Success ? lambda.Groups[1].Value : lambda.Groups[2].Value;
			string element = JavaParser.SplitTopLevel(receiverType.Substring(receiverType.IndexOf('<') + 1, receiverType.Length - receiverType.IndexOf('<') - 2), ',')[0].Trim();
			string body = System.Text.RegularExpressions.Regex.Replace(lambda.Groups[3].Success ? lambda.Groups[3].Value : lambda.Groups[4].Value, @"(?<![\w$.])" + System.Text.RegularExpressions.Regex.Escape(parameter) + @"(?![\w$])", "((" + element + ")" + parameter + ")");
			string returned = TypeOf(body);
			if (returned.Length > 0 || ExpressionTypes.TryGetExpressionType(body, out returned, out _, out _, false, false) && returned.Length > 0)
				return "Stream<" + returned + ">";
		}
		return receiverType.Length == 0 ? "" : ConversionTables.GetReturnType(receiverType, member, count);
	}

	/// <summary>The type with the type parameters of its owner given the receiver's type arguments ("T" of "Box&lt;T&gt;" on a "Box&lt;String&gt;" gives "String").</summary>
	internal static string OfTypeArguments(string type, JavaType owner, string receiverType)
	{
		int open = receiverType.IndexOf('<'), parameters = owner.TypeParameters.IndexOf('<');
		if (open < 0 || parameters < 0 || !receiverType.EndsWith(">"))
			return type;
		List<string> names = JavaParser.SplitTopLevel(owner.TypeParameters.Substring(parameters + 1, owner.TypeParameters.Length - parameters - 2), ',').Select(p => p.Split(' ')[0]).ToList();
		List<string> arguments = JavaParser.SplitTopLevel(receiverType.Substring(open + 1, receiverType.Length - open - 2), ',');
		return names.Count != arguments.Count ? type : System.Text.RegularExpressions.Regex.Replace(type, @"(?<![\w$.])[A-Za-z_$][\w$]*(?![\w$])", m => names.IndexOf(m.Value) is int k && k >= 0 ? arguments[k] : m.Value);
	}

	/// <summary>The body and the position that a name is read at, when a step reads one: the name is of the declaration of it that stands nearest before.</summary>
	public string ScopeText { get; set; }
	/// <summary>The body as the member rules found it, whose text before the call they read stands unchanged.</summary>
	public string RulesText { get; set; }
	public int ScopePosition { get; set; }

	private static readonly HashSet<string> notTypes = new() { "var", "return", "new", "throw", "else", "case", "goto", "assert", "yield", "instanceof", "do", "try", "finally", "break", "continue", "final" };

	/// <summary>The type of the declaration of the name that stands nearest before the position (a local, a catch or for variable, a pattern), "" when there is none.</summary>
	private static string NearestDeclaration(string text, int position, string name)
	{
		// the declarations of a text are read once for the lookups in it
		if (!ReferenceEquals(text, declaredText))
		{
			declarations.Clear();
			bool[] code = JavaParser.CodeMask(text);
			foreach (System.Text.RegularExpressions.Match m in Declaration.Matches(text))
				if (code[m.Index] && !notTypes.Contains(m.Groups[1].Value) && !Keywords.IsKeyword(m.Groups[1].Value) || code[m.Index] && Keywords.IsPrimitiveType(m.Groups[1].Value))
				{
					if (!declarations.TryGetValue(m.Groups[2].Value, out List<(int, string)> list))
						declarations[m.Groups[2].Value] = list = new();
					list.Add((m.Groups[2].Index + m.Groups[2].Length, m.Groups[1].Value.Trim()));
				}
			// the parameters of a lambda without their types are of what the lambda is given to, read in the recorded names alone
			string scope = Current.ScopeText;
			Current.ScopeText = null;
			foreach (System.Text.RegularExpressions.Match lambda in System.Text.RegularExpressions.Regex.Matches(text, @"(?:\(([^()]*)\)|(?<![\w$.])([A-Za-z_$][\w$]*))\s*->"))
			{
				List<string> names = lambda.Groups[1].Success ? JavaParser.SplitTopLevel(lambda.Groups[1].Value, ',') : new List<string> { lambda.Groups[2].Value };
				if (!code[lambda.Index] || names.Count == 0 || names.Any(n => !Scanner.IsValidIdentifierName(n)))
					continue;
				List<string> types = PassConverter.LambdaParameterTypes(text.Substring(0, lambda.Index).TrimEnd(), names.Count);
				for (int i = 0; types != null && i < names.Count && i < types.Count; i++)
				{
					if (!declarations.TryGetValue(names[i], out List<(int, string)> list))
						declarations[names[i]] = list = new();
					list.Add((lambda.Index + lambda.Length, types[i]));
				}
			}
			Current.ScopeText = scope;
			foreach (List<(int End, string Type)> list in declarations.Values)
				list.Sort((a, b) => a.End.CompareTo(b.End));
			declaredText = text;
		}
		return declarations.TryGetValue(name, out List<(int End, string Type)> found) ? found.LastOrDefault(d => d.End <= position).Type ?? "" : "";
	}

	/// <summary>A declaration of a local, a parameter, a for or catch variable or a pattern: its type and its name.</summary>
	internal static readonly System.Text.RegularExpressions.Regex Declaration = new(@"(?<![\w$.])([A-Za-z_$][\w$.]*(?:\s*<[^;=(){}]*>)?(?:\s*\[\s*\])*)\s+([A-Za-z_$][\w$]*)\s*(?=[=;:,)])");
	private static string declaredText;
	private static readonly Dictionary<string, List<(int End, string Type)>> declarations = new();

	/// <summary>The blocks the expression scanner has open.</summary>
	public Stack<Expression> OpenBlocks { get; } = new();
	private static readonly Dictionary<string, List<JavaType>> typesByName = new();

	/// <summary>The context of the conversion under way.</summary>
	public static ConversionContext Current { get; private set; } = new();

	/// <summary>The file each first pass output came from, for the steps that are given only the text.</summary>
	public static readonly Dictionary<string, string> FirstPassFiles = new();

	/// <summary>The code that the first pass uncommented without conversion, each standing as the comment UnconvertedCodeMarker gives until the formatter writes it.</summary>
	public static readonly List<string> UnconvertedCode = new();
	public static string UnconvertedCodeMarker(int index) => "/*\u0003" + index + "*/";

	/// <summary>The classes the build step made of anonymous classes.</summary>
	public static readonly HashSet<string> GeneratedClasses = new();

	/// <summary>True while a snippet is converted: its step errors reach the caller.</summary>
	public static bool IsSnippet { get; private set; }
	/// <summary>The error that set AppCore.CancelForCaughtException.</summary>
	public static Exception CaughtException { get; private set; }

	/// <summary>Forgets every earlier conversion; a snippet conversion starts with this.</summary>
	public static void Reset(bool isSnippet)
	{
		units.Clear();
		typesByName.Clear();
		GeneratedClasses.Clear();
		UnconvertedCode.Clear();
		NameConflicts.Reset();
		PropertyConversion.Reset();
		FirstPassFiles.Clear();
		Current = new ConversionContext();
		Copyright.ResetChanges();
		CsharpConverter.Reset();
		RectangularArrayHelper.Clear();
		CodeStyle.ResetTempVarCounter();
		ConversionNotes.Pending.Clear();
		ConversionNotes.BuildNotes = 0;
		IsSnippet = isSnippet;
		CaughtException = null;
		AppCore.CancelForCaughtException = false;
	}

	/// <summary>
	/// Runs one step of a conversion and records it with its time in the conversion history. In a
	/// folder conversion an error ends the conversion through AppCore.CancelForCaughtException
	/// instead of leaving the loop of passes; a snippet's error reaches the caller. Either way the
	/// last lines parsed are written.
	/// </summary>
	public static T Guard<T>(string stepName, string file, Func<T> step, T whenCaught)
	{
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		try
		{
			return step();
		}
		catch (Exception exception) when (!IsSnippet)
		{
			CaughtException = exception;
			AppCore.CancelForCaughtException = true;
			ConversionHistory.WriteLastLines();
			return whenCaught;
		}
		catch
		{
			ConversionHistory.WriteLastLines();
			throw;
		}
		finally
		{
			ConversionHistory.RecordConversionStep(file ?? "", (int)watch.ElapsedMilliseconds, stepName);
		}
	}

	/// <summary>The Java of the file read into declarations; read again when the text changed.</summary>
	public static JavaUnit UnitFor(string text, string file)
	{
		file ??= "";
		if (units.TryGetValue(file, out JavaUnit unit) && unit.Text == text)
			return unit;
		if (unit != null)
		{
			foreach (List<JavaType> list in typesByName.Values)
				list.RemoveAll(t => t.File == file);
		}
		unit = JavaParser.Parse(text, file);
		units[file] = unit;
		return unit;
	}

	/// <summary>The Java of the file as it was last read, or null.</summary>
	public static JavaUnit UnitOf(string file) => units.TryGetValue(file ?? "", out JavaUnit unit) ? unit : null;

	public static void RegisterType(JavaType type)
	{
		if (!typesByName.TryGetValue(type.Name, out List<JavaType> list))
			typesByName[type.Name] = list = new List<JavaType>();
		if (!list.Contains(type))
			list.Add(type);
	}

	/// <summary>The packages of the files of the conversion.</summary>
	public static IEnumerable<string> Packages => units.Values.Select(u => u.Package).Where(p => p.Length > 0);

	/// <summary>Every type declared in the files of the conversion.</summary>
	public static IEnumerable<JavaType> AllTypes => typesByName.Values.SelectMany(list => list);

	private static readonly HashSet<string> operatorWords = new() { "and", "and_eq", "bitand", "bitor", "compl", "not", "not_eq", "or", "or_eq", "xor", "xor_eq" };

	/// <summary>An alternative spelling of an operator (C++'s "and", "bitor" ...).</summary>
	public bool IsOperatorWord(string word) => operatorWords.Contains(word);

	/// <summary>
	/// The expression names a constant of the conversion: an enum constant, or a static final
	/// field, by its name alone or qualified by its type ("MAX", "Limits.MAX", "Fruit.PEAR").
	/// </summary>
	public bool IsConstant(string expression)
	{
		string name = expression.Trim();
		int dot = name.LastIndexOf('.');
		string owner = dot < 0 ? "" : name.Substring(0, dot);
		string member = name.Substring(dot + 1);
		foreach (JavaType type in AllTypes)
		{
			if (owner.Length > 0 && type.Name != owner && type.FullName != owner && !owner.EndsWith("." + type.FullName, StringComparison.Ordinal))
				continue;
			if (type.EnumConstants.Any(c => c.Name == member) || type.Members.Any(m => m.Kind == StatementKind.FieldDeclaration && m.Name == member && m.Has("static") && m.Has("final")))
				return true;
		}
		return false;
	}

	/// <summary>The type declared under this name in any file of the conversion, or null.</summary>
	public static JavaType FindType(string name)
	{
		int generic = name.IndexOf('<');
		if (generic >= 0)
			name = name.Substring(0, generic);
		name = name.Trim();
		string simple = name.Substring(name.LastIndexOf('.') + 1);
		if (!typesByName.TryGetValue(simple, out List<JavaType> list) || list.Count == 0)
			return name == simple && Bound(simple) is string bound ? FindType(bound) : null;
		return list.FirstOrDefault(t => t.FullName == name || name.EndsWith("." + t.FullName, StringComparison.Ordinal)) ?? list[0];
	}

	/// <summary>The bound of a type parameter of the current method or its types ("T extends Entity" gives "Entity"), null where it has none.</summary>
	private static string Bound(string name)
	{
		for (JavaType t = Current.CurrentType; t != null; t = t.Outer)
			foreach (string parameters in new[] { t == Current.CurrentType ? Current.CurrentMethod?.TypeParameters : null, t.TypeParameters })
				if (parameters != null && System.Text.RegularExpressions.Regex.Match(parameters, @"(?<![\w$])" + System.Text.RegularExpressions.Regex.Escape(name) + @"\s+extends\s+([\w$.]+)") is { Success: true } bound)
					return bound.Groups[1].Value;
		return null;
	}

	/// <summary>
	/// True when the top level holds only a package, imports and type declarations (with their
	/// comments and annotations): a whole file, which needs no wrapper class.
	/// </summary>
	public static bool IsPartialNamespace(string text)
	{
		JavaUnit unit = JavaParser.Parse(text, "");
		return unit.TopLevelMembers.Count == 0 && unit.Types.Count > 0;
	}

	public static void ProcessPhase(string text, ConversionPasses pass, bool isPartialNamespace, string file, string unused)
	{
		PassConverter.PerformConversionPass(text, pass, isPartialNamespace, file, unused);
	}

	/// <summary>The build step: writes the C# for the Java, from what the recording phases found.</summary>
	public static string ProcessText(string text, bool unused1, bool unused2, bool isPartialNamespace, string file)
	{
		return Guard("build", file, () => CSharpBuilder.Build(UnitFor(text, file)), text);
	}
}
