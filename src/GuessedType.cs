/// <summary>
/// A guessed type: its name, its type arguments and its array suffix.
/// </summary>
internal sealed class GuessedType
{
    public string TypeName { get; }
    public string TypeArguments { get; }
    public string ArraySuffix { get; }
    public GuessedType(string typeName, string typeArguments, string arraySuffix)
    {
        TypeName = typeName;
        TypeArguments = typeArguments;
        ArraySuffix = arraySuffix;
    }
}
