/*
 * Recognises cast-like expressions written in several source languages and reports the target type
 * text, and matches type names against replacement entries. TryParseCastExpression tries its
 * patterns in a fixed order, and the AppCore mode flags decide which of them run; the first
 * pattern that fully accepts the string sets the outputs. GetBestMatch (both overloads) and
 * IsTypeEqual normalise names through TrimNoteSymbols and TrimReplacementSymbols. They then try
 * progressively looser comparisons: exact, trailing name, namespace containment and name
 * containment. The first success wins. GetTypeReplacement leaves System. or java. qualified names
 * as they are and asks NameReplacer for everything else.
 */
using System;
using System.Collections.Generic;

internal static partial class ExpressionTypes
{
        // this method parses a cast expression or some other expressions that looks like a cast expression
        private static bool TryParseCastExpression(string str, out string type, out string exprPart, out string endChar)
        {
            // All three outputs start empty. The type-specific branches below test type.Length > 0
            // to see whether a pattern matched. On a false return, type can already hold a value
            // (for example, when Convert.ToInt32 matched but the call did not span the whole
            // string), so callers must rely on the return value.
            type = "";
            exprPart = "";
            endChar = "";
            if (AppCore.VB2CS)
            {
                // Handles the 'x as T' form: everything after the first ' as ' becomes the type.
                // If the ' as ' sits inside round brackets, it belongs to a nested expression and
                // this form is not taken. exprPart and endChar come from SplitDeclaratorName
                // applied to the type text, not from the left operand.
                int index = TextScanner.IndexOfCode(str, " as ", 0, true);
                if (index > -1 && !Brackets.IsInside(str, index, StringDelimiter.Round))
                {
                    Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(str.Substring(index + " as ".Length).Trim(), out type, out exprPart, out endChar);
                    return true;
                }
            }
            // Every pattern below needs an opening round bracket somewhere in str, so a string
            // without one cannot match. This also means str is not empty when str[0] is read
            // further down.
            if (str.IndexOf('(') == -1)
                return false;
            // Strips a leading System. so that, for example, System.Int32.Parse( is compared below
            // as Int32.Parse(. str stays modified for all later checks.
            if (IsDotNetSource && str.IndexOf('.') > -1 && TextUtil.StartsWithOrdinal(str, "System."))
                str = str.Substring("System.".Length);
            if (str.IndexOf('.') > -1 && IsDotNetSource)
                if (TextUtil.StartsWithOrdinal(str, "Convert.To") || TextUtil.StartsWithOrdinal(str, "System.Convert.To"))
                {
                    // The method name is read from just after the dot. For example, in
                    // Convert.ToInt32(x) the index is 7 and ReadName at 8 returns ToInt32. A name
                    // not listed in the switch leaves type empty, and the code falls through to
                    // the later patterns.
                    int index = TextUtil.IndexOfOrdinal(str, ".To");
                    switch (Scanner.ReadName(str, index + 1))
                    {
                        case "ToString":
                            type = GetNetType(TypeInfo.String);
                            break;
                        case "ToBoolean":
                            type = GetNetType(TypeInfo.Boolean);
                            break;
                        case "ToDouble":
                            type = GetNetType(TypeInfo.Double);
                            break;
                        case "ToSingle":
                            type = GetNetType(TypeInfo.Float);
                            break;
                        case "ToChar":
                            type = GetNetType(TypeInfo.Char);
                            break;
                        case "ToDateTime":
                            type = GetNetType(TypeInfo.Date);
                            break;
                        case "ToDecimal":
                            type = GetNetType(TypeInfo.Decimal);
                            break;
                        case "ToInt32":
                            type = GetNetType(TypeInfo.Int);
                            break;
                        case "ToInt16":
                            type = GetNetType(TypeInfo.Short);
                            break;
                        case "ToInt64":
                            type = GetNetType(TypeInfo.Long);
                            break;
                        case "ToByte":
                            type = GetNetType(TypeInfo.Byte);
                            break;
                        case "ToSByte":
                            type = GetNetType(TypeInfo.SByte);
                            break;
                        case "ToUInt32":
                            type = GetNetType(TypeInfo.UnsignedInt);
                            break;
                        case "ToUInt16":
                            type = GetNetType(TypeInfo.UnsignedShort);
                            break;
                        case "ToUInt64":
                            type = GetNetType(TypeInfo.UnsignedLong);
                            break;
                    }
                    // A recognised conversion counts only if the bracket opened at the first '('
                    // closes at the last character. With Convert.ToInt32(a)+1, the bracket closes
                    // at 17 in a string of length 20, so the method returns false without trying
                    // the later patterns.
                    if (type.Length > 0)
                    {
                        int index2 = str.IndexOf('(');
                        if (index2 == -1)
                            return false;
                        if (Brackets.FindClosing(str, index2) != str.Length - 1)
                            return false;
                        return true;
                    }
                }
            // Java-style parse calls map to the fixed type for each prefix. The prefix must
            // include the opening bracket, so a bare reference such as Integer.parseInt without a
            // call is not taken.
            if (AppCore.JAVATOCSHARPCONVERT && str.IndexOf('.') > -1 && TextUtil.IndexOfOrdinal(str, ".parse") > -1)
            {
                if (TextUtil.StartsWithOrdinal(str, "Boolean.parseBoolean("))
                    type = GetNetType(TypeInfo.Boolean);
                else if (TextUtil.StartsWithOrdinal(str, "Double.parseDouble("))
                    type = GetNetType(TypeInfo.Double);
                else if (TextUtil.StartsWithOrdinal(str, "Float.parseFloat("))
                    type = GetNetType(TypeInfo.Float);
                else if (TextUtil.StartsWithOrdinal(str, "Integer.parseInt("))
                    type = GetNetType(TypeInfo.Int);
                else if (TextUtil.StartsWithOrdinal(str, "Short.parseShort("))
                    type = GetNetType(TypeInfo.Short);
                else if (TextUtil.StartsWithOrdinal(str, "Long.parseLong("))
                    type = GetNetType(TypeInfo.Long);
                else if (TextUtil.StartsWithOrdinal(str, "UInteger.parseUInt("))
                    type = GetNetType(TypeInfo.UnsignedInt);
                else if (TextUtil.StartsWithOrdinal(str, "UShort.parseUShort("))
                    type = GetNetType(TypeInfo.UnsignedShort);
                else if (TextUtil.StartsWithOrdinal(str, "ULong.parseULong("))
                    type = GetNetType(TypeInfo.UnsignedLong);
                else if (TextUtil.StartsWithOrdinal(str, "Byte.parseByte("))
                    type = GetNetType(TypeInfo.Byte);
                else if (TextUtil.StartsWithOrdinal(str, "SByte.parseSByte("))
                    type = GetNetType(TypeInfo.SByte);
                // Same whole-string rule as the Convert branch: the call's brackets must end the
                // string, otherwise the result is false with type already set.
                if (type.Length > 0)
                {
                    int index = str.IndexOf('(');
                    if (index == -1)
                        return false;
                    if (Brackets.FindClosing(str, index) != str.Length - 1)
                        return false;
                    return true;
                }
            }
            // .NET Parse calls, accepting both the keyword spelling and the framework type
            // spelling of each target, such as int.Parse( and Int32.Parse(.
            if (IsDotNetSource && str.IndexOf('.') > -1 && TextUtil.IndexOfOrdinal(str, ".Parse") > -1)
            {
                if (TextUtil.StartsWithOrdinal(str, "bool.Parse(") || TextUtil.StartsWithOrdinal(str, "Boolean.Parse("))
                    type = GetNetType(TypeInfo.Boolean);
                else if (TextUtil.StartsWithOrdinal(str, "double.Parse(") || TextUtil.StartsWithOrdinal(str, "Double.Parse("))
                    type = GetNetType(TypeInfo.Double);
                else if (TextUtil.StartsWithOrdinal(str, "float.Parse(") || TextUtil.StartsWithOrdinal(str, "Single.Parse("))
                    type = GetNetType(TypeInfo.Float);
                else if (TextUtil.StartsWithOrdinal(str, "char.Parse(") || TextUtil.StartsWithOrdinal(str, "Char.Parse("))
                    type = GetNetType(TypeInfo.Char);
                else if (TextUtil.StartsWithOrdinal(str, "Date.Parse(") || TextUtil.StartsWithOrdinal(str, "DateTime.Parse("))
                    type = GetNetType(TypeInfo.Date);
                else if (TextUtil.StartsWithOrdinal(str, "decimal.Parse(") || TextUtil.StartsWithOrdinal(str, "Decimal.Parse("))
                    type = GetNetType(TypeInfo.Decimal);
                else if (TextUtil.StartsWithOrdinal(str, "int.Parse(") || TextUtil.StartsWithOrdinal(str, "Integer.Parse(") || TextUtil.StartsWithOrdinal(str, "Int32.Parse("))
                    type = GetNetType(TypeInfo.Int);
                else if (TextUtil.StartsWithOrdinal(str, "short.Parse(") || TextUtil.StartsWithOrdinal(str, "Short.Parse(") || TextUtil.StartsWithOrdinal(str, "Int16.Parse("))
                    type = GetNetType(TypeInfo.Short);
                else if (TextUtil.StartsWithOrdinal(str, "long.Parse(") || TextUtil.StartsWithOrdinal(str, "Long.Parse(") || TextUtil.StartsWithOrdinal(str, "Int64.Parse("))
                    type = GetNetType(TypeInfo.Long);
                else if (TextUtil.StartsWithOrdinal(str, "byte.Parse(") || TextUtil.StartsWithOrdinal(str, "Byte.Parse("))
                    type = GetNetType(TypeInfo.Byte);
                else if (TextUtil.StartsWithOrdinal(str, "sbyte.Parse(") || TextUtil.StartsWithOrdinal(str, "SByte.Parse("))
                    type = GetNetType(TypeInfo.SByte);
                else if (TextUtil.StartsWithOrdinal(str, "uint.Parse(") || TextUtil.StartsWithOrdinal(str, "UInteger.Parse(") || TextUtil.StartsWithOrdinal(str, "UInt32.Parse("))
                    type = GetNetType(TypeInfo.UnsignedInt);
                else if (TextUtil.StartsWithOrdinal(str, "ushort.Parse(") || TextUtil.StartsWithOrdinal(str, "UShort.Parse(") || TextUtil.StartsWithOrdinal(str, "UInt16.Parse("))
                    type = GetNetType(TypeInfo.UnsignedShort);
                else if (TextUtil.StartsWithOrdinal(str, "ulong.Parse(") || TextUtil.StartsWithOrdinal(str, "ULong.Parse(") || TextUtil.StartsWithOrdinal(str, "UInt64.Parse("))
                    type = GetNetType(TypeInfo.UnsignedLong);
                else if (AppCore.ConvertHelpMethods)
                {
                    // This inner list is consulted only with ConvertHelpMethods on and only when
                    // no prefix above matched. The helper type names are compared exactly as
                    // written.
                    if (TextUtil.StartsWithOrdinal(str, "int.Parse("))
                        type = GetNetType(TypeInfo.Int);
                    else if (TextUtil.StartsWithOrdinal(str, "short.Parse("))
                        type = GetNetType(TypeInfo.Short);
                    else if (TextUtil.StartsWithOrdinal(str, "DorbevoCoreTempLong.Parse("))
                        type = GetNetType(TypeInfo.Long);
                    else if (TextUtil.StartsWithOrdinal(str, "DorbevoCoreTempUnsignedChar.Parse("))
                        type = GetNetType(TypeInfo.Byte);
                    else if (TextUtil.StartsWithOrdinal(str, "DorbevoCoreTempSignedChar.Parse("))
                        type = GetNetType(TypeInfo.SByte);
                    else if (TextUtil.StartsWithOrdinal(str, "DorbevoCoreTempUnsignedInt.Parse("))
                        type = GetNetType(TypeInfo.UnsignedInt);
                    else if (TextUtil.StartsWithOrdinal(str, "DorbevoCoreTempUnsignedShort.Parse("))
                        type = GetNetType(TypeInfo.UnsignedShort);
                    else if (TextUtil.StartsWithOrdinal(str, "DorbevoCoreTempUnsignedLong.Parse("))
                        type = GetNetType(TypeInfo.UnsignedLong);
                }
                // Same whole-string check as above: the Parse call must cover the entire
                // expression.
                if (type.Length > 0)
                {
                    int index = str.IndexOf('(');
                    if (index == -1)
                        return false;
                    if (Brackets.FindClosing(str, index) != str.Length - 1)
                        return false;
                    return true;
                }
            }
            // C-style cast '(T)expr'. A missing closing bracket means the text is not balanced. A
            // closing bracket at the very end means the whole text is a parenthesised expression
            // such as (a + b), not a cast.
            if (str[0] == '(')
            {
                int closingBracketIndex = Brackets.FindClosing(str, 0);
                if (closingBracketIndex == -1)
                    return false;
                if (closingBracketIndex == str.Length - 1)
                    return false;
                // Trailing pointer and reference markers and spaces are dropped from the bracket
                // contents, so (char*)p gives char and (Foo &)r gives Foo.
                string castTypeStr = Brackets.GetContents(str, 0, closingBracketIndex).TrimEnd(new char[] { '*', '&', ' ' });
                if (castTypeStr.Length > 0)
                {
                    string castTypeStr2;
                    // An array suffix is removed only for the identifier test below. For example,
                    // int[] is cut at its '[' to give int. castTypeStr itself keeps the suffix.
                    if (castTypeStr[castTypeStr.Length - 1] == ']')
                    {
                        int arrTypeClosingBracketIndex = Brackets.FindOpening(castTypeStr, castTypeStr.Length - 1);
                        castTypeStr2 = castTypeStr.Substring(0, arrTypeClosingBracketIndex).TrimEnd();
                    }
                    else
                    {
                        castTypeStr2 = castTypeStr;
                    }
                    if (castTypeStr2.Length > 0)
                    {
                        string genTypeArgs;
                        // A generic argument list is likewise cut off for the identifier test, so
                        // List<int> is checked as List.
                        if (castTypeStr2[castTypeStr2.Length - 1] == '>')
                        {
                            int genArgsStartIndex = Brackets.FindOpeningAngle(castTypeStr2, castTypeStr2.Length - 1);
                            genTypeArgs = castTypeStr2.Substring(0, genArgsStartIndex).TrimEnd();
                        }
                        else
                        {
                            genTypeArgs = castTypeStr2;
                        }
                        // Only a plain identifier in the brackets counts as a type. For (a + b) *
                        // c, the contents are a + b, which fails here, so the later patterns are
                        // tried.
                        if (Scanner.IsValidIdentifierName(genTypeArgs))
                        {
                            // The text after the bracket must be exactly one right operand. If
                            // GetRightOperand reads less than the whole remainder, the bracket
                            // applies only to part of the expression, and the cast is rejected.
                            string exprPart2 = str.Substring(closingBracketIndex + 1).Trim();
                            if (exprPart2 != Code_Conversion_Core.ExpressionScanner.GetRightOperand(exprPart2, -1, OperatorPrecedence.None).Trim())
                                return false;
                            // The type is split from castTypeStr, which still carries any array or
                            // generic suffix. For example, (List<int>)x yields List<int>.
                            Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(castTypeStr, out type, out exprPart, out endChar);
                            return true;
                        }
                    }
                }
            }
            // C++-style static_cast<T>(x) and dynamic_cast<T>(x), recognised only with
            // ConvertHelpMethods on. The cheap '<' and '_' checks run before the prefix
            // comparison.
            if (AppCore.ConvertHelpMethods && str.IndexOf('<') > -1 && str.IndexOf('_') > -1)
                if (TextUtil.StartsWithOrdinal(str, "static_cast<") || TextUtil.StartsWithOrdinal(str, "dynamic_cast<"))
                {
                    // Given the prefix check, the first '<' in str is the one right after the cast
                    // keyword. Its matching '>' marks the end of the type.
                    int greaterThanIndex = str.IndexOf('<');
                    int closingIndex = Brackets.FindClosingAngle(str, greaterThanIndex);
                    // The next character after the closing angle must start the argument list.
                    // Anything else, such as a member access, is not this cast form.
                    if (closingIndex == str.Length || TextScanner.CharAhead(str, closingIndex + 1) != '(')
                        return false;
                    int openingBracketIndex = str.IndexOf('(', closingIndex + 1);
                    if (openingBracketIndex == -1)
                        return false;
                    // The argument list must end the string, so static_cast<int>(a) + b is
                    // rejected.
                    if (Brackets.FindClosing(str, openingBracketIndex) != str.Length - 1)
                        return false;
                    // The type is the text between the angles, with trailing pointer markers and
                    // spaces removed. For example, static_cast<Foo*>(p) gives Foo.
                    Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(Brackets.GetContents(str, greaterThanIndex, closingIndex).TrimEnd(new char[] { '*', ' ' }), out type, out exprPart, out endChar);
                    return true;
                }
            if (AppCore.VBCONVERT4)
            {
                // VB CType, DirectCast, TryCast and CTypeDynamic take the type as their second
                // argument. The call must span the whole string, and its contents are split on
                // top-level commas only, so commas inside nested calls do not count. For example,
                // CType(a, Integer) gives Integer. Any other argument count falls through to the
                // list below.
                if (TextUtil.StartsWithOrdinal(str, "CType(") || TextUtil.StartsWithOrdinal(str, "DirectCast(") || TextUtil.StartsWithOrdinal(str, "TryCast(") || TextUtil.StartsWithOrdinal(str, "CTypeDynamic("))
                {
                    int openingBracketIndex = str.IndexOf('(');
                    if (openingBracketIndex == -1)
                        return false;
                    int closingBracketIndex = Brackets.FindClosing(str, openingBracketIndex);
                    if (closingBracketIndex != str.Length - 1)
                        return false;
                    string argsStr = Brackets.GetContents(str, openingBracketIndex, closingBracketIndex);
                    if (argsStr.Length > 0)
                    {
                        string[] args = TextScanner.SplitTopLevel(argsStr, ',', false);
                        if (args.Length == 2)
                        {
                            Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(args[1].Trim(), out type, out exprPart, out endChar);
                            return true;
                        }
                    }
                }
                // VB conversion functions each have a fixed target type. CType( and the other
                // two-argument forms are not in this list, so if they failed above, the method
                // ends up returning false.
                if (TextUtil.StartsWithOrdinal(str, "CStr("))
                    type = GetNetType(TypeInfo.String);
                else if (TextUtil.StartsWithOrdinal(str, "CObj("))
                    type = GetNetType(TypeInfo.Object);
                else if (TextUtil.StartsWithOrdinal(str, "CBool("))
                    type = GetNetType(TypeInfo.Boolean);
                else if (TextUtil.StartsWithOrdinal(str, "CDbl("))
                    type = GetNetType(TypeInfo.Double);
                else if (TextUtil.StartsWithOrdinal(str, "CSng("))
                    type = GetNetType(TypeInfo.Float);
                else if (TextUtil.StartsWithOrdinal(str, "CChar("))
                    type = GetNetType(TypeInfo.Char);
                else if (TextUtil.StartsWithOrdinal(str, "CDate("))
                    type = GetNetType(TypeInfo.Date);
                else if (TextUtil.StartsWithOrdinal(str, "CDec("))
                    type = GetNetType(TypeInfo.Decimal);
                else if (TextUtil.StartsWithOrdinal(str, "CInt("))
                    type = GetNetType(TypeInfo.Int);
                else if (TextUtil.StartsWithOrdinal(str, "CShort("))
                    type = GetNetType(TypeInfo.Short);
                else if (TextUtil.StartsWithOrdinal(str, "CLng("))
                    type = GetNetType(TypeInfo.Long);
                else if (TextUtil.StartsWithOrdinal(str, "CByte("))
                    type = GetNetType(TypeInfo.Byte);
                else if (TextUtil.StartsWithOrdinal(str, "CSByte("))
                    type = GetNetType(TypeInfo.SByte);
                else if (TextUtil.StartsWithOrdinal(str, "CUInt("))
                    type = GetNetType(TypeInfo.UnsignedInt);
                else if (TextUtil.StartsWithOrdinal(str, "CUShort("))
                    type = GetNetType(TypeInfo.UnsignedShort);
                else if (TextUtil.StartsWithOrdinal(str, "CULng("))
                    type = GetNetType(TypeInfo.UnsignedLong);
                // The conversion call must cover the whole string, as in the other fixed-type
                // branches.
                if (type.Length > 0)
                {
                    int index = str.IndexOf('(');
                    if (index == -1)
                        return false;
                    if (Brackets.FindClosing(str, index) != str.Length - 1)
                        return false;
                    return true;
                }
            }
            // No pattern accepted the string. type may still be empty here, or hold the value of a
            // pattern rejected by a later check.
            return false;
        }


        /// <summary>
        /// Names already qualified under System. in the VB modes, or under java. in the Java mode,
        /// are returned unchanged. Anything else is looked up at pos through NameReplacer, and src
        /// itself is returned when no replacement is found.
        /// </summary>
        public static string GetTypeReplacement(string src, int pos)
        {
            if (src.IndexOf('.') > -1)
            {
                if (AppCore.VB2CS || AppCore.VBCONVERT4)
                {
                    if (TextUtil.StartsWithOrdinal(src, "System."))
                        return src;
                }
                if (AppCore.JAVATOCSHARPCONVERT)
                {
                    if (TextUtil.StartsWithOrdinal(src, "java."))
                        return src;
                }
            }
            TypeReplacement typeReplacement;
            if (NameReplacer.Instance.TryGetTypeReplacement(src, pos, out typeReplacement))
                return typeReplacement.Replacement;
            return src;
        }


        /// <summary>
        /// Returns the value for the first key matching noteName, trying stages in order of
        /// strictness. The first stage looks up the normalised name directly with the dictionary's
        /// own comparer, so keys are not normalised there. Each later stage normalises every key
        /// and walks the keys in enumeration order, so when several keys qualify in one stage, that
        /// order decides the result. An empty noteName, or no match at all, gives default(T), which
        /// is null for reference types.
        /// </summary>
        public static T GetBestMatch<T>(string noteName, IReadOnlyDictionary<string, T> typeReplacement)
        {
            if (noteName.Length == 0) return default(T);
            TrimNoteSymbols(ref noteName);

            // The exact lookup must run before the loose passes. Otherwise a shorter key that
            // merely ends or contains the name could win over the key that is identical.
            if (typeReplacement.TryGetValue(noteName, out T exactMatch))
                return exactMatch;

            foreach (string key in typeReplacement.Keys)
            {
                string replacedKey = key;
                TrimReplacementSymbols(ref replacedKey);
                if (EndsWithName(noteName, replacedKey, ComparisonSettings.Instance.NameComparison))
                    return typeReplacement[key];
            }

            foreach (string key in typeReplacement.Keys)
            {
                string replacedKey = key;
                TrimReplacementSymbols(ref replacedKey);
                if (ContainsNamespace(noteName, replacedKey, ComparisonSettings.Instance.NamespaceComparison))
                    return typeReplacement[key];
            }

            foreach (string key in typeReplacement.Keys)
            {
                string replacedKey = key;
                TrimReplacementSymbols(ref replacedKey);
                if (ContainsName(noteName, replacedKey, TypeNameHelper.TokenDelimiters))
                    return typeReplacement[key];
            }

            return default(T);
        }

        /// <summary>
        /// List version of the same cascade, matching against each item's Replacement. A language
        /// of -1 accepts items of any language; any other value skips items whose Language differs.
        /// The exact-match pass honours AppCore.IgnoreCase. The later passes use the comparison
        /// settings, and the earliest qualifying item in list order is returned.
        /// </summary>
        public static T GetBestMatch<T>(string noteName, int language, IReadOnlyList<T> items) where T : ReplacementItem
        {
            if (noteName.Length == 0) return default(T);
            TrimNoteSymbols(ref noteName);

            foreach (T item in items)
            {
                if (language != -1 && item.Language != language)
                    continue;
                string replacedKey = item.Replacement;
                TrimReplacementSymbols(ref replacedKey);
                if (AppCore.IgnoreCase)
                {
                    if (!string.Equals(noteName, replacedKey, StringComparison.OrdinalIgnoreCase))
                        continue;
                    return item;
                }
                else
                {
                    if (noteName == replacedKey)
                        return item;
                }
            }

            // Second stage: the normalised replacement must match the end of noteName under the
            // configured name comparison.
            foreach (T item in items)
            {
                if (language != -1 && item.Language != language)
                    continue;
                string replacedKey = item.Replacement;
                TrimReplacementSymbols(ref replacedKey);
                if (EndsWithName(noteName, replacedKey, ComparisonSettings.Instance.NameComparison))
                    return item;
            }

            // Third stage: namespace containment under the configured namespace comparison.
            foreach (T item in items)
            {
                if (language != -1 && item.Language != language)
                    continue;
                string replacedKey = item.Replacement;
                TrimReplacementSymbols(ref replacedKey);
                if (ContainsNamespace(noteName, replacedKey, ComparisonSettings.Instance.NamespaceComparison))
                    return item;
            }

            // Last and loosest stage: the replacement appears as a name inside noteName, split on
            // TypeNameHelper.TokenDelimiters.
            foreach (T item in items)
            {
                if (language != -1 && item.Language != language)
                    continue;
                string replacedKey = item.Replacement;
                TrimReplacementSymbols(ref replacedKey);
                if (ContainsName(noteName, replacedKey, TypeNameHelper.TokenDelimiters))
                    return item;
            }

            return default(T);
        }


        /// <summary>
        /// Normalises a name taken from the converted code. In C++ mode, scope and arrow separators
        /// become dots, so std::vector becomes std.vector. Without package and namespace handling,
        /// the DorbevoGlobalScope. prefix is removed. Finally, type suffixes are trimmed.
        /// </summary>
        private static void TrimNoteSymbols(ref string noteName)
        {
            if (AppCore.CPP2CS)
            {
                noteName = noteName.Replace("::", ".").Replace("->", ".");
            }
            if (!AppCore.HandlePackagesAndNamespaces && noteName.IndexOf('.') > -1 && noteName.Length > "DorbevoGlobalScope".Length && TextUtil.StartsWithOrdinal(noteName, "DorbevoGlobalScope."))
                noteName = noteName.Substring("DorbevoGlobalScope.".Length);
            TypeNameHelper.TrimTypeSuffixes(ref noteName, false);
        }

        /// <summary>
        /// Applies the same separator and prefix normalisation to a replacement entry but, unlike
        /// TrimNoteSymbols, does not trim type suffixes. Any suffix on a replacement therefore
        /// still takes part in the comparisons.
        /// </summary>
        private static void TrimReplacementSymbols(ref string replacedKey)
        {
            if (AppCore.CPP2CS)
            {
                replacedKey = replacedKey.Replace("::", ".").Replace("->", ".");
            }
            if (!AppCore.HandlePackagesAndNamespaces && replacedKey.IndexOf('.') > -1 && replacedKey.Length > "DorbevoGlobalScope".Length && TextUtil.StartsWithOrdinal(replacedKey, "DorbevoGlobalScope."))
                replacedKey = replacedKey.Substring("DorbevoGlobalScope.".Length);
        }

        /// <summary>
        /// With Java collection conversion on and a replacement under java.util., a bare name
        /// matches when the matching import assumption is enabled. For example, ArrayList equals
        /// java.util.ArrayList when the java.util assumption is set. These checks use the names
        /// before normalisation.
        /// </summary>
        public static bool IsTypeEqual(string noteName, string replacement)
        {
            if (Options.General.ConvertJavaCollections && TextUtil.StartsWithOrdinal(replacement, "java.util."))
            {
                if (Options.ConverterOptions.Assume_java_util_import_for_snippets && "java.util." + noteName == replacement)
                    return true;
                if (Options.ConverterOptions.Assume_javautilconcurrent_import_for_snippets && "java.util.concurrent." + noteName == replacement)
                    return true;
                if (Options.ConverterOptions.Assume_java_util_function_import_for_snippets && "java.util.function." + noteName == replacement)
                    return true;
                if (Options.ConverterOptions.Assume_java_util_stream_import_for_snippets && "java.util.stream." + noteName == replacement)
                    return true;
            }
            TrimNoteSymbols(ref noteName);
            TrimReplacementSymbols(ref replacement);
            // A System. qualifier on the note name is removed when the replacement has none, so
            // System.String can equal String. When both carry it, the qualifier is kept.
            if (TextUtil.StartsWithOrdinal(noteName, "System.") && !TextUtil.StartsWithOrdinal(replacement, "System."))
                noteName = TypeParser.RemoveSystemFromTypeName(noteName);

            // Same order of checks as GetBestMatch: exact equality, trailing name, namespace
            // containment, then name containment.
            if (noteName == replacement)
                return true;
            if (EndsWithName(noteName, replacement, ComparisonSettings.Instance.NameComparison))
                return true;
            if (ContainsNamespace(noteName, replacement, ComparisonSettings.Instance.NamespaceComparison))
                return true;
            if (ContainsName(noteName, replacement, TypeNameHelper.TokenDelimiters))
                return true;
            return false;
        }

        /// <summary>
        /// Both names must resolve to the same known TypeInfo through GetTypeFromExpression. If
        /// noteName resolves to TypeInfo.None, the result is false regardless of the replacement.
        /// </summary>
        private static bool IsTypeConversionConsistentForMatch(string noteName, string replacement)
        {
            TypeInfo type1 = GetTypeFromExpression(noteName);
            if (type1 != TypeInfo.None)
            {
                if (GetTypeFromExpression(replacement) == type1)
                    return true;
            }
            return false;
        }
}
