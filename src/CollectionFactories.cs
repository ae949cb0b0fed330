/*
 * Rewrites Java collection factory calls (List.of, Arrays.asList, Map.ofEntries with entry,
 * Map.of) into a collection construction for the target language that the AppCore flags select:
 * C#, C++ or Python. Each method takes the initializer expression by ref, together with the
 * declared type name and the type argument text. It replaces the expression and returns true when
 * a pattern is recognized. Otherwise it returns false, but the expression may already have had its
 * package prefixes and outer parentheses removed. Both methods accept the factory call on its own
 * or as the single argument of a constructor call. Element values pass through
 * BraceInitializers.ConvertInitializer or ValueTargetType.FitValue first, and ConvertListFactory
 * calls itself for nested lists.
 */
using System.Collections.Generic;



static class CollectionFactories
{

    /// <summary>
    /// Finds the factory call, extracts its arguments, and then takes one of two paths. The first
    /// handles a single array-creation argument, such as "new T[n]" or "new T[] {...}". The second
    /// treats the arguments as a list of elements. Example in C# mode: "List.of(1, 2)" with
    /// typeName "System.Collections.Generic.List" and typeArguments "&lt;int&gt;" becomes
    /// Keywords.New + " System.Collections.Generic.List&lt;int&gt; {1, 2}", assuming
    /// ConvertInitializer leaves the elements unchanged.
    /// </summary>
    public static bool ConvertListFactory(ref string expression, string typeName, string typeArguments)
    {
        /* this function looks at patterns of the form:
         * 
         * LIST<VALTYPE> LISTNAME = java.util.LIST.of(VAL1, VAL2, VAL3);
         * ...
         * LIST<VALTYPE> LISTNAME = java.util.Arrays.asList(VAL1, VAL2, VAL3);
         * 
         * this function looks at patterns of the form:
         * LIST<VALTYPE> LISTNAME = java.util.LIST.of();
        */
        expression = TextScanner.ReplaceWord(expression, "java.util.List.of", "List.of", true, true);
        // After these two rewrites, the fully qualified and short spellings both reach the same
        // StartsWith tests below.
        expression = TextScanner.ReplaceWord(expression, "java.util.Arrays.asList", "Arrays.asList", true, true);

        // Removing one enclosing pair of parentheses lets "(List.of(a))" match the prefix tests
        // just like "List.of(a)".
        if (Code_Conversion_Core.ExpressionScanner.IsFullyParenthesized(expression))
            expression = Code_Conversion_Core.ExpressionScanner.RemoveOuterParentheses(expression);

        string listStr = "";
        // The bare "asList(" and "of(" forms match calls written without any qualifier.
        if (TextUtil.StartsWithOrdinal(expression, "Arrays.asList(") || TextUtil.StartsWithOrdinal(expression, "asList("))
            listStr = expression;
        else if (TextUtil.StartsWithOrdinal(expression, "List.of(") || TextUtil.StartsWithOrdinal(expression, "of("))
            listStr = expression;
        else if (TextUtil.StartsWithOrdinal(expression, Keywords.New + " ") && TextUtil.EndsWithChar(expression, ')'))
        {
            // For a constructor call, the opening parenthesis that pairs with the final ')' starts
            // the constructor's argument list. That argument becomes listStr only if it begins
            // with a factory call. For example, "new ArrayList<>(List.of(a, b))" yields
            // "List.of(a, b)".
            int parenCounter = Brackets.FindOpening(expression, expression.Length - 1);
            if (parenCounter > -1)
            {
                // The token test starts one character past the '(' so that it checks the first
                // thing inside the constructor's parentheses.
                if (TextScanner.StartsWithTokenAt(expression, parenCounter + 1, "Arrays.asList(", true, true) || TextScanner.StartsWithTokenAt(expression, parenCounter + 1, "asList(", true, true))
                    listStr = Brackets.GetContents(expression, parenCounter, expression.Length - 1);
                else if (TextScanner.StartsWithTokenAt(expression, parenCounter + 1, "List.of(", true, true) || TextScanner.StartsWithTokenAt(expression, parenCounter + 1, "of(", true, true))
                    listStr = Brackets.GetContents(expression, parenCounter, expression.Length - 1);
            }
        }

        // An empty listStr means no pattern matched, and control goes straight to the final return
        // false.
        if (listStr.Length > 0)
        {
            // The first '(' in listStr belongs to the factory call itself. A result of -1 from
            // FindClosing means the call is unbalanced, and the method returns false.
            int leftParen = listStr.IndexOf('(');
            int rightParen = Brackets.FindClosing(listStr, leftParen);
            if (rightParen > -1)
            {
                string listArgs = Brackets.GetContents(listStr, leftParen, rightParen);

                string newClassName;
                string leftJava;
                string rightJava;
                // The first type argument is split into newClassName, leftJava and rightJava.
                // Joined together, they rebuild the element type's spelling. The prefix tests
                // below use that spelling to detect whether the whole argument is an array
                // creation of that element type.
                Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(Util.GetTypeArgumentList(typeArguments), out newClassName, out leftJava, out rightJava);
                int posNew = -1;
                string rightCSharp;
                // This option decides whether the element type is spelled through
                // TypeConverter.ConvertAnySpecifiedSymbol or left as written.
                if (Options.ConverterOptions.Use_primitives_for_generic_type_args)
                {
                    rightCSharp = TypeConverter.ConvertAnySpecifiedSymbol(newClassName) + leftJava + rightJava;
                }
                else
                    rightCSharp = newClassName + leftJava + rightJava;
                // posNew becomes the index just past the matched "new <type>" prefix. If no prefix
                // matches, it stays -1 and control takes the element-list path at the else branch
                // below.
                if (TextUtil.StartsWithOrdinal(listArgs, Keywords.New + " " + rightCSharp))
                    posNew = (Keywords.New + " " + rightCSharp).Length;
                else if (TextUtil.StartsWithOrdinal(listArgs, Keywords.New + " ArrayList" + leftJava + rightJava))
                    posNew = (Keywords.New + " ArrayList" + leftJava + rightJava).Length;
                else if (TextUtil.StartsWithOrdinal(listArgs, Keywords.New + " java.util.ArrayList" + leftJava + rightJava))
                    posNew = (Keywords.New + " java.util.ArrayList" + leftJava + rightJava).Length;
                else if (AppCore.JavaToCSharp)
                {
                    // The C# and C++ modes also accept the element type wrapped in a nullable form
                    // (System.Nullable<...> or std::optional<...>).
                    if (TextUtil.StartsWithOrdinal(listArgs, Keywords.New + " System.Nullable<" + rightCSharp + ">"))
                        posNew = (Keywords.New + " System.Nullable<" + rightCSharp + ">").Length;
                    else if (TextUtil.StartsWithOrdinal(listArgs, Keywords.New + " System.Nullable<" + "ArrayList" + leftJava + rightJava + ">"))
                        posNew = (Keywords.New + " System.Nullable<" + "ArrayList" + leftJava + rightJava + ">").Length;
                    else if (TextUtil.StartsWithOrdinal(listArgs, Keywords.New + " System.Nullable<" + "java.util.ArrayList" + leftJava + rightJava + ">"))
                        posNew = (Keywords.New + " System.Nullable<" + "java.util.ArrayList" + leftJava + rightJava + ">").Length;
                }
                else if (AppCore.JavaToCpp)
                {
                    // The prefix tested here starts with a literal "new", while posNew is measured
                    // with Keywords.New; the two lengths agree only when that token is "new".
                    if (TextUtil.StartsWithOrdinal(listArgs, "new std::optional<" + rightCSharp + ">"))
                        posNew = (Keywords.New + " std::optional<" + rightCSharp + ">").Length;
                    else if (TextUtil.StartsWithOrdinal(listArgs, "new std::optional<" + "ArrayList" + leftJava + rightJava + ">"))
                        posNew = (Keywords.New + " std::optional<" + "ArrayList" + leftJava + rightJava + ">").Length;
                    else if (TextUtil.StartsWithOrdinal(listArgs, "new std::optional<" + "java.util.ArrayList" + leftJava + rightJava + ">"))
                        posNew = (Keywords.New + " std::optional<" + "java.util.ArrayList" + leftJava + rightJava + ">").Length;
                }
                // An interface type cannot be created with new, so in C# mode an IList declaration
                // is built as a List instead.
                if (AppCore.JavaToCSharp && typeName == "System.Collections.Generic.IList")
                    typeName = "System.Collections.Generic.List";
                // The array path needs a '[' right after the type prefix. Without one, for example
                // "new int(5)", the else branch treats listArgs as ordinary elements.
                if (posNew > -1 && posNew < listArgs.Length && TextScanner.CharAhead(listArgs, posNew) == '[')
                {
                    int leftSquareBracket = listArgs.IndexOf('[', posNew);
                    int rightSquareBracket = Brackets.FindAdjacentGroupsEnd(listArgs, leftSquareBracket);
                    if (rightSquareBracket > -1)
                    {
                        // A closing bracket at the very end means a sized array with no
                        // initializer, such as "new int[5]".
                        if (rightSquareBracket + 1 == listArgs.Length)
                        {
                            // C# passes the whole array creation as the constructor argument. C++
                            // and Python take only the text between the first '[' and the last
                            // ']': for "new int[5]" that is "5".
                            if (AppCore.JavaToCSharp)
                                expression = Keywords.New + " " + typeName + typeArguments + "(" + listArgs + ")";
                            else if (AppCore.JavaToCpp)
                            {
                                string typeArgsStr = listArgs.Substring(leftSquareBracket + 1, rightSquareBracket - leftSquareBracket - 1);
                                expression = Keywords.New + " " + typeName + typeArguments + "(" + typeArgsStr + ")";
                            }
                            else if (AppCore.JavaToPython)
                            {
                                string typeArgsStr = listArgs.Substring(leftSquareBracket + 1, rightSquareBracket - leftSquareBracket - 1);
                                BasicType valueType = ExpressionTypes.GetBasicType(newClassName);
                                // initialVal is the Python literal repeated for every element.
                                // Types that none of the checks match get None.
                                string initialVal;
                                if (ExpressionTypes.IsIntegerCharOrBoolType(valueType))
                                    initialVal = "0";
                                else if (valueType == BasicType.Boolean)
                                    initialVal = "False";
                                else if (valueType == BasicType.Char)
                                    initialVal = @"'\0'";
                                else
                                    initialVal = "None";
                                // Example: for an int element type and the size "5", this builds
                                // "[0 for _ in range(5)]".
                                expression = "[" + initialVal + " for _ in range(" + typeArgsStr + ")]";
                            }
                            // A sized array is fully handled once the expression is rebuilt. A
                            // target mode outside these three returns true without changing the
                            // expression.
                            return true;
                        }
                        else if (rightSquareBracket + 1 < listArgs.Length && TextScanner.CharAhead(listArgs, rightSquareBracket + 1) == '{')
                        {
                            // it has an initializer
                            int leftInitializer = listArgs.IndexOf('{', rightSquareBracket + 1);
                            // The initializer is accepted only when its closing brace is the last
                            // character of listArgs. Otherwise no branch returns, and the method
                            // ends at return false.
                            if (Brackets.FindClosing(listArgs, leftInitializer) == listArgs.Length - 1)
                            {
                                string initializer = Brackets.GetContents(listArgs, leftInitializer, listArgs.Length - 1);

                                // Braces are added around the contents so ConvertInitializer sees
                                // an array initializer. newArrayInitializerEnd starts at the index
                                // of the closing brace and is passed by ref.
                                string initializerCombined = "{" + initializer + "}";
                                int newArrayInitializerEnd = initializerCombined.Length - 1;
                                BraceInitializers.ConvertInitializer(ref initializerCombined,
                                    Util.GetElementTypeArgument(typeArguments), "", InitializerTargetType.ListType, 1,
                                    0,
                                    ref newArrayInitializerEnd);
                                // Strips the braces added around the initializer so that ConvertInitializer
                                // could convert it as an array initializer.
                                initializer = initializerCombined.Substring(1, initializerCombined.Length - 2);

                                // C# and C++ build the same collection-initializer form with the
                                // converted elements. Python builds a list literal.
                                if (AppCore.JavaToCSharp)
                                    expression = Keywords.New + " " + typeName + typeArguments + " {" + initializer + "}";
                                else if (AppCore.JavaToCpp)
                                    expression = Keywords.New + " " + typeName + typeArguments + " {" + initializer + "}";
                                else if (AppCore.JavaToPython)
                                    expression = "[" + initializer + "]";
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // This path is taken when the arguments are treated as individual elements,
                    // including an empty call such as "List.of()".
                    string initializer;
                    // If the first type argument is itself the target language's list type, each
                    // element is converted recursively. For example, the inner calls in
                    // "List.of(List.of(1), List.of(2))" are rewritten too.
                    if (TextUtil.StartsWithChar(typeArguments, '<'))
                    {
                        string collectionType = Brackets.GetContents(typeArguments, 0);
                        if (AppCore.JavaToCSharp && TextUtil.StartsWithOrdinal(collectionType, "System.Collections.Generic.List<") ||
                            (AppCore.JavaToCpp && TextUtil.StartsWithOrdinal(collectionType, "std::vector<")) ||
                            (AppCore.JavaToPython && (TextUtil.StartsWithOrdinal(collectionType, "ArrayList<") || TextUtil.StartsWithOrdinal(collectionType, "java.util.ArrayList<"))))
                        {
                            string leftJavaCollection;
                            string rightJavaCollection;
                            string rightCSharpCollection;
                            Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(collectionType, out leftJavaCollection, out rightJavaCollection, out rightCSharpCollection);
                            // SplitTopLevel splits only on commas outside nested brackets, so
                            // "f(a, b), c" gives two elements.
                            string[] initializerArr = TextScanner.SplitTopLevel(listArgs, ',', false);
                            string initStr = "";
                            for (int i = 0; i < initializerArr.Length; ++i)
                            {
                                if (i > 0)
                                    initStr += ", ";
                                string initVal = initializerArr[i].Trim();
                                // The recursive call receives leftJavaCollection and
                                // rightJavaCollection as its typeName and typeArguments. An
                                // element it does not recognize is kept, trimmed and with any
                                // package prefix removed.
                                ConvertListFactory(ref initVal, leftJavaCollection, rightJavaCollection);
                                initStr += initVal;
                            }
                            listArgs = initStr;
                        }
                    }

                    // Braces are added only so ConvertInitializer sees an array initializer, and are stripped
                    // again after conversion.
                    initializer = "{" + listArgs + "}";
                    // This is the index of the added closing brace, passed by ref to
                    // ConvertInitializer.
                    int newArrayInit_End = initializer.Length - 1;
                    BraceInitializers.ConvertInitializer(ref initializer,
                        Util.GetElementTypeArgument(typeArguments), "", InitializerTargetType.ListType, 1,
                        0,
                        ref newArrayInit_End);
                    listArgs = initializer.Substring(1, initializer.Length - 2);

                    // For an empty call, C# yields Keywords.New + " <type><args> {}" and Python
                    // yields "[]".
                    if (AppCore.JavaToCSharp)
                        expression = Keywords.New + " " + typeName + typeArguments + " {" + listArgs + "}";
                    else if (AppCore.JavaToCpp)
                        expression = Keywords.New + " " + typeName + typeArguments + " {" + listArgs + "}";
                    else if (AppCore.JavaToPython)
                        expression = "[" + listArgs + "]";
                    // The element-list path returns true even for a target mode outside the three
                    // it handles, leaving the expression as prepared above.
                    return true;
                }
            }
        }
        // This return is reached when no pattern matched, the outer parentheses are unbalanced, or
        // an array form had trailing text the code does not handle.
        return false;
    }
    /// <summary>
    /// Runs two passes. The first handles "ofEntries(entry(k, v), ...)", and the second, only if
    /// the first did not return true, handles "of(k1, v1, k2, v2, ...)". Both build "{key, value}"
    /// pairs. Example: "Map.of(a, 1, b, 2)" becomes "{a, 1}, {b, 2}" inside the target initializer,
    /// assuming FitValue leaves the values unchanged.
    /// </summary>
    public static bool ConvertMapFactory(ref string expression, string typeName, string typeArguments)
    {
        /* this function looks at patterns of the form:
         * 
         * MAP<KEYTYPE,VALTYPE> MAPNAME = java.util.MAP.ofEntries(entry(KEY1, VAL1), entry(KEY2, VAL2), entry(KEY3, VAL3));
         * ...
         * MAP<KEYTYPE,VALTYPE> MAPNAME = java.util.MAP.ofEntries();
        */
        expression = TextScanner.ReplaceWord(expression, "java.util.Map.ofEntries", "Map.ofEntries", true, true);
        // Removing the entry prefix as well lets each argument match "Map.entry(" or "entry("
        // below.
        expression = TextScanner.ReplaceWord(expression, "java.util.Map.entry", "Map.entry", true, true);

        string mapStr = "";
        if (TextUtil.StartsWithOrdinal(expression, "Map.ofEntries(") || TextUtil.StartsWithOrdinal(expression, "ofEntries("))
            mapStr = expression;
        else if (TextUtil.StartsWithOrdinal(expression, Keywords.New + " ") && TextUtil.EndsWithChar(expression, ')'))
        {
            // As in ConvertListFactory, a constructor whose single argument is an ofEntries call
            // is unwrapped to that call.
            int parenCounter = Brackets.FindOpening(expression, expression.Length - 1);
            if (parenCounter > -1)
            {
                if (TextScanner.StartsWithTokenAt(expression, parenCounter + 1, "Map.ofEntries(", true, true) || TextScanner.StartsWithTokenAt(expression, parenCounter + 1, "ofEntries(", true, true))
                    mapStr = Brackets.GetContents(expression, parenCounter, expression.Length - 1);
            }
        }

        if (mapStr.Length > 0)
        {
            int leftParen = mapStr.IndexOf('(');
            int rightParen = Brackets.FindClosing(mapStr, leftParen);
            if (rightParen > -1)
            {
                string mapArgs = Brackets.GetContents(mapStr, leftParen, rightParen);
                // An empty "ofEntries()" is skipped here. It also fails the "of(" test in the
                // second pass, so the method returns false.
                if (mapArgs.Length > 0)
                {
                    // Only values go through FitValue, using element [1] of
                    // BreakUpClassMembershipInfo's result as the target type. Keys are copied as
                    // trimmed text.
                    ValueTargetType keyValueTypeArg = new ValueTargetType(Util.BreakUpClassMembershipInfo(typeArguments)[1], "", "");
                    string[] mapArr = TextScanner.SplitTopLevel(mapArgs, ',', false);
                    string csharpInitVal = "";
                    for (int i = 0; i < mapArr.Length; ++i)
                    {
                        string entry = mapArr[i].Trim();
                        if (TextUtil.StartsWithOrdinal(entry, "Map.entry(") || TextUtil.StartsWithOrdinal(entry, "entry("))
                        {
                            int leftParenEntry = entry.IndexOf('(');
                            int rightParenEntry = Brackets.FindClosing(entry, leftParenEntry);
                            // Any malformed entry abandons the whole conversion. The expression is
                            // left with only its prefixes rewritten.
                            if (rightParenEntry == -1)
                                return false;
                            string entryArgs = Brackets.GetContents(entry, leftParenEntry, rightParenEntry);
                            string[] entryArr = TextScanner.SplitTopLevel(entryArgs, ',', false);
                            // Each entry must have exactly two top-level arguments. For example,
                            // "entry(a)" or "entry(a, b, c)" returns false.
                            if (entryArgs.Length == 0 || entryArr.Length != 2)
                                return false;
                            if (i > 0)
                                csharpInitVal += ", ";
                            string valueArg = entryArr[1].Trim();
                            keyValueTypeArg.FitValue(ref valueArg, false); // convert any unconverted value types
                            // Each pair is written as "{key, value}", and pairs are joined with ",
                            // ".
                            csharpInitVal += "{" + entryArr[0].Trim() + ", " + valueArg + "}";
                        }
                        else
                            return false;
                    }

                    // The output shape is the same for both passes: a typed initializer for C# and
                    // C++, and a bare braced list for Python.
                    if (AppCore.JavaToCSharp)
                    {
                        // If the member is declared as an interface, change it to the corresponding initializer type:
                        if (typeName == "System.Collections.Generic.IDictionary")
                            typeName = "System.Collections.Generic.Dictionary";
                        expression = Keywords.New + " " + typeName + typeArguments + " { " + csharpInitVal + " }";
                    }
                    else if (AppCore.JavaToCpp)
                        expression = Keywords.New + " " + typeName + typeArguments + " { " + csharpInitVal + " }";
                    else if (AppCore.JavaToPython)
                        expression = "{ " + csharpInitVal + " }";
                    return true;
                }
            }
        }

        // This rewrite runs only after the ofEntries pass has failed to match, so that a "Map.of("
        // prefix can then be recognized.
        expression = TextScanner.ReplaceWord(expression, "java.util.Map.of", "Map.of", true, true);

        mapStr = "";
        if (TextUtil.StartsWithOrdinal(expression, "Map.of(") || TextUtil.StartsWithOrdinal(expression, "of("))
            mapStr = expression;
        else if (TextUtil.StartsWithOrdinal(expression, Keywords.New + " ") && TextUtil.EndsWithChar(expression, ')'))
        {
            int parenCounter = Brackets.FindOpening(expression, expression.Length - 1);
            if (parenCounter > -1)
            {
                if (TextScanner.StartsWithTokenAt(expression, parenCounter + 1, "Map.of(", true, true) || TextScanner.StartsWithTokenAt(expression, parenCounter + 1, "of(", true, true))
                    mapStr = Brackets.GetContents(expression, parenCounter, expression.Length - 1);
            }
        }

        if (mapStr.Length > 0)
        {
            int leftParen = mapStr.IndexOf('(');
            int rightParen = Brackets.FindClosing(mapStr, leftParen);
            if (rightParen > -1)
            {
                string mapArgs = Brackets.GetContents(mapStr, leftParen, rightParen);
                if (mapArgs.Length > 0)
                {
                    string[] mapArr = TextScanner.SplitTopLevel(mapArgs, ',', false);
                    // An odd argument count cannot form key/value pairs. For example, "Map.of(a,
                    // 1, b)" returns false.
                    if (mapArr.Length % 2 != 0)
                        return false;
                    ValueTargetType keyValueTypeArg = new ValueTargetType(Util.BreakUpClassMembershipInfo(typeArguments)[1], "", "");
                    string csharpInitVal = "";
                    // The loop steps by two: index i is a key and i + 1 is its value. Six
                    // arguments give three pairs.
                    for (int i = 0; i < mapArr.Length; i += 2)
                    {
                        string key = mapArr[i].Trim();
                        string value = mapArr[i + 1].Trim();
                        if (i > 0)
                            csharpInitVal += ", ";
                        keyValueTypeArg.FitValue(ref value, false); // convert any unconverted value types
                        csharpInitVal += "{" + key + ", " + value + "}";
                    }

                    if (AppCore.JavaToCSharp)
                    {
                        // If the member is declared as an interface, change it to the corresponding initializer type:
                        if (typeName == "System.Collections.Generic.IDictionary")
                            typeName = "System.Collections.Generic.Dictionary";
                        expression = Keywords.New + " " + typeName + typeArguments + " { " + csharpInitVal + " }";
                    }
                    else if (AppCore.JavaToCpp)
                        expression = Keywords.New + " " + typeName + typeArguments + " { " + csharpInitVal + " }";
                    else if (AppCore.JavaToPython)
                        expression = "{ " + csharpInitVal + " }";
                    return true;
                }
            }
        }
        // The method reaches false when neither factory form matched or the parentheses were
        // unbalanced.
        return false;
    }
}
