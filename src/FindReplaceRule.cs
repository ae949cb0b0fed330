/// <summary>
/// Immutable record of one find-and-replace rule. It holds the find and replace text, the active
/// flag, whether the rule runs before or after conversion, and the switches for case, whole words,
/// comments, string literals and regular expressions.
/// </summary>
public sealed class FindReplaceRule
{
    private const string PostConversion = "Post-conversion";
    private const string PreConversion = "Pre-conversion";

    public string _find { get; }
    public string _replace { get; }
    public bool _active { get; }
    public bool _postConversion { get; }
    public string _timing { get; }
    public bool _matchCase { get; }
    public bool _matchWholeWord { get; }
    public bool _matchInComments { get; }
    public bool _matchInStringLiterals { get; }
    public bool _regex { get; }

    public FindReplaceRule(string find, string replace, bool active, bool postConversion, bool matchCase, bool matchWholeWord, bool matchInComments, bool matchInStringLiterals, bool regex)
    {
        _find = find;
        _replace = replace;
        _active = active;
        _postConversion = postConversion;
        // _timing is set only here from postConversion, so its label always agrees with
        // _postConversion.
        _timing = postConversion ? PostConversion : PreConversion;
        _matchCase = matchCase;
        _matchWholeWord = matchWholeWord;
        _matchInComments = matchInComments;
        _matchInStringLiterals = matchInStringLiterals;
        _regex = regex;
    }
}
