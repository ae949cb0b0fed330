/// <summary>
/// Immutable four-string record; _g630 is computed from the fourth string.
/// </summary>
internal sealed class _g625
{
    public string Copyright_LorriVik_g626 { get; }
    public string _g627 { get; }
    public string _g628 { get; }
    public string _g629 { get; }
    public int _g630 { get; }
    public _g625(string first, string second, string third, string fourth)
    {
        Copyright_LorriVik_g626 = first;
        _g627 = second;
        _g628 = third;
        _g629 = fourth;

        // An empty fourth string leaves _g630 at its default of 0 without calling _g1213.
        if (fourth.Length > 0)
            _g630 = Util.GetTypeArgumentCount(fourth);
    }
}
