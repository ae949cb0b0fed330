/*
 * Holds the static lookup state of ConversionTables: string-keyed dictionaries of Mapping and
 * MemberMapping values, ordered string lists, keyword hash sets, eleven read-only word lists and a
 * character list. Every field is static readonly and KnownNames has only a getter, so each can be
 * assigned only during the class's static initialization and keeps the same reference afterwards.
 */
using System.Collections.Generic;

internal static partial class ConversionTables
{
	/// <summary>
	/// Unless static initialization assigns it, this flag keeps the default value false.
	/// </summary>
	private static readonly bool initialized;
	/// <summary>
	/// Readonly fixes only the reference, so entries in these dictionaries and List fields can
	/// still be added, removed or replaced.
	/// </summary>
	private static readonly Dictionary<string, Mapping> typeMappings;
	private static readonly Dictionary<string, Mapping> packageMappings;
	private static readonly Dictionary<string, Mapping> classMappings;
	private static readonly Dictionary<string, Mapping> interfaceMappings;
	private static readonly Dictionary<string, Mapping> genericTypeMappings;
	private static readonly Dictionary<string, Mapping> staticMemberMappings;
	private static readonly Dictionary<string, Mapping> instanceMemberMappings;
	private static readonly Dictionary<string, Mapping> constantMappings;
	private static readonly List<string> importNames;
	private static readonly List<PatternEntry> patternEntries;
	private static readonly List<string> modifierNames;
	private static readonly List<string> annotationNames;
	private static readonly List<string> exceptionNames;
	/// <summary>
	/// The only public member; as an IReadOnlyList it gives callers indexed reads and a count but
	/// no methods to add or remove names.
	/// </summary>
	public static IReadOnlyList<string> KnownNames { get; }
	private static readonly List<string> primitiveNames;
	private static readonly List<string> wrapperNames;
	/// <summary>
	/// Hash sets answer membership tests in average constant time and ignore duplicate additions,
	/// unlike the List fields above, which keep insertion order and duplicates.
	/// </summary>
	private static readonly HashSet<string> sourceKeywords;
	private static readonly HashSet<string> targetKeywords;
	private static readonly HashSet<string> contextualKeywords;
	private static readonly HashSet<string> reservedTypeNames;
	private static readonly HashSet<string> collectionTypeNames;
	private static readonly HashSet<string> functionalTypeNames;
	private static readonly Dictionary<string, Mapping> operatorMappings;
	private static readonly Dictionary<string, MemberMapping> methodMappings;
	private static readonly Dictionary<string, MemberMapping> staticMethodMappings;
	private static readonly Dictionary<string, MemberMapping> propertyMappings;
	private static readonly Dictionary<string, MemberMapping> fieldMappings;
	private static readonly Dictionary<string, Mapping> attributeMappings;
	/// <summary>
	/// Typed as IReadOnlyList, so code using these fields can read entries but cannot add or remove
	/// them through these references.
	/// </summary>
	private static readonly IReadOnlyList<string> wordList1;
	private static readonly IReadOnlyList<string> wordList2;
	private static readonly IReadOnlyList<string> wordList3;
	private static readonly IReadOnlyList<string> wordList4;
	private static readonly IReadOnlyList<string> wordList5;
	private static readonly IReadOnlyList<string> wordList6;
	private static readonly IReadOnlyList<string> wordList7;
	private static readonly IReadOnlyList<string> wordList8;
	private static readonly IReadOnlyList<string> wordList9;
	private static readonly IReadOnlyList<string> wordList10;
	private static readonly IReadOnlyList<string> wordList11;
	private static readonly IReadOnlyList<char> separatorChars;
}
