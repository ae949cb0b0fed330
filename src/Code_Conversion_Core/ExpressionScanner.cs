/*
 * Text-level helpers for a code converter that works on one source line at a time. They find where
 * an expression or operand starts and ends, sort statements into declarations, assignments and
 * block headers, split brace initializers onto several lines, and walk line lists around comments,
 * "ignore" lines and preprocessor blocks. Operand scanning depends on nine cumulative operator
 * lists, which the static constructor builds once from the AppCore language flags. GetLeftOperand
 * and GetRightOperand scan outward from an operator and keep crossing any operator found in the
 * list for their precedence tier. The ternary, colon and assignment-target helpers are built on
 * those two scans. Methods that take a line list insert into the caller's list and, where
 * lineIndex is passed by ref, advance it past the inserted lines.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Code_Conversion_Core;

/// <summary>
/// All state is static and is filled in by the static constructor before the class is first used.
/// The operator lists therefore match the AppCore language flags in effect at that moment, and
/// nothing in this class rebuilds them afterwards.
/// </summary>
internal static class ExpressionScanner
{
    /// <summary>
    /// Base tier, holding "!", "~", "++" and "--". Every other operator list begins with a copy of
    /// these entries, so the operand scans always cross unary operators.
    /// </summary>
    private static readonly List<string> UnaryOperators = new List<string>();
    /// <summary>
    /// Holds the unary operators plus "*" and "/". "%" is added here only when the source is not
    /// VB, because VB's modulus gets a looser tier of its own.
    /// </summary>
    private static readonly List<string> MultiplicativeOperators = new List<string>();
    /// <summary>
    /// VB-only tier: the multiplicative list plus integer division "\". The additive tier builds on
    /// it only for a VB source.
    /// </summary>
    private static readonly List<string> VBIntegerDivisionOperators = new List<string>();
    /// <summary>
    /// VB-only tier: the integer-division list plus "%". For a VB source it sits between the
    /// multiplicative and additive tiers.
    /// </summary>
    private static readonly List<string> VBModulusOperators = new List<string>();
    /// <summary>
    /// Additive tier. It copies the VB modulus list for a VB source and the multiplicative list
    /// otherwise, then adds "+" and "-".
    /// </summary>
    private static readonly List<string> AdditiveOperators = new List<string>();
    /// <summary>
    /// Adds "&lt;&lt;" and "&gt;&gt;" to the additive list. "&gt;&gt;&gt;" is added as well for a
    /// Java or C# source.
    /// </summary>
    private static readonly List<string> BitShiftOperators = new List<string>();
    /// <summary>
    /// Comparison tier. It holds "&lt;", "&lt;=", "&gt;", "&gt;=" plus type-test and membership
    /// words that depend on the language pair.
    /// </summary>
    private static readonly List<string> RelationalOperators = new List<string>();
    /// <summary>
    /// Equality tier: "==" and "!=", plus "&lt;&gt;", "Is" and "IsNot" for VB syntax.
    /// </summary>
    private static readonly List<string> EqualityOperators = new List<string>();
    /// <summary>
    /// Widest tier, holding the bitwise and logical operators and their VB and Python word forms.
    /// An operand scanned at this tier runs across every operator in every other list.
    /// </summary>
    private static readonly List<string> BitwiseAndLogicalOperators = new List<string>();

    /// <summary>
    /// Pairs a qualified type name with its last segment, so a collection type can be recognized
    /// whether or not it is written with its namespace.
    /// </summary>
    private sealed class CollectionTypeName
    {
        /// <summary>
        /// Qualified name as written in the table, compared as an exact string.
        /// </summary>
        private readonly string FullName;
        /// <summary>
        /// Last segment of FullName, worked out once in the constructor by GetShortTypeName.
        /// </summary>
        private readonly string ShortName;
        /// <summary>
        /// When true, a bare short name does not count as a match. Only the qualified spelling is
        /// accepted.
        /// </summary>
        private readonly bool MatchFullNameOnly;

        /// <summary>
        /// ShortName is taken from GetShortTypeName, which reads the AppCore syntax flags. It is
        /// fixed when the static tables are built. For example, "System.Collections.Generic.List"
        /// gives "List".
        /// </summary>
        public CollectionTypeName(string fullName, bool matchFullNameOnly)
        {
            FullName = fullName;
            ShortName = ExpressionScanner.GetShortTypeName(FullName);
            MatchFullNameOnly = matchFullNameOnly;
        }

        /// <summary>
        /// An exact full-name match always succeeds. A short-name match succeeds unless
        /// MatchFullNameOnly is set. For the IList entry, "System.Collections.Generic.IList"
        /// matches and "IList" does not, while for List both "List" and the qualified name match.
        /// </summary>
        public bool Matches(string typeName)
        {
            if (FullName == typeName)
            {
                return true;
            }

            if (ShortName == typeName)
            {
                if (MatchFullNameOnly)
                {
                    return false;
                }

                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// .NET collection types. IList and IDictionary are marked full-name-only, so a bare "IList" or
    /// "IDictionary" is not reported. The other entries also match by their short names.
    /// </summary>
    private static readonly IReadOnlyList<CollectionTypeName> DotNetCollectionTypes = new List<CollectionTypeName>()
    {
        new("System.Collections.Generic.List", false),
        new("System.Collections.Generic.IReadOnlyList", false),
        new("System.Collections.Generic.IList", true),
        new("System.Collections.Generic.Dictionary", false),
        new("System.Collections.Generic.IReadOnlyDictionary", false),
        new("System.Collections.Generic.IDictionary", true),
        new("System.Collections.Generic.SortedDictionary", false),
        new("System.Collections.ObjectModel.Collection", false),
        new("System.Collections.Concurrent.ConcurrentDictionary", false)
    };

    /// <summary>
    /// Java collection types, each matched by full name or by its last segment, such as
    /// "ArrayList".
    /// </summary>
    private static readonly IReadOnlyList<CollectionTypeName> JavaCollectionTypes = new List<CollectionTypeName>()
    {
        new("java.util.AbstractList", false),
        new("java.util.ArrayList", false),
        new("java.util.List", false),
        new("java.util.Vector", false),
        new("java.util.Collection", false),
        new("java.util.Map", false),
        new("java.util.HashMap", false),
        new("java.util.Hashtable", false),
        new("java.util.EnumMap", false),
        new("java.util.TreeMap", false)
    };

    /// <summary>
    /// Python built-ins. They contain no dot, so their short name equals the full name and only the
    /// exact words "list" and "dict" match.
    /// </summary>
    private static readonly IReadOnlyList<CollectionTypeName> PythonCollectionTypes = new List<CollectionTypeName>()
    {
        new("list", false),
        new("dict", false)
    };

    /// <summary>
    /// C++ standard containers. Under C++ syntax GetShortTypeName turns "::" into ".", so
    /// "std::vector" also matches the bare "vector". Under other syntaxes the short name stays
    /// "std::vector".
    /// </summary>
    private static readonly IReadOnlyList<CollectionTypeName> CppCollectionTypes = new List<CollectionTypeName>()
    {
        new("std::map", false),
        new("std::unordered_map", false),
        new("std::vector", false)
    };

    /// <summary>
    /// Characters that ContainsOperator treats as operators when any of them appears outside string
    /// literals.
    /// </summary>
    private static readonly char[] OperatorChars = { '=', '/', '<', '>', '+', '*', '-', '^', '~', '&', '|', '?', '!' };

    /// <summary>
    /// Runs once, before the first member of the class is used, so the operator tiers are fixed for
    /// the rest of the run.
    /// </summary>
    static ExpressionScanner()
    {
        InitializeOperatorLists();
    }

    /// <summary>
    /// Order matters here: each AddRange copies the previous list's current contents. A tier must
    /// therefore be complete before the next tier copies it, or the looser tier would miss
    /// operators.
    /// </summary>
    private static void InitializeOperatorLists()
    {
        // Seeds the tightest tier. Every later list copies these entries first.
        UnaryOperators.AddRange(new List<string>() { "!", "~", "++", "--" });

        MultiplicativeOperators.AddRange(UnaryOperators);
        // For a C# source this tier ends up as "!", "~", "++", "--", "*", "/", "%". For a VB
        // source "%" is left out and added at the VB modulus tier instead.
        if (AppCore.IsSourceVB)
        {
            MultiplicativeOperators.AddRange(new List<string>() { "*", "/" });
        }
        else
        {
            MultiplicativeOperators.AddRange(new List<string>() { "*", "/", "%" });
        }

        // VB's integer division and then its modulus bind between the multiplicative and the
        // additive operators.
        VBIntegerDivisionOperators.AddRange(MultiplicativeOperators);
        VBIntegerDivisionOperators.Add("\\");
        VBModulusOperators.AddRange(VBIntegerDivisionOperators);
        VBModulusOperators.Add("%");

        // For a VB source the chain runs multiplicative, then integer division, then modulus, then
        // additive. For other sources the two VB tiers are left out and additive builds straight
        // on multiplicative.
        AdditiveOperators.AddRange(AppCore.IsSourceVB ? VBModulusOperators : MultiplicativeOperators);
        AdditiveOperators.AddRange(new List<string> { "+", "-" });

        BitShiftOperators.AddRange(AdditiveOperators);
        BitShiftOperators.AddRange(new List<string>() { "<<", ">>" });
        // The unsigned shift ">>>" is recognized only for a Java or C# source.
        if (AppCore.IsSourceJava || AppCore.IsSourceCSharp)
        {
            BitShiftOperators.Add(">>>");
        }

        RelationalOperators.AddRange(BitShiftOperators);
        RelationalOperators.AddRange(new List<string>() { "<", "<=", ">", ">=" });
        // With a Python target, the membership and identity words are compared at the relational
        // tier.
        if (AppCore.IsTargetPython)
        {
            RelationalOperators.AddRange(new List<string>() { "in", "not in", "is not" });
        }

        // "is" counts as a relational operator for C#-like syntax and for a Python target. "as" is
        // added only for C#-like syntax and "instanceof" only for Java-like syntax.
        if (AppCore.IsCSharpSyntax || AppCore.IsTargetPython)
        {
            RelationalOperators.Add("is");
        }

        if (AppCore.IsCSharpSyntax)
        {
            RelationalOperators.Add("as");
        }

        if (AppCore.IsJavaSyntax)
        {
            RelationalOperators.Add("instanceof");
        }

        EqualityOperators.AddRange(RelationalOperators);
        EqualityOperators.AddRange(new List<string>() { "==", "!=" });
        // VB spells inequality "<>" and compares references with "Is" and "IsNot", so those are
        // added at the equality tier.
        if (AppCore.IsVBSyntax)
        {
            EqualityOperators.AddRange(new List<string>() { "<>", "Is", "IsNot" });
        }

        BitwiseAndLogicalOperators.AddRange(EqualityOperators);
        BitwiseAndLogicalOperators.AddRange(new List<string>() { "&", "^", "|", "&&", "||" });
        // VB's word forms for logical and bitwise operators, including the unary "Not", join the
        // widest tier.
        if (AppCore.IsVBSyntax)
        {
            BitwiseAndLogicalOperators.AddRange(new List<string>() { "Not", "And", "AndAlso", "Or", "OrElse", "Xor" });
        }

        // Python's "not", "and" and "or" become part of the widest tier for a Python target.
        if (AppCore.IsTargetPython)
        {
            BitwiseAndLogicalOperators.AddRange(new List<string>() { "not", "and", "or" });
        }
    }

    /// <summary>
    /// Drops a grouping pair of parentheses that wraps nothing but one string literal, so x =
    /// ("abc"); becomes x = "abc";. A "(" preceded by a name character, "]", "&gt;" or ")" is left
    /// alone, because it belongs to a call, index or generic.
    /// </summary>
    public static void RemoveParenthesesAroundStrings(ref string line)
    {
        int varStartIndex = -1;
        int varEndIndex;

        // Each pass finds the next opening quote in code after the previous literal's end. The
        // search starts at -1 + 1, which is 0.
        while ((varStartIndex = TextScanner.IndexOfCode(line, "\"", varStartIndex + 1, true)) > -1)
        {
            if (AppCore.IsCancellationRequested)
            {
                return;
            }

            // A literal with no closing quote stops the whole pass, with the line unchanged from
            // this point on.
            varEndIndex = TextScanner.FindStringLiteralEnd(line, varStartIndex);
            if (varEndIndex == -1)
            {
                return;
            }

            // The "(" must come directly before the opening quote and the ")" directly after the
            // closing quote.
            if (varStartIndex > 2 && line[varStartIndex - 1] == '(' && line[varEndIndex + 1] == ')')
            {
                char varCharBefore = TextScanner.CharBehind(line, varStartIndex - 2);
                if (!Scanner.IsNameChar(varCharBefore) && varCharBefore != ']' && varCharBefore != '>' && varCharBefore != ')')
                {
                    // The ")" is removed first so that the "(" index, which lies to its left, is
                    // still correct for the second removal.
                    line = line.Remove(varEndIndex + 1, 1).Remove(varStartIndex - 1, 1);
                    // Removing the "(" shifts the literal one place left, so both indexes are
                    // moved back to stay on its quotes.
                    varStartIndex--;
                    varEndIndex--;
                }
            }

            // The next search starts after this literal's closing quote, so quotes inside the
            // literal are never taken as new openings.
            varStartIndex = varEndIndex;
        }
    }

    /// <summary>
    /// For a C++ target, "::" is rewritten to "." first, so "System::Collections::Generic::List" is
    /// compared as "System.Collections.Generic.List". The first entry that matches returns true.
    /// </summary>
    public static bool IsDotNetCollectionType(string typeName)
    {
        if (AppCore.IsTargetCpp)
        {
            typeName = typeName.Replace("::", ".");
        }

        foreach (var varType in DotNetCollectionTypes)
        {
            if (varType.Matches(typeName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only the C#-to-Java pair rewrites "::" to "." before matching. Every entry accepts its short
    /// name as well.
    /// </summary>
    public static bool IsJavaCollectionType(string typeName)
    {
        if (AppCore.IsCSharpToJava)
        {
            typeName = typeName.Replace("::", ".");
        }

        foreach (var varType in JavaCollectionTypes)
        {
            if (varType.Matches(typeName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches only the exact words "list" or "dict".
    /// </summary>
    public static bool IsPythonCollectionType(string typeName)
    {
        foreach (var varType in PythonCollectionTypes)
        {
            if (varType.Matches(typeName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches the qualified "std::" names. Under C++ syntax it also matches their bare forms,
    /// because the short names were computed with "::" turned into ".".
    /// </summary>
    public static bool IsCppCollectionType(string typeName)
    {
        foreach (var varType in CppCollectionTypes)
        {
            if (varType.Matches(typeName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The tests run from cheapest to most specific, and the first form that matches returns true.
    /// The final checks fall back to constants recorded in the current ConversionContext, and to
    /// "|" combinations of them, so enum flag unions count as constant.
    /// </summary>
    public static bool IsConstantExpression(string expression)
    {
        expression = expression.Trim();

        if (TextScanner.IsStringLiteral(expression))
        {
            return true;
        }

        if (expression == Keywords.Null)
        {
            return true;
        }

        // An expression made only of digits, dots, spaces, parentheses and + - * / | & is
        // arithmetic on literals. For example, "(1 + 2) * 3" is accepted here without any lookup.
        if (TextScanner.ContainsCharsOtherThan(expression, ".0123456789 +-*/()|&") == false)
        {
            return true;
        }

        if (TextScanner.IsCharLiteral(expression))
        {
            return true;
        }

        if (TextScanner.IsBooleanLiteral(expression))
        {
            return true;
        }

        if (AppCore.IsVBSyntax && TextScanner.IsDateLiteral(expression))
        {
            return true;
        }

        if (NumberLiterals.IsNumericLiteral(expression))
        {
            return true;
        }

        if (NumberLiterals.IsHexLiteral(expression) || NumberLiterals.IsOctalLiteral(expression) || NumberLiterals.IsBinaryLiteral(expression))
        {
            return true;
        }

        // For non-VB sources, three well-known member accesses are treated as constant values when
        // they end a dotted expression.
        if (!AppCore.IsSourceVB && expression.IndexOf('.') > -1)
        {
            if (TextUtil.EndsWithOrdinal(expression, "Missing.Value") || TextUtil.EndsWithOrdinal(expression, "Type.Missing") || TextUtil.EndsWithOrdinal(expression, "IntPtr.Zero"))
            {
                return true;
            }
        }

        // VB writes flag combinations with the word "Or". Turning it into "|" lets the next check
        // split "A Or B" the same way it splits "A | B".
        if (AppCore.IsSourceVB)
        {
            expression = TextScanner.ReplaceWord(expression, "Or", "|", true, true);
        }

        // Every top-level "|" operand must be a known constant. For example, "Red | Blue" is
        // constant only if both Red and Blue are recorded, and one unknown part makes the whole
        // expression non-constant.
        if (expression.IndexOf('|') > -1)
        {
            foreach (string varPart in TextScanner.SplitTopLevel(expression, '|', false))
            {
                if (!IsKnownConstant(varPart.Trim()))
                {
                    return false;
                }
            }

            return true;
        }

        if (IsKnownConstant(expression))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Defers to the conversion context's record of constants. The expression must already be
    /// trimmed, because the lookup is a plain string comparison.
    /// </summary>
    private static bool IsKnownConstant(string expression)
    {
        if (ConversionContext.Current.IsConstant(expression))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scans left from index to the nearest character that can end an expression on its left. Whole
    /// bracket groups are stepped over, so calls and indexers stay inside the expression. The
    /// result is the index just after that boundary, with one space skipped after an assignment.
    /// When no boundary is found, it falls back to the end of a leading statement keyword or to the
    /// indentation width.
    /// </summary>
    public static void FindExpressionStart(string line, int index, bool stopAtAssignment, out int startIndex)
    {
        // -1 is left in place only when cancellation stops the scan. Every other path assigns a
        // position.
        startIndex = -1;

        int varIndex = index;
        char[] varStopChars;
        // "=" is a boundary only when the caller wants to stop at an assignment. Otherwise the
        // scan runs past it and the whole assignment counts as one expression.
        if (stopAtAssignment)
        {
            varStopChars = new char[] { ']', ')', '[', '(', ',', '?', ':', '{', '}', '=' };
        }
        else
        {
            varStopChars = new char[] { ']', ')', '[', '(', ',', '?', ':', '{', '}' };
        }

        int varI = varIndex;
        // LastIndexOfAny from varI - 1 looks only left of the last position handled. The loop ends
        // when nothing remains to the left or no boundary exists.
        while (varI > 0 && (varIndex = line.LastIndexOfAny(varStopChars, varI - 1)) > -1)
        {
            if (AppCore.IsCancellationRequested)
            {
                return;
            }

            // Guards against a search that did not move left, which would otherwise repeat the
            // same boundary forever.
            if (varIndex >= varI)
            {
                break;
            }

            // In VB-to-C# conversion, a "Select" word between the boundary and the current
            // position means a query's select clause. The expression then starts just after that
            // word and one following space.
            if (AppCore.IsVBToCSharp)
            {
                int varIndex1 = TextScanner.IndexOfWord(line, "Select", varIndex, true);
                if (varIndex1 > -1 && varIndex1 < varI)
                {
                    int varStartIndex = varIndex1 + "select".Length;
                    if (line[varStartIndex] == ' ')
                    {
                        startIndex = varStartIndex + 1;
                    }
                    else
                    {
                        startIndex = varStartIndex;
                    }
                    return;
                }
            }

            char varC = line[varIndex];

            // An "=" preceded by "!", "=", "<" or ">" is part of a comparison, not an assignment.
            // The scan moves to the character before it and continues, so in "a == b" both "="
            // characters are passed over.
            if (stopAtAssignment && varC == '=')
            {
                if (varIndex > 0)
                {
                    if (line[varIndex - 1] == '!' || line[varIndex - 1] == '=' || line[varIndex - 1] == '<' || line[varIndex - 1] == '>')
                    {
                        varIndex--;
                        varI = varIndex;
                        continue;
                    }
                }

                // Skips one space after the assignment sign. In "x = a + b" the "=" is at 2, so
                // the result is 4, the position of "a".
                if (line[varIndex + 1] == ' ')
                {
                    startIndex = varIndex + 2;
                }
                else
                {
                    startIndex = varIndex + 1;
                }
                return;
            }
            else if (varC == ')' || varC == ']')
            {
                if (varC == ')')
                {
                    int varStartIndex = Brackets.FindOpening(line, varIndex);

                    // For a VB target, a ")" whose group follows the word "Function" or "Sub"
                    // closes a lambda header. The expression starts right after that ")".
                    if (AppCore.IsTargetVB)
                    {
                        string varKeyword = (varStartIndex > 0 ? Scanner.ReadNameBackwards(line, varStartIndex - 1) : "");

                        if (varKeyword == "Function" || varKeyword == "Sub")
                        {
                            startIndex = varIndex + 1;
                            return;
                        }
                    }

                    varIndex = varStartIndex;
                }
                else if (varC == ']')
                {
                    varIndex = Brackets.FindOpening(line, varIndex);
                }
                // If the group opens at column 0, nothing lies to its left, so the loop ends and
                // the keyword fallbacks below decide the start.
                if (varIndex == 0)
                {
                    break;
                }

                varI = varIndex;
                continue;
            }

            // Any other boundary ("(", "[", ",", "?", ":", "{", "}") starts the expression at the
            // very next character, with no space skipping here.
            startIndex = varIndex + 1;
            return;
        }

        // No boundary was found, so the expression starts after a leading statement keyword and
        // one space. For "    return a + b" that is 4 for the indentation, plus 6 for "return",
        // plus 1, which gives 11.
        if (AppCore.IsVBToCSharp && TextScanner.StartsWithTokenAt(line, 0, "yield return", true, false))
        {
            startIndex = (line.Length - line.TrimStart().Length) + "yield return".Length + 1;
        }
        else if (TextScanner.StartsWithTokenAt(line, 0, "if", true, true))
        {
            startIndex = (line.Length - line.TrimStart().Length) + "if".Length + 1;
        }
        else if (TextScanner.StartsWithTokenAt(line, 0, "else if", true, true))
        {
            startIndex = (line.Length - line.TrimStart().Length) + "else if".Length + 1;
        }
        else if (TextScanner.StartsWithTokenAt(line, 0, "return", true, true))
        {
            startIndex = (line.Length - line.TrimStart().Length) + "return".Length + 1;
        }
        else if (TextScanner.StartsWithTokenAt(line, 0, "throw", true, true))
        {
            startIndex = (line.Length - line.TrimStart().Length) + "throw".Length + 1;
        }
        else
        {
            // A line without a leading keyword starts its expression at the first non-blank
            // character.
            startIndex = line.Length - line.TrimStart().Length;
        }
    }

    /// <summary>
    /// Returns the first ":" in code after startIndex that is not part of a C++ "::" scope
    /// operator, or -1 if there is none. Under C++ syntax, "std::a ? b : c" passes the colons of
    /// "::" and returns the index of the ternary colon.
    /// </summary>
    public static int IndexOfColon(string line, int startIndex)
    {
        if (AppCore.IsCppSyntax)
        {
            int varIndex = startIndex;
            while ((varIndex = TextScanner.IndexOfCode(line, ':', varIndex + 1)) > -1)
            {
                // A lone ":" ends the search. For a "::" pair, the index moves onto its second
                // colon, so the next search starts after the pair.
                if (varIndex + 1 >= line.Length || line[varIndex + 1] != ':')
                {
                    break;
                }

                varIndex++;
            }

            return varIndex;
        }
        else
        {
            // Outside C++ syntax every colon counts. Note that this search starts at startIndex
            // itself, while the C++ loop starts one character later.
            return TextScanner.IndexOfCode(line, ':', startIndex);
        }
    }

    /// <summary>
    /// Scans right from index for the first character that ends an expression on its right: "]",
    /// ")", ",", ":" or an unmatched "}". Opening brackets and string literals are skipped as whole
    /// groups. endIndex is the last character of the expression, or the line's last character when
    /// nothing stops the scan earlier.
    /// </summary>
    public static void FindExpressionEnd(string line, int index, out int endIndex)
    {
        endIndex = -1;

        int varIndex = index;

        // '"', "(", "[" and "{" are listed so that the scan can jump over whole groups. The
        // closing characters and separators are the real stopping points.
        char[] varStopChars = new char[] { '[', '(', ']', ')', ',', '"', '{', '}', ':' };

        int varI = varIndex;
        // The search must move strictly right of varI. Running out of line, or finding nothing,
        // falls through to the end-of-line handling below.
        while (line.Length > varI + 1 && (varIndex = line.IndexOfAny(varStopChars, varI + 1)) > varI)
        {
            if (AppCore.IsCancellationRequested)
            {
                return;
            }

            char varC = line[varIndex];

            // Under C++ syntax a "::" scope operator is stepped over, so qualified names are not
            // cut at their first colon.
            if (AppCore.IsCppSyntax && varC == ':' && varIndex + 1 < line.Length && line[varIndex + 1] == ':')
            {
                varI = varIndex + 1;
                continue;
            }
            else if ((varC == '(' || varC == '[' || varC == '"' || (varC == '{' && AppCore.IsSourceCSharp)))
            {
                if (varC == '(')
                {
                    varIndex = Brackets.FindClosing(line, varIndex);
                }
                else if (varC == '[')
                {
                    varIndex = Brackets.FindClosing(line, varIndex);
                }
                else if (varC == '"')
                {
                    // Moves to the closing quote by adding the literal's length minus one, so
                    // separators inside the string are never seen.
                    varIndex += TextScanner.GetLeadingStringLiteral(line.Substring(varIndex)).Length - 1;
                }
                else if (varC == '{')
                {
                    varIndex = Brackets.FindClosing(line, varIndex);
                }

                // A bracket that the line does not close runs to the line's end.
                if (varIndex < 0 || varIndex >= line.Length)
                {
                    break;
                }

                varI = varIndex;
                continue;
            }
            else
            {
                // The stop character is excluded, so the expression ends on the character just
                // before it.
                endIndex = varIndex - 1;
                return;
            }
        }

        if (AppCore.IsTargetVB)
        {
            // A VB target line ending in " Then" has its condition end before that word. For "If a
            // > b Then" (13 characters) the result is 13 - 5 - 1 = 7, the position of "b".
            if (TextScanner.EndsWithTokenAt(line, line.Length - 1, " Then", true, true))
            {
                endIndex = line.Length - " Then".Length - 1;
                return;
            }

            endIndex = line.Length - 1;
            return;
        }
        endIndex = line.Length - 1;
    }

    /// <summary>
    /// Rewrites a null test that is compared again with a boolean literal into the plain test. A
    /// comparison with false flips the test, so "x != null == false" becomes "x == null". The
    /// substring checks before each group skip the replacements on lines that cannot match.
    /// </summary>
    public static void SimplifyNullComparisons(ref string line)
    {
        if (AppCore.IsTargetVB)
        {
            if (TextUtil.IndexOfOrdinal(line, "Nothing") > -1)
            {
                // The four VB rewrites cover both test words combined with both literals. Those
                // ending in "= False" swap "Is" and "IsNot".
                line = TextScanner.ReplaceCode(line, "IsNot Nothing = True", "IsNot Nothing", true, true);
                line = TextScanner.ReplaceCode(line, "Is Nothing = True", "Is Nothing", true, true);
                line = TextScanner.ReplaceCode(line, "IsNot Nothing = False", "Is Nothing", true, true);
                line = TextScanner.ReplaceCode(line, "Is Nothing = False", "IsNot Nothing", true, true);
            }
        }
        else
        {
            if (line.IndexOf('=') > -1 && TextUtil.IndexOfOrdinal(line, "null") > -1)
            {
                // C-style equivalents: "== true" keeps the test, and "== false" inverts it.
                line = TextScanner.ReplaceCode(line, "!= null == true", "!= null", true, true);
                line = TextScanner.ReplaceCode(line, "== null == true", "== null", true, true);
                line = TextScanner.ReplaceCode(line, "!= null == false", "== null", true, true);
                line = TextScanner.ReplaceCode(line, "== null == false", "!= null", true, true);
            }
        }
    }

    /// <summary>
    /// Returns the first "{" after startIndex whose brace depth equals the depth at startIndex, or
    /// -1 if there is none. If the word "new" appears at that same depth between the two points,
    /// the brace opens an object or collection initializer, and -1 is returned instead.
    /// </summary>
    public static int FindBraceAtSameLevel(string line, int startIndex)
    {
        int varIndex = startIndex;
        int varLevel = Brackets.GetBraceLevel(line, startIndex);
        // IndexOfCode returns -1 when no further brace exists, and that -1 ends the loop and
        // becomes the result.
        while ((varIndex = TextScanner.IndexOfCode(line, '{', varIndex + 1)) > -1)
        {
            if (varLevel == Brackets.GetBraceLevel(line, varIndex))
            {
                int varIndex1 = TextScanner.IndexOfWord(line, Keywords.New, startIndex + 1, true);
                if (varIndex1 > -1 && varIndex1 < varIndex && Brackets.GetBraceLevel(line, varIndex1) == Brackets.GetBraceLevel(line, varIndex))
                {
                    varIndex = -1;
                    break;
                }

                break;
            }
        }

        return varIndex;
    }

    /// <summary>
    /// True when the operand to the right of the operator, read at the widest tier, is directly
    /// followed by ":". This is how the "?" of a ternary can be told apart from other uses.
    /// </summary>
    public static bool IsFollowedByColon(string line, int operatorIndex)
    {
        string varOp = GetRightOperand(line, operatorIndex, OperationPrecedence.BitwiseAndLogicalOrHigher);
        if (varOp.Length > 0)
        {
            // The operand's text is located again with IndexOfOrdinal after the operator, and its
            // length is added to find where it ends.
            int varStartIndex = TextUtil.IndexOfOrdinal(line, varOp, operatorIndex + 1) + varOp.Length;
            if (varStartIndex < line.Length && TextScanner.CharAhead(line, varStartIndex) == ':')
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Splits a line that begins with a ternary condition. The condition left of the first "?" must
    /// start the line. The branch right of "?" must be followed by ":", and the text right of that
    /// ":" is the false branch. For "a &gt; b ? x : y", trueExpression is "x" at 8 and
    /// falseExpression is "y" at 12.
    /// </summary>
    public static bool TryParseTernary(string line, out int trueIndex, out string trueExpression, out int falseIndex, out string falseExpression)
    {
        // With no "?" in code this is -1, and GetLeftOperand returns "" for an index of 0 or less,
        // so the method falls through and returns false.
        int varIndex1 = TextScanner.IndexOfCode(line, '?', 0);

        string varOp = GetLeftOperand(line, varIndex1, OperationPrecedence.BitwiseAndLogicalOrHigher).Trim();

        if (varOp.Length > 0)
        {
            // The condition must be the first token on the line. Otherwise the "?" belongs to a
            // nested or later expression and the line is not treated as a ternary.
            if (TextScanner.StartsWithTokenAt(line, 0, varOp, true, true))
            {
                // Despite its name, varCond holds the true branch: the operand read to the right
                // of "?".
                string varCond = GetRightOperand(line, varIndex1, OperationPrecedence.BitwiseAndLogicalOrHigher).Trim();

                if (varCond.Length > 0)
                {
                    int varTrueIndex1 = TextUtil.IndexOfOrdinal(line, varCond, varIndex1 + 1);

                    int varStartIndex = varTrueIndex1 + varCond.Length;

                    if (varStartIndex < line.Length && TextScanner.CharAhead(line, varStartIndex) == ':')
                    {
                        // The ":" is located by IndexOf from the end of the true branch, so a
                        // colon inside the true branch's brackets or strings is never used.
                        int varIndex4 = line.IndexOf(':', varStartIndex);

                        string varTrue = GetRightOperand(line, varIndex4, OperationPrecedence.BitwiseAndLogicalOrHigher).Trim();

                        if (varTrue.Length > 0)
                        {
                            trueIndex = varTrueIndex1;
                            trueExpression = varCond;
                            // The false branch's index is its first occurrence after the colon,
                            // found by searching for its trimmed text.
                            falseIndex = TextUtil.IndexOfOrdinal(line, varTrue, varIndex4 + 1);
                            falseExpression = varTrue;
                            return true;
                        }
                    }
                }
            }
        }

        // Every failed case resets all four outputs to -1 or "", so callers can rely on them even
        // when false is returned.
        trueIndex = -1;
        trueExpression = "";
        falseIndex = -1;
        falseExpression = "";
        return false;
    }

    /// <summary>
    /// True when the range is wrapped in "(" ... ")" that is a grouping, not a call, index or cast.
    /// A parenthesis preceded by an identifier, ")" or "&gt;" belongs to a call or generic; one
    /// at column 0 is a grouping.
    /// </summary>
    public static bool IsEnclosedInParentheses(string line, int startIndex, int endIndex)
    {
        // endIndex is the position of the closing ")" itself, so the enclosed range is startIndex
        // to endIndex - 1.
        if (startIndex - 1 >= 0 && line[startIndex - 1] == '(' && endIndex < line.Length && line[endIndex] == ')')
        {
            if (startIndex - 1 == 0)
            {
                return true;
            }

            char varCharBefore = TextScanner.CharBehind(line, startIndex - 2);

            if (!Scanner.IsNameChar(varCharBefore) && varCharBefore != ')' && varCharBefore != '>')
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when the operand to the right of the operator runs to the end of the statement,
    /// ignoring trailing spaces and semicolons. In "x = a + b;" the operand of "+" is "b", and its
    /// length of 1 matches what remains after "+", so the result is true.
    /// </summary>
    public static bool IsRestOfStatement(string line, int operatorIndex)
    {
        // -1 means no operator was found, so there is nothing after it.
        if (operatorIndex == -1)
        {
            return false;
        }

        // An operator index equal to the trimmed length already points past the last real
        // character, so nothing follows it.
        if (operatorIndex == line.TrimEnd(' ', ';').Length)
        {
            return true;
        }

        // Only the lengths are compared. The operand read at the operator's own tier must cover
        // all the text that follows.
        if (GetRightOperand(line, operatorIndex, OperationPrecedence.None).Trim().Length == line.Substring(operatorIndex + 1).TrimStart().TrimEnd(' ', ';').Length)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Convenience overload that throws away the type arguments.
    /// </summary>
    public static int FindArgumentListStart(string line, int nameIndex, string name)
    {
        return FindArgumentListStart(line, nameIndex, name, out string _);
    }

    /// <summary>
    /// Returns the index of the "(" that opens a call's argument list after the name at nameIndex,
    /// allowing "&lt;...&gt;" or VB "(Of ...)" type arguments in between. typeArguments receives
    /// that group with its brackets. -1 means the name is not followed by a call.
    /// </summary>
    public static int FindArgumentListStart(string line, int nameIndex, string name, out string typeArguments)
    {
        typeArguments = "";

        int varIndex = nameIndex + name.Length;

        if (varIndex < line.Length)
        {
            bool varHasGenericTypes = false;

            char varC = TextScanner.CharAhead(line, varIndex);
            // A generic argument list must close on this line and must not end it. Otherwise no
            // "(" can follow and the result is -1.
            if (varC == '<')
            {
                int varStartIndex = line.IndexOf('<', varIndex);

                int varCloseIndex = Brackets.FindClosingAngle(line, varStartIndex);

                if (varCloseIndex == -1)
                {
                    return -1;
                }

                if (varCloseIndex == line.Length - 1)
                {
                    return -1;
                }

                varHasGenericTypes = true;
                typeArguments = line.Substring(varStartIndex, 1 + varCloseIndex - varStartIndex);

                // After the generic group, the next character has to be "(" for the name to be a
                // call.
                varC = TextScanner.CharAhead(line, varCloseIndex + 1);
            }

            if (varC == '(')
            {
                int varOutputArgsStartIndex = line.IndexOf('(', varIndex);

                // In VB a first group that begins with "(Of " holds type arguments. The real
                // argument list is the next "(" group: for "Foo(Of T)(x)" the index of the second
                // "(" is returned and typeArguments is "(Of T)".
                if (AppCore.IsVBSyntax && !varHasGenericTypes)
                {
                    if (TextScanner.StartsWithTokenAt(line, varOutputArgsStartIndex, "(Of ", false, true))
                    {
                        int varStartIndex = Brackets.FindClosing(line, varOutputArgsStartIndex);

                        if (varStartIndex == -1)
                        {
                            return -1;
                        }

                        if (varStartIndex + 1 < line.Length && TextScanner.CharAhead(line, varStartIndex + 1) == '(')
                        {
                            typeArguments = line.Substring(varOutputArgsStartIndex, 1 + varStartIndex - varOutputArgsStartIndex);

                            return line.IndexOf('(', varStartIndex + 1);
                        }

                        // "Foo(Of T)" with no following group is a generic type reference, not a
                        // call, so the result is -1.
                        return -1;
                    }
                }
                return varOutputArgsStartIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// Splits a type name at its first "&lt;" (or its first "(" for VB syntax when the name ends
    /// with ")") into base name and argument list. "Dictionary&lt;string, int&gt;" gives
    /// "Dictionary" and "&lt;string, int&gt;". "List(Of T)" under VB gives "List" and "(Of T)".
    /// Other names come back whole with empty arguments.
    /// </summary>
    public static void SplitGenericType(string typeName, out string baseName, out string typeArguments)
    {
        if (AppCore.IsCppSyntax)
        {
            // Under C++ syntax, trailing pointer stars and spaces are removed first, so
            // "vector<int>*" is recognized as ending with ">".
            typeName = typeName.TrimEnd('*', ' ');
        }

        // The first "<" is used, so nested generics stay with the argument list: "A<B<C>>" gives
        // "A" and "<B<C>>".
        if (TextUtil.EndsWithChar(typeName, '>'))
        {
            int varTypeParamsIndex = typeName.IndexOf('<');

            if (varTypeParamsIndex == -1)
            {
                baseName = typeName;
                typeArguments = "";
                return;
            }

            baseName = typeName.Substring(0, varTypeParamsIndex).TrimEnd();
            typeArguments = typeName.Substring(varTypeParamsIndex);
        }
        else if (AppCore.IsVBSyntax && TextUtil.EndsWithChar(typeName, ')'))
        {
            int varTypeParamsIndex = typeName.IndexOf('(');

            if (varTypeParamsIndex == -1)
            {
                baseName = typeName;
                typeArguments = "";
                return;
            }

            baseName = typeName.Substring(0, varTypeParamsIndex).TrimEnd();
            typeArguments = typeName.Substring(varTypeParamsIndex);
        }
        else
        {
            baseName = typeName;
            typeArguments = "";
        }
    }

    /// <summary>
    /// Splits one declarator into name, type arguments and array dimensions, each returned with its
    /// brackets. "items[2][3]" gives name "items" and dimensions "[2][3]". "Foo&lt;T&gt;" gives
    /// name "Foo" and type arguments "&lt;T&gt;". An empty or all-blank declarator gives three
    /// empty strings.
    /// </summary>
    public static void SplitDeclaratorName(string declarator, out string name, out string typeArguments, out string dimensions)
    {
        typeArguments = "";
        dimensions = "";
        declarator = declarator.Trim();
        if (declarator.Length == 0)
        {
            name = "";
            return;
        }

        // VB writes both type arguments and dimensions in parentheses. The adjacent trailing
        // groups are therefore found first, and then classified by whether they begin with "(Of ".
        if (AppCore.IsVBSyntax && declarator[declarator.Length - 1] == ')')
        {
            int varIndex1 = Brackets.FindAdjacentGroupsStart(declarator, declarator.Length - 1);

            if (varIndex1 > -1)
            {
                // If the groups start at column 0 there is no name in front of them, and the whole
                // declarator is returned as the name.
                if (varIndex1 == 0)
                {
                    name = declarator;
                    return;
                }

                // A "(Of ...)" first group holds type arguments. A further "(" group after it is
                // taken as the dimensions, as in "arr(Of T)(5)".
                if (TextScanner.StartsWithTokenAt(declarator, varIndex1, "(Of ", true, true))
                {
                    name = declarator.Substring(0, varIndex1).TrimEnd();

                    int varStartIndex = Brackets.FindClosing(declarator, varIndex1);

                    typeArguments = declarator.Substring(varIndex1, 1 + varStartIndex - varIndex1);

                    if (varStartIndex < declarator.Length - 1 && TextScanner.CharAhead(declarator, varStartIndex + 1) == '(')
                    {
                        dimensions = declarator.Substring(varStartIndex + 1).TrimStart();
                        return;
                    }
                }
                else
                {
                    // Trailing groups without "Of" are dimensions. "values(10)" gives name
                    // "values" and dimensions "(10)". Any "<...>" just before them is still split
                    // off as type arguments.
                    string varNoParens = declarator.Substring(0, varIndex1).TrimEnd();

                    if (TextUtil.EndsWithChar(varNoParens, '>'))
                    {
                        int varStartIndex = Brackets.FindOpeningAngle(varNoParens, varNoParens.Length - 1);

                        if (varStartIndex > -1)
                        {
                            typeArguments = varNoParens.Substring(varStartIndex);

                            name = varNoParens.Substring(0, varStartIndex).TrimEnd();
                        }
                        else
                        {
                            name = varNoParens;
                        }
                    }
                    else
                    {
                        name = varNoParens;
                    }

                    dimensions = declarator.Substring(varIndex1);

                    return;
                }
            }
            else
            {
                name = declarator;
            }
            return;
        }

        string varLocalNameWithoutDimensions;
        // Outside VB, dimensions are the adjacent square-bracket groups at the end, removed before
        // any type arguments are looked for.
        if (declarator[declarator.Length - 1] == ']')
        {
            int varIndex1 = Brackets.FindAdjacentGroupsStart(declarator, declarator.Length - 1);

            if (varIndex1 > -1)
            {
                dimensions = declarator.Substring(varIndex1);

                varLocalNameWithoutDimensions = declarator.Substring(0, varIndex1).TrimEnd();
            }
            else
            {
                varLocalNameWithoutDimensions = declarator;
            }
        }
        else
        {
            varLocalNameWithoutDimensions = declarator;
        }

        int varLastTypeParamsIndex = varLocalNameWithoutDimensions.LastIndexOf('>');

        if (varLastTypeParamsIndex > 0)
        {
            // Under C++ syntax, a ">" preceded by "-" is the "->" operator, not the end of a
            // generic list, so the name is left whole.
            if (AppCore.IsCppSyntax == false || varLocalNameWithoutDimensions[varLastTypeParamsIndex - 1] != '-')
            {
                int varStartIndex = Brackets.FindOpeningAngle(varLocalNameWithoutDimensions, varLastTypeParamsIndex);

                if (varStartIndex > -1)
                {
                    string outTypeParamList = varLocalNameWithoutDimensions.Substring(varStartIndex);
                    typeArguments = outTypeParamList;

                    name = varLocalNameWithoutDimensions.Substring(0, varStartIndex).TrimEnd();
                }
                else
                {
                    name = varLocalNameWithoutDimensions;
                }
            }
            else
            {
                name = varLocalNameWithoutDimensions;
            }
        }
        else
        {
            name = varLocalNameWithoutDimensions;
        }
    }

    /// <summary>
    /// Removes a single space between a name and "(", so "Foo (x)" becomes "Foo(x)". Keywords and
    /// operator words are skipped, because their parentheses open a condition or operand, not a
    /// call. A "(" at index 0 or 1 is passed over, so the look-back at varIndex - 2 stays in
    /// range.
    /// </summary>
    public static void RemoveSpaceBeforeParenthesis(ref string line)
    {
        int varIndex = -1;

        while ((varIndex = TextScanner.IndexOfCode(line, '(', varIndex + 1)) > -1)
        {
            if (varIndex < 2)
            {
                continue;
            }

            // When "(" follows its name directly there is no space to remove. For a VB source,
            // though, a word "Of" directly before the "(" gets a space inserted, and the index
            // moves past the insertion so the same "(" is not handled twice.
            if (line[varIndex - 1] != ' ')
            {
                if (AppCore.IsSourceVB)
                {
                    string varTempLine = line.Substring(0, varIndex);
                    if (TextScanner.EndsWithTokenAt(varTempLine, varTempLine.Length - 1, "Of", false, true))
                    {
                        line = line.Insert(varIndex, " ");
                        varIndex++;
                    }
                }

                continue;
            }
            else if (Scanner.IsLetterChar(line[varIndex - 2]) || char.IsDigit(line[varIndex - 2]) || line[varIndex - 2] == '_')
            {
                // varKeyword is all the trimmed text before the "(". Equality tests therefore
                // match only when a statement keyword is everything that comes before, while the
                // EndsWith tests catch operator words partway along a line.
                string varKeyword = line.Substring(0, varIndex).Trim();

                if (AppCore.IsSourceVB)
                {
                    if (line[varIndex - 2] != '$')
                    {
                        // VB statement keywords whose parentheses open a condition or operand. For
                        // example, "If (x)" keeps its space.
                        if (varKeyword == "If" || varKeyword == "ElseIf" || varKeyword == "Select" || varKeyword == "Return" || varKeyword == "Do While" || varKeyword == "Do Until" || varKeyword == "For Each" || varKeyword == "While" || varKeyword == "Using" || varKeyword == "Throw" || varKeyword == "Yield" || varKeyword == "Loop Until" || varKeyword == "Loop While" || varKeyword == "For" || varKeyword == "Select Case" || varKeyword == "Case")
                        {
                            continue;
                        }

                        // VB operator and query words. A "(" after "And", "Mod", "In" and similar
                        // words starts an operand, so its space is kept.
                        if (TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "In", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "To", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Step", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Not", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Is", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "IsNot", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "TypeOf", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "As", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "And", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "AndAlso", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Or", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "OrElse", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Xor", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Mod", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Of", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Where", false, false) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Select", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Group", false, false) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "By", false, false) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "On", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, "Equals", false, false))
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    // C-family control keywords shared by all non-VB sources. The final EndsWith
                    // test also covers "do ... while" endings.
                    if (varKeyword == "if" || varKeyword == "else if" || varKeyword == "while" || varKeyword == "catch" || varKeyword == "throw" || varKeyword == "for" || varKeyword == "switch" || varKeyword == "return" || varKeyword == "case" || TextUtil.EndsWithOrdinal(varKeyword, "while"))
                    {
                        continue;
                    }

                    if (AppCore.IsSourceCSharp)
                    {
                        // C# keywords, modifiers and query words that can come before a
                        // parenthesis that is not a call. Modifier endings such as "static" keep
                        // spacing before tuple or parenthesized types.
                        if (varKeyword == "using" || varKeyword == "fixed" || varKeyword == "yield" || varKeyword == "foreach" || varKeyword == "await foreach" || varKeyword == "lock" || varKeyword == "when" || varKeyword == "yield return" || TextUtil.EndsWithOrdinal(varKeyword, "public") || TextUtil.EndsWithOrdinal(varKeyword, "private") || TextUtil.EndsWithOrdinal(varKeyword, "protected") || TextUtil.EndsWithOrdinal(varKeyword, "internal") || TextUtil.EndsWithOrdinal(varKeyword, "static") || TextUtil.EndsWithOrdinal(varKeyword, "readonly") || TextUtil.EndsWithOrdinal(varKeyword, "virtual") || TextUtil.EndsWithOrdinal(varKeyword, "override") || TextUtil.EndsWithOrdinal(varKeyword, "abstract") || TextUtil.EndsWithOrdinal(varKeyword, "sealed") || TextUtil.EndsWithOrdinal(varKeyword, " in") || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, " as", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, " is", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, " where", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, " select", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, " group", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, " by", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, " on", false, true) || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, " equals", false, true))
                        {
                            continue;
                        }
                    }
                    else if (AppCore.IsSourceJava)
                    {
                        if (varKeyword == "try" || varKeyword == "assert" || TextScanner.EndsWithTokenAt(varKeyword, varKeyword.Length - 1, " instanceof", false, true))
                        {
                            continue;
                        }
                    }
                }
                // Removes the single space. The index moves back one so the next search restarts
                // just after the same "(".
                line = line.Remove(varIndex - 1, 1);
                varIndex--;
            }
        }
    }

    /// <summary>
    /// Expands a compound assignment found at startIndex into its long form. For target "x", op "+"
    /// and line "x += 1", "+=" is replaced by "= x + ", which gives "x = x +  1". The doubled space
    /// is then reduced, so the result is "x = x + 1". Returns false and leaves the line alone when
    /// "op=" is not at startIndex.
    /// </summary>
    public static bool ExpandCompoundAssignment(ref string line, string target, string op, int startIndex)
    {
        if (TextScanner.StartsWithTokenAt(line, startIndex, op + "=", true, true))
        {
            int varIndex1 = TextUtil.IndexOfOrdinal(line, op, startIndex);

            // The replaced span is the operator plus its "=", which is op.Length + 1 characters.
            line = TextUtil.ReplaceAt(line, varIndex1, op.Length + 1, "= " + target + " " + op + " ");

            line = TextScanner.ReplaceCode(line, " " + op + "  ", " " + op + " ", false, true);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Breaks a line of nested brace groups onto several lines with increasing indentation, and
    /// inserts them into lines after lineIndex. A trailing comment goes on the last new line. The
    /// original line at lineIndex is not removed here. Returns true only when something was split.
    /// </summary>
    private static bool SplitNestedBraces(string line, List<string> lines, ref int lineIndex, string trailingComment)
    {
        // Lines with an empty "{}" or "{ }" pair are left alone.
        if (TextScanner.IndexOfCode(line, "{}", 0, true) > -1 || TextScanner.IndexOfCode(line, "{ }", 0, true) > -1)
        {
            return false;
        }

        // Only lines with at least one "{" and a doubled closing "}}" or "} }" have nested groups
        // worth splitting.
        if (TextScanner.IndexOfCode(line, '{', 0) > -1 && (TextScanner.IndexOfCode(line, "}}", 0, true) > -1 || TextScanner.IndexOfCode(line, "} }", 0, true) > -1))
        {
            string varOriginalLine = line;
            // Records every index inserted into lines, so the catch block can remove those entries
            // if anything throws.
            List<int> varNewLineIndexes = new List<int>();

            try
            {
                string varIndentation = TextScanner.GetIndentation(line);

                int varIndex1 = -1;
                int varLevel = 0;
                int varPrevBraceIndex = -1;

                // Visits every brace in turn. varIndex1 is moved forward by the handlers below,
                // because each rewrite changes the line.
                while ((varIndex1 = line.IndexOfAny(new char[] { '{', '}' }, varIndex1 + 1)) > -1)
                {
                    // Braces at the start of the line and braces inside literals are not split
                    // points.
                    if (line.Substring(0, varIndex1).TrimStart().Length > 0 && TextScanner.IsInsideLiteral(line, varIndex1) == false)
                    {
                        if (line[varIndex1] == '{')
                        {
                            bool varFoundClosingBrace = false;
                            int varNextBraceIndex = varIndex1;

                            // Looks at the next brace in code after this "{". If it is a "}", this
                            // is an innermost group such as "{1, 2}", which stays on one line.
                            while ((varNextBraceIndex = line.IndexOfAny(new char[] { '{', '}' }, varNextBraceIndex + 1)) > -1)
                            {
                                if (TextScanner.IsInsideLiteral(line, varNextBraceIndex) == false)
                                {
                                    if (line[varNextBraceIndex] == '}')
                                    {
                                        varFoundClosingBrace = true;
                                    }

                                    break;
                                }
                            }

                            string varIndentationForLevel = TextScanner.GetIndentForLevel(varLevel);

                            if (varFoundClosingBrace == true)
                            {
                                varIndex1 = varNextBraceIndex;

                                varPrevBraceIndex = varNextBraceIndex;

                                // After an innermost group, a line break is added only when a
                                // comma follows it and more text comes after that comma. The rest
                                // of the line then starts on a new line at this level's
                                // indentation.
                                if (varNextBraceIndex + 1 >= line.Length || TextScanner.CharAhead(line, varNextBraceIndex + 1) != ',')
                                {
                                    continue;
                                }

                                int varCommaIndex = line.IndexOf(',', varNextBraceIndex + 1);

                                if (varCommaIndex + 1 >= line.Length)
                                {
                                    continue;
                                }

                                line = line.Substring(0, varCommaIndex + 1) + "\r\n" + varIndentation + varIndentationForLevel + line.Substring(varCommaIndex + 1).TrimStart();

                                continue;
                            }
                            else
                            {
                                // A "{" that contains further groups opens a new level. For a VB
                                // target the brace stays at the end of the line. Other targets put
                                // it on a line of its own at the current level, with the contents
                                // one level deeper.
                                varLevel++;

                                string varIndentationForNextLevel = TextScanner.GetIndentForLevel(varLevel);

                                if (AppCore.IsTargetVB)
                                {
                                    line = line.Substring(0, varIndex1 + 1) + "\r\n" + varIndentation + varIndentationForNextLevel + line.Substring(varIndex1 + 1).TrimStart();
                                }
                                else
                                {
                                    line = line.Substring(0, varIndex1).TrimEnd() + "\r\n" + varIndentation + varIndentationForLevel + "{\r\n" + varIndentation + varIndentationForNextLevel + line.Substring(varIndex1 + 1).TrimStart();
                                }
                                // The line has changed, so the scan resumes from the first "{"
                                // after the previous brace position rather than from a stale
                                // index.
                                varIndex1 = TextScanner.IndexOfCode(line, '{', varPrevBraceIndex + 1);
                            }
                        }
                        else
                        {
                            // A closing brace returns one level. If it is followed by ";", ")" or
                            // the end of the line, it goes on its own line at the outer level's
                            // indentation, and splitting stops there.
                            varLevel--;

                            char varCharAfter;
                            if (varIndex1 + 1 < line.Length)
                            {
                                varCharAfter = TextScanner.CharAhead(line, varIndex1 + 1);
                            }
                            else
                            {
                                varCharAfter = '\0';
                            }
                            if (varCharAfter == ';' || varCharAfter == ')' || varCharAfter == '\0')
                            {
                                string varOuterIndentation = TextScanner.GetIndentForLevel(varLevel - 1);

                                line = line.Substring(0, varIndex1).TrimEnd() + "\r\n" + varIndentation + varOuterIndentation + line.Substring(varIndex1);

                                break;
                            }

                            string varLevelIndentation = TextScanner.GetIndentForLevel(varLevel);

                            // "}" followed by a comma becomes "}," on its own line. Any text after
                            // the comma continues on the next line at the same level.
                            if (varCharAfter == ',')
                            {
                                int varCommaIndex = line.IndexOf(',', varIndex1 + 1);
                                if (varCommaIndex == line.Length - 1)
                                {
                                    line = line.Substring(0, varIndex1).TrimEnd() + "\r\n" + varIndentation + varLevelIndentation + "},";
                                }
                                else
                                {
                                    line = line.Substring(0, varIndex1).TrimEnd() + "\r\n" + varIndentation + varLevelIndentation + "},\r\n" + varIndentation + varLevelIndentation + line.Substring(varCommaIndex + 1).TrimStart();
                                }
                            }
                            else if (varIndex1 == line.Length - 1)
                            {
                                line = line.Substring(0, varIndex1).TrimEnd() + "\r\n" + varIndentation + varLevelIndentation + "}";
                            }
                            else
                            {
                                string varAfterString = line.Substring(varIndex1 + 1).TrimStart();
                                // Text after the brace that starts with "." is a member access on
                                // the initializer, so it stays attached to the closing brace.
                                if (TextUtil.StartsWithChar(varAfterString, '.'))
                                {
                                    line = line.Substring(0, varIndex1).TrimEnd() + "\r\n" + varIndentation + varLevelIndentation + "}" + varAfterString;
                                }
                                else
                                {
                                    line = line.Substring(0, varIndex1).TrimEnd() + "\r\n" + varIndentation + varLevelIndentation + "}\r\n" + varIndentation + varLevelIndentation + varAfterString;
                                }
                            }

                            // Scanning resumes from the first "}" in code after the previous
                            // brace, because the rewrite moved everything after this point.
                            varIndex1 = TextScanner.IndexOfCode(line, '}', varPrevBraceIndex + 1);
                        }

                        varPrevBraceIndex = varIndex1;
                    }
                }

                // A change in length is the only test for whether anything was split. An unchanged
                // length leaves lines untouched and the method returns false.
                if (line.Length != varOriginalLine.Length)
                {
                    string[] varNewLines = TextScanner.SplitLines(line);
                    for (int varI = 0; varI < varNewLines.Length; varI++)
                    {
                        // lineIndex is advanced for each inserted line, so the caller's index ends
                        // on the last line added.
                        lineIndex++;
                        if (varI == varNewLines.Length - 1)
                        {
                            if (trailingComment.Length > 0)
                            {
                                lines.Insert(lineIndex, varNewLines[varI] + " " + TargetLanguage.CommentPrefix + trailingComment);
                            }
                            else
                            {
                                lines.Insert(lineIndex, varNewLines[varI]);
                            }
                        }
                        else
                        {
                            lines.Insert(lineIndex, varNewLines[varI]);
                        }

                        varNewLineIndexes.Add(lineIndex);
                    }
                    return true;
                }
            }
            catch
            {
                // Takes out the lines this call had already inserted.
                if (varNewLineIndexes.Count > 0)
                {
                    foreach (int varNewLineIndex in varNewLineIndexes)
                    {
                        lines.RemoveAt(varNewLineIndex);
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Spreads an initializer list over several lines: the header, "{", one element per line with a
    /// trailing comma on all but the last, then the closing part from "}" onward. Lines it does not
    /// handle go to SplitNestedBraces. As there, the new lines are inserted after lineIndex and the
    /// original line stays.
    /// </summary>
    public static bool SplitInitializerLines(string line, List<string> lines, ref int lineIndex, string trailingComment)
    {
        int varOpenCurlyIndex = TextScanner.IndexOfCode(line, '{', 0);
        if (varOpenCurlyIndex > -1)
        {
            int varCloseCurlyIndex = Brackets.FindClosing(line, varOpenCurlyIndex);
            if (varCloseCurlyIndex > -1)
            {
                if (AppCore.IsSourceCSharp)
                {
                    // In a C# source, "is {" starts a property pattern, not an initializer.
                    if (TextScanner.EndsWithTokenAt(line, varOpenCurlyIndex - 1, "is", true, true))
                    {
                        return false;
                    }
                }

                if (AppCore.IsCSharpToVB)
                {
                    string varLineBeforeOpenCurly = line.Substring(0, varOpenCurlyIndex).TrimEnd();

                    // In C# to VB conversion, anonymous objects after "on new" or "equals new" in
                    // query joins, and groups followed by " into ", are left on one line.
                    if (TextUtil.EndsWithOrdinal(varLineBeforeOpenCurly, "on new") || TextUtil.EndsWithOrdinal(varLineBeforeOpenCurly, "equals new"))
                    {
                        return false;
                    }

                    if (TextScanner.StartsWithTokenAt(line, varCloseCurlyIndex + 1, " into ", false, true))
                    {
                        return false;
                    }
                }

                string varInitString = Brackets.GetContents(line, varOpenCurlyIndex);

                if (varInitString.Length > 0)
                {
                    // The contents are split only at top-level commas, so commas inside nested
                    // calls or groups stay within their element.
                    string[] varParts = TextScanner.SplitTopLevel(varInitString, ',', false);

                    if (varParts.Length > 1)
                    {
                        // The list is split only if it has at least two elements and looks like
                        // one of these: elements starting with "new ", a VB-to-C# "With {" block
                        // or "=" member assignments, or C#-to-VB "=" member assignments.
                        if (TextScanner.StartsWithTokenAt(varParts[0], 0, Keywords.New + " ", true, true) || (AppCore.IsVBToCSharp && (TextScanner.EndsWithTokenAt(line, varOpenCurlyIndex - 1, "With", true, true) || TextScanner.IndexOfCode(varParts[0], '=', 0) > -1)) || (AppCore.IsCSharpToVB && TextScanner.IndexOfCode(varParts[0], '=', 0) > -1))
                        {
                            // Text from the closing "}" onward, such as "};", becomes the last
                            // inserted line.
                            string varLineAfterInitString = line.Substring(varCloseCurlyIndex).TrimStart();

                            string varIndentation = TextScanner.GetIndentation(line);

                            lineIndex++;
                            lines.Insert(lineIndex, line.Substring(0, varOpenCurlyIndex).TrimEnd());

                            lineIndex++;
                            lines.Insert(lineIndex, varIndentation + "{");

                            // With C#-to-VB member assignments, "var p = new Point { X = 1, Y = 2
                            // };" becomes "var p = new Point", "{", "    X = 1,", "    Y = 2",
                            // "};", with each element one indent deeper.
                            for (int varI = 0; varI < varParts.Length; varI++)
                            {
                                lineIndex++;
                                if (varI < varParts.Length - 1)
                                {
                                    lines.Insert(lineIndex, varIndentation + CodeStyle.Indent + varParts[varI].Trim() + ",");
                                }
                                else
                                {
                                    lines.Insert(lineIndex, varIndentation + CodeStyle.Indent + varParts[varI].Trim());
                                }
                            }

                            lineIndex++;
                            lines.Insert(lineIndex, varIndentation + varLineAfterInitString + (trailingComment.Length > 0 ? " " + TargetLanguage.CommentPrefix + trailingComment : ""));

                            return true;
                        }
                    }
                }
            }
        }
        return SplitNestedBraces(line, lines, ref lineIndex, trailingComment);
    }

    /// <summary>
    /// Searches forward from startIndex for a line that matches text exactly, starts with it as a
    /// token, or contains it in code. At most maxLines lines are examined. Blank and comment lines
    /// are skipped but still count toward the limit. The index found is returned through
    /// foundIndex, or -1 when there is no match.
    /// </summary>
    public static bool FindLine(IReadOnlyList<string> lines, string text, int startIndex, int maxLines, bool matchWholeLine, bool matchLineStart, out int foundIndex)
    {
        int varLineCount = 0;

        for (int varI = startIndex; varI < lines.Count; varI++)
        {
            string varCurrentLine = lines[varI].Trim();

            varLineCount++;
            if (varLineCount > maxLines)
            {
                break;
            }

            if (varCurrentLine.Length == 0 || TextUtil.StartsWithOrdinal(varCurrentLine, Comments.CommentStart))
            {
                continue;
            }

            if (matchLineStart == false)
            {
                // A trailing comment is removed only for the substring test. Whole-line and
                // line-start matching see the comment too.
                Comments.SplitTrailingComment(ref varCurrentLine, out string _);
            }

            if (AppCore.IsSourceCSharp || AppCore.IsSourceCpp)
            {
                // For C# and C++ sources, a leading "[...]" attribute is removed before whole-line
                // or line-start matching, unless the text itself starts with "[". A line that
                // holds only an attribute is skipped.
                if ((matchWholeLine || matchLineStart) && TextUtil.StartsWithChar(varCurrentLine, '[') && TextUtil.StartsWithChar(text, '[') == false)
                {
                    int varIndex2 = varCurrentLine.IndexOf('[');
                    int varCloseBraceIndex = Brackets.FindClosing(varCurrentLine, varIndex2);
                    if (varCloseBraceIndex > -1)
                    {
                        if (varCloseBraceIndex == varCurrentLine.Length - 1)
                        {
                            varCurrentLine = "";
                            continue;
                        }

                        varCurrentLine = varCurrentLine.Substring(varCloseBraceIndex + 1);
                    }
                }
            }

            if (matchWholeLine)
            {
                if (AppCore.IsSourceVB)
                {
                    // VB is case-insensitive, so whole-line matching ignores case for a VB source.
                    // Other sources need an exact ordinal match.
                    if (string.Equals(varCurrentLine, text, StringComparison.OrdinalIgnoreCase))
                    {
                        foundIndex = varI;
                        return true;
                    }
                }
                else
                {
                    if (varCurrentLine.Length == text.Length && varCurrentLine == text)
                    {
                        foundIndex = varI;
                        return true;
                    }
                }
            }
            else if (matchLineStart)
            {
                // Line-start and substring matching pass a case or token flag that is false for a
                // VB source, in line with its case-insensitive keywords.
                if (TextScanner.StartsWithTokenAt(varCurrentLine, 0, text, false, AppCore.IsSourceVB == false))
                {
                    foundIndex = varI;
                    return true;
                }
            }
            else
            {
                if (TextScanner.IndexOfCode(varCurrentLine, text, 0, AppCore.IsSourceVB == false) > -1)
                {
                    foundIndex = varI;
                    return true;
                }
            }
        }

        foundIndex = -1;
        return false;
    }

    /// <summary>
    /// Normalizes the spacing around the first operator after target, using a fixed sequence of
    /// rewrites. Some steps undo damage done by earlier ones. For example, "x==5" becomes "x = =5"
    /// in step two, "x ==5" in step four, and "x == 5" in step six.
    /// </summary>
    public static void NormalizeAssignmentSpacing(ref string line, string target)
    {
        if (line.IndexOf('=') > -1 && TextUtil.IndexOfOrdinal(line, target) > -1)
        {
            // The first two rewrites make sure exactly one space follows "=". The third removes
            // the double space they leave when one was already there.
            line = TextScanner.ReplaceCode(line, target + " =", target + " = ", true, true);

            line = TextScanner.ReplaceCode(line, target + "=", target + " = ", true, true);

            line = TextScanner.ReplaceCode(line, target + " =  ", target + " = ", true, true);

            // Adding spaces split "==" and "=>" apart. These two rewrites join them again before
            // the equality spacing is applied.
            line = TextScanner.ReplaceCode(line, target + " = =", target + " ==", true, true);

            line = TextScanner.ReplaceCode(line, target + " = >", target + " =>", true, true);

            line = TextScanner.ReplaceCode(line, target + " ==", target + " == ", true, true);

            line = TextScanner.ReplaceCode(line, target + " ==  ", target + " == ", true, true);
        }
    }

    /// <summary>
    /// Reduces a type name to its last segment, without generic or VB type arguments.
    /// "System.Collections.Generic.List&lt;int&gt;" gives "List". Under C++ syntax
    /// "std::vector&lt;int&gt;" becomes "std.vector" and then "vector".
    /// </summary>
    public static string GetShortTypeName(string typeName)
    {
        if (AppCore.IsCppSyntax)
        {
            typeName = typeName.Replace("::", ".");
        }

        if (TextUtil.EndsWithChar(typeName, '>'))
        {
            // The matching "<" of the final ">" is found, so nested arguments such as "Map<K,
            // List<V>>" are removed as one group.
            int varIndex1 = Brackets.FindOpeningAngle(typeName, typeName.Length - 1);
            if (varIndex1 > -1)
            {
                typeName = typeName.Substring(0, varIndex1).TrimEnd();
            }
        }
        else if (AppCore.IsVBSyntax && TextUtil.EndsWithChar(typeName, ')'))
        {
            int varIndex1 = Brackets.FindOpening(typeName, typeName.Length - 1);
            if (varIndex1 > -1)
            {
                typeName = typeName.Substring(0, varIndex1).TrimEnd();
            }
        }
        // The split is on the last dot, taken after the arguments have been removed, so dots
        // inside the arguments never count.
        int varDotIndex = typeName.LastIndexOf('.');

        if (varDotIndex > -1)
        {
            return typeName.Substring(varDotIndex + 1);
        }

        return typeName;
    }

    /// <summary>
    /// True when the statement begins with an identifier, optionally qualified and optionally after
    /// one "(", followed by a lone "=". "a.b = 3" gives true. "a == 3" gives false because the "="
    /// is followed by another "=".
    /// </summary>
    public static bool IsAssignment(string statement)
    {
        if (statement.Length > 0 && statement[0] == '(')
        {
            statement = statement.Substring(1).TrimStart();
        }

        string varIdentifier = Scanner.ReadFullyQualifiedIdentifier(statement, 0);
        if (Scanner.IsValidIdentifierName(varIdentifier))
        {
            // The identifier was read from position 0, so its first occurrence is the leading one,
            // and varNext is the position just after it.
            int varNext = TextUtil.IndexOfOrdinal(statement, varIdentifier) + varIdentifier.Length;
            if (TextScanner.StartsWithTokenAt(statement, varNext, '=', true))
            {
                int varIndex2 = statement.IndexOf('=', varNext);
                if (statement[varIndex2 + 1] != '=')
                {
                    return true;
                }
            }
        }

        return false;
    }

    public static bool FindPreprocessorElse(IReadOnlyList<string> lines, int startIndex)
    {
        return FindPreprocessorElse(lines, startIndex, out _, out _);
    }

    /// <summary>
    /// Looks forward from startIndex for an #else or #elif at the current nesting depth. startIndex
    /// should already be past the opening #if, because an #if seen here is counted as nested.
    /// Nested #if blocks are skipped by counting. An #endif at depth zero means the block has no
    /// else branch, so the result is false.
    /// </summary>
    public static bool FindPreprocessorElse(IReadOnlyList<string> lines, int startIndex, out int elseIndex, out int elseIfIndex)
    {
        elseIndex = -1;
        elseIfIndex = -1;

        int varTotalNestedPreprocessorIfBlocks = 0;

        int varI = startIndex;

        if (AppCore.IsVBSyntax)
        {
            // For VB syntax, both VB and C-style spellings are accepted, after trimming.
            for (; varI < lines.Count; varI++)
            {
                string varCurrentStatement = lines[varI].Trim();

                if (TextUtil.StartsWithChar(varCurrentStatement, '#'))
                {
                    if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#If") || TextUtil.StartsWithOrdinal(varCurrentStatement, "#if"))
                    {
                        varTotalNestedPreprocessorIfBlocks++;
                    }
                    else if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#End If") || TextUtil.StartsWithOrdinal(varCurrentStatement, "#endif"))
                    {
                        if (varTotalNestedPreprocessorIfBlocks == 0)
                        {
                            return false;
                        }
                        varTotalNestedPreprocessorIfBlocks--;
                    }
                    else if (varTotalNestedPreprocessorIfBlocks == 0)
                    {
                        // "#ElseIf" is tested before "#Else", because "#Else" is a prefix of
                        // "#ElseIf" and would otherwise report an ElseIf line as a plain Else.
                        if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#ElseIf") || TextUtil.StartsWithOrdinal(varCurrentStatement, "#elif"))
                        {
                            elseIfIndex = varI;
                            return true;
                        }

                        if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#Else") || TextUtil.StartsWithOrdinal(varCurrentStatement, "#else"))
                        {
                            elseIndex = varI;
                            return true;
                        }
                    }
                }
            }
        }
        else
        {
            for (; varI < lines.Count; varI++)
            {
                // All whitespace is removed, so "# else" and "#  if" are recognized. The "#if"
                // prefix test also counts #ifdef and #ifndef as nested openings.
                string varCurrentStatement = TextUtil.RemoveWhitespace(lines[varI]);

                if (TextUtil.StartsWithChar(varCurrentStatement, '#'))
                {
                    if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#if"))
                    {
                        varTotalNestedPreprocessorIfBlocks++;
                    }
                    else if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#endif"))
                    {
                        if (varTotalNestedPreprocessorIfBlocks == 0)
                        {
                            return false;
                        }
                        varTotalNestedPreprocessorIfBlocks--;
                    }
                    else if (varTotalNestedPreprocessorIfBlocks == 0)
                    {
                        if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#else"))
                        {
                            elseIndex = varI;
                            return true;
                        }
                        else if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#elif"))
                        {
                            elseIfIndex = varI;
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the index of the #endif (or "#End If") that closes the #if at ifIndex, or -1 if the
    /// lines run out first. The count starts at 1 for the block being closed, and each nested #if
    /// adds one level.
    /// </summary>
    public static int FindPreprocessorEndIf(IReadOnlyList<string> lines, int ifIndex)
    {
        int varTotalNestedPreprocessorIfBlocks = 1;

        for (int varI = ifIndex + 1; varI < lines.Count; varI++)
        {
            string varCurrentStatement = lines[varI].Trim();

            if (AppCore.IsSourceVB)
            {
                // For a VB source, VB's "#If" and "#End If" are matched as tokens at the line
                // start.
                if (TextScanner.StartsWithTokenAt(varCurrentStatement, 0, "#If", false, false))
                {
                    varTotalNestedPreprocessorIfBlocks++;
                }
                else if (TextScanner.StartsWithTokenAt(varCurrentStatement, 0, "#End If", false, false))
                {
                    varTotalNestedPreprocessorIfBlocks--;
                    if (varTotalNestedPreprocessorIfBlocks == 0)
                    {
                        return varI;
                    }
                }
            }
            else if (AppCore.IsVBToCSharp)
            {
                if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#If") || TextUtil.StartsWithOrdinal(varCurrentStatement, "#if"))
                {
                    varTotalNestedPreprocessorIfBlocks++;
                }
                else if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#End If") || TextUtil.StartsWithOrdinal(varCurrentStatement, "#endif"))
                {
                    varTotalNestedPreprocessorIfBlocks--;
                    if (varTotalNestedPreprocessorIfBlocks == 0)
                    {
                        return varI;
                    }
                }
            }
            else
            {
                // C-style directives are matched by prefix, so #ifdef and #ifndef also open a
                // nested level.
                if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#if"))
                {
                    varTotalNestedPreprocessorIfBlocks++;
                }
                else if (TextUtil.StartsWithOrdinal(varCurrentStatement, "#endif"))
                {
                    varTotalNestedPreprocessorIfBlocks--;
                    if (varTotalNestedPreprocessorIfBlocks == 0)
                    {
                        return varI;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first line from startIndex that is not blank, not a comment line and not the
    /// literal "ignore" marker. Returns -1 when there is none.
    /// </summary>
    public static int NextCodeLineIndex(IReadOnlyList<string> lines, int startIndex)
    {
        for (int varI = startIndex; varI < lines.Count; varI++)
        {
            if (lines[varI].Trim().Length > 0 && TextScanner.StartsWithTokenAt(lines[varI], 0, Comments.CommentStart, true, true) == false && lines[varI] != "ignore")
            {
                return varI;
            }
        }

        return -1;
    }

    /// <summary>
    /// Like NextCodeLineIndex, but comment lines count as content. Only blank lines and "ignore"
    /// lines are skipped.
    /// </summary>
    public static int NextNonEmptyLineIndex(IReadOnlyList<string> lines, int startIndex)
    {
        for (int varI = startIndex; varI < lines.Count; varI++)
        {
            if (lines[varI].Trim().Length > 0 && lines[varI] != "ignore")
            {
                return varI;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first line from startIndex that is real code, skipping blanks, comments,
    /// "ignore" lines and preprocessor lines. When skipping is on, an #else or #elif branch is
    /// passed over up to its matching #endif, so only the first branch of a conditional block is
    /// treated as active.
    /// </summary>
    public static int NextStatementIndex(IReadOnlyList<string> lines, int startIndex, bool skipInactivePreprocessorBranches = true)
    {
        for (int varI = startIndex; varI < lines.Count; varI++)
        {
            string varNextLine = lines[varI].Trim();

            if (varNextLine.Length > 0 && TextUtil.StartsWithOrdinal(varNextLine, Comments.CommentStart) == false && lines[varI] != "ignore")
            {
                // A non-directive line is a statement and ends the search at once. Directive lines
                // fall through to the branch skipping below.
                if (varNextLine[0] != '#')
                {
                    return varI;
                }

                if (skipInactivePreprocessorBranches)
                {
                    if (AppCore.IsVBSyntax)
                    {
                        // For lines "#if A", "x();", "#else", "y();", "#endif", "z();", a start of
                        // 2 skips "y();", stops on the #endif at 4, and the loop's increment then
                        // returns 5, the index of "z();".
                        if (TextUtil.StartsWithOrdinal(varNextLine, "#Else") || TextUtil.StartsWithOrdinal(varNextLine, "#else") || TextUtil.StartsWithOrdinal(varNextLine, "#elif"))
                        {
                            int varTotalNestedPreprocessorIfBlocks = 0;
                            while (varI + 1 < lines.Count)
                            {
                                varI++;
                                if (TextScanner.StartsWithTokenAt(lines[varI], 0, "#If", true, true) || TextScanner.StartsWithTokenAt(lines[varI], 0, "#if", true, true))
                                {
                                    varTotalNestedPreprocessorIfBlocks++;
                                }
                                if (TextScanner.StartsWithTokenAt(lines[varI], 0, "#End If", true, true) || TextScanner.StartsWithTokenAt(lines[varI], 0, "#endif", true, true))
                                {
                                    // Only an #endif at depth zero ends the skipped branch. Nested
                                    // #if ... #endif pairs inside it are counted past.
                                    if (varTotalNestedPreprocessorIfBlocks == 0)
                                    {
                                        break;
                                    }
                                    varTotalNestedPreprocessorIfBlocks--;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (TextUtil.StartsWithOrdinal(TextUtil.RemoveWhitespace(varNextLine), "#else") || TextUtil.StartsWithOrdinal(TextUtil.RemoveWhitespace(varNextLine), "#elif"))
                        {
                            int varTotalNestedPreprocessorIfBlocks = 0;
                            while (varI + 1 < lines.Count)
                            {
                                varI++;

                                if (TextUtil.StartsWithOrdinal(TextUtil.RemoveWhitespace(lines[varI]), "#if"))
                                {
                                    varTotalNestedPreprocessorIfBlocks++;
                                }
                                else if (TextUtil.StartsWithOrdinal(TextUtil.RemoveWhitespace(lines[varI]), "#endif"))
                                {
                                    if (varTotalNestedPreprocessorIfBlocks == 0)
                                    {
                                        break;
                                    }
                                    varTotalNestedPreprocessorIfBlocks--;
                                }
                            }
                        }
                    }
                }
            }
        }

        return -1;
    }

    public static int PreviousCodeLineIndex(IReadOnlyList<string> lines, int startIndex)
    {
        for (int varI = startIndex; varI > -1; varI--)
        {
            var varPrevLine = lines[varI].Trim();

            if (varPrevLine.Length > 0 && TextUtil.StartsWithOrdinal(varPrevLine, Comments.CommentStart) == false && lines[varI] != "ignore")
            {
                if (AppCore.IsSourceVB)
                {
                    return varI;
                }

                if (TextUtil.EndsWithOrdinal(varPrevLine, "*/"))
                {
                    return -1;
                }

                return varI;
            }
        }

        return -1;
    }

    /// <summary>
    /// Like PreviousCodeLineIndex, but preprocessor directive lines are also skipped, so a
    /// statement is returned rather than a directive.
    /// </summary>
    public static int PreviousStatementIndex(IReadOnlyList<string> lines, int startIndex)
    {
        for (int varI = startIndex; varI > -1; varI--)
        {
            var varPrevLine = lines[varI].Trim();

            if (varPrevLine.Length > 0 && TextUtil.StartsWithOrdinal(varPrevLine, Comments.CommentStart) == false && lines[varI] != "ignore")
            {
                if (AppCore.IsSourceVB)
                {
                    if (varPrevLine[0] != '#')
                    {
                        return varI;
                    }
                }
                else
                {
                    if (TextUtil.EndsWithOrdinal(varPrevLine, "*/"))
                    {
                        return -1;
                    }

                    if (varPrevLine[0] != '#')
                    {
                        return varI;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Makes sure that an expression running from expressionStart through the group opened at
    /// openParenIndex is parenthesized when a "." follows, so that a member access applies to all
    /// of it. wrapStart and wrapEnd give the positions of the wrapping parentheses. The ref indexes
    /// are moved when a "(" is inserted before them.
    /// </summary>
    public static bool WrapForMemberAccess(ref string line, ref int expressionStart, ref int openParenIndex, out int wrapStart, out int wrapEnd)
    {
        wrapStart = -1;
        wrapEnd = -1;

        int varCloseParenIndex = Brackets.FindClosing(line, openParenIndex);
        // Nothing can follow a group that does not close, or that closes at the end of the line.
        if (varCloseParenIndex == -1 || varCloseParenIndex == line.Length - 1)
        {
            return false;
        }

        // The expression is already wrapped: a "(" sits just before it, a ")" just after the
        // group, and a "." follows that ")". The existing pair is reported and the line is not
        // changed.
        if (expressionStart > 0 && TextScanner.CharBehind(line, expressionStart - 1) == '(' && TextScanner.CharAhead(line, varCloseParenIndex + 1) == ')')
        {
            int varIndex5 = line.IndexOf(')', varCloseParenIndex + 1);

            if (varIndex5 < line.Length - 1 && line[varIndex5 + 1] == '.')
            {
                wrapStart = line.LastIndexOf('(', expressionStart - 1);

                wrapEnd = varIndex5;

                return true;
            }
        }
        else if (line[varCloseParenIndex + 1] == '.')
        {
            // The ")" is inserted before the "(" so that expressionStart, which lies to its left,
            // is still correct. "a = new Foo(1).Bar" with start 4 and open 11 becomes "a = (new
            // Foo(1)).Bar", with wrapStart 4, wrapEnd 15, expressionStart 5 and openParenIndex 12.
            line = line.Insert(varCloseParenIndex, ")");
            line = line.Insert(expressionStart, "(");
            wrapStart = expressionStart;
            wrapEnd = varCloseParenIndex + 2;
            expressionStart = expressionStart + 1;
            openParenIndex = openParenIndex + 1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when any character from OperatorChars appears outside string literals. The literals are
    /// removed from a local copy, so the caller's string is not changed.
    /// </summary>
    public static bool ContainsOperator(string expression)
    {
        LiteralRemover.RemoveStringLiterals(ref expression);

        if (expression.Trim().IndexOfAny(OperatorChars) > -1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the comparison operator that ends the text before index, or "" when there is none.
    /// Two-character forms are tested before their one-character prefixes, so "a &lt;= " yields
    /// "&lt;=" and not "&lt;".
    /// </summary>
    public static string GetComparisonOperatorBefore(string line, int index)
    {
        string varBackwards = line.Substring(0, index).TrimEnd();

        if (varBackwards.Length > 0)
        {
            if (TextUtil.EndsWithOrdinal(varBackwards, "=="))
            {
                return "==";
            }
            else if (TextUtil.EndsWithOrdinal(varBackwards, "<="))
            {
                return "<=";
            }
            else if (TextUtil.EndsWithChar(varBackwards, '<'))
            {
                return "<";
            }
            else if (TextUtil.EndsWithOrdinal(varBackwards, ">="))
            {
                return ">=";
            }
            else if (TextUtil.EndsWithChar(varBackwards, '>'))
            {
                // A trailing ">" counts as "greater than" only if no matching "<" exists, so the
                // close of a generic list such as "List<int>" is not reported as a comparison.
                if (Brackets.FindOpeningAngle(line, line.LastIndexOf('>', index - 1)) == -1)
                {
                    return ">";
                }
            }
            else if (TextUtil.EndsWithOrdinal(varBackwards, "!="))
            {
                return "!=";
            }
        }

        return "";
    }

    /// <summary>
    /// Reads the operator at index and flags the six comparison operators. "=" and the compound
    /// assignments are returned unflagged. Shift operators and anything unrecognized give "", so "x
    /// &gt;&gt;= 1" read at "&gt;" returns "".
    /// </summary>
    public static string GetOperatorAt(string line, int index, out bool isComparison)
    {
        isComparison = false;

        if (index < line.Length)
        {
            char varC = TextScanner.CharAhead(line, index);

            string varForward = line.Substring(index).TrimStart();

            if (varC == '=')
            {
                // The "=" is located again with IndexOf from index, and the character after it
                // decides between "=" and "==".
                int varIndex1 = line.IndexOf('=', index) + 1;

                if (TextScanner.CharAhead(line, varIndex1) == '=')
                {
                    isComparison = true;
                    return "==";
                }

                return "=";
            }
            else if (varC == '!' && TextUtil.StartsWithOrdinal(varForward, "!="))
            {
                isComparison = true;
                return "!=";
            }
            else if (varC == '<')
            {
                int varIndex1 = line.IndexOf('<', index) + 1;

                char varTrailingChar = TextScanner.CharAhead(line, varIndex1);
                if (varTrailingChar == '=')
                {
                    isComparison = true;
                    return "<=";
                }
                else if (varTrailingChar != '<')
                {
                    isComparison = true;
                    return "<";
                }
            }
            else if (varC == '>')
            {
                int varIndex1 = line.IndexOf('>', index) + 1;

                char varTrailingChar = TextScanner.CharAhead(line, varIndex1);
                if (varTrailingChar == '=')
                {
                    isComparison = true;
                    return ">=";
                }
                else if (varTrailingChar != '>')
                {
                    isComparison = true;
                    return ">";
                }
            }
            else if (varC == '+' && TextUtil.StartsWithOrdinal(varForward, "+="))
            {
                return "+=";
            }
            else if (varC == '-' && TextUtil.StartsWithOrdinal(varForward, "-="))
            {
                return "-=";
            }
            else if (varC == '*' && TextUtil.StartsWithOrdinal(varForward, "*="))
            {
                return "*=";
            }
            else if (varC == '/' && TextUtil.StartsWithOrdinal(varForward, "/="))
            {
                return "/=";
            }
            else if (varC == '|' && TextUtil.StartsWithOrdinal(varForward, "|="))
            {
                return "|=";
            }
            else if (varC == '&' && TextUtil.StartsWithOrdinal(varForward, "&="))
            {
                return "&=";
            }
        }
        return "";
    }

    /// <summary>
    /// Removes spaces between "#" and a directive name at the start of the line, one space per
    /// pass, so "#  if" also becomes "#if".
    /// </summary>
    public static string RemoveSpaceAfterHash(string line)
    {
        while (TextScanner.StartsWithTokenAt(line, 0, "# ", true, true))
        {
            line = TextScanner.ReplaceCode(line, "# ", "#", false, true);
        }

        return line;
    }

    /// <summary>
    /// Returns the operand to the left of the operator at operatorIndex. The text runs from the
    /// operand's start up to the operator and may end in a space. The scan moves left token by
    /// token over bracket groups, names, numbers and literals. It keeps going across any operator
    /// listed for the tier and stops at a looser operator, a statement keyword or a boundary
    /// character. For "+" in "a * b + c" the result is "a * b ", while for "*" in "a + b * c" it is
    /// "b ".
    /// </summary>
    public static string GetLeftOperand(string line, int operatorIndex, OperationPrecedence precedence = OperationPrecedence.None)
    {
        if (operatorIndex <= 0)
        {
            return "";
        }

        bool varIsBitwiseXor = false;
        bool varIsPipe = false;
        char varChar;

        // With no tier given, the tier is taken from the operator itself. operatorIndex is
        // expected on the operator's first character, so "==" is recognized by the character after
        // it.
        if (precedence == OperationPrecedence.None)
        {
            // An index past the end selects the unary tier, so only unary operators are crossed.
            if (operatorIndex >= line.Length)
            {
                precedence = OperationPrecedence.UnaryOps;
            }
            else if (line[operatorIndex] == '*' || line[operatorIndex] == '/')
            {
                precedence = OperationPrecedence.MultiplicativeOrHigher;
            }
            else if (line[operatorIndex] == '%')
            {
                if (AppCore.IsSourceVB)
                {
                    precedence = OperationPrecedence.VBModulusOrHigher;
                }
                else
                {
                    precedence = OperationPrecedence.MultiplicativeOrHigher;
                }
            }
            else if (AppCore.IsSourceVB && line[operatorIndex] == '\\')
            {
                precedence = OperationPrecedence.VBIntegerDivisionOrHigher;
            }
            else if (AppCore.IsTargetVB && line[operatorIndex] == '\\')
            {
                precedence = OperationPrecedence.MultiplicativeOrHigher;
            }
            else if (line[operatorIndex] == '+' && (operatorIndex + 1 >= line.Length || line[operatorIndex + 1] != '+'))
            {
                precedence = OperationPrecedence.AdditiveOrHigher;
            }
            else if (AppCore.IsCppSyntax && line[operatorIndex] == '-' && operatorIndex + 1 < line.Length && line[operatorIndex + 1] == '>')
            {
                precedence = OperationPrecedence.None;
            }
            else if (line[operatorIndex] == '-' && (operatorIndex + 1 >= line.Length || line[operatorIndex + 1] != '-'))
            {
                precedence = OperationPrecedence.AdditiveOrHigher;
            }
            else if (line[operatorIndex] == '&' && operatorIndex + 1 < line.Length)
            {
                precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
            }
            else if (line[operatorIndex] == '|' && operatorIndex + 1 < line.Length)
            {
                precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;

                // A single "|" with a VB target is flagged so that IsPrecededByOperator will not
                // treat "AndAlso" as continuing the operand.
                if (AppCore.IsTargetVB && (operatorIndex + 1 >= line.Length || line[operatorIndex + 1] != '|'))
                {
                    varIsPipe = true;
                }
            }
            else if (line[operatorIndex] == '^' && (operatorIndex + 1 >= line.Length || line[operatorIndex + 1] != '^'))
            {
                precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                // A "^" with a VB target is flagged as bitwise xor. Xor operands then stop at "|",
                // "&&" and "||".
                varIsBitwiseXor = AppCore.IsTargetVB;
            }
            else if (line[operatorIndex] == '=' && operatorIndex + 1 < line.Length)
            {
                // "==" uses the equality tier. A lone "=" is an assignment, so its left side may
                // hold any operator at the widest tier.
                if (line[operatorIndex + 1] == '=')
                {
                    precedence = OperationPrecedence.EqualityOrHigher;
                }
                else
                {
                    precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                }
            }
            else if (line[operatorIndex] == '!' && operatorIndex + 1 < line.Length && line[operatorIndex + 1] == '=')
            {
                precedence = OperationPrecedence.EqualityOrHigher;
            }
            else if (line[operatorIndex] == '<' && operatorIndex + 1 < line.Length)
            {
                if (line[operatorIndex + 1] == '<')
                {
                    precedence = OperationPrecedence.BitShiftsOrHigher;
                }
                else if (AppCore.IsVBSyntax && line[operatorIndex + 1] == '>')
                {
                    precedence = OperationPrecedence.EqualityOrHigher;
                }
                else
                {
                    precedence = OperationPrecedence.RelationalOrHigher;
                }
            }
            else if (line[operatorIndex] == '>' && operatorIndex + 1 < line.Length)
            {
                if (line[operatorIndex + 1] == '>')
                {
                    precedence = OperationPrecedence.BitShiftsOrHigher;
                }
                else
                {
                    precedence = OperationPrecedence.RelationalOrHigher;
                }
            }
            else if (AppCore.IsVBSyntax)
            {
                // VB word operators are matched as tokens starting at the operator index, and they
                // all use the widest tier.
                string varRest = line.Substring(operatorIndex);

                if (TextScanner.StartsWithTokenAt(varRest, 0, "And", false, true) || TextScanner.StartsWithTokenAt(varRest, 0, "Or", false, true))
                {
                    precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                }
                else if (TextScanner.StartsWithTokenAt(varRest, 0, "AndAlso", false, true) || TextScanner.StartsWithTokenAt(varRest, 0, "OrElse", false, true))
                {
                    precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                }
                else if (TextScanner.StartsWithTokenAt(varRest, 0, "Xor", false, true))
                {
                    precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                }
            }
        }
        else if (AppCore.IsTargetVB)
        {
            varIsBitwiseXor = (line[operatorIndex] == '^' && (operatorIndex + 1 >= line.Length || !(line[operatorIndex + 1] == '^')));

            varIsPipe = (line[operatorIndex] == '|' && (operatorIndex + 1 >= line.Length || !(line[operatorIndex + 1] == '|')));
        }

        // The operand must end in a closing bracket, a digit, a quote, a letter, "_" or ">".
        // Anything else means there is no left operand. For the "-" in "a + -b", the "+" before it
        // gives "".
        varChar = TextScanner.CharBehind(line, operatorIndex - 1);
        switch (varChar)
        {
            case ')':
            case ']':
            case '}':
                break;
            default:
                if (char.IsDigit(varChar) || varChar == '"' || varChar == '\'' || Scanner.IsLetterChar(varChar) || varChar == '_' || varChar == '>')
                {
                    break;
                }
                return "";
        }

        bool varAtOperandStart = false;
        int varIndex2 = operatorIndex;
        int varOpStartIndex = -1;

        char varLastOutputChar = '\0';

        while (true)
        {
            // LastIndexOf from just before the current position finds the character that
            // CharBehind reported.
            varIndex2 = line.LastIndexOf(varChar, varIndex2 - 1);
            // A ")" group is jumped back to its "(". If an operator of the tier comes before the
            // group, scanning continues from that operator's position. Otherwise "(" is recorded
            // so that a name before it is read as the thing being called.
            if (varChar == ')')
            {
                varIndex2 = Brackets.FindOpening(line, varIndex2);
                if (varIndex2 == -1)
                {
                    return "";
                }

                if (IsPrecededByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                {
                    if (varIndex2 < 0)
                    {
                        varOpStartIndex = 0;

                        break;
                    }

                    varLastOutputChar = line[varIndex2];
                }
                else
                {
                    varLastOutputChar = '(';
                }
            }
            else if (varChar == ']')
            {
                // "]" is jumped back to the start of all adjacent square groups, so "a[1][2]" is
                // taken as one operand.
                varIndex2 = Brackets.FindAdjacentGroupsStart(line, varIndex2);
                if (varIndex2 == -1)
                {
                    return "";
                }

                varLastOutputChar = '[';
            }
            else if (varChar == '}')
            {
                varIndex2 = Brackets.FindOpening(line, varIndex2);
                if (varIndex2 == -1)
                {
                    return "";
                }

                varLastOutputChar = '{';
            }
            else if (varChar == '.')
            {
                // "." means member access, so the scan continues to the left.
                varLastOutputChar = varChar;
            }
            else if (AppCore.IsCppSyntax && varChar == ':')
            {
                // Under C++ syntax "::" continues a qualified name. A single ":" is a boundary,
                // and the operand starts after it.
                if ((varIndex2 - 1) > -1 && line[varIndex2 - 1] == ':')
                {
                    varLastOutputChar = ':';
                    varIndex2--;
                }
                else
                {
                    varOpStartIndex = varIndex2 + 1;
                    break;
                }
            }
            else if (varChar == '>')
            {
                // A VB "<>" is a boundary. C++ "->" and the arrow tokens are crossed. A generic
                // closing ">" jumps to its "<". Any other ">" is a comparison and ends the
                // operand.
                if (AppCore.IsVBSyntax && (varIndex2 - 1) > -1 && line[varIndex2 - 1] == '<')
                {
                    varOpStartIndex = varIndex2 + 1;

                    break;
                }
                else if (AppCore.IsCppSyntax && (varIndex2 - 1) > 0 && line[varIndex2 - 1] == '-')
                {
                    varLastOutputChar = '-';
                    varIndex2--;
                }
                else if (UsesThinArrow && (varIndex2 - 1) > 0 && line[varIndex2 - 1] == '-')
                {
                    varLastOutputChar = '-';
                    varIndex2--;
                }
                else if (UsesFatArrow && (varIndex2 - 1) > 0 && line[varIndex2 - 1] == '=')
                {
                    varLastOutputChar = '=';
                    varIndex2--;
                }
                else
                {
                    int varGenericTypeListStartIndex = Brackets.FindOpeningAngle(line, varIndex2);
                    if (varGenericTypeListStartIndex > -1)
                    {
                        varIndex2 = varGenericTypeListStartIndex;
                        varLastOutputChar = '<';
                    }
                    else
                    {
                        varOpStartIndex = varIndex2 + 1;
                        break;
                    }
                }
            }
            else if ((Scanner.IsLetterChar(varChar) || varChar == '_' || char.IsDigit(varChar)))
            {
                // Reads a whole dotted name backwards. For a digit, the trailing number is read
                // instead, so "12.5" is taken as one token.
                string varIdentifier = Scanner.ReadFullyQualifiedIdentifierBackwards(line, varIndex2);

                if (char.IsDigit(varChar) && varIdentifier.Length > 0 && char.IsDigit(varIdentifier[0]))
                {
                    varIdentifier = NumberLiterals.GetTrailingNumber(line.Substring(0, varIndex2 + 1));
                }
                else if (varLastOutputChar != '.' && varLastOutputChar != '\0' && varLastOutputChar != '[')
                {
                    if (AppCore.IsCppSyntax == false || (varLastOutputChar != ':' && varLastOutputChar != '-'))
                    {
                        if (AppCore.IsCppSyntax == false || varLastOutputChar != '<' || (varIdentifier != "static_cast" && varIdentifier != "dynamic_cast"))
                        {
                            // Once something has been read to the right, a statement keyword such
                            // as "return" ends the operand. The start is set two characters past
                            // the keyword's last letter, skipping the keyword and one space. For
                            // "+" in "return (a) + b" the result is "(a) ". this, base, null,
                            // true, false and primitive type names are exempt.
                            if (Keywords.IsKeyword(varIdentifier) && varIdentifier != Keywords.This && varIdentifier != Keywords.Base && varIdentifier != Keywords.Null && varIdentifier != Keywords.True && varIdentifier != Keywords.False && Keywords.IsPrimitiveType(varIdentifier) == false)
                            {
                                varOpStartIndex = varIndex2 + 2;

                                break;
                            }
                        }
                    }
                }

                // Moves to the first character of the identifier before checking what comes before
                // it.
                varIndex2 -= varIdentifier.Length - 1;

                if (IsPrecededByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                {
                    if (varIndex2 < 0)
                    {
                        varOpStartIndex = 0;
                        break;
                    }

                    varLastOutputChar = line[varIndex2];
                }
                else
                {
                    // No operator of the tier comes before the name, so the operand is complete
                    // unless the character before it joins on.
                    varAtOperandStart = true;
                    varLastOutputChar = line[varIndex2];
                }

                // A name read with a leading "." (or "::" under C++) is the tail of a member or
                // scope chain, so the scan keeps going left.
                if (varIdentifier.Length > 0 && varIdentifier[0] == '.')
                {
                    varAtOperandStart = false;
                }
                else if (AppCore.IsCppSyntax && varIdentifier.Length > 2 && varIdentifier.Substring(0, 2) == "::")
                {
                    varAtOperandStart = false;
                }
            }
            else if (varChar == '"')
            {
                // A string literal is jumped over as a whole. Without an operator of the tier
                // before it, the operand starts at its opening quote.
                string varString = TextScanner.GetTrailingStringLiteral(line.Substring(0, varIndex2 + 1));

                varIndex2 = varIndex2 - (varString.Length - 1);

                if (IsPrecededByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                {
                    if (varIndex2 > line.Length - 1)
                    {
                        varOpStartIndex = line.Length - 1;
                        break;
                    }

                    varLastOutputChar = line[varIndex2];
                }
                else
                {
                    varOpStartIndex = varIndex2;
                    break;
                }
            }
            else if (varChar == '\'')
            {
                // A character literal is handled like a string. If its start cannot be found, the
                // loop carries on from the same position.
                int varIndex3 = TextScanner.FindCharLiteralStart(line, varIndex2);
                if (varIndex3 > -1)
                {
                    varIndex2 = varIndex3;

                    if (IsPrecededByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                    {
                        if (varIndex2 > line.Length - 1)
                        {
                            varOpStartIndex = line.Length - 1;
                            break;
                        }

                        varLastOutputChar = line[varIndex2];
                    }
                    else
                    {
                        varOpStartIndex = varIndex3;
                        break;
                    }
                }
            }
            else
            {
                // Any other character is a boundary. The operand starts just after it, skipping
                // one space.
                varOpStartIndex = varIndex2 + 1;
                if (varOpStartIndex > -1 && line[varOpStartIndex] == ' ')
                {
                    varOpStartIndex++;
                }

                break;
            }

            // Reaching column 0 makes the whole line prefix the operand.
            if (varIndex2 == 0)
            {
                varOpStartIndex = varIndex2;
                break;
            }

            varChar = TextScanner.CharBehind(line, varIndex2 - 1);
            if (varChar == '\0')
            {
                varOpStartIndex = varIndex2;
                break;
            }

            if (varAtOperandStart == true)
            {
                // A name directly before the operand joins it only as the keyword "new", so "new
                // Foo() " is returned for the "+" in "x = new Foo() + 1". Any other word ends the
                // operand at its current start.
                if (Scanner.IsLetterChar(varChar) || varChar == '_')
                {
                    if (varChar == 'w' && TextScanner.EndsWithTokenAt(line, varIndex2 - 1, Keywords.New, true, true))
                    {
                        varOpStartIndex = (varIndex2 - 1) - Keywords.New.Length;

                        break;
                    }
                    else
                    {
                        varOpStartIndex = varIndex2;

                        break;
                    }
                }
                else if (varChar == ')')
                {
                    // With a VB target, a ")" that closes a "Function(...)" or "Sub(...)" header
                    // ends the operand. Any other ")" before it, such as a cast, lets the scan
                    // continue.
                    if (AppCore.IsTargetVB)
                    {
                        int varVBFunctionParenIndex = line.LastIndexOf(')', varIndex2 - 1);
                        if (varVBFunctionParenIndex > -1)
                        {
                            int varVBFunctionDeclarationKeywordStartIndex = Brackets.FindOpening(line, varVBFunctionParenIndex);
                            if (varVBFunctionDeclarationKeywordStartIndex > -1 && (TextScanner.EndsWithTokenAt(line, varVBFunctionDeclarationKeywordStartIndex - 1, "Function", true, true) || TextScanner.EndsWithTokenAt(line, varVBFunctionDeclarationKeywordStartIndex - 1, "Sub", true, true)))
                            {
                                varOpStartIndex = varIndex2;

                                break;
                            }
                        }
                    }
                    varAtOperandStart = false;
                }
                else if (varChar == ']' || varChar == '}' || varChar == '>')
                {
                    varOpStartIndex = varIndex2;

                    break;
                }
                else
                {
                    varAtOperandStart = false;
                }
            }
        }

        if (varOpStartIndex > -1)
        {
            // When no tier was chosen and the operand begins with a "(" group that is not followed
            // by ".", "[" or "(" (or under C++ by ":" or "-"), the group is a cast. Only the text
            // after it is returned, so "(int)x " gives "x ".
            if (line[varOpStartIndex] == '(' && precedence == OperationPrecedence.None)
            {
                string varParenthesizedString = line.Substring(varOpStartIndex, operatorIndex - varOpStartIndex);

                int varCloseParenIndex = Brackets.FindClosing(varParenthesizedString, 0);
                if (varCloseParenIndex > -1 && varCloseParenIndex < varParenthesizedString.TrimEnd().Length - 1)
                {
                    if (varParenthesizedString[varCloseParenIndex + 1] != '.')
                    {
                        if (varParenthesizedString[varCloseParenIndex + 1] != '[')
                        {
                            if (varParenthesizedString[varCloseParenIndex + 1] != '(')
                            {
                                if (AppCore.IsCppSyntax == false || varParenthesizedString[varCloseParenIndex + 1] != ':')
                                {
                                    if (AppCore.IsCppSyntax == false || varParenthesizedString[varCloseParenIndex + 1] != '-')
                                    {
                                        return varParenthesizedString.Substring(varCloseParenIndex + 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return line.Substring(varOpStartIndex, operatorIndex - varOpStartIndex);
        }

        return "";
    }

    /// <summary>
    /// Returns the operand to the right of the operator at operatorIndex. The text runs from just
    /// after the operator, so it may start with a space. Multi-character operators are identified
    /// by the character before operatorIndex, so the index should point at the operator's last
    /// character. An index of -1 reads the first operand of the line.
    /// </summary>
    public static string GetRightOperand(string line, int operatorIndex, OperationPrecedence precedence = OperationPrecedence.None)
    {
        // An operator on the last character has no right operand.
        if (operatorIndex == line.Length - 1)
        {
            return "";
        }

        bool varIsBitwiseXor = false;
        bool varIsPipe = false;
        char varChar2;

        if (precedence == OperationPrecedence.None)
        {
            // -1 asks for the leading operand of the line. The unary tier crosses only unary
            // operators.
            if (operatorIndex < 0)
            {
                precedence = OperationPrecedence.UnaryOps;
            }
            else if (line[operatorIndex] == '!' || line[operatorIndex] == '~')
            {
                precedence = OperationPrecedence.UnaryOps;
            }
            else if (line[operatorIndex] == '*' || line[operatorIndex] == '/')
            {
                precedence = OperationPrecedence.MultiplicativeOrHigher;
            }
            else if (line[operatorIndex] == '%')
            {
                if (AppCore.IsSourceVB)
                {
                    precedence = OperationPrecedence.VBModulusOrHigher;
                }
                else
                {
                    precedence = OperationPrecedence.MultiplicativeOrHigher;
                }
            }
            else if (AppCore.IsSourceVB && line[operatorIndex] == '\\')
            {
                precedence = OperationPrecedence.VBIntegerDivisionOrHigher;
            }
            else if (AppCore.IsTargetVB && line[operatorIndex] == '\\')
            {
                precedence = OperationPrecedence.MultiplicativeOrHigher;
            }
            else if (line[operatorIndex] == '+' && (operatorIndex <= 0 || line[operatorIndex - 1] != '+'))
            {
                precedence = OperationPrecedence.AdditiveOrHigher;
            }
            else if (line[operatorIndex] == '-' && (operatorIndex <= 0 || line[operatorIndex - 1] != '-'))
            {
                precedence = OperationPrecedence.AdditiveOrHigher;
            }
            else if (line[operatorIndex] == '&' && operatorIndex > 0)
            {
                precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
            }
            else if (line[operatorIndex] == '|' && operatorIndex > 0)
            {
                precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;

                if (AppCore.IsTargetVB && (operatorIndex <= 0 || line[operatorIndex - 1] != '|'))
                {
                    varIsPipe = true;
                }
            }
            else if (line[operatorIndex] == '^' && (operatorIndex <= 0 || line[operatorIndex - 1] != '^'))
            {
                precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                varIsBitwiseXor = AppCore.IsTargetVB;
            }
            else if (line[operatorIndex] == '=' && operatorIndex > 0)
            {
                if (line[operatorIndex - 1] == '<' || line[operatorIndex - 1] == '>')
                {
                    precedence = OperationPrecedence.RelationalOrHigher;
                }
                else if (line[operatorIndex - 1] == '=' || line[operatorIndex - 1] == '!')
                {
                    precedence = OperationPrecedence.EqualityOrHigher;
                }
                else
                {
                    precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                }
            }
            else if (line[operatorIndex] == '<' && operatorIndex > 0)
            {
                if (line[operatorIndex - 1] == '<')
                {
                    precedence = OperationPrecedence.BitShiftsOrHigher;
                }
                else
                {
                    precedence = OperationPrecedence.RelationalOrHigher;
                }
            }
            else if (line[operatorIndex] == '>')
            {
                if (operatorIndex > 0 && line[operatorIndex - 1] == '>')
                {
                    precedence = OperationPrecedence.BitShiftsOrHigher;
                }
                else if (AppCore.IsVBSyntax && operatorIndex > 0 && line[operatorIndex - 1] == '<')
                {
                    precedence = OperationPrecedence.EqualityOrHigher;
                }
                else if (AppCore.IsCppSyntax && operatorIndex > 0 && line[operatorIndex - 1] == '-')
                {
                    precedence = OperationPrecedence.None;
                }
                else
                {
                    precedence = OperationPrecedence.RelationalOrHigher;
                }
            }
            else if (AppCore.IsVBSyntax)
            {
                // VB word operators are recognized from the text that ends at the operator index.
                string varBefore = line.Substring(0, operatorIndex).TrimEnd();

                if (TextScanner.EndsWithTokenAt(varBefore, varBefore.Length - 1, "And", false, true) || TextScanner.EndsWithTokenAt(varBefore, varBefore.Length - 1, "Or", false, true))
                {
                    precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                }
                else if (TextScanner.EndsWithTokenAt(varBefore, varBefore.Length - 1, "AndAlso", false, true) || TextScanner.EndsWithTokenAt(varBefore, varBefore.Length - 1, "OrElse", false, true))
                {
                    precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                }
                else if (TextScanner.EndsWithTokenAt(varBefore, varBefore.Length - 1, "Xor", false, true))
                {
                    precedence = OperationPrecedence.BitwiseAndLogicalOrHigher;
                }
            }
        }
        else if (AppCore.IsTargetVB)
        {
            varIsBitwiseXor = (line[operatorIndex] == '^' && (operatorIndex <= 0 || !(line[operatorIndex - 1] == '^')));

            varIsPipe = (line[operatorIndex] == '|' && (operatorIndex <= 0 || !(line[operatorIndex - 1] == '|')));
        }

        // The first character after the operator must be able to start an operand. For example, a
        // ")" or ";" there means nothing follows, and "" is returned.
        varChar2 = TextScanner.CharAhead(line, operatorIndex + 1);
        // Counts open "?" seen at the widest tier, so the ":" that pairs with each one is crossed
        // instead of ending the operand.
        int varTernaryDepth = 0;

        switch (varChar2)
        {
            case '(':
            case '[':
            case '{':
                break;
            default:
                if (!char.IsDigit(varChar2) && varChar2 != '.' && varChar2 != '-' && varChar2 != '!' && varChar2 != '~'
                    && !(AppCore.IsVBSyntax && varChar2 == '&') && !(AppCore.IsCppSyntax && varChar2 == '&')
                    && varChar2 != '"' && varChar2 != '\''
                    && !Scanner.IsLetterChar(varChar2) && varChar2 != '@' && varChar2 != '_')
                {
                    return "";
                }

                break;
        }

        bool varIsVBTypeArgumentList = false;
        bool varIsAngleBrackets = false;
        int varIndex2 = operatorIndex;
        int varOpEndIndex = -1;

        char varLastOutputChar = '\0';

        while (true)
        {
            // These two flags let a VB "(Of ...)" list or a "<...>" list affect only the token
            // right after it. They are cleared at the bottom of the loop otherwise.
            bool varKeepVBTypeArgumentList = false;
            bool varKeepAngleBrackets = false;
            int varTypeParamListEnd;

            // IndexOf from the last position finds the character that CharAhead reported.
            varIndex2 = line.IndexOf(varChar2, varIndex2 + 1);
            if (varChar2 == '(')
            {
                // A VB "(Of " group is a type-argument list. It is flagged so that a name right
                // after it ends the operand.
                if (AppCore.IsVBSyntax && TextScanner.StartsWithTokenAt(line, varIndex2, "(Of ", true, true))
                {
                    varIsVBTypeArgumentList = true;
                    varKeepVBTypeArgumentList = true;
                }

                varIndex2 = Brackets.FindClosing(line, varIndex2);
                if (varIndex2 == -1)
                {
                    return "";
                }

                // In C# to VB conversion, a group followed by a query clause word ends the operand
                // at the group's ")".
                if (AppCore.IsCSharpToVB && varIndex2 + 1 < line.Length)
                {
                    string varAfterCloseParen = line.Substring(varIndex2 + 1).TrimStart();

                    if (TextScanner.StartsWithTokenAt(varAfterCloseParen, 0, "where", false, false) || TextScanner.StartsWithTokenAt(varAfterCloseParen, 0, "select", false, false) || TextScanner.StartsWithTokenAt(varAfterCloseParen, 0, "join", false, false) || TextScanner.StartsWithTokenAt(varAfterCloseParen, 0, "group", false, false) || TextScanner.StartsWithTokenAt(varAfterCloseParen, 0, "order by", false, false) || TextScanner.StartsWithTokenAt(varAfterCloseParen, 0, "let", false, false))
                    {
                        varOpEndIndex = varIndex2;
                        break;
                    }
                    else if (TextScanner.StartsWithTokenAt(varAfterCloseParen, 0, "from", false, false))
                    {
                        // "from" ends the operand unless it is followed by "{", which is a VB
                        // collection initializer and not a query.
                        if (varAfterCloseParen.Length <= "from".Length || TextScanner.CharAhead(varAfterCloseParen, "from".Length) != '{')
                        {
                            varOpEndIndex = varIndex2;
                            break;
                        }
                    }
                }

                if (IsFollowedByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                {
                    if (varIndex2 < line.Length)
                    {
                        varLastOutputChar = line[varIndex2];
                    }
                }
                else
                {
                    varLastOutputChar = ')';
                }
            }
            else if (varChar2 == '[')
            {
                // "[" moves to the end of all adjacent square groups, as in "a[1][2]".
                varIndex2 = Brackets.FindAdjacentGroupsEnd(line, varIndex2);
                if (varIndex2 == -1)
                {
                    return "";
                }

                if (IsFollowedByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                {
                    if (varIndex2 < line.Length)
                    {
                        varLastOutputChar = line[varIndex2];
                    }
                }
                else
                {
                    varLastOutputChar = ']';
                }
            }
            else if (varChar2 == '{')
            {
                varIndex2 = Brackets.FindClosing(line, varIndex2);
                if (varIndex2 == -1)
                {
                    return "";
                }

                if (IsFollowedByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                {
                    if (varIndex2 < line.Length)
                    {
                        varLastOutputChar = line[varIndex2];
                    }
                }
                else
                {
                    varLastOutputChar = '}';
                }
            }
            else if (varChar2 == '<' && (varTypeParamListEnd = Brackets.FindClosingAngle(line, varIndex2)) > -1)
            {
                varIsAngleBrackets = true;
                varKeepAngleBrackets = true;
                varIndex2 = varTypeParamListEnd;
                varLastOutputChar = '>';
            }
            else if (varLastOutputChar != '\0' && varChar2 == '.')
            {
                varLastOutputChar = varChar2;
            }
            else if (varLastOutputChar == '\0' && (varChar2 == '-' || varChar2 == '+'))
            {
                varLastOutputChar = varChar2;
            }
            else if (varLastOutputChar == '\0' && (varChar2 == '!' || varChar2 == '~'))
            {
                varLastOutputChar = varChar2;
            }
            else if (Scanner.IsLetterChar(varChar2) || varChar2 == '_' || (varChar2 == '@' && (varLastOutputChar == '\0' || varLastOutputChar == '.')))
            {
                string varTrailing = line.Substring(varIndex2);

                // Prefix words such as "new", "await", "throw new", VB's "Await", "AddressOf" and
                // "TypeOf" are stepped over, so the operand includes the expression they
                // introduce.
                if (TextUtil.StartsWithOrdinal(varTrailing, Keywords.New + " "))
                {
                    varIndex2 += (Keywords.New + " ").Length;
                }
                else if (AppCore.IsSourceVB && TextUtil.StartsWithIgnoreCase(varTrailing, "Await "))
                {
                    varIndex2 += "Await ".Length;
                }
                else if (AppCore.IsVBToCSharp && TextUtil.StartsWithOrdinal(varTrailing, "Await "))
                {
                    varIndex2 += "Await ".Length;
                }
                else if ((AppCore.IsCSharpToVB || AppCore.IsSourceCSharp) && TextUtil.StartsWithOrdinal(varTrailing, "await "))
                {
                    varIndex2 += "await ".Length;
                }
                else if (AppCore.IsSourceCSharp && TextUtil.StartsWithOrdinal(varTrailing, "throw " + Keywords.New + " "))
                {
                    varIndex2 += ("throw " + Keywords.New + " ").Length;
                }
                else if (AppCore.IsVBSyntax && (TextUtil.StartsWithOrdinal(varTrailing, "From {") || TextUtil.StartsWithOrdinal(varTrailing, "From{")))
                {
                    int varCollectionInitializerCurlyIndex = line.IndexOf('{', varIndex2);

                    int varCollectionInitializerEndIndex = Brackets.FindClosing(line, varCollectionInitializerCurlyIndex);
                    if (varCollectionInitializerEndIndex > -1)
                    {
                        varOpEndIndex = varCollectionInitializerEndIndex;
                        break;
                    }
                }
                else if (AppCore.IsVBSyntax && (TextUtil.StartsWithOrdinal(varTrailing, "With {") || TextUtil.StartsWithOrdinal(varTrailing, "With{")))
                {
                    int varObjectInitializerCurlyIndex = line.IndexOf('{', varIndex2);

                    int varObjectInitializerEndIndex = Brackets.FindClosing(line, varObjectInitializerCurlyIndex);
                    if (varObjectInitializerEndIndex > -1)
                    {
                        varOpEndIndex = varObjectInitializerEndIndex;
                        break;
                    }
                }
                else if (AppCore.IsVBSyntax && TextUtil.StartsWithOrdinal(varTrailing, "AddressOf "))
                {
                    varIndex2 += "AddressOf ".Length;
                }
                else if (AppCore.IsVBSyntax && TextUtil.StartsWithOrdinal(varTrailing, "TypeOf "))
                {
                    varIndex2 += "TypeOf ".Length;
                }
                else if (varLastOutputChar == ']' || (varIsAngleBrackets && varLastOutputChar == '>') || (varIsVBTypeArgumentList && varLastOutputChar == ')'))
                {
                    varOpEndIndex = varIndex2 - 1;

                    if (varOpEndIndex > -1 && line[varOpEndIndex] == ' ')
                    {
                        varOpEndIndex--;
                    }

                    break;
                }

                string varIdentifier = Scanner.ReadFullyQualifiedIdentifier(line, varIndex2);

                if (varLastOutputChar == ')')
                {
                    // After a ")" group, a keyword other than this, base, null, true or false ends
                    // the operand, as in "(x) is".
                    if (Keywords.IsKeyword(varIdentifier) && varIdentifier != Keywords.This && varIdentifier != Keywords.Base && varIdentifier != Keywords.Null && varIdentifier != Keywords.True && varIdentifier != Keywords.False)
                    {
                        varOpEndIndex = varIndex2 - 1;

                        if (varOpEndIndex > -1 && line[varOpEndIndex] == ' ')
                        {
                            varOpEndIndex--;
                        }

                        break;
                    }

                    // When the line holds an earlier "from" or "From", a query keyword after ")"
                    // ends the operand there.
                    if (AppCore.IsCSharpToVB || AppCore.IsVBToCSharp)
                    {
                        int varFromIndex = TextScanner.IndexOfWord(line, "from", 0, true);
                        if (varFromIndex == -1)
                        {
                            varFromIndex = TextScanner.IndexOfWord(line, "From", 0, true);
                        }

                        if (varFromIndex > -1 && varFromIndex < varIndex2)
                        {
                            if (TextScanner.StartsWithTokenAt(line, varIndex2, "orderby", true, true) || TextScanner.StartsWithTokenAt(line, varIndex2, "Order By", true, true) || Keywords.IsQueryKeyword(varIdentifier) || Keywords.IsVBQueryKeyword(varIdentifier))
                            {
                                varOpEndIndex = varIndex2 - 1;

                                if (varOpEndIndex > -1 && line[varOpEndIndex] == ' ')
                                {
                                    varOpEndIndex--;
                                }

                                break;
                            }
                        }
                    }
                }

                // Moves to the identifier's last character before looking at what follows it.
                varIndex2 += varIdentifier.Length - 1;

                if (varIndex2 + 1 < line.Length)
                {
                    if (TextScanner.CharAhead(line, varIndex2 + 1) == '<')
                    {
                        int varOpenAngleBracketIndex = line.IndexOf('<', varIndex2 + 1);

                        if (AppCore.IsVBSyntax)
                        {
                            // For VB syntax, "<>" after a name is inequality and not a generic
                            // list, so it is not stepped over.
                            if (varOpenAngleBracketIndex + 1 >= line.Length || TextScanner.CharAhead(line, varOpenAngleBracketIndex + 1) != '>')
                            {
                                int varCloseAngleBracketIndex = Brackets.FindClosingAngle(line, varOpenAngleBracketIndex);
                                if (varCloseAngleBracketIndex > -1)
                                {
                                    varIndex2 = varCloseAngleBracketIndex;
                                    varLastOutputChar = '>';
                                }
                            }
                        }
                        else
                        {
                            int varCloseAngleBracketIndex = Brackets.FindClosingAngle(line, varOpenAngleBracketIndex);
                            if (varCloseAngleBracketIndex > -1)
                            {
                                varIndex2 = varCloseAngleBracketIndex;
                                varLastOutputChar = '>';
                            }
                        }
                    }
                    else
                    {
                        varTrailing = line.Substring(varIndex2 + 1).TrimStart();

                        if (AppCore.IsVBSyntax)
                        {
                            if (TextUtil.StartsWithOrdinal(varTrailing, "With {") || TextUtil.StartsWithOrdinal(varTrailing, "With{"))
                            {
                                int varObjectInitializerCurlyIndex = line.IndexOf('{', varIndex2);

                                int varObjectInitializerEndIndex = Brackets.FindClosing(line, varObjectInitializerCurlyIndex);
                                if (varObjectInitializerEndIndex > -1)
                                {
                                    varOpEndIndex = varObjectInitializerEndIndex;
                                    break;
                                }
                            }
                        }
                    }
                }

                // An operator of the tier extends the operand. Without one, a following word ends
                // it, and under C++ with no tier a following "&" or "*" ends it too, which covers
                // declarations such as "int* p".
                if (IsFollowedByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                {
                    if (varIndex2 < line.Length)
                    {
                        varLastOutputChar = line[varIndex2];
                    }
                }
                else if (varIndex2 + 1 < line.Length)
                {
                    char varCharAfter = TextScanner.CharAhead(line, varIndex2 + 1);

                    if (AppCore.IsCppSyntax && precedence == OperationPrecedence.None)
                    {
                        if (varCharAfter == '&' || varCharAfter == '*')
                        {
                            varOpEndIndex = varIndex2;

                            break;
                        }
                    }

                    if (Scanner.IsFirstNameChar(varCharAfter))
                    {
                        varOpEndIndex = varIndex2;
                        break;
                    }

                    varLastOutputChar = line[varIndex2];
                }
            }
            else if (varChar2 == '0' && varIndex2 < line.Length - 1 && char.ToUpper(line[varIndex2 + 1]) == 'X')
            {
                varIndex2 += NumberLiterals.GetHexNumberLength(line.Substring(varIndex2)) - 1;

                if (varIndex2 + 1 < line.Length && line[varIndex2 + 1] == '.')
                {
                    varLastOutputChar = line[varIndex2];
                    varChar2 = '.';
                    continue;
                }

                // Inside a ternary, or with "?" next at the widest tier, the operator check is
                // skipped. The loop then moves on to the "?" or ":" itself.
                if (!(varIndex2 + 1 < line.Length && (varTernaryDepth > 0 || (precedence == OperationPrecedence.BitwiseAndLogicalOrHigher && TextScanner.CharAhead(line, varIndex2 + 1) == '?'))))
                {
                    if (IsFollowedByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                    {
                        if (varIndex2 < line.Length)
                        {
                            varLastOutputChar = line[varIndex2];
                        }
                    }
                    else
                    {
                        varOpEndIndex = varIndex2;
                        break;
                    }
                }
            }
            else if ((AppCore.IsVBSyntax || AppCore.IsCppSyntax) && varChar2 == '&' && varIndex2 + 1 < line.Length && line[varIndex2 + 1] != '&')
            {
                bool varHasVBPrefix = false;
                if (AppCore.IsVBSyntax)
                {
                    int varNumberLength;
                    if (char.ToUpper(line[varIndex2 + 1]) == 'H')
                    {
                        varNumberLength = NumberLiterals.GetVBHexNumberLength(line.Substring(varIndex2));
                    }
                    else if (char.ToUpper(line[varIndex2 + 1]) == 'O')
                    {
                        varNumberLength = NumberLiterals.GetVBOctalNumberLength(line.Substring(varIndex2));
                    }
                    else if (char.ToUpper(line[varIndex2 + 1]) == 'B')
                    {
                        varNumberLength = NumberLiterals.GetVBBinaryNumberLength(line.Substring(varIndex2));
                    }
                    else
                    {
                        varNumberLength = -1;
                    }

                    if (varNumberLength <= 0)
                    {
                        if (!AppCore.IsCppSyntax)
                        {
                            varOpEndIndex = varIndex2 - 1;

                            if (varOpEndIndex > -1 && line[varOpEndIndex] == ' ')
                            {
                                varOpEndIndex--;
                            }

                            break;
                        }
                    }
                    else
                    {
                        varHasVBPrefix = true;
                        varIndex2 += varNumberLength - 1;

                        if (varIndex2 + 1 < line.Length && line[varIndex2 + 1] == '.')
                        {
                            varLastOutputChar = line[varIndex2];
                            varChar2 = '.';
                            continue;
                        }

                        if (varIndex2 + 1 >= line.Length || (varTernaryDepth <= 0 && (precedence != OperationPrecedence.BitwiseAndLogicalOrHigher || TextScanner.CharAhead(line, varIndex2 + 1) != '?')))
                        {
                            if (IsFollowedByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                            {
                                if (varIndex2 < line.Length)
                                {
                                    varLastOutputChar = line[varIndex2];
                                }
                            }
                            else
                            {
                                varOpEndIndex = varIndex2;

                                break;
                            }
                        }
                    }
                }

                if (AppCore.IsCppSyntax && varHasVBPrefix == false)
                {
                    string varTokenAfterAmpersand = Scanner.ReadFullyQualifiedIdentifier(line, varIndex2 + 1);
                    // Under C++, a "&" right after the operator, or one space after it, or before
                    // an operator word, is taken as address-of and crossed. Otherwise it ends the
                    // operand.
                    if (varTokenAfterAmpersand.Length > 0 && (varIndex2 == operatorIndex + 1 || line.Substring(operatorIndex + 1, varIndex2 - operatorIndex - 1) == " " || ConversionContext.Current.IsOperatorWord(varTokenAfterAmpersand)))
                    {
                        if (varIndex2 < line.Length)
                        {
                            varLastOutputChar = line[varIndex2];
                        }

                        varIndex2++;
                    }
                    else
                    {
                        if (varIndex2 == 0)
                        {
                            return "";
                        }

                        varOpEndIndex = varIndex2 - 1;

                        if (varOpEndIndex > -1 && line[varOpEndIndex] == ' ')
                        {
                            varOpEndIndex--;
                        }

                        break;
                    }
                }
            }
            else if (char.IsDigit(varChar2) || (varLastOutputChar == '\0' && varChar2 == '.') || ((varChar2 == '-' || varChar2 == '+') && (varLastOutputChar == '\0' || varLastOutputChar == '=' || varLastOutputChar == '<' || varLastOutputChar == '>')))
            {
                // A leading "." that does not begin a numeric literal, such as "x = .Name", ends
                // the operand before it.
                if (varChar2 == '.' && !NumberLiterals.IsNumericLiteral(GetRightOperand(line, varIndex2, OperationPrecedence.None)))
                {
                    varOpEndIndex = varIndex2 - 1;
                    break;
                }

                // The whole leading number is stepped over. A following "." continues into member
                // access, as in "1.ToString()".
                varIndex2 += NumberLiterals.GetLeadingNumber(line.Substring(varIndex2)).Length - 1;

                if (varIndex2 + 1 < line.Length && line[varIndex2 + 1] == '.')
                {
                    varChar2 = '.';
                    varLastOutputChar = line[varIndex2];
                    continue;
                }

                if (!(varIndex2 + 1 < line.Length && (varTernaryDepth > 0 || (precedence == OperationPrecedence.BitwiseAndLogicalOrHigher && TextScanner.CharAhead(line, varIndex2 + 1) == '?'))))
                {
                    if (IsFollowedByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                    {
                        if (varIndex2 < line.Length)
                        {
                            varLastOutputChar = line[varIndex2];
                        }
                    }
                    else
                    {
                        varOpEndIndex = varIndex2;
                        break;
                    }
                }
            }
            else if (varChar2 == '"')
            {
                varIndex2 += TextScanner.GetLeadingStringLiteral(line.Substring(varIndex2)).Length - 1;

                bool varContinuesExpression = false;
                if (varIndex2 + 1 < line.Length)
                {
                    // In VB a "c" or "C" right after a string literal marks a character literal
                    // and belongs to the token.
                    if (AppCore.IsVBSyntax && char.ToUpper(line[varIndex2 + 1]) == 'C')
                    {
                        varIndex2++;
                    }

                    if (varIndex2 + 1 < line.Length)
                    {
                        // A string continues the operand when it is followed by ".", "[", a VB
                        // "(", an open ternary, a "?" at the widest tier, or an operator of the
                        // tier.
                        if (line[varIndex2 + 1] == '.')
                        {
                            varContinuesExpression = true;
                        }
                        else if (AppCore.IsVBSyntax && line[varIndex2 + 1] == '(')
                        {
                            varContinuesExpression = true;
                        }
                        else if (line[varIndex2 + 1] == '[')
                        {
                            varContinuesExpression = true;
                        }
                        else if (varTernaryDepth > 0)
                        {
                            varContinuesExpression = true;
                        }
                        else if (precedence == OperationPrecedence.BitwiseAndLogicalOrHigher && TextScanner.CharAhead(line, varIndex2 + 1) == '?')
                        {
                            varContinuesExpression = true;
                        }
                        else if (IsFollowedByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                        {
                            varContinuesExpression = true;
                        }
                    }
                }

                if (varContinuesExpression)
                {
                    if (varIndex2 < line.Length)
                    {
                        varLastOutputChar = line[varIndex2];
                    }
                }
                else
                {
                    varOpEndIndex = varIndex2;
                    break;
                }
            }
            else if (varChar2 == '\'')
            {
                int varCharLiteralEnd = TextScanner.FindCharLiteralEnd(line, varIndex2);
                if (varCharLiteralEnd > -1)
                {
                    varIndex2 = varCharLiteralEnd;

                    if (varIndex2 + 1 < line.Length && line[varIndex2 + 1] == '.')
                    {
                        varChar2 = '.';
                        varLastOutputChar = line[varIndex2];
                        continue;
                    }

                    if (!(varIndex2 + 1 < line.Length && (varTernaryDepth > 0 || (precedence == OperationPrecedence.BitwiseAndLogicalOrHigher && TextScanner.CharAhead(line, varIndex2 + 1) == '?'))))
                    {
                        if (IsFollowedByOperator(line, precedence, varIsBitwiseXor, varIsPipe, ref varIndex2))
                        {
                            if (varIndex2 < line.Length)
                            {
                                varLastOutputChar = line[varIndex2];
                            }
                        }
                        else
                        {
                            varOpEndIndex = varIndex2;
                            break;
                        }
                    }
                }
            }
            else if (varChar2 == '?' && precedence == OperationPrecedence.BitwiseAndLogicalOrHigher)
            {
                // A "?" at the widest tier opens a nested ternary and is crossed.
                varTernaryDepth++;
                varIndex2 = line.IndexOf('?', varIndex2);
                if (varIndex2 < line.Length)
                {
                    varLastOutputChar = line[varIndex2];
                }
            }
            else if (varChar2 == ':' && varTernaryDepth > 0)
            {
                // A ":" closes the most recent "?" and is crossed. With no open "?", a ":" reaches
                // the final else branch and ends the operand.
                varTernaryDepth--;
                varIndex2 = line.IndexOf(':', varIndex2);
                if (varIndex2 < line.Length)
                {
                    varLastOutputChar = line[varIndex2];
                }
            }
            else if (AppCore.IsCppSyntax && varChar2 == ':' && varIndex2 + 1 < line.Length && line[varIndex2 + 1] == ':')
            {
                varLastOutputChar = ':';
                varIndex2++;
            }
            else if (AppCore.IsCppSyntax && varChar2 == '-' && varIndex2 + 1 < line.Length && line[varIndex2 + 1] == '>')
            {
                varLastOutputChar = '>';
                varIndex2++;
            }
            else if (UsesThinArrow && varChar2 == '-' && varIndex2 + 1 < line.Length && line[varIndex2 + 1] == '>')
            {
                varLastOutputChar = '>';
                varIndex2++;
            }
            else if (UsesFatArrow && varChar2 == '=' && varIndex2 + 1 < line.Length && line[varIndex2 + 1] == '>')
            {
                varLastOutputChar = '>';
                varIndex2++;
            }
            else
            {
                // Any other character ends the operand just before it, dropping one space.
                varOpEndIndex = varIndex2 - 1;

                if (varOpEndIndex > -1 && line[varOpEndIndex] == ' ')
                {
                    varOpEndIndex--;
                }

                break;
            }

            // Once the scan reaches the line's last character, the operand runs to the end of the
            // line.
            if (varIndex2 >= line.Length - 1)
            {
                varOpEndIndex = line.Length - 1;
                break;
            }

            if (!varKeepVBTypeArgumentList)
            {
                varIsVBTypeArgumentList = false;
            }

            if (!varKeepAngleBrackets)
            {
                varIsAngleBrackets = false;
            }

            varChar2 = TextScanner.CharAhead(line, varIndex2 + 1);
            if (varChar2 == '\0')
            {
                varOpEndIndex = varIndex2;
                break;
            }
        }

        // The substring starts right after the operator and ends at varOpEndIndex inclusive.
        // Callers trim it.
        if (varOpEndIndex > -1)
        {
            return line.Substring(operatorIndex + 1, varOpEndIndex - operatorIndex);
        }

        return "";
    }

    /// <summary>
    /// Language pairs for which "=&gt;" is kept as one token. Its "=" is not taken as assignment
    /// and its "&gt;" not as comparison.
    /// </summary>
    private static bool UsesFatArrow
    {
        get
        {
            return AppCore.IsCSharpSyntax || AppCore.IsCSharpToJava || AppCore.IsCSharpToPython || AppCore.IsCSharpToCppCli;
        }
    }

    /// <summary>
    /// Language pairs for which "-&gt;" is kept as one token instead of "-" followed by "&gt;".
    /// </summary>
    private static bool UsesThinArrow
    {
        get
        {
            return AppCore.IsJavaToCSharp || AppCore.IsCppToJava;
        }
    }

    /// <summary>
    /// True when an operator of the tier comes next after index, ignoring spaces. index then moves
    /// to that operator's last character. The first entry in the tier's list that matches as a
    /// token wins. Matches that are really the start of a longer operator outside the tier ("+" in
    /// "+=" or "++", "&lt;" in "&lt;&lt;", "=" in "=="), and the Python "not in" and "is not", are
    /// skipped.
    /// </summary>
    private static bool IsFollowedByOperator(string line, OperationPrecedence precedence, bool isBitwiseXor, bool isPipe, ref int index)
    {
        if (precedence == OperationPrecedence.None)
        {
            return false;
        }

        if (index + 1 < line.Length)
        {
            List<string> varOperationList = GetOperatorsFor(precedence);
            if (varOperationList != null)
            {
                string varForward = line.Substring(index + 1).TrimStart();

                foreach (string varOp in varOperationList)
                {
                    if (TextScanner.StartsWithTokenAt(varForward, 0, varOp, false, true))
                    {
                        // After a VB-target xor, "|", "&&" and "||" do not continue the operand.
                        // After a single "|", "AndAlso" does not either.
                        if (isBitwiseXor)
                        {
                            if (varOp == "|" || varOp == "&&" || varOp == "||")
                            {
                                continue;
                            }
                        }
                        else if (isPipe && varOp == "AndAlso")
                        {
                            continue;
                        }

                        if (varOp == "!" && TextUtil.StartsWithOrdinal(varForward, "!="))
                        {
                            continue;
                        }

                        if (varOp == "*" && TextUtil.StartsWithOrdinal(varForward, "*="))
                        {
                            continue;
                        }

                        if (varOp == "/" && TextUtil.StartsWithOrdinal(varForward, "/="))
                        {
                            continue;
                        }

                        if (varOp == "\\" && AppCore.IsSourceVB && TextUtil.StartsWithOrdinal(varForward, "\\="))
                        {
                            continue;
                        }

                        if (varOp == "%" && TextUtil.StartsWithOrdinal(varForward, "%="))
                        {
                            continue;
                        }

                        if (varOp == "+" && (TextUtil.StartsWithOrdinal(varForward, "++") || TextUtil.StartsWithOrdinal(varForward, "+=")))
                        {
                            continue;
                        }

                        if (varOp == "=" && UsesFatArrow && TextUtil.StartsWithOrdinal(varForward, "=>"))
                        {
                            continue;
                        }

                        if (varOp == "-" && UsesThinArrow && TextUtil.StartsWithOrdinal(varForward, "->"))
                        {
                            continue;
                        }

                        if (varOp == "-" && (TextUtil.StartsWithOrdinal(varForward, "--") || TextUtil.StartsWithOrdinal(varForward, "-=")))
                        {
                            continue;
                        }

                        if (varOp == "<" && (TextUtil.StartsWithOrdinal(varForward, "<<") || TextUtil.StartsWithOrdinal(varForward, "<=")))
                        {
                            continue;
                        }

                        if (varOp == "<" && AppCore.IsSourceVB && TextUtil.StartsWithOrdinal(varForward, "<>"))
                        {
                            continue;
                        }

                        if (varOp == ">" && (TextUtil.StartsWithOrdinal(varForward, ">>") || TextUtil.StartsWithOrdinal(varForward, ">=")))
                        {
                            continue;
                        }

                        if (varOp == "&" && (TextUtil.StartsWithOrdinal(varForward, "&=") || TextUtil.StartsWithOrdinal(varForward, "&&")))
                        {
                            continue;
                        }

                        if (varOp == "|" && (TextUtil.StartsWithOrdinal(varForward, "|=") || TextUtil.StartsWithOrdinal(varForward, "||")))
                        {
                            continue;
                        }

                        if (varOp == "^" && TextUtil.StartsWithOrdinal(varForward, "^="))
                        {
                            continue;
                        }

                        if (varOp == "=" && TextUtil.StartsWithOrdinal(varForward, "=="))
                        {
                            continue;
                        }

                        if (varOp == "not" && AppCore.IsTargetPython && TextUtil.StartsWithOrdinal(varForward, "not in"))
                        {
                            continue;
                        }

                        if (varOp == "is" && AppCore.IsTargetPython && TextUtil.StartsWithOrdinal(varForward, "is not"))
                        {
                            continue;
                        }

                        // Only spaces lie between index and the matched operator, so the first
                        // occurrence after index is that operator.
                        int varIndex1 = TextUtil.IndexOfOrdinal(line, varOp, index + 1);

                        index = varIndex1 + varOp.Length - 1;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Mirror of IsFollowedByOperator for the text before index. On a match, index moves to the
    /// operator's first character. An "=" that ends a compound assignment or a comparison is
    /// skipped, as are the tails of "++", "&lt;&lt;", "&amp;&amp;", arrows and closing generic
    /// lists.
    /// </summary>
    private static bool IsPrecededByOperator(string line, OperationPrecedence precedence, bool isBitwiseXor, bool isPipe, ref int index)
    {
        if (precedence == OperationPrecedence.None)
        {
            return false;
        }

        if (index > 0)
        {
            List<string> varOperationList = GetOperatorsFor(precedence);
            if (varOperationList != null)
            {
                string varBackwards = line.Substring(0, index).TrimEnd();

                foreach (string varOp in varOperationList)
                {
                    if (TextScanner.EndsWithTokenAt(varBackwards, varBackwards.Length - 1, varOp, false, true))
                    {
                        if (isBitwiseXor)
                        {
                            if (varOp == "|" || varOp == "&&" || varOp == "||")
                            {
                                continue;
                            }
                        }
                        else if (isPipe && varOp == "AndAlso")
                        {
                            continue;
                        }

                        if (varOp == "=")
                        {
                            if (TextUtil.EndsWithOrdinal(varBackwards, "!=") || TextUtil.EndsWithOrdinal(varBackwards, "+=") || TextUtil.EndsWithOrdinal(varBackwards, "-=") || TextUtil.EndsWithOrdinal(varBackwards, "*=") || TextUtil.EndsWithOrdinal(varBackwards, "/=") || (AppCore.IsSourceVB && TextUtil.EndsWithOrdinal(varBackwards, "\\=")) || TextUtil.EndsWithOrdinal(varBackwards, "&=") || TextUtil.EndsWithOrdinal(varBackwards, "|=") || TextUtil.EndsWithOrdinal(varBackwards, "^=") || TextUtil.EndsWithOrdinal(varBackwards, "<=") || TextUtil.EndsWithOrdinal(varBackwards, ">=") || TextUtil.EndsWithOrdinal(varBackwards, "%="))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if ((varOp == "+" && TextUtil.EndsWithOrdinal(varBackwards, "++")) || (varOp == "-" && TextUtil.EndsWithOrdinal(varBackwards, "--")) || (varOp == "<" && TextUtil.EndsWithOrdinal(varBackwards, "<<")) || (varOp == ">" && TextUtil.EndsWithOrdinal(varBackwards, ">>")) || (varOp == ">" && UsesFatArrow && TextUtil.EndsWithOrdinal(varBackwards, "=>")) || (varOp == ">" && UsesThinArrow && TextUtil.EndsWithOrdinal(varBackwards, "->")) || (varOp == ">" && AppCore.IsSourceVB && TextUtil.EndsWithOrdinal(varBackwards, "<>")) || (varOp == ">" && Brackets.FindOpeningAngle(varBackwards, varBackwards.Length - 1) > -1) || (varOp == "&" && TextUtil.EndsWithOrdinal(varBackwards, "&&")) || (varOp == "|" && TextUtil.EndsWithOrdinal(varBackwards, "||")) || (varOp == "not" && AppCore.IsTargetPython && TextUtil.EndsWithOrdinal(varBackwards, "is not")) || (varOp == "in" && AppCore.IsTargetPython && TextUtil.EndsWithOrdinal(varBackwards, "not in")))
                            {
                                continue;
                            }

                            // For a VB "Or Not", "And Not" and similar pairs, index moves to the
                            // start of the binary word, so the unary "Not" becomes part of the
                            // operand.
                            if (varOp == "Not" && AppCore.IsVBSyntax)
                            {
                                if (TextUtil.EndsWithOrdinal(varBackwards, "OrElse Not"))
                                {
                                    index = TextUtil.LastIndexOfOrdinal(line, "OrElse Not", index);
                                    return true;
                                }

                                if (TextUtil.EndsWithOrdinal(varBackwards, "Or Not"))
                                {
                                    index = TextUtil.LastIndexOfOrdinal(line, "Or Not", index);
                                    return true;
                                }

                                if (TextUtil.EndsWithOrdinal(varBackwards, "AndAlso Not"))
                                {
                                    index = TextUtil.LastIndexOfOrdinal(line, "AndAlso Not", index);
                                    return true;
                                }

                                if (TextUtil.EndsWithOrdinal(varBackwards, "And Not"))
                                {
                                    index = TextUtil.LastIndexOfOrdinal(line, "And Not", index);
                                    return true;
                                }
                            }
                        }

                        int varOpIndex = TextUtil.LastIndexOfOrdinal(line, varOp, index);

                        // With a C++ target, a "*" right after "Name<...>" is a pointer type, not
                        // multiplication, so it does not count.
                        if (AppCore.IsTargetCpp && varOp == "*")
                        {
                            string varBackwards2 = line.Substring(0, varOpIndex).TrimEnd();
                            if (TextUtil.EndsWithChar(varBackwards2, '>'))
                            {
                                int varTypeListStartIndex = Brackets.FindOpeningAngle(varBackwards2, varBackwards2.Length - 1);
                                if (varTypeListStartIndex > -1 && varTypeListStartIndex > 0)
                                {
                                    if (Scanner.IsValidIdentifierName(varBackwards2.Substring(0, varTypeListStartIndex).TrimEnd()))
                                    {
                                        continue;
                                    }
                                }
                            }
                        }

                        index = varOpIndex;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the cumulative operator list for a precedence tier. Each tier holds its own
    /// operators plus those of every tighter tier. None and anything else return null.
    /// </summary>
    private static List<string> GetOperatorsFor(OperationPrecedence precedence)
    {
        switch (precedence)
        {
            case OperationPrecedence.UnaryOps:
                return UnaryOperators;
            case OperationPrecedence.MultiplicativeOrHigher:
                return MultiplicativeOperators;
            case OperationPrecedence.VBIntegerDivisionOrHigher:
                return VBIntegerDivisionOperators;
            case OperationPrecedence.VBModulusOrHigher:
                return VBModulusOperators;
            case OperationPrecedence.AdditiveOrHigher:
                return AdditiveOperators;
            case OperationPrecedence.BitShiftsOrHigher:
                return BitShiftOperators;
            case OperationPrecedence.RelationalOrHigher:
                return RelationalOperators;
            case OperationPrecedence.EqualityOrHigher:
                return EqualityOperators;
            case OperationPrecedence.BitwiseAndLogicalOrHigher:
                return BitwiseAndLogicalOperators;
            // Callers return false for None before this is reached, so null is never iterated.
            default:
                return null;
        }
    }

    /// <summary>
    /// True for a plain declaration such as "Type name", "Type name = value" or "Type name, other".
    /// Anything before a top-level "=" is checked, after removing string literals and a leading
    /// "transient" or "final". Java-style trailing dimensions are moved onto the type, so "int
    /// values[]" is checked as "int[] values".
    /// </summary>
    public static bool IsSimpleDeclaration(string line)
    {
        line = line.Trim().TrimEnd(';', ' ');
        if (TextScanner.StartsWithTokenAt(line, 0, "return", false, true) || TextScanner.StartsWithTokenAt(line, 0, "throw", false, true))
        {
            return false;
        }

        // Statements that start with these jump or case words are never declarations.
        if (TextUtil.StartsWithOrdinal(line, "break ") || TextUtil.StartsWithOrdinal(line, "continue ") || TextUtil.StartsWithOrdinal(line, "case ") || (AppCore.IsTargetCpp && TextScanner.StartsWithTokenAt(line, 0, "delete", true, true)))
        {
            return false;
        }

        LiteralRemover.RemoveStringLiterals(ref line);

        if (TextScanner.IndexOfWord(line, "transient", 0, true) == 0)
        {
            line = line.Substring("transient".Length + 1);
        }

        if (TextScanner.IndexOfWord(line, "final", 0, true) == 0)
        {
            line = line.Substring("final".Length + 1);
        }

        int varEqualsIndex = TextScanner.IndexOfCode(line, '=', 0);
        if (varEqualsIndex > -1)
        {
            if (TextScanner.StartsWithTokenAt(line, varEqualsIndex, "=>", false, true))
            {
                return false;
            }

            // An "=" inside round brackets, such as a default argument, does not end the declared
            // part.
            if (!Brackets.IsInside(line, varEqualsIndex, BracketKind.Round))
            {
                line = line.Substring(0, varEqualsIndex).TrimEnd();
            }
        }

        bool varHasDimensions;
        string varDimensions;
        if (TextUtil.EndsWithChar(line, ']'))
        {
            int varOpenIndex = Brackets.FindAdjacentGroupsStart(line, line.Length - 1);
            varHasDimensions = true;
            varDimensions = line.Substring(varOpenIndex).Trim();
            line = line.Substring(0, varOpenIndex).TrimEnd();
        }
        else
        {
            varHasDimensions = false;
            varDimensions = "";
        }

        string varTypeName = Scanner.ReadFullyQualifiedIdentifier(line, 0);
        if (varTypeName.Length == 0)
        {
            return false;
        }

        string varFullType;
        int varSpaceIndex;
        if (varHasDimensions)
        {
            varFullType = varTypeName + varDimensions;
            // Moves the dimensions onto the type name, so the "Type[] name" layout used below
            // applies.
            line = TextScanner.ReplaceCode(line, varTypeName, varFullType, false, true);
            varSpaceIndex = TextScanner.IndexOfCode(line, ' ', 0);
        }
        else if (TextScanner.CharAhead(line, varTypeName.Length) == '[')
        {
            int varOpenIndex = line.IndexOf('[');
            int varCloseIndex = Brackets.FindAdjacentGroupsEnd(line, varOpenIndex);
            if (varCloseIndex > -1)
            {
                varFullType = line.Substring(0, 1 + varCloseIndex);
                varSpaceIndex = TextScanner.IndexOfCode(line, ' ', varCloseIndex);
            }
            else
            {
                return false;
            }
        }
        else
        {
            varFullType = varTypeName;
            varSpaceIndex = TextScanner.IndexOfCode(line, ' ', 0);
        }

        // The type must be followed by exactly one space. "Type  name" or "Type* name" fails this
        // test.
        if (varSpaceIndex != varFullType.Length)
        {
            return false;
        }

        string varName = Scanner.ReadName(line, varSpaceIndex + 1);
        // With no further space, the remaining text must be exactly "Type name" or start with
        // "Type name,".
        if (TextScanner.IndexOfCode(line, ' ', varSpaceIndex + 1) == -1)
        {
            if (line == varFullType + " " + varName)
            {
                return true;
            }

            if (TextUtil.StartsWithOrdinal(line, varFullType + " " + varName + ","))
            {
                return true;
            }

            return false;
        }

        if (TextUtil.StartsWithOrdinal(line, varFullType + " " + varName + " ="))
        {
            return true;
        }

        if (TextUtil.StartsWithOrdinal(line, varFullType + " " + varName + ",") || TextUtil.StartsWithOrdinal(line, varFullType + " " + varName + " ,"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Recognizes a C++ declaration. The out flags mark "Type&amp;&amp; name" (rvalue reference)
    /// and "Type Class::* name" (member pointer), and either returns at once. Otherwise the name
    /// after the type, ignoring pointer and reference marks, must be followed by "=", ",", "(",
    /// "[", or the statement end.
    /// </summary>
    public static bool IsCppDeclaration(string line, out bool isMemberPointer, out bool isRvalueReference)
    {
        isMemberPointer = false;
        isRvalueReference = false;
        line = line.Trim();

        // A line without ";" counts only as a lambda assignment such as "auto f = [&](int x) ...",
        // recognized by "=[" after removing whitespace.
        if (!TextUtil.EndsWithChar(line, ';'))
        {
            string varCompactLine = TextUtil.RemoveWhitespace(line);
            if (TextScanner.IndexOfCode(varCompactLine, "=[", 0, true) > -1)
            {
                if (TextUtil.EndsWithChar(line, ')') || TextUtil.EndsWithChar(line, ']') || TextUtil.EndsWithOrdinal(varCompactLine, ")mutable") || TextUtil.IndexOfOrdinal(varCompactLine, ")->") > -1)
                {
                    return true;
                }
            }

            return false;
        }

        if (TextUtil.StartsWithOrdinal(line, "return "))
        {
            return false;
        }

        if (line == "return" || line == "return;")
        {
            return false;
        }

        if (TextUtil.StartsWithOrdinal(line, "goto ") || TextUtil.StartsWithOrdinal(line, "throw ") || TextUtil.StartsWithOrdinal(line, "else "))
        {
            return false;
        }

        if (AppCore.IsCSharpToPython && TextUtil.StartsWithOrdinal(line, "assert "))
        {
            return false;
        }

        if (TextScanner.StartsWithTokenAt(line, 0, "for", false, true))
        {
            return false;
        }

        if (TextScanner.StartsWithTokenAt(line, 0, "delete", false, true))
        {
            return false;
        }

        LiteralRemover.RemoveStringLiterals(ref line);

        if (TextScanner.StartsWithTokenAt(line, 0, "decltype(", true, true))
        {
            return true;
        }

        // A line that is nothing but its leading operand, such as "foo();", is an expression
        // statement.
        if (line.TrimEnd(';') == GetRightOperand(line, -1, OperationPrecedence.None))
        {
            return false;
        }

        if (!AppCore.IsTargetVB && TextScanner.StartsWithTokenAt(line, 0, "static ", true, true))
        {
            line = line.Substring("static".Length).TrimStart();
        }

        // "const name =" with no separate type is accepted as a declaration.
        if (TextScanner.StartsWithTokenAt(line, 0, "const", false, true))
        {
            string varNameAfterConst = Scanner.ReadFullyQualifiedIdentifier(line, "const".Length);
            if (TextUtil.StartsWithOrdinal(TextUtil.RemoveWhitespace(line), "const" + varNameAfterConst + "="))
            {
                return true;
            }
        }

        // A leading "*" or "&" is a dereference or address expression, not a type.
        if (TextUtil.StartsWithChar(line, '*') || TextUtil.StartsWithChar(line, '&'))
        {
            return false;
        }

        if (TextScanner.StartsWithTokenAt(line, 0, "void", false, true))
        {
            return false;
        }

        // Storage and qualifier words are removed so the type name is read first. "static" is
        // removed here for a VB target and earlier for the others.
        line = TextScanner.ReplaceWord(line, "volatile ", "", false, true);
        line = TextScanner.ReplaceWord(line, "extern ", "", false, true);
        line = TextScanner.ReplaceWord(line, "constexpr ", "", false, true);
        if (AppCore.IsTargetVB)
        {
            line = TextScanner.ReplaceWord(line, "static ", "", false, true);
        }

        string varTypeName = Scanner.ReadFullyQualifiedIdentifier(line, 0);
        if (varTypeName == "decltype" && TextScanner.CharAhead(line, varTypeName.Length) == '(')
        {
            return true;
        }

        int varSpaceIndex;
        string varFullType;
        if (TextScanner.CharAhead(line, varTypeName.Length) == '[' || TextUtil.StartsWithOrdinal(TextUtil.RemoveWhitespace(line.Substring(varTypeName.Length)), "*["))
        {
            int varOpenIndex = line.IndexOf('[');
            int varCloseIndex = Brackets.FindAdjacentGroupsEnd(line, varOpenIndex);
            if (varCloseIndex > -1)
            {
                if (!Scanner.IsFirstNameChar(TextScanner.CharAhead(line, varCloseIndex + 1)))
                {
                    return false;
                }

                varSpaceIndex = TextScanner.IndexOfCode(line, ' ', varCloseIndex);
                varFullType = varTypeName;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (varTypeName.Length + 1 < line.Length)
            {
                if (line[varTypeName.Length] == '&' || line[varTypeName.Length] == '*')
                {
                    // "int* p" becomes "int * p", so the type ends at the space and the pointer
                    // mark is trimmed from the rest. For "int* p = nullptr;" the name "p" is
                    // followed by "=", and the result is true.
                    line = line.Insert(varTypeName.Length, " ");
                }
            }

            varSpaceIndex = TextScanner.IndexOfCode(line, ' ', 0);
            varFullType = varTypeName;
            if (varSpaceIndex != varFullType.Length)
            {
                return false;
            }
        }

        string varRest = line.Substring(varSpaceIndex + 1).Trim();
        if (TextUtil.StartsWithOrdinal(varRest, "&&"))
        {
            isRvalueReference = true;
            return true;
        }

        if (TextUtil.IndexOfOrdinal(varRest, "::*") > -1)
        {
            isMemberPointer = true;
            return true;
        }

        varRest = varRest.TrimStart('*', '&', ' ');
        string varName = Scanner.ReadName(varRest, 0);
        if (varName.Length == 0)
        {
            return false;
        }

        char varCharAfterName = TextScanner.CharAhead(varRest, varName.Length);
        if (varCharAfterName == '=' || (AppCore.IsTargetVB && varCharAfterName == '\0') || (!AppCore.IsTargetVB && varCharAfterName == ';') || varCharAfterName == ',' || varCharAfterName == '(' || varCharAfterName == '[')
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Recognizes a local variable declaration after removing leading ref/readonly modifiers,
    /// string literals and "const". isFunctionPointer is set when the line starts with a
    /// parenthesized type followed by a name.
    /// </summary>
    public static bool IsLocalDeclaration(string line, out bool isFunctionPointer)
    {
        isFunctionPointer = false;
        line = line.Trim();

        // Lines starting with flow-control words are statements, never declarations.
        if (TextScanner.StartsWithTokenAt(line, 0, "goto", false, true) || TextScanner.StartsWithTokenAt(line, 0, "throw", false, true) || TextScanner.StartsWithTokenAt(line, 0, "await", false, true) || TextScanner.StartsWithTokenAt(line, 0, "return", false, true) || (AppCore.IsTargetVB && TextScanner.StartsWithTokenAt(line, 0, "Return", false, true)) || TextScanner.StartsWithTokenAt(line, 0, "yield", false, true) || (AppCore.IsTargetCpp && TextScanner.StartsWithTokenAt(line, 0, "delete", false, true)))
        {
            return false;
        }

        if (TextUtil.StartsWithOrdinal(line, "ref readonly "))
        {
            line = line.Substring("ref readonly ".Length);
        }
        else if (TextUtil.StartsWithOrdinal(line, "readonly ref "))
        {
            line = line.Substring("readonly ref ".Length);
        }
        else if (TextUtil.StartsWithOrdinal(line, "ref "))
        {
            line = line.Substring("ref ".Length);
        }

        if (AppCore.IsVBToCSharp)
        {
            LiteralRemover.RemoveVBStringLiterals(ref line);
        }
        else
        {
            LiteralRemover.RemoveStringLiterals(ref line);
        }

        if (TextScanner.IndexOfWord(line, "const", 0, true) == 0)
        {
            line = line.Substring("const".Length + 1);
        }

        if (TextUtil.StartsWithChar(line, '('))
        {
            int varOpenParenIndex = line.IndexOf('(');
            int varCloseParenIndex = Brackets.FindClosing(line, varOpenParenIndex);
            if (varCloseParenIndex > -1 && varCloseParenIndex + 1 < line.Length)
            {
                char varCharAfter = TextScanner.CharAhead(line, varCloseParenIndex + 1);
                // "(a) = ..." is an assignment to a parenthesized target, not a declaration.
                if (varCharAfter == '=')
                {
                    return false;
                }

                int varNameStart;
                if (varCharAfter == '[')
                {
                    int varOpenSquareIndex = line.IndexOf('[', varCloseParenIndex + 1);
                    int varCloseSquareIndex = Brackets.FindAdjacentGroupsEnd(line, varOpenSquareIndex);
                    if (varCloseSquareIndex == -1)
                    {
                        return false;
                    }

                    varNameStart = varCloseSquareIndex + 1;
                }
                else
                {
                    varNameStart = varCloseParenIndex + 1;
                }

                string varPointerName = Scanner.ReadFullyQualifiedIdentifier(line, varNameStart);
                if (varPointerName.Length > 0)
                {
                    int varNameEnd = TextUtil.IndexOfOrdinal(line, varPointerName, varNameStart) + varPointerName.Length;
                    // After the parenthesized type and any "[...]" groups, the name must end the
                    // statement or be followed by "=".
                    if (varNameEnd == line.TrimEnd(';').Length || TextScanner.CharAhead(line, varNameEnd) == '=')
                    {
                        isFunctionPointer = true;
                        return true;
                    }
                }

                return false;
            }
        }

        string varTypeName = Scanner.ReadFullyQualifiedIdentifier(line, 0);
        string varFullType;
        int varSpaceIndex;
        if (TextScanner.CharAhead(line, varTypeName.Length) == '[')
        {
            int varOpenIndex = line.IndexOf('[');
            int varCloseIndex = Brackets.FindAdjacentGroupsEnd(line, varOpenIndex);
            if (varCloseIndex > -1)
            {
                varFullType = line.Substring(0, 1 + varCloseIndex);
                varSpaceIndex = TextScanner.IndexOfCode(line, ' ', varCloseIndex);
            }
            else
            {
                return false;
            }
        }
        else
        {
            varFullType = varTypeName;
            varSpaceIndex = TextScanner.IndexOfCode(line, ' ', 0);
        }

        if (varSpaceIndex != varFullType.Length)
        {
            return false;
        }

        int varEqualsIndex = TextScanner.IndexOfCode(line, '=', varSpaceIndex);
        // A space is inserted before a tight "=", so "Type x= 1" matches the "name =" pattern
        // below.
        if (varEqualsIndex > -1 && line[varEqualsIndex - 1] != ' ')
        {
            line = line.Insert(varEqualsIndex, " ");
        }

        string varName = Scanner.ReadName(line, varSpaceIndex + 1);
        if (TextScanner.IndexOfCode(line, ' ', varSpaceIndex + 1) == -1)
        {
            if (line.TrimEnd(';') == varFullType + " " + varName)
            {
                return true;
            }

            if (TextUtil.StartsWithOrdinal(line, varFullType + " " + varName + ","))
            {
                return true;
            }

            return false;
        }

        if (TextUtil.StartsWithOrdinal(line, varFullType + " " + varName + " ="))
        {
            return true;
        }

        if (TextUtil.StartsWithOrdinal(line, varFullType + " " + varName + ",") || TextUtil.StartsWithOrdinal(line, varFullType + " " + varName + " ,"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The first "(" must close on the last character. "(a)+(b)" starts with "(" but is not fully
    /// parenthesized.
    /// </summary>
    public static bool IsFullyParenthesized(string expression)
    {
        if (expression.Length > 1 && expression[0] == '(' && Brackets.FindClosing(expression, 0) == expression.Length - 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes exactly one layer. "((a))" becomes "(a)".
    /// </summary>
    public static string RemoveOuterParentheses(string expression)
    {
        if (IsFullyParenthesized(expression))
        {
            return expression.Substring(1, expression.Length - 2);
        }

        return expression;
    }

    /// <summary>
    /// Simple names, literals, fully parenthesized text, calls of a plain name (generic or not) and
    /// indexers of a plain name are not complex. Everything else is. "foo(x)" gives false and "a +
    /// b" gives true.
    /// </summary>
    public static bool IsComplexExpression(string expression)
    {
        expression = expression.Trim();

        if (Scanner.IsValidIdentifierName(expression) || NumberLiterals.IsNumericLiteral(expression) || (AppCore.IsVBSyntax && TextScanner.IsDateLiteral(expression)) || TextScanner.IsBooleanLiteral(expression) || TextScanner.IsNullLiteral(expression))
        {
            return false;
        }

        if (IsFullyParenthesized(expression.Trim()))
        {
            return false;
        }

        if (TextUtil.EndsWithChar(expression, ')'))
        {
            int varOpenIndex = Brackets.FindAdjacentGroupsStart(expression, expression.Length - 1);
            if (varOpenIndex > 0)
            {
                string varBeforeParens = expression.Substring(0, varOpenIndex).Trim();
                if (TextUtil.EndsWithChar(varBeforeParens, '>'))
                {
                    int varAngleIndex = Brackets.FindOpeningAngle(varBeforeParens, varBeforeParens.Length - 1);
                    if (varAngleIndex > -1 && Scanner.IsValidIdentifierName(varBeforeParens.Substring(0, varAngleIndex).TrimEnd()))
                    {
                        return false;
                    }
                }
                else if (Scanner.IsValidIdentifierName(varBeforeParens))
                {
                    return false;
                }
            }
        }
        else if (TextUtil.EndsWithChar(expression, ']'))
        {
            int varOpenIndex = Brackets.FindAdjacentGroupsStart(expression, expression.Length - 1);
            if (varOpenIndex > 0 && Scanner.IsValidIdentifierName(expression.Substring(0, varOpenIndex).Trim()))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Every "[" and "]" is swapped, including any inside string literals.
    /// </summary>
    public static string SquareToRoundBrackets(string text)
    {
        if (text.Length > 0)
        {
            return text.Replace('[', '(').Replace(']', ')');
        }

        return text;
    }

    /// <summary>
    /// Every "(" and ")" is swapped, including any inside string literals.
    /// </summary>
    public static string RoundToSquareBrackets(string text)
    {
        if (text.Length > 0)
        {
            return text.Replace('(', '[').Replace(')', ']');
        }

        return text;
    }

    public static void RemoveSpacesAroundDots(ref string line)
    {
        int varIndex = -1;

        // First pass: spaces before a "." that follows a name character, ")" or "]" are removed.
        // The cut runs from that character to the dot, so "a  .b" becomes "a.b". A match at index
        // 0 ends the loop.
        while ((varIndex = TextScanner.IndexOfCode(line, " .", varIndex + 1, true)) > 0)
        {
            char varCharBefore = TextScanner.CharBehind(line, varIndex - 1);
            if (Scanner.IsNameChar(varCharBefore) || varCharBefore == ')' || varCharBefore == ']')
            {
                int varCharBeforeIndex = line.LastIndexOf(varCharBefore, varIndex - 1);
                line = line.Substring(0, varCharBeforeIndex + 1) + line.Substring(varIndex + 1);
            }
        }

        varIndex = -1;
        // Second pass: spaces after a "." are removed when a name follows, unless the dot is the
        // second of "..". "foo . bar" becomes "foo.bar" over the two passes.
        while ((varIndex = TextScanner.IndexOfCode(line, ". ", varIndex + 1, true)) > 0)
        {
            if (varIndex + 2 < line.Length && TextScanner.CharBehind(line, varIndex - 1) != '.')
            {
                char varCharAfter = TextScanner.CharAhead(line, varIndex + 2);
                if (Scanner.IsFirstNameChar(varCharAfter))
                {
                    int varCharAfterIndex = line.IndexOf(varCharAfter, varIndex + 2);
                    line = line.Substring(0, varIndex + 1) + line.Substring(varCharAfterIndex);
                }
            }
        }
    }

    /// <summary>
    /// A line that starts with ".." or holds only dots and spaces is turned into a comment, keeping
    /// its indentation. Returns true when it did so.
    /// </summary>
    public static bool CommentOutDotOnlyLine(ref string line)
    {
        if (line.Length > 0)
        {
            if (TextUtil.StartsWithOrdinal(line.TrimStart(), "..") || !TextScanner.ContainsCharsOtherThan(line.Trim(), ". "))
            {
                line = TextScanner.GetIndentation(line) + TargetLanguage.CommentPrefix + line.TrimStart();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Opens an else branch in output and puts the block at index inside it. The block's lines are
    /// indented one level (directive lines starting with "#" are left as they are), and a closing
    /// line is inserted after its end. Nothing happens when the block end cannot be found.
    /// </summary>
    public static void NestElseBlock(StringBuilder output, List<string> lines, int index, string indentation)
    {
        BlockFormatter.NormalizeBraces(lines, index);
        int varBlockEnd = BlockLocator.FindBlockEnd(lines, index);
        if (varBlockEnd == -1)
        {
            return;
        }

        // The opening is chosen by target language, while the closing line below is chosen by
        // source language.
        if (AppCore.IsTargetVB)
        {
            output.Append("\r\n" + indentation + "Else");
        }
        else if (AppCore.IsTargetPython)
        {
            output.Append("\r\n" + indentation + "else:");
        }
        else
        {
            output.Append("\r\n" + indentation + "else");
            output.Append("\r\n" + indentation + "{");
        }

        for (int varI = index; varI <= varBlockEnd; varI++)
        {
            if (!TextUtil.StartsWithChar(lines[varI], '#'))
            {
                lines[varI] = CodeStyle.Indent + lines[varI];
            }
        }

        if (AppCore.IsSourceVB)
        {
            lines.Insert(varBlockEnd + 1, indentation + "End If");
            return;
        }

        lines.Insert(varBlockEnd + 1, indentation + "}");
    }

    /// <summary>
    /// Rewrites the "else if" (VB source: "ElseIf") at index into "else" around a nested "if". The
    /// line at index must start with that keyword, because its length is cut from the trimmed text.
    /// An else line, and a brace line for non-VB sources, are inserted above, the nested block is
    /// indented, and a closing line goes after it.
    /// </summary>
    public static void NestElseBlock(List<string> lines, int index, string indentation)
    {
        BlockFormatter.NormalizeBraces(lines, index);
        int varBlockEnd = BlockLocator.FindBlockEnd(lines, index);
        if (varBlockEnd == -1)
        {
            return;
        }

        if (AppCore.IsSourceVB)
        {
            lines[index] = indentation + "If " + lines[index].TrimStart().Substring("ElseIf".Length).TrimStart();
        }
        else
        {
            lines[index] = indentation + "if " + lines[index].TrimStart().Substring("else if".Length).TrimStart();
        }

        if (AppCore.IsSourceVB)
        {
            lines.Insert(index, indentation + "Else");
        }
        else
        {
            lines.Insert(index, indentation + "else");
        }

        // Each line inserted above the block moves its end down by one, so varBlockEnd is adjusted
        // to match.
        varBlockEnd++;
        if (!AppCore.IsSourceVB)
        {
            lines.Insert(index + 1, indentation + "{");
            varBlockEnd++;
        }

        for (int varI = index + 1; varI <= varBlockEnd; varI++)
        {
            if (!TextUtil.StartsWithChar(lines[varI], '#'))
            {
                lines[varI] = CodeStyle.Indent + lines[varI];
            }
        }

        if (AppCore.IsSourceVB)
        {
            lines.Insert(varBlockEnd + 1, indentation + "End If");
            return;
        }

        lines.Insert(varBlockEnd + 1, indentation + "}");
    }

    /// <summary>
    /// Finds the variable that the expression at index is being assigned to. The expression may sit
    /// right after a plain "=", as the true branch after "?", or as the false branch after ":". In
    /// "x = c ? a : b", starting at "b" the method goes back through "a", then "c", then "=", and
    /// returns "x".
    /// </summary>
    public static bool TryGetAssignmentTarget(string line, int index, out string target)
    {
        target = "";

        if (index == 0)
        {
            return false;
        }

        char varCharBefore = TextScanner.CharBehind(line, index - 1);
        if (varCharBefore == '=')
        {
            int varEqualsIndex = line.LastIndexOf('=', index - 1);
            // The "=" must be a plain assignment: not preceded by "=", "!", "<" or ">", and not at
            // column 0.
            if (varEqualsIndex > 0 && line[varEqualsIndex - 1] != '=' && line[varEqualsIndex - 1] != '!' && line[varEqualsIndex - 1] != '<' && line[varEqualsIndex - 1] != '>')
            {
                string varTarget = GetLeftOperand(line, varEqualsIndex, OperationPrecedence.None).Trim();
                if (varTarget.Length > 0)
                {
                    target = varTarget;
                    return true;
                }
            }
        }
        else if (varCharBefore == '?')
        {
            int varQuestionIndex = line.LastIndexOf('?', index - 1);
            string varCondition = GetLeftOperand(line, varQuestionIndex, OperationPrecedence.None);
            if (varCondition.Length > 0)
            {
                int varConditionIndex = TextUtil.LastIndexOfOrdinal(line, varCondition, varQuestionIndex - 1);
                if (TextScanner.CharBehind(line, varConditionIndex - 1) == '=')
                {
                    int varEqualsIndex = line.LastIndexOf('=', varConditionIndex - 1);
                    if (varEqualsIndex > 0 && line[varEqualsIndex - 1] != '=' && line[varEqualsIndex - 1] != '!' && line[varEqualsIndex - 1] != '<' && line[varEqualsIndex - 1] != '>')
                    {
                        string varTarget = GetLeftOperand(line, varEqualsIndex, OperationPrecedence.None).Trim();
                        if (varTarget.Length > 0)
                        {
                            target = varTarget;
                            return true;
                        }
                    }
                }
            }
        }
        else if (varCharBefore == ':')
        {
            int varColonIndex = line.LastIndexOf(':', index - 1);
            string varTrueValue = GetLeftOperand(line, varColonIndex, OperationPrecedence.None);
            if (varTrueValue.Length > 0)
            {
                int varTrueValueIndex = TextUtil.LastIndexOfOrdinal(line, varTrueValue, varColonIndex - 1);
                if (TextScanner.CharBehind(line, varTrueValueIndex - 1) == '?')
                {
                    int varQuestionIndex = line.LastIndexOf('?', varTrueValueIndex - 1);
                    string varCondition = GetLeftOperand(line, varQuestionIndex, OperationPrecedence.None);
                    if (varCondition.Length > 0)
                    {
                        int varConditionIndex = TextUtil.LastIndexOfOrdinal(line, varCondition, varQuestionIndex - 1);
                        if (TextScanner.CharBehind(line, varConditionIndex - 1) == '=')
                        {
                            int varEqualsIndex = line.LastIndexOf('=', varConditionIndex - 1);
                            if (varEqualsIndex > 0 && line[varEqualsIndex - 1] != '=' && line[varEqualsIndex - 1] != '!' && line[varEqualsIndex - 1] != '<' && line[varEqualsIndex - 1] != '>')
                            {
                                string varTarget = GetLeftOperand(line, varEqualsIndex, OperationPrecedence.None).Trim();
                                if (varTarget.Length > 0)
                                {
                                    target = varTarget;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Classifies the line's block statement. "else if" needs its own test because it does not
    /// begin with the "if" token. "foreach" is tested separately, for a C# target only.
    /// </summary>
    public static BlockKind GetBlockKind(string line)
    {
        string varTrimmed = line.TrimStart();
        if (TextScanner.StartsWithTokenAt(varTrimmed, 0, "if", false, true))
        {
            return BlockKind.IfBlock;
        }

        if (TextScanner.StartsWithTokenAt(varTrimmed, 0, "else if", false, true))
        {
            return BlockKind.ElseIfBlock;
        }

        if (TextScanner.StartsWithTokenAt(varTrimmed, 0, "for", false, true))
        {
            return BlockKind.ForBlock;
        }

        if (AppCore.IsTargetCSharp && TextScanner.StartsWithTokenAt(varTrimmed, 0, "foreach", false, true))
        {
            return BlockKind.ForBlock;
        }

        // BlockLocator decides whether a "while" line starts a loop or ends a do-while.
        if (BlockLocator.IsWhileStatement(line, out bool varIsWhileLoop, out bool _))
        {
            if (varIsWhileLoop)
            {
                return BlockKind.WhileBlock;
            }

            return BlockKind.DoWhileBlock;
        }

        if (TextScanner.StartsWithTokenAt(varTrimmed, 0, Keywords.Switch, false, true))
        {
            return BlockKind.SwitchBlock;
        }

        // A line ending in ";" is a complete statement. For a Python target, a block header must
        // end in ":".
        if (TextUtil.EndsWithChar(line, ';'))
        {
            return BlockKind.NoBlock;
        }

        if (AppCore.IsTargetPython && !TextUtil.EndsWithChar(line, ':'))
        {
            return BlockKind.NoBlock;
        }

        return BlockKind.OtherBlock;
    }

    /// <summary>
    /// Appends text to output as a new line at the line's indentation, after prefix. An else-if is
    /// first nested into an else through NestElseBlock, and the line is rewritten as a plain if one
    /// level deeper. For while and for loops with a loopStatement, that statement is inserted at
    /// the block's end, inside the block.
    /// </summary>
    public static void WriteBlockHeader(ref string line, BlockKind kind, StringBuilder output, string text, List<string> lines, int index, out bool nestedElseIf, BlockTracker tracker, string loopStatement = "", string prefix = "")
    {
        nestedElseIf = false;
        string varIndentation = TextScanner.GetIndentation(line);

        if (kind == BlockKind.ElseIfBlock && lines != null)
        {
            NestElseBlock(output, lines, index, varIndentation);

            if (AppCore.IsTargetPython && TextUtil.StartsWithOrdinal(line.TrimStart(), "elif"))
            {
                line = varIndentation + CodeStyle.Indent + "if " + line.TrimStart().Substring("elif".Length).TrimStart();
            }
            else if (AppCore.IsTargetVB && TextUtil.StartsWithOrdinal(line.TrimStart(), "ElseIf"))
            {
                line = varIndentation + CodeStyle.Indent + "If " + line.TrimStart().Substring("ElseIf".Length).TrimStart();
            }
            else if (TextUtil.StartsWithOrdinal(line.TrimStart(), "else if"))
            {
                line = varIndentation + CodeStyle.Indent + "if " + line.TrimStart().Substring("else if".Length).TrimStart();
            }

            nestedElseIf = true;

            // When the innermost tracked block is an else-if, it now waits for its closing brace
            // and becomes an else, and a new if entry is pushed for the nested if.
            if (tracker.OpenBlocks.Peek().BlockType == TrackedBlockKind.ElseIfBlock)
            {
                tracker.OpenBlocks.Peek().WaitForClosingBrace();
                tracker.OpenBlocks.Peek().ChangeElseIfToElse();
                tracker.OpenBlocks.Push(new Expression(TrackedBlockKind.IfBlock, tracker));
            }
        }
        else if (kind == BlockKind.WhileBlock && loopStatement.Length > 0 && lines != null)
        {
            BlockFormatter.NormalizeBraces(lines, index);
            int varBlockEnd = BlockLocator.FindWhileBlockEnd(lines, index, out bool _);
            if (varBlockEnd > -1)
            {
                lines.Insert(varBlockEnd, varIndentation + CodeStyle.Indent + loopStatement);
            }
        }
        else if (kind == BlockKind.ForBlock && loopStatement.Length > 0 && lines != null)
        {
            BlockFormatter.NormalizeBraces(lines, index);
            int varBlockEnd = BlockLocator.FindForBlockEnd(lines, index);
            if (varBlockEnd > -1)
            {
                lines.Insert(varBlockEnd, varIndentation + CodeStyle.Indent + loopStatement);
            }
        }

        string varExtraIndentation;
        // Else-if and do-while headers get one extra indent, matching their position inside the
        // new else branch or loop.
        if (kind == BlockKind.ElseIfBlock || kind == BlockKind.DoWhileBlock)
        {
            varExtraIndentation = CodeStyle.Indent;
        }
        else
        {
            varExtraIndentation = "";
        }

        output.Append("\r\n" + varIndentation + prefix + varExtraIndentation + text);
    }

    /// <summary>
    /// Inserts statement directly after the block header at index, or after its opening brace. A
    /// "return" outside any block is split so the statement runs before the return. Loops also get
    /// a copy after their end, and if blocks get the statement in each else branch. returnSplit is
    /// set only by the return case.
    /// </summary>
    public static void InsertStatementAfterBlock(ref string line, BlockKind kind, List<string> lines, int index, string statement, ref bool returnSplit, bool addElseBranch = true)
    {
        string varTrimmed = line.TrimStart();
        bool varIsReturn;
        if (kind == BlockKind.NoBlock)
        {
            varIsReturn = TextScanner.StartsWithTokenAt(varTrimmed, 0, Keywords.Return, false, true);
        }
        else
        {
            varIsReturn = false;
        }

        string varIndentation;
        if (AppCore.IsTargetCpp)
        {
            varIndentation = TextScanner.NoIndentation;
        }
        else
        {
            varIndentation = TextScanner.GetIndentation(line);
        }

        // Statements inside an if, else-if, while or for body get one extra indent. For a C++
        // target no base indentation is used.
        statement = varIndentation + (kind == BlockKind.IfBlock || kind == BlockKind.ElseIfBlock || kind == BlockKind.WhileBlock || kind == BlockKind.ForBlock ? CodeStyle.Indent : "") + statement;

        int varInsertIndex = index + 1;
        int varNextIndex = NextStatementIndex(lines, varInsertIndex, true);
        // If the next statement is a "{", the statement goes after it so that it lands inside the
        // body.
        if (varNextIndex > -1 && TextScanner.StartsWithTokenAt(lines[varNextIndex], 0, '{', true))
        {
            varInsertIndex = varNextIndex + 1;
        }

        lines.Insert(varInsertIndex, statement);

        if (varIsReturn)
        {
            // "return Foo();" becomes a temporary assignment of Foo(), then the inserted
            // statement, then "return" of the temporary. This keeps the returned value evaluated
            // before the statement runs.
            string varTempName = CodeStyle.NextTempVarName;
            if (AppCore.IsTargetCSharp)
            {
                line = TextScanner.GetIndentation(line) + "var " + varTempName + " = " + varTrimmed.Substring("return".Length).TrimStart();
            }
            else if (AppCore.IsTargetJava)
            {
                line = TextScanner.GetIndentation(line) + "var " + varTempName + " = " + varTrimmed.Substring("return".Length).TrimStart();
            }
            else if (AppCore.IsTargetCpp)
            {
                line = TextScanner.GetIndentation(line) + "auto " + varTempName + " = " + varTrimmed.Substring("return".Length).TrimStart();
            }
            else if (AppCore.IsTargetVB)
            {
                line = TextScanner.GetIndentation(line) + "Dim " + varTempName + " = " + varTrimmed.Substring("Return".Length).TrimStart();
            }
            else if (AppCore.IsTargetPython)
            {
                line = TextScanner.GetIndentation(line) + varTempName + " = " + varTrimmed.Substring("return".Length).TrimStart();
            }

            string varReturnLine = varIndentation + Keywords.Return + " " + varTempName + ";";
            varInsertIndex++;
            lines.Insert(varInsertIndex, varReturnLine);
            returnSplit = true;
            return;
        }

        if (kind == BlockKind.WhileBlock)
        {
            BlockFormatter.NormalizeBraces(lines, index);
            int varBlockEnd = BlockLocator.FindWhileBlockEnd(lines, index, out bool _);
            if (varBlockEnd > -1)
            {
                // The copy after a loop sits at the header's own level, so the body indent added
                // above is removed.
                statement = TextScanner.RemoveIndentation(statement, CodeStyle.Indent.Length);
                lines.Insert(varBlockEnd + 1, statement);
                return;
            }
        }
        else if (kind == BlockKind.ForBlock)
        {
            BlockFormatter.NormalizeBraces(lines, index);
            int varBlockEnd = BlockLocator.FindForBlockEnd(lines, index);
            if (varBlockEnd > -1)
            {
                statement = TextScanner.RemoveIndentation(statement, CodeStyle.Indent.Length);
                lines.Insert(varBlockEnd + 1, statement);
                return;
            }
        }
        else if (kind == BlockKind.IfBlock || kind == BlockKind.ElseIfBlock)
        {
            BlockFormatter.NormalizeBraces(lines, index);
            int varBlockEnd = BlockLocator.FindBlockEnd(lines, index);
            if (varBlockEnd > -1)
            {
                bool varInserted = false;
                // Nested if blocks are skipped as wholes, so only else branches of this block
                // receive the statement.
                for (int varI = index + 1; varI < varBlockEnd; varI++)
                {
                    string varCurrentLine = lines[varI].Trim();
                    Comments.SplitTrailingComment(ref varCurrentLine, out string _);

                    if (BlockLocator.IsIfStatement(varCurrentLine))
                    {
                        int varNestedEnd = BlockLocator.FindBlockEnd(lines, varI);
                        if (varNestedEnd <= -1)
                        {
                            break;
                        }

                        varI = varNestedEnd;
                    }
                    else
                    {
                        if (addElseBranch && BlockLocator.IsElseIfStatement(varCurrentLine))
                        {
                            NestElseBlock(lines, varI, TextScanner.GetIndentation(lines[varI]));
                            // The statement goes first in the new else branch, which a Basic
                            // source's Else opens without a brace line.
                            lines.Insert(varI + (AppCore.IsSourceVB ? 1 : 2), statement);
                            varInserted = true;
                            break;
                        }

                        if (addElseBranch && varCurrentLine == "else")
                        {
                            BlockFormatter.NormalizeBraces(lines, varI);
                            int varElseBodyIndex = NextStatementIndex(lines, varI + 1, true);
                            if (varElseBodyIndex > -1)
                            {
                                // A bare "else" gets the statement right after its opening brace.
                                if (TextScanner.StartsWithTokenAt(lines[varElseBodyIndex], 0, '{', true))
                                {
                                    lines.Insert(varElseBodyIndex + 1, statement);
                                }

                                varInserted = true;
                                break;
                            }
                        }
                    }
                }

                // When no else branch was found, one holding just the statement is appended after
                // the block, so the statement runs on both paths.
                if (addElseBranch && !varInserted)
                {
                    lines.Insert(varBlockEnd + 1, varIndentation + "else");
                    lines.Insert(varBlockEnd + 2, varIndentation + "{");
                    lines.Insert(varBlockEnd + 3, statement);
                    lines.Insert(varBlockEnd + 4, varIndentation + "}");
                }
            }
        }
    }

    /// <summary>
    /// Joins the stack's names with "." from the bottom up. CopyTo writes the top of the stack
    /// first, so the array is read in reverse. Pushing "Outer" and then "Inner" gives
    /// "Outer.Inner". Empty names after the first are skipped, and null or empty stacks give "".
    /// </summary>
    public static string JoinNameStack(Stack<string> names)
    {
        if (names != null && names.Count > 0)
        {
            string[] varNames = new string[names.Count];
            names.CopyTo(varNames, 0);

            string varResult = "";
            for (int varI = varNames.Length - 1; varI > -1; varI--)
            {
                if (varResult.Length == 0)
                {
                    varResult = varNames[varI];
                }
                else if (varNames[varI].Length > 0)
                {
                    varResult = varResult + "." + varNames[varI];
                }
            }

            return varResult;
        }

        return "";
    }

    /// <summary>
    /// Returns everything before the last "." that is not inside round or square brackets.
    /// "a.b(c.d).e" gives "a.b(c.d)". With no such dot, or with the dot at column 0, the result is
    /// "".
    /// </summary>
    public static string GetQualifier(string expression)
    {
        int varDotIndex = expression.Length;
        do
        {
            varDotIndex = expression.LastIndexOf('.', varDotIndex - 1);
            if (varDotIndex == -1)
            {
                return "";
            }
        }
        while (Brackets.IsInside(expression, varDotIndex, BracketKind.Round) || Brackets.IsInside(expression, varDotIndex, BracketKind.Square));

        if (varDotIndex > 0)
        {
            return expression.Substring(0, varDotIndex).TrimStart();
        }

        return "";
    }

    /// <summary>
    /// Replaces or removes a digit separator in numeric literals. With '_' and replacement '\0',
    /// "1_000" becomes "1000". The scan checks the digits to the left of each separator, including
    /// 0x and 0b prefixes, and the characters to its right, including type suffixes. Separators in
    /// words or identifiers are left alone, and the rest of that word is skipped.
    /// </summary>
    public static void ReplaceDigitSeparators(ref string line, char separator, char replacement)
    {
        int varIndex = -1;

        while ((varIndex = TextScanner.IndexOfCode(line, separator, varIndex + 1)) > -1)
        {
            // Separators in the first two columns are not examined, and one on the last character
            // ends the whole pass.
            if (varIndex > 1)
            {
                if (varIndex == line.Length - 1)
                {
                    return;
                }

                bool varIsNumber = true;
                bool varHasLetters = false;
                bool varIsHex = false;
                bool varIsValid;

                for (int varI = varIndex - 1; varI > 0; varI--)
                {
                    char varC = line[varI];
                    if (varC != replacement)
                    {
                        // With "'" as the separator, a backslash before it marks an escape in a
                        // character literal, not a number.
                        if (separator == '\'' && varC == '\\')
                        {
                            varIsNumber = false;
                            break;
                        }

                        if (!char.IsDigit(varC))
                        {
                            // The character just left of the separator must be a digit, a hex
                            // digit, or the "x" of a "0x" prefix.
                            if (varI == varIndex - 1 && !char.IsDigit(varC) && varC != replacement && NumberLiterals.HexDigitChars.IndexOf(varC) == -1)
                            {
                                if ((varC != 'x' && varC != 'X') || varI <= 0 || line[varI - 1] != '0')
                                {
                                    varIsNumber = false;
                                    break;
                                }
                            }

                            // The first non-letter, non-digit character marks the start of the
                            // number, so the leftward scan stops there.
                            if (!Scanner.IsLetterChar(varC))
                            {
                                break;
                            }

                            if (NumberLiterals.HexDigitChars.IndexOf(varC) == -1)
                            {
                                // A letter that is not a hex digit is allowed only as the "x" of a
                                // "0x" prefix that is not itself preceded by a name character.
                                // That marks the literal as hex, and any other such letter means
                                // the token is not a number.
                                if (varC == 'X' || varC == 'x')
                                {
                                    if (varI > 0 && line[varI - 1] == '0')
                                    {
                                        if (varI - 1 == 0)
                                        {
                                            varIsHex = true;
                                        }
                                        else
                                        {
                                            char varPrefixChar = line[varI - 2];
                                            if (!Scanner.IsLetterChar(varPrefixChar) && varPrefixChar != '_' && !char.IsDigit(varPrefixChar))
                                            {
                                                varIsHex = true;
                                            }
                                        }
                                    }
                                }

                                if (varIsHex)
                                {
                                    break;
                                }

                                varIsNumber = false;
                                break;
                            }

                            bool varIsBinary = false;
                            // "b" is a hex digit, so a "0b" binary prefix is caught here, again
                            // only when no name character comes before the "0".
                            if (varC == 'B' || varC == 'b')
                            {
                                if (varI > 0 && line[varI - 1] == '0')
                                {
                                    if (varI - 1 == 0)
                                    {
                                        varIsBinary = true;
                                    }
                                    else
                                    {
                                        char varPrefixChar = line[varI - 2];
                                        if (!Scanner.IsLetterChar(varPrefixChar) && varPrefixChar != '_' && !char.IsDigit(varPrefixChar))
                                        {
                                            varIsBinary = true;
                                        }
                                    }
                                }
                            }

                            if (varIsBinary)
                            {
                                break;
                            }

                            varHasLetters = true;
                        }
                    }
                }

                // Hex-digit letters without a "0x" prefix mean an identifier such as "abc_1",
                // which is left unchanged.
                if (varHasLetters && !varIsHex)
                {
                    varIsNumber = false;
                }

                varIsValid = varIsNumber;
                if (varIsNumber)
                {
                    for (int varJ = varIndex + 1; varJ < line.Length; varJ++)
                    {
                        char varC = line[varJ];
                        if (varC != separator)
                        {
                            if (Scanner.IsLetterChar(varC))
                            {
                                // Type suffixes end the literal on the right. "f" and "F" count
                                // only outside hex, where they would otherwise be hex digits.
                                if ((!varIsHex && (varC == 'f' || varC == 'F' || (AppCore.IsSourceCpp && (varC == 'd' || varC == 'D')))) || varC == 'l' || varC == 'L' || varC == 'u' || varC == 'U' || (AppCore.IsCSharpToCpp && !varIsHex && (varC == 'm' || varC == 'M')))
                                {
                                    break;
                                }

                                if (varIsHex && NumberLiterals.HexDigitChars.IndexOf(varC) > -1)
                                {
                                    continue;
                                }

                                varIsValid = false;
                                break;
                            }

                            if (!char.IsDigit(varC))
                            {
                                // A non-digit right after the separator, as in "1_ ", makes it
                                // invalid. Any other non-digit simply ends the literal.
                                if (varJ != varIndex + 1)
                                {
                                    break;
                                }

                                varIsValid = false;
                                break;
                            }
                        }
                    }

                    if (varIsValid)
                    {
                        if (replacement == '\0')
                        {
                            line = line.Remove(varIndex, 1);
                            // After a removal, the index steps back so the search resumes at the
                            // character that moved into the separator's slot.
                            varIndex--;
                        }
                        else
                        {
                            line = TextUtil.ReplaceAt(line, varIndex, 1, replacement.ToString());
                        }
                    }
                }

                if (!varIsNumber || !varIsValid)
                {
                    // For a rejected separator, the rest of the word or number is skipped, so its
                    // other separators are not checked again.
                    do
                    {
                        varIndex++;
                    }
                    while (varIndex != line.Length && (Scanner.IsLetterChar(line[varIndex]) || char.IsDigit(line[varIndex]) || line[varIndex] == '.' || line[varIndex] == '_'));
                }
            }
        }
    }

    /// <summary>
    /// True for the single characters that can form C-style operators. Backslash is included only
    /// for a VB source, where it is integer division.
    /// </summary>
    public static bool IsOperatorChar(char c)
    {
        switch (c)
        {
            case '!':
            case '%':
            case '&':
            case '*':
            case '+':
            case '-':
            case '/':
            case '<':
            case '=':
            case '>':
            case '^':
            case '|':
            case '~':
                return true;
            default:
                if (c == '\\' && AppCore.IsSourceVB)
                {
                    return true;
                }

                return false;
        }
    }
}
