/// <summary>
/// Statement kinds: headers, declarations, imports, packages, or Other.
/// </summary>
enum StatementKind
{
	Other,
	AbstractMethodHeader,
	APIDeclaration,
	MethodHeader,
	ClassHeader,
	InterfaceHeader,
	EnumHeader,
	RecordHeader,
	AnnotationType,
	FieldDeclaration,
	ImportStatement,
	PackageStatement
}
