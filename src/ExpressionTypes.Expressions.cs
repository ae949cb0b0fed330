/*
 * Guesses the type of a source-code expression held as text and returns it as a type name,
 * type-argument text and array-suffix text, spelled for the source or target language.
 * TryGetExpressionType is the entry point. It trims the text, checks two caches keyed by the
 * untouched input and strips prefix and postfix operators. It then tries a fixed series of
 * recognizers in turn; the first to succeed supplies the result, which is normally cached. The
 * private helpers each handle one form: conversion calls, type queries, array initializers, VB
 * If/IIf, the ternary operator and null coalescing. Several helpers call TryGetExpressionType
 * again on sub-expressions and check AppCore.StopRequested before doing so.
 */
using System.Collections.Generic;

internal static partial class ExpressionTypes
{
    //////////////////////////////////////////////////
    //Expression Type Guessing Methods

    /// <summary>
    /// Expression Types:
    /// Variable Names - someVar
    /// Numeric Constants - 5, -2, 7.9f, 2.2df, 6u, -3.2
    /// Literal Constants - 'a', "text", "car" + 2.5f, "text" + 3, 'c' + 1, 8 + "text", "marked" + " up", "text" + someVar + 'c' + "text2", -"text" + someVar
    /// Binary Expressions - someVar + 5, 4 + 3, 8 - 1, 3 * 9, 6 / 2, 3.9f - "text" + 3, 3.9f - "text"
    /// Unary Expressions - ++someVar, --var, -someVar, +strVar + 2.5f, -strVar + 2, !9, ~8, (int) -34.8, -(int) 34.8
    /// Array Access Expressions - someArray[3], arr1[2][3]
    /// Method Invocation Expressions - getNum(), getObj(4.6), iVar.method(45, "text" + 23), method1().method2()
    /// Assignment Expressions - i = 5, someVar = +14, someVar = -"text", someVar = "text" + 3 + 'c'
    /// Conditional Expressions - num1 > 2 ? true : false, s == "text" ? num1 = (int) -34.8 : -1, a == 1 || a = 2 ? d(a + 3,  "" + a + 'f') : b + 'c', someBoolValue || anotherBool && bool2 ? "" : "test" + 4
    /// </summary>
    public static bool TryGetExpressionType(string expression, out string typeName, out string typeArguments,
                              out string arraySuffix, bool assignmentFlag = false, bool isLeftHandSide = false)
    {
        // The out values start empty, so every early false return leaves them as empty strings for
        // the caller.
        typeName = "";
        typeArguments = "";
        arraySuffix = "";

        //remove extra whitespace
        expression = expression.Trim();
        // Empty or all-whitespace input fails at once and is not cached.
        if (expression.Length == 0)
        {
            return false;
        }
        // Every cache read and write below uses this trimmed input as its key, so the later
        // rewrites of expression (parentheses and operators removed, C++ separators replaced)
        // never change the key.
        string originalExpression = expression;

        // storedTypes picks the language whose spelling GetStyledTypeName uses for built-in kinds.
        // When left-hand-side guessing is on, a left-hand side is spelled in the source language
        // and anything else in the target language; when it is off, a left-hand side is refused
        // outright.
        CodeLanguage storedTypes;
        if (AppCore.GuessLeftHandSideTypes)
        {
            if (isLeftHandSide) //if lhs
            {
                storedTypes = AppCore.SourceCodeLanguage;
            }
            else
            {
                storedTypes = AppCore.TargetCodeLanguage;
            }
        }
        else
        {
            storedTypes = AppCore.TargetCodeLanguage;
            if (isLeftHandSide) //if lhs
            {
                return false;
            }
        }

        //check if expression has already been guessed
        bool exprReturnedNone;
        BasicType expType;
        // ExpressionKindCache holds kinds found earlier by GetKindFromShape. A real kind returns a
        // styled name with no type arguments or suffix. A cached None does not end the search; it
        // only makes the GetKindFromShape step further down be skipped.
        if (ExpressionKindCache.TryGetValue(originalExpression, out expType))
        {
            //None means the expression has already been checked and its type could not be determined
            if (expType != BasicType.None)
            {
                typeName = GetStyledTypeName(expType, storedTypes);
                return true;
            }
            else
            {
                exprReturnedNone = true;
            }
        }
        else
        {
            exprReturnedNone = false;
        }

        // Each side has its own cache because the same text can resolve differently on each side:
        // storedTypes differs, and so does the symbol-table lookup used for member access. A null
        // entry records an earlier failed attempt.
        Dictionary<string, GuessedType> expressionCache;
        if (isLeftHandSide)
        {
            expressionCache = LeftHandSideTypeCache;
        }
        else
        {
            expressionCache = RightHandSideTypeCache;
        }
        GuessedType expInfo;
        if (expressionCache.TryGetValue(originalExpression, out expInfo))
        {
            if (expInfo == null)
            {
                //already attempted, not found
                return false;
            }
            typeName = expInfo.TypeName;
            typeArguments = expInfo.TypeArguments;
            arraySuffix = expInfo.ArraySuffix;
            return true;
        }

        //run a few last checks to trim expression
        RemoveOuterParentheses(ref expression);
        // This catches input that becomes empty once its outer parentheses are removed.
        if (expression.Length == 0)
        {
            return false;
        }

        // The literal null has no type, so the failure is cached and later lookups of the same
        // text stop at the cache check above.
        if (expression == Keywords.Null)
        {
            expressionCache.Add(originalExpression, null);
            return false;
        }

        //treat scope resolution and pointer member access like Node::NODE_TYPE_NAME or Node->NODE_TYPE_NAME as member access
        if (AppCore.TargetIsCpp) //c++
        {
            // For a C++ target, scope and pointer-member separators are turned into dots, so that
            // Node::NODE_TYPE_NAME and Node->NODE_TYPE_NAME both reach later lookups as
            // Node.NODE_TYPE_NAME.
            expression = expression.Replace("::", ".").Replace("->", ".");
        }

        // This flag is set by a single leading +, - or ~. Later it turns a narrow integer result
        // into int, and it also lets the closing fallback guess int for an otherwise unknown
        // operand.
        bool isNegatedNumericalConstant = false;

        bool isPostfixExpression;
        bool isCondExpr;
        bool isAssignmtExpr;

        //check if the guessed type is a cast
        if (TextUtil.EndsWithChar(expression, ')'))
        {
            // If the matching opening parenthesis is past index 0, the text before it is an
            // operator or a callee. For example, "!(a)" gives a boolean and "~(a)" gives an int,
            // and neither result is cached.
            int index = Brackets.FindOpening(expression, expression.Length - 1);
            if (index > 0)
            {
                string rhsOperand = expression.Substring(0, index).TrimEnd();
                if (rhsOperand == "!") //bool cast
                {
                    typeName = GetStyledTypeName(BasicType.Boolean, storedTypes);
                    return true;
                }
                if (rhsOperand == "~") //int cast
                {
                    typeName = GetStyledTypeName(BasicType.Int, storedTypes);
                    return true;
                }
            }
        }

        //get rid of '+' and '-' unary operators at the beginning of the expression
        if (expression[0] == '+')
        {
            //ignore '++'
            if (TextUtil.StartsWithOrdinal(expression, "++"))
            {
                expression = expression.Substring(2).TrimStart();
            }
            else
            {
                expression = expression.Substring(1).TrimStart();
                if (expression.Length == 0)
                {
                    return false;
                }

                isNegatedNumericalConstant = true;
                RemoveOuterParentheses(ref expression);
            }
        }
        else if (expression[0] == '-')
        {
            //ignore '--'
            if (TextUtil.StartsWithOrdinal(expression, "--"))
            {
                expression = expression.Substring(2).TrimStart();
            }
            else
            {
                expression = expression.Substring(1).TrimStart();
                if (expression.Length == 0)
                {
                    return false;
                }

                isNegatedNumericalConstant = true;
                RemoveOuterParentheses(ref expression);
            }
        }
        else if (expression[0] == '~')
        {
            // Bitwise complement is treated like unary minus: the flag is set and the operand is
            // unwrapped.
            expression = expression.Substring(1).TrimStart();
            if (expression.Length == 0)
            {
                return false;
            }

            isNegatedNumericalConstant = true;
            RemoveOuterParentheses(ref expression);
        }
        else if (AppCore.EitherSideIsVB && TextScanner.StartsWithTokenAt(expression, 0, "Not", false, true)) //negating, must be a bool
        {
            // The Not keyword is removed, along with any parentheses around its operand, and the
            // operand is typed in its place. The flag is not set here.
            expression = expression.Substring("Not".Length).TrimStart();
            RemoveOuterParentheses(ref expression);
            if (expression.Length == 0)
            {
                return false;
            }
        }
        else if (AppCore.SourceIsCpp) //c++ pointer deref/address of operators
        {
            // For C++ source, a leading dereference or address-of operator is dropped, and the
            // operand's type is guessed instead.
            if (expression[0] == '*' || expression[0] == '&')
            {
                expression = expression.Substring(1).TrimStart();
                RemoveOuterParentheses(ref expression);
                if (expression.Length == 0)
                {
                    return false;
                }
            }
        }

        //ignore '++' and '--' operators at the end of the expression
        if (AppCore.SourceIsVB)
        {
            // VB has no postfix increment, so this step is skipped for VB source.
            isPostfixExpression = false;
        }
        else
        {
            if (TextUtil.EndsWithOrdinal(expression, "++"))
            {
                // TrimEnd removes every trailing plus, so "i++" becomes "i". Text made only of
                // pluses becomes empty and fails.
                expression = expression.TrimEnd('+');
                if (expression.Length == 0)
                {
                    return false;
                }
                isPostfixExpression = true;
            }
            else if (TextUtil.EndsWithOrdinal(expression, "--"))
            {
                expression = expression.TrimEnd('-');
                if (expression.Length == 0)
                {
                    return false;
                }
                isPostfixExpression = true;
            }
            else
            {
                isPostfixExpression = false;
            }
        }

        //cs/cpp default(type)
        if (AppCore.SourceIsCSharp || AppCore.VBToCSharp)
        {
            // A default(...) expression returns the text inside its parentheses, split into name,
            // type arguments and suffix. This result is returned without being added to the cache.
            if (expression.IndexOf('(') > -1 && TextUtil.StartsWithOrdinal(expression, "default("))
            {
                int defaultCallIndex = expression.IndexOf('(');
                string defaultArgText = Brackets.GetContents(expression, defaultCallIndex);
                if (defaultArgText.Length > 0)
                {
                    Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(defaultArgText, out typeName, out typeArguments, out arraySuffix);
                    return true;
                }
            }
        }

        // Casts are tried before any other recognizer. For a non-VB target with a plain,
        // non-generic, non-array result, a negated narrow integer is widened: for example "-(char)
        // c" yields int, because unary minus on a char produces an int.
        bool isKnownExpression = TryGetCastType(expression, out typeName, out typeArguments, out arraySuffix);

        //a negated char yields an int

        if (isKnownExpression)
        {
            if (!AppCore.TargetIsVB && typeArguments.Length == 0 && arraySuffix.Length == 0)
            {
                if (isNegatedNumericalConstant && IsNarrowIntegerType(typeName)) //char
                {
                    typeName = GetStyledTypeName(BasicType.Int, storedTypes);
                }
            }
            expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
            return true;
        }

        //extra check for new expression that could be shadowed by a method call with the same name as the type, such as bool(...)
        if (TextUtil.StartsWithOrdinal(expression, "new ") && !TextUtil.StartsWithOrdinal(expression, "new {") ||
           AppCore.TargetIsVB && TextUtil.StartsWithOrdinal(expression, "New ") && !TextUtil.StartsWithOrdinal(expression, "New {"))
        {
            // New expressions are checked here as well, because a method whose name matches a
            // type, such as bool(...), could otherwise hide them. An anonymous "new {" is
            // excluded.
            if (TryGetNewExpressionType(expression, out typeName, out typeArguments, out arraySuffix))
            {
                expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
                return true;
            }
        }

        //java function pointers
        if (AppCore.EitherSideIsCpp)
        {
            // This branch runs when either language is C++. It accepts a primitive type name
            // followed directly by one parenthesised argument list that runs to the end, such as
            // "int(x)", and returns the name as written.
            string funcName = Scanner.ReadFullyQualifiedIdentifier(expression, 0);
            if (funcName.Length > 0 && expression.Length > funcName.Length && TextScanner.CharAhead(expression, funcName.Length) == '(')
            {
                int openParenIndex = expression.IndexOf('(', funcName.Length);
                if (Brackets.FindClosing(expression, openParenIndex) == expression.Length - 1 && IsPrimitiveValueType(funcName))
                {
                    typeName = funcName;
                    expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
                    return true;
                }
            }
        }

        // Array initializers, beginning with a brace or with C# new[...], take the type of their
        // first element.
        if (TryGetArrayInitializerType(expression, storedTypes, out typeName, out typeArguments, out arraySuffix))
        {
            expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
            return true;
        }
        // VB If/IIf calls need a parenthesis, so that check runs first and saves the call for text
        // that has none.
        if (AppCore.EitherSideIsVB && expression.IndexOf('(') > -1)
        {
            if (TryGetVBConditionalType(expression, storedTypes, out typeName, out typeArguments, out arraySuffix))
            {
                expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
                return true;
            }
        }

        //GetType()
        if (TryGetTypeQueryType(expression, out typeName))
        {
            expressionCache.Add(originalExpression, new GuessedType(typeName, "", ""));
            return true;
        }

        isCondExpr = false;
        // The flag becomes true when the expression is one trailing call or index whose callee,
        // ignoring leading '!' and spaces, is the whole left operand, as in "!f(a ? b : c)". Such
        // text then skips the ternary and binary parsers below, so operators inside the arguments
        // are not read as top-level operators.
        if (TextUtil.EndsWithChar(expression, ')'))
        {
            int index = Brackets.FindOpening(expression, expression.Length - 1);
            if (index > 0)
            {
                string testStr = expression.Substring(0, index).TrimEnd();
                if (testStr.Length > 0 && testStr.TrimStart(new[] { '!', ' ' }) == Code_Conversion_Core.ExpressionScanner.GetLeftOperand(expression, index, OperatorPrecedence.None))
                {
                    isCondExpr = true;
                }
            }
        }

        bool isFromExpr;
        // Query syntax is found by its leading keyword: from or aggregate for VB source, "from "
        // for C# source. A query expression bypasses the conditional and binary parsers and goes
        // to TryGetQueryExpressionType.
        if (AppCore.SourceIsVB)
        {
            isFromExpr = TextScanner.StartsWithTokenAt(expression, 0, "from ", false, false) || TextScanner.StartsWithTokenAt(expression, 0, "aggregate ", false, false);
        }
        else if (AppCore.SourceIsCSharp)
        {
            isFromExpr = TextUtil.StartsWithOrdinal(expression, "from ");
        }
        else
        {
            isFromExpr = false;
        }

        BasicType strMethodRetType;
        //skip when the expression was already found to have no known type
        if (!exprReturnedNone)
        {
            // GetKindFromShape runs at most once per input text. Its result, including None, goes
            // into ExpressionKindCache rather than expressionCache, so the cache check at the top
            // handles repeat lookups. The narrow-to-int widening is skipped for a VB target.
            strMethodRetType = GetKindFromShape(expression, isFromExpr);

            if (strMethodRetType != BasicType.None)
            {
                if (AppCore.TargetIsVB)
                {
                    typeName = GetStyledTypeName(strMethodRetType, storedTypes);
                }
                else if (isNegatedNumericalConstant && IsNarrowIntegerType(strMethodRetType))
                {
                    typeName = GetStyledTypeName(BasicType.Int, storedTypes);
                }
                else
                {
                    typeName = GetStyledTypeName(strMethodRetType, storedTypes);
                }

                ExpressionKindCache.TryAdd(originalExpression, strMethodRetType);
                return true;
            }
            else
            {
                ExpressionKindCache.TryAdd(originalExpression, BasicType.None);
            }
        }

        //check for a conditional operator
        if (!isFromExpr && !isCondExpr && expression.IndexOf('?') > -1)
        {
            if (AppCore.SourceIsCSharp || AppCore.SourceIsVB)
            {
                if (TryGetNullCoalescingType(expression, out typeName, out typeArguments, out arraySuffix))
                {
                    expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
                    return true;
                }
            }
            bool isFailedConditional;
            if (TryGetConditionalType(expression, out typeName, out typeArguments, out arraySuffix, out isFailedConditional))
            {
                expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
                return true;
            }
            if (isFailedConditional) //parse of ternary expression failed
            {
                expressionCache.Add(originalExpression, null);
                return false;
            }
        }

        //check for an assignment operator
        isAssignmtExpr = TextScanner.IndexOfCode(expression, '=', 0) == -1;
        if (!isFromExpr && !isCondExpr && TryGetBinaryExpressionType(expression, storedTypes, ref isAssignmtExpr, out typeName, out typeArguments, out arraySuffix, assignmentFlag))
        {
            expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
            return true;
        }

        if (AppCore.SourceIsCSharp || AppCore.SourceIsVB)
        {
            // A query expression is typed only through this path, and only for C# or VB source.
            if (isFromExpr && TryGetQueryExpressionType(expression, out typeName, out typeArguments, out arraySuffix))
            {
                expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
                return true;
            }
        }

        // Conversion calls need a dotted call such as x.ToList(). This check is skipped for C++ to
        // Java conversion.
        if (expression.IndexOf('.') > -1 && !AppCore.CppToJava)
        {
            if (TryGetConversionCallType(expression, storedTypes, out typeName, out typeArguments, out arraySuffix))
            {
                expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
                return true;
            }
        }

        //check for a member access expr
        bool isMemberAccess = (isLeftHandSide && SymbolTable.Current.TryGetLeftHandSideType(expression, out typeName, out typeArguments, out arraySuffix)) ||
                              (!isLeftHandSide && SymbolTable.Current.TryGetExpressionType(expression, out typeName, out typeArguments, out arraySuffix));
        if (isMemberAccess)
        {
            //chars need to be guessed as ints when negated
            if (!AppCore.TargetIsVB && typeArguments.Length == 0 && arraySuffix.Length == 0)
            {
                if (isNegatedNumericalConstant && IsNarrowIntegerType(typeName)) //char
                {
                    typeName = GetStyledTypeName(BasicType.Int, storedTypes);
                }
            }
            expressionCache.Add(originalExpression, new GuessedType(typeName, typeArguments, arraySuffix));
            return true;
        }
        else if (AppCore.SourceIsVB && TryGetDataTableItemType(expression, storedTypes, out string foundTypeName))
        {
            typeName = foundTypeName;
            expressionCache.Add(originalExpression, new GuessedType(typeName, "", ""));
            return true;
        }

        //now if the operand is a single numerical literal whose type has to be determined through the context of its usage
        if (isAssignmtExpr && ((AppCore.SourceIsVB & isNegatedNumericalConstant) || (!AppCore.SourceIsVB && (isPostfixExpression | isNegatedNumericalConstant))))
        {
            typeName = GetStyledTypeName(BasicType.Int, storedTypes);
            expressionCache.Add(originalExpression, new GuessedType(typeName, "", ""));
            return true;
        }

        //last attempt, a negated char yields an int
        BasicType type = GetMemberExpressionKind(expression);
        if (type != BasicType.None)
        {
            if (AppCore.TargetIsVB)
            {
                typeName = GetStyledTypeName(type, storedTypes);
            }
            else if (isNegatedNumericalConstant && IsNarrowIntegerType(type))
            {
                typeName = GetStyledTypeName(BasicType.Int, storedTypes);
            }
            else
            {
                typeName = GetStyledTypeName(type, storedTypes);
            }
            return true;
        }

        // Every recognizer failed, so the null entry makes later lookups of this text return false
        // straight from the cache.
        expressionCache.Add(originalExpression, null);
        return false;
    }

    /// <summary>
    /// Recognizes expressions ending in a conversion call and returns the collection or array type
    /// that call produces, with element types spelled for the target language.
    /// </summary>
    private static bool TryGetConversionCallType(string expression, CodeLanguage storedTypes, out string typeName, out string typeArguments,
                              out string arraySuffix)
    {
        typeName = "";
        typeArguments = "";
        arraySuffix = "";

        //LINQ method types
        if (expression.IndexOf('.') > -1)
        {
            // For text ending in ')', two Java source calls are matched by suffix alone:
            // toByteArray gives byte[] and toCharArray gives char[].
            if (expression[expression.Length - 1] == ')')
            {
                //conversions from strings to arrays of chars or bytes
                if (AppCore.SourceIsJava) //java
                {
                    //byte[] toByteArray in java
                    if (TextUtil.EndsWithOrdinal(expression, ".toByteArray()"))
                    {
                        typeName = "byte";
                        arraySuffix = "[]";
                        return true;
                    }
                    if (TextUtil.EndsWithOrdinal(expression, ".toCharArray()"))
                    {
                        typeName = "char";
                        arraySuffix = "[]";
                        return true;
                    }
                }

                int indexOfLastArg = Brackets.FindOpening(expression, expression.Length - 1);
                if (indexOfLastArg > -1)
                {
                    string lhsOperand = expression.Substring(0, indexOfLastArg).Trim();

                    // The text before the last argument list must be an identifier, or exactly the
                    // left operand ending at that parenthesis. So "a + b.ToList()", where the text
                    // before the parenthesis holds more than one operand, is not taken as a ToList
                    // call.
                    if (Scanner.IsValidIdentifierName(lhsOperand) || (Code_Conversion_Core.ExpressionScanner.GetLeftOperand(expression, indexOfLastArg, OperatorPrecedence.None).Trim() == lhsOperand))
                    {
                        if (TextUtil.EndsWithOrdinal(lhsOperand, ".ToDictionary"))
                        {
                            //will always be Dictionary
                            typeName = "Dictionary";
                            // The element types are unknown, so object is used: "<object, object>"
                            // for C# and Python targets, "(Of Object, Object)" for VB, and
                            // "<Object, Object>" for others.
                            if (AppCore.TargetIsCSharp || AppCore.TargetIsPython)
                            {
                                typeArguments = "<object, object>";
                            }
                            else if (AppCore.TargetIsVB)
                            {
                                typeArguments = "(Of Object, Object)";
                            }
                            else
                            {
                                typeArguments = "<Object, Object>";
                            }
                            return true;
                        }
                        if (TextUtil.EndsWithOrdinal(lhsOperand, ".ToList"))
                        {
                            typeName = "List";
                            if ((AppCore.TargetIsCSharp || AppCore.TargetIsPython))
                            {
                                typeArguments = "<object>";
                            }
                            else if (AppCore.TargetIsVB)
                            {
                                typeArguments = "(Of Object)";
                            }
                            else
                            {
                                typeArguments = "<Object>";
                            }

                            return true;
                        }
                        if (TextUtil.EndsWithOrdinal(lhsOperand, ".ToArray"))
                        {
                            // For ToArray the element type is the styled object name, with "()" as
                            // the array suffix for a VB target and "[]" otherwise.
                            typeName = GetStyledTypeName(BasicType.Object, storedTypes);
                            if (AppCore.TargetIsVB)
                            {
                                arraySuffix = "()";
                            }
                            else
                            {
                                arraySuffix = "[]";
                            }
                            return true;
                        }
                    }
                }
            }
            else if (AppCore.SourceIsVB) //no parentheses
            {
                // VB can call these methods without parentheses. In this branch only VB-to-C#
                // conversion gets lowercase object, and ToArray always gets "[]".
                if (TextUtil.EndsWithOrdinal(expression, ".ToDictionary"))
                {
                    //will always be Dictionary
                    typeName = "Dictionary";
                    if (AppCore.VBToCSharp)
                    {
                        typeArguments = "<object, object>";
                    }
                    else
                    {
                        typeArguments = "<Object, Object>";
                    }
                    return true;
                }
                if (TextUtil.EndsWithOrdinal(expression, ".ToList"))
                {
                    typeName = "List";
                    if (AppCore.VBToCSharp)
                    {
                        typeArguments = "<object>";
                    }
                    else
                    {
                        typeArguments = "<Object>";
                    }

                    return true;
                }
                if (TextUtil.EndsWithOrdinal(expression, ".ToArray"))
                {
                    typeName = GetStyledTypeName(BasicType.Object, storedTypes);
                    arraySuffix = "[]";
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the reflection type for expressions that yield a type object: System.Type for
    /// GetType and typeof, java.lang.Class for a Java class literal and std::type_info for C++
    /// typeid. Each check is limited to the languages involved, and the first match wins.
    /// </summary>
    private static bool TryGetTypeQueryType(string expression, out string typeName)
    {
        typeName = "";

        //instance's or static's get type methods
        if (AppCore.SourceIsVB && TextUtil.EndsWithOrdinal(expression, ".GetType"))
        {
            typeName = "System.Type";
            return true;
        }

        if (AppCore.SourceIsCSharp || AppCore.SourceIsVB)
        {
            if (TextUtil.EndsWithChar(expression, ')'))
            {
                int origin = Brackets.FindOpening(expression, expression.Length - 1);
                if (origin > -1)
                {
                    // The argument list must be empty, so "x.GetType()" or "GetType()" matches,
                    // but a call passing arguments, such as GetType(a), does not match here.
                    var methodArgs = Brackets.GetContents(expression, origin, expression.Length - 1);
                    if (methodArgs.Length == 0)
                    {
                        string methodPortion = expression.Substring(0, origin).Trim();
                        if (TextUtil.EndsWithOrdinal(methodPortion, ".GetType") || methodPortion == "GetType")
                        {
                            typeName = "System.Type";
                            return true;
                        }
                    }
                }
            }
        }

        if (AppCore.EitherSideIsVB && TextUtil.EndsWithChar(expression, ')') && TextUtil.StartsWithOrdinal(expression, "GetType("))
        {
            //GetType(...)
            int indexOfOpenParen = expression.IndexOf('(');
            int indexOfCloseParen = Brackets.FindClosing(expression, indexOfOpenParen);
            // For the VB operator form GetType(T), the parentheses must span to the end and
            // enclose exactly one top-level argument.
            if (indexOfCloseParen == expression.Length - 1)
            {
                string args = Brackets.GetContents(expression, indexOfOpenParen, indexOfCloseParen);
                //only a single argument
                if (args.Length > 0 && TextScanner.SplitTopLevel(args, ',', false).Length == 1)
                {
                    typeName = "System.Type";
                    return true;
                }
            }
        }

        //c# typeof expression
        if (AppCore.EitherSideIsCSharp && TextUtil.EndsWithChar(expression, ')') && TextUtil.StartsWithOrdinal(expression, "typeof("))
        {
            int indexOfOpenParen = expression.IndexOf('(');
            if (Brackets.FindClosing(expression, indexOfOpenParen) == expression.Length - 1)
            {
                typeName = "System.Type";
                return true;
            }
        }

        //java class
        if (AppCore.EitherSideIsJava && TextUtil.EndsWithOrdinal(expression, ".class"))
        {
            typeName = "java.lang.Class";
            return true;
        }

        // Only the "typeid(" prefix is checked here; the closing parenthesis is not checked.
        if (AppCore.TargetIsCpp && TextUtil.StartsWithOrdinal(expression, "typeid("))
        {
            typeName = "std::type_info";
            return true;
        }

        return false;
    }

    /// <summary>
    /// Types an array initializer from its first element and adds one array rank per leading
    /// opening brace. For example, "{{1, 2}, {3, 4}}" yields the first element's type with suffix
    /// "[,]", or "(,)" for VB source.
    /// </summary>
    private static bool TryGetArrayInitializerType(string expression, CodeLanguage storedTypes, out string typeName, out string typeArguments,
                              out string arraySuffix)
    {
        typeName = "";
        typeArguments = "";
        arraySuffix = "";

        // The C# check removes whitespace first, so "new [] { 1 }" also counts as Keywords.New
        // followed by '['.
        if ((expression[0] == '{') ||
            (AppCore.SourceIsCSharp && expression.IndexOf('[') > -1 && TextUtil.StartsWithOrdinal(TextUtil.RemoveWhitespace(expression), Keywords.New + "[")))
        {
            string str;
            bool isJaggedArray = false;
            if (AppCore.SourceIsCSharp)
            {
                // For C#, the text after the first bracket pair must start with a brace, or the
                // method fails. When that text ends with ']', the jagged flag is set, and both the
                // element's suffix and the rank suffix are left off.
                int indexOfBracket = expression.IndexOf('[');
                if (indexOfBracket > -1)
                {
                    int indexOfBracketClose = Brackets.FindClosing(expression, indexOfBracket);
                    if (indexOfBracketClose == -1)
                    {
                        return false;
                    }
                    str = expression.Substring(indexOfBracketClose + 1).TrimStart();

                    if (!TextUtil.StartsWithChar(str, '{'))
                    {
                        return false;
                    }

                    isJaggedArray = TextUtil.EndsWithChar(str, ']');
                }
                else
                {
                    str = expression;
                }
            }
            else
            {
                str = expression;
            }

            //count the dimensions by the leading braces
            int indexOfDimStart = 0;
            int arrDimCount = 1;
            for (int i = 1; i < str.Length; i++)
            {
                if (!char.IsWhiteSpace(str[i]))
                {
                    if (str[i] == '{')
                    {
                        indexOfDimStart = i;
                        arrDimCount = arrDimCount + 1;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Only the innermost first row is read. Its first top-level element stands for the
            // whole array, so "1, 2" gives "1". An empty initializer such as "{}" fails.
            string firstElem = Brackets.GetContents(str, indexOfDimStart);
            if (firstElem.Length > 0)
            {
                string firstElemOfRowAsText = TextScanner.SplitTopLevel(firstElem, ',', false)[0].Trim();

                //ignore elements of the form new With {...}
                if (!AppCore.SourceIsVB || !TextUtil.StartsWithOrdinal(firstElemOfRowAsText, "new With"))
                {
                    // The element is typed by a full recursive call, so a stop request is checked
                    // first to stop nested initializers from continuing.
                    if (AppCore.StopRequested)
                    {
                        return false;
                    }

                    if (TryGetExpressionType(firstElemOfRowAsText, out string elemTypeName, out string elemTypeArguments,
                               out string elemArraySuffix))
                    {
                        typeName = elemTypeName;
                        typeArguments = elemTypeArguments;
                        if (!isJaggedArray)
                        {
                            arraySuffix = elemArraySuffix;
                        }
                    }
                    else
                    {
                        // If the element type is unknown, object is used, so the result is still
                        // reported as an array.
                        typeName = GetStyledTypeName(BasicType.Object, storedTypes);
                    }

                    if (!isJaggedArray)
                    {
                        if (AppCore.SourceIsVB)
                        {
                            // The element's own suffix is kept before the rank suffix, so an
                            // element that is itself an array ends up with two suffixes, for
                            // example "[][]".
                            arraySuffix = arraySuffix + "(" + TextScanner.Repeat(arrDimCount - 1, ",") + ")";
                        }
                        else
                        {
                            arraySuffix = arraySuffix + "[" + TextScanner.Repeat(arrDimCount - 1, ",") + "]";
                        }
                    }

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Types a VB If(...), IIf(...) or fully qualified IIf(...) call whose argument list runs to
    /// the end. IIf is matched only for VB source.
    /// </summary>
    private static bool TryGetVBConditionalType(string expression, CodeLanguage storedTypes, out string typeName, out string typeArguments,
                              out string arraySuffix)
    {
        typeName = "";
        typeArguments = "";
        arraySuffix = "";

        if (expression.IndexOf('(') > -1)
        {
            bool isIfExpr = false;

            if (TextScanner.StartsWithTokenAt(expression, 0, "If(", false, AppCore.TargetIsVB))
            {
                isIfExpr = true;
            }
            else if (AppCore.SourceIsVB)
            {
                if (TextScanner.StartsWithTokenAt(expression, 0, "IIf(", false, false))
                {
                    isIfExpr = true;
                }
                else if (expression.IndexOf('.') > -1 && (expression.Length > "Microsoft.VisualBasic.Interaction.IIf(".Length) &&
                         TextScanner.StartsWithTokenAt(
                             expression, 0, "Microsoft.VisualBasic.Interaction.IIf(", false, false))
                {
                    isIfExpr = true;
                }
            }

            if (isIfExpr)
            {
                int argOpenParenIndex = expression.IndexOf('(');
                if (Brackets.FindClosing(expression, argOpenParenIndex) ==
                    expression.Length - 1)
                {
                    string[] iifArgTxt = TextScanner.SplitTopLevel(
                        Brackets.GetContents(expression, argOpenParenIndex, expression.Length - 1), ',', false);
                    // With two arguments, If(value, fallback) takes the type of the second
                    // argument only.
                    if (iifArgTxt.Length == 2)
                    {
                        //Dim name = If(test, "tstr")

                        if (TryGetExpressionType(
                               iifArgTxt[1].Trim(),
                               out string strDomType, out string domTypeArguments,
                               out string domArraySuffix))
                        {
                            typeName = strDomType;
                            typeArguments = domTypeArguments;
                            arraySuffix = domArraySuffix;
                            return true;
                        }
                    }
                    else if (iifArgTxt.Length == 3)
                    {
                        // With three arguments the result follows the branch types. If either
                        // branch maps to Object the result is object, and the second branch is
                        // checked first, so the third is not typed at all when the second is
                        // already object.
                        if (AppCore.StopRequested)
                        {
                            return false;
                        }

                        //Dim name = If(test, "tstr", "fstr")
                        string arg2 = iifArgTxt[1].Trim();
                        string arg3 = iifArgTxt[2].Trim();

                        bool arg2Ret;
                        arg2Ret = TryGetExpressionType(arg2, out string strArg2, out string arg2TypeArguments,
                                           out string arg2ArraySuffix);

                        BasicType
                            iifArg2Type = GetBasicType(strArg2);
                        if (iifArg2Type == BasicType.Object)
                        {
                            typeName = GetStyledTypeName(BasicType.Object, storedTypes);
                            arraySuffix = arg2ArraySuffix;
                            return true;
                        }

                        if (AppCore.StopRequested)
                        {
                            return false;
                        }

                        bool arg3Ret;
                        arg3Ret = TryGetExpressionType(arg3, out string strArg3, out string arg3TypeArguments,
                                           out string arg3ArraySuffix);

                        BasicType
                            iifArg3Type = GetBasicType(strArg3);
                        if (iifArg3Type == BasicType.Object)
                        {
                            typeName = GetStyledTypeName(BasicType.Object, storedTypes);
                            arraySuffix = arg3ArraySuffix;
                            return true;
                        }

                        //both operands typed, with the same dimensions
                        if (arg2Ret & arg3Ret && iifArg2Type != BasicType.None &&
                           iifArg3Type != BasicType.None &&
                           arg2ArraySuffix == arg3ArraySuffix)
                        {
                            // These widening rules apply only when both branches were typed to
                            // known kinds with the same suffix. An integral kind paired with
                            // Double gives Double; failing that, an integral kind paired with
                            // Float gives Float; two integral kinds give the wider one. So If(c,
                            // 1, 2.5) gives Double if "1" maps to an integral kind and "2.5" to
                            // Double.
                            bool arg2IsNumeric = IsIntegralType(iifArg2Type);
                            bool arg3IsNumeric = IsIntegralType(iifArg3Type);

                            if ((arg2IsNumeric && iifArg3Type == BasicType.Double) ||
                               (arg3IsNumeric && iifArg2Type == BasicType.Double))
                            {
                                typeName = GetStyledTypeName(BasicType.Double, storedTypes);
                                arraySuffix = arg2ArraySuffix;
                                return true;
                            }
                            if ((arg2IsNumeric && iifArg3Type == BasicType.Float) ||
                               (arg3IsNumeric && iifArg2Type == BasicType.Float))
                            {
                                typeName = GetStyledTypeName(BasicType.Float, storedTypes);
                                arraySuffix = arg2ArraySuffix;
                                return true;
                            }
                            if (arg2IsNumeric & arg3IsNumeric)
                            //both numeric, take the wider of the two
                            {
                                BasicType bestType =
                                    WiderIntegerKind(iifArg2Type, iifArg3Type);
                                typeName = GetStyledTypeName(bestType, storedTypes);
                                arraySuffix = arg2ArraySuffix;
                                return true;
                            }
                            // Two different kinds that no widening rule covers give object.
                            // Matching kinds fall through to the second branch's type below.
                            if (iifArg2Type != iifArg3Type)
                            {
                                typeName = GetStyledTypeName(BasicType.Object, storedTypes);
                                arraySuffix = arg2ArraySuffix;
                                return true;
                            }
                        }

                        //default to the one that succeeded
                        if (arg2Ret)
                        {
                            typeName = strArg2;
                            typeArguments = arg2TypeArguments;
                            arraySuffix = arg2ArraySuffix;
                            return true;
                        }
                        if (arg3Ret)
                        {
                            typeName = strArg3;
                            typeArguments = arg3TypeArguments;
                            arraySuffix = arg3ArraySuffix;
                            return true;
                        }

                        // When neither branch can be typed, the If/IIf call is still taken as
                        // object, not as a failure.
                        typeName = GetStyledTypeName(BasicType.Object, storedTypes);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Types a ternary a ? b : c from its branches, but only when the '?' and its matching ':' are
    /// the top-level operator that spans the whole text. isFailedConditional is set only when the
    /// shape is valid but neither branch can be typed.
    /// </summary>
    private static bool TryGetConditionalType(string expression, out string typeName, out string typeArguments,
                              out string arraySuffix, out bool isFailedConditional)
    {
        typeName = "";
        typeArguments = "";
        arraySuffix = "";
        isFailedConditional = false;

        int indexOfQus = TextScanner.IndexOfCode(expression, '?', 0);
        if (indexOfQus > -1) //there is atleast one conditional operator
        {
            int indexOfCol = Code_Conversion_Core.ExpressionScanner.IndexOfColon(expression, indexOfQus);
            // The colon must come after the '?' and must not be the last character, so the false
            // branch cannot be empty.
            if (indexOfCol > -1 && indexOfCol > indexOfQus && (indexOfCol + 1) < expression.Length)
            {
                // The condition must start at index 0, and the false branch must end on the last
                // character. Anything else means the ternary is only part of a larger expression.
                Code_Conversion_Core.ExpressionScanner.FindExpressionStart(expression, indexOfQus, false, out int testCloseIndex);
                if (testCloseIndex != 0)
                {
                    return false;
                }

                Code_Conversion_Core.ExpressionScanner.FindExpressionEnd(expression, indexOfCol, out int indexOfCondEndParen);

                if (indexOfCondEndParen != expression.Length - 1)
                {
                    return false;
                }

                // A leading '(' that closes after the colon but before the end, as in "(a ? b : c)
                // + d", means the ternary is one operand and is rejected.
                if (expression[0] == '(')
                {
                    int indexOfCloseParen = Brackets.FindClosing(expression, 0);
                    if (indexOfCloseParen > indexOfCol && indexOfCloseParen < (expression.Length - 1))
                    {
                        return false;
                    }
                }

                if (expression[expression.Length - 1] == ')')
                {
                    // A trailing ')' whose opening parenthesis lies after index 0 and before the
                    // colon, as in "f(a ? b : c)", means the ternary sits inside a call and is
                    // rejected.
                    int indexOfOpenParentLower = Brackets.FindOpening(expression, expression.Length - 1);
                    if (indexOfOpenParentLower < indexOfCol && indexOfOpenParentLower > 0)
                    {
                        return false;
                    }
                }

                if (AppCore.StopRequested)
                {
                    return false;
                }

                // The true branch is the text between '?' and ':'. The false branch is everything
                // after ':'.
                string trueStr = expression.Substring(indexOfQus + 1, indexOfCol - indexOfQus - 1).Trim();
                string falseStr = expression.Substring(indexOfCol + 1).Trim();

                bool trueRet = TryGetExpressionType(
                           trueStr,
                           out string trueTypeName,
                           out string trueTypeArguments, out string trueArraySuffix);
                // An object-typed true branch decides the result at once. Here the object name is
                // always spelled in the target language, not via storedTypes.
                if (GetBasicType(trueTypeName) == BasicType.Object)
                {
                    typeName = GetStyledTypeName(BasicType.Object, AppCore.TargetCodeLanguage);
                    arraySuffix = trueArraySuffix;
                    return true;
                }

                if (AppCore.StopRequested)
                {
                    return false;
                }

                //drop unmatched closing parentheses at the end
                while (TextUtil.EndsWithChar(falseStr, ')'))
                {
                    if (Brackets.FindOpening(falseStr, falseStr.Length - 1) != -1)
                    {
                        break;
                    }
                    falseStr = falseStr.Remove(falseStr.Length - 1, 1);
                }

                bool falseRet = TryGetExpressionType(
                           falseStr,
                           out string falseTypeName,
                           out string falseTypeArguments, out string falseArraySuffix);
                if (GetBasicType(falseTypeName) == BasicType.Object)
                {
                    typeName = GetStyledTypeName(BasicType.Object, AppCore.TargetCodeLanguage);
                    arraySuffix = falseArraySuffix;
                    return true;
                }

                //default to the one that succeeded
                if (trueRet)
                {
                    typeName = trueTypeName;
                    typeArguments = trueTypeArguments;
                    arraySuffix = trueArraySuffix;
                    return true;
                }
                if (falseRet)
                {
                    typeName = falseTypeName;
                    typeArguments = falseTypeArguments;
                    arraySuffix = falseArraySuffix;
                    return true;
                }

                isFailedConditional = true;
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Types a null-coalescing expression from its right operand only, which serves as the value
    /// when the left side is null. For example, "a ?? b" gets b's type.
    /// </summary>
    private static bool TryGetNullCoalescingType(string expression, out string typeName, out string typeArguments,
                              out string arraySuffix)
    {
        //null coalescing operator
        typeName = string.Empty;
        typeArguments = string.Empty;
        arraySuffix = string.Empty;

        int indexOfNullCoalOp = TextScanner.IndexOfCode(expression, "??", 0, true);
        // The "??" must have text after it; a trailing "??" fails.
        if (indexOfNullCoalOp > -1 && (indexOfNullCoalOp + "??".Length < expression.Length))
        {
            string potIfExpr = expression.Substring(indexOfNullCoalOp + "??".Length).Trim();
            // As in TryGetConditionalType, trailing closing parentheses with no match are removed
            // before the right operand is typed.
            while (TextUtil.EndsWithChar(potIfExpr, ')'))
            {
                int parenIndex = Brackets.FindOpening(potIfExpr, potIfExpr.Length - 1);
                if (parenIndex != -1)
                {
                    break;
                }

                potIfExpr = potIfExpr.Remove(potIfExpr.Length - 1, 1);
            }


            if (AppCore.StopRequested)
            {
                return false;
            }

            // The outputs are filled directly by the recursive call, so a failed call still leaves
            // them set to whatever that call wrote.
            if (TryGetExpressionType(potIfExpr, out typeName,
                       out typeArguments, out arraySuffix) == true)
            {
                return true;
            }
        }

        return false;
    }
}
