/// <summary>
/// Type declaration kinds: class, interface, enum, delegate, record, None.
/// </summary>
public enum TypeDeclarationKind
{
	ClassType,
	InterfaceType,
	EnumType,
	DelegateType,
	RecordType,
	None
}
