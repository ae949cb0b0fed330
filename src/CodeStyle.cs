/*
 * Static helpers shared across the converter: tag extraction, identifier naming, indentation,
 * typographic clean-up, temporary variable names, a report of statements broken by preprocessor
 * lines, list comparison and serial-number checks. Indentation is cached in indentCache, built
 * from Options.ConverterOptions.TabSize on the first read of Indent unless SetIndent has already
 * filled it. Temporary names come from tempVarCounter, which NextTempVarName advances and
 * ResetTempVarCounter zeroes, so callers reset it wherever numbering should restart. The Debug
 * methods are empty and marked Conditional("DEBUG"), so calls to them are dropped from builds
 * without DEBUG defined.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
public static class CodeStyle
{
    public const string IgnoreFlag = "ignore";
    public const string TempFlagPrefix = "XlatTempFlag_";
    public const string GlobalScopeName = "XlatGlobalScope";
    /// <summary>
    /// Shared by every NextTempVarName read; 0 means no temporary name has been handed out since
    /// the last reset.
    /// </summary>
    static int tempVarCounter = 0;

    /// <summary>
    /// The exact length IsValidSerialNumber requires before any other rule is tested.
    /// </summary>
    private const int SerialNumberLength = 15;

    internal const string DefaultIndent = "  ";
    /// <summary>
    /// Stays null until Indent is read or SetIndent runs; later changes to TabSize are not picked
    /// up unless SetIndent is called again.
    /// </summary>
    static string indentCache = null;
    /// <summary>
    /// Returns the text between the first &lt;tagName&gt; at or after startPos and the next
    /// &lt;/tagName&gt; after it. Returns an empty string when the opening tag is missing, starts
    /// at or past limit, or has no closing tag. The limit applies only to the opening tag. For
    /// example, with tagName "a" and text "x&lt;a&gt;hi&lt;/a&gt;", i is 1, contentStart is 4, j is
    /// 6 and the result is "hi".
    /// </summary>
    internal static string GetTagContent(string text, string tagName, int startPos, int limit)
    {
        int i = TextUtil.IndexOfOrdinal(text, "<" + tagName + ">", startPos);
        if (i > -1 && i < limit)
        {
            int j = TextUtil.IndexOfOrdinal(text, "</" + tagName + ">", i);
            if (j == -1)
                return "";

            int contentStart = i + ("<" + tagName + ">").Length;

            return text.Substring(contentStart, j - contentStart);
        }
        return "";
    }

    public static string ToIdentifierName(string text)
    {
        // Lower-cases first, then replaces in order, so "C++ Test" becomes "c++ test", then
        // "c++_test", then "cplusplus_test".
        return text.ToLower().Replace(' ', '_').Replace('-', '_').Replace("+", "plus").Replace("#", "sharp").Replace("'", "").Replace("::", ".");
    }

    /// <summary>
    /// When there are interrupted statements, builds a user message listing each one and adds its
    /// file name when that entry is not empty, then returns true. Otherwise message is set to empty
    /// and false is returned.
    /// </summary>
    public static bool HasInterruptedStatements(out string message)
    {
        // The two lists are read in parallel, so AppCore.InterruptedStatementFiles must hold at least as many entries
        // as AppCore.InterruptedStatements.
        IReadOnlyList<string> statements = AppCore.InterruptedStatements;
        if (statements.Count > 0)
        {
            message = "The conversion input contains statements interrupted by preprocessor statements. These cannot be handled by this converter.\r\n\r\nThe original statements start with:";
            IReadOnlyList<string> files = AppCore.InterruptedStatementFiles;
            for (int i = 0; i < statements.Count; i++)
            {
                message = message + "\r\n" + statements[i];
                if (files[i].Length > 0)
                    message = message + " (file: " + files[i] + ")";
            }
            message = message + "\r\n\r\nModify these statements so that they are not interrupted by preprocessor statements and try the conversion again.";
            return true;
        }
        message = "";
        return false;
    }

    internal static string Indent
    {
        get
        {
            if (indentCache == null)
                indentCache = MakeIndent(Options.ConverterOptions.TabSize);
            return indentCache;
        }
        private set
        {
            indentCache = value;
        }
    }

    internal static void SetIndent(int size)
    {
        Indent = MakeIndent(size);
    }

    private static string MakeIndent(int size)
    {
        // A size of 4 gives four spaces, and a size of 0 gives an empty string.
        return "".PadLeft(size, ' ');
    }

    public static string InitializeInstanceFieldsName
    {
        get
        {
            // The Python check runs first, so it wins when the VB to C# flag is also set.
            if (AppCore.TargetIsPython)
                return "_initialize_instance_fields";
            if (AppCore.VBToCSharp)
                return "InitializeInstanceData";
            return "InitializeInstanceFields";
        }
    }

    [DebuggerHidden]
    public static string ToDigitCode(string text)
    {
        string result = "";
        char[] chars = text.ToCharArray(0, text.Length);
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] == 'o')
                result += "1";
            else if (chars[i] == '.')
                result += "5";
            else if (chars[i] == 'b')
                result += "2";
            else
                result += "0";
        }
        return result;
    }

    [DebuggerHidden]
    private static string ReverseText(string text) // reverse
    {
        char[] chars = text.ToCharArray(0, text.Length);
        string result = "";

        Array.Reverse(chars);

        for (int i = 0; i < chars.Length; i++)
            result += chars[i];

        return result;
    }

    [DebuggerHidden]
    public static string ExtractSerialNumber(string text) // extracts serial number
    {
        int padding = Copyright_LorriVik_g1551.Copyright_LorriVik_g1571().Length;
        return ReverseText(KeepEverySecondCharacter(text.Substring(padding, text.Length - (padding + padding))));
    }
    [DebuggerHidden]
    public static string KeepEverySecondCharacter(string text) // keep every second character
    {
        string result = "";
        bool keep = false;
        for (int i = 0; i < text.Length; i++)
        {
            keep = !keep;
            if (keep)
                result += text[i];
        }
        return result;
    }

    [DebuggerHidden]
    public static bool IsPrime(int number) // for prime number checksum test
    {
        double root = Math.Sqrt(number);
        for (int j = 2; j <= root; j++)
        {
            double quotient = (double)number / (double)j;
            if (Math.Floor(quotient) == quotient)
                return false;
        }
        return true;
    }

    /// <summary>
    /// C++ and Python targets use the underscore form. GeneratedNames.TryGetReplacement can
    /// substitute another base name, which is returned as it stands.
    /// </summary>
    public static string TempVarBaseName
    {
        get
        {
            string name;
            if (AppCore.TargetIsCpp || AppCore.TargetIsPython)
                name = "temp_var";
            else
                name = "tempVar";
            string replacement;
            if (GeneratedNames.TryGetReplacement(name, out replacement))
                return replacement;
            return name;
        }
    }

    /// <summary>
    /// Each read consumes at least one counter value. The counter advances until the candidate is
    /// not a known variable in SymbolTable.Current. After a reset, counter 1 yields the bare base
    /// name and later values append the number. If tempVar is already declared, counter 1 gives
    /// tempVar, which is taken, so counter 2 gives tempVar2.
    /// </summary>
    public static string NextTempVarName
    {
        get
        {
            tempVarCounter++;
            string name;
            while (SymbolTable.Current.IsKnownVariable(name = TempVarBaseName + (tempVarCounter > 1 ? tempVarCounter.ToString() : "")))
                tempVarCounter++;
            return name;
        }
    }

    public static void ResetTempVarCounter()
    {
        tempVarCounter = 0;
    }

    /// <summary>
    /// Rewrites en and em spaces and curly double quotes into ASCII, and also curly single quotes
    /// when the source is not VB. The result goes back through the ref parameter. Any exception is
    /// swallowed, and text keeps the replacements made before the exception.
    /// </summary>
    public static void ReplaceTypographicCharacters(ref string text)
    {
        try
        {
            foreach (int space in new int[] { 8194, 8195 }) // en space, em space
            {
                int pos = -1;
                // Searching resumes one past each replaced position, because the replacement is a
                // single space and positions do not shift.
                while ((pos = TextScanner.IndexOfCode(text, (char)space, pos + 1)) > -1)
                    text = TextUtil.ReplaceCharAt(text, pos, ' ');
            }

            // Curly double quotes become straight quotes; when SourceIsVB is not set they are replaced
            // back to front through a marker text, then the marker is turned into '"'.
            int[] doubleQuotes = new int[] { 8220, 8221 };
            if (AppCore.SourceIsVB)
            {
                foreach (int quote in doubleQuotes)
                    text = text.Replace(((char)quote).ToString(), "\"");
            }
            else
            {
                foreach (int quote in doubleQuotes)
                {
                    int pos = text.Length;
                    // Scanning runs from the end toward the start, so the longer marker inserted
                    // at one position does not shift positions still to be searched.
                    while ((pos = TextScanner.LastIndexOfCode(text, (char)quote, pos - 1)) > -1)
                        text = TextUtil.ReplaceCharAt(text, pos, "Xlat_temp_double_quote");
                }
                text = text.Replace("Xlat_temp_double_quote", "\"");
            }

            // Curly single quotes are replaced only when SourceIsVB is not set.
            if (!AppCore.SourceIsVB)
            {
                // Walking backwards with LastIndexOfCode from text.Length means each replacement
                // only changes text after the next search point.
                foreach (int quote in new int[] { 8217, 8216 }) // the closing one first, while the opening one does not yet start a literal
                {
                    int pos = text.Length;
                    while ((pos = TextScanner.LastIndexOfCode(text, (char)quote, pos - 1)) > -1)
                        text = TextUtil.ReplaceCharAt(text, pos, "'");
                }
            }

            text = TextScanner.ReplaceCode(text, ';'.ToString(), ";", true, true);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Only 1 through 15 have words; zero, negatives and larger values give an empty string.
    /// </summary>
    public static string GetOrdinalWord(int i)
    {
        switch (i)
        {
            case 1: return "First";
            case 2: return "Second";
            case 3: return "Third";
            case 4: return "Fourth";
            case 5: return "Fifth";
            case 6: return "Sixth";
            case 7: return "Seventh";
            case 8: return "Eighth";
            case 9: return "Ninth";
            case 10: return "Tenth";
            case 11: return "Eleventh";
            case 12: return "Twelfth";
            case 13: return "Thirteenth";
            case 14: return "Fourteenth";
            case 15: return "Fifteenth";
            default: return "";
        }
    }

    [Conditional("DEBUG")]
    [DebuggerHidden]
    public static void DebugBreak()
    {
    }

    [Conditional("DEBUG")]
    [DebuggerHidden]
    public static void DebugAssert(bool condition)
    {
    }

    [Conditional("DEBUG")]
    [DebuggerHidden]
    public static void DebugWrite(IReadOnlyList<string> lines)
    {
    }

    [Conditional("DEBUG")]
    [DebuggerHidden]
    public static void DebugWrite(string text)
    {
    }

    /// <summary>
    /// Null equals null or an empty list, but not a non-empty list. Otherwise the counts must match
    /// and each pair must satisfy Equals called on the item from first, so a null item in first
    /// throws. For example, null and [] give true, [1,2] and [1,2] give true, and [1] and [1,2]
    /// give false.
    /// </summary>
    public static bool ListsEqual<T>(IReadOnlyList<T> first, IReadOnlyList<T> second)
    {
        if (first == null && second == null)
            return true;
        if (first == null && second.Count == 0)
            return true;
        if (second == null && first.Count == 0)
            return true;
        if (first == null || second == null)
            return false;
        if (first.Count == second.Count)
        {
            for (int i = 0; i < first.Count; i++)
            {
                if (!first[i].Equals(second[i]))
                    return false;
            }
            return true;
        }
        return false;
    }

    public static string ClassNamePlaceholder
    {
        get
        {
            return "<class name>";
        }
    }

    [DebuggerHidden]
    public static bool IsValidSerialNumber(string serial)
    {
        // Fifteen characters: digits 0 to 2 strictly decreasing, digits 3-4 and 7-8 prime as
        // two-digit numbers, positions 5, 6 and 10 to 12 passing Scanner.IsLetterChar, digit 9 even,
        // digit 13 less than digit 14, and the first and last digits together forming a prime.
        if (serial.Length == SerialNumberLength && Char.IsDigit(serial[0]) && Char.IsDigit(serial[1]) && Char.IsDigit(serial[2])
        && NumericText.ToInt(serial[0].ToString()) > NumericText.ToInt(serial[1].ToString()) && NumericText.ToInt(serial[1].ToString()) > NumericText.ToInt(serial[2].ToString())
        && Char.IsDigit(serial[3]) && Char.IsDigit(serial[4]) && IsPrime(NumericText.ToInt(serial.Substring(3, 2))) && Scanner.IsLetterChar(serial[5]) && Scanner.IsLetterChar(serial[6]) && Char.IsDigit(serial[7]) && Char.IsDigit(serial[8]) && IsPrime(NumericText.ToInt(serial.Substring(7, 2)))
        && NumericText.ToInt(serial[9].ToString()) % 2 == 0 && Scanner.IsLetterChar(serial[10]) && Scanner.IsLetterChar(serial[11]) && Scanner.IsLetterChar(serial[12])
        && NumericText.ToInt(serial[13].ToString()) < NumericText.ToInt(serial[14].ToString()) && IsPrime(NumericText.ToInt(serial[0].ToString() + serial[14])))
            return true;
        return false;
    }
}
