/*
 * Maps Java type names to C# names in four ways. It rewrites text with a small table, parses one
 * type name with its generics and array brackets, maps single identifiers, and turns annotation
 * element types into attribute targets. ParseTypeName hands its identifier to
 * ConvertAnySpecifiedSymbol, which checks the same table first.
 */
using System.Collections.Generic;

internal static class TypeConverter
{
	/// <summary>
	/// Applies each table entry in turn over the whole text and returns the rewritten string.
	/// </summary>
	public static string ReplaceJavaPrimitiveTypes(string input)
	{
		foreach (KeyValuePair<string, string> kvp in JavaClassToCSharpClassDictionary)
		{
			input = TextScanner.ReplaceWord(input, kvp.Key, kvp.Value, true, true);
		}

		return input;
	}

	/// <summary>
	/// Returns false when no identifier starts the input, or when a type without array brackets is
	/// followed by anything other than spaces. For example, "List&lt;String&gt;[] x" gives
	/// identifier List, generics &lt;String&gt;, arrayBrackets [] and remainder " x".
	/// </summary>
	public static bool ParseTypeName(string input, out string identifier, out string convertedIdentifier, out string generics, out string arrayBrackets, out string remainder)
	{
		convertedIdentifier = "";
		generics = "";
		arrayBrackets = "";
		remainder = "";

		identifier = Scanner.ReadFullyQualifiedIdentifier(input, 0);
		if (identifier.Length == 0)
			return false;

		remainder = input.Substring(identifier.Length);

		bool hasGenerics = false;
		if (TextScanner.StartsWithTokenAt(remainder, 0, '<', true))
		{
			int openIndex = TextScanner.IndexOfCode(remainder, '<', 0);
			if (openIndex > -1)
			{
				int closeIndex = Brackets.FindClosing(remainder, openIndex);
				generics = "<" + Brackets.GetContents(remainder, openIndex) + ">";
				hasGenerics = true;

				// A nested name after the closing bracket, as in Outer<T>.Inner, is moved into
				// generics. It is cut out before the generic brackets are removed, so that
				// closeIndex still points into the unshortened remainder.
				if (remainder.Length > closeIndex + 1 && remainder[closeIndex + 1] == '.')
				{
					string nestedName = Code_Conversion_Core.ExpressionScanner.GetRightOperand(remainder, closeIndex + 1, OperatorPrecedence.UnaryOps).Trim();
					generics = generics + "." + nestedName;
					remainder = remainder.Remove(closeIndex + 1, nestedName.Length + 1);
				}

				remainder = remainder.Remove(openIndex, 1 + closeIndex - openIndex);
			}
		}

		if (TextScanner.StartsWithTokenAt(remainder, 0, '[', true))
		{
			int openBracketIndex = remainder.IndexOf('[');
			int closeBracketIndex = Brackets.FindAdjacentGroupsEnd(remainder, openBracketIndex);
			if (closeBracketIndex > -1)
			{
				arrayBrackets = remainder.Substring(openBracketIndex, 1 + closeBracketIndex - openBracketIndex);
				remainder = remainder.Substring(closeBracketIndex + 1);
			}
		}
		else if (TextScanner.ContainsCharsOtherThan(remainder, " "))
		{
			// Without array brackets, any text other than spaces left over means the input is not
			// a lone type name.
			return false;
		}

		convertedIdentifier = ConvertAnySpecifiedSymbol(identifier);

		// With the nullable option on, a simple enum, or a complex enum kept as an enum, becomes
		// System.Nullable with the original name as its type argument. Types that already had
		// generics are left unchanged.
		if (Options.ConversionOptions.EnumTypesToNullableTypes && !hasGenerics)
		{
			if (TypeRegistry.Enums.IsSimpleEnum(identifier) || !Options.ConversionOptions.ConvertComplexEnumsToClasses && TypeRegistry.Enums.IsComplexEnum(identifier))
			{
				generics = "<" + identifier + ">";
				identifier = "System.Nullable";
				convertedIdentifier = "System.Nullable";
			}
		}

		return true;
	}

	public static string ConvertAnySpecifiedSymbol(string identifier)
	{
		string result;
		// The table is checked first, then the Java primitives that keep their C# spelling, then
		// the lookup table. Only names reaching that last branch are recorded in UsedTypes, and
		// only while tracking is on.
		if (JavaClassToCSharpClassDictionary.TryGetValue(identifier, out string returnValue))
		{
			result = returnValue;
		}
		else if (identifier == "int" || identifier == "long" || identifier == "short" || identifier == "double" || identifier == "float" || identifier == "char")
		{
			result = identifier;
		}
		else
		{
			string mappedName = ConversionTables.GetDotNetTypeName(identifier);
			if (mappedName.Length > 0)
				result = mappedName;
			else
				result = identifier;

			if (ConversionProgress_BackgroundWorker.TrackUsedTypes)
				UsedTypes.Add(result);
		}

		return result;
	}

	/// <summary>
	/// Checks in a fixed order and returns the first match, so input naming both METHOD and FIELD
	/// gives AttributeTargets.Method. With no match it adds a Task note and returns the placeholder
	/// "&lt;missing&gt;".
	/// </summary>
	public static string ConvertElementTypeToAttributeTarget(string elementType)
	{
		if (TextScanner.IndexOfWord(elementType, "ElementType.ANNOTATION_TYPE", 0, true) > -1 || TextScanner.IndexOfWord(elementType, "ElementType.TYPE", 0, true) > -1)
			return "AttributeTargets.Class";

		if (TextScanner.IndexOfWord(elementType, "ElementType.PACKAGE", 0, true) > -1)
			return "AttributeTargets.Assembly";

		if (TextScanner.IndexOfWord(elementType, "ElementType.METHOD", 0, true) > -1)
			return "AttributeTargets.Method";

		if (TextScanner.IndexOfWord(elementType, "ElementType.CONSTRUCTOR", 0, true) > -1)
			return "AttributeTargets.Constructor";

		if (TextScanner.IndexOfWord(elementType, "ElementType.FIELD", 0, true) > -1)
			return "AttributeTargets.Field";

		if (TextScanner.IndexOfWord(elementType, "ElementType.PARAMETER", 0, true) > -1)
			return "AttributeTargets.Parameter";

		ConversionNotes.AddNote(CodeDiagnostic.Task, "There is no attribute target in .NET corresponding to " + elementType + ":");
		ConversionNotes.FinishNote();
		return "<missing>";
	}

	/// <summary>
	/// Java byte is signed, so it maps to sbyte rather than byte.
	/// </summary>
	private static readonly IReadOnlyDictionary<string, string> JavaClassToCSharpClassDictionary = new Dictionary<string, string>
	{
		{ "boolean", "bool" },
		{ "byte", "sbyte" }
	};
}
