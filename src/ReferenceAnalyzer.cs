/*
 * Decides whether an occurrence of a name in one line of source text really refers to a given
 * member or type, and measures the text span such a reference covers. GetReferenceBounds and
 * GetCallBounds find the qualifier through GetQualifier and compute start and end offsets.
 * IsMemberReference, IsTypeReference and IsLocalTypeReference run IsFalseReference, which applies
 * a chain of private exclusion checks in a fixed order, and then compare the qualifier with the
 * declaring type through IsQualifierMismatch. SplitExpression and the Matches methods split a
 * whole expression into qualifier and final name and check whether it has the shape of a call,
 * property or field. Behaviour branches throughout on the language flags in AppCore and on lookups
 * in SymbolTable.Current, and GetQualifier and SplitExpression results are stored in two static
 * dictionaries until ClearCaches empties them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// All members are static and share the two memo dictionaries declared at the end of the class;
/// there is no locking around them.
/// </summary>
internal static class ReferenceAnalyzer
{

    /// <summary>
    /// Empties both memo tables. Stored qualifiers and splits are returned later even if AppCore's
    /// language flags or SymbolTable.Current have changed since they were stored, so this is the
    /// only way to make those lookups compute again.
    /// </summary>
    public static void ClearCaches()
    {
        SplitCache.Clear();
        QualifierCache.Clear();
    }

    /// <summary>
    /// Finds the span of a plain reference to name at position. start is the beginning of its
    /// qualifier, or position itself when the name is unqualified, and end is one past the last
    /// character of the name; argument lists are not included.
    /// </summary>
    public static bool GetReferenceBounds(string line, string name, int position, out string qualifier, out int start, out int end)
    {
        // When Scanner.EndsIdentifier is true at position, the name is handled as qualified. For
        // "a.b" with the name at 2 and GetQualifier giving "a", LastIndexOfOrdinal searches
        // backwards from index 1, so start is 0 and end is 3.
        if (Scanner.EndsIdentifier(line, position) == true)
        {
            qualifier = GetQualifier(line, position);

            if (qualifier.Length > 0)
                start = TextUtil.LastIndexOfOrdinal(line, qualifier, position - 1);
            else
            {
                // A qualified shape with an empty qualifier cannot be bounded, so both offsets are
                // -1 and callers get false.
                start = -1;
                end = -1;

                return false;
            }
        }
        else
        {
            qualifier = "";
            start = position;
        }

        end = position + name.Length;

        return true;
    }

    /// <summary>
    /// Like GetReferenceBounds, but end also covers any type-argument list and argument list after
    /// the name, and typeArguments receives the type-argument text with its brackets. Returns false
    /// when no qualifier is found or when end does not land past position, which also covers a
    /// missing closing bracket.
    /// </summary>
    public static bool GetCallBounds(string line, string name, int position, MethodDescription method,
        out string qualifier, out int start, out int end, out string typeArguments)
    {
        if (Scanner.EndsIdentifier(line, position) == true)
        {
            qualifier = GetQualifier(line, position);

            if (qualifier.Length > 0)
                start = TextUtil.LastIndexOfOrdinal(line, qualifier, position - 1);
            else
            {
                start = -1;
                end = -1;
                // typeArguments is an out parameter, so it must be assigned before this early
                // return as well.
                typeArguments = "";

                return false;
            }
        }
        else
        {
            qualifier = "";
            start = position;
        }

        // In VB source, parentheses after a name may hold an argument list, an (Of ...)
        // type-argument list, or both, so each shape is measured separately.
        if (AppCore.SourceIsVB)
        {
            typeArguments = "";

            // A property declared without parameters may still be followed by parentheses; how
            // much of them is covered depends on ParameterCount.
            if (method != null && method.IsProperty == true && method.HasParameters == false)
            {
                if (position + name.Length < line.Length && TextScanner.CharAhead(line, position + name.Length) == '(')
                {
                    int openParen = line.IndexOf('(', position + name.Length);

                    if (method != null && method.ParameterCount == 0)
                    {
                        // Only an empty "()" is absorbed into the span. Any other text inside the
                        // parentheses leaves end right after the name.
                        if (TextScanner.CharAhead(line, openParen + 1) == ')')
                            end = 1 + line.IndexOf(')', openParen + 1);
                        else
                            end = position + name.Length;
                    }
                    else
                        end = 1 + Brackets.FindClosing(line, openParen);
                }
                else
                    end = position + name.Length;
            }
            else
            {
                // afterName is the index just past the name. What follows may be a call, an (Of
                // ...) list, an (Of ...) list followed by a call, or an angle-bracket list.
                int afterName = position + name.Length;

                if (afterName < line.Length)
                {
                    char nextChar = TextScanner.CharAhead(line, afterName);

                    if (nextChar == '(')
                    {
                        int openParen = line.IndexOf('(', afterName);
                        // closeParen is -1 when the bracket is unbalanced. On the plain-call path
                        // this makes end 0, and the final check turns that into false.
                        int closeParen = Brackets.FindClosing(line, openParen);

                        // Worked example: for "Foo(Of T)(x)" at position 0, openParen is 3 and
                        // closeParen is 8, so typeArguments is "(Of T)". A '(' follows at 9 and
                        // closes at 11, so end is 12.
                        if (TextScanner.StartsWithTokenAt(line, openParen, "(Of ", false, true) == true)
                        {
                            // An unclosed (Of list leaves end right after the name. For a
                            // non-empty name that is still past position, so the result is true
                            // with empty typeArguments.
                            if (closeParen == -1)
                                end = afterName;
                            else
                            {
                                typeArguments = line.Substring(openParen, 1 + closeParen - openParen);

                                if (closeParen + 1 < line.Length && TextScanner.CharAhead(line, closeParen + 1) == '(')
                                {
                                    openParen = line.IndexOf('(', closeParen + 1);
                                    end = 1 + Brackets.FindClosing(line, openParen);
                                }
                                else
                                    end = closeParen + 1;
                            }
                        }
                        else
                            end = closeParen + 1;
                    }
                    else if (nextChar == '<')
                    {
                        // Angle-bracket type arguments are handled the same way: typeArguments
                        // gets "<...>", and end moves past an argument list that directly follows,
                        // if there is one.
                        int openAngle = line.IndexOf('<', afterName);
                        int closeAngle = Brackets.FindClosingAngle(line, openAngle);

                        if (closeAngle == -1)
                            end = afterName;
                        else
                        {
                            typeArguments = line.Substring(openAngle, 1 + closeAngle - openAngle);

                            if (closeAngle + 1 < line.Length && TextScanner.CharAhead(line, closeAngle + 1) == '(')
                            {
                                int argumentsOpen = line.IndexOf('(', closeAngle + 1);
                                end = 1 + Brackets.FindClosing(line, argumentsOpen);
                            }
                            else
                                end = closeAngle + 1;
                        }
                    }
                    else
                        end = afterName;
                }
                else
                    end = afterName;
            }
        }
        else if (method != null && method.IsProperty == true)
        {
            // Outside VB, only the name of a property is covered.
            end = position + name.Length;
            typeArguments = "";
        }
        else
        {
            // FindArgumentListStart returns the index of the call's '(' and also reports the
            // type-argument text. -1 means no argument list was found, and end becomes -1 so the
            // call is rejected.
            int argumentsOpen = Code_Conversion_Core.ExpressionScanner.FindArgumentListStart(line, position, name, out typeArguments);

            if (argumentsOpen > -1)
                end = 1 + Brackets.FindClosing(line, argumentsOpen);
            else
                end = -1;
        }

        // end at or before position means there is no usable span. This covers the -1 from a
        // missing argument list and the 0 from 1 + FindClosing when the closing bracket is
        // missing.
        if (end <= position)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Reports whether the name at position is written to. It must be followed by one of the
    /// recognised assignment operators; assignmentOperator and assignedValue receive the operator
    /// and the trimmed text after it, so "x += 5" gives "+=" and "5".
    /// </summary>
    public static bool IsAssignmentTarget(string line, string name, int position, out string assignedValue, out string assignmentOperator)
    {
        assignedValue = "";
        assignmentOperator = "";

        // qualifiedName is the operand that ends right after the name, so it includes any
        // qualifier written in front of it.
        string qualifiedName = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, position + name.Length, OperatorPrecedence.None);

        // In VB, '=' also compares, so only a name that starts the statement counts. For "x.y = 1"
        // with "y" at 2 and qualifiedName "x.y", the prefix length is 2 - (3 - 1) = 0 and the
        // check passes. "If x.y = 1" leaves "If" in front and returns false.
        if (AppCore.SourceIsVB &&
            line.Substring(0, position - (qualifiedName.Length - name.Length)).Trim().Length > 0)
            return false;

        string rest = line.Substring(position + name.Length).TrimStart();

        // The single '=' test has to exclude "==", which also starts with '='. The compound
        // operators are tried in turn, and "\=" only for VB source.
        if (TextUtil.StartsWithChar(rest, '=') && !TextUtil.StartsWithOrdinal(rest, "=="))
            assignmentOperator = "=";
        else if (TextUtil.StartsWithOrdinal(rest, "+="))
            assignmentOperator = "+=";
        else if (TextUtil.StartsWithOrdinal(rest, "-="))
            assignmentOperator = "-=";
        else if (TextUtil.StartsWithOrdinal(rest, "*="))
            assignmentOperator = "*=";
        else if (TextUtil.StartsWithOrdinal(rest, "/="))
            assignmentOperator = "/=";
        else if (AppCore.SourceIsVB && TextUtil.StartsWithOrdinal(rest, "\\="))
            assignmentOperator = "\\=";
        else if (TextUtil.StartsWithOrdinal(rest, "&="))
            assignmentOperator = "&=";
        else if (TextUtil.StartsWithOrdinal(rest, "|="))
            assignmentOperator = "|=";
        else if (TextUtil.StartsWithOrdinal(rest, "^="))
            assignmentOperator = "^=";

        if (assignmentOperator.Length > 0)
        {
            // The operator is searched again in the full line, starting at the end of the name, so
            // the value offset is relative to line and not to the trimmed rest.
            int operatorPosition = TextUtil.IndexOfOrdinal(line, assignmentOperator, position + name.Length);

            if (AppCore.SourceIsCSharp)
            {
                // An '=' inside curly braces still makes the method return true, but assignedValue
                // stays empty for it.
                if (assignmentOperator == "=" && Brackets.IsInside(line, operatorPosition, BracketType.Curly) == true)
                    assignedValue = "";
                else
                    assignedValue = line.Substring(operatorPosition + assignmentOperator.Length).Trim();
            }
            else
                assignedValue = line.Substring(operatorPosition + assignmentOperator.Length).Trim();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test for an element write. openParen is the index of the bracket after the target, and
    /// the operator must follow its matching closing bracket. Returns false when that bracket is
    /// unbalanced.
    /// </summary>
    public static bool IsIndexedAssignmentTarget(string line, int openParen, out string assignedValue, out string assignmentOperator)
    {
        assignedValue = "";
        assignmentOperator = "";

        if (AppCore.SourceIsVB)
        {
            string qualifiedName = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, openParen, OperatorPrecedence.None);

            // As in IsAssignmentTarget, the target must start the statement; any text other than
            // the qualified name before the parenthesis means the element is being read.
            if (line.Substring(0, openParen).Trim() != qualifiedName)
                return false;
        }

        int closeParen = Brackets.FindClosing(line, openParen);

        if (closeParen > -1)
        {
            // rest starts after the closing bracket, so for "a(1) -= 2" it is "-= 2" and
            // assignedValue becomes "2".
            string rest = line.Substring(closeParen + 1).TrimStart();

            if (TextUtil.StartsWithChar(rest, '=') && !TextUtil.StartsWithOrdinal(rest, "=="))
                assignmentOperator = "=";
            else if (TextUtil.StartsWithOrdinal(rest, "+="))
                assignmentOperator = "+=";
            else if (TextUtil.StartsWithOrdinal(rest, "-="))
                assignmentOperator = "-=";
            else if (TextUtil.StartsWithOrdinal(rest, "*="))
                assignmentOperator = "*=";
            else if (TextUtil.StartsWithOrdinal(rest, "/="))
                assignmentOperator = "/=";
            else if (AppCore.SourceIsVB && TextUtil.StartsWithOrdinal(rest, "\\="))
                assignmentOperator = "\\=";
            else if (TextUtil.StartsWithOrdinal(rest, "&="))
                assignmentOperator = "&=";
            else if (TextUtil.StartsWithOrdinal(rest, "|="))
                assignmentOperator = "|=";
            else if (TextUtil.StartsWithOrdinal(rest, "^="))
                assignmentOperator = "^=";

            if (assignmentOperator.Length > 0)
            {
                int operatorPosition = TextUtil.IndexOfOrdinal(line, assignmentOperator, closeParen + 1);
                assignedValue = line.Substring(operatorPosition + assignmentOperator.Length).Trim();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the trimmed operand written just before the member-access separator that precedes
    /// position, where position is the index of the member name. A leading cast or "new " is
    /// removed. Results are cached under position and line text only; the language flags are not
    /// part of the key.
    /// </summary>
    public static string GetQualifier(string line, int position)
    {
        string cachedQualifier;

        if (QualifierCache.TryGetValue(position.ToString() + ":" + line, out cachedQualifier) == true)
            return cachedQualifier;

        string qualifier;

        // The operand is read from the first character of the separator. C++ "::" and "->" are two
        // characters, so reading starts at position - 2. A '?' two characters back marks a
        // null-conditional "?." when C# is converted. Otherwise the one-character '.' at position
        // - 1 is used.
        if (AppCore.EitherSideIsCpp)
        {
            if (line[position - 1] == ':' && line[position - 2] == ':')
                qualifier = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, position - 2, OperatorPrecedence.None).Trim();
            else if (line[position - 1] == '>' && line[position - 2] == '-')
                qualifier = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, position - 2, OperatorPrecedence.None).Trim();
            else if (AppCore.CSharpToCpp && position - 2 > 0 && line[position - 2] == '?')
                qualifier = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, position - 2, OperatorPrecedence.None).Trim();
            else
                qualifier = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, position - 1, OperatorPrecedence.None).Trim();
        }
        else if (AppCore.CSharpToJava || AppCore.CSharpToVB || AppCore.CSharpToPython)
        {
            if (position - 2 > 0 && line[position - 2] == '?')
                qualifier = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, position - 2, OperatorPrecedence.None).Trim();
            else
                qualifier = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, position - 1, OperatorPrecedence.None).Trim();
        }
        else
            qualifier = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(line, position - 1, OperatorPrecedence.None).Trim();

        // A qualifier starting with '(' is kept whole when it is one parenthesized group, as in
        // "(a + b)", or when a '.' directly follows the group, as in "(a).b". Otherwise the group
        // is taken as a cast and dropped, so "(Foo)bar" yields "bar".
        if (TextUtil.StartsWithChar(qualifier, '('))
        {
            // If the group is unbalanced, FindClosing's -1 makes the '.' test read the '(' at
            // index 0. Substring(0) then returns the whole qualifier.
            int closeParen = Brackets.FindClosing(qualifier, 0);

            if (closeParen == qualifier.Length - 1)
            {
                // Each return path stores its result before returning. Add does not meet an
                // existing key because the lookup at the top has just missed for this same key.
                QualifierCache.Add(position.ToString() + ":" + line, qualifier);
                return qualifier;
            }
            else if (qualifier[closeParen + 1] == '.')
            {
                QualifierCache.Add(position.ToString() + ":" + line, qualifier);
                return qualifier;
            }
            else
            {
                string afterCast = qualifier.Substring(closeParen + 1).TrimStart();
                QualifierCache.Add(position.ToString() + ":" + line, afterCast);
                return afterCast;
            }
        }
        else if (TextUtil.StartsWithOrdinal(qualifier, Keywords.New + " "))
            qualifier = qualifier.Substring(Keywords.New.Length + 1);

        // A leading new keyword has already been removed at this point, so "new Foo()" is cached
        // as "Foo()".
        QualifierCache.Add(position.ToString() + ":" + line, qualifier);

        return qualifier;
    }

    /// <summary>
    /// Decides whether the name at position refers to the given member. The result is true only
    /// when IsFalseReference finds no reason to exclude the occurrence and, for a qualified
    /// non-constructor member at class-level or global scope, the qualifier fits the declaring
    /// type. An unqualified name never matches a global-scope member.
    /// </summary>
    public static bool IsMemberReference(string line, string name, int position, VariableScope scope, bool isStatic,
        string typeName, int typeParameterCount, IReadOnlyList<string> typeParameters, string qualifier, string fullTypeName, MethodDescription method, bool checkAssignment, CodeOrigin codeKind,
        IReadOnlyList<ParameterType> argumentTypes, bool checkArgumentTypes, bool checkUnqualifiedArgumentTypes, bool excludeCallsWithArguments = false, bool isStandaloneStatement = false)
    {
        if (qualifier.Length == 0 && scope == VariableScope.Global)
            return false;

        if (IsFalseReference(line, position, name, qualifier, false, checkAssignment, codeKind, scope, method, argumentTypes, checkArgumentTypes, checkUnqualifiedArgumentTypes, excludeCallsWithArguments, isStandaloneStatement))
            return false;

        if (qualifier.Length > 0)
        {
            if (method == null || method.IsConstructor == false)
            {
                if (scope == VariableScope.ClassLevel || scope == VariableScope.Global)
                {
                    // Without a declaring type name, the only qualifier test left is the enum
                    // check in IsPropertyAccessedWithoutCall.
                    if (typeName.Length == 0)
                    {
                        if (IsPropertyAccessedWithoutCall(line, qualifier, name, position))
                            return false;
                    }
                    else
                    {
                        if (IsQualifierMismatch(scope, typeName, typeParameterCount, typeParameters, isStatic, qualifier, fullTypeName, codeKind, method))
                            return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Type counterpart of IsMemberReference. IsFalseReference runs in type mode with no method,
    /// and the qualifier check applies at every scope, not only at class-level and global scope.
    /// </summary>
    public static bool IsTypeReference(string line, string name, int position, VariableScope scope, bool isStatic,
        string typeName, int typeParameterCount, IReadOnlyList<string> typeParameters, string qualifier, string fullTypeName, bool checkAssignment, CodeOrigin codeKind, bool isStandaloneStatement = false)
    {
        if (qualifier.Length == 0 && scope == VariableScope.Global)
            return false;

        if (IsFalseReference(line, position, name, qualifier, true, checkAssignment, codeKind, scope, null, null, false, false, false, isStandaloneStatement))
            return false;

        if (qualifier.Length > 0)
        {
            if (typeName.Length == 0)
            {
                if (IsPropertyAccessedWithoutCall(line, qualifier, name, position))
                    return false;
            }
            else
            {
                if (IsQualifierMismatch(scope, typeName, typeParameterCount, typeParameters, isStatic, qualifier, fullTypeName, codeKind, null))
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// For a local type only the false-reference checks apply: the qualifier is empty, the scope is
    /// local and the code counts as user code.
    /// </summary>
    public static bool IsLocalTypeReference(string line, string name, int position, bool checkAssignment, bool isStandaloneStatement = false)
    {
        if (IsFalseReference(line, position, name, "", true, checkAssignment, CodeOrigin.UserCode, VariableScope.Local, null, null, false, false, false, isStandaloneStatement))
            return false;
        else
            return true;
    }

    /// <summary>
    /// True means the occurrence is rejected for being left of the line's first '=' as found by
    /// IndexOfCode. Outside a VB target, a type reference also needs nextChar other than '=' or
    /// ','; on a line with no '=', any following character except '\0', ';' or ',' rejects it, so
    /// Foo in "Foo x;" is rejected. A non-type reference is rejected when the line has no '=' or
    /// the name comes before it.
    /// </summary>
    private static bool IsLeftOfAssignment(string line, bool isTypeReference, int position, char nextChar)
    {
        if (isTypeReference)
        {
            if (AppCore.TargetIsVB == false)
            {
                int equalsPosition = TextScanner.IndexOfCode(line, '=', 0);

                if (equalsPosition > -1)
                {
                    if (position < equalsPosition && nextChar != '=' && nextChar != ',')
                        return true;
                }
                else if (nextChar != '\0' && nextChar != ';' && nextChar != ',')
                    return true;
            }
        }
        else
        {
            int equalsPosition = TextScanner.IndexOfCode(line, '=', 0);

            if (equalsPosition == -1 || position < equalsPosition)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Rejects names that come right after certain keywords. Target keywords are checked per target
    /// language: new for non-constructors, As and Of for VB, declaration modifiers and type-test
    /// words. A few VB source keywords are then checked whatever the target is.
    /// </summary>
    private static bool IsPrecededByKeyword(string line, string precedingWord, MethodDescription method, string name, int position)
    {
        if (Keywords.IsTargetKeyword(precedingWord))
        {
            if (method == null || method.IsConstructor == false)
            {
                if (precedingWord == Keywords.New)
                    return true;
            }

            if (AppCore.TargetIsVB)
            {
                if (precedingWord == "As")
                    return true;
                else if (precedingWord == "Of")
                    return true;
                else if (method == null)
                {
                    // Override-related modifiers reject only when method is null, that is for type
                    // references. For methods, Dim and Const reject instead.
                    if (precedingWord == "MustOverride" || precedingWord == "Overrides" ||
                        precedingWord == "Overridable" || precedingWord == "NotOverridable" ||
                        precedingWord == "Overloads")
                        return true;
                }
                else if (precedingWord == "Dim" || precedingWord == "Const")
                    return true;
            }
            else
            {
                switch (precedingWord)
                {
                    case "private":
                    case "public":
                    case "static":
                    case "protected":
                    case "internal":
                    case "abstract":
                    case "const":
                        return true;
                }
            }

            if (AppCore.TargetIsCSharp)
            {
                if (precedingWord == "readonly" || precedingWord == "as" ||
                    precedingWord == "is" || precedingWord == "sealed" ||
                    precedingWord == "override")
                    return true;
            }
            else if (AppCore.TargetIsJava)
            {
                if (precedingWord == "instanceof" || precedingWord == "final")
                    return true;
            }

        }

        if (AppCore.SourceIsVB)
        {
            if (precedingWord == "AddressOf")
                return true;
            else if (precedingWord == "Of")
                return true;
            else if (precedingWord == "Is" || precedingWord == "IsNot")
            {
                // The Is/IsNot case applies only when the text at position differs from name and
                // the word TypeOf appears earlier in the line.
                if (line.Substring(position, name.Length) != name)
                {
                    int typeOfPosition = TextScanner.IndexOfWord(line, "TypeOf", 0, true);

                    if (typeOfPosition > -1 && typeOfPosition < position)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Method-specific rejection rules, run last by IsFalseReference and only with a non-null
    /// method. start is the beginning of the qualified reference. The checks run in this order: a
    /// VB local hiding a field, text in front of a statement-style member, parameterless members
    /// with parentheses or shadowing names, then argument count, argument types and use of the
    /// result.
    /// </summary>
    private static bool IsExcludedMethodReference(string line, MethodDescription method, int position, int start, string name, string qualifier, char nextChar, int end,
        IReadOnlyList<ParameterType> argumentTypes, bool isStandaloneStatement, bool excludeCallsWithArguments, bool checkArgumentTypes, bool checkUnqualifiedArgumentTypes, VariableScope scope)
    {
        // In VB source, an unqualified class-level member is rejected when SymbolTable reports a
        // local that hides a field of that name.
        if (qualifier.Length == 0 && scope == VariableScope.ClassLevel)
            if (AppCore.SourceIsVB && method != null && SymbolTable.Current.LocalHidesField(name))
                return true;

        if (start > 0)
        {
            // Members with no result (not a property, function or constructor) must start their
            // statement, so any text in front rejects the match unless that text is a lambda
            // header, a lambda arrow or a for-loop opening.
            if (method.IsProperty == false && method.IsFunction == false && method.IsConstructor == false)
            {
                string preceding = line.Substring(0, start).Trim();

                if (preceding.Length > 0)
                {
                    if (AppCore.TargetIsVB)
                    {
                        // For a VB target, a prefix such as "Sub(x)" or "Function()" is a
                        // single-line lambda header. It is recognised by matching the final ')'
                        // back to its '(' and checking the word in front of that '('.
                        bool followsLambdaHeader = false;

                        if (TextUtil.EndsWithChar(preceding, ')'))
                        {
                            int openParen = Brackets.FindOpening(preceding, preceding.Length - 1);

                            if (openParen > 0)
                            {
                                string header = preceding.Substring(0, openParen).TrimEnd();

                                if (TextScanner.EndsWithTokenAt(header, header.Length - 1, "Sub", false, true) == true ||
                                    TextScanner.EndsWithTokenAt(header, header.Length - 1, "Function", false, true) == true)
                                {
                                    followsLambdaHeader = true;
                                }
                            }
                        }

                        if (followsLambdaHeader == false)
                            return true;
                    }
                    else
                    {
                        // Other targets accept the member after "->" or "=>", or when the whole
                        // prefix with whitespace removed is exactly "for(", as with "for (".
                        if (TextUtil.EndsWithOrdinal(preceding, "->") == false && TextUtil.EndsWithOrdinal(preceding, "=>") == false)
                        {
                            if (preceding.IndexOf('(') == -1 || TextUtil.RemoveWhitespace(preceding) != "for(")
                                return true;
                        }
                    }
                }
            }

            // A non-constructor directly preceded by the new keyword is rejected, because that
            // text constructs something.
            if (method.IsConstructor == false)
            {
                if (TextScanner.EndsWithTokenAt(line, start - 1, Keywords.New, true, true) == true)
                    return true;
            }
        }

        // For parameterless members, the text that follows the name decides.
        if (method.HasParameters == false)
        {
            // In a VB statement, a non-empty parenthesized group after a parameterless member is
            // rejected when the caller excludes such calls, or when the name and its adjacent
            // bracket groups make up the whole trimmed line. Only lengths are compared: "Foo(1)"
            // starting at start is rejected on a line whose trimmed length is 6.
            if (nextChar == '(' && AppCore.SourceIsVB && isStandaloneStatement)
            {
                int openParen = line.IndexOf('(', position);
                int closeParen = Brackets.FindClosing(line, openParen);

                if (closeParen > -1)
                {
                    if (Brackets.GetContents(line, openParen, closeParen).Length > 0)
                    {
                        if (excludeCallsWithArguments)
                            return true;

                        int callEnd = Brackets.FindAdjacentGroupsEnd(line, openParen);

                        if (line.Substring(start, 1 + callEnd - start).Length == line.Trim().Length)
                            return true;
                    }
                }
            }
            else if (nextChar == '(' &&
                        AppCore.SourceIsVB && isStandaloneStatement == false)
            {
                // Inside a VB expression, any non-empty parentheses after a parameterless member
                // reject it.
                int openParen = line.IndexOf('(', position);

                if (Brackets.GetContents(line, openParen).Length > 0)
                    return true;
            }
            else if (nextChar == '(' && AppCore.SourceIsVB == false)
            {
                // Outside VB, parentheses after a property reject it, and so do non-empty
                // arguments after a parameterless method.
                if (method.IsProperty)
                    return true;

                int openParen = line.IndexOf('(', position);

                if (Brackets.GetContents(line, openParen).Length > 0)
                    return true;
            }
            else
            {
                // No parenthesis follows. Outside VB only a property can still match here. The
                // match is also rejected when its text is a known qualified reference, or, when
                // unqualified, a known variable or class.
                if (AppCore.SourceIsVB == false && method.IsProperty == false)
                    return true;

                if (qualifier.Length > 0)
                {
                    string reference = line.Substring(start, end - start);

                    // C++ separators become '.' so the lookup uses the same dotted form as the
                    // other languages.
                    if (AppCore.TargetIsCpp)
                        reference = reference.Replace("::", ".").Replace("->", ".");

                    if (SymbolTable.Current.IsKnownQualifiedReference(reference) == true)
                        return true;
                }
                else
                {
                    if (SymbolTable.Current.IsKnownVariable(name) == true)
                        return true;

                    if (SymbolTable.Current.IsKnownClass(name, out _) == true)
                        return true;
                }
            }
        }

        // VB properties that take parameters go through the same argument checks as methods.
        bool isParameterizedProperty = (AppCore.SourceIsVB && method.IsProperty == true && method.HasParameters == true);

        if (method.IsProperty == false || isParameterizedProperty == true)
        {
            if (line.Length > end)
            {
                if (AppCore.SourceIsVB)
                {
                    string rest = line.Substring(end).Trim();

                    // After the reference in VB, a second character '=' marks a two-character
                    // operator. "==", "!=", "<=" and ">=" reject only members with no result, any
                    // other pair such as "+=" rejects the member, and a single '=' rejects it too.
                    if (rest.Length >= 2)
                    {
                        // A second character of '=' marks a comparison or a compound assignment;
                        // comparisons exclude only members that return no value.
                        if (rest[1] == '=')
                        {
                            if (rest[0] == '=' || rest[0] == '!' || rest[0] == '<' || rest[0] == '>')
                            {
                                if (method.IsFunction == false && isParameterizedProperty == false)
                                    return true;
                            }
                            else
                                return true;
                        }
                        else if (rest[0] == '=')
                            return true;
                    }
                }

                string typeArguments;

                // The argument list is located the same way as in GetCallBounds. Its contents are
                // split at top-level commas to count the arguments, and an empty list counts as
                // zero.
                int argumentsOpen = Code_Conversion_Core.ExpressionScanner.FindArgumentListStart(line, position, name, out typeArguments);

                if (argumentsOpen > -1)
                {
                    if (method.ParameterCount > 0)
                    {
                        string arguments = Brackets.GetContents(line, argumentsOpen);
                        int argumentCount;

                        if (arguments.Length == 0)
                            argumentCount = 0;
                        else
                            argumentCount = TextScanner.SplitTopLevel(arguments, ',', false).Length;

                        // Worked example: "Foo(a, b)" against a method with one parameter and no
                        // ParamArray gives 2 > 1 and is rejected; with a ParamArray it passes.
                        // Argument types are checked only when the count fits, argumentTypes is
                        // given, and either checkArgumentTypes is set or the reference is
                        // unqualified with checkUnqualifiedArgumentTypes set.
                        if (argumentCount < method.RequiredParameterCount)
                            return true;

                        if (argumentCount > method.ParameterCount)
                        {
                            if (method.HasParamArray == false)
                                return true;
                        }
                        else if (argumentTypes != null)
                        {
                            if (checkArgumentTypes || (checkUnqualifiedArgumentTypes == true && qualifier.Length == 0))
                            {
                                if (arguments.Length > 0)
                                {
                                    if (CallArguments.ArgumentsMismatch(TextScanner.SplitTopLevel(arguments, ',', false), method, argumentTypes) == true)
                                        return true;
                                }
                            }
                        }
                    }

                    // A member without a result is rejected when a '.' directly follows its
                    // closing bracket, and for C++ targets also when "->" or "::" follows it.
                    if (method.IsFunction == false && isParameterizedProperty == false)
                    {
                        int argumentsClose = Brackets.FindClosing(line, argumentsOpen);

                        // A member access chained directly onto the call result excludes the match
                        // for members that return no value.
                        if (argumentsClose > -1 && argumentsClose + 1 < line.Length)
                        {
                            if (AppCore.TargetIsCpp)
                            {
                                if (line[argumentsClose + 1] == '.' || TextScanner.StartsWithTokenAt(line, argumentsClose + 1, "->", false, true) ||
                                    TextScanner.StartsWithTokenAt(line, argumentsClose + 1, "::", false, true) == true)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (line[argumentsClose + 1] == '.')
                                    return true;
                            }
                        }
                    }
                }
                else
                {
                    // No argument list was found. In VB the member still matches only if it needs
                    // no arguments and is a function or a property; other languages reject it.
                    if (AppCore.SourceIsVB)
                    {
                        if (method.RequiredParameterCount > 0)
                            return true;

                        if (method.IsFunction == false && method.IsProperty == false)
                            return true;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else if (AppCore.SourceIsVB)
            {
                // Nothing follows the name: VB accepts it unless parameters are required, and
                // other languages reject it.
                if (method.RequiredParameterCount > 0)
                    return true;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rejects a type name followed by '(', which reads as a call. Inside an expression it is
    /// always rejected; in a standalone statement only when the name and its non-empty bracket
    /// groups fill the whole trimmed line. An unqualified class-level name that is also a known
    /// variable is rejected as well.
    /// </summary>
    private static bool IsExcludedTypeReference(string line, char nextChar, bool isStandaloneStatement, int position, int start, string qualifier, string name, VariableScope scope)
    {
        if (nextChar == '(')
        {
            if (isStandaloneStatement)
            {
                int openParen = line.IndexOf('(', position);
                int closeParen = Brackets.FindClosing(line, openParen);

                if (closeParen > -1)
                {
                    if (Brackets.GetContents(line, openParen, closeParen).Length > 0)
                    {
                        int callEnd = Brackets.FindAdjacentGroupsEnd(line, openParen);

                        if (line.Substring(start, 1 + callEnd - start).Length == line.Trim().Length)
                            return true;
                    }
                }
            }
            else
                return true;
        }

        if (qualifier.Length == 0 && scope == VariableScope.ClassLevel)
            if (SymbolTable.Current.IsKnownVariable(name) == true)
                return true;

        return false;
    }

    /// <summary>
    /// Context checks for unqualified names. They apply to type references, to properties, and in
    /// VB source also to non-property members with no required parameters; every other case returns
    /// false at once.
    /// </summary>
    private static bool IsExcludedByContext(string line, MethodDescription method, bool isTypeReference, char nextChar, int position, string name, int end, string precedingWord)
    {
        if (AppCore.SourceIsVB)
        {
            if (isTypeReference == false && (method == null || (method.IsProperty == false && method.RequiredParameterCount != 0)))
                return false;
        }
        else
        {
            if (isTypeReference == false && (method == null || method.IsProperty == false))
                return false;
        }

        KnownType typeInfo;

        // Outside VB, a name followed by '.' and then by a member that this known type has is
        // rejected.
        if (AppCore.SourceIsVB == false && nextChar == '.' && SymbolTable.Current.IsKnownType(name, out typeInfo) == true)
        {
            string following = Scanner.ReadName(line, end + 1);

            if (following.Length > 0 && typeInfo.HasMember(following))
                return true;
        }

        if (position > 1)
        {
            // A name that LineDeclarations reports as declared at this position is rejected.
            if (LineDeclarations.IsDeclaredAt(line, name, position) == true)
                return true;
        }

        string preceding;
        char previousChar;

        // preceding is the line up to the name without trailing spaces, and previousChar is the
        // character behind the name. At position 0 both are empty, so the suffix tests below
        // cannot match.
        if (position > 0)
        {
            preceding = line.Substring(0, position).TrimEnd();
            previousChar = TextScanner.CharBehind(line, position - 1);
        }
        else
        {
            preceding = "";
            previousChar = '\0';
        }

        // With VB on either side, a name compared after "TypeOf x ==" or "!=" is rejected, and
        // when converting VB to C# a type reference right after "default(" is rejected too.
        if (AppCore.EitherSideIsVB)
        {
            // Worked example: preceding "If TypeOf x ==" has its last '=' at 13, so equalsPosition
            // is 12. The text before it is "If TypeOf x", TypeOf starts at 3, and what remains
            // after the word is "x", a valid identifier, so the name is rejected.
            if (previousChar == '=')
            {
                if (TextUtil.EndsWithOrdinal(preceding, "==") || TextUtil.EndsWithOrdinal(preceding, "!="))
                {
                    int typeOfPosition = TextScanner.IndexOfWord(preceding, "TypeOf", 0, true);

                    if (typeOfPosition > -1)
                    {
                        int equalsPosition = preceding.LastIndexOf('=') - 1;

                        if (Scanner.IsValidIdentifierName(preceding.Substring(0, equalsPosition).TrimEnd().Substring(typeOfPosition + "TypeOf".Length).Trim()))
                            return true;
                    }
                }
            }
            else if (AppCore.VBToCSharp && isTypeReference && previousChar == '(' && TextScanner.EndsWithTokenAt(preceding, preceding.Length - 1, "default(", false, true) == true)
                return true;
        }

        // With C# on either side, a type right after "foreach (" is rejected.
        if (isTypeReference && AppCore.EitherSideIsCSharp)
        {
            if (previousChar == '(' && TextScanner.EndsWithTokenAt(preceding, preceding.Length - 1, "foreach (", false, true) == true)
                return true;
        }
        
        if (end < line.Length)
        {
            // A name next to '<', ',' or '>' that lies inside angle brackets and follows '<' or
            // ',' is a type argument, like T in "List<T>", and is rejected.
            if (nextChar == '>' || nextChar == ',' || nextChar == '<')
            {
                if (position > 0 && Brackets.IsInside(line, position, BracketType.Angle))
                {
                    if (previousChar == '<' || previousChar == ',')
                        return true;
                }
            }
            else if (AppCore.TargetIsVB == false &&
               nextChar == ')' && position > 0 && previousChar == '(')
            {
                // Outside a VB target, a name alone in parentheses and followed by an identifier
                // is read as a cast such as "(Foo)bar" and rejected, unless the identifier is a
                // keyword or query keyword. VB query keywords are used when converting C# to VB.
                int closeParen = line.IndexOf(')', end);

                if (closeParen + 1 < line.Length && Scanner.IsFirstNameChar(TextScanner.CharAhead(line, closeParen + 1)))
                {
                    string nextWord = Scanner.ReadFullyQualifiedIdentifier(line, closeParen + 1);

                    if (AppCore.VBToCSharp || AppCore.CSharpToCpp || AppCore.CSharpToJava || AppCore.CSharpToPython)
                    {
                        if (Keywords.IsTargetKeyword(nextWord) == false && Keywords.IsQueryKeyword(nextWord) == false)
                            return true;
                    }
                    else if (AppCore.CSharpToVB)
                    {
                        if (Keywords.IsTargetKeyword(nextWord) == false && Keywords.IsVBQueryKeyword(nextWord) == false)
                            return true;
                    }
                    else
                    {
                        if (Keywords.IsTargetKeyword(nextWord) == false)
                            return true;
                    }
                }
            }
        }

        if (position > 1)
        {
            // Operands of "typeof(", "GetType(" and "typeid(", and Java "Name.class", are
            // rejected. A '.' in front, as in ".typeof(" or ".GetType(", marks a member call with
            // that name and is not rejected.
            if (AppCore.EitherSideIsCSharp && TextScanner.CharBehind(line, position - 1) == '(' && TextScanner.EndsWithTokenAt(line, position - 1, "typeof(", false, true))
            {
                if (TextScanner.EndsWithTokenAt(line, position - 1, ".typeof(", false, true) == false)
                    return true;
            }

            if (AppCore.EitherSideIsVB && TextScanner.CharBehind(line, position - 1) == '(' && TextScanner.EndsWithTokenAt(line, position - 1, "GetType(", false, true))
            {
                if (TextScanner.EndsWithTokenAt(line, position - 1, ".GetType(", false, true) == false)
                    return true;
            }

            if (AppCore.EitherSideIsCpp && TextScanner.CharBehind(line, position - 1) == '(' && TextScanner.EndsWithTokenAt(line, position - 1, "typeid(", false, true) == true)
                return true;

            if (AppCore.EitherSideIsJava && end < line.Length && line[end] == '.' && TextScanner.StartsWithTokenAt(line, end, ".class", false, true))
                return true;

            // With no preceding word, a name followed by a word that is not one of the listed
            // operator keywords is rejected, so a name followed by "bar" is rejected while one
            // followed by "is" in C# is kept. An empty read also rejects.
            if (precedingWord.Length == 0 && Scanner.IsLetterChar(nextChar) == true)
            {
                string nextWord = Scanner.ReadFullyQualifiedIdentifier(line, end);

                if (nextWord.Length == 0)
                    return true;

                bool isOperatorKeyword = false;

                if (AppCore.TargetIsPython && nextWord == "is")
                    isOperatorKeyword = true;

                if (isOperatorKeyword == false && AppCore.EitherSideIsJava)
                    if (nextWord == "instanceof" || nextWord == "is")
                        isOperatorKeyword = true;

                if (isOperatorKeyword == false && AppCore.EitherSideIsCSharp)
                {
                    if (nextWord == "is" || nextWord == "as" ||
                        nextWord == "in" || nextWord == "switch")
                    {
                        isOperatorKeyword = true;
                    }
                }

                if (isOperatorKeyword == false && AppCore.EitherSideIsVB)
                {
                    if (nextWord == "Is" ||
                        nextWord == "In" ||
                        nextWord == "Or" ||
                        nextWord == "As" ||
                        nextWord == "IsNot" ||
                        nextWord == "OrElse" ||
                        nextWord == "And" ||
                        nextWord == "AndAlso" ||
                        nextWord == "Then")
                    {
                        isOperatorKeyword = true;
                    }
                }

                if (isOperatorKeyword == false)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A constructor reference is kept after the new keyword, or with no preceding word in a
    /// chaining form: Me.New or MyBase.New for a VB target, or this or base at the very start of
    /// the line for other targets. Every other case rejects it.
    /// </summary>
    private static bool IsExcludedConstructorCall(string line, string precedingWord, string name)
    {
		if (precedingWord.Length == 0)
		{
            if (AppCore.TargetIsVB)
			{
				if (name != "Me.New" &&
                    name != "MyBase.New")
				{
				    return true;
				}
            }
			else if (name == Keywords.This || name == Keywords.Base)
			{
                if (TextScanner.StartsWithTokenAt(line, 0, name, true, true) == false)
				{
				    return true;
				}
			}
			else
			{
				return true;
			}
		}
		else if (precedingWord != Keywords.New)
		{
			return true;
		}

        return false;
    }

    /// <summary>
    /// Deletes a "&lt;...&gt;" group, or with VB on either side an "(Of ...)" group, that starts at
    /// end, and reports whether it did. The ref only reassigns the caller's local variable, so in
    /// IsFalseReference only that method's own copy of line changes.
    /// </summary>
    private static bool RemoveTypeArguments(ref string line, int end, char nextChar)
    {
        if (end < line.Length)
        {
            if (nextChar == '<')
            {
                int openAngle = line.IndexOf('<', end);
                int closeAngle = Brackets.FindClosingAngle(line, openAngle);

                if (closeAngle > -1)
                {
                    line = line.Remove(openAngle, 1 + closeAngle - openAngle);

                    return true;
                }
            }
            else if (AppCore.EitherSideIsVB && nextChar == '(' && TextScanner.StartsWithTokenAt(line, end, "(Of ", true, true))
            {
                int openParen = line.IndexOf('(', end);
                int closeParen = Brackets.FindClosing(line, openParen);

                if (closeParen > -1)
                {
                    line = line.Remove(openParen, 1 + closeParen - openParen);

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when the occurrence of name at position must not count as a reference. Textual
    /// checks come first: type arguments, VB named arguments, C++ pointer stars, the assignment
    /// side and System qualifiers. Then start and the preceding word are worked out, and the
    /// constructor, keyword, context, type and method rules run in that order; the first rule that
    /// fires decides.
    /// </summary>
    public static bool IsFalseReference(string line, int position, string name, string qualifier, bool isTypeReference, bool checkAssignment, CodeOrigin codeKind, VariableScope scope,
        MethodDescription method, IReadOnlyList<ParameterType> argumentTypes, bool checkArgumentTypes, bool checkUnqualifiedArgumentTypes, bool excludeCallsWithArguments = false, bool isStandaloneStatement = false)
    {
        int end = position + name.Length;

        char nextChar = TextScanner.CharAhead(line, end);

        // Once type arguments are removed, only generic methods and constructors can still match,
        // and nextChar is read again from the shortened line. A null method, including every type
        // reference, and properties and non-generic methods are rejected.
        if (RemoveTypeArguments(ref line, end, nextChar))
        {
            if (method == null || method.IsProperty)
                return true;
            else if (method.IsGeneric || method.IsConstructor)
            {
                nextChar = TextScanner.CharAhead(line, end);
            }
            else
                return true;
        }

        // In VB source, "name :=" is a named argument and is rejected.
        if (AppCore.SourceIsVB && nextChar == ':')
        {
            if (TextScanner.StartsWithTokenAt(line, end, ":=", true, true))
                return true;
        }

        if (AppCore.TargetIsCpp)
        {
            // For C++ targets, a '*' after a type name is removed from the local copy so that a
            // pointer type is judged like the plain type.
            if (isTypeReference && nextChar == '*')
            {
                int starPosition = line.IndexOf('*', end);

                line = line.Remove(starPosition, 1);
                nextChar = TextScanner.CharAhead(line, end);
            }
        }

        if (checkAssignment)
            if (IsLeftOfAssignment(line, isTypeReference, position, nextChar))
                return true;

        if (qualifier.Length > 0)
        {
            if (AppCore.SourceIsCSharp || AppCore.SourceIsVB)
            {
                // For C# and VB sources, a qualifier of exactly System is rejected. Outside system
                // assembly code a "System." prefix is rejected too, and for C++ targets so is
                // "System::".
                if (qualifier == "System")
                    return true;
                else if (codeKind != CodeOrigin.SystemAssemblyCode)
                {
                    if (qualifier.IndexOf('.') > -1 && TextUtil.StartsWithOrdinal(qualifier, "System."))
                        return true;
                    else if (AppCore.TargetIsCpp)
                    {
                        if (qualifier.IndexOf(':') > -1 && TextUtil.StartsWithOrdinal(qualifier, "System::"))
                            return true;
                    }
                }
            }
        }

        string precedingWord;
        int start;

        // For a qualified name, start is the qualifier's last occurrence before position, and the
        // preceding word is read only for constructors, from in front of the qualifier. For an
        // unqualified name, start is position and precedingWord is the identifier behind it. At
        // position 0 or 1 nothing is searched.
        if (position > 1)
        {
            if (qualifier.Length > 0)
            {
                int qualifierStart = TextUtil.LastIndexOfOrdinal(line, qualifier, position - 1);

                start = qualifierStart;

                if (qualifier.Length == 0 || (method != null && method.IsConstructor))
                {
                    precedingWord = Scanner.ReadFullyQualifiedIdentifierBackwards(line, qualifierStart - 1);
                }
                else
                    precedingWord = "";
            }
            else
            {
                precedingWord = Scanner.ReadFullyQualifiedIdentifierBackwards(line, position - 1);
                start = position;
            }
        }
        else
        {
            precedingWord = "";
            start = position;
        }

        if (method != null && method.IsConstructor == true)
        {
            if (IsExcludedConstructorCall(line, precedingWord, name))
                return true;
        }

        // Keyword and context rules are applied to unqualified names only.
        if (precedingWord.Length > 0 && qualifier.Length == 0)
            if (IsPrecededByKeyword(line, precedingWord, method, name, position))
                return true;

        if (qualifier.Length == 0)
            if (IsExcludedByContext(line, method, isTypeReference, nextChar, position, name, end, precedingWord))
                return true;

        if (isTypeReference)
            if (IsExcludedTypeReference(line, nextChar, isStandaloneStatement, position, start, qualifier, name, scope))
                return true;

        if (method != null)
            if (IsExcludedMethodReference(line, method, position, start, name, qualifier, nextChar, end, argumentTypes, isStandaloneStatement, excludeCallsWithArguments, checkArgumentTypes, checkUnqualifiedArgumentTypes, scope))
                return true;

        return false;
    }

    /// <summary>
    /// Splits an expression into its qualifier and final member name, productName. The trimmed
    /// expression is written back through ref with any element-access call removed, and
    /// isElementAccess reports that removal. Trailing index, argument and type-argument groups are
    /// ignored when the name is found. All results except isElementAccess are cached under the
    /// reduced expression.
    /// </summary>
    public static void SplitExpression(ref string expression, out string productName, out string qualifier, out bool hasQualifier, out bool isElementAccess)
    {
        productName = "";
        qualifier = "";
        hasQualifier = false;
        isElementAccess = false;

        expression = expression.Trim();

        // Empty input returns with every output empty or false.
        if (expression.Length == 0)
            return;

        // An element access written as a call is removed first so that the collection itself is
        // split: ".get(...)" for Java, ".ElementAt(...)" or ".ElementAtOrDefault(...)" for VB to
        // C#, and ".at(...)" for C++ sources when nothing else was removed.
        if (AppCore.EitherSideIsJava)
        {
            isElementAccess = RemoveGetCall(ref expression);
        }
        else if (AppCore.VBToCSharp)
        {
            isElementAccess = RemoveElementAtCall(ref expression);
        }
        else
        {
            isElementAccess = false;
        }

        if (AppCore.SourceIsCpp)
        {
            if (isElementAccess == false)
                isElementAccess = RemoveAtCall(ref expression);
        }

        // Only expressions starting with a name or '(' are split. A leading group directly
        // followed by a name is read as a cast like "(Foo)bar", and the outputs stay empty without
        // caching.
        char firstChar = expression[0];

        if (Scanner.IsFirstNameChar(firstChar) == false && firstChar != '(')
            return;

        if (firstChar == '(')
        {
            int closeParen = Brackets.FindClosing(expression, 0);

            if (closeParen > -1 && closeParen < expression.Length - 1)
            {
                if (Scanner.IsFirstNameChar(TextScanner.CharAhead(expression, closeParen + 1)))
                    return;
            }
        }

        // normalized is the working copy, in which C++ "::" and "->" become '.' so that one dot
        // search serves every language. The cache key stays the unnormalized expression.
        string normalized = expression;

        if (AppCore.EitherSideIsCpp)
            normalized = normalized.Replace("::", ".").Replace("->", ".");

        SplitResult cached;

        if (SplitCache.TryGetValue(expression, out cached))
        {
            qualifier = cached.Qualifier;
            hasQualifier = cached.HasQualifier;
            productName = cached.ProductName;

            return;
        }

        // Trailing groups are dropped in order: the adjacent [...] groups, then the last (...)
        // group, then a <...> list or a VB (Of ...) list. VB "Foo(Of T)(x)" first loses "(x)" and
        // then "(Of T)", leaving "Foo". A [ ] or ( ) group that starts at index 0 or cannot be
        // matched ends the method without caching.
        if (normalized[normalized.Length - 1] == ']')
        {
            int bracketOpen = Brackets.FindAdjacentGroupsStart(normalized, normalized.Length - 1);

            if (bracketOpen > 0)
                normalized = normalized.Substring(0, bracketOpen).TrimEnd();
            else
                return;
        }

        if (normalized[normalized.Length - 1] == ')')
        {
            int parenOpen = Brackets.FindOpening(normalized, normalized.Length - 1);

            if (parenOpen > 0)
                normalized = normalized.Substring(0, parenOpen).TrimEnd();
            else
                return;
        }

        if (normalized.Length > 0)
        {
            if (normalized[normalized.Length - 1] == '>')
            {
                int angleOpen = Brackets.FindOpeningAngle(normalized, normalized.Length - 1);

                if (angleOpen > -1)
                    normalized = normalized.Substring(0, angleOpen).TrimEnd();
            }
            else if (AppCore.EitherSideIsVB && normalized[normalized.Length - 1] == ')')
            {
                int parenOpen = Brackets.FindOpening(normalized, normalized.Length - 1);

                if (parenOpen > -1)
                {
                    if (TextScanner.StartsWithTokenAt(normalized, parenOpen, "(Of ", false, true))
                        normalized = normalized.Substring(0, parenOpen).TrimEnd();
                }
            }
        }

        int lastDot = TextScanner.LastIndexOfCode(normalized, '.', -1);

        if (lastDot > -1)
        {
            if (AppCore.SourceIsCSharp || AppCore.SourceIsVB)
            {
                // In C# or VB, dotted text that is itself a known variable is taken whole as the
                // name, with no qualifier.
                if (SymbolTable.Current.IsKnownVariable(normalized))
                {
                    productName = normalized;

                    SplitCache.Add(expression, new SplitResult(qualifier, hasQualifier, productName));
                    return;
                }
            }

            string lastPart = normalized.Substring(lastDot + 1);

            // The split is used only when the right operand at the dot is exactly the text after
            // it. For "a.b.c" the name is "c", and if GetLeftOperand returns "a.b" that becomes
            // the qualifier with hasQualifier true.
            if (Code_Conversion_Core.ExpressionScanner.GetRightOperand(normalized, lastDot, OperatorPrecedence.None) == lastPart)
            {
                productName = Scanner.ReadName(lastPart, 0);

                qualifier = Code_Conversion_Core.ExpressionScanner.GetLeftOperand(normalized, lastDot, OperatorPrecedence.None);

                if (qualifier.Length > 0)
                {
                    // A left operand shorter than everything before the dot means other text comes
                    // first. productName is then cleared and hasQualifier stays false, while
                    // qualifier keeps the operand.
                    if (qualifier.Length < normalized.Substring(0, lastDot).Length)
                    {
                        productName = "";
                        SplitCache.Add(expression, new SplitResult(qualifier, hasQualifier, productName));
                        return;
                    }

                    hasQualifier = true;

                    // A qualifier like "(Foo)bar" is reduced to "bar". A group that ends the
                    // qualifier, or one that begins with "((", is left unchanged.
                    if (qualifier[0] == '(' && TextScanner.CharAhead(qualifier, 1) != '(')
                    {
                        int castClose = Brackets.FindClosing(qualifier, 0);

                        if (castClose > -1 && castClose != qualifier.Length - 1 && castClose + 1 < qualifier.Length)
                            qualifier = qualifier.Substring(castClose + 1).Trim();
                    }
                }
            }
        }
        else if (Code_Conversion_Core.ExpressionScanner.GetRightOperand(normalized, -1, OperatorPrecedence.None) == normalized)
        {
            // Without a dot, the whole text must form one operand, and productName is its leading
            // name.
            productName = Scanner.ReadName(normalized, 0);
        }

        // Every path that gets here is cached, including ones that found no name.
        SplitCache.Add(expression, new SplitResult(qualifier, hasQualifier, productName));
    }

    /// <summary>
    /// Strips a trailing ".at(...)" call, so "v.at(i)" becomes "v". The ".at" token must end right
    /// before the '(' that matches the final ')', and the cut is made at the last ".at" in front of
    /// that '('.
    /// </summary>
    private static bool RemoveAtCall(ref string expression)
    {
        if (expression.Length > 0 && expression[expression.Length - 1] == ')')
        {
            int openParen = Brackets.FindOpening(expression, expression.Length - 1);

            if (openParen > -1 && TextScanner.EndsWithTokenAt(expression, openParen - 1, ".at", false, true))
            {
                int callStart = TextUtil.LastIndexOfOrdinal(expression, ".at", openParen);

                expression = expression.Substring(0, callStart);
                
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Strips a trailing ".get(...)" call the same way, so "list.get(0)" becomes "list".
    /// </summary>
    private static bool RemoveGetCall(ref string expression)
    {
        if (expression.Length > 0 && expression[expression.Length - 1] == ')')
        {
            int openParen = Brackets.FindOpening(expression, expression.Length - 1);

            if (openParen > -1 && TextScanner.EndsWithTokenAt(expression, openParen - 1, ".get", false, true))
            {
                int callStart = TextUtil.LastIndexOfOrdinal(expression, ".get", openParen);

                expression = expression.Substring(0, callStart);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Does the same for ".ElementAt(...)" and ".ElementAtOrDefault(...)", and needs the '(' after
    /// index 0. For "x.ElementAtOrDefault(0)" the text before '(' ends in "OrDefault", so the
    /// shorter test fails and the second branch cuts at ".ElementAtOrDefault".
    /// </summary>
    private static bool RemoveElementAtCall(ref string expression)
    {
        if (expression.Length > 0 && expression[expression.Length - 1] == ')')
        {
            int openParen = Brackets.FindOpening(expression, expression.Length - 1);

            if (openParen > 0)
            {
                if (TextScanner.EndsWithTokenAt(expression, openParen - 1, ".ElementAt", false, true))
                {
                    int callStart = TextUtil.LastIndexOfOrdinal(expression, ".ElementAt", openParen);

                    expression = expression.Substring(0, callStart);
                    
                    return true;
                }
                else if (TextScanner.EndsWithTokenAt(expression, openParen - 1, ".ElementAtOrDefault", false, true))
                {
                    int callStart = TextUtil.LastIndexOfOrdinal(expression, ".ElementAtOrDefault", openParen);

                    expression = expression.Substring(0, callStart);

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks that an expression's call syntax fits a method taking from minArguments to
    /// maxArguments arguments, with more allowed when hasParamArray is set. isIndexed is set when a
    /// trailing [...] group, or in VB an extra parenthesized group after the call, is present; such
    /// groups are not counted as arguments.
    /// </summary>
    public static bool MatchesMethodCall(string expression, int maxArguments, int minArguments, bool hasParamArray, out bool isIndexed)
    {
        isIndexed = false;

        if (expression.Length == 0)
            return false;

        // isIndexed is set even when the [ ] group cannot be cut off.
        if (expression[expression.Length - 1] == ']')
        {
            int bracketOpen = Brackets.FindAdjacentGroupsStart(expression, expression.Length - 1);

            if (bracketOpen > 0)
                expression = expression.Substring(0, bracketOpen).TrimEnd();

            isIndexed = true;
        }

        // A VB (Of ...) group at the start of the trailing groups is removed so that the argument
        // group is the one counted. An unmatched (Of group fails the match.
        if (AppCore.EitherSideIsVB && expression[expression.Length - 1] == ')')
        {
            int typeArgumentsOpen = Brackets.FindAdjacentGroupsStart(expression, expression.Length - 1);

            if (TextScanner.StartsWithTokenAt(expression, typeArgumentsOpen, "(Of ", false, true))
            {
                int typeArgumentsClose = Brackets.FindClosing(expression, typeArgumentsOpen);

                if (typeArgumentsClose > -1)
                    expression = expression.Remove(typeArgumentsOpen, 1 + typeArgumentsClose - typeArgumentsOpen);
                else
                    return false;
            }
        }

        if (expression[expression.Length - 1] == ')')
        {
            int openParen = Brackets.FindOpening(expression, expression.Length - 1);

            if (openParen == -1)
                return false;

            // In VB "Foo(1)(2)", the last group opens at 6 while the adjacent groups start at 3,
            // so the tail is an index. The expression is cut to "Foo(1)", isIndexed is set, and
            // "1" is counted.
            if (AppCore.EitherSideIsVB)
            {
                int lastOpen = Brackets.FindAdjacentGroupsStart(expression, expression.Length - 1);

                if (openParen != lastOpen)
                {
                    int lastClose = Brackets.FindClosing(expression, lastOpen);

                    if (lastClose > -1)
                    {
                        isIndexed = true;

                        expression = expression.Substring(0, lastClose + 1).TrimEnd();
                        openParen = Brackets.FindOpening(expression, expression.Length - 1);
                    }
                    else
                        return false;
                }
            }

            string arguments = Brackets.GetContents(expression, openParen);

            // Empty parentheses fit only when no argument is required. Otherwise the top-level
            // comma count must lie in the range, so 3 arguments for min 1 and max 2 fail unless
            // hasParamArray is set.
            if (arguments.Length == 0)
            {
                if (minArguments > 0)
                    return false;
            }
            else
            {
                if (maxArguments == 0)
                    return false;

                string[] argumentList = TextScanner.SplitTopLevel(arguments, ',', false);

                if (argumentList.Length < minArguments)
                    return false;
                else if (argumentList.Length > maxArguments)
                {
                    if (hasParamArray == false)
                        return false;
                }
            }
        }
        else
        {
            // Without parentheses, only VB allows a call, and only when no argument is required.
            if (AppCore.SourceIsVB)
            {
                if (minArguments > 0)
                    return false;

                return true;
            }
            else
                return false; // must have left parentheses ALWAYS in Java, C#, C++, and others
        }

        return true;
    }

    /// <summary>
    /// Checks whether an expression can be a property read; a trailing [...] sets hasArguments. A
    /// trailing ')' is accepted for names starting with "get" or "Get". Otherwise only VB accepts
    /// it, rejecting an (Of ...) group and setting hasArguments for non-empty contents. An
    /// expression with no trailing bracket is a plain access.
    /// </summary>
    public static bool MatchesPropertyAccess(string expression, string name, out bool hasArguments)
    {
        hasArguments = false;

        if (expression.Length == 0)
            return false;

        if (expression[expression.Length - 1] == ']')
        {
            int bracketOpen = Brackets.FindAdjacentGroupsStart(expression, expression.Length - 1);

            if (bracketOpen > 0)
                expression = expression.Substring(0, bracketOpen).TrimEnd();

            hasArguments = true;
        }

        if (expression[expression.Length - 1] == ')')
        {
            if (TextUtil.StartsWithOrdinal(name, "get") || TextUtil.StartsWithOrdinal(name, "Get"))
                return true;

            if (AppCore.SourceIsVB)
            {
                int openParen = Brackets.FindOpening(expression, expression.Length - 1);

                if (openParen == -1)
                    return false;

                if (TextScanner.StartsWithTokenAt(expression, openParen, "(Of ", false, true))
                    return false;

                if (Brackets.GetContents(expression, openParen, expression.Length - 1).Length > 0)
                {
                    hasArguments = true;
                    return true;
                }
                else
                    return true;
            }
            else
                return false; // must have left parentheses ALWAYS in Java, C#, C++, and others
        }

        return true;
    }

    /// <summary>
    /// Like MatchesPropertyAccess but without the accessor-name case, and in VB empty parentheses
    /// reject. Only a non-empty group is accepted, with hasArguments set.
    /// </summary>
    public static bool MatchesFieldAccess(string expression, out bool hasArguments)
    {
        hasArguments = false;

        if (expression.Length == 0)
            return false;

        if (expression[expression.Length - 1] == ']')
        {
            int bracketOpen = Brackets.FindAdjacentGroupsStart(expression, expression.Length - 1);

            if (bracketOpen > 0)
                expression = expression.Substring(0, bracketOpen).TrimEnd();

            hasArguments = true;
        }

        if (expression[expression.Length - 1] == ')')
        {
            if (AppCore.SourceIsVB)
            {
                int openParen = Brackets.FindOpening(expression, expression.Length - 1);

                if (openParen == -1)
                    return false;

                if (TextScanner.StartsWithTokenAt(expression, openParen, "(Of ", false, true))
                    return false;

                if (Brackets.GetContents(expression, openParen, expression.Length - 1).Length > 0)
                {
                    hasArguments = true;
                    return true;
                }
                else
                    return false;
            }
            else
                return false; // must have left parentheses ALWAYS in Java, C#, C++, and others
        }

        return true;
    }

    /// <summary>
    /// True when the qualifier is a known enum and the name is followed by neither '(' nor '=', is
    /// not ToString or GetEnumerator, and the character two before the name is not ')'. With a
    /// one-character separator that character ends the qualifier, so a qualifier ending in ')' is
    /// exempt. Callers use true to reject the match.
    /// </summary>
    private static bool IsPropertyAccessedWithoutCall(string line, string qualifier, string name, int position)
    {
        char nextChar;

        if (position + name.Length < line.Length)
            nextChar = TextScanner.CharAhead(line, position + name.Length);
        else
            nextChar = '\0';

        if (nextChar != '(' && nextChar != '=')
        {
            if (position > 1 && line[position - 2] != ')' &&
                name != "ToString" && name != "GetEnumerator")
            {
                if (SymbolTable.Current.IsKnownEnum(qualifier))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when qualifier cannot stand for the type that declares the member, given by
    /// typeName, fullTypeName and its type parameters. Static and instance members, and class-level
    /// and other scopes, are tested separately. VB and Java sources, through allowsQualifiedAccess,
    /// also accept a static member reached through an expression of the right type.
    /// </summary>
    public static bool IsQualifierMismatch(VariableScope scope, string typeName, int typeParameterCount, IReadOnlyList<string> typeParameters, bool isStatic, string qualifier, string fullTypeName, CodeOrigin codeKind, MethodDescription method)
    {
        if (qualifier.Length == 0)
            return true;

        // A static member qualified by text ending in ')' is a mismatch. The exception is a C++
        // source with a fully wrapped construction of the declaring type, as in "(new Foo())",
        // where the first '(' closes at the last character.
        if (isStatic && TextUtil.EndsWithChar(qualifier, ')'))
        {
            if (AppCore.SourceIsCpp && TextUtil.StartsWithOrdinal(qualifier, "(" + Keywords.New + " " + typeName + "("))
            {
                int openParen = qualifier.IndexOf('(');

                if (Brackets.FindClosing(qualifier, openParen) == qualifier.Length - 1)
                {
                    return false;
                }
            }

            return true;
        }

        bool allowsQualifiedAccess = (AppCore.SourceIsVB || AppCore.SourceIsJava);

        // Class-level static member: the qualifier must name the type, or in VB or Java be this,
        // base or an expression of that type, or equal one of the type parameters, which are
        // checked from last to first.
        if (scope == VariableScope.ClassLevel)
        {
            if (isStatic)
			{
				if (ExpressionTypes.IsTypeEqual(qualifier, typeName))
				{
					return false;
				}
                else if (allowsQualifiedAccess)
                {
                    if (qualifier == Keywords.This || qualifier == Keywords.Base)
                        return false;

                    string qualifierType, typeArguments, pointerPart;

                    if (ExpressionTypes.TryGetExpressionType(qualifier, out qualifierType, out typeArguments, out pointerPart, AppCore.SourceIsCSharp || AppCore.SourceIsVB, false))
                        if (ExpressionTypes.IsTypeEqual(qualifierType, typeName))
                            return false;
                }

				if (typeParameters != null)
				{
					for (int index = typeParameters.Count - 1; index >= 0; index--)
					{
						if (ExpressionTypes.IsTypeEqual(qualifier, typeParameters[index]))
						{
                            return false;
						}
					}
				}

                return true;
            }
            else
            {
                // Class-level instance member: this always fits, and base fits when typeParameters
                // is non-empty. Otherwise the qualifier's expression type must be the current
                // class from ConversionContext, or satisfy IsTypeOrDerivedWithTypeParameters with
                // the qualifier's type-argument count as arity.
                if (qualifier == Keywords.This)
                    return false;

                if (qualifier == Keywords.Base && typeParameters.Count > 0)
                    return false;

				string qualifierType, typeArguments, pointerPart;
				
				if (ExpressionTypes.TryGetExpressionType(qualifier, out qualifierType, out typeArguments, out pointerPart, AppCore.SourceIsCSharp || AppCore.SourceIsVB, false))
				{
					if (ExpressionTypes.IsTypeEqual(qualifierType, ConversionContext.Current.ClassName))
						return false;

					int arity = typeArguments.Length > 0 ? Util.GetTypeArgumentCount(typeArguments) : 0;

					if (SymbolTable.Current.IsTypeOrDerivedWithTypeParameters(qualifierType, arity, fullTypeName, typeParameterCount))
						return false;
				}

                return true;
            }
        }

        // Static member at other scopes: a qualifier "Name<...>" needs a generic member type and
        // is compared by the part before '<', while a non-generic qualifier needs a non-generic
        // type. Equal or derived types fit. Sources other than VB and Java stop here with a
        // mismatch; VB and Java go on to the expression check.
        if (isStatic)
        {
            string baseName;

            if (TextUtil.EndsWithChar(qualifier, '>'))
            {
                if (typeParameterCount == 0)
                    return true;

                int angleOpen = qualifier.IndexOf('<');

                if (angleOpen > -1)
                    baseName = qualifier.Substring(0, angleOpen).TrimEnd();
                else
                    return true;
            }
            else
            {
                if (typeParameterCount > 0)
                    return true;

                baseName = qualifier;
            }

            if (ExpressionTypes.IsTypeEqual(baseName, typeName))
            {
                return false;
            }
            
            if (SymbolTable.Current.IsTypeOrDerivedWithTypeParameters(baseName, 0, typeName, typeParameterCount))
                return false;

            if (allowsQualifiedAccess == false)
                return true;
        }

        // Expression check: TryGetExpressionType infers the qualifier's type. A pointer part, or
        // disagreement on whether type arguments are present, is a mismatch; otherwise equal,
        // derived-with-type-parameters or derived types fit. A qualifier whose type cannot be
        // inferred is a mismatch.
        if (isStatic == false || allowsQualifiedAccess)
        {
            if (AppCore.SourceIsCpp)
            {
                if (TextUtil.StartsWithOrdinal(qualifier, "(" + Keywords.New + " " + typeName + "("))
                {
                    int openParen = qualifier.IndexOf('(');

                    if (Brackets.FindClosing(qualifier, openParen) == qualifier.Length - 1)
                    {
                        return false;
                    }
                }
            }

            string qualifierType, typeArguments, pointerPart;

            if (ExpressionTypes.TryGetExpressionType(qualifier, out qualifierType, out typeArguments, out pointerPart, false, false))
            {
                // arity is the number of type arguments in the qualifier's type, and 0 when it has
                // none.
                int arity = typeArguments.Length > 0 ? Util.GetTypeArgumentCount(typeArguments) : 0;

                if (pointerPart.Length > 0)
                    return true;

                if (typeParameterCount == 0 && typeArguments.Length > 0)
                    return true;
                else if (typeParameterCount > 0 && typeArguments.Length == 0)
                    return true;

                if (ExpressionTypes.IsTypeEqual(qualifierType, typeName))
                    return false;

                if (SymbolTable.Current.IsTypeOrDerivedWithTypeParameters(qualifierType, arity, typeName, typeParameterCount))
                    return false;

                if (SymbolTable.Current.IsTypeOrDerived(qualifierType, arity, typeName))
                    return false;
            }

            return true;
        }

        return false;
    }


    /// <summary>
    /// Memo for SplitExpression, keyed by the trimmed expression after element-access removal.
    /// Entries stay until ClearCaches, whatever the language flags are at lookup time.
    /// </summary>
    private static readonly Dictionary<string, SplitResult> SplitCache = new Dictionary<string, SplitResult>();

    /// <summary>
    /// Memo for GetQualifier, keyed by position, a colon and the line text, so position 4 in
    /// "a.b.c" uses the key "4:a.b.c".
    /// </summary>
    private static readonly Dictionary<string, string> QualifierCache = new Dictionary<string, string>();

    /// <summary>
    /// Immutable record of one SplitExpression outcome. isElementAccess is not stored because it is
    /// computed again before every lookup.
    /// </summary>
    private sealed class SplitResult
    {
        public string Qualifier { get; } = "";
        public bool HasQualifier { get; }
        public string ProductName { get; } = "";

        public SplitResult(string qualifier, bool hasQualifier, string productName)
        {
            Qualifier = qualifier;
            HasQualifier = hasQualifier;
            ProductName = productName;
        }
    }
}
