/// <summary>
/// Initializer target kinds: list, dictionary or array.
/// </summary>
enum InitializerTargetType
{
	ListType,
	DictionaryType,
	ArrayType
}
