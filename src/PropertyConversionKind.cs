/// <summary>
/// Property conversion kinds: interface, abstract or normal property.
/// </summary>
enum PropertyConversionKind
{
	InterfaceProperty,
	AbstractProperty,
	NormalProperty
}
