/// <summary>
/// What a member access refers to: field, method, local, type, none.
/// </summary>
enum MemberAccessKind
{
	Field,
	Method,
	Local,
	Type,
	None
}
