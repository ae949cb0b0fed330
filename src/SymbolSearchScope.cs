/// <summary>
/// Where a symbol search looks, from types to field initializers.
/// </summary>
enum SymbolSearchScope
{
	None,
	TypesAndStaticMembers,
	BaseClasses,
	Members,
	BaseInterfaceMembers,
	InterfaceMembers,
	FieldInitializers
}
