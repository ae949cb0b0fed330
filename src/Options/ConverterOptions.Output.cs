/*
 * Stores the converter's output and formatting settings in Common.AppSettings under fixed string
 * keys, and breaks long lines of converted code according to them. Each property reads with its
 * own default, and several setters normalize the value before storing it. FormatLine is the entry
 * point for breaking: it sets aside a trailing // comment, then runs BreakControlStructure,
 * BreakMethodDeclaration, BreakMethodCall and BreakStringConcatenationLine in that order on one
 * line, and each sees what the one before left. The breakers shorten the line in place through ref
 * and insert the split-off lines into codeLines after lineIndex; the string breaker instead embeds
 * "\r\n" in the line itself. The Get...Preview methods write the values they are given into the
 * store, format a fixed sample line, then write the old values back.
 */
using System;
using System.Collections.Generic;

namespace Options;

public static partial class ConverterOptions
{
    /// <summary>
    /// These prefixes are computed once, when the class is initialized, from the uppercased
    /// ProductName; for a product name "abc" the note default is "ABC NOTE: ". The message setters
    /// below store them when given an empty string.
    /// </summary>
    private static readonly string NoteMessageDefault = Common.AppCore.ProductName.ToUpper() + " NOTE: ";
    private static readonly string WarningMessageDefault = Common.AppCore.ProductName.ToUpper() + " WARNING: ";
    private static readonly string TaskMessageDefault = Common.AppCore.ProductName.ToUpper() + " TASK: ";

    /// <summary>
    /// Each key string names the stored entry. Changing a key makes its getter look up a different
    /// entry, so values saved under the old key stop being read.
    /// </summary>
    private const string HeaderFilesPrefixKey = "add_to_top_of_header_files";

    /// <summary>
    /// Getter passes "" as the fallback. Setter makes any non-empty value end with CRLF: "x" is
    /// stored as "x\r\n", "x\r\n" is stored unchanged, and "" stays empty. A null value throws at
    /// value.Length.
    /// </summary>
    public static string HeaderFilesPrefix
    {
        get { return Common.AppSettings.GetString(HeaderFilesPrefixKey, ""); }
        set
        {
            if (value.Length == 0 || value.EndsWith("\r\n"))
                Common.AppSettings.SetString(HeaderFilesPrefixKey, value);
            else
                Common.AppSettings.SetString(HeaderFilesPrefixKey, value + "\r\n");
        }
    }

    private const string CppFilesPrefixKey = "add_to_top_of_.cpp_files";

    /// <summary>
    /// Same CRLF normalization as HeaderFilesPrefix, stored under its own key.
    /// </summary>
    public static string CppFilesPrefix
    {
        get { return Common.AppSettings.GetString(CppFilesPrefixKey, ""); }
        set
        {
            if (value.Length == 0 || value.EndsWith("\r\n"))
                Common.AppSettings.SetString(CppFilesPrefixKey, value);
            else
                Common.AppSettings.SetString(CppFilesPrefixKey, value + "\r\n");
        }
    }

    private const string FilesPrefixKey = "add_to_top_of_files";

    /// <summary>
    /// Same CRLF normalization again, under a third key.
    /// </summary>
    public static string FilesPrefix
    {
        get { return Common.AppSettings.GetString(FilesPrefixKey, ""); }
        set
        {
            if (value.Length == 0 || value.EndsWith("\r\n"))
                Common.AppSettings.SetString(FilesPrefixKey, value);
            else
                Common.AppSettings.SetString(FilesPrefixKey, value + "\r\n");
        }
    }

    private const string IncludeLineNumbersCompareCodeKey = "include_line_numbers_compare_code";

    public static bool IncludeLineNumbersCompareCode
    {
        get { return Common.AppSettings.GetBool(IncludeLineNumbersCompareCodeKey, false); }
        set { Common.AppSettings.SetBool(IncludeLineNumbersCompareCodeKey, value); }
    }

    private const string SynchronizeCompareCodeScrollingKey = "synchronize_compare_code_scrolling";

    public static bool SynchronizeCompareCodeScrolling
    {
        get { return Common.AppSettings.GetBool(SynchronizeCompareCodeScrollingKey, false); }
        set { Common.AppSettings.SetBool(SynchronizeCompareCodeScrollingKey, value); }
    }

    private const string SynchronizeSnippetConversionScrollingKey = "synchronize_snippet_conversion_scrolling";

    public static bool SynchronizeSnippetConversionScrolling
    {
        get { return Common.AppSettings.GetBool(SynchronizeSnippetConversionScrollingKey, false); }
        set { Common.AppSettings.SetBool(SynchronizeSnippetConversionScrollingKey, value); }
    }

    private const string SlashNLineEndingsKey = "slash_n_line_endings";

    public static bool SlashNLineEndings
    {
        get { return Common.AppSettings.GetBool(SlashNLineEndingsKey, false); }
        set { Common.AppSettings.SetBool(SlashNLineEndingsKey, value); }
    }

    private const string CopyNonCodeFilesKey = "copy_non_code_files_in_folder_conversion";

    public static bool CopyNonCodeFilesInFolderConversion
    {
        get { return Common.AppSettings.GetBool(CopyNonCodeFilesKey, false); }
        set { Common.AppSettings.SetBool(CopyNonCodeFilesKey, value); }
    }

    private const string NoteMessageKey = "note_message";

    /// <summary>
    /// The setter never stores an empty message: "" is replaced by NoteMessageDefault. The getter
    /// falls back to that default when nothing is stored, so callers can append message text
    /// without an empty check.
    /// </summary>
    public static string NoteMessage
    {
        get { return Common.AppSettings.GetString(NoteMessageKey, NoteMessageDefault); }
        set
        {
            if (value.Length > 0)
                Common.AppSettings.SetString(NoteMessageKey, value);
            else
                Common.AppSettings.SetString(NoteMessageKey, NoteMessageDefault);
        }
    }

    private const string WarningMessageKey = "warning_message";

    /// <summary>
    /// Same empty-to-default rule as NoteMessage, using WarningMessageDefault.
    /// </summary>
    public static string WarningMessage
    {
        get { return Common.AppSettings.GetString(WarningMessageKey, WarningMessageDefault); }
        set
        {
            if (value.Length > 0)
                Common.AppSettings.SetString(WarningMessageKey, value);
            else
                Common.AppSettings.SetString(WarningMessageKey, WarningMessageDefault);
        }
    }

    private const string TaskMessageKey = "task_message";

    /// <summary>
    /// Same empty-to-default rule as NoteMessage, using TaskMessageDefault.
    /// </summary>
    public static string TaskMessage
    {
        get { return Common.AppSettings.GetString(TaskMessageKey, TaskMessageDefault); }
        set
        {
            if (value.Length > 0)
                Common.AppSettings.SetString(TaskMessageKey, value);
            else
                Common.AppSettings.SetString(TaskMessageKey, TaskMessageDefault);
        }
    }

    private const string OmitFromConversionTagKey = "omit_from_conversion_tag";

    public static string OmitFromConversionTag
    {
        get { return Common.AppSettings.GetString(OmitFromConversionTagKey, ""); }

        // Setter rebuilds a ';'-separated list after whitespace removal, dropping empty items and
        // items equal to ".". Example after whitespace removal: "a;;b;." splits into
        // ["a","","b","."]. "a" gives "a;", "" is skipped, "b" gives "a;b;" because it is not the
        // last item, "." is skipped, and TrimEnd gives "a;b".
        set
        {
            string omitUnformatted = value;
            omitUnformatted = TextUtil.RemoveWhitespace(omitUnformatted);

            if (omitUnformatted.Length > 0)
            {
                string[] items = omitUnformatted.Split(';');
                omitUnformatted = "";
                for (int index = 0; index < items.Length; index++)
                {
                    items[index] = items[index].Trim();
                    if (items[index].Length > 0 && items[index] != ".")
                    {
                        omitUnformatted += items[index];
                        // The separator is added whenever another item follows, even one that is
                        // then dropped; the TrimEnd below removes the trailing ';' this leaves.
                        if (index < items.Length - 1)
                            omitUnformatted += ";";
                    }
                }
                omitUnformatted = omitUnformatted.TrimEnd(';');
            }
            Common.AppSettings.SetString(OmitFromConversionTagKey, omitUnformatted);
        }
    }

    private const string CopyUnconvertedKey = "copy_unconverted";

    /// <summary>
    /// Same list cleanup as OmitFromConversionTag, stored under its own key.
    /// </summary>
    public static string CopyUnconverted
    {
        get { return Common.AppSettings.GetString(CopyUnconvertedKey, ""); }

        set
        {
            string omitUnformatted = value;
            omitUnformatted = TextUtil.RemoveWhitespace(omitUnformatted);

            if (omitUnformatted.Length > 0)
            {
                string[] items = omitUnformatted.Split(';');
                omitUnformatted = "";
                for (int index = 0; index < items.Length; index++)
                {
                    items[index] = items[index].Trim();
                    if (items[index].Length > 0 && items[index] != ".")
                    {
                        omitUnformatted += items[index];
                        if (index < items.Length - 1)
                            omitUnformatted += ";";
                    }
                }
                omitUnformatted = omitUnformatted.TrimEnd(';');
            }
            Common.AppSettings.SetString(CopyUnconvertedKey, omitUnformatted);
        }
    }

    private const string TabSizeKey = "tab_size";

    /// <summary>
    /// Default 4. The setter stores the size and passes it to CodeStyle.SetIndent in the same step.
    /// CodeStyle.Indent is the unit every breaker in this class adds to continuation lines.
    /// </summary>
    public static int TabSize
    {
        get { return Common.AppSettings.GetInt(TabSizeKey, 4); }

        set
        {
            Common.AppSettings.SetInt(TabSizeKey, value);
            CodeStyle.SetIndent(value);
        }
    }

    private const string LeadingWhiteSpaceTabsKey = "leading_white_space_tabs";

    /// <summary>
    /// The default depends on the current language: false for Python, true for the others. A stored
    /// value overrides either default.
    /// </summary>
    public static bool LeadingWhiteSpaceTabs
    {
        get
        {
            if (Common.AppCore.IsPython)
                return Common.AppSettings.GetBool(LeadingWhiteSpaceTabsKey, false);
            else
                return Common.AppSettings.GetBool(LeadingWhiteSpaceTabsKey, true);
        }
        set { Common.AppSettings.SetBool(LeadingWhiteSpaceTabsKey, value); }
    }

    /// <summary>
    /// An empty name is rejected before Scanner.IsValidIdentifierName is consulted.
    /// </summary>
    public static bool IsValidIdentifierName(string identifier)
    {
        if (identifier.Length == 0 || !Scanner.IsValidIdentifierName(identifier))
            return false;
        return true;
    }

    private const string RenamingTokenKey = "renaming_token";
    private const string DefaultRenamingToken = "_Conflict";

    internal static string GetRenamedIdentifier(string identifier, bool isMember, IdentifierKind kind = IdentifierKind.None)
    {
        string name;
        if (UseRenamingSuffix)
        {
            name = identifier + RenamingToken;
            if (name.StartsWith("@", StringComparison.Ordinal))
                name = name[1..];
        }
        else
        {
            if (identifier.StartsWith("@", StringComparison.Ordinal))
                name = RenamingToken + identifier[1..];
            else
                name = RenamingToken + identifier;
        }

        // Field and None get only the token step. Local is resolved without isMember because
        // TryResolveLocalConflict takes no such argument.
        if (kind != IdentifierKind.None)
        {
            if (kind == IdentifierKind.Type)
            {
                if (Code.CaseInsensitiveReplacer.TryResolveTypeConflict(name, isMember, out string converted))
                    name = converted;
            }
            else if (kind == IdentifierKind.Method)
            {
                if (Code.CaseInsensitiveReplacer.TryResolveMethodConflict(name, isMember, out string converted2))
                    name = converted2;
            }
            else if (kind == IdentifierKind.Local)
            {
                if (Code.CaseInsensitiveReplacer.TryResolveLocalConflict(name, out string converted3))
                    name = converted3;
            }
        }

        return name;
    }

    /// <summary>
    /// Setting "" stores DefaultRenamingToken instead, so GetRenamedIdentifier always has a
    /// non-empty token to add once the value is set through this property.
    /// </summary>
    public static string RenamingToken
    {
        get { return Common.AppSettings.GetString(RenamingTokenKey, DefaultRenamingToken); }

        set
        {
            string renamingToken = value;
            if (renamingToken.Length == 0)
                renamingToken = DefaultRenamingToken;

            Common.AppSettings.SetString(RenamingTokenKey, renamingToken);
        }
    }

    private const string RenamingSuffixKey = "renaming_suffix";

    /// <summary>
    /// Default true, which selects the suffix form in GetRenamedIdentifier.
    /// </summary>
    public static bool UseRenamingSuffix
    {
        get { return Common.AppSettings.GetBool(RenamingSuffixKey, true); }
        set { Common.AppSettings.SetBool(RenamingSuffixKey, value); }
    }

    /// <summary>
    /// With rename set, it renames newName if that is non-empty and originalName otherwise, as a
    /// Method. Without rename it returns newName as given, so an empty newName yields "" and
    /// originalName is never returned.
    /// </summary>
    public static string GetMethodName(string originalName, string newName, bool isMember, bool rename)
    {
        if (rename)
        {
            if (newName.Length > 0)
                return GetRenamedIdentifier(newName, isMember, IdentifierKind.Method);
            else
                return GetRenamedIdentifier(originalName, isMember, IdentifierKind.Method);
        }
        else
        {
            if (newName.Length > 0)
                return newName;
            else
                return "";
        }
    }

    /// <summary>
    /// Same choice as GetMethodName, always with isMember false and the Local kind.
    /// </summary>
    public static string GetLocalName(string originalName, string newName, bool rename)
    {
        if (rename)
        {
            if (newName.Length > 0)
                return GetRenamedIdentifier(newName, false, IdentifierKind.Local);
            else
                return GetRenamedIdentifier(originalName, false, IdentifierKind.Local);
        }
        else
        {
            if (newName.Length > 0)
                return newName;
            else
                return "";
        }
    }

    /// <summary>
    /// Same choice as GetMethodName, with the Field kind. GetRenamedIdentifier has no resolver
    /// branch for Field, so only the token is added.
    /// </summary>
    public static string GetFieldName(string originalName, string newName, bool isMember, bool rename)
    {
        if (rename)
        {
            if (newName.Length > 0)
                return GetRenamedIdentifier(newName, isMember, IdentifierKind.Field);
            else
                return GetRenamedIdentifier(originalName, isMember, IdentifierKind.Field);
        }
        else
        {
            if (newName.Length > 0)
                return newName;
            else
                return "";
        }
    }

    private const string BreakStringConcatenationKey = "break_string_concatenation";

    public static bool BreakStringConcatenation
    {
        get { return Common.AppSettings.GetBool(BreakStringConcatenationKey, false); }
        set { Common.AppSettings.SetBool(BreakStringConcatenationKey, value); }
    }

    private const string BreakStringConcatenationOperatorAtStartKey = "break_string_concatenation_with_operator_at_start";

    public static bool BreakStringConcatenationOperatorAtStart
    {
        get { return Common.AppSettings.GetBool(BreakStringConcatenationOperatorAtStartKey, true); }
        set { Common.AppSettings.SetBool(BreakStringConcatenationOperatorAtStartKey, value); }
    }

    private const string BreakStringConcatenationMinimumLineLengthKey = "break_string_concatenation_minimum_line_length";

    /// <summary>
    /// Compared with &gt;= in BreakStringConcatenationLine: with the default 30, a line of 30
    /// characters is eligible and one of 29 is not.
    /// </summary>
    public static int BreakStringConcatenationMinimumLineLength
    {
        get { return Common.AppSettings.GetInt(BreakStringConcatenationMinimumLineLengthKey, 30); }
        set { Common.AppSettings.SetInt(BreakStringConcatenationMinimumLineLengthKey, value); }
    }

    /// <summary>
    /// Shows how the given concatenation settings would format a sample line without keeping them.
    /// It saves the three stored values, writes the arguments through the setters, runs FormatLine,
    /// joins the resulting lines with "\r\n", and writes the saved values back.
    /// </summary>
    public static string GetStringConcatenationPreview(bool breakConcatenation, bool operatorAtStart, int minimumLineLength)
    {
        string tempStr;
        // The sample uses the concatenation operator and statement ending of the current language.
        if (Common.AppCore.IsVisualBasic)
            tempStr = "test = \"literal1\" & \"literal2\" & \"literal3\" & \"literal4\" & \"literal5\"";
        else if (Common.AppCore.IsPython)
            tempStr = "test = \"literal1\" + \"literal2\" + \"literal3\" + \"literal4\" + \"literal5\"";
        else
            tempStr = "test = \"literal1\" + \"literal2\" + \"literal3\" + \"literal4\" + \"literal5\";";
        // tempArr holds the sample at index 0 so that FormatLine, called with lineIndex 0, inserts
        // split-off lines from index 1 onward. tempArr[0] keeps the unbroken sample, so the join
        // loop starts at 1 and begins with tempStr, the shortened first line.
        var tempArr = new List<string> { tempStr };
        bool tempBoolean = BreakStringConcatenation;
        bool tempBoolean2 = BreakStringConcatenationOperatorAtStart;
        int tempInteger = BreakStringConcatenationMinimumLineLength;

        // These setters write to AppSettings, so the preview values are the stored ones while
        // FormatLine runs. The restore steps below run only if FormatLine returns normally.
        BreakStringConcatenation = breakConcatenation;
        BreakStringConcatenationOperatorAtStart = operatorAtStart;
        BreakStringConcatenationMinimumLineLength = minimumLineLength;
        FormatLine(ref tempStr, tempArr, 0);
        // The string breaker puts its continuation lines into tempStr itself, so they appear here
        // even when tempArr gains no entries.
        string formattedCode = tempStr;
        for (int line = 1; line < tempArr.Count; line++)
            formattedCode += "\r\n" + tempArr[line];
        BreakStringConcatenation = tempBoolean;
        BreakStringConcatenationOperatorAtStart = tempBoolean2;
        BreakStringConcatenationMinimumLineLength = tempInteger;

        return formattedCode;
    }

    private const string BreakControlStructuresKey = "break_control_structures";

    public static bool BreakControlStructures
    {
        get { return Common.AppSettings.GetBool(BreakControlStructuresKey, false); }
        set { Common.AppSettings.SetBool(BreakControlStructuresKey, value); }
    }

    private const string BreakControlStructuresLogicalOpsAtStartKey = "break_control_structures_logical_ops_at_start";

    public static bool BreakControlStructuresLogicalOpsAtStart
    {
        get { return Common.AppSettings.GetBool(BreakControlStructuresLogicalOpsAtStartKey, true); }
        set { Common.AppSettings.SetBool(BreakControlStructuresLogicalOpsAtStartKey, value); }
    }

    private const string BreakControlStructuresFirstConditionOnNewLineKey = "break_control_structures_first_condition_on_new_line";

    public static bool BreakControlStructuresFirstConditionOnNewLine
    {
        get { return Common.AppSettings.GetBool(BreakControlStructuresFirstConditionOnNewLineKey, false); }
        set { Common.AppSettings.SetBool(BreakControlStructuresFirstConditionOnNewLineKey, value); }
    }

    private const string BreakControlStructuresClosingParenthesisOnNewLineKey = "break_control_structures_closing_parenthesis_on_new_line";

    public static bool BreakControlStructuresClosingParenthesisOnNewLine
    {
        get { return Common.AppSettings.GetBool(BreakControlStructuresClosingParenthesisOnNewLineKey, false); }
        set { Common.AppSettings.SetBool(BreakControlStructuresClosingParenthesisOnNewLineKey, value); }
    }

    private const string BreakControlStructuresIndentClosingParenthesisKey = "break_control_structures_indent_closing_parenthesis";

    public static bool BreakControlStructuresIndentClosingParenthesis
    {
        get { return Common.AppSettings.GetBool(BreakControlStructuresIndentClosingParenthesisKey, true); }
        set { Common.AppSettings.SetBool(BreakControlStructuresIndentClosingParenthesisKey, value); }
    }

    private const string BreakControlStructuresMinimumConditionsKey = "break_control_structures_minimum_conditions";

    /// <summary>
    /// Counts conditions, not operators: "a &amp;&amp; b" has 2 and "a &amp;&amp; b || c" has 3,
    /// counting only operators at the top level of the condition parentheses.
    /// </summary>
    public static int BreakControlStructuresMinimumConditions
    {
        get { return Common.AppSettings.GetInt(BreakControlStructuresMinimumConditionsKey, 2); }
        set { Common.AppSettings.SetInt(BreakControlStructuresMinimumConditionsKey, value); }
    }

    private const string BreakControlStructuresMinimumLineLengthKey = "break_control_structures_minimum_line_length";

    public static int BreakControlStructuresMinimumLineLength
    {
        get { return Common.AppSettings.GetInt(BreakControlStructuresMinimumLineLengthKey, 20); }
        set { Common.AppSettings.SetInt(BreakControlStructuresMinimumLineLengthKey, value); }
    }

    private const string BreakControlStructuresRequireBothConditionsKey = "break_control_structures_require_both_conditions";

    /// <summary>
    /// Decides how the two minimums combine in BreakControlStructure. With the defaults (true, 20,
    /// 2), a line needs at least 20 characters and at least 2 conditions. With false, the line
    /// breaks if it has at least MinimumConditions conditions, or if it has at least 20 characters
    /// and more than one condition.
    /// </summary>
    public static bool BreakControlStructuresRequireBothConditions
    {
        get { return Common.AppSettings.GetBool(BreakControlStructuresRequireBothConditionsKey, true); }
        set { Common.AppSettings.SetBool(BreakControlStructuresRequireBothConditionsKey, value); }
    }

    /// <summary>
    /// Same save, set, format and restore pattern as GetStringConcatenationPreview, for the four
    /// control-structure settings it takes. The first-condition and closing-parenthesis settings
    /// keep their stored values during the preview.
    /// </summary>
    public static string GetVisualBasicControlStructurePreview(bool breakStructures, bool logicalOpsAtStart, int minimumConditions, int minimumLineLength)
    {
        string tempStr = "If One AndAlso Two Then";
        var tempArr = new List<string> { tempStr };
        bool tempBoolean = BreakControlStructures;
        bool tempBoolean2 = BreakControlStructuresLogicalOpsAtStart;
        int tempInteger = BreakControlStructuresMinimumConditions;
        int tempInteger2 = BreakControlStructuresMinimumLineLength;

        BreakControlStructures = breakStructures;
        BreakControlStructuresLogicalOpsAtStart = logicalOpsAtStart;
        BreakControlStructuresMinimumConditions = minimumConditions;
        BreakControlStructuresMinimumLineLength = minimumLineLength;
        FormatLine(ref tempStr, tempArr, 0);
        string formattedCode = tempStr;
        for (int line = 1; line < tempArr.Count; line++)
            formattedCode += "\r\n" + tempArr[line];
        BreakControlStructures = tempBoolean;
        BreakControlStructuresLogicalOpsAtStart = tempBoolean2;
        BreakControlStructuresMinimumConditions = tempInteger;
        BreakControlStructuresMinimumLineLength = tempInteger2;

        return formattedCode;
    }

    /// <summary>
    /// Same save, set, format and restore pattern, covering all seven control-structure settings
    /// the Python layout uses.
    /// </summary>
    public static string GetPythonControlStructurePreview(bool breakStructures, bool logicalOpsAtStart, bool firstConditionOnNewLine, bool closingParenthesisOnNewLine, bool indentClosingParenthesis, int minimumConditions, int minimumLineLength)
    {
        string tempStr = "if condition1 and condition2:";
        var tempArr = new List<string> { tempStr };
        bool tempBoolean = BreakControlStructures;
        bool tempBoolean2 = BreakControlStructuresLogicalOpsAtStart;
        bool tempBoolean3 = BreakControlStructuresFirstConditionOnNewLine;
        bool tempBoolean4 = BreakControlStructuresClosingParenthesisOnNewLine;
        bool tempBoolean5 = BreakControlStructuresIndentClosingParenthesis;
        int tempInteger = BreakControlStructuresMinimumConditions;
        int tempInteger2 = BreakControlStructuresMinimumLineLength;

        BreakControlStructures = breakStructures;
        BreakControlStructuresLogicalOpsAtStart = logicalOpsAtStart;
        BreakControlStructuresFirstConditionOnNewLine = firstConditionOnNewLine;
        BreakControlStructuresClosingParenthesisOnNewLine = closingParenthesisOnNewLine;
        BreakControlStructuresIndentClosingParenthesis = indentClosingParenthesis;
        BreakControlStructuresMinimumConditions = minimumConditions;
        BreakControlStructuresMinimumLineLength = minimumLineLength;
        FormatLine(ref tempStr, tempArr, 0);
        string formattedCode = tempStr;
        for (int line = 1; line < tempArr.Count; line++)
            formattedCode += "\r\n" + tempArr[line];
        BreakControlStructures = tempBoolean;
        BreakControlStructuresLogicalOpsAtStart = tempBoolean2;
        BreakControlStructuresFirstConditionOnNewLine = tempBoolean3;
        BreakControlStructuresClosingParenthesisOnNewLine = tempBoolean4;
        BreakControlStructuresIndentClosingParenthesis = tempBoolean5;
        BreakControlStructuresMinimumConditions = tempInteger;
        BreakControlStructuresMinimumLineLength = tempInteger2;

        return formattedCode;
    }

    /// <summary>
    /// Same pattern and the same seven settings as the Python preview, on a C-style sample.
    /// </summary>
    public static string GetControlStructurePreview(bool breakStructures, bool logicalOpsAtStart, bool firstConditionOnNewLine, bool closingParenthesisOnNewLine, bool indentClosingParenthesis, int minimumConditions, int minimumLineLength)
    {
        string tempStr = "if (condition1 && condition2)";
        var tempArr = new List<string> { tempStr };
        bool tempBoolean = BreakControlStructures;
        bool tempBoolean2 = BreakControlStructuresLogicalOpsAtStart;
        bool tempBoolean3 = BreakControlStructuresFirstConditionOnNewLine;
        bool tempBoolean4 = BreakControlStructuresClosingParenthesisOnNewLine;
        bool tempBoolean5 = BreakControlStructuresIndentClosingParenthesis;
        int tempInteger = BreakControlStructuresMinimumConditions;
        int tempInteger2 = BreakControlStructuresMinimumLineLength;

        BreakControlStructures = breakStructures;
        BreakControlStructuresLogicalOpsAtStart = logicalOpsAtStart;
        BreakControlStructuresFirstConditionOnNewLine = firstConditionOnNewLine;
        BreakControlStructuresClosingParenthesisOnNewLine = closingParenthesisOnNewLine;
        BreakControlStructuresIndentClosingParenthesis = indentClosingParenthesis;
        BreakControlStructuresMinimumConditions = minimumConditions;
        BreakControlStructuresMinimumLineLength = minimumLineLength;
        FormatLine(ref tempStr, tempArr, 0);
        string formattedCode = tempStr;
        for (int line = 1; line < tempArr.Count; line++)
            formattedCode += "\r\n" + tempArr[line];
        BreakControlStructures = tempBoolean;
        BreakControlStructuresLogicalOpsAtStart = tempBoolean2;
        BreakControlStructuresFirstConditionOnNewLine = tempBoolean3;
        BreakControlStructuresClosingParenthesisOnNewLine = tempBoolean4;
        BreakControlStructuresIndentClosingParenthesis = tempBoolean5;
        BreakControlStructuresMinimumConditions = tempInteger;
        BreakControlStructuresMinimumLineLength = tempInteger2;

        return formattedCode;
    }

    private const string BreakMethodDeclarationsKey = "break_method_declarations_on_parameters";

    public static bool BreakMethodDeclarations
    {
        get { return Common.AppSettings.GetBool(BreakMethodDeclarationsKey, false); }
        set { Common.AppSettings.SetBool(BreakMethodDeclarationsKey, value); }
    }

    private const string BreakMethodDeclarationsFirstItemOnNewLineKey = "break_method_declarations_first_item_on_new_line";

    public static bool BreakMethodDeclarationsFirstItemOnNewLine
    {
        get { return Common.AppSettings.GetBool(BreakMethodDeclarationsFirstItemOnNewLineKey, false); }
        set { Common.AppSettings.SetBool(BreakMethodDeclarationsFirstItemOnNewLineKey, value); }
    }

    private const string BreakMethodDeclarationsClosingParenthesisOnNewLineKey = "break_method_declarations_closing_parenthesis_on_new_line";

    public static bool BreakMethodDeclarationsClosingParenthesisOnNewLine
    {
        get { return Common.AppSettings.GetBool(BreakMethodDeclarationsClosingParenthesisOnNewLineKey, false); }
        set { Common.AppSettings.SetBool(BreakMethodDeclarationsClosingParenthesisOnNewLineKey, value); }
    }

    private const string BreakMethodDeclarationsIndentClosingParenthesisKey = "break_method_declarations_indent_closing_parenthesis";

    public static bool BreakMethodDeclarationsIndentClosingParenthesis
    {
        get { return Common.AppSettings.GetBool(BreakMethodDeclarationsIndentClosingParenthesisKey, true); }
        set { Common.AppSettings.SetBool(BreakMethodDeclarationsIndentClosingParenthesisKey, value); }
    }

    private const string BreakMethodDeclarationsMaximumCharactersPerLineKey = "break_method_declarations_maximum_characters_per_line";

    public static int BreakMethodDeclarationsMaximumCharactersPerLine
    {
        get
        {
            if (Common.AppCore.IsPython)
                return Common.AppSettings.GetInt(BreakMethodDeclarationsMaximumCharactersPerLineKey, 20);
            else
                return Common.AppSettings.GetInt(BreakMethodDeclarationsMaximumCharactersPerLineKey, 30);
        }
        set { Common.AppSettings.SetInt(BreakMethodDeclarationsMaximumCharactersPerLineKey, value); }
    }

    private const string BreakMethodDeclarationsMinimumItemsKey = "break_method_declarations_minimum_items";

    public static int BreakMethodDeclarationsMinimumItems
    {
        get { return Common.AppSettings.GetInt(BreakMethodDeclarationsMinimumItemsKey, 2); }
        set { Common.AppSettings.SetInt(BreakMethodDeclarationsMinimumItemsKey, value); }
    }

    /// <summary>
    /// Same save, set, format and restore pattern for the six declaration settings. Each sample has
    /// two typed parameters, so parameterArr has two items when BreakMethodDeclaration examines it.
    /// </summary>
    public static string GetMethodDeclarationPreview(bool breakDeclarations, bool firstItemOnNewLine, bool closingParenthesisOnNewLine, bool indentClosingParenthesis, int minimumItems, int maximumCharactersPerLine)
    {
        string tempStr;
        if (Common.AppCore.IsVisualBasic)
            tempStr = "Sub method(parameterOne As Foo, parameterTwo As Bar)";
        else if (Common.AppCore.IsPython)
            tempStr = "def method(parameterOne, parameterTwo):";
        else
            tempStr = "void method(Foo parameterOne, Bar parameterTwo)";
        var tempArr = new List<string> { tempStr };
        bool tempBoolean = BreakMethodDeclarations;
        bool tempBoolean2 = BreakMethodDeclarationsFirstItemOnNewLine;
        bool tempBoolean3 = BreakMethodDeclarationsClosingParenthesisOnNewLine;
        bool tempBoolean4 = BreakMethodDeclarationsIndentClosingParenthesis;
        int tempInteger = BreakMethodDeclarationsMinimumItems;
        int tempInteger2 = BreakMethodDeclarationsMaximumCharactersPerLine;

        BreakMethodDeclarations = breakDeclarations;
        BreakMethodDeclarationsFirstItemOnNewLine = firstItemOnNewLine;
        BreakMethodDeclarationsClosingParenthesisOnNewLine = closingParenthesisOnNewLine;
        BreakMethodDeclarationsIndentClosingParenthesis = indentClosingParenthesis;
        BreakMethodDeclarationsMinimumItems = minimumItems;
        BreakMethodDeclarationsMaximumCharactersPerLine = maximumCharactersPerLine;
        FormatLine(ref tempStr, tempArr, 0);
        string formattedCode = tempStr;
        for (int line = 1; line < tempArr.Count; line++)
            formattedCode += "\r\n" + tempArr[line];
        BreakMethodDeclarations = tempBoolean;
        BreakMethodDeclarationsFirstItemOnNewLine = tempBoolean2;
        BreakMethodDeclarationsClosingParenthesisOnNewLine = tempBoolean3;
        BreakMethodDeclarationsIndentClosingParenthesis = tempBoolean4;
        BreakMethodDeclarationsMinimumItems = tempInteger;
        BreakMethodDeclarationsMaximumCharactersPerLine = tempInteger2;

        return formattedCode;
    }

    private const string BreakMethodCallsKey = "break_method_calls_on_arguments";

    public static bool BreakMethodCalls
    {
        get { return Common.AppSettings.GetBool(BreakMethodCallsKey, false); }
        set { Common.AppSettings.SetBool(BreakMethodCallsKey, value); }
    }

    private const string BreakMethodCallsFirstItemOnNewLineKey = "break_method_calls_first_item_on_new_line";

    public static bool BreakMethodCallsFirstItemOnNewLine
    {
        get { return Common.AppSettings.GetBool(BreakMethodCallsFirstItemOnNewLineKey, false); }
        set { Common.AppSettings.SetBool(BreakMethodCallsFirstItemOnNewLineKey, value); }
    }

    private const string BreakMethodCallsClosingParenthesisOnNewLineKey = "break_method_calls_closing_parenthesis_on_new_line";

    public static bool BreakMethodCallsClosingParenthesisOnNewLine
    {
        get { return Common.AppSettings.GetBool(BreakMethodCallsClosingParenthesisOnNewLineKey, false); }
        set { Common.AppSettings.SetBool(BreakMethodCallsClosingParenthesisOnNewLineKey, value); }
    }

    private const string BreakMethodCallsIndentClosingParenthesisKey = "break_method_calls_indent_closing_parenthesis";

    public static bool BreakMethodCallsIndentClosingParenthesis
    {
        get { return Common.AppSettings.GetBool(BreakMethodCallsIndentClosingParenthesisKey, true); }
        set { Common.AppSettings.SetBool(BreakMethodCallsIndentClosingParenthesisKey, value); }
    }

    private const string BreakMethodCallsMaximumCharactersPerLineKey = "break_method_calls_maximum_characters_per_line";

    public static int BreakMethodCallsMaximumCharactersPerLine
    {
        get { return Common.AppSettings.GetInt(BreakMethodCallsMaximumCharactersPerLineKey, 30); }
        set { Common.AppSettings.SetInt(BreakMethodCallsMaximumCharactersPerLineKey, value); }
    }

    private const string BreakMethodCallsMinimumItemsKey = "break_method_calls_minimum_items";

    public static int BreakMethodCallsMinimumItems
    {
        get { return Common.AppSettings.GetInt(BreakMethodCallsMinimumItemsKey, 2); }
        set { Common.AppSettings.SetInt(BreakMethodCallsMinimumItemsKey, value); }
    }

    /// <summary>
    /// Same pattern for the six call settings. The samples differ only in the trailing ';', which
    /// BreakMethodCall carries over as endCondition.
    /// </summary>
    public static string GetMethodCallPreview(bool breakCalls, bool firstItemOnNewLine, bool closingParenthesisOnNewLine, bool indentClosingParenthesis, int minimumItems, int maximumCharactersPerLine)
    {
        string tempStr;
        if (Common.AppCore.IsVisualBasic || Common.AppCore.IsPython)
            tempStr = "method(methodArgumentOne, methodArgumentTwo)";
        else
            tempStr = "method(methodArgumentOne, methodArgumentTwo);";
        var tempArr = new List<string> { tempStr };
        bool tempBoolean = BreakMethodCalls;
        bool tempBoolean2 = BreakMethodCallsFirstItemOnNewLine;
        bool tempBoolean3 = BreakMethodCallsClosingParenthesisOnNewLine;
        bool tempBoolean4 = BreakMethodCallsIndentClosingParenthesis;
        int tempInteger = BreakMethodCallsMinimumItems;
        int tempInteger2 = BreakMethodCallsMaximumCharactersPerLine;

        BreakMethodCalls = breakCalls;
        BreakMethodCallsFirstItemOnNewLine = firstItemOnNewLine;
        BreakMethodCallsClosingParenthesisOnNewLine = closingParenthesisOnNewLine;
        BreakMethodCallsIndentClosingParenthesis = indentClosingParenthesis;
        BreakMethodCallsMinimumItems = minimumItems;
        BreakMethodCallsMaximumCharactersPerLine = maximumCharactersPerLine;
        FormatLine(ref tempStr, tempArr, 0);
        string formattedCode = tempStr;
        for (int line = 1; line < tempArr.Count; line++)
            formattedCode += "\r\n" + tempArr[line];
        BreakMethodCalls = tempBoolean;
        BreakMethodCallsFirstItemOnNewLine = tempBoolean2;
        BreakMethodCallsClosingParenthesisOnNewLine = tempBoolean3;
        BreakMethodCallsIndentClosingParenthesis = tempBoolean4;
        BreakMethodCallsMinimumItems = tempInteger;
        BreakMethodCallsMaximumCharactersPerLine = tempInteger2;

        return formattedCode;
    }

    /// <summary>
    /// Breaks one line of code. The caller passes the text of codeLines[lineIndex] by ref and takes
    /// back the shortened first line; further lines are inserted into codeLines after lineIndex.
    /// </summary>
    internal static void FormatLine(ref string line, List<string> codeLines, int lineIndex)
    {
        // This is decided before any breaker runs, because BreakMethodDeclaration shortens the
        // line and the "def " test must still apply to the call breaker afterwards.
        bool pythonMethodDeclaration = Common.AppCore.IsPython && line.TrimStart().StartsWith("def ");
        // A comment at the end of the code is no part of it: it is broken with none of it, and
        // stays whole at the end of the last line the code is broken into.
        string comment = "";
        // Because the loop runs only while i > 0, a "//" at column 0 ends the search and the line
        // is kept whole. A "//" inside a literal, or with only blanks before it, is passed over
        // and the search moves to the next one.
        for (int i = line.IndexOf("//", StringComparison.Ordinal); i > 0; i = line.IndexOf("//", i + 2, StringComparison.Ordinal))
        {
            if (!TextScanner.IsInsideLiteral(line, i) && line[..i].Trim().Length > 0)
            {
                comment = line[i..];
                line = line[..i].TrimEnd();
                break;
            }
        }
        // The count before breaking tells afterwards how many lines the breakers inserted.
        int count = codeLines.Count;
        BreakControlStructure(ref line, codeLines, lineIndex);
        BreakMethodDeclaration(ref line, codeLines, lineIndex, pythonMethodDeclaration);
        BreakMethodCall(ref line, codeLines, lineIndex, pythonMethodDeclaration);
        BreakStringConcatenationLine(ref line, codeLines, lineIndex);
        if (comment.Length == 0)
            return;
        // The comment goes on the entry at lineIndex plus the number of inserted lines. With
        // lineIndex 5 and codeLines growing from 10 to 13 entries, that is codeLines[8].
        if (codeLines.Count > count)
            codeLines[lineIndex + codeLines.Count - count] += " " + comment;
        else
            line += " " + comment;
    }

    /// <summary>
    /// Splits an if, else-if, while or do-while condition at its top-level &amp;&amp; and ||
    /// operators into one line per condition. The opening line stays in line, the rest are inserted
    /// after lineIndex, and nothing changes when the count and length limits are not met.
    /// </summary>
    private static void BreakControlStructure(ref string line, List<string> codeLines, int lineIndex)
    {
        int lines = lineIndex;
        // With RequireBothConditions set, a line shorter than the minimum length is rejected here
        // before any scanning.
        if (BreakControlStructures && (!BreakControlStructuresRequireBothConditions || line.Length >= BreakControlStructuresMinimumLineLength))
        {
            if (line.Contains("&&") || line.Contains("||"))
            {
                string compactLine = TextUtil.RemoveWhitespace(line);
                // Whitespace is removed first so that "else if (" and "} while (" match as
                // "elseif(" and "}while(".
                if (compactLine.StartsWith("if(", StringComparison.Ordinal) || compactLine.StartsWith("elseif(", StringComparison.Ordinal) || compactLine.StartsWith("while(", StringComparison.Ordinal) || compactLine.StartsWith("}while(", StringComparison.Ordinal))
                {
                    // The first '(' is taken as the opener of the condition. If it has no closing
                    // ')' on this line, the condition continues on another line and the line is
                    // left as it is.
                    int callArgsPosition = line.IndexOf('(');
                    if (Brackets.FindClosing(line, callArgsPosition) == -1)
                        return;
                    // A do-while tail starts with '}', which is one extra character before the
                    // condition. The depth check below measures such a line with that brace
                    // removed.
                    // so is the tail of a do-while on a line of its own, which ends with ';'
                    bool doWhileBrace = compactLine.StartsWith("}while(", StringComparison.Ordinal);
                    bool doWhile = doWhileBrace || compactLine.StartsWith("while(", StringComparison.Ordinal) && compactLine.EndsWith(");", StringComparison.Ordinal);
                    var conditions = new List<string>();
                    int startOfCondition = 0;
                    // One condition exists before any operator is found; each top-level operator
                    // adds one.
                    int conditionsCount = 1;
                    string firstCondition = "";
                    string indentation = TextScanner.GetIndentation(line);
                    int position = 0;
                    // The first search starts at index 2. Later searches start two past the last
                    // hit, which skips the second character of an operator already handled.
                    while ((position = line.IndexOfAny(new[] { '&', '|' }, position + 2)) > -1)
                    {
                        if (Common.AppCore.CancelRequested)
                            return;
                        // A '&' or '|' in the last column cannot start a two-character operator.
                        if (position + 1 >= line.Length)
                            break;
                        if ((line[position] == '&' && line[position + 1] == '&') || (line[position] == '|' && line[position + 1] == '|'))
                        {
                            // Only operators at parenthesis depth 1, inside the condition's own
                            // parentheses, split the line; in "if (a && (b || c))" only the &&
                            // counts.
                            if ((!doWhileBrace && Brackets.GetParenthesisDepth(line, position) == 1) || (doWhileBrace && Brackets.GetParenthesisDepth(line.Trim()[1..], position) == 1))
                            {
                                conditionsCount++;
                                // The first operator decides what stays on the opening line. With
                                // FirstConditionOnNewLine only the keyword and '(' stay, and the
                                // first condition becomes an inserted line; otherwise the first
                                // condition stays beside the '('.
                                if (conditionsCount == 2)
                                {
                                    if (BreakControlStructuresFirstConditionOnNewLine)
                                    {
                                        firstCondition = line[..(callArgsPosition + 1)];
                                        if (BreakControlStructuresLogicalOpsAtStart)
                                            conditions.Add(indentation + CodeStyle.Indent + line[(callArgsPosition + 1)..position].TrimEnd());
                                        else
                                            conditions.Add(indentation + CodeStyle.Indent + line[(callArgsPosition + 1)..(position + 2)].TrimStart().TrimEnd());
                                    }
                                    else
                                    {
                                        if (BreakControlStructuresLogicalOpsAtStart)
                                            firstCondition = line[..position].TrimEnd();
                                        else
                                            firstCondition = line[..(position + 2)];
                                    }
                                }
                                else
                                {
                                    // Each later operator closes off the previous segment. Example
                                    // with LogicalOpsAtStart and RequireBothConditions off, for
                                    // "if (a && b && c)": the operators sit at 6 and 11,
                                    // line[6..10] gives "&& b", the last segment is "&& c)", and
                                    // the result is "if (a", then indented "&& b", then indented
                                    // "&& c)".
                                    if (BreakControlStructuresLogicalOpsAtStart)
                                        conditions.Add(indentation + CodeStyle.Indent + line[startOfCondition..(position - 1)].TrimEnd());
                                    else
                                        conditions.Add(indentation + CodeStyle.Indent + line[(startOfCondition + 2)..(1 + position + 2)].TrimStart().TrimEnd());
                                }

                                startOfCondition = position;
                            }
                        }
                    }

                    // Same rule as described at BreakControlStructuresRequireBothConditions, now
                    // with the real condition count.
                    if ((BreakControlStructuresRequireBothConditions && line.Length >= BreakControlStructuresMinimumLineLength && conditionsCount >= BreakControlStructuresMinimumConditions) || (!BreakControlStructuresRequireBothConditions && ((line.Length >= BreakControlStructuresMinimumLineLength && conditionsCount > 1) || conditionsCount >= BreakControlStructuresMinimumConditions)))
                    {
                        // Lines are inserted one after another right after lineIndex, keeping
                        // condition order.
                        foreach (string condition in conditions)
                        {
                            lines++;
                            codeLines.Insert(lines, condition);
                        }

                        // The last condition runs from the last top-level operator, or from the
                        // '(' if none was found, to the end of the line, including the closing ')'
                        // and anything after it.
                        string lastCondition;
                        if (BreakControlStructuresLogicalOpsAtStart)
                            lastCondition = indentation + CodeStyle.Indent + line[startOfCondition..];
                        else
                            lastCondition = indentation + CodeStyle.Indent + line[(startOfCondition + 2)..].TrimStart().TrimEnd();

                        bool colonNeeded = false;
                        bool semicolonNeeded = false;

                        // The tail after the condition is removed here and put back after the ')'
                        // below. A plain ')' is dropped, "){" drops back to the last ')' and
                        // re-adds " {", and a do-while ending in ';' re-adds ";".
                        if (lastCondition.EndsWith(')'))
                            lastCondition = lastCondition[..^1];
                        else if (TextUtil.RemoveWhitespace(lastCondition).EndsWith("){", StringComparison.Ordinal))
                        {
                            int lastBraceIndex = lastCondition.LastIndexOf(')');
                            lastCondition = lastCondition[..lastBraceIndex];
                            colonNeeded = true;
                        }
                        else if (doWhile && lastCondition.EndsWith(';'))
                        {
                            int lastBraceIndex = lastCondition.LastIndexOf(')');
                            lastCondition = lastCondition[..lastBraceIndex];
                            semicolonNeeded = true;
                        }

                        line = firstCondition;
                        // Either the ')' goes on its own line, indented one level when
                        // IndentClosingParenthesis is set, or it is appended to the last
                        // condition.
                        if (BreakControlStructuresClosingParenthesisOnNewLine)
                        {
                            lines++;
                            codeLines.Insert(lines, lastCondition);
                            lines++;
                            codeLines.Insert(lines, indentation + (BreakControlStructuresIndentClosingParenthesis ? CodeStyle.Indent : "") + ")" + (semicolonNeeded ? ";" : "") + (colonNeeded ? " {" : ""));
                        }
                        else
                        {
                            lines++;
                            codeLines.Insert(lines, lastCondition + ")" + (semicolonNeeded ? ";" : "") + (colonNeeded ? " {" : ""));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Breaks a method declaration's parameter list across lines, packing as many parameters per
    /// line as BreakMethodDeclarationsMaximumCharactersPerLine allows. line keeps the text up to
    /// the '(', plus the first parameter in the second layout, and the remaining lines are inserted
    /// after lineIndex.
    /// </summary>
    private static void BreakMethodDeclaration(ref string line, List<string> codeLines, int lineIndex, bool pythonMethodDeclaration)
    {
        // Strictly longer than the limit: with the non-Python default of 30, a 30-character line
        // is left whole.
        if (BreakMethodDeclarations && line.Length > BreakMethodDeclarationsMaximumCharactersPerLine)
        {
            int position = -1;
            // Each '(' that TextScanner.IndexOfCode finds is tried in turn, and the search
            // continues in line as shortened by any earlier break.
            while ((position = TextScanner.IndexOfCode(line, '(', position + 1)) > -1)
            {
                if (Common.AppCore.CancelRequested)
                    return;
                // lines restarts at lineIndex for every '(', so the lines produced for a later
                // parenthesis are inserted directly after the current line, ahead of those
                // inserted earlier.
                int lines = lineIndex;
                int endParamsPosition = Brackets.FindClosing(line, position);
                if (endParamsPosition > -1)
                {
                    string parameters = Brackets.GetContents(line, position, endParamsPosition);
                    if (parameters.Length > 0)
                    {
                        // Splitting uses top-level commas only, so "Dictionary<int, string> map"
                        // stays one item when SplitTopLevel treats the angle brackets as nesting.
                        string[] parameterArr = TextScanner.SplitTopLevel(parameters, ',', false);
                        // Python lines qualify only when the line starts with "def ". Other
                        // languages qualify when the first item parses as a parameter declaration,
                        // which is what keeps calls out of this method and in BreakMethodCall.
                        if (pythonMethodDeclaration || (!Common.AppCore.IsPython && IsParameterDeclaration(parameterArr[0])))
                        {
                            // At least two items are needed whatever MinimumItems says, since one
                            // parameter has nothing to split.
                            if (parameterArr.Length > 1 && parameterArr.Length >= BreakMethodDeclarationsMinimumItems)
                            {
                                string indentation = TextScanner.GetIndentation(line);
                                // Whatever follows the ')', such as " {", ":" or ";", is carried
                                // to the line that gets the closing parenthesis.
                                string endCondition = line[(endParamsPosition + 1)..];
                                if (BreakMethodDeclarationsFirstItemOnNewLine)
                                {
                                    line = line[..(position + 1)];
                                    string paramLine = "";
                                    for (int paramIndex = 0; paramIndex < parameterArr.Length; paramIndex++)
                                    {
                                        if (paramLine.Length > 0)
                                            paramLine += ", ";
                                        paramLine += parameterArr[paramIndex].Trim();
                                        // A line is flushed at the last item, or when adding ", "
                                        // and the next item would exceed the limit. With limit 30,
                                        // "Foo parameterOne" plus ", Bar parameterTwo" is 34
                                        // characters, so each parameter gets its own line. The
                                        // length of the indentation is not counted.
                                        if (paramIndex + 1 >= parameterArr.Length || (paramLine + ", " + parameterArr[paramIndex + 1].Trim()).Length > BreakMethodDeclarationsMaximumCharactersPerLine)
                                        {
                                            lines++;
                                            if (paramIndex == parameterArr.Length - 1)
                                            {
                                                if (BreakMethodDeclarationsClosingParenthesisOnNewLine)
                                                {
                                                    // Python continuation lines get two indent units
                                                    // here, one more than other languages.
                                                    if (Common.AppCore.IsPython)
                                                        codeLines.Insert(lines, indentation + CodeStyle.Indent + CodeStyle.Indent + paramLine);
                                                    else
                                                        codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine);
                                                    lines++;
                                                    if (BreakMethodDeclarationsIndentClosingParenthesis)
                                                    {
                                                        if (Common.AppCore.IsPython)
                                                            codeLines.Insert(lines, indentation + CodeStyle.Indent + CodeStyle.Indent + ")" + endCondition);
                                                        else
                                                            codeLines.Insert(lines, indentation + CodeStyle.Indent + ")" + endCondition);
                                                    }
                                                    else
                                                        codeLines.Insert(lines, indentation + ")" + endCondition);
                                                }
                                                else
                                                {
                                                    if (Common.AppCore.IsPython)
                                                        codeLines.Insert(lines, indentation + CodeStyle.Indent + CodeStyle.Indent + paramLine + ")" + endCondition);
                                                    else
                                                        codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine + ")" + endCondition);
                                                }
                                            }
                                            else
                                            {
                                                if (Common.AppCore.IsPython)
                                                    codeLines.Insert(lines, indentation + CodeStyle.Indent + CodeStyle.Indent + paramLine + ",");
                                                else
                                                    codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine + ",");
                                            }

                                            // paramLine is reset only when items remain, so after
                                            // the loop it still holds the final line's items.
                                            if (paramIndex + 1 < parameterArr.Length)
                                                paramLine = "";
                                        }
                                    }
                                }
                                else
                                {
                                    // In this layout Python continuation lines are aligned with
                                    // spaces to the column just after the '('. The width is
                                    // measured before line is cut below. Other languages use one
                                    // indent unit instead.
                                    string indentation2;
                                    if (Common.AppCore.IsPython)
                                        indentation2 = TextScanner.Repeat(line[..(position + 1)].Length, " ");
                                    else
                                        indentation2 = "";
                                    // The first parameter stays on the opening line with its
                                    // comma, and packing restarts at the second item.
                                    line = line[..(position + 1)] + parameterArr[0].Trim() + ",";
                                    string paramLine = "";
                                    for (int paramIndex = 1; paramIndex < parameterArr.Length; paramIndex++)
                                    {
                                        if (paramLine.Length > 0)
                                            paramLine += ", ";
                                        paramLine += parameterArr[paramIndex].Trim();
                                        if (paramIndex + 1 >= parameterArr.Length || (paramLine + ", " + parameterArr[paramIndex + 1].Trim()).Length > BreakMethodDeclarationsMaximumCharactersPerLine)
                                        {
                                            lines++;
                                            if (paramIndex == parameterArr.Length - 1)
                                            {
                                                if (BreakMethodDeclarationsClosingParenthesisOnNewLine)
                                                {
                                                    if (Common.AppCore.IsPython)
                                                        codeLines.Insert(lines, indentation2 + paramLine);
                                                    else
                                                        codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine);
                                                    lines++;
                                                    if (BreakMethodDeclarationsIndentClosingParenthesis)
                                                    {
                                                        if (Common.AppCore.IsPython)
                                                            codeLines.Insert(lines, indentation2 + ")" + endCondition);
                                                        else
                                                            codeLines.Insert(lines, indentation + CodeStyle.Indent + ")" + endCondition);
                                                    }
                                                    else
                                                        codeLines.Insert(lines, indentation + ")" + endCondition);
                                                }
                                                else
                                                {
                                                    if (Common.AppCore.IsPython)
                                                        codeLines.Insert(lines, indentation2 + paramLine + ")" + endCondition);
                                                    else
                                                        codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine + ")" + endCondition);
                                                }
                                            }
                                            else
                                            {
                                                if (Common.AppCore.IsPython)
                                                    codeLines.Insert(lines, indentation2 + paramLine + ",");
                                                else
                                                    codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine + ",");
                                            }

                                            if (paramIndex + 1 < parameterArr.Length)
                                                paramLine = "";
                                        }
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
    /// Breaks a method call's argument list with the same packing and closing-parenthesis rules as
    /// BreakMethodDeclaration, using the BreakMethodCalls settings. It has no Python column
    /// alignment. It sees the line as BreakMethodDeclaration left it, so its length check applies
    /// to the possibly shortened line.
    /// </summary>
    private static void BreakMethodCall(ref string line, List<string> codeLines, int lineIndex, bool pythonMethodDeclaration)
    {
        if (BreakMethodCalls && line.Length > BreakMethodCallsMaximumCharactersPerLine)
        {
            int position = -1;
            while ((position = TextScanner.IndexOfCode(line, '(', position + 1)) > -1)
            {
                if (Common.AppCore.CancelRequested)
                    return;
                int lines = lineIndex;
                int endParamsPosition = Brackets.FindClosing(line, position);
                if (endParamsPosition > -1)
                {
                    string parameters = Brackets.GetContents(line, position, endParamsPosition);
                    if (parameters.Length > 0)
                    {
                        string[] parameterArr = TextScanner.SplitTopLevel(parameters, ',', false);
                        // This is the reverse of the declaration test: Python lines that do not
                        // start with "def ", or non-Python lines whose first item is not a
                        // parameter declaration. A given parenthesis is handled by at most one of
                        // the two methods.
                        if ((Common.AppCore.IsPython && !pythonMethodDeclaration) || (!Common.AppCore.IsPython && !IsParameterDeclaration(parameterArr[0])))
                        {
                            if (parameterArr.Length > 1 && parameterArr.Length >= BreakMethodCallsMinimumItems)
                            {
                                string indentation = TextScanner.GetIndentation(line);
                                string endCondition = line[(endParamsPosition + 1)..];
                                if (BreakMethodCallsFirstItemOnNewLine)
                                {
                                    line = line[..(position + 1)];
                                    string paramLine = "";
                                    for (int paramIndex = 0; paramIndex < parameterArr.Length; paramIndex++)
                                    {
                                        if (paramLine.Length > 0)
                                            paramLine += ", ";
                                        paramLine += parameterArr[paramIndex].Trim();
                                        // Same packing rule as in declarations. With limit 30,
                                        // "methodArgumentOne" plus ", methodArgumentTwo" is 36
                                        // characters, so the two preview arguments land on
                                        // separate lines.
                                        if (paramIndex + 1 >= parameterArr.Length || (paramLine + ", " + parameterArr[paramIndex + 1].Trim()).Length > BreakMethodCallsMaximumCharactersPerLine)
                                        {
                                            lines++;
                                            if (paramIndex == parameterArr.Length - 1)
                                            {
                                                if (BreakMethodCallsClosingParenthesisOnNewLine)
                                                {
                                                    codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine);
                                                    lines++;
                                                    if (BreakMethodCallsIndentClosingParenthesis)
                                                        codeLines.Insert(lines, indentation + CodeStyle.Indent + ")" + endCondition);
                                                    else
                                                        codeLines.Insert(lines, indentation + ")" + endCondition);
                                                }
                                                else
                                                    codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine + ")" + endCondition);
                                            }
                                            else
                                                codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine + ",");

                                            if (paramIndex + 1 < parameterArr.Length)
                                                paramLine = "";
                                        }
                                    }
                                }
                                else
                                {
                                    // The first argument stays beside the '(' with its comma, and
                                    // the loop packs the rest starting from the second item.
                                    line = line[..(position + 1)] + parameterArr[0].Trim() + ",";
                                    string paramLine = "";
                                    for (int paramIndex = 1; paramIndex < parameterArr.Length; paramIndex++)
                                    {
                                        if (paramLine.Length > 0)
                                            paramLine += ", ";
                                        paramLine += parameterArr[paramIndex].Trim();
                                        if (paramIndex + 1 >= parameterArr.Length || (paramLine + ", " + parameterArr[paramIndex + 1].Trim()).Length > BreakMethodCallsMaximumCharactersPerLine)
                                        {
                                            lines++;
                                            if (paramIndex == parameterArr.Length - 1)
                                            {
                                                if (BreakMethodCallsClosingParenthesisOnNewLine)
                                                {
                                                    codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine);
                                                    lines++;
                                                    if (BreakMethodCallsIndentClosingParenthesis)
                                                        codeLines.Insert(lines, indentation + CodeStyle.Indent + ")" + endCondition);
                                                    else
                                                        codeLines.Insert(lines, indentation + ")" + endCondition);
                                                }
                                                else
                                                    codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine + ")" + endCondition);
                                            }
                                            else
                                                codeLines.Insert(lines, indentation + CodeStyle.Indent + paramLine + ",");

                                            if (paramIndex + 1 < parameterArr.Length)
                                                paramLine = "";
                                        }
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
    /// Splits a line at each '+' that joins two string literals. Unlike the other breakers, it adds
    /// no entries to codeLines: each continuation is appended to line after "\r\n", so one entry
    /// comes to hold several physical lines.
    /// </summary>
    private static void BreakStringConcatenationLine(ref string line, List<string> codeLines, int lineIndex)
    {
        if (BreakStringConcatenation && line.Length >= BreakStringConcatenationMinimumLineLength)
        {
            int position = 0;
            // The search starts at index 1 and stops on -1 or 0, so a '+' in column 0 is never
            // split. Only '+' is searched, not a '&' concatenation.
            while ((position = TextScanner.IndexOfCode(line, '+', position + 1)) > 0)
            {
                if (Common.AppCore.CancelRequested)
                    return;
                if (position + 1 >= line.Length)
                    break;
                // Only a '+' that TextScanner.CharAhead and CharBehind report as having '"' on
                // both sides splits the line, so string-plus-variable joins stay intact.
                if (TextScanner.CharAhead(line, position + 1) == '"' && TextScanner.CharBehind(line, position - 1) == '"')
                {
                    string operatorAndQuotes;
                    // With the operator at the start, "s = \"a\" + \"b\";" leaves "s = \"a\"" on
                    // the current line and moves "+ \"b\";" to an indented continuation. Otherwise
                    // the '+' stays at the end of the current line and the continuation begins at
                    // "\"b\";".
                    if (BreakStringConcatenationOperatorAtStart)
                    {
                        operatorAndQuotes = line[position..];
                        line = line[..position].TrimEnd();
                    }
                    else
                    {
                        operatorAndQuotes = line[(position + 1)..].TrimStart();
                        line = line[..(position + 1)];
                    }

                    // The indentation is taken from line after the cut, so every continuation gets
                    // the indentation of the line's start plus one unit.
                    string indentation = TextScanner.GetIndentation(line);
                    line = line + "\r\n" + TextScanner.FormatContinuationLine(indentation + CodeStyle.Indent + operatorAndQuotes);
                    // The search resumes from the old offset. With the operator at the start, this
                    // finds the same '+', now in the continuation; otherwise it finds the '+' left
                    // at the line end. The next IndexOfCode call then starts one past it.
                    position = line.IndexOf('+', position);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether one split item reads as "Type name". The two method breakers use it to tell
    /// declarations from calls.
    /// </summary>
    private static bool IsParameterDeclaration(string parameter)
    {
        // Visual Basic needs only " As " in the item, with spaces on both sides.
        if (Common.AppCore.IsVisualBasic)
            return parameter.IndexOf(" As ") > -1;
        else
        {
            string possibleName = Scanner.ReadNameBackwards(parameter, -1);
            // A name must be read from the end of the item, and something must come before it. It
            // must also match the fully qualified identifier read the same way, so a dotted tail
            // read as one identifier does not count as a bare name.
            if (possibleName.Length > 0 && possibleName.Length < parameter.Length && possibleName == Scanner.ReadFullyQualifiedIdentifierBackwards(parameter, -1))
            {
                // The name's first whole-word occurrence marks where the type text ends.
                int nameStart = TextScanner.IndexOfWord(parameter, possibleName, 0, true);
                string possibleFullType = parameter[..nameStart].TrimEnd();
                // For C++, trailing '*', '&' and spaces are trimmed, so "char *p" leaves the type
                // "char".
                if (Common.AppCore.IsCPlusPlus)
                    possibleFullType = possibleFullType.TrimEnd(new[] { '*', '&', ' ' });

                // An array suffix is dropped when its '[' is found after column 0, so "int[]
                // values" checks "int".
                if (possibleFullType.EndsWith(']'))
                {
                    int braceStart = Brackets.FindOpening(possibleFullType, possibleFullType.Length - 1);
                    if (braceStart > 0)
                        possibleFullType = possibleFullType[..braceStart].TrimEnd();
                }

                // Generic arguments are dropped in the same way, so "List<int> items" checks
                // "List".
                if (possibleFullType.EndsWith('>'))
                {
                    int bracketStart = Brackets.FindOpeningAngle(possibleFullType, possibleFullType.Length - 1);
                    if (bracketStart > 0)
                        possibleFullType = possibleFullType[..bracketStart].TrimEnd();
                }

                // What is left must be one valid identifier, so a multi-word type or an operator
                // expression before the name does not qualify.
                return Scanner.IsValidIdentifierName(possibleFullType);
            }

            return false;
        }
    }
}
