/*
 * Builds the static lookup tables of ExpressionTypes that turn a type name written in a source or
 * target language into a Types value, along with fixed name lists and empty caches. The
 * language-neutral tables are filled unconditionally. Each per-language map is filled only when
 * its AppCore flag is set: for Java, C# and VB the primary flag wins over the secondary one, and
 * Python wins over C++. Java, C# and VB each draw on their own set of spelling lists, shared by
 * that language's primary and secondary maps. Every lookup is ordinal and case-sensitive, so each
 * accepted spelling is listed on its own.
 */
using System.Collections.Generic;

internal static partial class ExpressionTypes
{
	/// <summary>
	/// Runs once, on first use of ExpressionTypes, and reads the AppCore source flags only at that moment.
	/// Those flags must be final before anything touches this class, because a later change leaves
	/// the maps as they were built. An exception thrown here comes back as
	/// TypeInitializationException on every later access.
	/// </summary>
	static ExpressionTypes()
	{
		// Every collection is created before InitializeTypeLists() and before the language blocks, so none
		// is null. A map whose language flag is off stays empty, and lookups in it simply miss.
		CppTypesMap = new Dictionary<string, Types>();
		PythonTypesMap = new Dictionary<string, Types>();
		CSharpTypesMap = new Dictionary<string, Types>();
		CSharpTargetTypesMap = new Dictionary<string, Types>();
		JavaTypesMap = new Dictionary<string, Types>();
		JavaTargetTypesMap = new Dictionary<string, Types>();
		VBTypesMap = new Dictionary<string, Types>();
		VBTargetTypesMap = new Dictionary<string, Types>();
		IntMembers = new List<string>();
		MappedMembers = new List<SuffixMatcher>();
		StringProperties = new List<string>();
		StringMethods = new List<string>();
		StringFunctions = new List<string>();
		// Holds exactly nine names. List lookups compare exactly, so a different casing such as
		// "vbcrlf" does not match.
		VisualBasicConstants = new List<string>() { "vbTab", "vbVerticalTab", "vbFormFeed", "vbBack", "vbNullChar", "vbCr", "vbLf", "vbNewLine", "vbCrLf" };
		BoolProperties = new List<string>();
		BoolMethods = new List<string>();
		// These HashSets use the default string comparer, so membership is exact and
		// case-sensitive. For example, "Abs" is in StaticMethodsInMath but not in
		// StaticMathMethods, whose names are all lowercase.
		StaticMethodsInMath = new HashSet<string>() { "Abs", "Ceiling", "DivRem", "Floor", "Max", "Min", "Round", "Truncate" };
		StaticMathMethods = new HashSet<string>() { "abs", "max", "min", "round" };
		StaticSystemMathMethods = new HashSet<string>() { "Abs", "Acos", "Asin", "Atan", "Atan2", "Cbrt", "Ceiling", "CopySign", "Cos", "Cosh", "Exp", "ExpM1", "Floor", "Log", "Log2", "Log10", "Pow", "ScaleB", "Sin", "Sinh", "Sqrt", "Tan", "Tanh" };
		// Max and Min are in all three of these sets, and Abs and CopySign are in the float and
		// integer ones. Log2 is only in the integer and unsigned ones, and Floor, Round and
		// Truncate are only in the float one.
		FloatCompliantMethods = new HashSet<string>() { "Abs", "CopySign", "Floor", "Max", "Min", "Round", "Truncate" };
		IntegerCompliantMethods = new HashSet<string>() { "Abs", "CopySign", "Log2", "Max", "Min" };
		UnsignedIntegerCompliantMethods = new HashSet<string>() { "Log2", "Max", "Min" };
		// The three caches and the two TypeCategoryMap dictionaries start empty, and nothing in
		// this constructor adds to them.
		ExpressionKindCache = new Dictionary<string, Types>();
		RightHandSideTypeCache = new Dictionary<string, GuessedType>();
		LeftHandSideTypeCache = new Dictionary<string, GuessedType>();
		TypeCategoryMap3 = new Dictionary<string, GuessedType>();
		TypeCategoryMap4 = new Dictionary<string, GuessedType>();
		// Keyed only by fully qualified System names, with one entry per type. A short name such
		// as "Int32" or a keyword such as "int" misses here. The initializer calls Add, so listing
		// a name twice would throw.
		FullTypeNamesMap = new Dictionary<string, Types>()
		{
			{ "System.Int32", Types.Int },
			{ "System.Int64", Types.Long },
			{ "System.Int16", Types.Short },
			{ "System.Byte", Types.Byte },
			{ "System.SByte", Types.SByte },
			{ "System.Double", Types.Double },
			{ "System.Single", Types.Float },
			{ "System.Decimal", Types.Decimal },
			{ "System.Char", Types.Char },
			{ "System.String", Types.String },
			{ "System.Boolean", Types.Boolean },
			{ "System.DateTime", Types.Date },
			{ "System.Object", Types.Object },
			{ "System.UInt32", Types.UnsignedInt },
			{ "System.UInt64", Types.UnsignedLong },
			{ "System.UInt16", Types.UnsignedShort },
			{ "System.IntPtr", Types.IntPtr },
			{ "System.UIntPtr", Types.UIntPtr }
		};
		// Each of these eleven lists holds one type under three spellings: the C# keyword, the
		// qualified name and the short name. For example, IntNames matches "int", "System.Int32"
		// and "Int32" but not the VB "Integer".
		DoubleNames = new List<string>() { "double", "System.Double", "Double" };
		FloatNames = new List<string>() { "float", "System.Single", "Single" };
		DecimalNames = new List<string>() { "decimal", "System.Decimal", "Decimal" };
		SByteNames = new List<string>() { "sbyte", "System.SByte", "SByte" };
		ShortNames = new List<string>() { "short", "System.Int16", "Int16" };
		IntNames = new List<string>() { "int", "System.Int32", "Int32" };
		LongNames = new List<string>() { "long", "System.Int64", "Int64" };
		ByteNames = new List<string>() { "byte", "System.Byte", "Byte" };
		UShortNames = new List<string>() { "ushort", "System.UInt16", "UInt16" };
		UIntNames = new List<string>() { "uint", "System.UInt32", "UInt32" };
		ULongNames = new List<string>() { "ulong", "System.UInt64", "UInt64" };
		SignChars = new List<char>() { '+', '-' };
		// Set before InitializeTypeLists() runs, so that call already sees the final value.
		IsDotNetSource = AppCore.CSharpSourcePrimary || AppCore.VBSourcePrimary || AppCore.CSharpSourceSecondary || AppCore.VBSourceSecondary;
		// Runs before any per-language map is filled, so at this point it sees the shared tables
		// above while every language map is still empty.
		InitializeTypeLists();

		// Python and C++ exclude each other here: when TargetIsPython is true, the C++ map stays
		// empty even if TargetIsCpp is also set.
		if (AppCore.TargetIsPython)
		{
			// These blocks use Add rather than TryAdd, so a repeated key would throw
			// ArgumentException out of the constructor; the keys in each block are distinct. Both
			// "str" and "String" resolve to Types.String.
			PythonTypesMap.Add("int", Types.Int);
			PythonTypesMap.Add("long", Types.Long);
			PythonTypesMap.Add("short", Types.Short);
			PythonTypesMap.Add("str", Types.String);
			PythonTypesMap.Add("String", Types.String);
			PythonTypesMap.Add("char", Types.Char);
			PythonTypesMap.Add("bool", Types.Boolean);
			PythonTypesMap.Add("double", Types.Double);
			PythonTypesMap.Add("float", Types.Float);
			PythonTypesMap.Add("byte", Types.Byte);
			PythonTypesMap.Add("sbyte", Types.SByte);
			PythonTypesMap.Add("uint", Types.UnsignedInt);
			PythonTypesMap.Add("ulong", Types.UnsignedLong);
			PythonTypesMap.Add("ushort", Types.UnsignedShort);
			PythonTypesMap.Add("object", Types.Object);
		}
		else if (AppCore.TargetIsCpp)
		{
			// Several spellings share one value: "char" and "wchar_t" both give Char, and
			// "string", "std.string" and "std.wstring" all give String. The keys are written with
			// a dot, so under ordinal lookup "std::string" would not match.
			CppTypesMap.Add("int", Types.Int);
			CppTypesMap.Add("long", Types.Long);
			// "TangibleCoreTempLong" is an ordinary key here and gives the same Long as "long".
			CppTypesMap.Add("TangibleCoreTempLong", Types.Long);
			CppTypesMap.Add("short", Types.Short);
			CppTypesMap.Add("char", Types.Char);
			CppTypesMap.Add("wchar_t", Types.Char);
			CppTypesMap.Add("string", Types.String);
			CppTypesMap.Add("std.string", Types.String);
			CppTypesMap.Add("std.wstring", Types.String);
			CppTypesMap.Add("bool", Types.Boolean);
			CppTypesMap.Add("std.any", Types.Object);
			CppTypesMap.Add("float", Types.Float);
			CppTypesMap.Add("double", Types.Double);
			// Byte, SByte and the three unsigned kinds come only from these TangibleCoreTemp keys;
			// no plain spelling such as "unsigned int" is a key.
			CppTypesMap.Add("TangibleCoreTempUnsignedChar", Types.Byte);
			CppTypesMap.Add("TangibleCoreTempSignedChar", Types.SByte);
			CppTypesMap.Add("TangibleCoreTempUnsignedInt", Types.UnsignedInt);
			CppTypesMap.Add("TangibleCoreTempUnsignedLong", Types.UnsignedLong);
			CppTypesMap.Add("TangibleCoreTempUnsignedShort", Types.UnsignedShort);
		}

		// These spelling lists are locals, built on every run whatever the flags are and dropped
		// when the constructor ends. Names without a suffix feed the Java maps, suffix 2 feeds C#
		// and suffix 3 feeds VB, except for the pointer lists further down.
		IReadOnlyList<string> intStrings = new List<string>() { "int", "Integer", "java.lang.Integer" };
		IReadOnlyList<string> intStrings2 = new List<string>() { "int", "Int32", "System.Int32" };
		IReadOnlyList<string> intStrings3 = new List<string>() { "Integer", "Int32", "int32", "System.Int32" };
		IReadOnlyList<string> longStrings = new List<string>() { "long", "Long", "java.lang.Long" };
		IReadOnlyList<string> longStrings2 = new List<string>() { "long", "Int64", "System.Int64" };
		IReadOnlyList<string> longStrings3 = new List<string>() { "Long", "Int64", "int64", "System.Int64" };
		IReadOnlyList<string> shortStrings = new List<string>() { "short", "Short", "java.lang.Short" };
		IReadOnlyList<string> shortStrings2 = new List<string>() { "short", "Int16", "System.Int16" };
		IReadOnlyList<string> shortStrings3 = new List<string>() { "Short", "Int16", "int16", "System.Int16" };
		IReadOnlyList<string> charStrings = new List<string>() { "char", "Character", "java.lang.Character" };
		IReadOnlyList<string> charStrings2 = new List<string>() { "char", "Char", "System.Char" };
		IReadOnlyList<string> charStrings3 = new List<string>() { "Char", "System.Char" };
		IReadOnlyList<string> decimalStrings = new List<string>() { "BigDecimal", "java.math.BigDecimal" };
		IReadOnlyList<string> decimalStrings2 = new List<string>() { "decimal", "Decimal", "System.Decimal" };
		IReadOnlyList<string> decimalStrings3 = new List<string>() { "Decimal", "System.Decimal" };
		IReadOnlyList<string> stringStrings = new List<string>() { "String", "java.lang.String" };
		IReadOnlyList<string> stringStrings2 = new List<string>() { "string", "String", "System.String" };
		IReadOnlyList<string> stringStrings3 = new List<string>() { "String", "System.String" };
		IReadOnlyList<string> booleanStrings = new List<string>() { "boolean", "Boolean", "java.lang.Boolean" };
		IReadOnlyList<string> booleanStrings2 = new List<string>() { "bool", "Boolean", "System.Boolean" };
		IReadOnlyList<string> booleanStrings3 = new List<string>() { "Boolean", "System.Boolean" };
		IReadOnlyList<string> objectStrings = new List<string>() { "Object", "java.lang.Object" };
		IReadOnlyList<string> objectStrings2 = new List<string>() { "object", "Object", "System.Object" };
		IReadOnlyList<string> objectStrings3 = new List<string>() { "Object", "System.Object" };
		IReadOnlyList<string> floatStrings = new List<string>() { "float", "Float", "java.lang.Float" };
		IReadOnlyList<string> floatStrings2 = new List<string>() { "float", "Single", "System.Single" };
		IReadOnlyList<string> floatStrings3 = new List<string>() { "Single", "System.Single" };
		IReadOnlyList<string> doubleStrings = new List<string>() { "double", "Double", "java.lang.Double" };
		IReadOnlyList<string> doubleStrings2 = new List<string>() { "double", "Double", "System.Double" };
		IReadOnlyList<string> doubleStrings3 = new List<string>() { "Double", "System.Double" };
		IReadOnlyList<string> byteStrings = new List<string>() { "byte", "Byte", "java.lang.Byte" };
		IReadOnlyList<string> byteStrings2 = new List<string>() { "byte", "Byte", "System.Byte" };
		IReadOnlyList<string> byteStrings3 = new List<string>() { "Byte", "System.Byte" };
		// The unsuffixed sbyte, uint, ulong and ushort lists each hold a single keyword and are
		// read only by the Java secondary block.
		IReadOnlyList<string> sbyteStrings = new List<string>() { "sbyte" };
		IReadOnlyList<string> sbyteStrings2 = new List<string>() { "sbyte", "SByte", "System.SByte" };
		IReadOnlyList<string> sbyteStrings3 = new List<string>() { "SByte", "System.SByte" };
		IReadOnlyList<string> uintStrings = new List<string>() { "uint" };
		IReadOnlyList<string> uintStrings2 = new List<string>() { "uint", "UInt32", "System.UInt32" };
		// The VB lists mix VB keywords with framework names. For example, "UInteger", "UInt32",
		// lowercase "uint32" and "System.UInt32" all map to UnsignedInt, while "uinteger" is not
		// listed and misses.
		IReadOnlyList<string> uintStrings3 = new List<string>() { "UInteger", "UInt32", "uint32", "System.UInt32" };
		IReadOnlyList<string> ulongStrings = new List<string>() { "ulong" };
		IReadOnlyList<string> ulongStrings2 = new List<string>() { "ulong", "UInt64", "System.UInt64" };
		IReadOnlyList<string> ulongStrings3 = new List<string>() { "ULong", "UInt64", "uint64", "System.UInt64" };
		IReadOnlyList<string> ushortStrings = new List<string>() { "ushort" };
		IReadOnlyList<string> ushortStrings2 = new List<string>() { "ushort", "UInt16", "System.UInt16" };
		IReadOnlyList<string> ushortStrings3 = new List<string>() { "UShort", "UInt16", "uint16", "System.UInt16" };
		// Four names map to Date, covering java.util.Date and java.time.LocalDateTime both with
		// and without the package.
		IReadOnlyList<string> dateStrings = new List<string>() { "Date", "java.util.Date", "LocalDateTime", "java.time.LocalDateTime" };
		IReadOnlyList<string> dateStrings2 = new List<string>() { "DateTime", "System.DateTime" };
		// Because this list includes "Date", both "Date" and "DateTime" give Types.Date in the VB
		// maps.
		IReadOnlyList<string> dateStrings3 = new List<string>() { "Date", "DateTime", "datetime", "System.DateTime" };
		// Although they have no suffix, intPtrStrings and uintPtrStrings feed the C# maps,
		// including "nint" and "nuint"; the suffix-2 versions feed VB.
		IReadOnlyList<string> intPtrStrings = new List<string>() { "IntPtr", "System.IntPtr", "nint" };
		IReadOnlyList<string> intPtrStrings2 = new List<string>() { "IntPtr", "intptr", "System.IntPtr" };
		IReadOnlyList<string> uintPtrStrings = new List<string>() { "UIntPtr", "System.UIntPtr", "nuint" };
		IReadOnlyList<string> uintPtrStrings2 = new List<string>() { "UIntPtr", "uintptr", "System.UIntPtr" };

		// The primary flag wins: if JavaSourcePrimary is set, JavaTargetTypesMap stays empty even
		// when JavaSourceSecondary is also true. TryAdd keeps the first value on a repeated key,
		// so a name placed in two lists would keep the earlier loop's Types; the lists here share
		// no name within a language.
		if (AppCore.JavaSourcePrimary)
		{
			foreach (string s in intStrings)
				JavaTypesMap.TryAdd(s, Types.Int);
			foreach (string s in shortStrings)
				JavaTypesMap.TryAdd(s, Types.Short);
			foreach (string s in longStrings)
				JavaTypesMap.TryAdd(s, Types.Long);
			foreach (string s in charStrings)
				JavaTypesMap.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings)
				JavaTypesMap.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings)
				JavaTypesMap.TryAdd(s, Types.String);
			foreach (string s in booleanStrings)
				JavaTypesMap.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings)
				JavaTypesMap.TryAdd(s, Types.Object);
			foreach (string s in floatStrings)
				JavaTypesMap.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings)
				JavaTypesMap.TryAdd(s, Types.Double);
			foreach (string s in byteStrings)
				JavaTypesMap.TryAdd(s, Types.Byte);
			foreach (string s in dateStrings)
				JavaTypesMap.TryAdd(s, Types.Date);
		}
		else if (AppCore.JavaSourceSecondary)
		{
			// The secondary Java map gets everything the primary one does plus sbyte, uint, ulong
			// and ushort, so those four keywords are found only in JavaTargetTypesMap.
			foreach (string s in intStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Int);
			foreach (string s in shortStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Short);
			foreach (string s in longStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Long);
			foreach (string s in charStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings)
				JavaTargetTypesMap.TryAdd(s, Types.String);
			foreach (string s in booleanStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Object);
			foreach (string s in floatStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Double);
			foreach (string s in byteStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Byte);
			foreach (string s in sbyteStrings)
				JavaTargetTypesMap.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings)
				JavaTargetTypesMap.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings)
				JavaTargetTypesMap.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings)
				JavaTargetTypesMap.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings)
				JavaTargetTypesMap.TryAdd(s, Types.Date);
		}

		// The two C# blocks add the same lists in the same order and differ only in the map they
		// write. CSharpTargetTypesMap is filled only when CSharpSourcePrimary is false and
		// CSharpSourceSecondary is true.
		if (AppCore.CSharpSourcePrimary)
		{
			// Trace: "Int32" is in intStrings2, so CSharpTypesMap["Int32"] becomes Types.Int.
			// "Integer" is in no C# list and misses.
			foreach (string s in intStrings2)
				CSharpTypesMap.TryAdd(s, Types.Int);
			foreach (string s in longStrings2)
				CSharpTypesMap.TryAdd(s, Types.Long);
			foreach (string s in shortStrings2)
				CSharpTypesMap.TryAdd(s, Types.Short);
			foreach (string s in charStrings2)
				CSharpTypesMap.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings2)
				CSharpTypesMap.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings2)
				CSharpTypesMap.TryAdd(s, Types.String);
			foreach (string s in booleanStrings2)
				CSharpTypesMap.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings2)
				CSharpTypesMap.TryAdd(s, Types.Object);
			foreach (string s in floatStrings2)
				CSharpTypesMap.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings2)
				CSharpTypesMap.TryAdd(s, Types.Double);
			foreach (string s in byteStrings2)
				CSharpTypesMap.TryAdd(s, Types.Byte);
			foreach (string s in sbyteStrings2)
				CSharpTypesMap.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings2)
				CSharpTypesMap.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings2)
				CSharpTypesMap.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings2)
				CSharpTypesMap.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings2)
				CSharpTypesMap.TryAdd(s, Types.Date);
			// "nint", "IntPtr" and "System.IntPtr" all give Types.IntPtr, so the keyword and the
			// framework names are treated alike.
			foreach (string s in intPtrStrings)
				CSharpTypesMap.TryAdd(s, Types.IntPtr);
			foreach (string s in uintPtrStrings)
				CSharpTypesMap.TryAdd(s, Types.UIntPtr);
		}
		else if (AppCore.CSharpSourceSecondary)
		{
			foreach (string s in intStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Int);
			foreach (string s in longStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Long);
			foreach (string s in shortStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Short);
			foreach (string s in charStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.String);
			foreach (string s in booleanStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Object);
			foreach (string s in floatStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Double);
			foreach (string s in byteStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Byte);
			foreach (string s in sbyteStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings2)
				CSharpTargetTypesMap.TryAdd(s, Types.Date);
			foreach (string s in intPtrStrings)
				CSharpTargetTypesMap.TryAdd(s, Types.IntPtr);
			foreach (string s in uintPtrStrings)
				CSharpTargetTypesMap.TryAdd(s, Types.UIntPtr);
		}

		// As with Java and C#, VBTargetTypesMap is filled only when VBSourcePrimary is false and
		// VBSourceSecondary is true.
		if (AppCore.VBSourcePrimary)
		{
			// The VB lists leave out lowercase keywords such as "int" and "string". Because
			// lookups are case-sensitive, only the casings listed here resolve, even though VB
			// source itself is case-insensitive.
			foreach (string s in intStrings3)
				VBTypesMap.TryAdd(s, Types.Int);
			foreach (string s in longStrings3)
				VBTypesMap.TryAdd(s, Types.Long);
			foreach (string s in shortStrings3)
				VBTypesMap.TryAdd(s, Types.Short);
			foreach (string s in charStrings3)
				VBTypesMap.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings3)
				VBTypesMap.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings3)
				VBTypesMap.TryAdd(s, Types.String);
			foreach (string s in booleanStrings3)
				VBTypesMap.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings3)
				VBTypesMap.TryAdd(s, Types.Object);
			foreach (string s in floatStrings3)
				VBTypesMap.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings3)
				VBTypesMap.TryAdd(s, Types.Double);
			foreach (string s in byteStrings3)
				VBTypesMap.TryAdd(s, Types.Byte);
			foreach (string s in sbyteStrings3)
				VBTypesMap.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings3)
				VBTypesMap.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings3)
				VBTypesMap.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings3)
				VBTypesMap.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings3)
				VBTypesMap.TryAdd(s, Types.Date);
			// VB takes the suffix-2 pointer lists, which add lowercase "intptr" and "uintptr" but
			// not "nint" or "nuint".
			foreach (string s in intPtrStrings2)
				VBTypesMap.TryAdd(s, Types.IntPtr);
			foreach (string s in uintPtrStrings2)
				VBTypesMap.TryAdd(s, Types.UIntPtr);
		}
		else if (AppCore.VBSourceSecondary)
		{
			// Uses the same lists in the same order as the primary VB block, writing to
			// VBTargetTypesMap instead.
			foreach (string s in intStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Int);
			foreach (string s in longStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Long);
			foreach (string s in shortStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Short);
			foreach (string s in charStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings3)
				VBTargetTypesMap.TryAdd(s, Types.String);
			foreach (string s in booleanStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Object);
			foreach (string s in floatStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Double);
			foreach (string s in byteStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Byte);
			foreach (string s in sbyteStrings3)
				VBTargetTypesMap.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings3)
				VBTargetTypesMap.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings3)
				VBTargetTypesMap.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings3)
				VBTargetTypesMap.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings3)
				VBTargetTypesMap.TryAdd(s, Types.Date);
			foreach (string s in intPtrStrings2)
				VBTargetTypesMap.TryAdd(s, Types.IntPtr);
			foreach (string s in uintPtrStrings2)
				VBTargetTypesMap.TryAdd(s, Types.UIntPtr);
		}
	}
}
