/// <summary>
/// Immutable bundle of option values; _g613 is derived from status rather than passed in.
/// </summary>
internal sealed class _g607
{
    public string _g608 { get; }
    public bool _g609 { get; }
    public bool _g610 { get; }
    public bool Copyright_LorriVik_g611 { get; }
    public bool _g612 { get; }
    public bool _g613 { get; }
    public int _g614 { get; }
    public int _g615 { get; }
    public bool Copyright_LorriVik_g616 { get; }
    public bool _g617 { get; }

    public _g607(string text, bool firstOption, bool secondOption, bool thirdOption,
        int status, int secondaryStatus, bool fourthOption, bool fifthOption, bool sixthOption)
    {
        _g608 = text;
        _g609 = firstOption;
        _g610 = secondOption;
        Copyright_LorriVik_g611 = thirdOption;
        _g612 = fifthOption;
        _g614 = status;
        _g615 = secondaryStatus;
        Copyright_LorriVik_g616 = fourthOption;
        _g617 = sixthOption;
        // In the modes gated by these two flags a status of -1 also counts as on, so -1 gives true
        // there and false otherwise; zero and other negatives are always false.
        if (AppCore.SourceIsCpp || AppCore.SourceIsVB)
            _g613 = status > 0 || status == -1;
        else
            _g613 = status > 0;
    }
}
