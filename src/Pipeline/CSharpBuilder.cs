using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The build step: rewrites each Java declaration of a unit as C#, in place, using what the
/// recording phases found (the types of every file of the conversion, base classes, the interface
/// members a class implements). Bodies keep their statements; the formatter lays the result out.
/// </summary>
internal static class CSharpBuilder
{
	private sealed class Edit
	{
		public int Start;
		public int End;
		public string Text;
	}

	public static string Build(JavaUnit unit)
	{
		// the rewrites of the Java text, each read again by the recording phases before the next
		foreach (Func<JavaUnit, string> step in new Func<JavaUnit, string>[] { NameConflicts.Rename, PropertyConversion.Rewrite, Wildcards, LambdasOfInterfaces, AbstractInterfaceMembers, InnerClasses, StackDeques,
			u => JavaLiterals(ArrayDeclarations(CollectionInitializers(AnonymousClasses(u)))), ReturnedCollections, NullableWrappers })
		{
			string rewritten = step(unit);
			if (rewritten != unit.Text)
			{
				unit = ConversionContext.UnitFor(rewritten, unit.File);
				PassConverter.RecordAll(unit);
			}
		}
		ConversionContext.Current.PackageName = unit.Package;
		ConversionContext.Current.UsesLinq = false;
		List<Edit> edits = new();
		List<string> late = new();
		foreach (JavaType type in unit.AllTypes)
		{
			if (AppCore.Cancelled)
				return unit.Text;
			if (type.IsDelegate)
			{
				edits.Add(new Edit { Start = type.Start, End = type.BodyEnd + 1, Text = Delegate(type) });
				continue;
			}
			if (type.Outer == null && type.Name == TypeWrapper.ClassName)
			{
				// the wrapper class of a snippet: only its body is written
				edits.Add(new Edit { Start = type.Start, End = type.HeaderEnd + 1, Text = "" });
				edits.Add(new Edit { Start = type.BodyEnd, End = type.BodyEnd + 1, Text = "" });
			}
			else
			{
				ConvertAnnotations(unit, type.Annotations, edits, type);
				edits.Add(new Edit { Start = type.ModifiersStart, End = type.HeaderEnd, Text = TypeHeader(type) + " " });
				if (type.IsAnnotationType)
					edits.Add(new Edit { Start = type.BodyEnd, End = type.BodyEnd, Text = Late(late, AttributeConstructor(type, unit)) });
				if (IsEnumClass(type))
				{
					edits.Add(new Edit { Start = type.HeaderEnd + 1, End = Math.Min(type.ConstantsEnd + 1, type.BodyEnd), Text = EnumClassStart(unit, type, string.Concat(StaticInitializers(type).Select(block => Body(unit, type, block)))) });
					edits.Add(new Edit { Start = type.BodyEnd, End = type.BodyEnd, Text = EnumClassEnd(type, unit.NewLine) });
				}
			}
			if (type.Kind == TypeDeclarationKind.ClassType && CollectionMembers(type) is { Length: > 0 } collection)
				edits.Add(new Edit { Start = type.BodyEnd, End = type.BodyEnd, Text = collection });
			List<JavaMember> deferred = DeferredInitializers(type);
			if (deferred.Count > 0)
				edits.Add(new Edit { Start = type.BodyEnd, End = type.BodyEnd, Text = InstanceFieldInitialization(unit, type, deferred, unit.NewLine, InstanceInitializers(unit, type)) });
			else if (InstanceInitializers(unit, type).Length > 0 && !type.Members.Any(m => m.IsConstructor))
				edits.Add(new Edit { Start = type.BodyEnd, End = type.BodyEnd, Text = unit.NewLine + "public " + type.Name + "()" + unit.NewLine + "{" + InstanceInitializers(unit, type) + "}" + unit.NewLine });
			foreach (JavaMember member in type.Members)
			{
				(PropertyConversion.Property property, string role) = PropertyConversion.RoleOf(member);
				if (role == "set" || role == "field")
				{
					edits.Add(WholeLines(unit, member.Start, (member.BodyEnd > member.HeaderEnd ? member.BodyEnd : member.HeaderEnd) + 1));
					continue;
				}
				// the static initializers are the static constructor, in their order (an enum class's is that of its constants); an instance initializer runs in the constructors
				if (member.Kind == StatementKind.Other && member.BodyEnd > member.HeaderEnd && (type.Kind == TypeDeclarationKind.ClassType || IsEnumClass(type)))
				{
					if (member.Has("static") && !IsEnumClass(type) && member == StaticInitializers(type)[0])
					{
						edits.Add(new Edit { Start = member.ModifiersStart, End = member.HeaderEnd, Text = "static " + OwnName(type) + "()" + unit.NewLine });
						edits.Add(new Edit { Start = member.HeaderEnd + 1, End = member.BodyEnd, Text = string.Concat(StaticInitializers(type).Select(block => Body(unit, type, block))) });
					}
					else
						edits.Add(WholeLines(unit, member.Start, member.BodyEnd + 1));
					continue;
				}
				// Java's finalize is the C# finalizer, which calls the base class's itself
				if (member.Name == "finalize" && member.ParameterList.Count == 0 && member.Kind == StatementKind.MethodHeader && member.BodyEnd > member.HeaderEnd && type.Kind == TypeDeclarationKind.ClassType)
				{
					ConvertAnnotations(unit, member.Annotations, edits, null);
					edits.Add(new Edit { Start = member.ModifiersStart, End = member.HeaderEnd, Text = "~" + OwnName(type) + "()" + unit.NewLine });
					edits.Add(new Edit { Start = member.HeaderEnd + 1, End = member.BodyEnd, Text = Regex.Replace(Body(unit, type, member), @"[ \t]*\bbase\s*\.\s*finalize\s*\(\s*\)\s*;", "") });
					continue;
				}
				if (member.Name == TypeWrapper.MethodName && type.Outer == null && type.Name == TypeWrapper.ClassName)
				{
					// the method of a snippet's statements: only its body is written
					edits.Add(new Edit { Start = member.ModifiersStart, End = member.HeaderEnd + 1, Text = "" });
					edits.Add(new Edit { Start = member.HeaderEnd + 1, End = member.BodyEnd, Text = Body(unit, type, member) });
					edits.Add(new Edit { Start = member.BodyEnd, End = member.BodyEnd + 1, Text = "" });
					continue;
				}
				ConvertAnnotations(unit, member.Annotations, edits, null);
				if (role == "get")
				{
					edits.Add(new Edit { Start = member.ModifiersStart, End = (member.BodyEnd > member.HeaderEnd ? member.BodyEnd : member.HeaderEnd) + 1, Text = PropertyDeclaration(unit, type, member, property) });
					continue;
				}
				if (type.IsAnnotationType && member.Kind == StatementKind.AbstractMethodHeader)
					edits.Add(new Edit { Start = member.ModifiersStart, End = member.HeaderEnd + 1, Text = "internal " + member.Type + " " + member.Name + ";" });
				else if (member.Kind == StatementKind.FieldDeclaration)
				{
					// a field that InitializeInstanceFields assigns is no readonly one
					edits.Add(new Edit { Start = member.ModifiersStart, End = member.TypeStart, Text = deferred.Contains(member) ? FieldModifiers(member).Replace("readonly ", "") : FieldModifiers(member) });
					if (deferred.Contains(member))
						edits.Add(new Edit { Start = member.TypeStart, End = member.HeaderEnd, Text = member.Type + " " + member.Name });
					else if (member.Initializer.Length > 0 && unit.Text.IndexOf(member.Initializer, member.TypeStart, member.HeaderEnd - member.TypeStart, StringComparison.Ordinal) is int at && at > 0)
						edits.Add(new Edit { Start = at, End = at + member.Initializer.Length, Text = FieldInitializer(unit, type, member, member.Initializer) });
				}
				else if (member.Kind != StatementKind.Other)
					edits.Add(new Edit { Start = member.ModifiersStart, End = member.HeaderEnd, Text = MethodHeader(member) + Initializer(unit, type, member) + (member.Kind == StatementKind.MethodHeader ? " " : "") });
				if (member.Kind == StatementKind.MethodHeader && member.BodyEnd > member.HeaderEnd)
					edits.Add(new Edit { Start = member.HeaderEnd + 1, End = member.BodyEnd, Text = Body(unit, type, member) });
			}
		}

		List<string> usings = new();
		foreach (JavaImport import in unit.Imports.Where(i => !i.IsStatic))
		{
			// the imports of the packages the Ignore_imports option names give no using; a user package does
			string package = import.Name.EndsWith(".*", StringComparison.Ordinal) ? import.Name.Substring(0, import.Name.Length - 2) : import.Name.Substring(0, Math.Max(0, import.Name.LastIndexOf('.')));
			if (package.Length > 0 && !Options.ConverterOptions.IgnoreImportStatement("import " + import.Name + ";") && !usings.Contains(package))
				usings.Add(package);
			edits.Add(WholeLines(unit, import.Start, import.End));
		}

		string newLine = unit.NewLine;
		string end = "";
		if (unit.PackageStart >= 0)
		{
			edits.Add(new Edit { Start = unit.PackageStart, End = unit.PackageEnd, Text = "namespace " + unit.Package + newLine + "{" });
			end = newLine + "}";
		}
		else if (Options.ConversionOptions.DefaultNamespaceIfPackageMissing.Length > 0 && unit.Types.Count > 0 && unit.Types.All(t => t.Name != TypeWrapper.ClassName))
		{
			edits.Add(new Edit { Start = unit.Types[0].Start, End = unit.Types[0].Start, Text = "namespace " + Options.ConversionOptions.DefaultNamespaceIfPackageMissing + newLine + "{" + newLine });
			end = newLine + "}";
		}

		string text = Diamonds(Apply(unit.Text, edits));
		TypeMapping.ReplaceTypeNames(ref text);
		text = SpellTypes(GenericTypes(text));
		if (end.Length > 0)
			text = text.TrimEnd() + end + (text.Length > text.TrimEnd().Length ? newLine : "");

		// qualified System names are shortened, and their usings go first
		CsUsings csUsings = new();
		if (ConversionContext.Current.UsesLinq)
			CsUsings.EnableLinq();
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string trimmed = lines[i].TrimStart();
			if (!trimmed.StartsWith("//") && !trimmed.StartsWith("*") && !trimmed.StartsWith("/*"))
			{
				csUsings.RemoveQualifiers(ref lines[i]);
				DeclarationHelper.MakeNewTargetTyped(ref lines[i]);
			}
		}
		text = string.Join("\n", lines);
		string declarations = csUsings.GetMissingDeclarations(new StringBuilder(text)).Replace("\r\n", newLine);
		string userUsings = string.Concat(usings.Select(u => "using " + u + ";" + newLine));
		if (declarations.Length > 0 || userUsings.Length > 0)
			text = (declarations.Length > 0 ? declarations + newLine : "") + userUsings + newLine + text.TrimStart('\r', '\n');
		if (Options.ConversionOptions.UseVerbatimStringsInsteadOfEscapedChars)
			text = VerbatimStrings(text);
		// text written as it stands, its Java type names too
		for (int i = 0; i < late.Count; i++)
			text = text.Replace(LateMarker(i), late[i]);
		// the parts written here break lines as the input does
		return Regex.Replace(text, "\r\n|\r|\n", newLine);
	}

	/// <summary>
	/// The property of a getter, with the set accessor of its setter: accessors with the bodies of
	/// the methods, or without bodies for an abstract or interface getter and for an auto-property,
	/// which takes its field's initializer. A setter less accessible than its getter keeps its access.
	/// </summary>
	private static string PropertyDeclaration(JavaUnit unit, JavaType type, JavaMember getter, PropertyConversion.Property property)
	{
		string nl = unit.NewLine;
		string header = Regex.Replace(MethodHeader(getter), @"\b" + Regex.Escape(getter.Name) + @"\s*\(\s*\)$", property.Name);
		JavaMember setter = property.Setter == null ? null : type.Methods.FirstOrDefault(m => m.Name == property.Setter && m.ParameterList.Count == 1);
		JavaMember field = property.Field == null ? null : type.Members.FirstOrDefault(m => m.Kind == StatementKind.FieldDeclaration && m.Name == property.Field);
		int Rank(JavaMember m) => Access(m.Modifiers) switch { "private" => 0, "public" => 2, _ => 1 };
		string setAccess = setter != null && Rank(setter) < Rank(getter) ? (Access(setter.Modifiers) ?? "internal") + " " : "";
		if (field != null)
			return header + " { get; " + (setter != null ? setAccess + "set; }" : field.Has("final") ? "}" : "private set; }") + (field.Initializer.Length > 0 ? " = " + field.Initializer + ";" : "");
		if (getter.BodyEnd <= getter.HeaderEnd)
			return header + " { get; " + (setter != null ? setAccess + "set; " : "") + "}";
		string text = header + nl + "{" + nl + "get" + nl + "{" + Body(unit, type, getter) + "}" + nl;
		if (setter != null)
			text += setAccess + "set" + nl + "{" + (setter.BodyEnd > setter.HeaderEnd ? Body(unit, type, setter) : "") + "}" + nl;
		return text + "}";
	}

	/// <summary>
	/// A method body: the calls on receivers of mapped Java API types are rewritten by the member
	/// rules of those types (list.add(x) gives list.Add(x), map.get(k) gives map[k]).
	/// </summary>
	private static string Body(JavaUnit unit, JavaType type, JavaMember method)
	{
		(int callStart, int callEnd, string initializer) = ConstructorCall(unit, method);
		string body = callStart < 0 ? unit.Text.Substring(method.HeaderEnd + 1, method.BodyEnd - method.HeaderEnd - 1) :
			unit.Text.Substring(method.HeaderEnd + 1, callStart - method.HeaderEnd - 1) + unit.Text.Substring(callEnd, method.BodyEnd - callEnd);
		// the outer instance and the captured variables are set before the initializers that read them
		Match handed = Regex.Match(body, ConversionContext.GeneratedClasses.Contains(type.Name) ? @"^(?:\s*this\.([\w$]+)\s*=\s*\1\s*;)+" : @"^\s*this\.outerInstance\s*=\s*outerInstance\s*;");
		if (method.IsConstructor && !initializer.StartsWith(" : this") && DeferredInitializers(type).Count > 0)
			body = handed.Value + "\r\n" + InitializeCall("\r\n") + InstanceInitializerCode(unit, type) + body.Substring(handed.Length);
		else if (method.IsConstructor && !initializer.StartsWith(" : this"))
			body = InstanceInitializerCode(unit, type) + body;
		return Code(unit, type, method, LocalScopeConflicts(body, method));
	}

	/// <summary>
	/// A local of a block within another block that declares the same name after it, which Java
	/// allows and C# does not, is renamed in its block ("e" gives "e_Conflict"): a local, a for
	/// or for-each variable and a catch parameter.
	/// </summary>
	private static string LocalScopeConflicts(string body, JavaMember method)
	{
		bool[] code = JavaParser.CodeMask(body);
		List<(string Name, int At, int Start, int End, bool Pattern)> declarations = new();
		foreach (Match m in ConversionContext.Declaration.Matches(body))
		{
			string declared = Regex.Replace(m.Groups[1].Value, @"[\s<\[].*", "");
			if (!code[m.Index] || !Keywords.IsPrimitiveType(declared) && declared != "var" && (Keywords.IsKeyword(declared) || declared == "yield" || !Regex.IsMatch(declared, @"^[A-Za-z_$]")) || Keywords.IsKeyword(m.Groups[2].Value))
				continue;
			// a typed lambda's parameter is its lambda's own, as C# has it too
			if (Regex.IsMatch(body.Substring(m.Index + m.Length), @"^[^()]*\)\s*->"))
				continue;
			// the scope: the statement of a for header's or catch's variable, else the block it stands in
			int window = Math.Max(0, m.Index - 60);
			Match header = Regex.Match(body.Substring(window, m.Index - window), @"\b(for|catch)\s*\(\s*(?:final\s+)?(?:[\w$.]+\s*\|\s*)*$");
			int start = header.Success ? window + header.Index : body.LastIndexOf('{', m.Index), end;
			while (!header.Success && start >= 0 && (!code[start] || Brackets.FindClosing(body, start, code) < m.Index))
				start = start == 0 ? -1 : body.LastIndexOf('{', start - 1);
			if (header.Success)
			{
				int close = Brackets.FindClosing(body, body.IndexOf('(', start), code);
				int open = close < 0 ? -1 : close + 1;
				while (open > 0 && open < body.Length && char.IsWhiteSpace(body[open]))
					open++;
				end = open <= 0 || open >= body.Length ? -1 : body[open] == '{' ? Brackets.FindClosing(body, open, code) : body.IndexOf(';', open);
			}
			else
				end = start < 0 ? body.Length : Brackets.FindClosing(body, start, code);
			if (end <= m.Index)
				continue;
			declarations.Add((m.Groups[2].Value, m.Groups[2].Index, Math.Max(start, 0), end, Regex.IsMatch(body.Substring(Math.Max(0, m.Index - 40), Math.Min(40, m.Index)), @"\binstanceof\s+(?:final\s+)?$")));
			// the further declarators of the statement
			for (int k = m.Groups[2].Index, depth = 0; k < body.Length && !(code[k] && depth == 0 && (body[k] == ';' || body[k] == ')')); k++)
			{
				depth += !code[k] ? 0 : "([{".IndexOf(body[k]) >= 0 ? 1 : ")]}".IndexOf(body[k]) >= 0 ? -1 : 0;
				if (code[k] && depth == 0 && body[k] == ',' && Regex.Match(body.Substring(k + 1), @"^\s*([A-Za-z_$][\w$]*)\s*(?=[=;,])") is { Success: true } further)
					declarations.Add((further.Groups[1].Value, k + 1 + further.Groups[1].Index, Math.Max(start, 0), end, false));
			}
		}
		// a lambda's parameters, whose scope is its body
		foreach (Match lambda in Regex.Matches(body, @"(?:(?<![\w$.])([A-Za-z_$][\w$]*)|\(([^()]*)\))\s*->"))
		{
			if (!code[lambda.Index])
				continue;
			int open = lambda.Index + lambda.Length;
			while (open < body.Length && char.IsWhiteSpace(body[open]))
				open++;
			int end = open;
			if (open < body.Length && body[open] == '{')
				end = Brackets.FindClosing(body, open, code);
			else
				for (int depth = 0; end < body.Length && !(code[end] && depth == 0 && ";,)}".Contains(body[end])); end++)
					depth += !code[end] ? 0 : "([{".IndexOf(body[end]) >= 0 ? 1 : ")]}".IndexOf(body[end]) >= 0 ? -1 : 0;
			IEnumerable<Group> names = lambda.Groups[1].Success ? new[] { lambda.Groups[1] } : Regex.Matches(lambda.Groups[2].Value, @"([A-Za-z_$][\w$]*)\s*(?:,|$)").Select(p => p.Groups[1]);
			foreach (Group name in names)
				declarations.Add((name.Value, lambda.Groups[1].Success ? name.Index : lambda.Groups[2].Index + name.Index, lambda.Index, end, false));
		}
		List<Edit> edits = new();
		foreach ((string name, int at, int start, int end, bool pattern) in declarations)
		{
			// a pattern variable of a block that declared it before, whose scope C# widens to the block, is renamed up to the next one
			int earlier = pattern ? declarations.Count(d => d.Name == name && d.At < at && d.Start == start && d.End == end) : 0;
			if (earlier == 0 && !declarations.Any(d => d.Name == name && d.At != at && d.Start <= start && end <= d.End && (d.Start < start || end < d.End)))
				continue;
			string renamed = name;
			for (int k = 0; k < Math.Max(1, earlier); k++)
				renamed = Options.ConverterOptions.GetLocalName(renamed, "", true);
			int until = earlier == 0 ? end : declarations.Where(d => d.Name == name && d.At > at && d.Start == start && d.End == end).Select(d => d.At).DefaultIfEmpty(end).Min();
			if (method.Locals.TryGetValue(name, out string localType))
				method.Locals.TryAdd(renamed, localType);
			foreach (Match use in Regex.Matches(body.Substring(0, until), @"(?<![\w$.])" + Regex.Escape(name) + @"(?![\w$])(?!\s*\()").Where(u => u.Index >= at && code[u.Index]))
				edits.Add(new Edit { Start = use.Index, End = use.Index + use.Length, Text = renamed });
		}
		return Apply(body, edits);
	}

	/// <summary>The constructor's call of another constructor (" : base(...)"), its arguments converted as the body's code is.</summary>
	private static string Initializer(JavaUnit unit, JavaType type, JavaMember constructor)
	{
		string initializer = ConstructorCall(unit, constructor).Initializer;
		int open = initializer.IndexOf('(');
		if (open < 0 || initializer.Length - open <= 2)
			return initializer;
		string call = initializer.Contains(" : this") ? "this" : "super";
		string converted = Code(unit, type, constructor, call + initializer.Substring(open) + ";").Trim();
		return initializer.Substring(0, open) + converted.Substring(converted.IndexOf('('), converted.LastIndexOf(')') + 1 - converted.IndexOf('('));
	}

	/// <summary>A field's initializer, converted as a method's code is, in its type's names.</summary>
	private static string FieldInitializer(JavaUnit unit, JavaType type, JavaMember field, string initializer)
	{
		string converted = Code(unit, type, field, field.Name + " = " + initializer + ";");
		Match assigned = Regex.Match(converted, @"(?m)^\s*" + Regex.Escape(field.Name) + @"\s*=\s*");
		int end = converted.LastIndexOf(';');
		return assigned.Success && end > assigned.Index + assigned.Length ? converted.Substring(assigned.Index + assigned.Length, end - assigned.Index - assigned.Length).Trim() : initializer;
	}

	private static readonly Regex localAnnotation = new(@"(?<![\w$.])@([\w$.]+)\s*(?:\([^()]*\))?\s*(?=(?:final\s+|@[\w$.]+\s*(?:\([^()]*\))?\s*)*[\w$.]+(?:\s*<[^;=()]*>)?(?:\s*\[\s*\])*\s+[\w$]+\s*[=;:,)])");

	/// <summary>Code of a method, converted in the method's names.</summary>
	private static string Code(JavaUnit unit, JavaType type, JavaMember method, string body)
	{
		ConversionContext.Current.CurrentType = type;
		ConversionContext.Current.CurrentMethod = method;
		ExpressionTypes.ClearTypeCaches();
		body = ConversionTables.ReplacePatterns(CallForms(MethodReferences(method, FormatStrings(MultiCatch(TryWithResources(DiamondArguments(CreatedCollections(TypeParameterNulls(InterfaceConstants(StaticCalls(StaticImportMembers(body, unit, method), true), type, method), type, method), method), method))))), type, method));
		body = Regex.Replace(body, @"\bsynchronized\s*\(", m => JavaParser.CodeMask(body)[m.Index] ? "lock (" : m.Value);
		// a local's annotation, which C# has no attribute of: Java's own go, the others under their note
		bool[] annotated = JavaParser.CodeMask(body);
		body = localAnnotation.Replace(body, m =>
		{
			if (!annotated[m.Index])
				return m.Value;
			if (UnmappedAnnotation(m.Groups[1].Value) || ConversionContext.FindType(m.Groups[1].Value) is { IsAnnotationType: true })
				ConversionNotes.AddLineNote(body, m.Index, ConversionCommentType.MostJavaAnnotationsWillNotHaveDirectEquivalents);
			return "";
		});
		// the library of a native method is named by its DllImport attribute: its loading stays, commented out, under the note
		body = ConversionNotes.LoadLibrary.Replace(body, m => JavaParser.CodeMask(body)[m.Index] ? "//" + m.Value : m.Value);
		// the types of the locals and fields, and those the calls and elements of an expression may have
		TypeMapping.AddRulesForTypes(method.Locals.Values.Concat(type.FieldTypes.Values).Concat(ConversionTables.KnownNames).Distinct().ToList());
		// from the last call to the first, so that a call's receiver is still Java when the call is mapped;
		// the text before each call is as it was, its names read once
		ConversionContext.Current.RulesText = body;
		for (int dot = body.LastIndexOf('.'); dot >= 0; dot = dot == 0 ? -1 : body.LastIndexOf('.', dot - 1))
		{
			if (dot + 1 >= body.Length)
				continue;
			string name = Scanner.ReadName(body, dot + 1);
			if (name.Length == 0 || TextScanner.IsInsideLiteral(body, dot))
				continue;
			// an array's length
			if (name == "length" && !Regex.IsMatch(body.Substring(dot + 7), @"^\s*\(") && ConversionContext.Current.TypeOf(MemberRule.Receiver(body, dot + 1)).EndsWith("[]", StringComparison.Ordinal))
				body = body.Substring(0, dot + 1) + "Length" + body.Substring(dot + 7);
			// an array's copy, of its type
			else if (name == "clone" && Regex.Match(body.Substring(dot + 6), @"^\s*\(\s*\)") is { Success: true } call && MemberRule.Receiver(body, dot + 1) is string array
				&& ConversionContext.Current.TypeOf(array) is string arrayType && arrayType.EndsWith("[]", StringComparison.Ordinal) && string.CompareOrdinal(body, dot - array.Length, array, 0, array.Length) == 0)
				body = body.Substring(0, dot - array.Length) + "((" + arrayType + ")" + array + ".Clone())" + body.Substring(dot + 6 + call.Length);
			else
			{
				string before = body, member = name;
				TypeMapping.ApplyTypeRules(ref body, ref name, dot + 1);
				// a rule that rewrote its receiver too (a template with $0) moved the receiver's own calls: they are read next
				if (body != before && string.CompareOrdinal(body, 0, before, 0, dot) != 0)
				{
					// from the end of what it rewrote, before the member it wrote itself
					int same = 0, start = 0;
					while (same < before.Length - dot && body[^(same + 1)] == before[^(same + 1)])
						same++;
					while (start < dot && body[start] == before[start])
						start++;
					int own = body.IndexOf("." + member, start, Math.Max(0, body.Length - same - start), StringComparison.Ordinal);
					dot = own >= 0 ? own : body.Length - same;
				}
			}
		}
		ConversionContext.Current.RulesText = null;
		// an arbitrary precision number of its text is parsed, of a number converted, once its calls are mapped
		body = Regex.Replace(body, @"\bnew\s+(?:java\.math\.)?(BigDecimal|BigInteger)\s*\(([^(),]*(?:\([^()]*\)[^(),]*)*)\)", m => !JavaParser.CodeMask(body)[m.Index] ? m.Value
			: m.Groups[2].Value.Trim().StartsWith('"') || ConversionContext.Current.TypeOf(m.Groups[2].Value) is "String" or "java.lang.String"
			? (m.Groups[1].Value == "BigDecimal" ? "decimal.Parse(" + m.Groups[2].Value.Trim() + ", System.Globalization.CultureInfo.InvariantCulture)" : "System.Numerics.BigInteger.Parse(" + m.Groups[2].Value.Trim() + ")")
			: "((" + (m.Groups[1].Value == "BigDecimal" ? "decimal" : "System.Numerics.BigInteger") + ")" + m.Groups[2].Value.Trim() + ")");
		body = StatementConverter.Convert(ConversionNotes.WriteLineNotes(StaticMembers(StaticCalls(body)))) + "\r\n";
		if (method.IsConstructor && IsEnumClass(type))
			body += "\r\n" + EnumConstructorEnd("\r\n");
		ConversionContext.Current.CurrentMethod = null;
		return body;
	}

	/// <summary>
	/// The members of the Java API that a static import lets the body name alone, qualified by their
	/// class, so that they take their .NET forms ("max(a, b)" under "import static java.lang.Math.max"
	/// or "java.lang.Math.*" gives "Math.max(a, b)").
	/// </summary>
	private static string StaticImportMembers(string body, JavaUnit unit, JavaMember method)
	{
		foreach (JavaImport import in unit.Imports.Where(i => i.IsStatic && (i.Name.StartsWith("java.", StringComparison.Ordinal) || i.Name.StartsWith("javax.", StringComparison.Ordinal))))
		{
			string javaClass = import.Name.Substring(0, import.Name.LastIndexOf('.')).Split('.')[^1], member = import.Name.Substring(import.Name.LastIndexOf('.') + 1);
			bool[] code = JavaParser.CodeMask(body);
			// a call is no local's, and a name followed by no call no method's; a C# keyword's mark goes with the class
			body = Regex.Replace(body, @"(?<![\w$.])(?:" + KeywordIdentifiers.MarkerText + @")?(" + (member == "*" ? @"[A-Za-z_$][\w$]*" : Regex.Escape(member)) + @")(?![\w$])(\s*\()?", m =>
				code[m.Index] && (m.Groups[2].Success ? !ConversionContext.AllTypes.Any(t => t.Methods.Any(x => x.Name == m.Groups[1].Value))
					: !method.Locals.ContainsKey(m.Value) && !method.ParameterList.Any(p => p.Name == m.Value) && !ConversionContext.AllTypes.Any(t => t.FieldTypes.ContainsKey(m.Value)))
				&& (ConversionTables.GetStaticMemberClass(javaClass + "." + m.Groups[1].Value).Length > 0 || Enumerable.Range(0, 4).Any(arity => ConversionTables.GetStaticMethodMapping(javaClass + "." + m.Groups[1].Value, arity) != null))
					? javaClass + "." + m.Groups[1].Value + m.Groups[2].Value : m.Value);
		}
		return body;
	}

	/// <summary>
	/// A null that a variable or the return of a type parameter's type receives is that type's
	/// default ("T best = null" gives "T best = default(T)"): C# does not know the type to be a
	/// reference type, as every Java type argument is.
	/// </summary>
	private static string TypeParameterNulls(string body, JavaType type, JavaMember method)
	{
		HashSet<string> parameters = new();
		for (JavaType t = type; t != null; t = t.Has("static") ? null : t.Outer)
			parameters.UnionWith(JavaParser.SplitTopLevel(TypeParameters(t.TypeParameters).Parameters.Trim('<', '>'), ','));
		parameters.UnionWith(JavaParser.SplitTopLevel(TypeParameters(method.TypeParameters).Parameters.Trim('<', '>'), ','));
		if (parameters.Count == 0)
			return body;
		bool[] code = JavaParser.CodeMask(body);
		return Regex.Replace(body, @"(?<![\w$.])null(?![\w$])", m =>
		{
			string before = body.Substring(0, m.Index).TrimEnd();
			string target = !code[m.Index] ? "" : Regex.IsMatch(before, @"\breturn$") ? method.Type
				: Regex.IsMatch(before, @"[^=!<>]=$") ? ConversionContext.Current.TypeOf(Code_Conversion_Core.ExpressionScanner.GetLeftOperand(before, before.Length - 1, OperationPrecedence.UnaryOps)) : "";
			return parameters.Contains(target) ? "default(" + target + ")" : m.Value;
		});
	}

	/// <summary>
	/// The type that receives what follows the text: the method's return, an assigned or declared
	/// variable's, the value or element type of the map or collection it is put or added to, or the
	/// parameter of the conversion's method or constructor it is passed to; "" when none is known.
	/// </summary>
	private static string ReceivingType(string before, JavaMember method, bool[] code)
	{
		ConversionContext context = ConversionContext.Current;
		// an arm of a conditional is received as the conditional is
		for (int at = ArmStart(before, code); at >= 0; at = ArmStart(before, code))
			before = before.Substring(0, at).TrimEnd();
		if (Regex.IsMatch(before, @"\breturn$"))
			return method.Type;
		if (Regex.IsMatch(before, @"[^=!<>]=$"))
			return context.TypeOf(Regex.Match(before, @"(?<![\w$.])(?:[\w$]+(?:\[[^\[\]]*\])*\.)*[\w$]+(?:\[[^\[\]]*\])*\s*=$") is { Success: true } assigned ? assigned.Value.TrimEnd('=').Trim()
				: Code_Conversion_Core.ExpressionScanner.GetLeftOperand(before, before.Length - 1, OperationPrecedence.UnaryOps));
		// an argument: the call it is passed to, and its position
		int open = before.Length - 1, depth = 0, index = 0;
		for (; open >= 0; open--)
		{
			char c = before[open];
			if (!code[open])
				continue;
			if (c == ')' || c == ']' || c == '}')
				depth++;
			else if ((c == '(' || c == '[' || c == '{') && depth-- == 0)
				break;
			else if (c == ',' && depth == 0)
				index++;
		}
		Match call = open < 0 || before[open] != '(' ? Match.Empty : Regex.Match(before.Substring(0, open), @"(\.\s*)?([\w$]+)\s*$");
		string receiverType = call.Success && call.Groups[1].Success ? context.TypeOf(MemberRule.Receiver(before, call.Groups[1].Index + 1)) : "";
		List<string> typeArguments = receiverType.Contains('<') ? JavaParser.SplitTopLevel(receiverType.Substring(receiverType.IndexOf('<') + 1, receiverType.Length - receiverType.IndexOf('<') - 2), ',').Select(a => a.Trim()).ToList() : new List<string>();
		string member = call.Success ? call.Groups[2].Value : "";
		// a constructor's call of another of its type's or of its base's
		JavaType constructed = member == "this" && !call.Groups[1].Success ? context.CurrentType : member == "super" && !call.Groups[1].Success ? context.CurrentType?.BaseClass : null;
		member = constructed?.Name ?? member;
		if (typeArguments.Count == 2 && (member == "put" || member == "putIfAbsent" || member == "computeIfAbsent" || member == "getOrDefault"))
			return typeArguments[1];
		if (typeArguments.Count == 1 && (member == "add" || member == "push" || member == "offer" || member == "addLast" || member == "addFirst"))
			return typeArguments[0];
		if (call.Success && (call.Groups[1].Success ? ConversionContext.FindType(receiverType) : constructed ?? context.CurrentType) is JavaType owner
			&& owner.Methods.FirstOrDefault(x => x.Name == member && x.ParameterList.Count > index) is JavaMember called)
			return called.ParameterList[index].Type;
		return "";
	}

	/// <summary>
	/// A collection received as a List, Queue or Deque (or a Deque used as a stack) is created as
	/// that interface's mapping, whose members are the ones that the code calls, whichever
	/// collection the creation names ("Queue&lt;Integer&gt; q = new LinkedList&lt;&gt;()" gives "new Queue&lt;&gt;()").
	/// </summary>
	private static string CreatedCollections(string body, JavaMember method)
	{
		bool[] code = JavaParser.CodeMask(body);
		return Regex.Replace(body, @"\bnew\s+(?:java\.util\.)?(LinkedList|ArrayDeque)(?=\s*<)", m =>
		{
			string received = code[m.Index] ? ReceivingType(body.Substring(0, m.Index).TrimEnd(), method, code).Split('<')[0].Trim().Split('.')[^1] : "";
			return CreatedAsItsOwnMapping(received, m.Groups[1].Value) && ConversionTables.GetDotNetTypeName(received) != ConversionTables.GetDotNetTypeName(m.Groups[1].Value) ? "new " + received : m.Value;
		});
	}

	/// <summary>A List, Queue or Deque (or a Deque used as a stack) of a LinkedList's or an ArrayDeque's creation, which CreatedCollections creates as the interface's own mapping.</summary>
	private static bool CreatedAsItsOwnMapping(string declared, string created) => created is "LinkedList" or "ArrayDeque" && declared is "List" or "Queue" or "Deque" or "Stack";

	/// <summary>Where the text ends with the '?' or ':' of a conditional, the start of that conditional (of its condition); else -1.</summary>
	private static int ArmStart(string before, bool[] code)
	{
		int end = before.Length - 1;
		if (end < 1 || !code[end] || before[end] != '?' && (before[end] != ':' || before[end - 1] == ':'))
			return -1;
		// after a ':', its '?' first; then the start of the condition
		bool condition = before[end] == '?';
		int depth = 0, nested = 0;
		for (int i = end - 1; i >= 0; i--)
		{
			char c = before[i];
			if (!code[i])
				continue;
			if (c == ')' || c == ']')
				depth++;
			else if (c == '(' || c == '[')
			{
				if (--depth < 0)
					return condition ? i + 1 : -1;
			}
			else if (depth > 0)
				continue;
			else if (c == ':' && i > 0 && before[i - 1] == ':')
				i--;
			else if (c == ';' || c == '{' || c == '}' || c == ',' || c == '>' && i > 0 && before[i - 1] == '-' || c == '=' && i > 0 && "=!<>".IndexOf(before[i - 1]) < 0 && before[i + 1] != '=')
				return condition ? i + 1 : -1;
			else if (!condition && c == ':')
				nested++;
			else if (!condition && c == '?')
			{
				condition = nested == 0;
				nested--;
			}
			else if (c == '?' || c == ':' || !Scanner.IsNameChar(before[i + 1]) && Regex.IsMatch(before.Substring(0, i + 1), @"(?<![\w$])return$"))
				return i + 1;
		}
		return condition ? 0 : -1;
	}

	/// <summary>
	/// A diamond whose type arguments the declaration does not give takes those of what receives
	/// it: the variable assigned, the method's return type, the value or element type of the map or
	/// collection it is put or added to ("m.put(k, new ArrayList&lt;&gt;())" for a Map&lt;K, List&lt;V&gt;&gt; gives
	/// "new ArrayList&lt;V&gt;()"), or the parameter of the conversion's method it is passed to. An empty
	/// collection of Collections is the creation of one so typed ("Collections.emptyList()" gives "new ArrayList&lt;V&gt;()").
	/// </summary>
	private static string DiamondArguments(string body, JavaMember method)
	{
		bool[] code = JavaParser.CodeMask(body);
		return Regex.Replace(body, @"\bnew\s+[\w.]+\s*<>|(?<![\w$.])(?:java\.util\.)?Collections\.empty(List|Set|Map)\s*\(\s*\)", m =>
		{
			if (!code[m.Index])
				return m.Value;
			string before = body.Substring(0, m.Index).TrimEnd();
			string target = "";
			if (Regex.Match(before, @"([\w$.]+\s*<.*>)\s+[\w$]+\s*=\s*(?:\([^()]*\)|[\w$]+)\s*->$") is { Success: true } lambda)
			{
				// what a lambda of a declared functional type returns
				string functional = lambda.Groups[1].Value;
				string delegateType = ConversionTables.GetGenericTypeName(functional.Substring(0, functional.IndexOf('<')).Trim(), JavaParser.SplitTopLevel(functional.Substring(functional.IndexOf('<') + 1, functional.Length - functional.IndexOf('<') - 2), ','));
				target = delegateType.StartsWith("System.Func<", StringComparison.Ordinal) ? JavaParser.SplitTopLevel(delegateType.Substring(12, delegateType.Length - 13), ',')[^1].Trim() : "";
			}
			else
				target = ReceivingType(before, method, code);
			// a creation that a chain of calls starts is no value received; it, and else a copy of a collection or map, is of its elements' types
			int open = m.Index + m.Length;
			while (open < body.Length && char.IsWhiteSpace(body[open]))
				open++;
			if (!m.Groups[1].Success && open < body.Length && body[open] == '(' && Regex.IsMatch(body.Substring(Math.Max(open, Brackets.FindClosing(body, open, code) + 1)), @"^\s*\."))
				target = "";
			int close = !target.EndsWith(">") && !m.Groups[1].Success && open < body.Length && body[open] == '(' ? Brackets.FindClosing(body, open, code) : -1;
			if (close > open + 1 && JavaParser.SplitTopLevel(body.Substring(open + 1, close - open - 1), ',').Count == 1)
			{
				(ConversionContext.Current.ScopeText, ConversionContext.Current.ScopePosition) = (body, open);
				target = ConversionContext.Current.TypeOf(body.Substring(open + 1, close - open - 1));
				ConversionContext.Current.ScopeText = null;
			}
			int generic = target.IndexOf('<');
			if (m.Groups[1].Success)
				return generic < 0 || !target.EndsWith(">") ? m.Value : "new " + (m.Groups[1].Value == "List" ? "ArrayList" : "Hash" + m.Groups[1].Value) + target.Substring(generic) + "()";
			return generic < 0 || !target.EndsWith(">") ? m.Value : m.Value.Substring(0, m.Value.Length - 2) + target.Substring(generic);
		});
	}

	/// <summary>
	/// Method references as C# method groups: a static one by its mapping or its class
	/// ("Integer::parseInt" gives "int.Parse"), a bound one on its object ("System.out::println"
	/// gives "Console.WriteLine", "this::f" gives "f"). One on an arbitrary object of a type stays, under its note.
	/// </summary>
	private static string MethodReferences(JavaMember method, string body)
	{
		bool[] code = JavaParser.CodeMask(body);
		return Regex.Replace(body, @"(?<![\w$.])([A-Za-z_$][\w$]*(?:\.[A-Za-z_$][\w$]*)*)\s*::\s*([A-Za-z_$][\w$]*)", m =>
		{
			string qualifier = m.Groups[1].Value, member = m.Groups[2].Value;
			if (!code[m.Index] || member == "new" || ConversionNotes.IsArbitraryObjectReference(null, qualifier, member))
				return m.Value;
			string mapped = ConversionTables.GetStaticMemberName(qualifier + "." + member);
			// a static call whose C# form regroups its arguments is the lambda of that form
			MemberMapping regrouped = Enumerable.Range(0, 4).Select(arity => ConversionTables.GetStaticMethodMapping(qualifier + "." + member, arity)).FirstOrDefault(r => r != null && r.Arity >= 0);
			if (mapped.Length == 0 && regrouped != null)
			{
				string[] parameters = Enumerable.Range(1, regrouped.Arity).Select(i => "p" + i).ToArray();
				return "(" + string.Join(", ", parameters) + ") -> " + MemberRule.Substitute(regrouped.Template, parameters, "");
			}
			// one of an object of the Java API is the lambda of its call, which takes the call's mapping, of as many parameters as the interface received has
			string javaType = mapped.Length > 0 || qualifier is "this" or "super" ? "" : ConversionTables.QualifiedJavaName(ConversionContext.Current.TypeOf(qualifier).Split('<')[0].Trim());
			if (javaType.StartsWith("java.", StringComparison.Ordinal))
			{
				List<string> received = PassConverter.FunctionalParameters(ReceivingType(body.Substring(0, m.Index).TrimEnd(), method, code));
				List<int> arities = ConversionTables.GetMemberMappings(javaType).Where(x => x.Member == member).Select(x => x.Arity).Distinct().ToList();
				int arity = received?.Count ?? (arities.Count == 1 ? arities[0] : -1);
				if (arity >= 0)
				{
					string[] parameters = Enumerable.Range(1, arity).Select(i => "p" + i).ToArray();
					return "(" + string.Join(", ", parameters) + ") -> " + qualifier + "." + member + "(" + string.Join(", ", parameters) + ")";
				}
			}
			return mapped.Length > 0 ? mapped : qualifier == "this" ? member : qualifier == "super" ? "base." + member : qualifier + "." + member;
		});
	}

	/// <summary>
	/// An object of a class that implements a Java functional interface that is a .NET delegate, or
	/// Comparator, given where the interface is received is the group of its method: a variable,
	/// a return or a parameter of the interface's type, and an argument of a call of the Java API,
	/// which takes the delegate ("new Thread(new Job())" gives "new Thread(new Job().run)",
	/// "Comparator&lt;String&gt; c = new ByLen()" gives "... = new ByLen().Compare").
	/// </summary>
	private static string FunctionalObjects(string body, JavaMember method)
	{
		Dictionary<string, (string Interface, string Method)> classes = new();
		foreach (JavaType t in ConversionContext.AllTypes.Where(t => t.Kind == TypeDeclarationKind.ClassType))
			for (JavaType b = t; b != null && !classes.ContainsKey(t.Name); b = b.BaseClass)
				if (b.Implements.FirstOrDefault(i => ConversionTables.GetFunctionalMethod(i).Length > 0) is string functional)
					classes[t.Name] = (functional.Split('<')[0].Trim().Split('.')[^1], ConversionTables.GetFunctionalMethod(functional));
		if (classes.Count == 0)
			return body;
		bool[] code = JavaParser.CodeMask(body);
		List<Edit> edits = new();
		foreach (Match value in Regex.Matches(body, @"(?<![\w$.])(?:new\s+([A-Za-z_$][\w$]*)\s*\(|([A-Za-z_$][\w$]*)(?=\s*[,);]))"))
		{
			int end = value.Groups[1].Success ? Brackets.FindClosing(body, value.Index + value.Length - 1, code) + 1 : value.Index + value.Length;
			(ConversionContext.Current.ScopeText, ConversionContext.Current.ScopePosition) = (body, value.Index);
			string name = value.Groups[1].Success ? value.Groups[1].Value : ConversionContext.Current.TypeOf(value.Groups[2].Value).Split('<')[0].Trim();
			ConversionContext.Current.ScopeText = null;
			if (!code[value.Index] || end <= 0 || !classes.TryGetValue(name, out (string Interface, string Method) functional) || !Regex.IsMatch(body.Substring(end), @"^\s*[,);]"))
				continue;
			string before = body.Substring(0, value.Index).TrimEnd();
			string received = ReceivingType(before, method, code).Split('<')[0].Trim().Split('.')[^1];
			// else an argument of a Java API call or of a thread's creation
			Match call = received.Length > 0 ? Match.Empty : Regex.Match(before, @"(?:(new\s+)?([\w$.]+)\s*\((?:[^()]|\((?:[^()]|\([^()]*\))*\))*?,?)$");
			bool api = call.Success && (call.Groups[1].Success ? Regex.IsMatch(call.Groups[2].Value, @"^(?:java\.lang\.)?Thread$") : call.Groups[2].Value.Contains('.')
				&& ConversionContext.FindType(ConversionContext.Current.TypeOf(call.Groups[2].Value.Substring(0, call.Groups[2].Value.LastIndexOf('.')))) == null && !ConversionContext.AllTypes.Any(t => t.Name == call.Groups[2].Value.Split('.')[0]));
			if (received == functional.Interface || api)
				edits.Add(new Edit { Start = end, End = end, Text = "." + functional.Method });
		}
		return Apply(body, edits);
	}

	/// <summary>A multi-catch is the catch of System.Exception with the filter of its types: "catch (A | B e)" gives "catch (Exception e) when (e is A || e is B)".</summary>
	private static string MultiCatch(string body)
	{
		// a catch parameter that is final is a plain one, under the first pass's note
		body = Regex.Replace(body, @"\bcatch\s*\(\s*final\s+", "catch (");
		return Regex.Replace(body, @"\bcatch\s*\(\s*([\w$.]+(?:\s*\|\s*[\w$.]+)+)\s+([\w$]+)\s*\)", m =>
		{
			// one whose block calls members that System.Exception lacks stays under its note
			int open = body.IndexOf('{', m.Index + m.Length);
			int close = open < 0 ? -1 : Brackets.FindClosing(body, open);
			if (close > 0 && Regex.Matches(body.Substring(open, close - open), @"(?<![\w$.])" + Regex.Escape(m.Groups[2].Value) + @"\s*\.\s*([\w$]+)\s*\(").Any(c => !exceptionMembers.Contains(c.Groups[1].Value)))
			{
				ConversionNotes.AddLineNote(body, m.Index, ConversionCommentType.MultiCatch);
				return m.Value;
			}
			return "catch (Exception " + m.Groups[2].Value + ") when (" + string.Join(" || ", m.Groups[1].Value.Split('|').Select(t => m.Groups[2].Value + " is " + t.Trim())) + ")";
		});
	}

	/// <summary>The members of Java's Throwable that System.Exception has a form of.</summary>
	private static readonly HashSet<string> exceptionMembers = new() { "getMessage", "getLocalizedMessage", "getCause", "printStackTrace", "toString", "getClass", "getStackTrace", "hashCode", "equals", "addSuppressed", "getSuppressed" };

	private static readonly Regex formatCall = new(@"(?<![\w$.])(?:String\.format|System\.(?:out|err)\.(?:printf|format))\s*\(");
	private static readonly Regex formatSpecifier = new(@"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([a-zA-Z%])");

	/// <summary>
	/// The format strings of String.format and printf in .NET's composite form ("%5.2f" gives
	/// "{0,5:F2}", "%n" a line break); a specifier that .NET has no form for stays, under its note,
	/// as does a format that is no literal.
	/// </summary>
	private static string FormatStrings(string body)
	{
		bool[] code = JavaParser.CodeMask(body);
		foreach (Match call in formatCall.Matches(body).Reverse())
		{
			int start = call.Index + call.Length;
			Match literal = Regex.Match(body.Substring(start), @"^\s*""((?:[^""\\]|\\.)*)""\s*[,)]");
			if (!code[call.Index])
				continue;
			if (!literal.Success)
			{
				ConversionNotes.AddLineNote(body, call.Index, ConversionCommentType.JavaFormatSpecifierCannotBeConverted);
				continue;
			}
			int index = 0;
			ConversionCommentType? note = null;
			string format = formatSpecifier.Replace(literal.Groups[1].Value.Replace("{", "{{").Replace("}", "}}"), m =>
			{
				string flags = m.Groups[2].Value, width = m.Groups[3].Value, precision = m.Groups[4].Value;
				char conversion = m.Groups[5].Value[0];
				if (conversion == '%')
					return "%";
				if (conversion == 'n')
					return "\\n";
				int argument = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : index++;
				string alignment = width.Length > 0 && !flags.Contains('0') ? "," + (flags.Contains('-') ? "-" : "") + width : "";
				string netFormat;
				switch (char.ToLowerInvariant(conversion))
				{
					case 'd':
						netFormat = flags.Contains(',') ? "N0" : flags.Contains('0') && width.Length > 0 ? "D" + width : flags.Contains('+') ? "+0;-0;+0" : "";
						break;
					case 'f':
						int decimals = precision.Length > 0 ? int.Parse(precision) : 6;
						// zeros pad the width: the digits of a custom format ("%05.1f" gives "000.0")
						netFormat = flags.Contains('0') && width.Length > 0 && !flags.Contains(',')
							? new string('0', Math.Max(1, int.Parse(width) - decimals - (decimals > 0 ? 1 : 0))) + (decimals > 0 ? "." + new string('0', decimals) : "")
							: (flags.Contains(',') ? "N" : "F") + decimals;
						break;
					case 'e':
						// Java's exponent has two digits at least
						netFormat = "0" + (precision == "0" ? "" : "." + new string('0', precision.Length > 0 ? int.Parse(precision) : 6)) + (conversion == 'E' ? "E" : "e") + "+00";
						break;
					case 'x':
						netFormat = (conversion == 'X' ? "X" : "x") + (flags.Contains('0') ? width : "");
						break;
					case 's':
					case 'c':
					case 'b':
						if (precision.Length > 0)
							note = ConversionCommentType.DotNetDoesNotAllowSettingFormatSpecifierMaximumStringWidth;
						netFormat = "";
						break;
					default:
						note = ConversionCommentType.JavaFormatSpecifierCannotBeConverted;
						return m.Value;
				}
				return "{" + argument + alignment + (netFormat.Length > 0 ? ":" + netFormat : "") + "}";
			});
			if (note is ConversionCommentType kind)
				ConversionNotes.AddLineNote(body, call.Index, kind);
			int quote = start + literal.Groups[1].Index - 1;
			body = body.Substring(0, quote + 1) + format + body.Substring(quote + 1 + literal.Groups[1].Length);
			code = JavaParser.CodeMask(body);
		}
		return body;
	}

	/// <summary>The static calls of the Java API whose C# form regroups their arguments ("Collections.sort(list)" gives "list.Sort()"), the last first.</summary>
	private static string StaticCalls(string body, bool arrays = false)
	{
		bool[] code = JavaParser.CodeMask(body);
		foreach (Match call in Regex.Matches(body, @"(?<![\w$.])(?:java\.util\.)?([A-Z][\w$]*\.[a-z][\w$]*)\s*\(").Reverse())
		{
			int open = call.Index + call.Length - 1;
			int close = code[call.Index] ? Brackets.FindClosing(body, open) : -1;
			if (close < 0)
				continue;
			string inside = body.Substring(open + 1, close - open - 1);
			List<string> arguments = inside.Trim().Length == 0 ? new List<string>() : JavaParser.SplitTopLevel(inside, ',').Select(a => a.Trim()).ToList();
			MemberMapping mapping = ConversionTables.GetStaticMethodMapping(call.Groups[1].Value, arguments.Count);
			// an array of objects given alone for the variable arguments is those arguments, read while the array is typed in Java
			if (mapping == null || arrays && !(mapping.Arity < 0 && mapping.Template.Contains("new[] { $* }") && IsArrayOfObjects(body, open + 1, close)))
				continue;
			string template = arrays ? mapping.Template.Replace("new[] { $* }", "$1") : mapping.Template;
			// strings sort ordinally, as Java sorts them, with the option
			if (Options.ConversionOptions.UseStringComparisonForStringMethods && call.Groups[1].Value is "Collections.sort" or "Arrays.sort" && arguments.Count == 1
				&& Regex.IsMatch(ConversionContext.Current.TypeOf(arguments[0]).Replace(" ", ""), @"^(?:(?:java\.lang\.)?String\[\]|[\w.]*<(?:java\.lang\.)?String>)$"))
				template = template.Replace("()", "(string.CompareOrdinal)").Replace("($1)", "($1, string.CompareOrdinal)");
			// the elements of several classes of the conversion are of their nearest common base class
			List<JavaType> classes = arguments.Select(a => ConversionContext.FindType(ConversionContext.Current.TypeOf(a))).ToList();
			if (!arrays && template.Contains("new[] { $* }") && classes.Count > 1 && classes.All(c => c != null) && classes.Distinct().Count() > 1
				&& Enumerable.Aggregate(classes.Select(c => Bases(c).ToList()), (common, next) => common.Intersect(next).ToList()).FirstOrDefault() is string common)
				template = template.Replace("new[] { $* }", "new " + common + "[] { $* }");
			string replaced = MemberRule.Substitute(template, arguments, "");
			// a form of several operands whose member or element is read is grouped
			if (Regex.IsMatch(body.Substring(close + 1), @"^\s*[.\[]") && Code_Conversion_Core.ExpressionScanner.IsComplexExpression(replaced))
				replaced = "(" + replaced + ")";
			body = body.Substring(0, call.Index) + replaced + body.Substring(close + 1);
			code = JavaParser.CodeMask(body);
		}
		return body;
	}

	/// <summary>The class and its base classes and interfaces, nearest first.</summary>
	private static IEnumerable<string> Bases(JavaType type)
	{
		for (JavaType t = type; t != null; t = t.BaseClass)
			yield return t.Name;
		foreach (JavaType i in PassConverter.AllInterfaces(type))
			yield return i.Name;
	}

	/// <summary>The arguments between the positions are one array of objects, by the declaration of its name nearest before.</summary>
	private static bool IsArrayOfObjects(string text, int start, int end)
	{
		string argument = text.Substring(start, end - start);
		(ConversionContext.Current.ScopeText, ConversionContext.Current.ScopePosition) = (text, start);
		string type = JavaParser.SplitTopLevel(argument, ',').Count == 1 ? ConversionContext.Current.TypeOf(argument) : "";
		ConversionContext.Current.ScopeText = null;
		return type.EndsWith("[]") && !Keywords.IsPrimitiveType(type[..^2].Trim());
	}

	/// <summary>
	/// try-with-resources as using blocks, one a resource, nested in their order; inside a try where
	/// catch or finally clauses follow.
	/// </summary>
	private static string TryWithResources(string body)
	{
		for (int at = body.Length; at > 0;)
		{
			bool[] code = JavaParser.CodeMask(body);
			Match match = Regex.Matches(body.Substring(0, at), @"\btry\s*\(").LastOrDefault(m => code[m.Index]);
			if (match == null)
				break;
			at = match.Index;
			int close = Brackets.FindClosing(body, match.Index + match.Length - 1, code);
			int open = close < 0 ? -1 : body.IndexOf('{', close);
			int end = open < 0 || body.Substring(close + 1, open - close - 1).Trim().Length > 0 ? -1 : Brackets.FindClosing(body, open, code);
			if (end < 0)
				continue;
			string block = body.Substring(open + 1, end - open - 1);
			foreach (string resource in JavaParser.SplitTopLevel(body.Substring(match.Index + match.Length, close - match.Index - match.Length), ';').Select(r => r.Trim()).Where(r => r.Length > 0).Reverse())
				block = "\r\nusing (" + resource + ")\r\n{" + block + "}\r\n";
			bool clauses = Regex.IsMatch(body.Substring(end + 1), @"^\s*(catch|finally)\b");
			body = body.Substring(0, match.Index) + (clauses ? "try\r\n{" + block + "}" : block.Trim('\r', '\n')) + body.Substring(end + 1);
		}
		return body;
	}

	/// <summary>
	/// The Java API static members by their table ("System.out.println" gives
	/// "System.Console.WriteLine"), after the member rules, which read the calls of a chain in Java.
	/// </summary>
	private static string StaticMembers(string body)
	{
		bool[] code = JavaParser.CodeMask(body);
		return Regex.Replace(body, @"(?<![\w.])([A-Za-z_$][\w$]*(?:\.[A-Za-z_$][\w$]*)+)\s*\(", match =>
			code[match.Index] && ConversionTables.GetStaticMemberName(match.Groups[1].Value) is { Length: > 0 } mapped ? mapped + "(" : match.Value);
	}

	/// <summary>
	/// Calls whose C# form differs by what is called: a record's component accessors
	/// ("brand()" gives "brand"), and the single method of an interface that became a delegate
	/// ("action.run()" gives "action()").
	/// </summary>
	private static string CallForms(string body, JavaType type, JavaMember method)
	{
		bool[] code = JavaParser.CodeMask(body);
		body = Regex.Replace(body, @"(?<![\w.])([A-Za-z_$][\w$]*(?:\.[A-Za-z_$][\w$]*)*)\s*\(", match =>
		{
			if (!code[match.Index])
				return match.Value;
			string name = match.Groups[1].Value;
			int dot = name.LastIndexOf('.');
			string receiver = dot < 0 ? "" : name.Substring(0, dot);
			string member = name.Substring(dot + 1);
			// the methods every object has
			int close = Brackets.FindClosing(body, match.Index + match.Length - 1);
			int count = close < 0 ? -1 : body.Substring(match.Index + match.Length, close - match.Index - match.Length).Trim().Length == 0 ? 0 : TextScanner.SplitTopLevel(body.Substring(match.Index + match.Length, close - match.Index - match.Length), ',', false).Length;
			// a Java API type's own mapping of the member comes first (a string's compareTo, a list's equals); the receiver is of its declaration nearest before
			(ConversionContext.Current.ScopeText, ConversionContext.Current.ScopePosition) = (body, match.Index);
			string receiverJavaType = receiver.Length == 0 ? "" : ConversionContext.Current.TypeOf(receiver);
			ConversionContext.Current.ScopeText = null;
			string receiverType = ConversionTables.QualifiedJavaName(receiverJavaType.Split('<')[0].Trim());
			if (receiver.Length > 0 && ObjectMethods.TryGetValue(member + "/" + count, out string netName) && !ConversionTables.GetMemberMappings(receiverType).Any(m => m.Member == member && m.Arity == count))
				return receiver + "." + netName + "(";
			JavaType owner = receiver.Length == 0 || receiver == "this" ? type : ConversionContext.FindType(receiverJavaType);
			// a native method, which is static in C#, is called on its class
			if (receiver.Length > 0 && owner != null && owner.Methods.Any(m => m.Name == member && m.Has("native") && !m.Has("static")))
				return owner.Name + "." + member + "(";
			// a default method of an interface is reached through the interface in C#
			if (owner != null && owner.Kind == TypeDeclarationKind.ClassType && !DeclaredIn(owner, member)
				&& PassConverter.AllInterfaces(owner).FirstOrDefault(i => i.Methods.Any(m => m.Name == member && m.Has("default"))) is JavaType declaring)
				return "((" + declaring.Name + ")" + (receiver.Length > 0 ? receiver : "this") + ")." + member + "(";
			string interfaceMember = owner == null ? "" : ConversionTables.GetInterfaceMemberName(owner.Implements, member, count);
			if (interfaceMember.Length > 0)
				return (receiver.Length > 0 ? receiver + "." : "") + interfaceMember + "(";
			if (owner != null && owner.Kind == TypeDeclarationKind.RecordType && owner.RecordFields.Contains(member) && count == 0)
				return name + "\u0001";
			// a simple enum's members in .NET's forms: Enum.GetValues and Enum.Parse of the type, the value's number and name
			if (TypeRegistry.Enums.IsSimpleEnum(receiver) && (member == "values" && count == 0 || member == "valueOf" && count == 1))
				return "System.Enum." + (member == "values" ? "GetValues" : "Parse") + "<" + receiver + ">(";
			if (receiver.Length > 0 && count == 0 && (member == "ordinal" || member == "name") && TypeRegistry.Enums.IsSimpleEnum(ConversionContext.Current.TypeOf(receiver)))
				return member == "ordinal" ? "((int)" + receiver + "\u0002" : receiver + ".ToString(";
			if (owner != null && owner.IsDelegate && receiver.Length > 0 && owner.Methods.Any(m => m.Name == member))
				return receiver + "(";
			if (owner != null && IsEnumClass(owner) && member == "name" && count == 0 && !owner.Methods.Any(m => m.Name == member))
				return (receiver.Length > 0 ? receiver + "." : "") + "ToString(";
			return match.Value;
		});
		// a static method of a generic class without bounds, called on the class's bare name, is the method of its class of objects
		bool[] statics = JavaParser.CodeMask(body);
		body = Regex.Replace(body, @"(?<![\w$.])([A-Z][\w$]*)(?=\s*\.\s*([a-z][\w$]*)\s*\()", m =>
			statics[m.Index] && ConversionContext.FindType(m.Groups[1].Value) is JavaType generic && generic.Name == m.Groups[1].Value && generic.TypeParameters.Length > 0 && !generic.TypeParameters.Contains(" extends ")
			&& generic.Methods.Any(x => x.Has("static") && x.Name == m.Groups[2].Value)
				? m.Value + "<" + string.Join(", ", JavaParser.SplitTopLevel(generic.TypeParameters.Trim('<', '>'), ',').Select(_ => "Object")) + ">" : m.Value);
		body = FunctionalObjects(body, method);
		// on a receiver that is a call or an element, or its fields: the single method of a delegate ("make().run()" gives "make()()"), an enum class's name
		code = JavaParser.CodeMask(body);
		body = Regex.Replace(body, @"(?<=[)\]](?:\s*\.\s*[A-Za-z_$][\w$]*)*)\s*\.\s*([A-Za-z_$][\w$]*)\s*\(", m =>
		{
			if (!code[m.Index] || ConversionContext.FindType(ConversionContext.Current.TypeOf(MemberRule.Receiver(body, m.Groups[1].Index))) is not JavaType owner)
				return m.Value;
			if (owner.IsDelegate && owner.Methods.Any(x => x.Name == m.Groups[1].Value))
				return "(";
			bool none = emptyArguments.IsMatch(body, m.Index + m.Length);
			if (m.Groups[1].Value == "name" && (IsEnumClass(owner) || TypeRegistry.Enums.IsSimpleEnum(owner.Name)) && none)
				return ".ToString(";
			// a record's component accessor
			if (owner.Kind == TypeDeclarationKind.RecordType && owner.RecordFields.Contains(m.Groups[1].Value) && none)
				return "." + m.Groups[1].Value + "\u0001";
			// the methods every object has, and an enum's compareTo
			return ObjectMethods.TryGetValue(m.Groups[1].Value + "/" + (none ? 0 : 1), out string objectMethod) && !owner.Methods.Any(x => x.Name == objectMethod) ? "." + objectMethod + "(" : m.Value;
		});
		// a simple enum's number, on a call's or an element's value too
		code = JavaParser.CodeMask(body);
		foreach (Match ordinal in Regex.Matches(body, @"(?<=[)\]])\s*\.\s*ordinal\s*\(\s*\)").Reverse())
			if (code[ordinal.Index] && MemberRule.Receiver(body, ordinal.Index + ordinal.Value.IndexOf('o')) is string receiver && TypeRegistry.Enums.IsSimpleEnum(ConversionContext.Current.TypeOf(receiver))
				&& string.CompareOrdinal(body, ordinal.Index - receiver.Length, receiver, 0, receiver.Length) == 0)
				body = body.Substring(0, ordinal.Index - receiver.Length) + "((int)" + receiver + ")" + body.Substring(ordinal.Index + ordinal.Length);
		return Regex.Replace(Regex.Replace(body, "\u0001\\s*\\)", ""), "\u0002\\s*\\)", ")");
	}

	private static readonly Regex emptyArguments = new(@"\G\s*\)");

	/// <summary>The string literals whose escapes are all of backslashes and quotes, written verbatim: "a\\b" gives @"a\b".</summary>
	private static string VerbatimStrings(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		return Regex.Replace(text, @"(?<![""@$\w])""((?:[^""\\\r\n]|\\.)*)""", m =>
			m.Index > 0 && !code[m.Index - 1] || !m.Groups[1].Value.Contains('\\') || Regex.Matches(m.Groups[1].Value, @"\\(.)").Any(e => e.Groups[1].Value != "\\" && e.Groups[1].Value != "\"") ? m.Value :
			"@\"" + Regex.Replace(m.Groups[1].Value, @"\\(.)", e => e.Groups[1].Value == "\"" ? "\"\"" : e.Groups[1].Value) + "\"");
	}

	/// <summary>The type or one of its base classes declares the member.</summary>
	private static bool DeclaredIn(JavaType type, string member)
	{
		for (JavaType t = type; t != null; t = t.BaseClass)
			if (t.Members.Any(m => m.Name == member))
				return true;
		return false;
	}

	/// <summary>The edits made to the text, the last first; an incomplete input can give ranges that overlap or run past its end: the later one is left out.</summary>
	private static string Apply(string text, List<Edit> edits)
	{
		StringBuilder result = new(text);
		int applied = text.Length;
		foreach (Edit edit in edits.OrderByDescending(e => e.Start).ThenByDescending(e => e.End))
		{
			if (edit.End > applied || edit.End < edit.Start)
				continue;
			result.Remove(edit.Start, edit.End - edit.Start).Insert(edit.Start, edit.Text);
			applied = edit.Start;
		}
		return result.ToString();
	}

	/// <summary>An edit that removes the range together with its line when nothing else stands on that line.</summary>
	private static Edit WholeLines(JavaUnit unit, int start, int end)
	{
		string text = unit.Text;
		// an unclosed declaration of an incomplete input ends with the text
		end = Math.Min(end, text.Length);
		int lineStart = start;
		while (lineStart > 0 && (text[lineStart - 1] == ' ' || text[lineStart - 1] == '\t'))
			lineStart--;
		int lineEnd = end;
		while (lineEnd < text.Length && (text[lineEnd] == ' ' || text[lineEnd] == '\t'))
			lineEnd++;
		bool startsLine = lineStart == 0 || text[lineStart - 1] == '\n' || text[lineStart - 1] == '\r';
		bool endsLine = lineEnd == text.Length || text[lineEnd] == '\n' || text[lineEnd] == '\r';
		if (!startsLine || !endsLine)
			return new Edit { Start = start, End = end, Text = "" };
		if (lineEnd < text.Length && text[lineEnd] == '\r')
			lineEnd++;
		if (lineEnd < text.Length && text[lineEnd] == '\n')
			lineEnd++;
		return new Edit { Start = lineStart, End = lineEnd, Text = "" };
	}

	private static string LateMarker(int index) => "/*\u0002" + index + "*/";

	/// <summary>A comment that stands for the text until the build's end, so that no later rewriting touches it.</summary>
	private static string Late(List<string> late, string text)
	{
		late.Add(text);
		return LateMarker(late.Count - 1);
	}

	private static readonly HashSet<string> annotationTypeAnnotations = new() { "Retention", "Target", "Inherited", "Documented" };

	/// <summary>
	/// Annotations as attributes: the ones whose meaning the modifiers carry (@Override), that
	/// made the type a delegate (@FunctionalInterface) or that speak only to the Java compiler
	/// (@SuppressWarnings, @SafeVarargs) are dropped; @Retention, @Target and
	/// @Inherited of an annotation type become one [AttributeUsage]; the mapped ones take their .NET
	/// name (@Deprecated gives [Obsolete]); the others keep theirs, named arguments written name : value.
	/// </summary>
	private static void ConvertAnnotations(JavaUnit unit, List<JavaAnnotation> annotations, List<Edit> edits, JavaType annotationType)
	{
		bool usageWritten = false;
		foreach (JavaAnnotation annotation in annotations)
		{
			string name = annotation.Name.Substring(annotation.Name.LastIndexOf('.') + 1);
			if (name == "Override" || name == "FunctionalInterface" || name == "SuppressWarnings" || name == "SafeVarargs")
				edits.Add(WholeLines(unit, annotation.Start, annotation.End));
			else if (annotationType != null && annotationType.IsAnnotationType && annotationTypeAnnotations.Contains(name))
			{
				if (usageWritten)
					edits.Add(WholeLines(unit, annotation.Start, annotation.End));
				else
				{
					// the notes met on the way (an element type without a .NET target) stand above it
					string usage = AttributeUsage(annotationType);
					string notes = string.Concat(ConversionNotes.Pending.Select(n => TargetLanguage.CommentPrefix + n + "\n"));
					ConversionNotes.BuildNotes += ConversionNotes.Pending.Count;
					ConversionNotes.Pending.Clear();
					edits.Add(new Edit { Start = annotation.Start, End = annotation.End, Text = notes + usage });
				}
				usageWritten = true;
			}
			else
			{
				string attribute = ConversionTables.GetAttributeName(name);
				string arguments = Regex.Replace(annotation.Arguments, @"(?<![=!<>])=(?!=)", " :").Replace("  :", " :");
				// one that neither maps to a .NET attribute nor is declared in the conversion gets its note
				string note = attribute.Length == 0 && ConversionContext.FindType(annotation.Name) is not { IsAnnotationType: true } ? ConversionNotes.BuildNote(ConversionCommentType.MostJavaAnnotationsWillNotHaveDirectEquivalents) : "";
				edits.Add(new Edit { Start = annotation.Start, End = annotation.End, Text = note + "[" + (attribute.Length > 0 ? attribute : annotation.Name) + (arguments.Trim().Length > 0 ? "(" + arguments + ")" : "") + "]" });
			}
		}
	}

	/// <summary>The [AttributeUsage] of an annotation type: its @Target kinds (all without one), and whether it is @Inherited.</summary>
	private static string AttributeUsage(JavaType type)
	{
		JavaAnnotation target = type.Annotations.FirstOrDefault(a => a.Name.EndsWith("Target"));
		string targets = target == null ? "AttributeTargets.All" :
			string.Join(" | ", JavaParser.SplitTopLevel(target.Arguments.Trim().TrimStart('{').TrimEnd('}'), ',').Select(TypeConverter.ConvertElementTypeToAttributeTarget));
		return "[AttributeUsage(" + targets + ", AllowMultiple = false, Inherited = " + (type.Annotations.Any(a => a.Name.EndsWith("Inherited")) ? "true" : "false") + ")]";
	}

	/// <summary>The constructor of an annotation type's class: a parameter for each element, optional where the element has a default.</summary>
	private static string AttributeConstructor(JavaType type, JavaUnit unit)
	{
		string nl = unit.NewLine;
		List<JavaMember> elements = type.Members.Where(m => m.Kind == StatementKind.AbstractMethodHeader).ToList();
		string parameters = string.Join(", ", elements.Select(e => e.Type + " " + e.Name + (e.DefaultValue.Length > 0 ? " = " + e.DefaultValue : "")));
		return nl + "public " + type.Name + "(" + parameters + ")" + nl + "{" + nl + string.Concat(elements.Select(e => "this." + e.Name + " = " + e.Name + ";" + nl)) + "}" + nl;
	}

	/// <summary>Java's protected lets the package in too: C#'s protected internal.</summary>
	private static string PackageAccess(string access) => access == "protected" ? "protected internal" : access;

	private static string Access(List<string> modifiers)
	{
		return modifiers.FirstOrDefault(m => m == "public" || m == "protected" || m == "private");
	}

	/// <summary>A private member that a nested class declares in the Java (not one the conversion made) is internal by the option, since Java lets the enclosing class use it and C# does not.</summary>
	private static string PromotedAccess(JavaMember member, string access) =>
		access == "private" && member.Owner.Outer != null && !ConversionContext.GeneratedClasses.Contains(member.Owner.Name) && Options.ConversionOptions.PromoteNestedClassPrivateMembersToInternal ? "internal" : access;

	private static string TypeHeader(JavaType type)
	{
		List<string> words = new();
		string access = Access(type.Modifiers) ?? (Options.ConversionOptions.PromoteTypesToPublic ? "public" : "internal");
		words.Add(access);
		if (type.Has("abstract") && type.Kind == TypeDeclarationKind.ClassType)
			words.Add("abstract");
		if (type.Has("final") && type.Kind == TypeDeclarationKind.ClassType)
			words.Add("sealed");
		if (IsEnumClass(type))
			return words[0] + " sealed class " + type.Name;
		words.Add(type.IsAnnotationType ? "class" : type.Kind switch
		{
			TypeDeclarationKind.InterfaceType => "interface",
			TypeDeclarationKind.EnumType => "enum",
			TypeDeclarationKind.RecordType => "record class",
			_ => "class"
		});
		(string parameters, string where) = TypeParameters(type.TypeParameters);
		string header = string.Join(" ", words) + " " + type.Name + parameters;
		if (type.RecordComponents != null)
			header += "(" + Parameters(type.RecordComponents) + ")";
		List<string> bases = type.Kind == TypeDeclarationKind.EnumType ? new List<string>() : type.Extends.Concat(type.Implements).ToList();
		if (type.IsAnnotationType)
			bases.Add("System.Attribute");
		// marker interfaces are attributes in .NET
		string attributes = string.Concat(bases.Where(b => ConversionTables.GetAttributeName(b).Length > 0).Select(b => "[" + ConversionTables.GetAttributeName(b) + "]\n"));
		bases.RemoveAll(b => ConversionTables.GetAttributeName(b).Length > 0);
		// the Java interfaces whose implementations change form implement their .NET ones
		bases = bases.Select(b => ConversionContext.FindType(b) != null ? b : ConversionTables.GetInterfaceName(b)).ToList();
		// a functional interface of the Java API is a delegate, which a class does not implement: its method is handed on instead
		bases.RemoveAll(b => ConversionContext.FindType(b) == null && IsApiDelegate(b));
		if (bases.Count > 0)
			header += " : " + string.Join(", ", bases);
		return attributes + header + where;
	}

	/// <summary>The code of the type's members that the rewrites of anonymous classes and lambdas read: a method's body from its '{' to its '}', a field's declaration from before its type to its ';'.</summary>
	private static IEnumerable<(JavaMember Member, int Start, int End)> MemberCode(JavaType type) =>
		type.Members.Where(m => m.Kind == StatementKind.MethodHeader && m.BodyEnd > m.HeaderEnd || m.Kind == StatementKind.FieldDeclaration)
			.Select(m => m.Kind == StatementKind.FieldDeclaration ? (m, m.TypeStart - 1, m.HeaderEnd) : (m, m.HeaderEnd, m.BodyEnd));

	/// <summary>The creation of an anonymous class: its type, its arguments and the '{' of its body.</summary>
	internal static readonly Regex AnonymousClass = new(@"\bnew\s+([A-Za-z_$][\w$.]*(?:<[^<>]*>)?)\s*\(([^()]*)\)\s*\{");

	/// <summary>
	/// Java's anonymous classes, rewritten in Java before the build: one of a functional interface
	/// that became a delegate is the lambda of its method; another is an instance of a private
	/// nested class made of it ("new T() {...}" gives "new TAnonymousInnerClass(this)"), written
	/// after the method it stands in, with the instance of the outer class.
	/// </summary>
	private static string AnonymousClasses(JavaUnit unit)
	{
		List<Edit> edits = new();
		// the names given in the unit, each once
		HashSet<string> named = new();
		foreach (JavaType type in unit.AllTypes.Where(t => t.Kind == TypeDeclarationKind.ClassType || t.Kind == TypeDeclarationKind.EnumType || t.Kind == TypeDeclarationKind.InterfaceType))
		{
			foreach ((JavaMember method, int codeStart, int codeEnd) in MemberCode(type))
			{
				StringBuilder classes = new();
				foreach (Match match in AnonymousClass.Matches(unit.Text.Substring(0, codeEnd), codeStart))
				{
					int open = match.Index + match.Length - 1;
					if (!unit.Code[match.Index] || edits.Any(e => e.Start <= match.Index && match.Index < e.End))
						continue;
					int close = Brackets.FindClosing(unit.Text, open, unit.Code);
					if (close < 0 || close > codeEnd)
						continue;
					string typeName = match.Groups[1].Value;
					string simpleName = typeName.Split('<')[0].Split('.')[^1];
					string body = unit.Text.Substring(open + 1, close - open - 1);
					JavaType target = ConversionContext.FindType(typeName);
					string prefix = "class " + simpleName + " {";
					JavaMember single = JavaParser.Parse(prefix + body + "}", "").Types.FirstOrDefault()?.Methods.FirstOrDefault(m => m.Kind == StatementKind.MethodHeader);
					// one of a functional interface that became a delegate, the conversion's or the Java API's, is a lambda;
					// with members of its own besides, the method of an instance of its class
					bool isDelegate = (target != null && target.IsDelegate || target == null && ConversionTables.GetGenericTypeName(typeName.Split('<')[0], new List<string>()).Length > 0) && single != null;
					if (isDelegate && JavaParser.Parse(prefix + body + "}", "").Types[0].Members.Count == 1)
					{
						string singleBody = body.Substring(single.HeaderEnd - prefix.Length, single.BodyEnd - single.HeaderEnd + 1);
						// in a lambda, 'this' as a value is the outer instance, not the anonymous class's
						bool[] bodyCode = JavaParser.CodeMask(singleBody);
						if (Regex.Matches(singleBody, @"(?<![\w$.])this(?!\s*[.(\w$])").Any(t => bodyCode[t.Index]))
						{
							int line = unit.Text.LastIndexOf('\n', match.Index) + 1;
							edits.Add(new Edit { Start = line, End = line, Text = ConversionNotes.BuildNote(ConversionCommentType.ThisUsedInAnonymousInnerClass) });
						}
						edits.Add(new Edit { Start = match.Index, End = close + 1, Text = "(" + single.Parameters + ") -> " + singleBody });
						continue;
					}
					string className = simpleName + "AnonymousInnerClass";
					for (int n = 2; unit.AllTypes.Any(t => t.Name == className) || !named.Add(className); n++)
						className = simpleName + "AnonymousInnerClass" + n;
					ConversionContext.GeneratedClasses.Add(className);
					string nl = unit.NewLine;
					// the locals and parameters it uses are handed to it; in a static method there is no outer instance,
					// and a field's is handed only where its class uses it (a field initializer that hands it is deferred)
					bool isStatic = method.Has("static");
					List<(string Type, string Name)> captured = method.ParameterList.Concat(method.Locals.Select(l => (l.Value, l.Key))).Distinct()
						.Where(v => Regex.Matches(body, @"(?<![\w$.])" + Regex.Escape(v.Item2) + @"(?![\w$])").Any(u => JavaParser.CodeMask(body)[u.Index]) && !Declares(body, v.Item2)).ToList();
					if (!isStatic && (method.Kind != StatementKind.FieldDeclaration || OuterMembers(body, type) != body || Regex.IsMatch(body, @"(?<![\w$.])" + Regex.Escape(type.Name) + @"\s*\.\s*this\b")))
						captured.Insert(0, (SelfType(type), "outerInstance"));
					classes.Append(nl + nl + "private class " + className + (isDelegate ? "" : (target?.Kind == TypeDeclarationKind.ClassType ? " extends " : " implements ") + typeName) + nl + "{" + nl +
						string.Concat(captured.Select(c => "private final " + c.Type + " " + c.Name + ";" + nl)) + nl +
						"public " + className + "(" + string.Join(", ", captured.Select(c => c.Type + " " + c.Name)) + ")" + nl + "{" + nl + string.Concat(captured.Select(c => "this." + c.Name + " = " + c.Name + ";" + nl)) + "}" + nl + nl +
						(isStatic ? body : Regex.Replace(OuterMembers(body, type), @"(?<![\w$.])" + Regex.Escape(type.Name) + @"\s*\.\s*this\b", "outerInstance")).Trim('\r', '\n') + nl + "}");
					edits.Add(new Edit { Start = match.Index, End = close + 1, Text = "new " + className + "(" + string.Join(", ", captured.Select(c => c.Name == "outerInstance" ? "this" : c.Name)) + ")" + (isDelegate ? "." + single.Name : "") });
				}
				if (classes.Length > 0)
					edits.Add(new Edit { Start = codeEnd + 1, End = codeEnd + 1, Text = classes.ToString() });
			}
		}
		return Apply(unit.Text, edits);
	}

	/// <summary>
	/// A lambda given where an interface of the conversion is received that classes implement, which
	/// C# lets no lambda be, is an anonymous class of the interface, which the next step makes a
	/// nested class: a declared or assigned variable's, the method's return, a collection's element
	/// and a parameter of the conversion's method.
	/// </summary>
	private static string LambdasOfInterfaces(JavaUnit unit)
	{
		List<Edit> edits = new();
		ConversionContext context = ConversionContext.Current;
		string text = unit.Text;
		foreach (JavaType type in unit.AllTypes.Where(t => t.Kind == TypeDeclarationKind.ClassType || t.Kind == TypeDeclarationKind.EnumType || t.Kind == TypeDeclarationKind.InterfaceType))
			foreach ((JavaMember method, int codeStart, int codeEnd) in MemberCode(type))
			{
				(context.CurrentType, context.CurrentMethod) = (type, method);
				foreach (Match lambda in Regex.Matches(text.Substring(0, codeEnd), @"(?<![\w$.])(?:\(([^()]*)\)|([A-Za-z_$][\w$]*))\s*->", RegexOptions.None).Where(l => l.Index > codeStart && unit.Code[l.Index]))
				{
					if (edits.Any(e => e.Start <= lambda.Index && lambda.Index < e.End))
						continue;
					string before = text.Substring(codeStart + 1, lambda.Index - codeStart - 1).TrimEnd();
					string received = ReceivingType(before, method, JavaParser.CodeMask(before));
					JavaType target = ConversionContext.FindType(received);
					List<JavaMember> abstracts = target?.Kind != TypeDeclarationKind.InterfaceType || target.IsDelegate ? new() : target.Methods.Where(m => m.BodyEnd <= m.HeaderEnd && !m.Has("static") && !m.Has("default")).ToList();
					if (abstracts.Count != 1)
						continue;
					JavaMember single = abstracts[0];
					List<string> names = (lambda.Groups[2].Success ? lambda.Groups[2].Value : lambda.Groups[1].Value).Split(',').Select(p => p.Trim().Split(' ')[^1]).Where(p => p.Length > 0).ToList();
					if (names.Count != single.ParameterList.Count)
						continue;
					int start = lambda.Index + lambda.Length;
					while (start < codeEnd && char.IsWhiteSpace(text[start]))
						start++;
					int end = start;
					string body;
					if (text[start] == '{')
					{
						end = Brackets.FindClosing(text, start, unit.Code) + 1;
						body = text.Substring(start, end - start);
					}
					else
					{
						for (int depth = 0; end < codeEnd && !(unit.Code[end] && depth == 0 && ",);}".Contains(text[end])); end++)
							depth += !unit.Code[end] ? 0 : "([{".IndexOf(text[end]) >= 0 ? 1 : ")]}".IndexOf(text[end]) >= 0 ? -1 : 0;
						body = "{ " + (single.Type == "void" ? "" : "return ") + text.Substring(start, end - start).Trim() + "; }";
					}
					// the enclosing type's method of the interface method's name, which a lambda calls, is not the class's own
					if (type.Methods.Any(m => m.Name == single.Name))
						body = Regex.Replace(body, @"(?<![\w$.])" + Regex.Escape(single.Name) + @"(?=\s*\()", (method.Has("static") ? type.Name + "." : "outerInstance.") + single.Name);
					// of a generic interface, its type arguments as the receiver gives them
					string arguments = target.TypeParameters.Length > 0 && received.EndsWith(">") ? received.Substring(received.IndexOf('<')) : "";
					string parameters = string.Join(", ", single.ParameterList.Select((p, k) => ConversionContext.OfTypeArguments(p.Type, target, received) + " " + names[k]));
					edits.Add(new Edit { Start = lambda.Index, End = end, Text = "new " + target.Name + arguments + "() { public " + ConversionContext.OfTypeArguments(single.Type, target, received) + " " + single.Name + "(" + parameters + ") " + body + " }" });
				}
			}
		(context.CurrentType, context.CurrentMethod) = (null, null);
		return Apply(text, edits);
	}

	private static readonly Regex declarationStart = new(@"(?<=(?:^|[;{}])\s*)(?:(?:public|private|protected|static|final|transient|volatile)\s+)*(?!(?:return|new|throw|else|case|yield)\b)[A-Za-z_$][\w$.]*(?:\s*<[^;=(){}]*>)?(?:\s*\[\s*\])*\s+(?=[A-Za-z_$][\w$]*\s*[\[=,;])", RegexOptions.Multiline);
	private static readonly Regex cStyleArray = new(@"(?<![\w$.])(?!(?:return|new|throw|else|case)\b)([A-Za-z_$][\w$.]*(?:<[^<>;=]*(?:<[^<>;=]*>)?[^<>;=]*>)?)(\s+)([A-Za-z_$][\w$]*)\s*((?:\[\s*\])+)(?=\s*[=;,)])");
	private static readonly Regex jaggedInitializer = new(@"(?:\b([\w.]+(?:<[^<>;=]*>)?)((?:\[\])+)\s+[\w$]+\s*=|\bnew\s+([\w.]+(?:<[^<>;=]*>)?)((?:\[\])+))\s*\{");

	/// <summary>
	/// Java's array declarations in C# form: the brackets of a C-style declarator go to the type
	/// ("int b[]" gives "int[] b"), and the inner initializers of a jagged array's initializer create
	/// their arrays ("int[][] j = {{1}, {2}}" gives "int[][] j = {new int[] {1}, new int[] {2}}").
	/// </summary>
	private static string ArrayDeclarations(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		// declarators of which some have the C-style array form are declarations of their own, each of its type
		foreach (Match m in declarationStart.Matches(text).Reverse())
		{
			int end = code[m.Index] ? StatementConverter.StatementEnd(text, code, m.Index) : -1;
			List<string> declarators = end < 0 ? new List<string>() : JavaParser.SplitTopLevel(text.Substring(m.Index + m.Length, end - m.Index - m.Length), ',');
			if (declarators.Count > 1 && declarators.Any(d => Regex.IsMatch(d, @"^\s*[A-Za-z_$][\w$]*\s*\[")))
				text = text.Substring(0, m.Index) + string.Join(" ", declarators.Select(d => m.Value + d.Trim() + ";")) + text.Substring(end + 1);
		}
		code = JavaParser.CodeMask(text);
		text = cStyleArray.Replace(text, m => code[m.Index] ? m.Groups[1].Value + Regex.Replace(m.Groups[4].Value, @"\s", "") + m.Groups[2].Value + m.Groups[3].Value : m.Value);
		// a level at a time, until the innermost
		for (string before = ""; before != text;)
		{
			before = text;
			text = JaggedInitializers(text);
		}
		return text;
	}

	private static string JaggedInitializers(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		List<Edit> edits = new();
		foreach (Match match in jaggedInitializer.Matches(text))
		{
			string dimensions = match.Groups[2].Success && match.Groups[2].Length > 0 ? match.Groups[2].Value : match.Groups[4].Value;
			if (!code[match.Index] || dimensions.Length < 4)
				continue;
			string element = (match.Groups[1].Length > 0 ? match.Groups[1].Value : match.Groups[3].Value) + dimensions.Substring(2);
			int open = match.Index + match.Length - 1;
			int close = Brackets.FindClosing(text, open, code);
			for (int i = open + 1; close > 0 && i < close; i++)
			{
				// an element of the initializer that is an initializer itself
				if (code[i] && text[i] == '{')
				{
					if (Regex.IsMatch(text.Substring(0, i), @"[{,]\s*$"))
						edits.Add(new Edit { Start = i, End = i, Text = "new " + element + " " });
					i = Brackets.FindClosing(text, i, code);
					if (i < 0)
						break;
				}
			}
		}
		return Apply(text, edits);
	}

	private static readonly Regex collectionFactory = new(@"(?<type>[\w.]+)\s*(?<arguments><(?:[^<>;=]|<(?:[^<>;=]|<[^<>;=]*>)*>)*>)\s+[\w$]+\s*=\s*(?<factory>(?:java\.util\.)?(?:List\.of|Arrays\.asList|Map\.ofEntries|Map\.of)\s*\()");

	/// <summary>
	/// The List.of, Arrays.asList, Map.of and Map.ofEntries calls that initialize a declared field
	/// or local become collection initializers of the declared type (CollectionFactories).
	/// </summary>
	private static string CollectionInitializers(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		List<Edit> edits = new();
		foreach (Match match in collectionFactory.Matches(text))
		{
			Group factory = match.Groups["factory"];
			int close = Brackets.FindClosing(text, factory.Index + factory.Length - 1, code);
			if (!code[match.Index] || close < 0)
				continue;
			string expression = text.Substring(factory.Index, close + 1 - factory.Index);
			string type = match.Groups["type"].Value, arguments = match.Groups["arguments"].Value;
			if (IsArrayOfObjects(text, factory.Index + factory.Length, close))
				continue;
			if (factory.Value.Contains("Map.") ? CollectionFactories.ConvertMapFactory(ref expression, type, arguments) : CollectionFactories.ConvertListFactory(ref expression, type, arguments))
				edits.Add(new Edit { Start = factory.Index, End = close + 1, Text = expression });
		}
		return Apply(text, edits);
	}

	/// <summary>
	/// Java's wildcards, which C# has no form for, outside parameter lists (whose notes say they are
	/// not converted, or which the variance correction made type parameters): "? extends T" and
	/// "? super T" give T, a lone "?" gives Object.
	/// </summary>
	private static string Wildcards(JavaUnit unit)
	{
		List<(int Start, int End)> parameterLists = unit.AllTypes.SelectMany(t => t.Members).Where(m => m.Kind == StatementKind.MethodHeader || m.Kind == StatementKind.AbstractMethodHeader)
			.Select(m => (unit.Text.IndexOf('(', m.TypeStart), m.HeaderEnd)).ToList();
		return Regex.Replace(unit.Text, @"(?<=[<,]\s*)\?(?:\s+(?:extends|super)\s+(?=[\w$]))?(?=[\w$.<>\[\]\s,]*>)", m =>
			!unit.Code[m.Index] || parameterLists.Any(p => p.Start <= m.Index && m.Index < p.End) ? m.Value : m.Value.Trim() == "?" ? "Object" : "");
	}

	/// <summary>
	/// Inner (non-static) classes that use the outer instance's members, or that the Java creates on
	/// an instance of their outer class, get it as C# needs: a field outerInstance set by each
	/// constructor (a constructor is added where there is none), the members reached through it,
	/// and their creations, in any file, hand it on ("new Inner()" gives "new Inner(this)",
	/// "o.new Inner()" gives "new Inner(o)", and outside the outer class "new Outer.Inner(o)").
	/// </summary>
	private static string InnerClasses(JavaUnit unit)
	{
		string text = unit.Text;
		List<Edit> edits = new();
		Dictionary<JavaType, List<Edit>> outerUses = new();
		foreach (JavaType inner in unit.AllTypes.Where(IsInnerClass))
			outerUses[inner] = OuterUses(unit, inner);
		// an inner class whose base class is an inner class that needs the outer instance hands it on
		List<JavaType> needing = outerUses.Where(u => u.Value.Count > 0 || ConversionContext.Current.CreatedOnInstances.Contains(u.Key.Name)).Select(u => u.Key).ToList();
		for (List<JavaType> more = needing; more.Count > 0; needing.AddRange(more))
			more = outerUses.Keys.Where(t => !needing.Contains(t) && t.BaseClass != null && needing.Contains(t.BaseClass) && t.BaseClass.Outer == t.Outer).ToList();
		foreach (JavaType inner in needing)
		{
			JavaType outer = inner.Outer;
			bool handsOn = needing.Contains(inner.BaseClass);
			edits.AddRange(outerUses[inner]);
			string nl = unit.NewLine;
			List<JavaMember> constructors = inner.Members.Where(m => m.IsConstructor && m.BodyEnd > m.HeaderEnd).ToList();
			edits.Add(new Edit { Start = inner.HeaderEnd + 1, End = inner.HeaderEnd + 1, Text = nl + (handsOn ? "" : "private final " + SelfType(outer) + " outerInstance;" + nl) +
				(constructors.Count == 0 ? inner.Name + "(" + SelfType(outer) + " outerInstance)" + (handsOn ? " { super(outerInstance); }" + nl : nl + "{" + nl + "this.outerInstance = outerInstance;" + nl + "}" + nl) : "") });
			foreach (JavaMember constructor in constructors)
			{
				int open = text.IndexOf('(', constructor.TypeStart);
				edits.Add(new Edit { Start = open + 1, End = open + 1, Text = SelfType(outer) + " outerInstance" + (constructor.ParameterList.Count > 0 ? ", " : "") });
				Match call = Regex.Match(text.Substring(constructor.HeaderEnd + 1, constructor.BodyEnd - constructor.HeaderEnd - 1), @"^\s*(this|super)\s*\(");
				int callEnd = !call.Success ? -1 : text.IndexOf(';', Brackets.FindClosing(text, constructor.HeaderEnd + call.Length, unit.Code));
				// this(...), and super(...) of a base that takes the outer instance too, are given it
				if (call.Success && (call.Groups[1].Value == "this" || handsOn))
					edits.Add(new Edit { Start = constructor.HeaderEnd + 1 + call.Length, End = constructor.HeaderEnd + 1 + call.Length, Text = "outerInstance" + (Regex.IsMatch(text.Substring(constructor.HeaderEnd + 1 + call.Length), @"^\s*\)") ? "" : ", ") });
				else if (handsOn)
					edits.Add(new Edit { Start = constructor.HeaderEnd + 1, End = constructor.HeaderEnd + 1, Text = nl + "super(outerInstance);" });
				else
					edits.Add(new Edit { Start = callEnd > 0 ? callEnd + 1 : constructor.HeaderEnd + 1, End = callEnd > 0 ? callEnd + 1 : constructor.HeaderEnd + 1, Text = nl + "this.outerInstance = outerInstance;" });
			}
		}
		// the creations of the inner classes that take the outer instance, this file's and the other files'
		foreach (JavaType inner in needing.Concat(ConversionContext.AllTypes.Where(t => t.File != unit.File && IsInnerClass(t) && TakesOuterInstance(t))))
			foreach (Match creation in Regex.Matches(text, @"\bnew\s+((?:[\w$]+\.)*)" + Regex.Escape(inner.Name) + @"\s*\("))
			{
				if (!unit.Code[creation.Index])
					continue;
				// the instance it is created on ("o.new Inner()"): any operand before the '.'
				Match dot = Regex.Match(text.Substring(0, creation.Index), @"\.\s*$");
				string on = dot.Success ? MemberRule.Receiver(text, dot.Index + 1) : "";
				int start = on.Length > 0 ? text.LastIndexOf(on, dot.Index, StringComparison.Ordinal) : creation.Index;
				bool own = inner.File == unit.File;
				// the outer instance named by its class ("Outer.this.new Inner()") is the inner class's own outer instance within it
				string instance = on.Length > 0 && !Regex.IsMatch(on, @"^" + Regex.Escape(inner.Outer.Name) + @"\s*\.\s*this$") ? on : own && inner.Start <= creation.Index && creation.Index <= inner.BodyEnd ? "outerInstance" : "this";
				// outside its outer class, C# names it by its outer class
				string qualifier = creation.Groups[1].Length > 0 || own && inner.Outer.Start <= creation.Index && creation.Index <= inner.Outer.BodyEnd ? creation.Groups[1].Value : inner.Outer.FullName + ".";
				bool noArguments = Regex.IsMatch(text.Substring(creation.Index + creation.Length), @"^\s*\)");
				edits.Add(new Edit { Start = start < 0 ? creation.Index : start, End = creation.Index + creation.Length, Text = "new " + qualifier + inner.Name + "(" + instance + (noArguments ? "" : ", ") });
			}
		// a class's own instance named by its class is this
		foreach (JavaType type in unit.AllTypes)
			foreach (Match named in Regex.Matches(text.Substring(0, type.BodyEnd), @"(?<![\w$.])" + Regex.Escape(type.Name) + @"\s*\.\s*this\b").Where(n => n.Index > type.HeaderEnd && unit.Code[n.Index]
				&& unit.AllTypes.LastOrDefault(t => t.Start <= n.Index && n.Index <= t.BodyEnd) == type && !edits.Any(e => e.Start == n.Index)
				// in an anonymous class's body it is the outer instance that the anonymous class step hands it
				&& !AnonymousClass.Matches(text.Substring(0, n.Index)).Any(a => unit.Code[a.Index] && Brackets.FindClosing(text, a.Index + a.Length - 1, unit.Code) > n.Index)))
				edits.Add(new Edit { Start = named.Index, End = named.Index + named.Length, Text = "this" });
		return Apply(text, edits);
	}

	private static bool IsInnerClass(JavaType type) => type.Kind == TypeDeclarationKind.ClassType && type.Outer?.Kind == TypeDeclarationKind.ClassType && !type.Has("static");

	/// <summary>The edits that reach the outer instance's members from an inner class's members through outerInstance.</summary>
	private static List<Edit> OuterUses(JavaUnit unit, JavaType inner)
	{
		string text = unit.Text;
		JavaType outer = inner.Outer;
		List<Edit> uses = new();
		foreach (JavaMember member in inner.Members.Where(m => m.Kind != StatementKind.Other))
		{
			int start = member.Kind == StatementKind.FieldDeclaration ? member.TypeStart : member.HeaderEnd;
			int end = member.Kind == StatementKind.FieldDeclaration ? member.HeaderEnd : member.BodyEnd;
			if (end <= start)
				continue;
			string part = text.Substring(start, end - start);
			string reached = OuterMembers(part, outer, inner);
			// the edits of the part, word by word
			for (int i = 0, j = 0; i < part.Length && reached != part; i++, j++)
			{
				if (string.CompareOrdinal(reached, j, "outerInstance.", 0, 14) == 0 && string.CompareOrdinal(part, i, "outerInstance.", 0, 14) != 0)
				{
					uses.Add(new Edit { Start = start + i, End = start + i, Text = "outerInstance." });
					j += 14;
				}
			}
			// the outer instance named by its class ("Outer.this")
			foreach (Match named in Regex.Matches(part, @"(?<![\w$.])" + Regex.Escape(outer.Name) + @"\s*\.\s*this\b").Where(n => unit.Code[start + n.Index]))
				uses.Add(new Edit { Start = start + named.Index, End = start + named.Index + named.Length, Text = "outerInstance" });
		}
		return uses;
	}

	/// <summary>An inner class of another file takes the outer instance: as InnerClasses decides for its own file, or as that file's build already gave it one.</summary>
	private static bool TakesOuterInstance(JavaType inner) =>
		ConversionContext.Current.CreatedOnInstances.Contains(inner.Name) || inner.Members.Any(m => m.Kind == StatementKind.FieldDeclaration && m.Name == "outerInstance")
		|| ConversionContext.UnitOf(inner.File) is JavaUnit declaring && declaring.AllTypes.Contains(inner) && OuterUses(declaring, inner).Count > 0
		|| inner.BaseClass != null && inner.BaseClass.Outer == inner.Outer && IsInnerClass(inner.BaseClass) && TakesOuterInstance(inner.BaseClass);

	/// <summary>
	/// A Deque that its scope (its method, else its type) pushes or pops is used as a stack, and is
	/// declared as one: .NET's Stack pushes, pops, peeks and enumerates at the same end as Java's Deque.
	/// </summary>
	private static string StackDeques(JavaUnit unit)
	{
		List<Edit> edits = new();
		foreach (Match declared in Regex.Matches(unit.Text, @"(?<![\w$.])(?:java\.util\.)?Deque(?=\s*<(?:[^<>;=(){}]|<[^<>;=(){}]*>)*>\s+([\w$]+)\s*[=;,):])"))
		{
			if (!unit.Code[declared.Index])
				continue;
			JavaMember method = unit.AllTypes.SelectMany(t => t.Members).Where(m => m.BodyEnd > m.HeaderEnd && m.Start <= declared.Index && declared.Index <= m.BodyEnd).OrderBy(m => m.BodyEnd - m.Start).FirstOrDefault();
			JavaType type = unit.AllTypes.Where(t => t.Start <= declared.Index && declared.Index <= t.BodyEnd).OrderBy(t => t.BodyEnd - t.Start).FirstOrDefault();
			(int start, int end) = method != null ? (method.Start, method.BodyEnd) : type != null ? (type.HeaderEnd, type.BodyEnd) : (0, unit.Text.Length);
			if (Regex.Matches(unit.Text.Substring(start, end - start), @"(?<![\w$])" + Regex.Escape(declared.Groups[1].Value) + @"\s*\.\s*(?:push|pop)\s*\(").Any(u => unit.Code[start + u.Index]))
				edits.Add(new Edit { Start = declared.Index, End = declared.Index + declared.Length, Text = "Stack" });
		}
		return Apply(unit.Text, edits);
	}

	/// <summary>
	/// A method declared to return a collection interface that returns another collection than the
	/// interface's .NET mapping (a local of a TreeMap, a new LinkedList) is declared to return that
	/// collection, as a local declared with it is, and so is a local that is given the method's value.
	/// </summary>
	private static string ReturnedCollections(JavaUnit unit)
	{
		const string interfaces = @"(?<![\w$.])(?:java\.util\.)?(Map|List|Set|Collection|Queue|Deque)\b";
		List<Edit> edits = new();
		Dictionary<string, string> returning = new();
		foreach (JavaMember method in unit.AllTypes.SelectMany(t => t.Methods).Where(m => m.BodyEnd > m.HeaderEnd && Regex.IsMatch(m.Type, "^" + interfaces + @"\s*<")))
		{
			HashSet<string> kinds = new();
			Match declared = Regex.Match(unit.Text.Substring(method.TypeStart, method.HeaderEnd - method.TypeStart), interfaces);
			// a List, Queue or Deque created as a LinkedList or ArrayDeque is created as its own mapping (CreatedCollections)
			foreach (Match value in Regex.Matches(unit.Text.Substring(method.HeaderEnd, method.BodyEnd - method.HeaderEnd), @"\breturn\s+([^;]+);").Where(r => unit.Code[method.HeaderEnd + r.Index]))
				kinds.Add(Regex.Match(value.Groups[1].Value.Trim(), @"^new\s+(?:java\.util\.)?([\w$]+)\s*<") is { Success: true } created
					? CreatedAsItsOwnMapping(declared.Groups[1].Value, created.Groups[1].Value) ? declared.Groups[1].Value : created.Groups[1].Value
					: method.Locals.TryGetValue(value.Groups[1].Value.Trim(), out string local) ? local.Split('<')[0].Trim().Split('.')[^1] : "");
			if (kinds.Count != 1 || !declared.Success || ConversionTables.GetDotNetTypeName(kinds.First()) is var net && (net.Length == 0 || net == ConversionTables.GetDotNetTypeName(declared.Groups[1].Value)))
				continue;
			returning[method.Name] = kinds.First();
			edits.Add(new Edit { Start = method.TypeStart + declared.Index, End = method.TypeStart + declared.Index + declared.Length, Text = kinds.First() });
		}
		if (returning.Count > 0)
			foreach (Match local in Regex.Matches(unit.Text, interfaces + @"(?=\s*<[^;=]*>\s+[\w$]+\s*=\s*(?:[\w$.]+\.)?([\w$]+)\s*\()"))
				if (unit.Code[local.Index] && returning.TryGetValue(local.Groups[2].Value, out string kind) && ConversionTables.GetDotNetTypeName(kind) != ConversionTables.GetDotNetTypeName(local.Groups[1].Value))
					edits.Add(new Edit { Start = local.Index, End = local.Index + local.Length, Text = kind });
		return Apply(unit.Text, edits);
	}

	private const string Wrappers = "Integer|Long|Short|Byte|Double|Float|Character|Boolean";

	/// <summary>
	/// A wrapper that holds null is nullable: a method of a wrapper type that returns null (or a conditional of it), and a
	/// local of a wrapper type declared with a call of such a method or, with the strict HashMap.get
	/// option, with a map's get, which is null for a missing key. Where Java unboxes a nullable local
	/// (an operand of arithmetic or of a comparison, an array's size or index, the value of a
	/// primitive, its intValue()), it is cast to its primitive, which fails on null as Java does.
	/// </summary>
	private static string NullableWrappers(JavaUnit unit)
	{
		string text = unit.Text;
		List<Edit> edits = new();
		ConversionContext context = ConversionContext.Current;
		HashSet<string> nullableMethods = new();
		foreach (JavaMember method in unit.AllTypes.SelectMany(t => t.Methods).Where(m => m.BodyEnd > m.HeaderEnd && Regex.IsMatch(m.Type, "^(?:java\\.lang\\.)?(?:" + Wrappers + ")$")))
			if (Regex.Matches(text.Substring(method.HeaderEnd, method.BodyEnd - method.HeaderEnd), @"\breturn\s+(?:null\s*;|[^;]*\?\s*null\s*:|[^;]*:\s*null\s*;)").Any(r => unit.Code[method.HeaderEnd + r.Index])
				&& Regex.Match(text.Substring(method.TypeStart, method.HeaderEnd - method.TypeStart), @"(?<![\w$.])(?:java\.lang\.)?(?:" + Wrappers + @")\b") is { Success: true } returned)
			{
				nullableMethods.Add(method.Name);
				edits.Add(new Edit { Start = method.TypeStart + returned.Index, End = method.TypeStart + returned.Index + returned.Length, Text = ExpressionTypes.GetTypeName(ExpressionTypes.GetBasicType(returned.Value.Split('.')[^1])) + "?" });
			}
		foreach (JavaType type in unit.AllTypes)
			foreach (JavaMember method in type.Methods.Where(m => m.BodyEnd > m.HeaderEnd))
			{
				(context.CurrentType, context.CurrentMethod) = (type, method);
				Dictionary<string, string> nullable = method.Locals.Where(l => l.Value.EndsWith('?')).ToDictionary(l => l.Key, l => l.Value.TrimEnd('?'));
				int bodyStart = method.HeaderEnd + 1;
				string body = text.Substring(bodyStart, method.BodyEnd - bodyStart);
				foreach (Match declaration in Regex.Matches(body, @"(?<![\w$.])(" + Wrappers + @")(\s+([\w$]+)\s*=\s*)([^;]+);").Where(d => unit.Code[bodyStart + d.Index]))
				{
					string initializer = declaration.Groups[4].Value.Trim();
					Match get = Regex.Match(initializer, @"^([\w$.]+)\s*\.\s*get\s*\((.*)\)$");
					bool fromMap = get.Success && Options.ConversionOptions.ConvertHashMapGetToStrictEquivalent && Regex.IsMatch(context.TypeOf(get.Groups[1].Value), @"^(?:java\.util\.)?\w*Map\b");
					if (!fromMap && !(Regex.Match(initializer, @"^(?:[\w$.]+\.)?([\w$]+)\s*\(") is { Success: true } call && nullableMethods.Contains(call.Groups[1].Value)))
						continue;
					string primitive = ExpressionTypes.GetTypeName(ExpressionTypes.GetBasicType(declaration.Groups[1].Value));
					nullable[declaration.Groups[3].Value] = primitive;
					edits.Add(new Edit { Start = bodyStart + declaration.Index, End = bodyStart + declaration.Groups[2].Index, Text = primitive + "?" });
					// a missing key is null
					if (fromMap)
						edits.Add(new Edit { Start = bodyStart + declaration.Groups[4].Index, End = bodyStart + declaration.Groups[4].Index + declaration.Groups[4].Length, Text = get.Groups[1].Value + ".containsKey(" + get.Groups[2].Value + ") ? " + initializer + " : null" });
				}
				foreach ((string name, string primitive) in nullable)
					foreach (Match use in Regex.Matches(body, @"(?<![\w$.])" + Regex.Escape(name) + @"(?![\w$])").Where(u => unit.Code[bodyStart + u.Index]))
						if (Unboxed(body, use.Index, use.Length, method) is int end && end > 0)
							edits.Add(new Edit { Start = bodyStart + use.Index, End = bodyStart + end, Text = end > use.Index + use.Length ? "((" + primitive + ")" + name + ")" : "(" + primitive + ")" + name });
			}
		return Apply(text, edits);
	}

	/// <summary>Where Java unboxes the wrapper named at the position: the end of what the cast of its primitive stands for (its intValue() call too); else -1.</summary>
	private static int Unboxed(string body, int at, int length, JavaMember method)
	{
		string before = body.Substring(0, at).TrimEnd(), after = body.Substring(at + length);
		string next = after.TrimStart();
		char previous = before.Length > 0 ? before[^1] : '\0';
		if (Regex.Match(next, @"^\.\s*(?:int|long|short|byte|double|float)Value\s*\(\s*\)") is { Success: true } value)
			return at + length + after.Length - next.Length + value.Length;
		// a declaration, an assignment or increment of it, a comparison with null, a member of it
		if (Regex.Match(body.Substring(0, at), @"(?<![\w$])([\w$]+|[>\]])\s+$") is { Success: true } declared && declared.Groups[1].Value is not ("return" or "case" or "else" or "throw" or "yield" or "assert")
			|| Regex.IsMatch(before, @"(?:\+\+|--|\.)$") || Regex.IsMatch(next, @"^(?:[-+*/%&|^]?=(?!=)|<<=|>>>?=|\+\+|--|\.|[=!]=\s*null\b)") || Regex.IsMatch(before, @"\bnull\s*[=!]=$"))
			return -1;
		// an array's size or index
		if (previous == '[' && next.StartsWith(']'))
			return at + length;
		// the value of a primitive local or of the method's primitive return
		if (Regex.IsMatch(next, @"^[;,)]") && (Regex.Match(before, @"(?:\b(int|long|short|byte|double|float|char|boolean)\s+[\w$]+|(?<![\w$.])([\w$]+))\s*=$") is { Success: true } assigned
			&& (assigned.Groups[1].Success || Keywords.IsPrimitiveType(ConversionContext.Current.TypeOf(assigned.Groups[2].Value))) || Regex.IsMatch(before, @"\breturn$") && Keywords.IsPrimitiveType(method.Type)))
			return at + length;
		// an operand of arithmetic or a comparison, not of a concatenation
		bool operand = Regex.IsMatch(before, @"(?:[-+*/%&|^~]|[^-=!<>]<|[^-=<>]>|<=|>=)$") || Regex.IsMatch(next, @"^(?:[-+*/%&|^](?![-+=>])|<(?![<=])|>(?![>=])|<=|>=)");
		if (!operand)
			return -1;
		if (previous == '+' || next.StartsWith('+'))
		{
			int start = before.Length, end = at + length;
			// the operands of the additive chain it stands in
			for (int depth = 0; start > 0 && !(depth == 0 && Regex.IsMatch(body[start - 1].ToString(), @"[=(,;{?:]")); start--)
				depth += body[start - 1] == ')' ? 1 : body[start - 1] == '(' ? -1 : 0;
			for (int depth = 0; end < body.Length && !(depth == 0 && Regex.IsMatch(body[end].ToString(), @"[;),?:]")); end++)
				depth += body[end] == '(' ? 1 : body[end] == ')' ? -1 : 0;
			if (JavaParser.SplitTopLevel(body.Substring(start, end - start), '+').Any(p => p.StartsWith('"') || ConversionContext.Current.TypeOf(p) is "String" or "java.lang.String"))
				return -1;
		}
		return at + length;
	}

	/// <summary>
	/// The methods of the interfaces that an abstract class implements that neither it nor its bases
	/// declare, which C# needs it to, are declared abstract in it, of the interface's type arguments
	/// ("abstract class B implements Repo&lt;String&gt;" gets "public abstract String find(int id);");
	/// so are Comparable's compareTo and Iterable's iterator.
	/// </summary>
	private static string AbstractInterfaceMembers(JavaUnit unit)
	{
		List<Edit> edits = new();
		foreach (JavaType type in unit.AllTypes.Where(t => t.Kind == TypeDeclarationKind.ClassType && t.Has("abstract")))
		{
			List<JavaMember> declared = new(type.Methods);
			JavaType root = type;
			for (; root.BaseClass != null; root = root.BaseClass)
				declared.AddRange(root.BaseClass.Methods);
			// a base of the Java API, whose members are not known
			if (root.Extends.Count > 0)
				continue;
			StringBuilder members = new();
			void Add(string typeParameters, string returned, string name, string parameters, int count)
			{
				if (!declared.Any(d => d.Name == name && d.ParameterList.Count == count) && !members.ToString().Contains(" " + name + "("))
					members.Append(unit.NewLine + "public abstract " + (typeParameters.Length > 0 ? typeParameters + " " : "") + returned + " " + name + "(" + parameters + ");");
			}
			foreach (string implemented in type.Implements)
			{
				string name = implemented.Split('<')[0].Trim();
				List<string> arguments = implemented.Contains('<') ? JavaParser.SplitTopLevel(implemented.Substring(implemented.IndexOf('<') + 1, implemented.LastIndexOf('>') - implemented.IndexOf('<') - 1), ',').Select(a => a.Trim()).ToList() : new List<string>();
				JavaType face = ConversionContext.FindType(name);
				if (face == null && arguments.Count == 1 && name.Split('.')[^1] is "Comparable" or "Iterable")
				{
					if (name.EndsWith("Comparable"))
						Add("", "int", "compareTo", arguments[0] + " other", 1);
					else
						Add("", "java.util.Iterator<" + arguments[0] + ">", "iterator", "", 0);
					continue;
				}
				if (face == null || face.Kind != TypeDeclarationKind.InterfaceType || face.IsDelegate)
					continue;
				// the interface's type parameters are the arguments it is implemented with
				List<string> names = face.TypeParameters.Length > 2 ? JavaParser.SplitTopLevel(face.TypeParameters.Substring(1, face.TypeParameters.Length - 2), ',').Select(p => p.Trim().Split(' ')[0]).ToList() : new List<string>();
				string Of(string text) => names.Count != arguments.Count ? text : Regex.Replace(text, @"(?<![\w$.])[A-Za-z_$][\w$]*(?![\w$])", m => names.IndexOf(m.Value) is int k && k >= 0 ? arguments[k] : m.Value);
				foreach (JavaType each in new[] { face }.Concat(PassConverter.AllInterfaces(face)))
					foreach (JavaMember method in each.Methods.Where(m => m.BodyEnd <= m.HeaderEnd && !m.Has("static") && !m.Has("default")))
						Add(method.TypeParameters, each == face ? Of(method.Type) : method.Type, method.Name, each == face ? Of(method.Parameters) : method.Parameters, method.ParameterList.Count);
			}
			if (members.Length > 0)
				edits.Add(new Edit { Start = type.BodyEnd, End = type.BodyEnd, Text = members + unit.NewLine });
		}
		return Apply(unit.Text, edits);
	}

	/// <summary>
	/// A constant integer expression of literals and the wrappers' bounds that overflows its type,
	/// which Java wraps and C# does not compile, is unchecked ("Integer.MAX_VALUE + 1" gives
	/// "unchecked(Integer.MAX_VALUE + 1)"), as is a long literal past long's greatest value, which C# reads as a ulong.
	/// </summary>
	private static string ConstantOverflows(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		List<Edit> edits = new();
		// the constants of the text, which C# reads as constants too: static finals and final locals of literals
		Dictionary<string, (Int128 Value, bool IsLong)> constants = new();
		foreach (Match constant in Regex.Matches(text, @"\bfinal\s+(int|long|short|byte)\s+([A-Za-z_$][\w$]*)\s*=\s*(?=[^;]+;)"))
			if (code[constant.Index] && new ConstantArithmetic(text, code, constant.Index + constant.Length, constants) is var initializer && initializer.Expression(out Int128 value, out bool isLong)
				&& Regex.IsMatch(text.Substring(initializer.Position), @"^\s*;"))
				constants[constant.Groups[2].Value] = (value, isLong || constant.Groups[1].Value == "long");
		for (int i = 0; i < text.Length; i++)
		{
			if (!code[i] || !(char.IsDigit(text[i]) || text[i] is '(' or '-' || char.IsLetter(text[i])) || i > 0 && (Scanner.IsNameChar(text[i - 1]) || text[i - 1] == '.'))
				continue;
			// a name: the wrappers' bounds, or a constant's
			if (char.IsLetter(text[i]) && !(Regex.Match(text.Substring(i, Math.Min(64, text.Length - i)), @"^(?:(?:Integer|Long)\.(?:MAX|MIN)_VALUE|(?:[A-Z][\w$]*\.)?([A-Za-z_$][\w$]*))") is { Success: true } name && (name.Groups[1].Length == 0 || constants.ContainsKey(name.Groups[1].Value))))
				continue;
			int before = i - 1;
			while (before >= 0 && char.IsWhiteSpace(text[before]))
				before--;
			// an operand of a larger expression that is not constant, or of a call or cast
			if (before >= 0 && (")].+-*/%".IndexOf(text[before]) >= 0 || Scanner.IsNameChar(text[before]) && !Regex.IsMatch(text.Substring(Math.Max(0, before - 6), Math.Min(7, before + 1)), @"(^|[^\w$])return$")))
				continue;
			ConstantArithmetic expression = new(text, code, i, constants);
			if (!expression.Expression(out _, out _) || !expression.Overflowed)
				continue;
			int end = expression.Position;
			while (end > i && char.IsWhiteSpace(text[end - 1]))
				end--;
			if (Regex.IsMatch(text.Substring(end), @"^\s*[*/%.\[(\w$]"))
				continue;
			edits.Add(new Edit { Start = i, End = end, Text = "unchecked(" + text.Substring(i, end - i) + ")" });
			i = end;
		}
		text = Apply(text, edits);
		code = JavaParser.CodeMask(text);
		return Regex.Replace(text, @"(?<![\w$.])0(?:[xX]([\da-fA-F_]+)|[bB]([01_]+))[lL](?![\w$.])", m =>
			code[m.Index] && (m.Groups[1].Success ? m.Groups[1].Value.Replace("_", "").TrimStart('0').Length == 16 && m.Groups[1].Value.Replace("_", "").TrimStart('0')[0] >= '8' : m.Groups[2].Value.Replace("_", "").TrimStart('0').Length == 64) ? "unchecked((long)" + m.Value + ")" : m.Value);
	}

	/// <summary>Reads and evaluates a constant integer expression as Java does: int arithmetic wraps at 32 bits, long at 64; Overflowed tells that it wrapped.</summary>
	private sealed class ConstantArithmetic
	{
		private readonly string text;
		private readonly bool[] code;
		public int Position { get; private set; }
		public bool Overflowed { get; private set; }

		private readonly Dictionary<string, (Int128 Value, bool IsLong)> constants;

		public ConstantArithmetic(string text, bool[] code, int start, Dictionary<string, (Int128, bool)> constants) => (this.text, this.code, Position, this.constants) = (text, code, start, constants);

		private char Next()
		{
			while (Position < text.Length && char.IsWhiteSpace(text[Position]))
				Position++;
			return Position < text.Length && code[Position] ? text[Position] : '\0';
		}

		private Int128 Result(Int128 exact, bool isLong)
		{
			Int128 wrapped = isLong ? (long)exact : (int)exact;
			Overflowed |= wrapped != exact;
			return wrapped;
		}

		/// <summary>Additions and subtractions of terms; false where the text is no constant expression.</summary>
		public bool Expression(out Int128 value, out bool isLong)
		{
			if (!Term(out value, out isLong))
				return false;
			for (char c = Next(); (c == '+' || c == '-') && Position + 1 < text.Length && text[Position + 1] != c && text[Position + 1] != '=' && text[Position + 1] != '>'; c = Next())
			{
				int at = Position++;
				if (!Term(out Int128 right, out bool rightLong))
				{
					Position = at;
					break;
				}
				isLong |= rightLong;
				value = Result(c == '+' ? value + right : value - right, isLong);
			}
			return true;
		}

		private bool Term(out Int128 value, out bool isLong)
		{
			if (!Factor(out value, out isLong))
				return false;
			for (char c = Next(); (c == '*' || c == '/' || c == '%') && Position + 1 < text.Length && text[Position + 1] != '='; c = Next())
			{
				int at = Position++;
				if (!Factor(out Int128 right, out bool rightLong) || c != '*' && right == 0)
				{
					Position = at;
					return true;
				}
				isLong |= rightLong;
				value = Result(c == '*' ? value * right : c == '/' ? value / right : value % right, isLong);
			}
			return true;
		}

		private bool Factor(out Int128 value, out bool isLong)
		{
			(value, isLong) = (0, false);
			char c = Next();
			if (c == '-')
			{
				Position++;
				bool literal = char.IsDigit(Next());
				if (!Factor(out value, out isLong))
					return false;
				value = literal ? -value : Result(-value, isLong);
				return true;
			}
			if (c == '(')
			{
				Position++;
				if (!Expression(out value, out isLong) || Next() != ')')
					return false;
				Position++;
				return true;
			}
			Match operand = Regex.Match(text.Substring(Position, Math.Min(24, text.Length - Position)), @"^(?:(Integer|Long)\.(MAX|MIN)_VALUE|0[xX]([\da-fA-F_]+)|0[bB]([01_]+)|(\d[\d_]*))([lL])?(?![\w$.])");
			// a constant's name, qualified by its class or not
			Match name = operand.Success ? Match.Empty : Regex.Match(text.Substring(Position, Math.Min(64, text.Length - Position)), @"^(?:[A-Z][\w$]*\.)?([A-Za-z_$][\w$]*)(?![\w$.(])");
			if (name.Success && constants.TryGetValue(name.Groups[1].Value, out (Int128 Value, bool IsLong) known))
			{
				Position += name.Length;
				(value, isLong) = known;
				return true;
			}
			if (!operand.Success)
				return false;
			Position += operand.Length;
			isLong = operand.Groups[1].Value == "Long" || operand.Groups[6].Success;
			if (operand.Groups[1].Success)
				value = isLong ? operand.Groups[2].Value == "MAX" ? long.MaxValue : long.MinValue : operand.Groups[2].Value == "MAX" ? int.MaxValue : int.MinValue;
			else
			{
				string digits = (operand.Groups[3].Value + operand.Groups[4].Value + operand.Groups[5].Value).Replace("_", "");
				int radix = operand.Groups[3].Success ? 16 : operand.Groups[4].Success ? 2 : digits.Length > 1 && digits[0] == '0' ? 8 : 10;
				UInt128 magnitude = 0;
				foreach (char d in digits)
					magnitude = magnitude * (uint)radix + (uint)Convert.ToInt32(d.ToString(), 16);
				// a hexadecimal, binary or octal literal is the bits of its type; a decimal one is its value
				value = radix == 10 ? (Int128)magnitude : isLong ? (long)(ulong)magnitude : (int)(uint)magnitude;
			}
			return true;
		}
	}

	/// <summary>
	/// Java forms that C# reads otherwise: an octal literal is written in decimal ("017" gives "15"),
	/// a wrapper type declared with null is nullable ("Integer n = null" gives "int? n = null"), and
	/// the constants that Java narrows or reads as negative ints are so unchecked ("(byte) 200",
	/// "0xFFFFFFFF" gives "unchecked((int)0xFFFFFFFF)").
	/// </summary>
	private static string JavaLiterals(string text)
	{
		text = ConstantOverflows(text);
		bool[] code = JavaParser.CodeMask(text);
		text = Regex.Replace(text, @"(?<![\w$.])(?:\(\s*(byte|short|char|int)\s*\)\s*(-?\s*(?:0[xX][\da-fA-F_]+|0[bB][01_]+|\d[\d_]*)[lL]?)|(0[xX][\da-fA-F_]+|0[bB][01_]+))(?![\w$.])", m =>
		{
			string literal = (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value).Replace("_", "").Replace(" ", "").TrimEnd('l', 'L');
			bool negative = literal.StartsWith('-');
			string digits = literal.TrimStart('-');
			ulong magnitude = digits.Length > 2 && digits[1] is 'x' or 'X' ? System.Convert.ToUInt64(digits.Substring(2), 16) : digits.Length > 2 && digits[1] is 'b' or 'B' ? System.Convert.ToUInt64(digits.Substring(2), 2) : ulong.TryParse(digits, out ulong parsed) ? parsed : 0;
			(long least, long most) = m.Groups[1].Value switch { "byte" => (sbyte.MinValue, sbyte.MaxValue), "short" => (short.MinValue, short.MaxValue), "char" => (char.MinValue, char.MaxValue), _ => (int.MinValue, int.MaxValue) };
			bool outOfRange = magnitude > long.MaxValue || (negative ? -(long)magnitude : (long)magnitude) is long value && (value < least || value > most);
			if (!code[m.Index] || !outOfRange || m.Groups[3].Success && magnitude > uint.MaxValue)
				return m.Value;
			return "unchecked((" + (m.Groups[1].Success ? m.Groups[1].Value : "int") + ")" + (m.Groups[2].Success ? m.Groups[2].Value : m.Value) + ")";
		});
		code = JavaParser.CodeMask(text);
		// a collection interface declared with another collection's creation is declared as that collection, which C# does not convert to the interface's mapping;
		// a List, Queue or Deque takes its own mapping's creation instead (CreatedCollections)
		text = Regex.Replace(text, @"(?<![\w$.])(?:java\.util\.)?(?:Map|List|Set|Collection|Queue|Deque)(\s*<(?:[^<>;=]|<(?:[^<>;=]|<[^<>;=]*>)*>)*>\s+[\w$]+\s*=\s*new\s+)((?:java\.util\.)?(TreeMap|LinkedList|TreeSet|ArrayDeque|LinkedHashMap|PriorityQueue|EnumMap))(?=\s*<)", m =>
			code[m.Index] && ConversionTables.GetDotNetTypeName(m.Groups[3].Value) != ConversionTables.GetDotNetTypeName(m.Value.Substring(0, m.Value.IndexOf('<')).Trim())
			&& !CreatedAsItsOwnMapping(m.Value.Substring(0, m.Value.IndexOf('<')).Trim().Split('.')[^1], m.Groups[3].Value) ? m.Groups[2].Value + m.Groups[1].Value + m.Groups[2].Value : m.Value);
		code = JavaParser.CodeMask(text);
		// an enum map is a sorted dictionary, which needs no class of its keys
		text = Regex.Replace(text, @"(\bnew\s+(?:java\.util\.)?EnumMap\s*<[^;()]*>\s*\()\s*[\w$.]+\.class\s*\)", m => code[m.Index] ? m.Groups[1].Value + ")" : m.Value);
		code = JavaParser.CodeMask(text);
		text = Regex.Replace(text, @"(?<![\w.$])0([0-7]+)(?![\w.])|(?<![\w.$])0([0-7]+)([lL])(?![\w.])", m =>
			!code[m.Index] ? m.Value : System.Convert.ToInt64(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value, 8) + m.Groups[3].Value);
		code = JavaParser.CodeMask(text);
		return Regex.Replace(text, @"(?<![\w.$<,])(" + Wrappers + @")(?=\s+[\w$]+\s*=\s*null\s*[;,)])", m =>
			code[m.Index] ? ExpressionTypes.GetTypeName(ExpressionTypes.GetBasicType(m.Value)) + "?" : m.Value);
	}

	/// <summary>The constants of the interfaces the type implements, which its body uses without their interface's name, qualified by it.</summary>
	private static string InterfaceConstants(string body, JavaType type, JavaMember method)
	{
		foreach (JavaType implemented in PassConverter.AllInterfaces(type).ToList())
		{
			foreach (JavaMember constant in implemented.Members.Where(m => m.Kind == StatementKind.FieldDeclaration && !method.Locals.ContainsKey(m.Name) && ConversionContext.Current.TypeOf(m.Name).Length == 0))
			{
				bool[] code = JavaParser.CodeMask(body);
				body = Regex.Replace(body, @"(?<![\w$.])" + Regex.Escape(constant.Name) + @"(?![\w$(])", m => code[m.Index] ? implemented.Name + "." + m.Value : m.Value);
			}
		}
		return body;
	}

	/// <summary>The generic Java API types that .NET writes with other type arguments (the functional interfaces as delegates), in code that is not the conversion's own types.</summary>
	private static string GenericTypes(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		StringBuilder result = new();
		int done = 0;
		foreach (Match name in Regex.Matches(text, @"(?<![\w$.])(?:java\.(?:util\.function|lang)\.)?[A-Z][\w$]*"))
		{
			if (name.Index < done || !code[name.Index] || ConversionContext.FindType(name.Value) != null)
				continue;
			int end = name.Index + name.Length;
			int open = end;
			while (open < text.Length && text[open] == ' ')
				open++;
			int close = open < text.Length && text[open] == '<' ? Brackets.FindClosingAngle(text, open) : -1;
			List<string> arguments = close > open ? JavaParser.SplitTopLevel(GenericTypes(text.Substring(open + 1, close - open - 1)), ',') : new List<string>();
			string target = ConversionTables.GetGenericTypeName(name.Value, arguments);
			if (target.Length == 0)
				continue;
			result.Append(text, done, name.Index - done).Append(target);
			done = close > open ? close + 1 : end;
		}
		return result.Append(text, done, text.Length - done).ToString();
	}

	/// <summary>The class body declares the name itself: as a field, a parameter or a local.</summary>
	private static bool Declares(string body, string name) =>
		Regex.Matches(body, @"(?<![\w$])([\w$]+|[>\]])\s+" + Regex.Escape(name) + @"\s*[=;,):]").Any(m => !Keywords.IsKeyword(m.Groups[1].Value) || Keywords.IsPrimitiveType(m.Groups[1].Value));

	/// <summary>
	/// The outer class's instance members that a nested class's body uses unqualified, reached through
	/// outerInstance: a field where the body (or the nested class and its bases) declares no field or
	/// local of its name, a method where it declares no method of its name; Java keeps the two apart.
	/// </summary>
	private static string OuterMembers(string body, JavaType outer, JavaType nested = null)
	{
		HashSet<string> fields = new(), methods = new();
		for (JavaType t = outer; t != null; t = t.BaseClass)
			foreach (JavaMember m in t.Members.Where(m => !m.Has("static") && !m.IsConstructor && m.Name.Length > 0 && m.Kind != StatementKind.Other))
				(m.Kind == StatementKind.FieldDeclaration ? fields : methods).Add(m.Name);
		for (JavaType t = nested; t != null; t = t.BaseClass)
			foreach (JavaMember m in t.Members)
				(m.Kind == StatementKind.FieldDeclaration ? fields : methods).Remove(m.Name);
		fields.RemoveWhere(m => Declares(body, m));
		methods.RemoveWhere(m => Regex.IsMatch(body, @"\b" + Regex.Escape(m) + @"\s*\([^()]*\)\s*\{"));
		bool[] code = JavaParser.CodeMask(body);
		return fields.Count + methods.Count == 0 ? body : Regex.Replace(body, @"(?<![\w$.])(" + string.Join("|", fields.Concat(methods).Distinct().Select(Regex.Escape)) + @")(?![\w$])(?=(\s*\()?)", m =>
			code[m.Index] && (m.Groups[2].Length > 0 ? methods : fields).Contains(m.Value) ? "outerInstance." + m.Value : m.Value);
	}

	/// <summary>
	/// The instance fields whose initializers use other instance members of the type, or hand on the
	/// instance itself, which a C# field initializer cannot: they are assigned in
	/// InitializeInstanceFields instead, which the constructors call.
	/// </summary>
	private static List<JavaMember> DeferredInitializers(JavaType type)
	{
		if (type.Kind != TypeDeclarationKind.ClassType)
			return new List<JavaMember>();
		HashSet<string> instanceMembers = type.Members.Where(m => !m.Has("static") && !m.IsConstructor && m.Name.Length > 0).Select(m => m.Name).ToHashSet();
		return type.Members.Where(m => m.Kind == StatementKind.FieldDeclaration && !m.Has("static") && type.FieldInitializers.TryGetValue(m.Name, out string initializer)
			&& Regex.Matches(initializer, @"(?<![\w.]|\bthis\.)(?:this\.)?([A-Za-z_$][\w$]*)").Any(w => (instanceMembers.Contains(w.Groups[1].Value) || w.Value == "this") && JavaParser.CodeMask(initializer)[w.Index])).ToList();
	}

	private static List<JavaMember> InstanceInitializerBlocks(JavaType type) =>
		type.Kind != TypeDeclarationKind.ClassType ? new List<JavaMember>() : type.Members.Where(m => m.Kind == StatementKind.Other && !m.Has("static") && m.BodyEnd > m.HeaderEnd).ToList();

	/// <summary>The Java of the type's instance initializer blocks, in their order, for a constructor body that starts with it.</summary>
	private static string InstanceInitializerCode(JavaUnit unit, JavaType type) =>
		string.Concat(InstanceInitializerBlocks(type).Select(b => "\r\n" + unit.Text.Substring(b.HeaderEnd + 1, b.BodyEnd - b.HeaderEnd - 1).Trim()));

	/// <summary>The type's instance initializer blocks converted, for a constructor the conversion writes.</summary>
	private static string InstanceInitializers(JavaUnit unit, JavaType type) =>
		string.Concat(InstanceInitializerBlocks(type).Select(b => Body(unit, type, b)));

	/// <summary>InitializeInstanceFields with the deferred assignments, the flag that it ran, and a constructor that calls it when the type has none.</summary>
	private static string InstanceFieldInitialization(JavaUnit unit, JavaType type, List<JavaMember> deferred, string nl, string instanceInitializers)
	{
		string text = nl + "private bool " + CsharpConverter.InstanceFieldsInitialized + " = false;" + nl;
		if (!type.Members.Any(m => m.IsConstructor))
			text += nl + "public " + type.Name + "()" + nl + "{" + nl + InitializeCall(nl) + instanceInitializers + "}" + nl;
		text += nl + "private void " + CodeStyle.InitializeInstanceFieldsName + "()" + nl + "{" + nl;
		foreach (JavaMember field in deferred)
			text += field.Name + " = " + FieldInitializer(unit, type, field, type.FieldInitializers[field.Name]) + ";" + nl;
		return text + "}" + nl;
	}

	private static string InitializeCall(string nl) =>
		"if (!" + CsharpConverter.InstanceFieldsInitialized + ")" + nl + "{" + nl + CodeStyle.InitializeInstanceFieldsName + "();" + nl + CsharpConverter.InstanceFieldsInitialized + " = true;" + nl + "}" + nl;

	/// <summary>The constructor call a constructor's body starts with ("this(...)" or "super(...)"), its range, and the C# initializer it becomes (": this(...)", ": base(...)").</summary>
	private static (int Start, int End, string Initializer) ConstructorCall(JavaUnit unit, JavaMember constructor)
	{
		if (!constructor.IsConstructor || constructor.BodyEnd <= constructor.HeaderEnd)
			return (-1, -1, "");
		Match call = Regex.Match(unit.Text.Substring(constructor.HeaderEnd + 1, constructor.BodyEnd - constructor.HeaderEnd - 1), @"^\s*(this|super)\s*\(");
		if (!call.Success)
			return (-1, -1, "");
		int open = constructor.HeaderEnd + call.Index + call.Length;
		int close = Brackets.FindClosing(unit.Text, open, unit.Code);
		int semicolon = close < 0 ? -1 : unit.Text.IndexOf(';', close);
		if (semicolon < 0 || semicolon > constructor.BodyEnd)
			return (-1, -1, "");
		string target = call.Groups[1].Value == "this" ? "this" : "base";
		return (constructor.HeaderEnd + 1 + call.Index, semicolon + 1, " : " + target + "(" + unit.Text.Substring(open + 1, close - open - 1) + ")");
	}

	private static readonly Regex diamond = new(@"(?<declared>[\w.]+\s*<(?<arguments>[^<>;=]*(?:<[^<>;=]*>[^<>;=]*)*)>)\s+\w+\s*=\s*new\s+[\w.]+\s*(?<diamond><>)");

	/// <summary>A diamond ("List&lt;Item&gt; items = new ArrayList&lt;&gt;()") gets the type arguments of the declaration, which C# needs written.</summary>
	private static string Diamonds(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		return diamond.Replace(text, m => code[m.Index] ? m.Value.Substring(0, m.Groups["diamond"].Index - m.Index) + "<" + m.Groups["arguments"].Value + ">" : m.Value);
	}

	/// <summary>A complex enum (constants with arguments or bodies, fields, methods) becomes a sealed class, by the option.</summary>
	/// <summary>
	/// A class that implements Java's Collection, List or Map implements the .NET interface that it
	/// maps to through its Java methods: the interface's members are written explicitly, each calling
	/// the method that does its work ("int ICollection&lt;E&gt;.Count => size();"), or throwing
	/// NotSupportedException where the class has none. The Java methods stay, for their callers.
	/// </summary>
	private static string CollectionMembers(JavaType type)
	{
		string implemented = type.Implements.FirstOrDefault(i => Regex.IsMatch(ConversionTables.GetInterfaceName(i), @"^System\.Collections\.Generic\.I(?:Collection|List|Dictionary)<"));
		if (implemented == null)
			return "";
		List<string> arguments = JavaParser.SplitTopLevel(implemented.Substring(implemented.IndexOf('<') + 1, implemented.LastIndexOf('>') - implemented.IndexOf('<') - 1), ',');
		bool Has(string name, int arity) { for (JavaType t = type; t != null; t = t.BaseClass) if (t.Methods.Any(m => m.Name == name && m.ParameterList.Count == arity)) return true; return false; }
		string Call(string call, string name, int arity) => Has(name, arity) ? call : "throw new System.NotSupportedException()";
		string generic = "System.Collections.Generic.", nl = "\n";
		StringBuilder text = new(nl);
		string element = arguments[0];
		if (arguments.Count == 2)
		{
			string key = arguments[0], value = arguments[1], map = generic + "IDictionary<" + key + ", " + value + ">";
			element = generic + "KeyValuePair<" + key + ", " + value + ">";
			text.Append(value + " " + map + ".this[" + key + " key] { get => " + Call("get(key)", "get", 1) + "; set => " + Call("put(key, value)", "put", 2) + "; }" + nl
				+ generic + "ICollection<" + key + "> " + map + ".Keys => " + Call("keySet()", "keySet", 0) + ";" + nl
				+ generic + "ICollection<" + value + "> " + map + ".Values => " + Call("values()", "values", 0) + ";" + nl
				+ "void " + map + ".Add(" + key + " key, " + value + " value) => " + Call("put(key, value)", "put", 2) + ";" + nl
				+ "bool " + map + ".ContainsKey(" + key + " key) => " + Call("containsKey(key)", "containsKey", 1) + ";" + nl
				+ "bool " + map + ".Remove(" + key + " key)" + nl + "{" + nl + "bool had = " + Call("containsKey(key)", "containsKey", 1) + ";" + nl + Call("remove(key)", "remove", 1) + ";" + nl + "return had;" + nl + "}" + nl
				+ "bool " + map + ".TryGetValue(" + key + " key, out " + value + " value)" + nl + "{" + nl + "bool had = " + Call("containsKey(key)", "containsKey", 1) + ";" + nl + "value = had ? " + Call("get(key)", "get", 1) + " : default;" + nl + "return had;" + nl + "}" + nl
				+ generic + "IEnumerator<" + element + "> " + generic + "IEnumerable<" + element + ">.GetEnumerator() => " + Call("entrySet().GetEnumerator()", "entrySet", 0) + ";" + nl
				+ "System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ((" + generic + "IEnumerable<" + element + ">)this).GetEnumerator();" + nl);
		}
		string collection = generic + "ICollection<" + element + ">";
		bool isMap = arguments.Count == 2;
		text.Append("int " + collection + ".Count => " + Call("size()", "size", 0) + ";" + nl
			+ "bool " + collection + ".IsReadOnly => false;" + nl
			+ "void " + collection + ".Add(" + element + " item) => " + (isMap ? Call("put(item.Key, item.Value)", "put", 2) : Call("add(item)", "add", 1)) + ";" + nl
			+ "void " + collection + ".Clear() => " + Call("clear()", "clear", 0) + ";" + nl
			+ "bool " + collection + ".Contains(" + element + " item) => " + (isMap ? Call("containsKey(item.Key) && Equals(get(item.Key), item.Value)", "get", 1) : Call("contains(item)", "contains", 1)) + ";" + nl
			+ "void " + collection + ".CopyTo(" + element + "[] array, int index)" + nl + "{" + nl + "foreach (" + element + " item in this)" + nl + "array[index++] = item;" + nl + "}" + nl
			+ "bool " + collection + ".Remove(" + element + " item) => " + (isMap ? "((" + collection + ")this).Contains(item) && ((" + generic + "IDictionary<" + arguments[0] + ", " + arguments[1] + ">)this).Remove(item.Key)" : Call("remove((object)item)", "remove", 1)) + ";" + nl);
		if (ConversionTables.GetInterfaceName(implemented).StartsWith(generic + "IList<", StringComparison.Ordinal))
		{
			string list = generic + "IList<" + element + ">";
			text.Append(element + " " + list + ".this[int index] { get => " + Call("get(index)", "get", 1) + "; set => " + Call("set(index, value)", "set", 2) + "; }" + nl
				+ "int " + list + ".IndexOf(" + element + " item) => " + Call("indexOf(item)", "indexOf", 1) + ";" + nl
				+ "void " + list + ".Insert(int index, " + element + " item) => " + Call("add(index, item)", "add", 2) + ";" + nl
				+ "void " + list + ".RemoveAt(int index) => " + Call("remove(index)", "remove", 1) + ";" + nl);
		}
		return text.ToString();
	}

	/// <summary>The name of the type for its static constructor and finalizer: a snippet's wrapper has none, and takes the class of its constructors, if it has one.</summary>
	private static string OwnName(JavaType type) =>
		type.Outer != null || type.Name != TypeWrapper.ClassName ? type.Name : type.Members.FirstOrDefault(m => m.IsConstructor)?.Name ?? "ClassName";

	/// <summary>The static initializer blocks of the type, in their order.</summary>
	private static List<JavaMember> StaticInitializers(JavaType type) => type.Members.Where(m => m.Kind == StatementKind.Other && m.BodyEnd > m.HeaderEnd && m.Has("static")).ToList();

	private static bool IsEnumClass(JavaType type) => type.IsComplexEnum && Options.ConversionOptions.ConvertComplexEnumsToClasses;

	/// <summary>
	/// What a complex enum's class holds in place of its constants: a static instance for each,
	/// the list of them (filled by the static constructor, which runs the static initializers after), the inner enum of their names, and the name and ordinal of an instance.
	/// </summary>
	private static string EnumClassStart(JavaUnit unit, JavaType type, string staticInitializers)
	{
		string name = type.Name, nl = unit.NewLine;
		StringBuilder text = new(nl);
		foreach (JavaEnumConstant constant in type.EnumConstants)
		{
			// the notes the first pass wrote among the constants stand before their instances
			if (constant.HasBody)
				text.Append(TargetLanguage.CommentPrefix + ConversionNotes.Messages[ConversionCommentType.EnumMemberValueSpecificClassBody].PrefixedText + nl);
			else if (constant.Arguments != null && constant.Arguments.Contains("->"))
				text.Append(TargetLanguage.CommentPrefix + ConversionNotes.Messages[ConversionCommentType.EnumMemberLambdaInConstructorCall].PrefixedText + nl);
			text.Append("public static readonly " + name + " " + constant.Name + " = new " + name + "(\"" + constant.Name + "\", InnerEnum." + constant.Name + (string.IsNullOrWhiteSpace(constant.Arguments) ? "" : ", " + constant.Arguments.Trim()) + ");" + nl);
			// a constant's class body, which is not converted, stands after it as it is
			Match after = constant.HasBody ? Regex.Match(unit.Text.Substring(TextScanner.IndexOfWord(unit.Text, constant.Name, type.HeaderEnd, true) + constant.Name.Length), @"^\s*(?:\([^;{]*?\))?\s*\{") : Match.Empty;
			int open = after.Success ? unit.Text.IndexOf('{', TextScanner.IndexOfWord(unit.Text, constant.Name, type.HeaderEnd, true) + constant.Name.Length + after.Index) : -1;
			int close = open < 0 ? -1 : Brackets.FindClosing(unit.Text, open, unit.Code);
			if (close > open)
				text.Append(unit.Text.Substring(open, close + 1 - open) + nl);
		}
		text.Append(nl + "private static readonly System.Collections.Generic.List<" + name + "> valueList = new System.Collections.Generic.List<" + name + ">();" + nl);
		text.Append(nl + "static " + name + "()" + nl + "{" + nl);
		foreach (JavaEnumConstant constant in type.EnumConstants)
			text.Append("valueList.Add(" + constant.Name + ");" + nl);
		text.Append(staticInitializers + "}" + nl + nl + "public enum InnerEnum" + nl + "{" + nl + string.Join("," + nl, type.EnumConstants.Select(c => c.Name)) + nl + "}" + nl);
		text.Append(nl + "public readonly InnerEnum innerEnumValue;" + nl + "private readonly string nameValue;" + nl + "private readonly int ordinalValue;" + nl + "private static int nextOrdinal = 0;" + nl);
		if (!type.Members.Any(m => m.IsConstructor))
			text.Append(nl + "private " + name + "(string name, InnerEnum innerEnum)" + nl + "{" + nl + EnumConstructorEnd(nl) + "}" + nl);
		return text.ToString();
	}

	private static string EnumConstructorEnd(string nl) => "nameValue = name;" + nl + "ordinalValue = nextOrdinal++;" + nl + "innerEnumValue = innerEnum;" + nl;

	/// <summary>The members a complex enum's class adds after its own: values(), ordinal(), ToString() and valueOf().</summary>
	private static string EnumClassEnd(JavaType type, string nl)
	{
		string name = type.Name;
		return nl + "public static " + name + "[] values()" + nl + "{" + nl + "return valueList.ToArray();" + nl + "}" + nl +
			nl + "public int ordinal()" + nl + "{" + nl + "return ordinalValue;" + nl + "}" + nl +
			nl + "public override string ToString()" + nl + "{" + nl + "return nameValue;" + nl + "}" + nl +
			nl + "public static " + name + " valueOf(string name)" + nl + "{" + nl + "foreach (" + name + " enumInstance in " + name + ".valueList)" + nl + "{" + nl +
			"if (enumInstance.nameValue == name)" + nl + "{" + nl + "return enumInstance;" + nl + "}" + nl + "}" + nl + "throw new System.ArgumentException(name);" + nl + "}" + nl;
	}

	/// <summary>A functional interface as the delegate of its one method: "public delegate void Action();".</summary>
	private static string Delegate(JavaType type)
	{
		JavaMember method = type.Methods.First(m => m.Kind == StatementKind.AbstractMethodHeader && !m.Has("static") && !m.Has("default"));
		(string parameters, string where) = TypeParameters(type.TypeParameters.Length > 0 ? type.TypeParameters : method.TypeParameters);
		string access = Access(type.Modifiers) ?? (Options.ConversionOptions.PromoteTypesToPublic ? "public" : "internal");
		return access + " delegate " + method.Type + " " + type.Name + parameters + "(" + Parameters(method.Parameters) + ")" + where + ";";
	}

	/// <summary>The type as its own members name it, with its type parameters ("Ring&lt;T&gt;").</summary>
	private static string SelfType(JavaType type) => type.Name + TypeParameters(type.TypeParameters).Parameters;

	/// <summary>The Java API interface is a functional one that is a delegate in .NET (Runnable, Consumer&lt;T&gt;).</summary>
	private static bool IsApiDelegate(string javaInterface) =>
		ConversionTables.GetInterfaceName(javaInterface) == javaInterface && ConversionTables.GetGenericTypeName(javaInterface.Split('<')[0].Trim(), new List<string>()).Length > 0;

	/// <summary>"&lt;T extends A &amp; B, U&gt;" gives "&lt;T, U&gt;" and " where T : A, B".</summary>
	private static (string Parameters, string Where) TypeParameters(string typeParameters)
	{
		if (typeParameters.Length < 2 || typeParameters[^1] != '>')
			return (typeParameters, "");
		List<string> names = new();
		StringBuilder where = new();
		foreach (string parameter in JavaParser.SplitTopLevel(typeParameters.Substring(1, typeParameters.Length - 2), ','))
		{
			Match bound = Regex.Match(parameter, @"^(\S+)\s+extends\s+(.+)$", RegexOptions.Singleline);
			if (!bound.Success)
			{
				names.Add(parameter);
				continue;
			}
			names.Add(bound.Groups[1].Value);
			where.Append(" where " + bound.Groups[1].Value + " : " + string.Join(", ", JavaParser.SplitTopLevel(bound.Groups[2].Value, '&')));
		}
		return ("<" + string.Join(", ", names) + ">", where.ToString());
	}

	private static string FieldModifiers(JavaMember field)
	{
		// the fields of an interface are its constants
		if (field.Owner.Kind == TypeDeclarationKind.InterfaceType)
			return IsLiteral(field.Initializer) ? "const " : "static readonly ";
		List<string> words = new() { PackageAccess(PromotedAccess(field, Access(field.Modifiers))) ?? "internal" };
		bool constant = field.Has("static") && field.Has("final") && IsLiteral(field.Initializer);
		if (constant)
			words.Add("const");
		else
		{
			if (field.Has("static"))
				words.Add("static");
			if (field.Has("final"))
				words.Add("readonly");
		}
		if (field.Has("volatile"))
			words.Add("volatile");
		return string.Join(" ", words) + " ";
	}

	private static bool IsLiteral(string value)
	{
		return Regex.IsMatch(value, @"^(-?[0-9][0-9_a-fA-FxXlLdDfF.]*|""([^""\\]|\\.)*""|'([^'\\]|\\.)+'|true|false)$");
	}

	private static string MethodHeader(JavaMember method)
	{
		JavaType owner = method.Owner;
		List<string> words = new();
		if (owner.Kind == TypeDeclarationKind.InterfaceType)
		{
			// interface members keep what C# allows of their modifiers
			words.AddRange(method.Modifiers.Where(m => m == "static" || m == "private"));
		}
		else
		{
			string access = Access(method.Modifiers);
			if (access == null)
				access = method.IsConstructor || method.Has("static") || !Options.ConversionOptions.PromoteNonPrivateInstanceMethodsToPublic ? "internal" : "public";
			else if (access == "protected" && !method.Has("static") && !method.IsConstructor && Options.ConversionOptions.PromoteNonPrivateInstanceMethodsToPublic)
				access = "public";
			// a protected member that overrides one outside the conversion keeps that one's access
			bool externalOverride = method.HasAnnotation("Override") && !PassConverter.AllInterfaces(owner).Append(owner.BaseClass).Where(t => t != null).Any(t => t.Methods.Any(m => PassConverter.SameSignature(m, method)));
			words.Add(externalOverride ? access : PackageAccess(access));
			if (method.Has("static"))
				words.Add("static");
			if (method.Has("abstract"))
				words.Add("abstract");
			// a native method is a static extern one of a library that the DllImport attribute names
			if (method.Has("native"))
				words.AddRange(method.Has("static") ? new[] { "extern" } : new[] { "static", "extern" });
			if (!method.IsConstructor && !method.Has("static") && !method.Has("native") && access != "private" && !method.Has("abstract"))
			{
				if (Overrides(method))
					words.Add(method.Has("final") ? "sealed override" : "override");
				else if (!method.Has("final") && CanBeDerived(owner))
					words.Add("virtual");
			}
		}
		(string parameters, string where) = TypeParameters(method.TypeParameters);
		string name = method.Name;
		// the methods of Java's Object and Comparable have their .NET names; Object's are overrides
		if (owner.Kind != TypeDeclarationKind.InterfaceType && ObjectMethods.TryGetValue(name + "/" + method.ParameterList.Count, out string netName))
		{
			name = netName;
			int virtualWord = words.FindIndex(w => w == "virtual" || w.EndsWith("override"));
			if (virtualWord >= 0)
				words[virtualWord] = name == "CompareTo" ? "virtual" : "override";
			if (name == "CompareTo" && virtualWord >= 0 && !CanBeDerived(owner))
				words.RemoveAt(virtualWord);
			// a class that cannot be derived from overrides them all the same
			else if (name != "CompareTo" && virtualWord < 0 && words.Count > 0 && !method.Has("static") && !method.Has("private"))
				words.Add("override");
		}
		if (words.Count > 0 && owner.Kind != TypeDeclarationKind.InterfaceType)
			words[0] = PromotedAccess(method, words[0]);
		// a synchronized method keeps its meaning
		string attributes = (method.Has("synchronized") ? "[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]\n" : "")
			+ (method.Has("native") ? "[System.Runtime.InteropServices.DllImport(\"unknown\")]\n" : "");
		// the members that implement a known Java interface take their .NET names (Compare, GetEnumerator, Dispose)
		string interfaceMember = owner.Kind == TypeDeclarationKind.ClassType ? ConversionTables.GetInterfaceMemberName(owner.Implements, name, method.ParameterList.Count) : "";
		if (interfaceMember.Length > 0)
		{
			name = interfaceMember;
			words[0] = "public";
			words.RemoveAll(w => w == "override");
			if (name == "GetEnumerator")
				attributes += "System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();\n";
		}
		// a Java iterator of the class's own is the .NET enumerator that its hasNext and next move
		if (owner.Kind == TypeDeclarationKind.ClassType && name == "next" && method.ParameterList.Count == 0 && owner.Methods.Any(m => m.Name == "hasNext" && m.ParameterList.Count == 0)
			&& owner.Implements.Any(i => ConversionTables.QualifiedJavaName(i.Split('<')[0].Trim()) == "java.util.Iterator"))
			attributes += "private " + method.Type + " enumeratorCurrent;\npublic " + method.Type + " Current => enumeratorCurrent;\nobject System.Collections.IEnumerator.Current => enumeratorCurrent;\npublic bool MoveNext()\n{\nif (!hasNext())\nreturn false;\nenumeratorCurrent = next();\nreturn true;\n}\n"
				+ "public void Reset() => throw new System.NotSupportedException();\npublic void Dispose()\n{\n}\n";
		// Java's entry point is C#'s
		if (name == "main" && method.Has("static") && method.Type == "void" && method.ParameterList.Count == 1 && method.ParameterList[0].Type == "String[]")
			name = "Main";
		string header = string.Join(" ", words.Append(method.Type).Where(w => w.Length > 0));
		string methodParameters = Parameters(method.Parameters);
		if (Regex.Matches(method.Parameters, @"@([\w.]+)").Any(a => UnmappedAnnotation(a.Groups[1].Value)))
			attributes = ConversionNotes.BuildNote(ConversionCommentType.MostJavaAnnotationsWillNotHaveDirectEquivalents) + attributes;
		if (method.IsConstructor && IsEnumClass(owner))
			methodParameters = "string name, InnerEnum innerEnum" + (methodParameters.Length > 0 ? ", " + methodParameters : "");
		return attributes + (header.Length > 0 ? header + " " : "") + name + parameters + "(" + methodParameters + ")" + where;
	}

	/// <summary>
	/// A method overrides when a base class of the conversion declares it, or when it is marked
	/// @Override, is no member of an interface that its type implements, and a base class outside
	/// the conversion may declare it (or the class is a snippet's, whose base is not known); an
	/// @Override that implements an interface's member is no override in C#.
	/// </summary>
	private static bool Overrides(JavaMember method)
	{
		JavaType last = method.Owner;
		for (JavaType b = method.Owner.BaseClass; b != null; b = b.BaseClass)
		{
			if (b.Methods.Any(m => PassConverter.SameSignature(m, method) && !m.Has("private") && !m.Has("static")))
				return true;
			last = b;
		}
		bool externalBase = last.Extends.Count > 0 || method.Owner.Outer == null && method.Owner.Name == TypeWrapper.ClassName;
		return method.HasAnnotation("Override") && externalBase && !method.Owner.ImplementedInterfaceMembers.Contains(method);
	}

	internal static readonly Dictionary<string, string> ObjectMethods = new() { ["toString/0"] = "ToString", ["equals/1"] = "Equals", ["hashCode/0"] = "GetHashCode", ["compareTo/1"] = "CompareTo" };

	private static bool CanBeDerived(JavaType type)
	{
		return type.Kind == TypeDeclarationKind.ClassType && !type.Has("final") && !type.IsAnnotationType && !ConversionContext.GeneratedClasses.Contains(type.Name);
	}

	/// <summary>The annotations of Java's own that have no .NET form on a parameter or a local, which go.</summary>
	private static readonly HashSet<string> droppedAnnotations = new() { "Override", "FunctionalInterface", "SuppressWarnings", "SafeVarargs", "Deprecated" };

	/// <summary>The annotation of a parameter or a local has no .NET form: it is neither Java's own that go, nor of the attribute table, nor the conversion's.</summary>
	private static bool UnmappedAnnotation(string name) =>
		!droppedAnnotations.Contains(name.Split('.')[^1]) && ConversionTables.GetAttributeName(name.Split('.')[^1]).Length == 0 && ConversionContext.FindType(name) is not { IsAnnotationType: true };

	/// <summary>Java parameters in C#: final ones are 'in' parameters (or plain, by the option), varargs are params arrays; their annotations are attributes before them, but Java's own that have no .NET form.</summary>
	private static string Parameters(string parameters)
	{
		List<string> result = new();
		foreach (string parameter in JavaParser.SplitTopLevel(parameters, ','))
		{
			List<string> attributes = new();
			string p = Regex.Replace(parameter, @"@([\w.]+)\s*(\([^)]*\))?\s*", m =>
			{
				string name = m.Groups[1].Value.Split('.')[^1];
				if (!droppedAnnotations.Contains(name))
					attributes.Add("[" + (ConversionTables.GetAttributeName(name) is { Length: > 0 } attribute ? attribute : m.Groups[1].Value) + m.Groups[2].Value + "] ");
				return "";
			});
			// a params array is no 'in' parameter
			if (p.StartsWith("final ", StringComparison.Ordinal))
				p = (Options.ConversionOptions.ConvertFinalParamsToCSharpInParams && !p.Contains("...") ? "in " : "") + p.Substring(6).TrimStart();
			Match varargs = Regex.Match(p, @"^(.*?)\s*\.\.\.\s*(\w+)$");
			if (varargs.Success)
				p = "params " + varargs.Groups[1].Value + "[] " + varargs.Groups[2].Value;
			result.Add(string.Concat(attributes) + p);
		}
		return string.Join(", ", result);
	}

	/// <summary>
	/// Spells the Java type names of the code (not of comments and literals) in C#: the Java API
	/// types through the mapping tables (TypeConverter), the primitive and wrapper types through the
	/// type inference's tables (ExpressionTypes). A wrapper type that is a generic type argument becomes the
	/// primitive, or its nullable form when the option to use primitives there is off. Names the
	/// conversion declares itself stay as they are.
	/// </summary>
	private static string SpellTypes(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		StringBuilder result = new();
		Stack<int> genericEnds = new();
		int i = 0;
		while (i < text.Length)
		{
			while (genericEnds.Count > 0 && i > genericEnds.Peek())
				genericEnds.Pop();
			if (code[i] && text[i] == '<' && Brackets.FindClosingAngle(text, i) is int close && close > i)
				genericEnds.Push(close);
			if (code[i] && Scanner.IsNameChar(text[i]) && !char.IsDigit(text[i]) && (i == 0 || !Scanner.IsNameChar(text[i - 1]) && text[i - 1] != '.'))
			{
				string name = Scanner.ReadFullyQualifiedIdentifier(text, i);
				if (name.Length == 0)
					name = text.Substring(i, 1);
				result.Append(SpellType(name, genericEnds.Count > 0, IsDeclaredType(text, i + name.Length)));
				i += name.Length;
				continue;
			}
			result.Append(text[i]);
			i++;
		}
		return result.ToString();
	}

	/// <summary>A name is the type of a declaration when a name follows it, after its type arguments and array brackets.</summary>
	private static bool IsDeclaredType(string text, int end)
	{
		int j = end;
		if (j < text.Length && text[j] == '<')
		{
			int close = Brackets.FindClosingAngle(text, j);
			if (close < 0)
				return false;
			j = close + 1;
		}
		while (j + 1 < text.Length && text[j] == '[' && text[j + 1] == ']')
			j += 2;
		int nameStart = j;
		while (j < text.Length && text[j] == ' ')
			j++;
		return j > nameStart && j < text.Length && Scanner.IsFirstNameChar(text[j]) && !Keywords.IsKeyword(Scanner.ReadName(text, j));
	}

	/// <summary>The .NET value types that a declaration writes nullable by their options, as EnumTypesToNullableTypes does for enums.</summary>
	private static readonly Dictionary<string, Func<bool>> nullableTypes = new()
	{
		["decimal"] = () => Options.ConversionOptions.UseNullableDecimal,
		["System.DateTime"] = () => Options.ConversionOptions.UseNullableDateTime,
		["System.Numerics.BigInteger"] = () => Options.ConversionOptions.UseNullableBigInteger,
		["System.Guid"] = () => Options.ConversionOptions.UseNullableGuid
	};

	private static string SpellType(string name, bool isTypeArgument, bool isDeclaredType)
	{
		string spelled = SpellTypeName(name, isTypeArgument, isDeclaredType);
		return isDeclaredType && nullableTypes.TryGetValue(spelled, out Func<bool> nullable) && nullable() ? spelled + "?" : spelled;
	}

	/// <summary>The name is one of a Java type that the C# is written with another name of ("Long" gives "long").</summary>
	internal static bool IsSpelledOtherwise(string name) => SpellTypeName(name, false, false) != name;

	private static string SpellTypeName(string name, bool isTypeArgument, bool isDeclaredType)
	{
		if (ConversionTables.GetConstantName(name) is { Length: > 0 } constant)
			return constant;
		// the type of a declaration is parsed as a type: a simple enum may become nullable, by the option
		if (isDeclaredType && TypeConverter.ParseTypeName(name, out _, out string parsed, out string generics, out _, out _) && parsed == "System.Nullable")
			return parsed + generics;
		if (ConversionContext.FindType(name) != null)
			return name;
		string converted = TypeConverter.ConvertAnySpecifiedSymbol(name);
		if (converted != name)
			return converted;
		BasicType kind = ExpressionTypes.GetBasicType(name);
		if (kind == BasicType.None)
			return name;
		string spelled = ExpressionTypes.GetTypeName(kind);
		bool wrapper = char.IsUpper(name[name.LastIndexOf('.') + 1]) && kind != BasicType.String && kind != BasicType.Object && kind != BasicType.Date && kind != BasicType.Decimal;
		return wrapper && isTypeArgument && !Options.ConverterOptions.Use_primitives_for_generic_type_args ? spelled + "?" : spelled;
	}
}
