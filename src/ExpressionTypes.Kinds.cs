/*
 * Classifies expression text and type names into BasicType kinds for code conversion, following
 * the source and target language flags on AppCore. Expressions are judged by their trailing member
 * name or call: they are matched against the StringMethods, StringFunctions, StringProperties,
 * MappedMembers and IntMembers lists, or scanned for top-level shift operators before NumericText
 * is consulted. Type names go to BasicType through per-language maps and from there to System.*
 * names, with predicates grouping the kinds into integral, narrow and primitive sets.
 * SymbolTable.Current is read to reject members whose owner is a known enum. C++ "->" and "::" are
 * rewritten to "." first, so one set of dotted suffix tests serves every language.
 */
using System;

static partial class ExpressionTypes
{
    /// <summary>
    /// Decides whether an expression yields a string through member access. Empty or dotless text
    /// is rejected. Text ending in ')' is tested as a call: first a parameterless string method,
    /// then a formatting call with non-empty arguments. Any other text is tested against string
    /// properties and Environment.NewLine. For example, "name.Trim()" is accepted when "Trim" is in
    /// StringMethods.
    /// </summary>
    public static bool IsStringMemberExpression(string expression)
    {
        int openParenIndex;
        if (expression.Length == 0)
            return false;
        // The rewrite lets "s->length()" go through the same ".Name()" suffix tests as
        // "s.length()"; it changes only the local copy.
        if (AppCore.TargetIsCpp)
            expression = expression.Replace("->", ".");
        // Without a dot there is no member access, so plain identifiers like "x" end here as
        // false.
        if (expression.IndexOf('.') == -1)
            return false;
        if (AppCore.SourceIsCSharp || AppCore.SourceIsVB)
        {
            if (TextUtil.StartsWithOrdinal(expression, "System"))
            {
                // These namespace names are rejected before the property suffix test below, so
                // their trailing ".Text" is never read as a string member.
                if (expression == "System.Text" || expression == "System.Drawing.Text")
                    return false;
            }
        }
        if (expression[expression.Length - 1] == ')')
        {
            // A parameterless call must end in exactly ".Name()" for some name in StringMethods;
            // calls with arguments skip straight to the format checks.
            if (TextUtil.EndsWithOrdinal(expression, "()"))
            {
                foreach (string methodName in StringMethods)
                {
                    if (AppCore.SourceIsVB)
                    {
                        // VB source goes through TextScanner.EndsWithTokenAt rather than a plain
                        // ordinal suffix test.
                        if (TextScanner.EndsWithTokenAt(expression, expression.Length - 1, "." + methodName + "()", false, false))
                            return true;
                    }
                    else if (TextUtil.EndsWithOrdinal(expression, "." + methodName + "()"))
                        return true;
                }
            }
            // Finds the '(' matching the final ')'. The format checks run only when that bracket
            // exists and its contents are non-empty, so "s.Foo()" never reaches them.
            openParenIndex = Brackets.FindOpening(expression, expression.Length - 1);
            if (openParenIndex > -1 && Brackets.GetContents(expression, openParenIndex, expression.Length - 1).Length > 0)
            {
                // Trimming lets "String.Format (a, b)" compare equal to the bare name. Example:
                // "string.Format(\"{0}\", n)" gives callee "string.Format", which is accepted when
                // either side is C#.
                string callee = expression.Substring(0, openParenIndex).TrimEnd();
                if (AppCore.EitherSideIsCSharp && callee == "string.Format")
                    return true;
                else if (AppCore.EitherSideIsVB && callee == "String.Format")
                    return true;
                else if (AppCore.EitherSideIsJava && callee == "String.format")
                    return true;
                else
                {
                    // Other formatting functions match when the callee ends in ".Name", e.g.
                    // "obj.Name" for a listed Name, whatever precedes the dot.
                    foreach (string formatName in StringFunctions)
                    {
                        if (AppCore.SourceIsVB)
                        {
                            if (TextScanner.EndsWithTokenAt(callee, callee.Length - 1, "." + formatName, false, false))
                                return true;
                        }
                        else if (TextUtil.EndsWithOrdinal(callee, "." + formatName))
                            return true;
                    }
                }
            }
        }
        else
        {
            // Property branch: the text has no trailing call, so only a ".Property" suffix can
            // mark it as a string.
            foreach (string property in StringProperties)
            {
                if (AppCore.SourceIsVB && TextScanner.EndsWithTokenAt(expression, expression.Length - 1, "." + property, false, false) || !AppCore.SourceIsVB && TextUtil.EndsWithOrdinal(expression, "." + property))
                {
                    // The owner is everything before the last dot: "color.Name" gives owner
                    // "color". When the symbol table knows that owner as an enum, the match is
                    // dropped and the loop continues with the next property.
                    int dotIndex = expression.LastIndexOf('.');
                    string owner = expression.Substring(0, dotIndex);
                    if (!SymbolTable.Current.IsKnownEnum(owner))
                        return true;
                }
            }
            // Environment.NewLine is accepted only for .NET sources, in its short or fully
            // qualified spelling and nothing else.
            if (IsDotNetSource)
            {
                if (expression == "Environment.NewLine" || expression == "System.Environment.NewLine")
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True only when the parsed text is a type name with nothing left over. When IsDotNetSource is
    /// set, a suffix may be part of the type. Otherwise the name has to pass the integral test
    /// and carry no suffix.
    /// </summary>
    public static bool HasIntegralType(string expression)
    {
        string typeName;
        string typeSuffix;
        string remainder;
        // A parse failure leaves the out values unused, and the method falls through to false.
        bool parsed = TryGetExpressionType(expression, out typeName, out typeSuffix, out remainder, false, false);
        if (parsed)
        {
            if (IsDotNetSource)
            {
                if (IsPrimitiveOrNullablePrimitive(typeName, typeSuffix) && remainder.Length == 0)
                    return true;
            }
            else if (IsIntegralType(typeName) && typeSuffix.Length == 0 && remainder.Length == 0)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Reports whether an expression is numeric and which kind it is found to have. Top-level
    /// "&gt;&gt;" or "&lt;&lt;" makes it Int; otherwise NumericText decides. resultType is written
    /// only while it is still None, so across repeated calls on one accumulator the first kind
    /// found is kept. foundType is reset to None first and is set on every true return.
    /// </summary>
    private static bool TryGetNumericExpressionKind(string expression, bool skipShifts, ref BasicType resultType, out BasicType foundType)
    {
        foundType = BasicType.None;
        int shiftRightIndex;
        int shiftLeftIndex;
        if (expression.Length == 0)
            return false;
        // With skipShifts set, shift operators are ignored and only the arithmetic test runs.
        if (!skipShifts)
        {
            // The cheap character check avoids the scanning loop when no '>' appears at all.
            if (expression.IndexOf('>') > -1)
            {
                shiftRightIndex = -1;
                // Each search starts one past the previous hit, so every ">>" occurrence in code
                // text is tried in turn.
                while ((shiftRightIndex = TextScanner.IndexOfCode(expression, ">>", shiftRightIndex + 1, true)) > -1)
                {
                    // A shift counts only at top level: outside round and square brackets, and
                    // with no matching '<'. A ">>" that closes nested generic arguments such as
                    // "List<List<int>>" therefore does not count.
                    if (!Brackets.IsInside(expression, shiftRightIndex, BracketType.Round) && !Brackets.IsInside(expression, shiftRightIndex, BracketType.Square) && Brackets.FindOpeningAngle(expression, shiftRightIndex) == -1)
                    {
                        // In C++ "cin >> x" is stream extraction, not a shift. It makes the whole
                        // method return false, without trying the later checks.
                        if (AppCore.SourceIsCpp && expression.Substring(0, shiftRightIndex).TrimEnd() == "cin")
                            return false;
                        else
                        {
                            foundType = BasicType.Int;
                            if (resultType == BasicType.None)
                                resultType = foundType;
                            return true;
                        }
                    }
                }
            }
            if (expression.IndexOf('<') > -1)
            {
                shiftLeftIndex = -1;
                while ((shiftLeftIndex = TextScanner.IndexOfCode(expression, "<<", shiftLeftIndex + 1, true)) > -1)
                {
                    // Mirror of the right-shift test: a "<<" that opens angle brackets with a
                    // matching '>' is skipped.
                    if (!Brackets.IsInside(expression, shiftLeftIndex, BracketType.Round) && !Brackets.IsInside(expression, shiftLeftIndex, BracketType.Square) && Brackets.FindClosingAngle(expression, shiftLeftIndex) == -1)
                    {
                        foundType = BasicType.Int;
                        if (resultType == BasicType.None)
                            resultType = foundType;
                        return true;
                    }
                }
            }
        }
        // Fallback for ordinary arithmetic. It is reached only when no top-level shift was found
        // or shifts were skipped.
        if (NumericText.TryGetArithmeticKind(expression, out foundType))
        {
            if (resultType == BasicType.None)
                resultType = foundType;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Raises current to candidate when candidate ranks higher in UnsignedLong &gt; Long &gt;
    /// UnsignedInt &gt; Int &gt; UnsignedShort &gt; Short &gt; Byte &gt; SByte. A None current
    /// takes any candidate. Example: current Int and candidate Long give Long, while current Long
    /// and candidate Int stay Long. A candidate outside the ranking, such as Double, leaves a set
    /// current unchanged. A current outside the ranking is replaced by any ranked candidate.
    /// </summary>
    private static void WidenType(BasicType candidate, ref BasicType current)
    {
        if (current == BasicType.None)
            current = candidate;
        else if (current != BasicType.UnsignedLong)
        {
            if (candidate == BasicType.UnsignedLong)
                current = BasicType.UnsignedLong;
            else if (current != BasicType.Long)
            {
                if (candidate == BasicType.Long)
                    current = BasicType.Long;
                else if (current != BasicType.UnsignedInt)
                {
                    if (candidate == BasicType.UnsignedInt)
                        current = BasicType.UnsignedInt;
                    else if (current != BasicType.Int)
                    {
                        if (candidate == BasicType.Int)
                            current = BasicType.Int;
                        else if (current != BasicType.UnsignedShort)
                        {
                            if (candidate == BasicType.UnsignedShort)
                                current = BasicType.UnsignedShort;
                            else if (current != BasicType.Short)
                            {
                                if (candidate == BasicType.Short)
                                    current = BasicType.Short;
                                else if (current != BasicType.Byte)
                                {
                                    if (candidate == BasicType.Byte)
                                        current = BasicType.Byte;
                                    else if (current != BasicType.SByte)
                                    {
                                        if (candidate == BasicType.SByte)
                                            current = BasicType.SByte;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Symmetric form of the same ranking that returns the wider of two kinds: Byte and Int give
    /// Int, SByte and UnsignedShort give UnsignedShort.
    /// </summary>
    public static BasicType WiderIntegerKind(BasicType first, BasicType second)
    {
        if (first == BasicType.UnsignedLong || second == BasicType.UnsignedLong)
            return BasicType.UnsignedLong;
        else if (first == BasicType.Long || second == BasicType.Long)
            return BasicType.Long;
        else if (first == BasicType.UnsignedInt || second == BasicType.UnsignedInt)
            return BasicType.UnsignedInt;
        else if (first == BasicType.Int || second == BasicType.Int)
            return BasicType.Int;
        else if (first == BasicType.UnsignedShort || second == BasicType.UnsignedShort)
            return BasicType.UnsignedShort;
        else if (first == BasicType.Short || second == BasicType.Short)
            return BasicType.Short;
        else if (first == BasicType.Byte || second == BasicType.Byte)
            return BasicType.Byte;
        else if (first == BasicType.SByte || second == BasicType.SByte)
            return BasicType.SByte;
        // Reached when neither argument is in the ranking, e.g. Double with None, which yields
        // Short.
        return BasicType.Short;
    }
    /// <summary>
    /// Finds the kind of an expression that ends in a mapped member call or a known int member. For
    /// calls, the text before the matching '(' goes through the MappedMembers rules, and the first
    /// rule that matches supplies type. Other text is tested against IntMembers, and a match gives
    /// Int unless the owner is a known enum. type is None on every false return.
    /// </summary>
    private static bool TryGetMemberCallKind(string expression, out BasicType type)
    {
        type = BasicType.None;
        if (expression.Length == 0)
            return false;
        if (AppCore.TargetIsCpp)
            expression = expression.Replace("->", ".");
        if (expression[expression.Length - 1] == ')')
        {
            int openParenIndex = Brackets.FindOpening(expression, expression.Length - 1);
            if (openParenIndex == -1)
                return false;
            // Unlike the string test, the callee is not trimmed here, so the SuffixMatcher rules
            // see any spaces before the '('.
            string callee = expression.Substring(0, openParenIndex);
            // Comparison, assignment and logical operators in the callee mean the text is a
            // compound expression whose last operand merely happens to be a call, so no kind is
            // assigned. A generic callee containing '<' is rejected the same way. VB's AndAlso and
            // OrElse are checked as whole words.
            if (callee.IndexOf('<') == -1 && callee.IndexOf('>') == -1 && callee.IndexOf('=') == -1 && TextScanner.IndexOfCode(callee, "&&", 0, true) == -1 && TextScanner.IndexOfCode(callee, "||", 0, true) == -1 && (!AppCore.SourceIsVB || TextScanner.IndexOfWord(callee, "AndAlso", 0, true) == -1 && TextScanner.IndexOfWord(callee, "OrElse", 0, true) == -1))
            {
                foreach (ExpressionTypes.SuffixMatcher rule in MappedMembers)
                {
                    if (rule.TryMatch(callee, out type))
                        return true;
                }
            }
        }
        else if (expression.IndexOf('<') == -1 && expression.IndexOf('>') == -1 && expression.IndexOf('=') == -1 && TextScanner.IndexOfCode(expression, "&&", 0, true) == -1 && TextScanner.IndexOfCode(expression, "||", 0, true) == -1)
        {
            if (!AppCore.SourceIsVB || TextScanner.IndexOfWord(expression, "AndAlso", 0, true) == -1 && TextScanner.IndexOfWord(expression, "OrElse", 0, true) == -1)
            {
                foreach (string member in IntMembers)
                {
                    if (TextUtil.EndsWithOrdinal(expression, "." + member))
                    {
                        // The owner is the text minus ".member": "list.Count" with member "Count"
                        // gives "list".
                        string owner = expression.Substring(0, expression.Length - ("." + member).Length);
                        if (!SymbolTable.Current.IsKnownEnum(owner))
                        {
                            type = BasicType.Int;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Also accepts any ".Value" access, and "-&gt;Value" for a C++ target. The "-&gt;" rewrite
    /// inside TryGetMemberCallKind changes only its own copy, so the raw arrow still has to be
    /// tested here.
    /// </summary>
    public static bool IsMemberWithKnownKind(string expression)
    {
        BasicType type;
        if (TryGetMemberCallKind(expression, out type))
            return true;
        if (TextUtil.EndsWithOrdinal(expression, ".Value"))
            return true;
        if (AppCore.TargetIsCpp && TextUtil.EndsWithOrdinal(expression, "->Value"))
            return true;
        return false;
    }
    /// <summary>
    /// Names ending in '&gt;' or ']' are generic or array types, and in VB a trailing ')' marks
    /// forms such as "Integer()" or "List(Of T)". None of these count as integral.
    /// </summary>
    public static bool IsIntegralType(string typeName)
    {
        if (TextUtil.EndsWithChar(typeName, '>') || TextUtil.EndsWithChar(typeName, ']'))
            return false;
        if (AppCore.SourceIsVB && TextUtil.EndsWithChar(typeName, ')'))
            return false;
        return IsIntegralType(GetBasicType(typeName));
    }
    /// <summary>
    /// Variant that also returns the mapped kind, or None when it is not integral.
    /// </summary>
    public static bool IsIntegralType(string typeName, out BasicType type)
    {
        BasicType found = GetBasicType(typeName);
        if (IsIntegralType(found))
        {
            type = found;
            return true;
        }
        type = BasicType.None;
        return false;
    }
    /// <summary>
    /// The integral set is Int, UnsignedInt, Long, UnsignedLong, Short, IntPtr and UIntPtr; Byte,
    /// SByte and UnsignedShort are not in it.
    /// </summary>
    public static bool IsIntegralType(BasicType type)
    {
        if (type == BasicType.Int || type == BasicType.UnsignedInt || type == BasicType.Long || type == BasicType.UnsignedLong || type == BasicType.Short || type == BasicType.IntPtr || type == BasicType.UIntPtr)
            return true;
        return false;
    }
    /// <summary>
    /// Byte, SByte, Short and UnsignedShort form the narrow set, so Short belongs to both this set
    /// and the integral one.
    /// </summary>
    private static bool IsNarrowIntegerType(BasicType type)
    {
        if (type == BasicType.Byte || type == BasicType.SByte || type == BasicType.Short || type == BasicType.UnsignedShort)
            return true;
        return false;
    }
    private static bool IsNarrowIntegerType(string typeName)
    {
        return IsNarrowIntegerType(GetBasicType(typeName));
    }
    /// <summary>
    /// Returns the System.* name for a type, or "" when none applies. An already qualified name is
    /// returned unchanged after C++ "::" becomes ".", so "System::Int32" gives "System.Int32".
    /// Example: "int" under a C# source maps to Int and gives "System.Int32". Kinds without a case
    /// below, None included, give "".
    /// </summary>
    public static string GetFrameworkTypeName(string typeName)
    {
        if (typeName.Length == 0)
            return "";
        if (AppCore.TargetIsCpp)
            typeName = typeName.Replace("::", ".");
        if (TextUtil.StartsWithOrdinal(typeName, "System."))
            return typeName;
        if (AppCore.SourceIsVB && TextUtil.EndsWithChar(typeName, ')'))
            return "";
        if (TextUtil.EndsWithChar(typeName, '>') || TextUtil.EndsWithChar(typeName, ']'))
            return "";
        BasicType type = GetBasicType(typeName);
        switch (type)
        {
            case BasicType.String:
                return "System.String";
            case BasicType.Boolean:
                return "System.Boolean";
            case BasicType.Byte:
                return "System.Byte";
            case BasicType.Char:
                return "System.Char";
            case BasicType.Date:
                return "System.DateTime";
            case BasicType.Decimal:
                return "System.Decimal";
            case BasicType.Double:
                return "System.Double";
            case BasicType.Float:
                return "System.Single";
            case BasicType.Int:
                return "System.Int32";
            case BasicType.Long:
                return "System.Int64";
            case BasicType.Object:
                return "System.Object";
            case BasicType.SByte:
                return "System.SByte";
            case BasicType.Short:
                return "System.Int16";
            case BasicType.UnsignedInt:
                return "System.UInt32";
            case BasicType.UnsignedLong:
                return "System.UInt64";
            case BasicType.UnsignedShort:
                return "System.UInt16";
            case BasicType.IntPtr:
                return "System.IntPtr";
            case BasicType.UIntPtr:
                return "System.UIntPtr";
        }
        return "";
    }
    /// <summary>
    /// False for Java sources and for C++ to Java or Python conversions, and true otherwise.
    /// </summary>
    private static bool UsesDotNetFramework
    {
        get { return !AppCore.SourceIsJava && !AppCore.CppToJava && !AppCore.CppToPython; }
    }
    public static bool IsIntegerCharOrBoolType(string typeName)
    {
        return IsIntegerCharOrBoolType(GetBasicType(typeName));
    }
    /// <summary>
    /// Covers every integer kind, narrow and pointer-sized ones included, plus Boolean and Char.
    /// </summary>
    public static bool IsIntegerCharOrBoolType(BasicType type)
    {
        if (type == BasicType.Boolean || type == BasicType.Int || type == BasicType.UnsignedInt || type == BasicType.Long || type == BasicType.UnsignedLong || type == BasicType.UnsignedShort || type == BasicType.Short || type == BasicType.IntPtr || type == BasicType.Byte || type == BasicType.UIntPtr || type == BasicType.SByte || type == BasicType.Char)
            return true;
        return false;
    }
    public static bool IsByteOrLongType(string typeName)
    {
        BasicType type = GetBasicType(typeName);
        if (type == BasicType.Byte || type == BasicType.Long || type == BasicType.UnsignedLong)
            return true;
        return false;
    }
    public static bool IsByteOrLongType(BasicType type)
    {
        if (type == BasicType.Byte || type == BasicType.Long || type == BasicType.UnsignedLong)
            return true;
        return false;
    }
    /// <summary>
    /// Accepts Byte, UnsignedShort and SByte.
    /// </summary>
    public static bool IsByteOrUnsignedShortType(BasicType type)
    {
        if (type == BasicType.Byte || type == BasicType.UnsignedShort || type == BasicType.SByte)
            return true;
        return false;
    }
    /// <summary>
    /// Any name that one of the active language maps recognizes counts, except generic and array
    /// forms.
    /// </summary>
    public static bool IsPrimitiveTypeName(string typeName)
    {
        if (TextUtil.EndsWithChar(typeName, '>') || TextUtil.EndsWithChar(typeName, ']'))
            return false;
        if (AppCore.SourceIsVB && TextUtil.EndsWithChar(typeName, ')'))
            return false;
        return GetBasicType(typeName) != BasicType.None;
    }
    public static bool IsPrimitiveValueType(string typeName)
    {
        return IsPrimitiveValueType(GetBasicType(typeName));
    }
    /// <summary>
    /// Integral kinds plus Double, Float, Decimal, Char, Boolean and Date. Byte, SByte and
    /// UnsignedShort match neither list and return false.
    /// </summary>
    public static bool IsPrimitiveValueType(BasicType type)
    {
        if (IsIntegralType(type))
            return true;
        switch (type)
        {
            case BasicType.Double:
            case BasicType.Float:
            case BasicType.Decimal:
            case BasicType.Char:
            case BasicType.Boolean:
            case BasicType.IntPtr:
            case BasicType.UIntPtr:
            case BasicType.Date:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Looks the name up in the maps in a fixed order: VB source, VB target, Python target, C++
    /// target, Java source, Java target, C# source, C# target. Only maps whose language flag is set
    /// are consulted, and the first one holding the name wins. For a C# to VB conversion, "int" is
    /// looked up in VBTargetTypesMap before CSharpTypesMap.
    /// </summary>
    public static BasicType GetBasicType(string typeName)
    {
        if (typeName.Length == 0)
            return BasicType.None;
        if (AppCore.SourceIsVB && TextUtil.EndsWithChar(typeName, ')'))
            return BasicType.None;
        if (TextUtil.EndsWithChar(typeName, '>') || TextUtil.EndsWithChar(typeName, ']'))
            return BasicType.None;
        // Lets "System::Int32" use the same dotted key as the other languages.
        if (AppCore.TargetIsCpp)
            typeName = typeName.Replace("::", ".");
        BasicType type;
        if (AppCore.SourceIsVB && VBTypesMap.TryGetValue(typeName, out type))
            return type;
        else if (AppCore.TargetIsVB && VBTargetTypesMap.TryGetValue(typeName, out type))
            return type;
        else if (AppCore.TargetIsPython && PythonTypesMap.TryGetValue(typeName, out type))
            return type;
        else if (AppCore.TargetIsCpp && CppTypesMap.TryGetValue(typeName, out type))
            return type;
        else if (AppCore.SourceIsJava && JavaTypesMap.TryGetValue(typeName, out type))
            return type;
        else if (AppCore.TargetIsJava && JavaTargetTypesMap.TryGetValue(typeName, out type))
            return type;
        else if (AppCore.SourceIsCSharp && CSharpTypesMap.TryGetValue(typeName, out type))
            return type;
        else if (AppCore.TargetIsCSharp && CSharpTargetTypesMap.TryGetValue(typeName, out type))
            return type;
        return BasicType.None;
    }
    /// <summary>
    /// Uses FullTypeNamesMap whatever the language flags are, and applies no generic or array
    /// checks.
    /// </summary>
    public static BasicType GetBasicTypeOfFrameworkName(string typeName)
    {
        if (typeName.Length == 0)
            return BasicType.None;
        if (AppCore.TargetIsCpp)
            typeName = typeName.Replace("::", ".");
        BasicType type;
        if (FullTypeNamesMap.TryGetValue(typeName, out type))
            return type;
        return BasicType.None;
    }
    /// <summary>
    /// Tells whether a name is a primitive keyword or alias in the target language. Only the first
    /// target flag that is set selects a list. A name missing from that list, or no target flag
    /// set, gives false. The Java list also accepts the C# unsigned keywords, and spells the
    /// boolean type "boolean".
    /// </summary>
    public static bool IsPrimitiveKeyword(string typeName)
    {
        if (AppCore.TargetIsJava)
        {
            switch (typeName)
            {
                case "int":
                case "uint":
                    return true;

                case "long":
                case "ulong":
                    return true;

                case "short":
                case "ushort":
                    return true;

                case "byte":
                case "sbyte":
                    return true;

                case "double":
                    return true;

                case "float":
                    return true;

                case "char":
                    return true;

                case "boolean":
                    return true;
            }
        }
        else if (AppCore.TargetIsPython)
        {
            // Python accepts the base keywords with "bool". For C# to Python it also accepts CLR
            // short and System-qualified names, and the unsigned keywords in the default case.
            switch (typeName)
            {
                case "int":
                    return true;
                case "long":
                    return true;
                case "short":
                    return true;
                case "byte":
                case "sbyte":
                    return true;
                case "double":
                    return true;
                case "float":
                    return true;
                case "char":
                    return true;
                case "bool":
                    return true;
            }
            if (AppCore.CSharpToPython)
            {
                switch (typeName)
                {
                    case "Int32":
                    case "System.Int32":
                        return true;
                    case "UInt32":
                    case "System.UInt32":
                        return true;
                    case "Int64":
                    case "System.Int64":
                        return true;
                    case "UInt64":
                    case "System.UInt64":
                        return true;
                    case "Int16":
                    case "System.Int16":
                        return true;
                    case "UInt16":
                    case "System.UInt16":
                        return true;
                    case "Byte":
                    case "System.Byte":
                        return true;
                    case "SByte":
                    case "System.SByte":
                        return true;
                    case "Double":
                    case "System.Double":
                        return true;
                    case "Single":
                    case "System.Single":
                        return true;
                    case "Char":
                    case "System.Char":
                        return true;
                    case "Boolean":
                    case "System.Boolean":
                        return true;
                    default:
                        if (AppCore.CSharpToPython)
                        {
                            if (typeName == "uint" || typeName == "ulong" || typeName == "ushort")
                                return true;
                        }
                        break;
                }
            }
        }
        else if (AppCore.TargetIsCpp)
        {
            // The C++ list adds wchar_t and the helper names that stand for each sized integer and
            // char type.
            switch (typeName)
            {
                case "int":
                    return true;

                case "long":
                case "TangibleCoreTempLong":
                    return true;

                case "short":
                    return true;

                case "byte":
                case "TangibleCoreTempUnsignedChar":
                    return true;

                case "sbyte":
                case "TangibleCoreTempSignedChar":
                    return true;

                case "double":
                    return true;

                case "float":
                    return true;

                case "char":
                case "wchar_t":
                    return true;

                case "bool":
                    return true;

                case "uint":
                case "TangibleCoreTempUnsignedInt":
                    return true;

                case "ulong":
                case "TangibleCoreTempUnsignedLong":
                    return true;

                case "ushort":
                case "TangibleCoreTempUnsignedShort":
                    return true;
            }
        }
        else if (AppCore.TargetIsCSharp)
        {
            // C# and VB targets accept their own keywords along with the short and
            // System-qualified CLR names.
            switch (typeName)
            {
                case "int":
                case "Int32":
                case "System.Int32":
                    return true;

                case "Int64":
                case "System.Int64":
                case "long":
                    return true;

                case "short":
                case "Int16":
                case "System.Int16":
                    return true;

                case "byte":
                case "Byte":
                case "System.Byte":
                    return true;

                case "sbyte":
                case "SByte":
                case "System.SByte":
                    return true;

                case "double":
                case "Double":
                case "System.Double":
                    return true;

                case "float":
                case "Single":
                case "System.Single":
                    return true;

                case "char":
                case "Char":
                case "System.Char":
                    return true;

                case "bool":
                case "Boolean":
                case "System.Boolean":
                    return true;

                case "uint":
                case "UInt32":
                case "System.UInt32":
                    return true;

                case "ulong":
                case "UInt64":
                case "System.UInt64":
                    return true;

                case "UInt16":
                case "ushort":
                case "System.UInt16":
                    return true;
            }
        }
        else if (AppCore.TargetIsVB)
        {
            switch (typeName)
            {
                case "Integer":
                case "Int32":
                case "System.Int32":
                    return true;

                case "Int64":
                case "System.Int64":
                case "Long":
                    return true;

                case "Short":
                case "Int16":
                case "System.Int16":
                    return true;

                case "Byte":
                case "System.Byte":
                    return true;

                case "SByte":
                case "System.SByte":
                    return true;

                case "Double":
                case "System.Double":
                    return true;

                case "Single":
                case "System.Single":
                    return true;

                case "Char":
                case "System.Char":
                    return true;

                case "Boolean":
                case "System.Boolean":
                    return true;

                case "UInt32":
                case "System.UInt32":
                case "UInteger":
                    return true;

                case "ULong":
                case "UInt64":
                case "System.UInt64":
                    return true;

                case "UShort":
                case "UInt16":
                case "System.UInt16":
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Formats the type with the AppCore setting SourceCodeLanguage. The other variant below uses TargetCodeLanguage.
    /// </summary>
    public static string GetNetType(BasicType type)
    {
        return GetStyledTypeName(type, AppCore.SourceCodeLanguage);
    }

    public static string GetTypeName(BasicType type)
    {
        return GetStyledTypeName(type, AppCore.TargetCodeLanguage);
    }
}
