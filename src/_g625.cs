/// <summary>
/// Immutable four-string record; TypeArgumentCount is computed from the fourth string, a type
/// argument list.
/// </summary>
internal sealed class _g625
{
    public string Copyright_LorriVik_g626 { get; }
    public string _g627 { get; }
    public string _g628 { get; }
    public string TypeArguments { get; }
    public int TypeArgumentCount { get; }
    public _g625(string first, string second, string third, string typeArguments)
    {
        Copyright_LorriVik_g626 = first;
        _g627 = second;
        _g628 = third;
        TypeArguments = typeArguments;

        // An empty type argument list leaves TypeArgumentCount at its default of 0 without calling
        // GetTypeArgumentCount.
        if (typeArguments.Length > 0)
            TypeArgumentCount = Util.GetTypeArgumentCount(typeArguments);
    }
}
