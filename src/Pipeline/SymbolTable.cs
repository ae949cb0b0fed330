using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The symbol table of the conversion: what the recording phases found in every file, asked
/// by name.
/// </summary>
internal sealed class SymbolTable
{
	/// <summary>The table of the conversion under way.</summary>
	public static SymbolTable Current { get; } = new();

	/// <summary>The name is a type of the conversion with that many type parameters.</summary>
	public bool IsKnownType(string name, int typeParameterCount)
	{
		JavaType type = ConversionContext.FindType(name);
		if (type == null || type.Name != name.Split('<')[0].Split('.')[^1])
			return false;
		int count = type.TypeParameters.Length < 2 ? 0 : JavaParser.SplitTopLevel(type.TypeParameters[1..^1], ',').Count;
		return count == typeParameterCount;
	}

	/// <summary>The name is a type (of any kind) of the conversion.</summary>
	public bool IsKnownClass(string name) => ConversionContext.FindType(name) is JavaType t && t.Name == name;

	/// <summary>The name is a method of a type of the conversion.</summary>
	public bool IsKnownMethod(string name) => ConversionContext.AllTypes.Any(t => t.Methods.Any(m => m.Name == name));

	/// <summary>The name is an enum constant of the conversion.</summary>
	public bool IsKnownEnumConstant(string name) => ConversionContext.AllTypes.Any(t => t.EnumConstants.Any(c => c.Name == name));

	/// <summary>The name is a package of the conversion, or its first part.</summary>
	public bool IsKnownPackage(string name) => ConversionContext.Packages.Any(p => p == name || p.StartsWith(name + ".", System.StringComparison.Ordinal));

	/// <summary>The qualifier's type is the type, or derives from it, within the conversion (the arity is the qualifier's type argument count).</summary>
	public bool IsTypeOrDerived(string qualifierType, int arity, string typeName)
	{
		for (JavaType t = ConversionContext.FindType(qualifierType); t != null; t = t.BaseClass)
			if (t.Name == typeName.Split('<')[0].Split('.')[^1])
				return true;
		return false;
	}

	/// <summary>The same, where the type also has that many type parameters.</summary>
	public bool IsTypeOrDerivedWithTypeParameters(string qualifierType, int arity, string typeName, int typeParameterCount) =>
		IsTypeOrDerived(qualifierType, arity, typeName) && IsKnownType(typeName, typeParameterCount);

	/// <summary>The whole dotted reference names a type of the conversion, or a field of one.</summary>
	public bool IsKnownQualifiedReference(string qualifiedReference)
	{
		if (ConversionContext.FindType(qualifiedReference) is JavaType t && qualifiedReference.EndsWith(t.FullName, System.StringComparison.Ordinal))
			return true;
		int dot = qualifiedReference.LastIndexOf('.');
		return dot > 0 && ConversionContext.FindType(qualifiedReference.Substring(0, dot)) is JavaType owner && owner.FieldTypes.ContainsKey(qualifiedReference.Substring(dot + 1));
	}

	/// <summary>A parameter or local of the current method has the name of a field of the current type.</summary>
	public bool LocalHidesField(string name)
	{
		ConversionContext context = ConversionContext.Current;
		return context.CurrentMethod != null && context.CurrentMethod.Locals.ContainsKey(name) && context.CurrentType != null && context.CurrentType.FieldTypes.ContainsKey(name);
	}

	/// <summary>The name is an enum of the conversion.</summary>
	public bool IsKnownEnum(string name) => ConversionContext.FindType(name)?.Kind == TypeDeclarationKind.EnumType;

	/// <summary>The name is a type of the conversion.</summary>
	public bool IsKnownType(string name, out KnownType typeInfo)
	{
		JavaType type = ConversionContext.FindType(name);
		typeInfo = type == null ? null : new KnownType(type);
		return type != null;
	}

	/// <summary>The name is a class of the conversion.</summary>
	public bool IsKnownClass(string name, out KnownClass classInfo)
	{
		classInfo = ConversionContext.FindType(name)?.Kind == TypeDeclarationKind.ClassType ? new KnownClass() : null;
		return classInfo != null;
	}

	/// <summary>The declared type of a name or member access, split into name, type arguments and array brackets.</summary>
	public bool TryGetExpressionType(string expression, out string typeName, out string typeArguments, out string arraySuffix)
	{
		string type = ConversionContext.Current.TypeOf(expression);
		Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(type, out typeName, out typeArguments, out arraySuffix);
		return type.Length > 0;
	}

	/// <summary>The same for the left-hand side of an assignment.</summary>
	public bool TryGetLeftHandSideType(string expression, out string typeName, out string typeArguments, out string arraySuffix) =>
		TryGetExpressionType(expression, out typeName, out typeArguments, out arraySuffix);

	/// <summary>The name is a field of a type, or a parameter or local of a method, of the conversion.</summary>
	public bool IsKnownVariable(string name)
	{
		return ConversionContext.AllTypes.Any(t => t.FieldTypes.ContainsKey(name) || t.Methods.Any(m => m.Locals.ContainsKey(name)));
	}
}

/// <summary>A type of the conversion, asked for its members.</summary>
internal sealed class KnownType
{
	private readonly JavaType type;

	public KnownType(JavaType type) => this.type = type;

	/// <summary>The type declares a field, method or enum constant of that name.</summary>
	public bool HasMember(string memberName) =>
		type.Members.Any(m => m.Name == memberName) || type.EnumConstants.Any(c => c.Name == memberName);
}

/// <summary>A class of the conversion; AliasName is its second name (a Java class has none).</summary>
internal sealed class KnownClass
{
	public string AliasName { get; } = "";
}

/// <summary>Declarations in a line of code.</summary>
internal static class LineDeclarations
{
	/// <summary>The word at position is being declared there: a type stands before it, so it is no reference.</summary>
	public static bool IsDeclaredAt(string line, string name, int position)
	{
		if (position <= 0 || position > line.Length)
			return false;
		(string type, string declared) = JavaParser.SplitDeclaration(line.Substring(0, position) + name);
		string first = type.Split('<', '[')[0].Trim();
		return declared == name && first.Length > 0 && Scanner.IsValidIdentifierName(first) && !Keywords.IsKeyword(first.Split('.')[^1]) || Keywords.IsPrimitiveType(first);
	}
}

/// <summary>Where a type name stands among the type parameters of the current type (TypePosition) and of the current method (MethodPosition); -1 when it is none of them.</summary>
internal sealed class TypeParameterPositions
{
	public int TypePosition { get; }
	public int MethodPosition { get; }

	public TypeParameterPositions(string typeName, string scope)
	{
		TypePosition = Position(ConversionContext.Current.CurrentType?.TypeParameters, typeName);
		MethodPosition = Position(ConversionContext.Current.CurrentMethod?.TypeParameters, typeName);
	}

	private static int Position(string typeParameters, string typeName)
	{
		if (string.IsNullOrEmpty(typeParameters) || typeParameters.Length < 2)
			return -1;
		List<string> names = JavaParser.SplitTopLevel(typeParameters.Substring(1, typeParameters.Length - 2), ',').Select(p => p.Split(' ')[0]).ToList();
		return names.IndexOf(typeName);
	}
}

/// <summary>The enums of the conversion.</summary>
internal static class TypeRegistry
{
	public static EnumRegistry Enums { get; } = new();

	internal sealed class EnumRegistry
	{
		public bool Contains(string typeName) => SymbolTable.Current.IsKnownEnum(typeName);

		/// <summary>An enum with neither constructor arguments, bodies, fields nor methods.</summary>
		public bool IsSimpleEnum(string typeName) => Contains(typeName) && !ConversionContext.FindType(typeName).IsComplexEnum;

		public bool IsComplexEnum(string typeName) => Contains(typeName) && ConversionContext.FindType(typeName).IsComplexEnum;
	}
}

/// <summary>The type names the conversion wrote, gathered while ConversionProgress_BackgroundWorker.TrackUsedTypes is set.</summary>
internal static class UsedTypes
{
	public static readonly HashSet<string> Names = new();

	public static void Add(string typeName) => Names.Add(typeName);
}

/// <summary>The declared type of one parameter of a method, against which call arguments are checked.</summary>
internal sealed class ParameterType
{
	public string TypeName { get; }

	public ParameterType(string typeName) => TypeName = typeName;
}

/// <summary>Calls checked against the methods they may call.</summary>
internal static class CallArguments
{
	/// <summary>
	/// True when the arguments cannot be those of the method: their count differs from its
	/// parameters', or an argument whose type is known is of another basic type than its parameter.
	/// </summary>
	public static bool ArgumentsMismatch(string[] arguments, MethodDescription method, IReadOnlyList<ParameterType> argumentTypes)
	{
		if (argumentTypes == null)
			return false;
		int count = arguments.Length == 1 && arguments[0].Trim().Length == 0 ? 0 : arguments.Length;
		if (count != argumentTypes.Count)
			return true;
		for (int i = 0; i < count; i++)
		{
			BasicType parameter = ExpressionTypes.GetBasicType(argumentTypes[i].TypeName);
			if (parameter == BasicType.None || !ExpressionTypes.TryGetExpressionType(arguments[i].Trim(), out string typeName, out string typeArguments, out string arraySuffix, false, false))
				continue;
			BasicType argument = ExpressionTypes.GetBasicType(typeName);
			if (argument != BasicType.None && argument != parameter && (argument == BasicType.String || parameter == BasicType.String || argument == BasicType.Boolean || parameter == BasicType.Boolean))
				return true;
		}
		return false;
	}
}

/// <summary>
/// A rule for one member of a mapped Java type: a call with that many arguments on a receiver of
/// the type becomes the template, in which $1, $2 ... stand for the arguments. The template
/// replaces the call from its '.': ".Add($1)", "[$1] = $2", ".Count".
/// </summary>
internal sealed class MemberRule
{
	private readonly string javaType;
	private readonly string member;
	private readonly int arity;
	private readonly string template;
	private readonly MemberMapping mapping;

	public MemberRule(string javaType, MemberMapping mapping)
	{
		this.javaType = javaType;
		this.mapping = mapping;
		member = mapping.Member;
		arity = mapping.Arity;
		template = mapping.Template;
	}

	/// <summary>Applies the rule to the call whose member name starts at position, when the receiver is of the rule's type.</summary>
	public bool Apply(ref string code, int position, ref string name)
	{
		if (mapping.When != null && !mapping.When())
			return false;
		if (name != member || position < 1 || code[position - 1] != '.' || !TextScanner.StartsWithTokenAt(code, position, member, false, true))
			return false;
		int open = position + member.Length;
		while (open < code.Length && code[open] == ' ')
			open++;
		if (open >= code.Length || code[open] != '(')
			return false;
		int close = Brackets.FindClosing(code, open);
		if (close < 0)
			return false;
		string inside = code.Substring(open + 1, close - open - 1);
		string[] arguments = inside.Trim().Length == 0 ? new string[0] : TextScanner.SplitTopLevel(inside, ',', false);
		if (arguments.Length != arity)
			return false;
		// the first argument's declared type, or for a literal or call the type inference's; "Object": a known type that is no int
		string declaredType = ConversionContext.Current.TypeOf(arguments.Length > 0 ? arguments[0].Trim() : "");
		string argumentType = "";
		bool known = arguments.Length > 0 && ExpressionTypes.TryGetExpressionType(arguments[0].Trim(), out argumentType, out _, out _, false, false);
		if (mapping.FirstArgumentType == "null" ? arguments[0].Trim() != "null" : mapping.FirstArgumentType == "Object" ? declaredType.Length == 0 && !known || declaredType is "int" or "Integer" || declaredType.Length == 0 && argumentType == "int" :
			mapping.FirstArgumentType.Length > 0 && declaredType != mapping.FirstArgumentType && !(known && argumentType == ExpressionTypes.GetTypeName(ExpressionTypes.GetBasicType(mapping.FirstArgumentType))))
			return false;
		if (mapping.ResultUsed && !IsResultUsed(code, position, close))
			return false;
		string receiver = Receiver(code, position);
		// the receiver's names are of their nearest declarations before it
		(ConversionContext.Current.ScopeText, ConversionContext.Current.ScopePosition) = (ConversionContext.Current.RulesText ?? code, position - 1 - receiver.Length);
		string receiverFullType = ConversionContext.Current.TypeOf(receiver);
		string receiverType = receiverFullType.Split('<')[0].Trim();
		ConversionContext.Current.ScopeText = null;
		// the receiver's first type argument, which a mapping may ask for and name
		string element = receiverFullType.Contains('<') ? JavaParser.SplitTopLevel(receiverFullType.Substring(receiverFullType.IndexOf('<') + 1, receiverFullType.LastIndexOf('>') - receiverFullType.IndexOf('<') - 1), ',').FirstOrDefault() ?? "" : "";
		if (mapping.ElementType.Length > 0 && element != mapping.ElementType && element != "java.lang." + mapping.ElementType || template != null && template.Contains("$E") && element.Length == 0)
			return false;
		// a type of the conversion that does not declare the member has it from its base class outside the conversion
		if (ConversionContext.FindType(receiverType) is JavaType declared)
		{
			JavaType last = declared;
			for (JavaType b = declared; b != null; last = b, b = b.BaseClass)
				if (b.Members.Any(m => m.Name == member))
					return false;
			receiverType = last.Extends.FirstOrDefault()?.Split('<')[0].Trim() ?? "";
		}
		string simpleType = javaType.Substring(javaType.LastIndexOf('.') + 1);
		// a receiver that is no declared name (a literal, a call) is typed by the type inference, which spells its types in C#
		if (receiverType.Length == 0 && ExpressionTypes.TryGetExpressionType(receiver, out string inferred, out _, out _, false, false) && inferred == ExpressionTypes.GetTypeName(ExpressionTypes.GetBasicType(simpleType)))
			receiverType = simpleType;
		if (receiverType.Length == 0 || receiverType != javaType && receiverType != simpleType && !javaType.EndsWith("." + receiverType, System.StringComparison.Ordinal))
			return false;
		if (mapping.OutsideLoop && InLoopOver(code, position, receiver))
			return false;
		// a loop's condition: of a while, or of a for after its initializer
		if (mapping.Note is ConversionCommentType note && !(mapping.NoteUnlessLoop && System.Text.RegularExpressions.Regex.IsMatch(code.Substring(0, position), @"\b(?:while\s*\([^;{}]*|for\s*\([^;{}]*;[^;{}]*)$")))
			ConversionNotes.AddLineNote(code, position, note);
		if (template == null)
			return true;
		if (mapping.Linq)
			ConversionContext.Current.UsesLinq = true;
		// a template with $0 replaces the receiver too; one of several operands takes parentheses where the call stands in a larger expression
		int receiverStart = position - 1 - receiver.Length;
		int start = template.Contains("$0") ? receiverStart : position - 1;
		string replacement = Substitute(template, arguments, receiver).Replace("$E", element);
		bool parentheses = System.Text.RegularExpressions.Regex.IsMatch(template, @"^\.[^(]*\s(==|!=|[<>+-])\s") && !StandsAlone(code, receiverStart, close);
		if (parentheses)
			replacement = receiver + replacement + ")";
		code = code.Substring(0, parentheses ? receiverStart : start) + (parentheses ? "(" : "") + replacement + code.Substring(close + 1);
		name = replacement;
		if (mapping.Helper != HelperClassKind.None)
			Copyright.NotifyItemAdded(mapping.Helper);
		return true;
	}

	/// <summary>
	/// The template with its receiver ($0), its arguments ($1, $2 ...) and all of them ($*) in one
	/// pass, so that no argument's text is read as a placeholder; an argument that is an expression
	/// takes parentheses where it is an operand of the template's arithmetic.
	/// </summary>
	internal static string Substitute(string template, IReadOnlyList<string> arguments, string receiver) =>
		System.Text.RegularExpressions.Regex.Replace(template, @"\$(\d|\*)", m =>
		{
			if (m.Value == "$*")
				return string.Join(", ", arguments.Select(a => a.Trim()));
			int n = m.Value[1] - '0';
			string value = n == 0 ? receiver : n <= arguments.Count ? arguments[n - 1].Trim() : m.Value;
			// an operand of the template's arithmetic, or the receiver of its member, is one expression
			bool operand = System.Text.RegularExpressions.Regex.IsMatch(template.Substring(0, m.Index), @"[-+*/%]\s*$") || System.Text.RegularExpressions.Regex.IsMatch(template.Substring(m.Index + m.Length), @"^\s*[-+*/%.\[]");
			return operand && !System.Text.RegularExpressions.Regex.IsMatch(value, @"^([\w$.]+(\([^()]*\))?|""[^""]*"")$") ? "(" + value + ")" : value;
		});

	/// <summary>The position stands in the body of a while or for loop whose condition is the receiver's hasNext() (or the MoveNext() it became).</summary>
	private static bool InLoopOver(string code, int position, string receiver)
	{
		foreach (System.Text.RegularExpressions.Match loop in System.Text.RegularExpressions.Regex.Matches(code.Substring(0, position), @"\b(?:while|for)\s*\("))
		{
			int close = Brackets.FindClosing(code, loop.Index + loop.Length - 1);
			if (close < 0 || close > position || !System.Text.RegularExpressions.Regex.IsMatch(code.Substring(loop.Index, close - loop.Index), @"(?<![\w$.])" + System.Text.RegularExpressions.Regex.Escape(receiver) + @"\s*\.\s*(?:hasNext|MoveNext)\s*\("))
				continue;
			int start = close + 1;
			while (start < code.Length && char.IsWhiteSpace(code[start]))
				start++;
			int end = start < code.Length && code[start] == '{' ? Brackets.FindClosing(code, start) : code.IndexOf(';', start);
			if (end > position)
				return true;
		}
		return false;
	}

	/// <summary>The receiver of the member at position: the operand before its '.', without a unary operator or a cast before it.</summary>
	internal static string Receiver(string code, int position)
	{
		string receiver = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(code, position - 1, OperatorPrecedence.UnaryOps).Trim();
		// the operators before it, and a lambda's parameters before its arrow
		receiver = System.Text.RegularExpressions.Regex.Replace(receiver, @"^(?:[^()]*?[-=]>)?\s*(?:[!~+-]+\s*)?", "");
		if (receiver.StartsWith('('))
		{
			int close = Brackets.FindClosing(receiver, 0);
			if (close > 0 && close < receiver.Length - 1 && receiver[close + 1] != '.')
				receiver = receiver.Substring(close + 1).Trim();
		}
		// a creation's 'new', which the operand leaves before it
		if (receiver.Length > 0 && position - 1 - receiver.Length >= 0 && System.Text.RegularExpressions.Regex.Match(code.Substring(0, position - 1 - receiver.Length), @"(?<![\w$.])new\s+$") is { Success: true } creation)
			receiver = code.Substring(creation.Index, position - 1 - creation.Index);
		return receiver;
	}

	/// <summary>The expression from start to close is an operand of no operator: an argument, a condition, an assigned value or a statement.</summary>
	private static bool StandsAlone(string code, int start, int close)
	{
		string before = code.Substring(0, start).TrimEnd();
		string after = code.Substring(close + 1).TrimStart();
		return System.Text.RegularExpressions.Regex.IsMatch(before, @"(^|[(,;{}]|[^=!<>]=|&&|\|\||->|\breturn)$") && System.Text.RegularExpressions.Regex.IsMatch(after, @"^($|[),;?:]|&&|\|\|)");
	}

	/// <summary>The call's result is used: the call is not a statement of its own, which ends in ';' and starts a statement.</summary>
	private static bool IsResultUsed(string code, int position, int close)
	{
		int after = close + 1;
		while (after < code.Length && char.IsWhiteSpace(code[after]))
			after++;
		if (after >= code.Length || code[after] != ';')
			return true;
		string receiver = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(code, position - 1, OperatorPrecedence.UnaryOps);
		string before = code.Substring(0, position - 1 - receiver.Length).TrimEnd();
		return !(before.Length == 0 || before.EndsWith(';') || before.EndsWith('{') || before.EndsWith('}') || before.EndsWith(')') || before.EndsWith(':')
			|| System.Text.RegularExpressions.Regex.IsMatch(before, @"(?<![\w$])(else|do)$"));
	}
}

/// <summary>The member rules of the Java API types, made from the mapping tables.</summary>
internal static class MemberRules
{
	private static readonly Dictionary<string, IReadOnlyList<MemberRule>> cache = new();

	/// <summary>The rules for the members of the Java type, or null when it has none.</summary>
	public static IReadOnlyList<MemberRule> ForType(string typeName, string typeArguments)
	{
		string javaType = ConversionTables.QualifiedJavaName(typeName);
		if (!cache.TryGetValue(javaType, out IReadOnlyList<MemberRule> rules))
		{
			rules = ConversionTables.GetMemberMappings(javaType).Select(m => new MemberRule(javaType, m)).ToList();
			cache[javaType] = rules.Count == 0 ? null : rules;
		}
		return cache[javaType];
	}
}
