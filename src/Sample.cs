/// <summary>
/// Sample topics from annotations to switch expressions, with EOF listed last.
/// </summary>
public enum Sample
{
	Annotations,
	AnonymousInnerClasses,
	Collections,
	Enums,
	FileHandling,
	FunctionalInterfaces,
	GenericClasses,
	GenericMethods,
	Inheritance,
	Interfaces,
	PatternMatching,
	Records,
	SwitchExpressions,
	EOF
}
