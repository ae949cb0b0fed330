using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// The names that C# forbids where Java allows them: a member named like its class, a field named
/// like a method of its class, and a method named like the .NET name that another method of its
/// class takes. The first pass writes their notes; the build step renames the declaration and its
/// uses, in every file of the conversion, by the renaming options (RenamingToken, UseRenamingSuffix).
/// </summary>
internal static class NameConflicts
{
	/// <summary>The conflicting members of the type, with the note of each.</summary>
	public static IEnumerable<(JavaMember Member, ConversionCommentType Kind)> Find(JavaType type)
	{
		if (type.IsAnnotationType || type.IsDelegate)
			yield break;
		List<JavaMember> methods = type.Methods.Where(m => !m.IsConstructor).ToList();
		foreach (JavaMember member in type.Members.Where(m => m.Name.Length > 0 && !m.IsConstructor && m.Kind != StatementKind.Other))
		{
			// Java's entry point is C#'s Main, which a class named Main cannot hold: the class is renamed
			if (member.Name == type.Name || IsEntryPoint(member) && type.Name == "Main")
				yield return (member, ConversionCommentType.MembersCannotBeNamedSameAsEnclosingType);
			else if (member.Kind == StatementKind.FieldDeclaration && methods.Any(m => m.Name == member.Name))
				yield return (member, ConversionCommentType.FieldNameConflictsWithMethodName);
			else if (member.Kind != StatementKind.FieldDeclaration && type.Kind != TypeDeclarationKind.InterfaceType
				&& methods.Any(m => m != member && m.ParameterList.Count == member.ParameterList.Count && CSharpBuilder.ObjectMethods.TryGetValue(m.Name + "/" + m.ParameterList.Count, out string netName) && netName == member.Name))
				yield return (member, ConversionCommentType.MethodNameConflictsWithOtherMethodName);
		}
	}

	public static bool IsEntryPoint(JavaMember method) =>
		method.Name == "main" && method.Has("static") && method.Type == "void" && method.ParameterList.Count == 1 && method.ParameterList[0].Type == "String[]";

	/// <summary>The renames of the conversion (the type's full name, the name, whether it is a field, the new name), found once, before any file is rewritten.</summary>
	private static List<(string Type, string Name, bool IsField, string NewName)> renames;

	public static void Reset() => renames = null;

	/// <summary>The Java text with the conflicting declarations of the conversion and their uses renamed.</summary>
	public static string Rename(JavaUnit unit)
	{
		renames ??= ConversionContext.AllTypes.SelectMany(t => Find(t).Where(c => !IsEntryPoint(c.Member)).Select(c => (t.FullName, c.Member.Name, c.Member.Kind == StatementKind.FieldDeclaration,
			c.Member.Kind == StatementKind.FieldDeclaration ? Options.ConverterOptions.GetFieldName(c.Member.Name, "", true, true) : Options.ConverterOptions.GetMethodName(c.Member.Name, "", true, true)))).Distinct().ToList();
		// a field that would take the new name of a method of its type (both named like the type) is renamed once more
		for (int i = 0; i < renames.Count; i++)
			if (renames[i].IsField && renames.Any(r => !r.IsField && r.Type == renames[i].Type && r.NewName == renames[i].NewName))
				renames[i] = (renames[i].Type, renames[i].Name, true, Options.ConverterOptions.GetFieldName(renames[i].NewName, "", true, true));
		string text = unit.Text;
		SortedDictionary<int, (int Length, string Name)> edits = new();
		// a class named like the entry point it holds, and the uses of its name that are no member's
		foreach (JavaType main in ConversionContext.AllTypes.Where(t => t.Name == "Main" && t.Methods.Any(IsEntryPoint)).Take(1))
			foreach (Match use in Regex.Matches(text, @"(?<![\w$]|(?<![\w$.]\s*[a-z][\w$]*)\.)Main(?![\w$])"))
				if (unit.Code[use.Index])
					edits[use.Index] = (4, Options.ConverterOptions.GetRenamedIdentifier("Main", false, IdentifierKind.Type));
		foreach ((string typeName, string name, bool isField, string newName) in renames)
		{
			foreach (Match use in Regex.Matches(text, @"(?<![\w$])" + Regex.Escape(name) + @"(?![\w$])"))
			{
				if (unit.Code[use.Index] && RefersTo(unit, use.Index, name, typeName, isField))
					edits[use.Index] = (name.Length, newName);
			}
		}
		foreach (KeyValuePair<int, (int Length, string Name)> edit in edits.Reverse())
			text = text.Remove(edit.Key, edit.Value.Length).Insert(edit.Key, edit.Value.Name);
		return text;
	}

	/// <summary>
	/// The name at the position is the member of the type: a call for a method, not for a field;
	/// unqualified (or on this) in the type, a type nested in it or one derived from it; qualified by
	/// the type's name or by an expression of its type. A constructor, a creation and a local of the same name are not.
	/// </summary>
	internal static bool RefersTo(JavaUnit unit, int position, string name, string typeName, bool isField) =>
		Owners(unit, position, name, isField)?.Contains(typeName) == true;

	/// <summary>The full names of the types whose member the name at the position may be, nearest first, null where it is no member's.</summary>
	internal static List<string> Owners(JavaUnit unit, int position, string name, bool isField)
	{
		string text = unit.Text;
		int after = position + name.Length;
		while (after < text.Length && char.IsWhiteSpace(text[after]))
			after++;
		bool call = after < text.Length && text[after] == '(';
		int before = position;
		while (before > 0 && char.IsWhiteSpace(text[before - 1]))
			before--;
		if (call == isField || before >= 3 && string.CompareOrdinal(text, before - 3, "new", 0, 3) == 0 && (before == 3 || !Scanner.IsNameChar(text[before - 4])))
			return null;
		JavaType enclosing = unit.AllTypes.Where(t => t.Start <= position && position <= t.BodyEnd).LastOrDefault();
		JavaMember member = enclosing?.Members.FirstOrDefault(m => m.Start <= position && position <= Math.Max(m.HeaderEnd, m.BodyEnd));
		if (enclosing == null || unit.AllTypes.Any(t => t.Start <= position && position < t.HeaderEnd) || member != null && member.IsConstructor && position < member.HeaderEnd && text.IndexOf('(', member.TypeStart) > position)
			return null;
		int lineStart = text.LastIndexOf('\n', Math.Max(0, position - 1)) + 1;
		ReferenceAnalyzer.GetReferenceBounds(text.Substring(lineStart, after - lineStart), name, position - lineStart, out string qualifier, out _, out _);
		// an operand before the qualifier that it reads too ("(T x : xs) t += x" for "x") leaves the receiver alone
		if (!Regex.IsMatch(qualifier, @"^[\w$.]+$") && position > 0 && text[position - 1] == '.')
			qualifier = MemberRule.Receiver(text.Substring(lineStart, after - lineStart), position - lineStart);
		List<string> owners = new();
		if (qualifier.Length == 0 || qualifier == "this")
		{
			if (isField && qualifier.Length == 0 && member != null && member.Locals.ContainsKey(name))
				return null;
			// a field named like its class is not the class where a name or a member access follows
			bool typeUse = isField && qualifier.Length == 0 && after < text.Length && (Scanner.IsFirstNameChar(text[after]) || text[after] == '.');
			for (JavaType t = enclosing; t != null; t = t.Outer)
				for (JavaType b = t; b != null; b = b.BaseClass)
					if (!(typeUse && b.Name == name))
						owners.Add(b.FullName);
			return owners;
		}
		if (ConversionContext.FindType(qualifier) is JavaType named && (named.FullName == qualifier || qualifier.EndsWith(named.Name, StringComparison.Ordinal)))
			owners.Add(named.FullName);
		ConversionContext context = ConversionContext.Current;
		(JavaType type, JavaMember method) = (context.CurrentType, context.CurrentMethod);
		(context.CurrentType, context.CurrentMethod) = (enclosing, member);
		// the qualifier's names are of their nearest declarations in the member
		int scopeStart = member?.Start ?? enclosing.Start;
		int qualifierAt = Math.Max(scopeStart, text.LastIndexOf(qualifier, position, StringComparison.Ordinal));
		(context.ScopeText, context.ScopePosition) = (text.Substring(scopeStart, qualifierAt - scopeStart), qualifierAt - scopeStart);
		JavaType owner = ConversionContext.FindType(context.TypeOf(qualifier));
		(context.CurrentType, context.CurrentMethod) = (type, method);
		context.ScopeText = null;
		for (JavaType b = owner; b != null; b = b.BaseClass)
			owners.Add(b.FullName);
		return owners;
	}
}
