/// <summary>
/// What the reference analysis knows of a method; HasParameters is derived from the parameter count
/// rather than passed in.
/// </summary>
internal sealed class MethodDescription
{
    public string _g608 { get; }
    public bool IsFunction { get; }
    public bool IsConstructor { get; }
    public bool IsProperty { get; }
    public bool _g612 { get; }
    public bool HasParameters { get; }
    public int ParameterCount { get; }
    public int RequiredParameterCount { get; }
    public bool HasParamArray { get; }
    public bool IsGeneric { get; }

    public MethodDescription(string text, bool isFunction, bool isConstructor, bool isProperty,
        int parameterCount, int requiredParameterCount, bool hasParamArray, bool fifthOption, bool isGeneric)
    {
        _g608 = text;
        IsFunction = isFunction;
        IsConstructor = isConstructor;
        IsProperty = isProperty;
        _g612 = fifthOption;
        ParameterCount = parameterCount;
        RequiredParameterCount = requiredParameterCount;
        HasParamArray = hasParamArray;
        IsGeneric = isGeneric;
        // In the modes gated by these two flags a parameter count of -1 also counts as having
        // parameters, so -1 gives true there and false otherwise; zero and other negatives are
        // always false.
        if (AppCore.SourceIsCpp || AppCore.SourceIsVB)
            HasParameters = parameterCount > 0 || parameterCount == -1;
        else
            HasParameters = parameterCount > 0;
    }
}
