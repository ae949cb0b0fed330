/// <summary>
/// Accessor name prefixes: Get, Set or Is, with None for no prefix.
/// </summary>
enum AccessorPrefix
{
	None,
	Get,
	Set,
	Is
}
