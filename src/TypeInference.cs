using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A replacement: its text, and the language it is for (-1: any).</summary>
internal class ReplacementItem
{
	public int Language { get; }
	public string Replacement { get; }

	public ReplacementItem(int language, string replacement)
	{
		Language = language;
		Replacement = replacement;
	}
}

/// <summary>The replacement of a type name.</summary>
internal sealed class TypeReplacement : ReplacementItem
{
	public TypeReplacement(int language, string replacement) : base(language, replacement)
	{
	}
}

/// <summary>The user's type mappings, asked for the best match of a name.</summary>
internal sealed class NameReplacer
{
	public static NameReplacer Instance { get; } = new();

	public bool TryGetTypeReplacement(string name, int position, out TypeReplacement replacement)
	{
		string target = ExpressionTypes.GetBestMatch(name, SettingLists.CustomTypeMappings);
		replacement = string.IsNullOrEmpty(target) ? null : new TypeReplacement(-1, target);
		return replacement != null;
	}
}

/// <summary>
/// The user's conversion settings that are lists: the custom type mappings (one "source=target" a
/// line, under custom_type_mappings) and the words whose conversion is bypassed (one a line, under
/// bypass_words).
/// </summary>
internal static class SettingLists
{
	public static IReadOnlyDictionary<string, string> CustomTypeMappings
	{
		get
		{
			Dictionary<string, string> mappings = new();
			foreach (string line in Lines("custom_type_mappings"))
			{
				int equals = line.IndexOf('=');
				if (equals > 0)
					mappings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
			}
			return mappings;
		}
	}

	public static IReadOnlyList<string> BypassWords => Lines("bypass_words").ToList();

	private static IEnumerable<string> Lines(string key) =>
		Common.AppSettings.GetString(key, "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
}

/// <summary>How type and namespace names are compared: ignoring case only for a case-insensitive source.</summary>
internal sealed class ComparisonSettings
{
	public static ComparisonSettings Instance { get; } = new();

	public StringComparison NameComparison => AppCore.IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
	public StringComparison NamespaceComparison => AppCore.IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
}

/// <summary>The parts of a type name.</summary>
internal static class TypeNameHelper
{
	/// <summary>The characters that separate the names within a type name.</summary>
	public static readonly char[] TokenDelimiters = { '.', '<', '>', ',', '[', ']', '(', ')', ' ', '?', '*', '&' };

	/// <summary>Drops the decorations after a type name: nullable '?', pointer '*' and '&amp;', and, with arrays, the array brackets.</summary>
	public static void TrimTypeSuffixes(ref string typeName, bool arrays)
	{
		string trimmed = typeName.TrimEnd();
		while (trimmed.Length > 0)
		{
			if (trimmed[^1] == '?' || trimmed[^1] == '*' || trimmed[^1] == '&')
				trimmed = trimmed.Substring(0, trimmed.Length - 1).TrimEnd();
			else if (arrays && trimmed.EndsWith("[]", StringComparison.Ordinal))
				trimmed = trimmed.Substring(0, trimmed.Length - 2).TrimEnd();
			else
				break;
		}
		typeName = trimmed;
	}
}

internal static class TypeParser
{
	/// <summary>The type name without its "System." qualifiers, in its type arguments too: "System.Collections.Generic.List&lt;System.String&gt;" gives "Collections.Generic.List&lt;String&gt;".</summary>
	public static string RemoveSystemFromTypeName(string typeName) => System.Text.RegularExpressions.Regex.Replace(typeName, @"(?<![\w.])System\.", "");
}

/// <summary>The generic types of the conversion, asked for their type arguments.</summary>
internal sealed class GenericTypes
{
	public static GenericTypes ClassTypes { get; } = new();

	/// <summary>The type argument at the position of the generic type that the qualified name has: "Map&lt;String, Integer&gt;" at 1 gives "Integer"; "" when it has none there.</summary>
	public string ReplaceTypeVariable(string qualifiedName, int position)
	{
		int open = qualifiedName.IndexOf('<');
		if (open < 0)
			return "";
		string[] arguments = TextScanner.SplitTopLevel(Brackets.GetContents(qualifiedName, open), ',', false);
		return position < arguments.Length ? arguments[position].Trim() : "";
	}

	/// <summary>The same, where the type arguments were inferred: an inferred argument is written in the name as well.</summary>
	public string ReplaceTypeVariableInferred(string qualifiedName, int position) => ReplaceTypeVariable(qualifiedName, position);
}

/// <summary>Tokens with a fixed meaning to the type inference.</summary>
internal static class KnownTokens
{
	/// <summary>An operand that stands for no value.</summary>
	public static string Marker => Keywords.Null;
}

internal static class StringExpressions
{
	/// <summary>A string literal in one of its other forms: a Java text block ("""...""") or a C# verbatim string (@"...").</summary>
	public static bool IsTextBlockOrVerbatimString(string expression)
	{
		string e = expression.Trim();
		return e.Length >= 6 && e.StartsWith("\"\"\"", StringComparison.Ordinal) && e.EndsWith("\"\"\"", StringComparison.Ordinal)
			|| e.Length >= 3 && e.StartsWith("@\"", StringComparison.Ordinal) && e.EndsWith('"');
	}
}

internal static partial class ExpressionTypes
{
	/// <summary>The name ends with "." and the other name.</summary>
	private static bool EndsWithName(string name, string other, StringComparison comparison) =>
		other.Length > 0 && name.Length > other.Length && name.EndsWith("." + other, comparison);

	/// <summary>One name is the other with a namespace before it.</summary>
	private static bool ContainsNamespace(string name, string other, StringComparison comparison) =>
		EndsWithName(name, other, comparison) || EndsWithName(other, name, comparison);

	/// <summary>The other name stands in the name as a whole token between the delimiters.</summary>
	private static bool ContainsName(string name, string other, char[] delimiters) =>
		other.Length > 0 && name.Split(delimiters, StringSplitOptions.RemoveEmptyEntries).Contains(other);

	private static bool IsSignedType(BasicType type) => type is BasicType.SByte or BasicType.Short or BasicType.Int or BasicType.Long;

	private static bool IsUnsignedType(BasicType type) => type is BasicType.Byte or BasicType.UnsignedShort or BasicType.UnsignedInt or BasicType.UnsignedLong;

	/// <summary>The candidate is the type, or one of the types of the conversion that derives from it or implements it.</summary>
	private static bool Recursively_IsAssignableFrom(string typeName, string candidateName)
	{
		if (typeName == candidateName)
			return true;
		JavaType candidate = ConversionContext.FindType(candidateName);
		if (candidate == null)
			return false;
		return candidate.Extends.Concat(candidate.Implements).Any(b => Recursively_IsAssignableFrom(typeName, b.Split('<')[0].Trim()));
	}

	/// <summary>The type of an expression whose form tells it: a cast.</summary>
	private static bool TryGetCastType(string expression, out string typeName, out string typeArguments, out string arraySuffix)
	{
		typeName = typeArguments = arraySuffix = "";
		if (!TryParseCastExpression(expression, out string castType, out _, out _))
			return false;
		Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(castType, out typeName, out typeArguments, out arraySuffix);
		return typeName.Length > 0;
	}
}

/// <summary>A value's target type, which makes a literal value fit it.</summary>
internal sealed class ValueTargetType
{
	private readonly string typeName;

	public ValueTargetType(string typeName, string typeArguments, string arraySuffix)
	{
		this.typeName = arraySuffix.Length == 0 && typeArguments.Length == 0 ? typeName.Trim() : "";
	}

	/// <summary>
	/// Gives a numeric literal the suffix its type needs in C#: 1 for a long is 1L, 1.5 for a float
	/// is 1.5f, for a decimal 1.5m. With withCast, a value that is no literal is cast to the type.
	/// </summary>
	public void FitValue(ref string value, bool withCast)
	{
		string v = value.Trim();
		BasicType kind = ExpressionTypes.GetBasicType(typeName);
		if (NumericText.TryGetLiteralKind(v, out BasicType literalKind))
		{
			if (literalKind != BasicType.None)
				return;
			string suffix = kind switch
			{
				BasicType.Long => v.Contains('.') ? "" : "L",
				BasicType.Float => "f",
				BasicType.Decimal => "m",
				BasicType.Double => v.Contains('.') || v.Contains('e') || v.Contains('E') ? "" : "d",
				_ => ""
			};
			value = v + suffix;
		}
		else if (withCast && kind != BasicType.None && v.Length > 0)
			value = "(" + typeName + ")" + v;
	}
}

/// <summary>Brace initializers.</summary>
internal static class BraceInitializers
{
	/// <summary>
	/// Converts the brace initializer that starts at start in place: each element is made to fit the
	/// element type, nested braces being the rows of a higher rank. initializerEnd ends at its '}'.
	/// </summary>
	public static void ConvertInitializer(ref string initializer, string elementType, string arraySuffix, InitializerTargetType kind, int rank, int start, ref int initializerEnd)
	{
		int close = Brackets.FindClosing(initializer, start);
		if (close < 0)
			return;
		List<string> elements = new();
		foreach (string element in TextScanner.SplitTopLevel(initializer.Substring(start + 1, close - start - 1), ',', true))
		{
			string value = element.Trim();
			if (value.StartsWith('{') && rank > 1)
			{
				int nestedEnd = value.Length - 1;
				ConvertInitializer(ref value, elementType, arraySuffix, kind, rank - 1, 0, ref nestedEnd);
			}
			else if (value.Length > 0)
				new ValueTargetType(elementType, "", arraySuffix).FitValue(ref value, false);
			elements.Add(value);
		}
		string converted = "{" + string.Join(", ", elements) + "}";
		initializer = initializer.Substring(0, start) + converted + initializer.Substring(close + 1);
		initializerEnd = start + converted.Length - 1;
	}
}

namespace Options
{
	/// <summary>Options of how objects are created.</summary>
	public static class ObjectCreationOptions
	{
		private const string TargetTypedNewKey = "use_target_typed_new";

		/// <summary>When set, "new T(...)" after a declaration that names T becomes "new(...)".</summary>
		public static bool UseTargetTypedNew
		{
			get { return Common.AppSettings.GetBool(TargetTypedNewKey, false); }
			set { Common.AppSettings.SetBool(TargetTypedNewKey, value); }
		}
	}
}
