using System.Collections.Generic;

/// <summary>The tables of the type inference, filled once by the static constructor (TypeMaps.cs).</summary>
internal static partial class ExpressionTypes
{
	/// <summary>A .NET language is on either side of the conversion.</summary>
	private static readonly bool IsDotNetSource;

	// type keyword to kind, per language: C++, Python, C#, C# (target), Java, Java (target), VB, VB (target)
	private static readonly Dictionary<string, Types> CppTypesMap;
	private static readonly Dictionary<string, Types> PythonTypesMap;
	private static readonly Dictionary<string, Types> CSharpTypesMap;
	private static readonly Dictionary<string, Types> CSharpTargetTypesMap;
	private static readonly Dictionary<string, Types> JavaTypesMap;
	private static readonly Dictionary<string, Types> JavaTargetTypesMap;
	private static readonly Dictionary<string, Types> VBTypesMap;
	private static readonly Dictionary<string, Types> VBTargetTypesMap;

	/// <summary>Members whose value is an int (Count, Length ...).</summary>
	private static readonly List<string> IntMembers;
	/// <summary>Calls whose result type their name tells.</summary>
	private static readonly List<SuffixMatcher> MappedMembers;
	/// <summary>String properties.</summary>
	private static readonly List<string> StringProperties;
	/// <summary>String methods.</summary>
	private static readonly List<string> StringMethods;
	/// <summary>String functions.</summary>
	private static readonly List<string> StringFunctions;
	private static readonly List<string> VisualBasicConstants;
	/// <summary>Bool properties.</summary>
	private static readonly List<string> BoolProperties;
	/// <summary>Bool methods.</summary>
	private static readonly List<string> BoolMethods;

	private static readonly HashSet<string> StaticMethodsInMath;
	private static readonly HashSet<string> StaticMathMethods;
	private static readonly HashSet<string> StaticSystemMathMethods;
	private static readonly HashSet<string> FloatCompliantMethods;
	private static readonly HashSet<string> IntegerCompliantMethods;
	private static readonly HashSet<string> UnsignedIntegerCompliantMethods;

	/// <summary>Expression to kind, as found before.</summary>
	private static readonly Dictionary<string, Types> ExpressionKindCache;
	// expression to type, as found before: right-hand side, left-hand side, and two more
	private static readonly Dictionary<string, GuessedType> RightHandSideTypeCache;
	private static readonly Dictionary<string, GuessedType> LeftHandSideTypeCache;
	private static readonly Dictionary<string, GuessedType> TypeCategoryMap3;
	private static readonly Dictionary<string, GuessedType> TypeCategoryMap4;
	/// <summary>Qualified .NET type name to kind.</summary>
	private static readonly Dictionary<string, Types> FullTypeNamesMap;

	// the spellings of each numeric kind: double, float, decimal, sbyte, short, int, long, byte, ushort, uint, ulong
	private static readonly List<string> DoubleNames;
	private static readonly List<string> FloatNames;
	private static readonly List<string> DecimalNames;
	private static readonly List<string> SByteNames;
	private static readonly List<string> ShortNames;
	private static readonly List<string> IntNames;
	private static readonly List<string> LongNames;
	private static readonly List<string> ByteNames;
	private static readonly List<string> UShortNames;
	private static readonly List<string> UIntNames;
	private static readonly List<string> ULongNames;
	private static readonly List<char> SignChars;
}
