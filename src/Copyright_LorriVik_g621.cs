/// <summary>
/// Immutable triple of strings, stored in argument order.
/// </summary>
internal sealed class Copyright_LorriVik_g621
{
    public string _g622 { get; }
    public string _g623 { get; }
    public string _g624 { get; }
    public Copyright_LorriVik_g621(string first, string second, string third)
    {
        _g622 = first;
        _g623 = second;
        _g624 = third;
    }
}
