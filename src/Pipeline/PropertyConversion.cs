using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Java's accessor methods as C# properties, by the options ConvertMethodsToProperties,
/// ConvertMethodsToPropertiesIncludeIsPrefixMethods and ConvertToAutoPropertiesIfPossible: a
/// getX() (or isX() of a boolean) becomes the property X, which its setX(v) joins as the set
/// accessor; calls o.getX() become o.X and o.setX(v) become o.X = v, in every file converted
/// together. With the third option a property whose accessors only read and write a private field
/// of its type becomes an auto-property, and the field goes.
/// </summary>
internal static class PropertyConversion
{
	internal sealed class Property
	{
		public string Owner;
		public string Name;
		public string Type;
		public string Getter;
		public string Setter;
		public string SetterParameter;
		public string Field;
	}

	/// <summary>The properties of the conversion, found once, before any file is rewritten.</summary>
	private static List<Property> properties;

	public static void Reset() => properties = null;

	private static List<Property> Properties => properties ??= ConversionContext.AllTypes.SelectMany(Find).ToList();

	private static IEnumerable<Property> Find(JavaType type)
	{
		if (!Options.ConversionOptions.ConvertMethodsToProperties || type.IsAnnotationType || type.IsDelegate || type.Kind != TypeDeclarationKind.ClassType && type.Kind != TypeDeclarationKind.InterfaceType)
			yield break;
		HashSet<string> names = new();
		foreach (JavaMember getter in type.Methods.Where(m => !m.IsConstructor && m.ParameterList.Count == 0 && m.TypeParameters.Length == 0 && m.Type != "void"))
		{
			Match accessor = Regex.Match(getter.Name, Options.ConversionOptions.ConvertMethodsToPropertiesIncludeIsPrefixMethods && (getter.Type == "boolean" || getter.Type == "Boolean") ? "^(?:get|is)([A-Z][\\w$]*)$" : "^get([A-Z][\\w$]*)$");
			string name = accessor.Groups[1].Value;
			// a name the type already has, one of a Java type that C# spells otherwise ("Long"), or an override of a method that the conversion does not declare, stays a method
			if (!accessor.Success || name == type.Name || CSharpBuilder.IsSpelledOtherwise(name) || type.Members.Any(m => m.Name == name) || type.NestedTypes.Any(t => t.Name == name) || !names.Add(name)
				|| getter.HasAnnotation("Override") && !Supertypes(type).Any(s => s.Methods.Any(m => m.Name == getter.Name && m.ParameterList.Count == 0)))
				continue;
			Property property = new() { Owner = type.FullName, Name = name, Type = getter.Type, Getter = getter.Name };
			JavaMember setter = type.Methods.FirstOrDefault(m => m.Name == "set" + name && m.Type == "void" && m.ParameterList.Count == 1 && m.ParameterList[0].Type == getter.Type && m.Has("static") == getter.Has("static"));
			// an override of an inherited getter cannot add the set accessor that the base property lacks: that setter stays a method
			List<JavaType> bases = new();
			for (JavaType b = type.BaseClass; b != null; b = b.BaseClass)
				bases.Add(b);
			if (setter != null && bases.Any(t => t.Methods.Any(m => m.Name == getter.Name && m.ParameterList.Count == 0)) && !bases.Any(t => t.Methods.Any(m => m.Name == setter.Name && m.ParameterList.Count == 1)))
				setter = null;
			string setterBody = setter == null || setter.BodyEnd <= setter.HeaderEnd ? "" : Body(setter);
			if (setter != null && (setter.ParameterList[0].Name == "value" || !Regex.IsMatch(setterBody, @"(?<![\w$.])value(?![\w$])")))
			{
				property.Setter = setter.Name;
				property.SetterParameter = setter.ParameterList[0].Name;
			}
			if (Options.ConversionOptions.ConvertToAutoPropertiesIfPossible && getter.BodyEnd > getter.HeaderEnd)
			{
				Match read = Regex.Match(Body(getter), @"^return\s+(?:this\.)?([\w$]+)\s*;$");
				JavaMember field = type.Members.FirstOrDefault(m => m.Kind == StatementKind.FieldDeclaration && m.Name == read.Groups[1].Value && m.Has("private") && m.Type == getter.Type && m.Has("static") == getter.Has("static"));
				if (read.Success && field != null && (property.Setter == null ? !Regex.IsMatch(setterBody, @"\b" + field.Name + @"\b") :
					Regex.IsMatch(setterBody, @"^(?:this\.)?" + Regex.Escape(field.Name) + @"\s*=\s*" + Regex.Escape(property.SetterParameter) + @"\s*;$")))
					property.Field = field.Name;
			}
			yield return property;
		}
	}

	private static string Body(JavaMember method) => ConversionContext.UnitOf(method.Owner.File) is JavaUnit unit ?
		unit.Text.Substring(method.HeaderEnd + 1, method.BodyEnd - method.HeaderEnd - 1).Trim() : "";

	/// <summary>The base classes and interfaces of the type within the conversion.</summary>
	private static IEnumerable<JavaType> Supertypes(JavaType type)
	{
		for (JavaType b = type.BaseClass; b != null; b = b.BaseClass)
			yield return b;
		foreach (JavaType i in PassConverter.AllInterfaces(type))
			yield return i;
	}

	/// <summary>The properties the type declares, for the recording phase that types the members.</summary>
	public static IEnumerable<Property> Of(JavaType type) => Properties.Where(p => p.Owner == type.FullName);

	/// <summary>The property the member is the getter, setter or field of, with that role ("get", "set", "field"), or null.</summary>
	public static (Property Property, string Role) RoleOf(JavaMember member)
	{
		foreach (Property property in Of(member.Owner))
		{
			if (member.Kind != StatementKind.FieldDeclaration && member.Name == property.Getter && member.ParameterList.Count == 0)
				return (property, "get");
			if (member.Kind != StatementKind.FieldDeclaration && member.Name == property.Setter && member.ParameterList.Count == 1)
				return (property, "set");
			if (member.Kind == StatementKind.FieldDeclaration && member.Name == property.Field)
				return (property, "field");
		}
		return (null, "");
	}

	/// <summary>The Java text with the calls of the accessors, the uses of an auto-property's field and a setter's parameter written for the properties.</summary>
	public static string Rewrite(JavaUnit unit)
	{
		if (Properties.Count == 0)
			return unit.Text;
		string text = unit.Text;
		SortedDictionary<int, (int End, string Text)> edits = new();
		ILookup<string, (int Start, int End)> headers = unit.AllTypes.SelectMany(t => t.Members).ToLookup(m => m.Name, m => (m.TypeStart, m.HeaderEnd));
		// the properties by the names of their accessors and fields, each use read once
		Dictionary<string, List<Property>> byName = new();
		foreach (Property property in Properties)
			foreach (string accessor in new[] { property.Getter, property.Setter, property.Field }.Where(n => n != null).Distinct())
			{
				if (!byName.TryGetValue(accessor, out List<Property> list))
					byName[accessor] = list = new List<Property>();
				list.Add(property);
			}
		foreach (Match use in Regex.Matches(text, @"(?<![\w$])(" + string.Join("|", byName.Keys.Select(Regex.Escape)) + @")(?![\w$])"))
		{
			string name = use.Value;
			if (!unit.Code[use.Index] || headers[name].Any(h => h.Start <= use.Index && use.Index < h.End))
				continue;
			foreach (bool isField in byName[name].Select(p => name == p.Field).Distinct())
			{
				List<string> owners = NameConflicts.Owners(unit, use.Index, name, isField);
				Property property = owners?.Select(o => byName[name].FirstOrDefault(p => p.Owner == o && (name == p.Field) == isField)).FirstOrDefault(p => p != null);
				if (property == null)
					continue;
				if (isField)
				{
					edits[use.Index] = (use.Index + name.Length, property.Name);
					break;
				}
				int open = text.IndexOf('(', use.Index);
				int close = Brackets.FindClosing(text, open, unit.Code);
				if (close < 0)
					break;
				string arguments = text.Substring(open + 1, close - open - 1).Trim();
				if (name == property.Getter && arguments.Length == 0)
					edits[use.Index] = (close + 1, property.Name);
				else if (name == property.Setter && Regex.IsMatch(text.Substring(close + 1, System.Math.Min(40, text.Length - close - 1)), @"^\s*;"))
				{
					// the call's name and parentheses, apart, so that the calls in its argument are rewritten too
					edits[use.Index] = (open + 1, property.Name + " = ");
					edits[close] = (close + 1, "");
				}
				break;
			}
		}
		foreach (Property property in Properties.Where(p => p.Setter != null && p.SetterParameter != "value"))
		{
			foreach (JavaMember setter in unit.AllTypes.Where(t => t.FullName == property.Owner).SelectMany(t => t.Methods).Where(m => m.Name == property.Setter && m.ParameterList.Count == 1 && m.BodyEnd > m.HeaderEnd))
				foreach (Match use in Regex.Matches(text.Substring(0, setter.BodyEnd), @"(?<![\w$.])" + Regex.Escape(property.SetterParameter) + @"(?![\w$])").Where(m => m.Index > setter.TypeStart && unit.Code[m.Index]))
					edits[use.Index] = (use.Index + use.Length, "value");
		}
		foreach (KeyValuePair<int, (int End, string Text)> edit in edits.Reverse())
			text = text.Remove(edit.Key, edit.Value.End - edit.Key).Insert(edit.Key, edit.Value.Text);
		return text;
	}
}
