/// <summary>
/// Variable scopes: local, class level or global.
/// </summary>
enum VariableScope
{
	Local,
	ClassLevel,
	Global
}
