using System.Collections.Generic;
using System;

static partial class DeclarationHelper
{
    /// <summary>
    /// Returns the longest run of consecutive double quotes in text, 0 when there are none; e.g.
    /// a"""b""c gives 3.
    /// </summary>
    public static int LongestQuoteRun(string text)
    {
        int maxCount = 0;

        int pos = -1;
        while ((pos = text.IndexOf('"', pos + 1)) > -1)
        {
            int count = 1;

            for (int k = pos + 1; k < text.Length; ++k)
            {
                if (text[k] != '"')
                    break;
                // Advancing pos past the run makes the next IndexOf start after it, so one run is
                // never counted again from its middle.
                pos++;
                count++;
            }

            if (count > maxCount)
                maxCount = count;
        }
        return maxCount;

    }

    /// <summary>
    /// When the option is on, drops the type written between "new" and "(" after an '=', leaving a
    /// target-typed "new(...)".
    /// </summary>
    public static void MakeNewTargetTyped(ref string line)
    {
        if (Options.ObjectCreationOptions.UseTargetTypedNew)
        {
            int pos = TextScanner.IndexOfWord(line, "new", 0, true);
            // pos > 0 is needed so pos - 1 is a valid index; only assignments, not bare "new"
            // expressions, are rewritten.
            if (pos > 0 && TextScanner.CharBehind(line, pos - 1) == '=')
            {
                int leftParen = line.IndexOf('(', pos);
                if (leftParen > -1)
                {
                    int posStart = (pos + "new".Length);
                    string typeProx = line.Substring(posStart, leftParen - posStart).Trim();
                    // The type is removed only when the same text also appears before "new", i.e.
                    // it is already named in the declaration.
                    int typePos = TextUtil.IndexOfOrdinal(line, typeProx);
                    if (typePos > -1 && typePos < pos)
                        line = line.Remove(posStart, leftParen - posStart);
                }
            }
        }
    }

    /// <summary>
    /// True when the line, ignoring leading whitespace, starts with one of the four access keywords
    /// followed by a space.
    /// </summary>
    public static bool StartsWithAccessModifier(string line)
    {
        string trimmed = line.TrimStart();
        return TextUtil.StartsWithOrdinal(trimmed, "private ") || TextUtil.StartsWithOrdinal(trimmed, "public ") ||
            TextUtil.StartsWithOrdinal(trimmed, "protected ") || TextUtil.StartsWithOrdinal(trimmed, "internal ");
    }

    /// <summary>
    /// "private protected" is accepted only in the mode gated by AppCore.VBToCSharp; the other combined
    /// forms are always accepted.
    /// </summary>
    public static bool IsAccessModifier(string modifier)
    {
        return modifier == "public" || modifier == "private" || modifier == "internal" || modifier == "protected" || (AppCore.VBToCSharp && modifier == "private protected") || modifier == "protected internal" || modifier == "internal protected";
    }

    /// <summary>
    /// Default-value literal for a built-in type; types matched by IsIntegralType all get "0" before the
    /// switch is reached.
    /// </summary>
    public static string GetDefaultValue(BasicType type)
    {
        if (ExpressionTypes.IsIntegralType(type))
            return "0";

        switch (type)
        {
            case BasicType.String:
                return "null";
            case BasicType.Double:
                // The Double suffix depends on the target mode: "0R" under AppCore.VBToCSharp, "0D"
                // otherwise.
                if (AppCore.VBToCSharp)
                    return "0R";
                return "0D";
            case BasicType.Float:
                return "0F";
            case BasicType.Boolean:
                return "false";
            case BasicType.Object:
                return "null";
            case BasicType.Char:
                if (AppCore.SourceIsVB)
                    return "Microsoft.VisualBasic.ControlChars.NullChar";
                return @"'\0'";
            case BasicType.Decimal:
                return "0";
            case BasicType.Date:
                if (AppCore.VBToCSharp)
                    return "default(System.DateTime)";
                return "default(DateTime)";
            case BasicType.IntPtr:
                return "System.IntPtr.Zero";
            case BasicType.UIntPtr:
                return "System.UIntPtr.Zero";
            // Any type not listed defaults to "null".
            default:
                return "null";
        }
    }
    /// <summary>
    /// Default value for a type name: built-in types first (unless skipped), then "0" for names
    /// IsKnownEnum matches, then "default(T)" or "null" depending on the TypeParameterPositions lookup.
    /// </summary>
    public static string GetDefaultValue(string typeName, string scope, bool skipBuiltInTypes)
    {
        if (!skipBuiltInTypes)
        {
            BasicType csharpType = ExpressionTypes.GetBasicType(typeName);
            // None from GetBasicType means the name is not a built-in type.
            if (csharpType != BasicType.None)
                return GetDefaultValue(csharpType);
        }

        if (SymbolTable.Current.IsKnownEnum(typeName))
            return "0";

        TypeParameterPositions tp = new TypeParameterPositions(typeName, scope);

        // A non-negative index in either field of the lookup selects "default(T)"; otherwise the
        // default is "null".
        if (tp.MethodPosition > -1 || tp.TypePosition > -1)
            return "default(" + typeName + ")";
        return "null";
    }
}
