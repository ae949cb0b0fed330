/// <summary>
/// Kinds of conversion notes, judged by the member names: Java constructs such as sealed types,
/// strictfp, anonymous inner classes, wildcard generics and interface default methods, and .NET
/// library members with no direct counterpart. Several pair a construct with what could not be
/// converted.
/// </summary>
public enum ConversionCommentType
{
	InvalidSyntax,
	InstanceOfOperatorPatternVariable,
	SealedInterface,
	NonSealedClass,
	ThisUsedInAnonymousInnerClass,
	Strictfp,
	AnonymousInnerClassCouldNotBeConverted,
	OriginalVariableMarkedFinal,
	TypesWithinEnumsAreNotConverted,
	GenericSuperConstraint,
	FinalCatchParameter,
	StaticInitializerButNoClass,
	EnumMemberValueSpecificClassBody,
	EnumMemberLambdaInConstructorCall,
	MethodReferenceConstructorSyntax,
	MethodReferenceArbitraryObjectSyntax,
	WildcardGenericsInConstructorParametersSimplified,
	RectangularArrayInitialization,
	IteratorContext,
	JavaFormatSpecifierCannotBeConverted,
	DotNetDoesNotAllowSettingFormatSpecifierMaximumStringWidth,
	MostJavaAnnotationsWillNotHaveDirectEquivalents,
	WildcardGenerics,
	MultiCatch,
	NonOrdinalEnumValueConstruction,
	EnumField,
	EnumMethod,
	WildcardGenericsInConstructorParameters,
	CannotDetermineWhichOverloadOfRemoveMethodIsUsed,
	JavaStreamCollectors,
	ListEqualsNotIdenticalToSequenceEqual,
	TypeFullNameNotEquivalentToJavaClassName,
	TypeFullNameNotEquivalentToJavaClassCanonicalName,
	EnumeratorsInDotNetDontAllowAlteringCollection,
	StackIndexing,
	NoDoNetStringBuilderReverse,
	NoDoNetLinkedListRemoveMethod,
	NoDoNetLinkedListTwoParameterAddMethod,
	NoDoNetDictionaryContainsValueMethod,
	MethodThrowsClause,
	IteratorRemove,
	RecordCompactConstructor,
	FinalParameter,
	SwitchExpressionNotConverted,
	NoEquivalentToInterfaceDefaultMethods,
	NoEquivalentToInterfacePrivateMethods,
	NoEquivalentToInterfaceStaticMethods,
	MembersCannotBeNamedSameAsEnclosingType,
	FieldNameConflictsWithMethodName,
	MethodNameConflictsWithOtherMethodName,
	ConstructorOutsideOfClass,
	ReplaceUnknownWithAppropriateDLLName,
	JavaImportStaticCouldNotBeConverted,
	LocalClass,
	LocalRecord,
	LibraryIsSpecifiedInDllImportAttribute,
	BaseClassFinalizer
}

/// <summary>
/// Kinds of naming conflicts: a member named like its enclosing type, a field named like a method
/// of the class, or a method named like a method whose name was changed; None means no conflict.
/// </summary>
enum NameConflictKind
{
	None,
	MemberSameNameAsEnclosingType,
	FieldSameNameAsClassMethod,
	MethodSameNameAsChangedMethodName
}
