/*
 * Fills one dictionary that maps each converter diagnostic to its message text and kind. The
 * general notes and the shared Java messages go in first, then the Java-to-C# entries below. Each
 * entry is added with Add, so a key already placed by the two earlier calls, or a second call on
 * the same dictionary, throws an ArgumentException. Every message ends with a colon, and several
 * name the product through AppCore.ProductName, read when this method runs.
 */
using System.Collections.Generic;

internal static class InitializeMessageDictionaries
{
	/// <summary>
	/// The caller passes the dictionary and keeps it, reading the filled entries afterwards. It
	/// must not already hold any of these keys.
	/// </summary>
	public static void PopulateJavaConversionNotesDictionary(Dictionary<ConverterDiagnostic, Msg> conversionNoteMessages)
	{
		ConversionNotes.PopulateGeneralNotesDictionary(conversionNoteMessages);
		ConversionMessageDefinitions.AddJavaMessages(conversionNoteMessages);

		// The second argument classes each message as a Task, Note or Warning. Enum value bodies
		// and enum constructions with lambdas are reported rather than converted.
		conversionNoteMessages.Add(ConverterDiagnostic.EnumMemberValueSpecificClassBody, new Msg("Enum value-specific class bodies are not converted by " + AppCore.ProductName + ":", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.EnumMemberLambdaInConstructorCall, new Msg("Enum value constructions containing lambdas are not converted by " + AppCore.ProductName + ":", CodeDiagnostic.Task, false));
		// A Note rather than a Task: the block is still turned into a static constructor, and only
		// the enclosing class is missing.
		conversionNoteMessages.Add(ConverterDiagnostic.StaticInitializerButNoClass, new Msg("This static initializer block is converted to a static constructor, but there is no current class:", CodeDiagnostic.Note, false));
		conversionNoteMessages.Add(ConverterDiagnostic.RecordCompactConstructor, new Msg("The following record 'compact constructor' is not converted by " + AppCore.ProductName + ":", CodeDiagnostic.Task, false));
		// C# forbids a member whose name equals its enclosing type's name, while Java allows it,
		// hence this note.
		conversionNoteMessages.Add(ConverterDiagnostic.MembersCannotBeNamedSameAsEnclosingType, new Msg("Members cannot have the same name as their enclosing type:", CodeDiagnostic.Note, false));
		conversionNoteMessages.Add(ConverterDiagnostic.FieldNameConflictsWithMethodName, new Msg("Field name conflicts with a method name of the current type:", CodeDiagnostic.Note, false));
		conversionNoteMessages.Add(ConverterDiagnostic.MethodNameConflictsWithOtherMethodName, new Msg("Method name conflics with another method's changed name:", CodeDiagnostic.Note, false));
		// C# 7.2 'in' parameters are read-only references, the closest match to Java 'final'
		// parameters. Without that option the modifier is ignored and this warning is given.
		conversionNoteMessages.Add(ConverterDiagnostic.FinalParameter, new Msg("'final' parameters are ignored unless the option to convert to C# 7.2 'in' parameters is selected:", CodeDiagnostic.Warning, true));
		conversionNoteMessages.Add(ConverterDiagnostic.SwitchExpressionNotConverted, new Msg("The following 'switch expression' cannot be converted by " + AppCore.ProductName + ":", CodeDiagnostic.Task, false));
		// These three interface-method messages share one condition: they apply only while the
		// extended interface option is off.
		conversionNoteMessages.Add(ConverterDiagnostic.NoEquivalentToInterfaceDefaultMethods, new Msg("There is no equivalent in C# to Java default interface methods unless the C# 2019 extended interface option is selected:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.NoEquivalentToInterfacePrivateMethods, new Msg("There is no equivalent in C# to Java private interface methods unless the C# 2019 extended interface option is selected:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.NoEquivalentToInterfaceStaticMethods, new Msg("There is no equivalent in C# to Java static interface methods unless the C# 2019 extended interface option is selected:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.ConstructorOutsideOfClass, new Msg("The following constructor is declared outside of its associated class:", CodeDiagnostic.Warning, true));
		conversionNoteMessages.Add(ConverterDiagnostic.ReplaceUnknownWithAppropriateDLLName, new Msg("Replace 'unknown' with the appropriate dll name:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.JavaImportStaticCouldNotBeConverted, new Msg("This Java 'import static' statement cannot be converted to C#:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.LocalClass, new Msg("Local classes are not converted by " + AppCore.ProductName + ":", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.LocalRecord, new Msg("Local records are not converted by " + AppCore.ProductName + ":", CodeDiagnostic.Task, false));
		// C# names the native library inside the DllImport attribute rather than in a separate
		// call.
		conversionNoteMessages.Add(ConverterDiagnostic.LibraryIsSpecifiedInDllImportAttribute, new Msg("The library is specified in the 'DllImport' attribute for C#:", CodeDiagnostic.Task, false));
		// C# finalizers call the base class finalizer automatically, so an explicit base call has
		// nothing to map to.
		conversionNoteMessages.Add(ConverterDiagnostic.BaseClassFinalizer, new Msg("The base class finalizer method is automatically called in C#:", CodeDiagnostic.Note, false));
		conversionNoteMessages.Add(ConverterDiagnostic.IteratorContext, new Msg("Java iterators are only converted within the context of 'while' and 'for' loops:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.MethodReferenceConstructorSyntax, new Msg("Method reference constructor syntax is not converted by " + AppCore.ProductName + ":", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.MethodReferenceArbitraryObjectSyntax, new Msg("Method reference arbitrary object instance method syntax is not converted by " + AppCore.ProductName + ":", CodeDiagnostic.Task, false));
		// The text embeds the helper class name, so changing RectangularArrayHelper.ClassName
		// changes this message too. Java allocates every inner array of a multi-dimensional
		// creation at once, which plain C# jagged arrays do not.
		conversionNoteMessages.Add(ConverterDiagnostic.RectangularArrayInitialization, new Msg("The following call to the '" + RectangularArrayHelper.ClassName + "' helper class reproduces the rectangular array initialization that is automatic in Java:", CodeDiagnostic.Note, true));
		conversionNoteMessages.Add(ConverterDiagnostic.WildcardGenericsInConstructorParameters, new Msg("Wildcard generics in constructor parameters are not converted. Move the generic type parameter and constraint to the class header:", CodeDiagnostic.Task, true));
		conversionNoteMessages.Add(ConverterDiagnostic.WildcardGenericsInConstructorParametersSimplified, new Msg("Wildcard generics in method parameters are not converted:", CodeDiagnostic.Task, true));
		// These three enum messages name the complex-enum-to-class option as the way these cases
		// get converted.
		conversionNoteMessages.Add(ConverterDiagnostic.EnumField, new Msg("Enum fields are not converted by " + AppCore.ProductName + " unless you choose the option to convert complex enums to classes:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.EnumMethod, new Msg("Enum methods are not converted by " + AppCore.ProductName + " unless you choose the option to convert complex enums to classes:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.NonOrdinalEnumValueConstruction, new Msg("Non-ordinal enum value constructions are not converted by " + AppCore.ProductName + " unless you choose the option to convert complex enums to classes:", CodeDiagnostic.Task, false));
		// Java List.remove has overloads by index and by object, which cannot be told apart when
		// the argument type is not known.
		conversionNoteMessages.Add(ConverterDiagnostic.CannotDetermineWhichOverloadOfRemoveMethodIsUsed, new Msg("The overload of the 'remove' method cannot be determined:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.JavaStreamCollectors, new Msg("Most Java stream collectors are not converted by " + AppCore.ProductName + ":", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.MultiCatch, new Msg("The following Java 'multi-catch' could not be converted to a C# exception filter:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.ListEqualsNotIdenticalToSequenceEqual, new Msg("LINQ 'SequenceEqual' is not always identical to Java AbstractList 'equals':", CodeDiagnostic.Warning, true));
		conversionNoteMessages.Add(ConverterDiagnostic.WildcardGenerics, new Msg("Java wildcard generics have no direct equivalent in C#:", CodeDiagnostic.Warning, true));
		conversionNoteMessages.Add(ConverterDiagnostic.MostJavaAnnotationsWillNotHaveDirectEquivalents, new Msg("Most Java annotations will not have direct .NET equivalent attributes:", CodeDiagnostic.Task, true));
		// Type.FullName separates nested types with '+', while getName and getCanonicalName each
		// use their own separator, so each Java method gets its own warning.
		conversionNoteMessages.Add(ConverterDiagnostic.TypeFullNameNotEquivalentToJavaClassName, new Msg("The .NET Type.FullName property will not always yield results identical to the Java Class.getName method:", CodeDiagnostic.Warning, false));
		conversionNoteMessages.Add(ConverterDiagnostic.TypeFullNameNotEquivalentToJavaClassCanonicalName, new Msg("The .NET Type.FullName property will not always yield results identical to the Java Class.getCanonicalName method:", CodeDiagnostic.Warning, false));
		// Java ListIterator can add, set and remove during iteration, but changing a .NET
		// collection while enumerating it invalidates the enumerator.
		conversionNoteMessages.Add(ConverterDiagnostic.EnumeratorsInDotNetDontAllowAlteringCollection, new Msg("Unlike Java's ListIterator, enumerators in .NET do not allow altering the collection:", CodeDiagnostic.Warning, false));
		conversionNoteMessages.Add(ConverterDiagnostic.JavaFormatSpecifierCannotBeConverted, new Msg("The following line has a Java format specifier which cannot be directly translated to .NET:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.DotNetDoesNotAllowSettingFormatSpecifierMaximumStringWidth, new Msg(".NET does not allow setting maximum string width in format specifiers:", CodeDiagnostic.Task, true));
		conversionNoteMessages.Add(ConverterDiagnostic.NoDoNetStringBuilderReverse, new Msg("There is no .NET StringBuilder equivalent to the Java 'reverse' method:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.NoDoNetLinkedListRemoveMethod, new Msg("There is no .NET LinkedList equivalent to the Java 'remove' method:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.NoDoNetLinkedListTwoParameterAddMethod, new Msg("There is no .NET LinkedList equivalent to the 2-parameter Java 'add' method:", CodeDiagnostic.Task, false));
		// Java Stack allows indexed access through its list methods, while .NET Stack<T> has no
		// indexer.
		conversionNoteMessages.Add(ConverterDiagnostic.StackIndexing, new Msg("There is no direct .NET Stack equivalent to Java Stack methods based on internal indexing:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.NoDoNetDictionaryContainsValueMethod, new Msg("There is no .NET Dictionary equivalent to the Java ConcurrentHashMap 'containsValue' method:", CodeDiagnostic.Task, false));
		conversionNoteMessages.Add(ConverterDiagnostic.IteratorRemove, new Msg(".NET enumerators are read-only:", CodeDiagnostic.Task, false));
		// C# has no checked exceptions, so a 'throws' clause has no place to go in the method
		// signature.
		conversionNoteMessages.Add(ConverterDiagnostic.MethodThrowsClause, new Msg("Method 'throws' clauses are not available in C#:", CodeDiagnostic.Warning, true));
	}
}
