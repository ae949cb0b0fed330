/// <summary>
/// Naming conventions: lower and upper camel case, snake case, all caps.
/// </summary>
public enum NamingConvention
{
	LowerCamelCase,
	UpperCamelCase,
	SnakeCase,
	AllCaps,
	None
}
