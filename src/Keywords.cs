/*
 * Holds the word lists used to classify identifiers during conversion: named string properties for
 * single keywords, and sets that tell whether a word is reserved in the source or target language,
 * names a primitive type, or is a query-expression keyword. All data is static, built once when
 * the type is first used, and the sets are only read afterwards.
 */
using System.Collections.Generic;
using EvteTo;

internal static class Keywords
{
    /// <summary>
    /// Each property returns the same literal on every read. The properties are separate from the
    /// sets below, so adding one here does not make IsKeyword recognise the word.
    /// </summary>
    public static string Abstract { get; } = "abstract";
    public static string Auto { get; } = "auto";
    public static string Base { get; } = "base";
    public static string Break { get; } = "break";
    public static string Case { get; } = "case";
    public static string Catch { get; } = "catch";
    public static string Class { get; } = "class";
    public static string Const { get; } = "const";
    public static string Continue { get; } = "continue";
    public static string Default { get; } = "default";
    public static string Do { get; } = "do";
    public static string Else { get; } = "else";
    /// <summary>
    /// Holds two words joined by one space, so it never equals a single word checked against the
    /// sets.
    /// </summary>
    public static string ElseIf { get; } = "else if";
    public static string Enum { get; } = "enum";
    public static string Extends { get; } = "extends";
    public static string Extern { get; } = "extern";
    public static string False { get; } = "false";
    public static string Final { get; } = "final";
    public static string Finally { get; } = "finally";
    public static string For { get; } = "for";
    public static string Foreach { get; } = "foreach";
    public static string Get { get; } = "get";
    public static string Goto { get; } = "goto";
    public static string If { get; } = "if";
    public static string Implements { get; } = "implements";
    public static string Interface { get; } = "interface";
    public static string Internal { get; } = "internal";
    public static string Namespace { get; } = "namespace";
    public static string New { get; } = "new";
    public static string Null { get; } = "null";
    public static string Nullptr { get; } = "nullptr";
    public static string Operator { get; } = "operator";
    public static string Out { get; } = "out";
    public static string Override { get; } = "override";
    public static string Package { get; } = "package";
    public static string Private { get; } = "private";
    public static string Protected { get; } = "protected";
    public static string Public { get; } = "public";
    public static string Readonly { get; } = "readonly";
    public static string Ref { get; } = "ref";
    public static string Return { get; } = "return";
    public static string Sealed { get; } = "sealed";
    public static string Set { get; } = "set";
    public static string Static { get; } = "static";
    public static string Struct { get; } = "struct";
    public static string Super { get; } = "super";
    public static string Switch { get; } = "switch";
    public static string This { get; } = "this";
    public static string Throw { get; } = "throw";
    public static string Throws { get; } = "throws";
    public static string True { get; } = "true";
    public static string Try { get; } = "try";
    public static string Using { get; } = "using";
    public static string Value { get; } = "value";
    public static string Var { get; } = "var";
    public static string Virtual { get; } = "virtual";
    public static string Void { get; } = "void";
    public static string While { get; } = "while";

    /// <summary>
    /// Uses the default string comparer, so lookups are ordinal and case-sensitive: "Class" or
    /// "NULL" are not found.
    /// </summary>
    private static readonly HashSet<string> javaWords = new()
    {
        "abstract", "assert", "boolean", "break", "byte", "case", "catch", "char", "class", "const", "continue",
        "default", "do", "double", "else", "enum", "extends", "final", "finally", "float", "for", "goto", "if",
        "implements", "import", "instanceof", "int", "interface", "long", "native", "new", "package", "private",
        "protected", "public", "return", "short", "static", "strictfp", "super", "switch", "synchronized", "this",
        "throw", "throws", "transient", "try", "void", "volatile", "while", "true", "false", "null"
    };

    /// <summary>
    /// Overlaps javaWords heavily. A word found in only one set, such as "foreach" here or
    /// "instanceof" there, still counts for IsKeyword, since that checks both.
    /// </summary>
    private static readonly HashSet<string> csharpWords = new()
    {
        "abstract", "as", "base", "bool", "checked", "decimal", "delegate", "event", "explicit", "extern", "fixed", "foreach",
        "implicit", "in", "internal", "is", "lock", "namespace", "object", "operator", "out", "override", "params",
        "readonly", "ref", "sbyte", "sealed", "sizeof", "stackalloc", "string", "struct", "typeof", "uint", "ulong",
        "unchecked", "unsafe", "ushort", "using", "virtual", "break", "byte", "case", "catch", "char", "class",
        "const", "continue", "default", "do", "double", "else", "enum", "false", "finally", "float", "for", "goto",
        "if", "int", "interface", "long", "new", "null", "private", "protected", "public", "return", "short",
        "static", "switch", "this", "throw", "true", "try", "void", "volatile", "while"
    };

    /// <summary>
    /// Mixes the names of both languages, for example Java "boolean" next to C# "bool". "string"
    /// and "object" are included too.
    /// </summary>
    private static readonly HashSet<string> primitiveTypes = new()
    {
        "boolean", "byte", "char", "short", "int", "long", "float", "double",
        "bool", "sbyte", "ushort", "uint", "ulong", "decimal", "string", "object"
    };

    /// <summary>
    /// Words of C# query clauses. "from" is not in csharpWords, so IsKeyword("from") is false while
    /// IsQueryKeyword("from") is true; "in" is in both.
    /// </summary>
    private static readonly HashSet<string> queryWords = new()
    {
        "from", "where", "select", "group", "into", "orderby", "join", "let", "in", "on", "equals", "by", "ascending", "descending"
    };

    /// <summary>
    /// Built with OrdinalIgnoreCase, unlike the other sets, so "where", "Where" and "WHERE" all
    /// match.
    /// </summary>
    private static readonly HashSet<string> vbQueryWords = new(System.StringComparer.OrdinalIgnoreCase)
    {
        "From", "Where", "Select", "Group", "By", "Into", "Order", "Join", "Let", "On", "Equals", "Aggregate", "Distinct", "Skip", "Take", "Ascending", "Descending"
    };

    /// <summary>A reserved word of the code scanned (Java) or written (C#).</summary>
    public static bool IsKeyword(string word) => IsSourceKeyword(word) || IsTargetKeyword(word);

    /// <summary>A reserved word of the source language, Java.</summary>
    public static bool IsSourceKeyword(string word) => javaWords.Contains(word);

    /// <summary>A reserved word of the target language, C#.</summary>
    public static bool IsTargetKeyword(string word) => csharpWords.Contains(word);

    /// <summary>A primitive type keyword of either language.</summary>
    public static bool IsPrimitiveType(string word) => primitiveTypes.Contains(word);

    /// <summary>
    /// Case-sensitive, so "Select" is not found here even though IsVBQueryKeyword accepts it.
    /// </summary>
    public static bool IsQueryKeyword(string word) => queryWords.Contains(word);

    public static bool IsVBQueryKeyword(string word) => vbQueryWords.Contains(word);
}
