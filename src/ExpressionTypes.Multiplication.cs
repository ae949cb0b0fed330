/*
 * Decides whether the token at index in line takes part in a multiplication, returning true, or in
 * a declaration, cast or type use such as a pointer, returning false. The checks run in a fixed
 * order, and the first one that decides wins: words just before the token, the first character
 * after it, a member access after it, what SymbolTable.Current knows about the token, and last the
 * character or word before it. When none decides, the result is false. Many rules apply only under
 * particular AppCore source or target flags. SuffixMatcher is a separate helper that reports a
 * BasicType when a name ends with a given suffix.
 */
using System;
internal static partial class ExpressionTypes
{
    // Determines if the current index is for a Pointer in C++ that's likely the joining of multiplication with a variable.
    // For example:  a * b = c
    public static bool IsMultiplication(string line, int index, string token, bool option = false)
    {
        // endIndex is the first position after the token, and every look-ahead below starts there.
        int endIndex = index + token.Length;
        string textBefore;
        // textBefore is empty when the token starts the line, so the tests that read its end have
        // nothing to match.
        if (index > 0)
            textBefore = line.Substring(0, index); // text before
        else
            textBefore = "";
        // A token right after new belongs to the type being created, so it is never
        // multiplication.
        if (index > 0 && TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, Keywords.New + " ", false, true))
            return false;

        // For C++ sources, the token is not multiplication in two cases. The first is when nothing
        // but blanks precedes it and it equals ConversionContext.Current.ClassName. The second is
        // when no class name is set and the token is followed by ::.
        if (AppCore.SourceIsCpp)
        {
            string structName = ConversionContext.Current.ClassName;
            if (textBefore.Trim().Length == 0)
            {
                if (structName == token) // e.g. ADDRESS(*this) -> ADDRESSOF(this)
                    return false;
            }
            else if (structName.Length == 0 && TextScanner.StartsWithTokenAt(line, endIndex, "::", false, true))
                return false;
        }

        if (index > 0)
        {
            // After as or is the token is a type operand. After += or -= it counts as
            // multiplication unless a '.' directly follows it; a token that ends the line also
            // counts.
            if (AppCore.EitherSideIsCSharp)
            {
                if (TextScanner.EndsWithTokenAt(line, index - 1, "as", true, true))
                    return false;
                if (TextScanner.EndsWithTokenAt(line, index - 1, "is", true, true))
                    return false;
                if ((TextScanner.EndsWithTokenAt(line, index - 1, "+=", true, true)
                || TextScanner.EndsWithTokenAt(line, index - 1, "-=", true, true))
                    && (endIndex >= line.Length || line[endIndex] != '.'))
                    return true;
            }
            if (AppCore.EitherSideIsJava)
            {
                if (TextScanner.EndsWithTokenAt(line, index - 1, "instanceof", true, true))
                    return false;
            }
        }

        // c stays the NUL character when the token ends the line, so none of the character rules
        // below can match and only the later stages decide.
        char c = (char)0;
        if (endIndex < line.Length)
        {
            c = TextScanner.CharAhead(line, endIndex);
            // A following '-', '+', '/' or single '|', or a '\\' under VB, can only join two
            // operands, so the token is multiplied. A '||' does not match here.
            if (AppCore.EitherSideIsVB && c == '\\')
                return true;
            else if (c == '-') // e.g. "(A * b) - c"
                return true;
            else if (c == '+' || c == '/' || (c == '|' && !TextScanner.StartsWithTokenAt(line, endIndex, "||", true, true)))
                return true;
            else if (c == '*' || (c == '&' && !TextScanner.StartsWithTokenAt(line, endIndex, "&&", true, true)))
            {
                // A doubled '*' or a single '&' counts as multiplication only when the EitherSideIsCpp
                // language setting is off.
                if (!AppCore.EitherSideIsCpp)
                    return true;
            }
            else if (c == ',') // e.g. method((count * width), height)
            {
                // Outside angle brackets, a comma after the token usually separates arguments.
                // Type headers are the exception: a Java class or interface with extends, a C#
                // class, struct or interface with a colon, or a VB line with Inherits or
                // Implements. There the comma separates base types. Inside angle brackets nothing
                // here decides, and checking moves to the later stages.
                if (!Brackets.IsInside(line, index, BracketType.Angle))
                {
                    if (AppCore.EitherSideIsJava)
                    {
                        if (TextScanner.IndexOfWord(line, Keywords.Extends, 0, true) > -1 && (TextScanner.IndexOfWord(line, Keywords.Class, 0, true) > -1 || TextScanner.IndexOfWord(line, Keywords.Interface, 0, true) > -1))
                            return false;
                    }

                    if (AppCore.EitherSideIsCSharp && line.IndexOf(':') > -1)
                    {
                        if (TextScanner.IndexOfWord(line, Keywords.Class, 0, true) > -1 || TextScanner.IndexOfWord(line, Keywords.Struct, 0, true) > -1 || TextScanner.IndexOfWord(line, Keywords.Interface, 0, true) > -1)
                            return false;
                    }

                    if (AppCore.TargetIsVB)
                    {
                        if (TextScanner.IndexOfWord(line, "Inherits", 0, true) > -1 || TextScanner.IndexOfWord(line, "Implements", 0, true) > -1)
                            return false;
                    }

                    return true;
                }
            }
            else if (c == ')')
            {
                // This check runs first; when LineDeclarations.IsDeclaredAt matches, the other ')' rules are
                // skipped.
                if (LineDeclarations.IsDeclaredAt(line, token, index))
                    return false;

                // closeParen is the first ')' at or after endIndex, and openParen is its matching
                // '('. When openParen is 0 or not found, the operator tests are skipped and true
                // is returned.
                int closeParen = line.IndexOf(')', endIndex);
                int openParen = Brackets.FindOpening(line, closeParen);
                if (openParen > 0)
                {
                    // A group opened right after sizeof, typeof or default holds a type, so the
                    // token inside it is not multiplied.
                    if (AppCore.EitherSideIsCpp || AppCore.EitherSideIsCSharp)
                    {
                        if (TextScanner.EndsWithTokenAt(line, openParen - 1, "sizeof", true, true))
                            return false;
                    }
                    if (AppCore.EitherSideIsCSharp)
                    {
                        if (TextScanner.EndsWithTokenAt(line, openParen - 1, "typeof", true, true))
                            return false;
                        if (TextScanner.EndsWithTokenAt(line, openParen - 1, Keywords.Default, true, true))
                            return false;
                        // A parenthesized group holding nothing but the token after the catch
                        // keyword is a type operand, not a product.
                        if ((Brackets.GetTextBetween(line, openParen, closeParen)).Trim() == token && (TextScanner.EndsWithTokenAt(line, openParen - 1, Keywords.Catch, true, true)))
                            return false;
                    }
                }
                return true;
            }
            else if (c == '(')
            {
                // For C++, a following '(' is multiplication unless the text before is
                // std::function< or the character before the token is '='. It is also not
                // multiplication after return or throw, with or without an opening parenthesis. In
                // those cases checking falls through to the later stages. Under other languages a
                // following '(' gives true at once.
                if (AppCore.EitherSideIsCpp)
                {
                    if (TextUtil.EndsWithOrdinal(textBefore, "std::function<")) // e.g. "std::function<void (int*)> ptr;"
                        return false;
                    if ((index <= 0 || TextScanner.CharBehind(line, index - 1) != '=') // not e.g. function pointer: "void (*functionPtr)(double)= &FunctionName;"
                    && (!TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, "return ", false, true) // e.g. "return (maxvar*)(v + i);"
                        && !TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, "return (", false, true) // e.g. "return (maxvar*)(v + i);"
                        && !TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, "return(", false, true) // e.g. "return (maxvar*)(v + i);"
                        && !TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, "throw ", false, true) // e.g. "throw (maxvar*)(v + i);"
                        && !TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, "throw (", false, true) // e.g. "throw (maxvar*)(v + i);"
                        && !TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, "throw(", false, true))) // e.g. "throw (maxvar*)(v + i);"
                        return true;
                }
                else
                    return true;
            }
            else if (c == '<')
            {
                // The token counts as multiplication only when the matching '>' of the following
                // angle list is itself followed by '('. Otherwise checking continues.
                int openAngle = line.IndexOf('<', endIndex);
                int closeAngle = Brackets.FindClosingAngle(line, openAngle);
                if (closeAngle > -1 && (closeAngle + 1) < line.Length && TextScanner.CharAhead(line, closeAngle + 1) == '(')
                    return true;
            }
            else if (c == '>')
            {
                // A token enclosed directly by '<' and '>' is a type argument.
                if (TextScanner.CharBehind(line, index - 1) == '<')
                    return false;
            }
            else if (c == '=')
            {
                // '=' or '!' after the token ends an operand, as in the example a * b = c.
                return true;
            }
            else if (c == '!')
            {
                return true;
            }
            // e.g. a * b[c]
            else if (c == '[' && index > 0)
            {
                // A following '[' counts only when the character before the token is none of NUL,
                // '<', ',', '(', '.', a letter, a digit or an underscore. Otherwise checking
                // continues.
                char previous = TextScanner.CharBehind(line, index - 1);
                if (previous != (char)0 && previous != '<' && previous != ',' && previous != '(' && previous != '.' && !Scanner.IsLetterChar(previous) && !Char.IsDigit(previous) && previous != '_')
                    return true;
            }
        }

        // For a member access after the token, a known type decides. If the type has that member,
        // the token is a qualifier and not multiplied; if not, the token is multiplied. Unknown
        // types and a dot with no name after it leave the decision to later checks.
        if (c == '.') // e.g. a * b.c
        {
            string memberName = Scanner.ReadName(line, (endIndex + 1));
            if (memberName.Length > 0)
            {
                KnownType typeInfo;
                if (SymbolTable.Current.IsKnownType(token, out typeInfo))
                {
                    if (typeInfo.HasMember(memberName))
                        return false;
                    return true;
                }
            }
        }

        // Only undotted names are looked up. A known variable is always an operand.
        if (token.IndexOf('.') == -1)
        {
            if (SymbolTable.Current.IsKnownVariable(token))
                return true;

            KnownClass classInfo;
            if (SymbolTable.Current.IsKnownClass(token, out classInfo))
            {
                if (endIndex < line.Length)
                {
                    // A known class followed by its own name, its AliasName, or an identifier that
                    // is not a target keyword reads as a declaration of that class. Any other
                    // known class is taken as multiplication.
                    string textAfter = line.Substring(endIndex).TrimStart();
                    // A token followed by its own name again, or by its AliasName name, is a
                    // declaration of that type.
                    if (TextScanner.StartsWithTokenAt(textAfter, 0, token, false, true) ||
                       (classInfo.AliasName.Length > 0 && TextScanner.StartsWithTokenAt(textAfter, 0, classInfo.AliasName, false, true))
                       )
                        return false;
                    else if (Scanner.IsFirstNameChar(c) && !Keywords.IsTargetKeyword(Scanner.ReadFullyQualifiedIdentifier(line, endIndex)))
                        return false;
                }

                return true;
            }
        }

        if (index > 0)
        {
            char charBefore = TextScanner.CharBehind(line, index - 1);
            // For C++, a '*' or single '&' just before the token gives true. A '&&' matches no
            // later branch and ends in false.
            if (AppCore.EitherSideIsCpp)
            {
                if (charBefore == '*') // for example in multiplication in a function pointer declaration: "(VoidFuncInt*)*vft[(int)E.D]"
                    return true;
                if (charBefore == '&')
                {
                    if (!TextScanner.EndsWithTokenAt(line, index - 1, "&&", true, true))
                        return true;
                }
            }

            if (charBefore == '>') // e.g. vector<TestClass> * tc  --  vector<TestClass>::const_iterator * tc;
            {
                // The result is true only when the text just before the matching '<' ends with the
                // token itself. Otherwise the end of the method gives false.
                int closeAngleBefore = line.LastIndexOf('>', index - 1);
                int openAngleBefore = Brackets.FindOpeningAngle(line, closeAngleBefore);
                if (openAngleBefore > -1 && token.Length > 0 && TextScanner.EndsWithTokenAt(line, openAngleBefore - 1, token, true, true))
                    return true;
            }
            else if (charBefore == '(')
            {
                // After '(', the parenthesis can belong to default( under VB to C#, foreach (
                // under C#, or for ( under Java or C++. Those cases and any other '(' all end in
                // false.
                if (AppCore.VBToCSharp && TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, "default(", false, true)) // e.g. "default((int *) 0)"
                    return false;
                if (AppCore.EitherSideIsCSharp && TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, "foreach (", false, true)) // e.g. "foreach (int *i in test)"
                    return false;
                if (AppCore.EitherSideIsJava || AppCore.EitherSideIsCpp)
                {
                    if (TextScanner.EndsWithTokenAt(textBefore, textBefore.Length - 1, "for (", false, true))
                        return false;
                }
            }
            else if (charBefore == ']')
            {
                // A closing ']' before the token ends an indexed operand, so the token is
                // multiplied.
                return true;
            }
            else if (Scanner.IsNameChar(charBefore))
            {
                // wordBefore is the possibly qualified identifier ending just before the token. An
                // empty read gives false, and type-introducing keywords make the token a declared
                // name.
                string wordBefore = Scanner.ReadFullyQualifiedIdentifierBackwards(line, index - 1);
                if (wordBefore.Length == 0)
                    return false;
                if (wordBefore == "class" || wordBefore == "struct" || wordBefore == "interface" || wordBefore == "enum" || wordBefore == "delegate")
                    return false;
                if (AppCore.EitherSideIsVB)
                {
                    // Under VB, type keywords give false, while the listed declaration modifiers
                    // such as Dim and Public give true.
                    switch (wordBefore)
                    {
                        case "Class":
                        case "Structure":
                        case "Interface":
                        case "Enum":
                        case "Delegate":
                            return false;
                        case "Protected":
                        case "Dim":
                        case "Public":
                        case "Friend":
                        case "Private":
                        case "Shadows":
                            return true;
                    }
                }
                // Source keywords are tested first, so a word that is a source keyword never
                // reaches the target check. Either kind gives false unless it is a primitive type
                // name, an in or In with no '.' after the token, or VB Select or Each. A plain
                // identifier that is not a keyword gives true.
                if (Keywords.IsSourceKeyword(wordBefore))
                {
                    if (IsPrimitiveTypeName(wordBefore))
                        return true;
                    if (AppCore.SourceIsVB && c != '.' && wordBefore == "In")
                        return true;
                    if (AppCore.SourceIsCSharp && c != '.' && wordBefore == "in")
                        return true;
                    if (AppCore.SourceIsVB && wordBefore == "Select")
                        return true;
                    if (AppCore.SourceIsVB && wordBefore == "Each")
                        return true;
                    return false;
                }
                if (Keywords.IsTargetKeyword(wordBefore))
                {
                    if (IsPrimitiveTypeName(wordBefore))
                        return true;
                    if (AppCore.TargetIsVB && c != '.' && wordBefore == "In")
                        return true;
                    if (AppCore.TargetIsCSharp && c != '.' && wordBefore == "in")
                        return true;
                    if (AppCore.TargetIsVB && wordBefore == "Select")
                        return true;
                    if (AppCore.TargetIsVB && wordBefore == "Each")
                        return true;
                    return false;
                }
                return true;
            }
        }

        // No stage decided, so the token is not treated as multiplication.
        return false;
    }

    private sealed class SuffixMatcher
    {
        private readonly string suffix;
        private readonly BasicType kind;
        /// <summary>
        /// When true, only a match preceded by a dot counts, so a bare name ending in the suffix is
        /// rejected.
        /// </summary>
        private readonly bool qualifiedOnly;

        public SuffixMatcher(string suffix, BasicType kind, bool qualifiedOnly)
        {
            this.suffix = suffix;
            this.kind = kind;
            this.qualifiedOnly = qualifiedOnly;
        }

        /// <summary>
        /// A dotted name is first tested against the suffix with a '.' in front of it. Then, unless
        /// qualifiedOnly is set, it is tested against the bare suffix. Outside VB, suffix "Int32"
        /// with qualifiedOnly false matches both "System.Int32" and "MyInt32", while qualifiedOnly
        /// true matches only the first. When nothing matches, result is BasicType.None.
        /// </summary>
        public bool TryMatch(string text, out BasicType result)
        {
            if (text.IndexOf('.') > -1)
            {
                // When SourceIsVB is set, the end test goes through TextScanner.EndsWithTokenAt
                // rather than TextUtil.EndsWithOrdinal.
                if (AppCore.SourceIsVB)
                {
                    if (TextScanner.EndsWithTokenAt(text, text.Length - 1, "." + suffix, false, false))
                    {
                        result = kind;
                        return true;
                    }
                }
                else if (TextUtil.EndsWithOrdinal(text, "." + suffix))
                {
                    result = kind;
                    return true;
                }
            }

            if (!qualifiedOnly)
            {
                if (AppCore.SourceIsVB)
                {
                    if (TextScanner.EndsWithTokenAt(text, text.Length - 1, suffix, false, false))
                    {
                        result = kind;
                        return true;
                    }
                }
                else if (TextUtil.EndsWithOrdinal(text, suffix))
                {
                    result = kind;
                    return true;
                }
            }

            result = BasicType.None;
            return false;
        }
    }
}
