using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// The recording phases, in the order both drivers run them. MethodBodies is the snippet driver's
/// name for BodyReplacements.
/// </summary>
internal enum ConversionPasses
{
	TypesAndStaticMembers,
	BaseClasses,
	Members,
	BaseInterfaceMembers,
	BodyReplacements,
	FieldInitializers,
	MethodBodies = BodyReplacements
}

/// <summary>
/// Runs one recording phase over one file. The phases change no text: each records in the
/// ConversionContext what the later phases and the build step need.
/// </summary>
internal static class PassConverter
{
	/// <summary>The suffixes of the labels that a labelled continue and break jump to.</summary>
	public const string ContinueLabelSuffix = "_continue";
	public const string BreakLabelSuffix = "_break";

	public static void PerformConversionPass(string text, ConversionPasses pass, bool isPartialNamespace, string file, string unused)
	{
		ConversionContext.Guard(pass.ToString(), file, () =>
		{
			Record(ConversionContext.UnitFor(text, file), pass);
			return true;
		}, false);
	}

	/// <summary>Runs every recording phase over one file, as the drivers do.</summary>
	public static void RecordAll(JavaUnit unit)
	{
		foreach (ConversionPasses pass in new[] { ConversionPasses.TypesAndStaticMembers, ConversionPasses.BaseClasses, ConversionPasses.Members, ConversionPasses.BaseInterfaceMembers, ConversionPasses.BodyReplacements, ConversionPasses.FieldInitializers })
			Record(unit, pass);
	}

	private static void Record(JavaUnit unit, ConversionPasses pass)
	{
		if (pass == ConversionPasses.TypesAndStaticMembers)
			foreach (Match created in Regex.Matches(unit.Text, @"\.\s*new\s+([\w$]+)\s*[(<]").Where(c => unit.Code[c.Index]))
				ConversionContext.Current.CreatedOnInstances.Add(created.Groups[1].Value);
		foreach (JavaType type in unit.AllTypes)
		{
			if (AppCore.Cancelled)
				return;
			switch (pass)
			{
				case ConversionPasses.TypesAndStaticMembers:
					ConversionContext.RegisterType(type);
					type.IsDelegate = type.Kind == TypeDeclarationKind.InterfaceType && !type.IsAnnotationType && type.Annotations.Any(a => a.Name == "FunctionalInterface")
						&& type.Methods.Count(m => m.Kind == StatementKind.AbstractMethodHeader && !m.Has("static") && !m.Has("default")) == 1 && Options.ConversionOptions.FunctionalInterfacesToDelegates;
					type.IsComplexEnum = type.Kind == TypeDeclarationKind.EnumType && (type.Members.Count > 0 || type.NestedTypes.Count > 0 || type.EnumConstants.Any(c => c.Arguments != null || c.HasBody));
					break;
				case ConversionPasses.BaseClasses:
					// an interface of one abstract method and nothing else, which no type of the conversion implements or extends, is functional without its annotation too
					if (!type.IsDelegate && type.Kind == TypeDeclarationKind.InterfaceType && !type.IsAnnotationType && Options.ConversionOptions.FunctionalInterfacesToDelegates && type.NestedTypes.Count == 0
						&& type.Members.Count == 1 && type.Members[0].Kind == StatementKind.AbstractMethodHeader && !type.Members[0].Has("static") && !type.Members[0].Has("default")
						&& !ConversionContext.AllTypes.Any(t => t.Implements.Concat(t.Extends).Any(b => b.Split('<')[0].Trim().Split('.')[^1] == type.Name)))
						type.IsDelegate = true;
					type.BaseClass = type.Kind == TypeDeclarationKind.ClassType && type.Extends.Count > 0 ? ConversionContext.FindType(type.Extends[0]) : null;
					type.Interfaces.Clear();
					type.Interfaces.AddRange(type.Implements.Select(ConversionContext.FindType).Where(t => t != null));
					break;
				case ConversionPasses.Members:
					type.FieldTypes.Clear();
					foreach (JavaMember field in type.Members.Where(m => m.Kind == StatementKind.FieldDeclaration))
					{
						type.FieldTypes[field.Name] = field.Type;
						// the further declarators of the declaration ("Node<T> left, right;") are of its type
						foreach (string declarator in JavaParser.SplitTopLevel(unit.Text.Substring(field.TypeStart, System.Math.Max(0, field.HeaderEnd - field.TypeStart)), ',').Skip(1))
							if (Regex.Match(declarator, @"^\s*([A-Za-z_$][\w$]*)\s*(=|;|$)") is { Success: true } further)
								type.FieldTypes.TryAdd(further.Groups[1].Value, field.Type);
					}
					if (type.RecordComponents != null)
						foreach (string component in JavaParser.SplitTopLevel(type.RecordComponents, ','))
							type.FieldTypes[JavaParser.SplitDeclaration(component).Name] = JavaParser.SplitDeclaration(component).Type;
					foreach (PropertyConversion.Property property in PropertyConversion.Of(type))
						type.FieldTypes[property.Name] = property.Type;
					break;
				case ConversionPasses.BaseInterfaceMembers:
					type.ImplementedInterfaceMembers.Clear();
					foreach (JavaMember method in type.Methods.Where(m => !m.IsConstructor))
					{
						if (AllInterfaces(type).Any(i => i.Methods.Any(m => SameSignature(m, method))))
							type.ImplementedInterfaceMembers.Add(method);
					}
					break;
				case ConversionPasses.BodyReplacements:
					foreach (JavaMember method in type.Methods.Concat(type.Members.Where(m => m.Kind == StatementKind.Other)))
					{
						method.Locals.Clear();
						foreach ((string parameterType, string name) in method.ParameterList)
							method.Locals[name] = parameterType;
						// a var local is typed by what it is given, in the method's names
						(ConversionContext.Current.CurrentType, ConversionContext.Current.CurrentMethod) = (type, method);
						if (method.BodyEnd > method.HeaderEnd)
							RecordLocals(unit, method);
						(ConversionContext.Current.CurrentType, ConversionContext.Current.CurrentMethod) = (null, null);
					}
					break;
				case ConversionPasses.FieldInitializers:
					type.FieldInitializers.Clear();
					foreach (JavaMember field in type.Members.Where(m => m.Kind == StatementKind.FieldDeclaration && m.Initializer.Length > 0))
						type.FieldInitializers[field.Name] = field.Initializer;
					break;
			}
		}
	}

	/// <summary>The interfaces the type implements, also through its base classes and through interfaces they extend.</summary>
	public static IEnumerable<JavaType> AllInterfaces(JavaType type)
	{
		HashSet<JavaType> seen = new();
		Stack<JavaType> pending = new();
		for (JavaType t = type; t != null && seen.Add(t); t = t.BaseClass)
			foreach (JavaType i in t.Interfaces)
				pending.Push(i);
		while (pending.Count > 0)
		{
			JavaType i = pending.Pop();
			if (!seen.Add(i))
				continue;
			yield return i;
			foreach (JavaType extended in i.Interfaces)
				pending.Push(extended);
		}
	}

	public static bool SameSignature(JavaMember a, JavaMember b) => a.Name == b.Name && a.ParameterList.Count == b.ParameterList.Count;

	/// <summary>Records the local variable declarations of a method body: the name and its declared type.</summary>
	private static void RecordLocals(JavaUnit unit, JavaMember method)
	{
		string body = unit.Text.Substring(method.HeaderEnd + 1, method.BodyEnd - method.HeaderEnd - 1);
		bool[] code = JavaParser.CodeMask(body);
		int statementStart = 0;
		for (int i = 0; i <= body.Length; i++)
		{
			if (i < body.Length && !(code[i] && (body[i] == ';' || body[i] == '{' || body[i] == '}' || body[i] == '(')))
				continue;
			// the comments before a statement (a note the first pass wrote) are not its declaration
			string statement = Regex.Replace(body.Substring(statementStart, i - statementStart), @"^\s*(//[^\n]*\n|/\*.*?\*/)*", "", RegexOptions.Singleline);
			int equals = statement.IndexOf('=');
			int colon = statement.IndexOf(':');
			// an enhanced for's variable stands before its colon, before any assignment of its body
			string declaration = (colon >= 0 && (equals < 0 || colon < equals) ? statement.Substring(0, colon) : equals >= 0 ? statement.Substring(0, equals) : statement).Trim();
			if (declaration.StartsWith("final ", System.StringComparison.Ordinal))
				declaration = declaration.Substring(6).Trim();
			(string type, string name) = JavaParser.SplitDeclaration(declaration);
			// the statement to its end, past the calls of its first initializer
			string Whole()
			{
				int end = i;
				for (int depth = 0; end < body.Length && !(code[end] && depth == 0 && (body[end] == ';' || body[end] == ')' && i < end)); end++)
					depth += !code[end] ? 0 : "([{".IndexOf(body[end]) >= 0 ? 1 : ")]}".IndexOf(body[end]) >= 0 ? -1 : 0;
				return body.Substring(statementStart, end - statementStart);
			}
			// a var local takes the type of what creates it
			if (type == "var" && equals >= 0 && !(colon >= 0 && colon < equals))
				type = Regex.Match(statement.Substring(equals + 1).Trim(), @"^new\s+(.+)$") is { Success: true } creation ? creation.Groups[1].Value.Trim() : ConversionContext.Current.TypeOf(Whole().Substring(Whole().IndexOf('=') + 1));
			// a var of an enhanced for takes the element type of what it loops over
			else if (type == "var" && colon >= 0 && (equals < 0 || colon < equals) && statementStart > 0 && body[statementStart - 1] == '(' && Brackets.FindClosing(body, statementStart - 1, code) is int close && close > i - statement.Length + colon)
			{
				string over = ConversionContext.Current.TypeOf(body.Substring(i - statement.Length + colon + 1, close - (i - statement.Length + colon + 1)));
				type = over.EndsWith("[]") ? over[..^2].Trim() : over.EndsWith(">") && JavaParser.SplitTopLevel(over.Substring(over.IndexOf('<') + 1, over.Length - over.IndexOf('<') - 2), ',') is { Count: 1 } element ? element[0].Trim() : type;
			}
			// a name before a parenthesis is a method's, of an anonymous class's body
			bool declaresMethod = i < body.Length && body[i] == '(' && equals < 0 && colon < 0;
			if (!declaresMethod && IsTypeName(type) && Scanner.IsValidIdentifierName(name) && !statementWords.Contains(type.TrimEnd('[', ']')) && !statementWords.Contains(name) && !Keywords.IsPrimitiveType(name))
			{
				method.Locals[name] = type;
				// the further declarators of the statement ("int a = 1, b = new B(2)") are of its type
				foreach (string declarator in JavaParser.SplitTopLevel(Whole(), ',').Skip(1))
					if (Regex.Match(declarator, @"^\s*([A-Za-z_$][\w$]*)\s*(=|$)") is { Success: true } further)
						method.Locals.TryAdd(further.Groups[1].Value, type);
			}
			statementStart = i + 1;
		}
		RecordLambdaParameters(body, code, method);
		// the parameters of catch clauses; one of several types is an Exception
		foreach (Match clause in Regex.Matches(body, @"\bcatch\s*\(\s*(?:final\s+)?([\w$.]+)(\s*\|[^)]*)?\s+([\w$]+)\s*\)"))
			if (code[clause.Index])
				method.Locals.TryAdd(clause.Groups[3].Value, clause.Groups[2].Success ? "Exception" : clause.Groups[1].Value);
		// the variables of instanceof patterns
		foreach (Match pattern in Regex.Matches(body, @"\binstanceof\s+(?:final\s+)?([\w.]+(?:<[^<>]*>)?(?:\[\])*)\s+([A-Za-z_$][\w$]*)"))
			if (code[pattern.Index])
				method.Locals[pattern.Groups[2].Value] = pattern.Groups[1].Value;
	}

	/// <summary>
	/// The parameters of the lambdas of a body, typed by what the lambda is given to: the functional
	/// type of the variable it initializes or is assigned to, the elements (or keys and values) of
	/// the collection whose method takes it, or the parameter of the conversion's method.
	/// </summary>
	private static void RecordLambdaParameters(string body, bool[] code, JavaMember method)
	{
		ConversionContext context = ConversionContext.Current;
		(JavaType currentType, JavaMember currentMethod) = (context.CurrentType, context.CurrentMethod);
		(context.CurrentType, context.CurrentMethod) = (method.Owner, method);
		foreach (Match lambda in Regex.Matches(body, @"(?:\(([^()]*)\)|(?<![\w$.])([A-Za-z_$][\w$]*))\s*->"))
		{
			if (!code[lambda.Index])
				continue;
			List<(string Type, string Name)> parameters = (lambda.Groups[1].Success ? JavaParser.SplitTopLevel(lambda.Groups[1].Value, ',') : new List<string> { lambda.Groups[2].Value })
				.Where(p => p.Trim().Length > 0).Select(p => JavaParser.SplitDeclaration(p.Trim())).ToList();
			List<string> types = LambdaParameterTypes(body.Substring(0, lambda.Index).TrimEnd(), parameters.Count);
			for (int i = 0; i < parameters.Count; i++)
			{
				string type = parameters[i].Type.Length > 0 ? parameters[i].Type : types != null && i < types.Count ? types[i] : "";
				if (type.Length > 0 && type != "var" && !method.Locals.ContainsKey(parameters[i].Name))
					method.Locals[parameters[i].Name] = type;
			}
		}
		(context.CurrentType, context.CurrentMethod) = (currentType, currentMethod);
	}

	internal static List<string> LambdaParameterTypes(string before, int count)
	{
		ConversionContext context = ConversionContext.Current;
		Match declared = Regex.Match(before, @"([\w$.]+(?:\s*<.*>)?)\s+[\w$]+\s*=$");
		string functional = declared.Success ? declared.Groups[1].Value : Regex.Match(before, @"([\w$.]+)\s*=$") is { Success: true } assigned ? context.TypeOf(assigned.Groups[1].Value) : "";
		if (functional.Length > 0)
			return FunctionalParameters(functional);
		// an argument: the call it is passed to
		int depth = 0, open = before.Length;
		while (--open >= 0 && !(before[open] == '(' && depth-- == 0))
			depth += before[open] == ')' ? 1 : 0;
		Match call = open < 0 ? Match.Empty : Regex.Match(before.Substring(0, open), @"(\.\s*)?([\w$]+)\s*$");
		if (!call.Success)
			return null;
		string member = call.Groups[2].Value;
		string receiver = call.Groups[1].Success ? MemberRule.Receiver(before.Substring(0, open), call.Groups[1].Index + 1) : "";
		if (receiver == "Collections" && (member == "sort" || member == "max" || member == "min"))
			receiver = JavaParser.SplitTopLevel(before.Substring(open + 1), ',').FirstOrDefault() ?? "";
		string receiverType = receiver.Length > 0 ? context.TypeOf(receiver) : "";
		List<string> arguments = receiverType.Contains('<') ? JavaParser.SplitTopLevel(receiverType.Substring(receiverType.IndexOf('<') + 1, receiverType.Length - receiverType.IndexOf('<') - 2), ',').Select(a => a.Trim()).ToList() : new List<string>();
		if (arguments.Count == 2 && count == 2 && (member == "forEach" || member == "replaceAll" || member == "computeIfPresent" || member == "compute" || member == "merge"))
			return arguments;
		if (arguments.Count >= 1)
			return Enumerable.Repeat(arguments[0], count).ToList();
		JavaType owner = receiver.Length == 0 ? context.CurrentType : ConversionContext.FindType(receiverType);
		JavaMember called = owner?.Methods.FirstOrDefault(m => m.Name == member);
		// the lambda's position: the arguments before it
		int index = TextScanner.SplitTopLevel(before.Substring(open + 1), ',', false).Length - 1;
		return called != null && index >= 0 && index < called.ParameterList.Count ? FunctionalParameters(called.ParameterList[index].Type) : null;
	}

	/// <summary>The types of the parameters of a functional type's lambda: a Java API functional interface's, a Comparator's, or the conversion's delegate's.</summary>
	internal static List<string> FunctionalParameters(string type)
	{
		int generic = type.IndexOf('<');
		string name = (generic < 0 ? type : type.Substring(0, generic)).Trim();
		List<string> arguments = generic < 0 ? new List<string>() : JavaParser.SplitTopLevel(type.Substring(generic + 1, type.Length - generic - 2), ',').Select(a => a.Trim()).ToList();
		if (name.EndsWith("Comparator") && arguments.Count == 1)
			return new List<string> { arguments[0], arguments[0] };
		JavaType declared = ConversionContext.FindType(name);
		if (declared != null && declared.Kind == TypeDeclarationKind.InterfaceType)
			return declared.Methods.FirstOrDefault(m => !m.Has("default") && !m.Has("static"))?.ParameterList.Select(p => p.Type).ToList();
		return ConversionTables.GetFunctionalParameterTypes(name, arguments);
	}

	private static readonly HashSet<string> statementWords = new() { "return", "new", "throw", "else", "case", "goto", "assert", "yield", "instanceof", "do", "try", "finally", "break", "continue" };

	/// <summary>A type as a declaration names it: a dotted name with type arguments and array brackets.</summary>
	private static bool IsTypeName(string type)
	{
		string plain = Regex.Replace(type, "<.*>", "");
		// a nullable one too, which a wrapper declared with null is
		return Regex.IsMatch(plain, @"^[\p{L}_$][\w$]*(\.[\p{L}_$][\w$]*)*(\[\])*\??$");
	}
}
