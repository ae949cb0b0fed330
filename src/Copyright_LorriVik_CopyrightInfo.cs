public sealed class Msg
{
    private readonly string _text;
    public ScanItemType Kind { get; }
    public bool _g635 { get; }
    public Msg(string text, ScanItemType kind, bool flag)
    {
        _text = text;
        Kind = kind;
        _g635 = flag;
    }
    public override string ToString()
    {
        return _text + " (" + Kind.ToString() + ")";
    }
    public string PrefixedText
    {
        get
        {
            switch (Kind)
            {
                case ScanItemType.Note:
                    return Options.ConverterOptions.NoteMessage + _text;
                case ScanItemType.Warning:
                    return Options.ConverterOptions.WarningMessage + _text;
                case ScanItemType.Task:
                    return Options.ConverterOptions.TaskMessage + _text;
                // Any other kind yields an empty string rather than the bare text.
                default:
                    return "";
            }
        }
    }
}

public static class CopyrightInfo
{
    private static string FirstYear(string productName)
    {
        switch (productName)
        {
            case "Java to Python Converter":
            case "C++ to Python Converter":
                return "2021";
            case "C# to Python Converter":
                return "2022";
            case "Instant C#":
            case "Instant VB":
                return "2003";
            case "C# to C++ Converter":
                return "2004";
            case "C++ to C# Converter":
            case "C++ to Java Converter":
                return "2006";
            case "Java to C++ Converter":
            case "Java to C# Converter":
            case "C# to Java Converter":
                return "2007";
            default:
                return "";
        }
    }
    private static string CurrentYear { get { return "2024"; } }
    public static string CopyrightYearRange(string productName)
    {
        // When the first year equals the current year, a single year is returned; otherwise the
        // result is "first - current". An unrecognized name gives an empty first year, so the
        // result then begins with " - ".
        if (FirstYear(productName) == CurrentYear)
            return CurrentYear;
        return FirstYear(productName) + " - " + CurrentYear;
    }
}
