/// <summary>
/// Member categories: fields, methods or properties, with None first.
/// </summary>
enum MemberCategory
{
	None,
	Fields,
	Methods,
	Properties
}
