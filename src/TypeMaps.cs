using System.Collections.Generic;

internal static partial class _g2090
{
	/// <summary>
	/// Runs once, on first use of _g2090, and reads the AppCore source flags only at that moment.
	/// Those flags must be final before anything touches this class, because a later change leaves
	/// the maps as they were built. An exception thrown here comes back as
	/// TypeInitializationException on every later access.
	/// </summary>
	static _g2090()
	{
		// Every collection is created before InitializeTypeLists() and before the language blocks, so none
		// is null. A map whose language flag is off stays empty, and lookups in it simply miss.
		_g2092 = new Dictionary<string, Types>();
		_g2093 = new Dictionary<string, Types>();
		_g2094 = new Dictionary<string, Types>();
		_g2095 = new Dictionary<string, Types>();
		Copyright_LorriVik_g2096 = new Dictionary<string, Types>();
		_g2097 = new Dictionary<string, Types>();
		_g2098 = new Dictionary<string, Types>();
		_g2099 = new Dictionary<string, Types>();
		_g2100 = new List<string>();
		Copyright_LorriVik_g2101 = new List<SuffixMatcher>();
		_g2102 = new List<string>();
		_g2103 = new List<string>();
		_g2104 = new List<string>();
		_g2105 = new List<string>() { "vbTab", "vbVerticalTab", "vbFormFeed", "vbBack", "vbNullChar", "vbCr", "vbLf", "vbNewLine", "vbCrLf" };
		Copyright_LorriVik_g2106 = new List<string>();
		_g2107 = new List<string>();
		// Lookups in these sets are case-sensitive: "Abs" is found in this set and in
		// _g2110, while the lowercase set below holds "abs".
		_g2108 = new HashSet<string>() { "Abs", "Ceiling", "DivRem", "Floor", "Max", "Min", "Round", "Truncate" };
		_g2109 = new HashSet<string>() { "abs", "max", "min", "round" };
		_g2110 = new HashSet<string>() { "Abs", "Acos", "Asin", "Atan", "Atan2", "Cbrt", "Ceiling", "CopySign", "Cos", "Cosh", "Exp", "ExpM1", "Floor", "Log", "Log2", "Log10", "Pow", "ScaleB", "Sin", "Sinh", "Sqrt", "Tan", "Tanh" };
		Copyright_LorriVik_g2111 = new HashSet<string>() { "Abs", "CopySign", "Floor", "Max", "Min", "Round", "Truncate" };
		// "Log2" is in the integer and unsigned sets but not in Copyright_LorriVik_g2111, and
		// "CopySign" is absent from the unsigned set. Membership is by exact name only.
		_g2112 = new HashSet<string>() { "Abs", "CopySign", "Log2", "Max", "Min" };
		_g2113 = new HashSet<string>() { "Log2", "Max", "Min" };
		_g2114 = new Dictionary<string, Types>();
		_g2115 = new Dictionary<string, TypeCategory>();
		Copyright_LorriVik_g2116 = new Dictionary<string, TypeCategory>();
		_g2117 = new Dictionary<string, TypeCategory>();
		_g2118 = new Dictionary<string, TypeCategory>();
		// Keys are fully qualified only: "System.Int32" matches, but "Int32" does not.
		_g2119 = new Dictionary<string, Types>()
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
		// Each list holds the C# keyword, the qualified name and the bare type name for one
		// numeric kind.
		_g2163 = new List<string>() { "double", "System.Double", "Double" };
		_g2164 = new List<string>() { "float", "System.Single", "Single" };
		_g2165 = new List<string>() { "decimal", "System.Decimal", "Decimal" };
		Copyright_LorriVik_g2166 = new List<string>() { "sbyte", "System.SByte", "SByte" };
		_g2167 = new List<string>() { "short", "System.Int16", "Int16" };
		_g2168 = new List<string>() { "int", "System.Int32", "Int32" };
		_g2169 = new List<string>() { "long", "System.Int64", "Int64" };
		_g2170 = new List<string>() { "byte", "System.Byte", "Byte" };
		Copyright_LorriVik_g2171 = new List<string>() { "ushort", "System.UInt16", "UInt16" };
		_g2172 = new List<string>() { "uint", "System.UInt32", "UInt32" };
		_g2173 = new List<string>() { "ulong", "System.UInt64", "UInt64" };
		Copyright_LorriVik_g2181 = new List<char>() { '+', '-' };
		// Set before InitializeTypeLists() runs, so that call already sees the final value.
		Copyright_LorriVik_g2091 = AppCore.CSharpSourcePrimary || AppCore.VBSourcePrimary || AppCore.CSharpSourceSecondary || AppCore.VBSourceSecondary;
		InitializeTypeLists();

		// Python is tested before C++, so at most one of _g2093 and _g2092 is filled;
		// the other stays empty.
		if (AppCore.PythonSource)
		{
			// Add throws on a repeated key, unlike the TryAdd loops below. Every spelling in this
			// block and in the C++ block must therefore be distinct and not already in the map.
			_g2093.Add("int", Types.Int);
			_g2093.Add("long", Types.Long);
			_g2093.Add("short", Types.Short);
			_g2093.Add("str", Types.String);
			_g2093.Add("String", Types.String);
			_g2093.Add("char", Types.Char);
			_g2093.Add("bool", Types.Boolean);
			_g2093.Add("double", Types.Double);
			_g2093.Add("float", Types.Float);
			_g2093.Add("byte", Types.Byte);
			_g2093.Add("sbyte", Types.SByte);
			_g2093.Add("uint", Types.UnsignedInt);
			_g2093.Add("ulong", Types.UnsignedLong);
			_g2093.Add("ushort", Types.UnsignedShort);
			_g2093.Add("object", Types.Object);
		}
		else if (AppCore.CppSource)
		{
			_g2092.Add("int", Types.Int);
			_g2092.Add("long", Types.Long);
			_g2092.Add("TangibleCoreTempLong", Types.Long);
			_g2092.Add("short", Types.Short);
			_g2092.Add("char", Types.Char);
			_g2092.Add("wchar_t", Types.Char);
			_g2092.Add("string", Types.String);
			// Keys use '.' as the scope separator, so a lookup must pass "std.string" rather than
			// the "::" form.
			_g2092.Add("std.string", Types.String);
			_g2092.Add("std.wstring", Types.String);
			_g2092.Add("bool", Types.Boolean);
			_g2092.Add("std.any", Types.Object);
			_g2092.Add("float", Types.Float);
			_g2092.Add("double", Types.Double);
			_g2092.Add("TangibleCoreTempUnsignedChar", Types.Byte);
			_g2092.Add("TangibleCoreTempSignedChar", Types.SByte);
			_g2092.Add("TangibleCoreTempUnsignedInt", Types.UnsignedInt);
			_g2092.Add("TangibleCoreTempUnsignedLong", Types.UnsignedLong);
			_g2092.Add("TangibleCoreTempUnsignedShort", Types.UnsignedShort);
		}

		// The unsuffixed lists feed the Java maps, the "2" lists the C# maps and the "3" lists the
		// VB maps. A spelling may appear in several families with the same kind; for example,
		// "Long" is Types.Long for both Java and VB.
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
		// Java gets no lowercase decimal spelling; only the BigDecimal forms map to Types.Decimal.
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
		IReadOnlyList<string> sbyteStrings = new List<string>() { "sbyte" };
		IReadOnlyList<string> sbyteStrings2 = new List<string>() { "sbyte", "SByte", "System.SByte" };
		IReadOnlyList<string> sbyteStrings3 = new List<string>() { "SByte", "System.SByte" };
		IReadOnlyList<string> uintStrings = new List<string>() { "uint" };
		IReadOnlyList<string> uintStrings2 = new List<string>() { "uint", "UInt32", "System.UInt32" };
		IReadOnlyList<string> uintStrings3 = new List<string>() { "UInteger", "UInt32", "uint32", "System.UInt32" };
		IReadOnlyList<string> ulongStrings = new List<string>() { "ulong" };
		IReadOnlyList<string> ulongStrings2 = new List<string>() { "ulong", "UInt64", "System.UInt64" };
		IReadOnlyList<string> ulongStrings3 = new List<string>() { "ULong", "UInt64", "uint64", "System.UInt64" };
		IReadOnlyList<string> ushortStrings = new List<string>() { "ushort" };
		IReadOnlyList<string> ushortStrings2 = new List<string>() { "ushort", "UInt16", "System.UInt16" };
		IReadOnlyList<string> ushortStrings3 = new List<string>() { "UShort", "UInt16", "uint16", "System.UInt16" };
		// Both java.util.Date and java.time.LocalDateTime spellings map to Types.Date. The VB list
		// also maps "Date" and lowercase "datetime".
		IReadOnlyList<string> dateStrings = new List<string>() { "Date", "java.util.Date", "LocalDateTime", "java.time.LocalDateTime" };
		IReadOnlyList<string> dateStrings2 = new List<string>() { "DateTime", "System.DateTime" };
		IReadOnlyList<string> dateStrings3 = new List<string>() { "Date", "DateTime", "datetime", "System.DateTime" };
		IReadOnlyList<string> intPtrStrings = new List<string>() { "IntPtr", "System.IntPtr", "nint" };
		IReadOnlyList<string> intPtrStrings2 = new List<string>() { "IntPtr", "intptr", "System.IntPtr" };
		IReadOnlyList<string> uintPtrStrings = new List<string>() { "UIntPtr", "System.UIntPtr", "nuint" };
		IReadOnlyList<string> uintPtrStrings2 = new List<string>() { "UIntPtr", "uintptr", "System.UIntPtr" };

		// TryAdd keeps the first kind stored for a key and silently skips later ones. Any key
		// already present stays as it is. If one spelling were placed in two of these lists, the
		// loop that runs earlier would decide its kind.
		if (AppCore.JavaSourcePrimary)
		{
			foreach (string s in intStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Int);
			foreach (string s in shortStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Short);
			foreach (string s in longStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Long);
			foreach (string s in charStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.String);
			foreach (string s in booleanStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Object);
			foreach (string s in floatStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Double);
			foreach (string s in byteStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Byte);
			foreach (string s in dateStrings)
				Copyright_LorriVik_g2096.TryAdd(s, Types.Date);
		}
		else if (AppCore.JavaSourceSecondary)
		{
			foreach (string s in intStrings)
				_g2097.TryAdd(s, Types.Int);
			foreach (string s in shortStrings)
				_g2097.TryAdd(s, Types.Short);
			foreach (string s in longStrings)
				_g2097.TryAdd(s, Types.Long);
			foreach (string s in charStrings)
				_g2097.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings)
				_g2097.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings)
				_g2097.TryAdd(s, Types.String);
			foreach (string s in booleanStrings)
				_g2097.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings)
				_g2097.TryAdd(s, Types.Object);
			foreach (string s in floatStrings)
				_g2097.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings)
				_g2097.TryAdd(s, Types.Double);
			foreach (string s in byteStrings)
				_g2097.TryAdd(s, Types.Byte);
			// Only the secondary Java map receives these sbyte and unsigned spellings, so looking
			// up "uint" in Copyright_LorriVik_g2096 finds nothing.
			foreach (string s in sbyteStrings)
				_g2097.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings)
				_g2097.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings)
				_g2097.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings)
				_g2097.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings)
				_g2097.TryAdd(s, Types.Date);
		}

		// These dictionaries use the default case-sensitive comparer. For VB this means only the
		// listed casings match: "Integer" and "int32" map to Types.Int, but "integer" finds
		// nothing.
		if (AppCore.CSharpSourcePrimary)
		{
			foreach (string s in intStrings2)
				_g2094.TryAdd(s, Types.Int);
			foreach (string s in longStrings2)
				_g2094.TryAdd(s, Types.Long);
			foreach (string s in shortStrings2)
				_g2094.TryAdd(s, Types.Short);
			foreach (string s in charStrings2)
				_g2094.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings2)
				_g2094.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings2)
				_g2094.TryAdd(s, Types.String);
			foreach (string s in booleanStrings2)
				_g2094.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings2)
				_g2094.TryAdd(s, Types.Object);
			foreach (string s in floatStrings2)
				_g2094.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings2)
				_g2094.TryAdd(s, Types.Double);
			foreach (string s in byteStrings2)
				_g2094.TryAdd(s, Types.Byte);
			foreach (string s in sbyteStrings2)
				_g2094.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings2)
				_g2094.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings2)
				_g2094.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings2)
				_g2094.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings2)
				_g2094.TryAdd(s, Types.Date);
			// The C# maps take the "nint" and "nuint" spellings. The VB maps use intPtrStrings2
			// and uintPtrStrings2, which have "intptr" and "uintptr" instead.
			foreach (string s in intPtrStrings)
				_g2094.TryAdd(s, Types.IntPtr);
			foreach (string s in uintPtrStrings)
				_g2094.TryAdd(s, Types.UIntPtr);
		}
		else if (AppCore.CSharpSourceSecondary)
		{
			foreach (string s in intStrings2)
				_g2095.TryAdd(s, Types.Int);
			foreach (string s in longStrings2)
				_g2095.TryAdd(s, Types.Long);
			foreach (string s in shortStrings2)
				_g2095.TryAdd(s, Types.Short);
			foreach (string s in charStrings2)
				_g2095.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings2)
				_g2095.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings2)
				_g2095.TryAdd(s, Types.String);
			foreach (string s in booleanStrings2)
				_g2095.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings2)
				_g2095.TryAdd(s, Types.Object);
			foreach (string s in floatStrings2)
				_g2095.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings2)
				_g2095.TryAdd(s, Types.Double);
			foreach (string s in byteStrings2)
				_g2095.TryAdd(s, Types.Byte);
			foreach (string s in sbyteStrings2)
				_g2095.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings2)
				_g2095.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings2)
				_g2095.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings2)
				_g2095.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings2)
				_g2095.TryAdd(s, Types.Date);
			foreach (string s in intPtrStrings)
				_g2095.TryAdd(s, Types.IntPtr);
			foreach (string s in uintPtrStrings)
				_g2095.TryAdd(s, Types.UIntPtr);
		}

		if (AppCore.VBSourcePrimary)
		{
			foreach (string s in intStrings3)
				_g2098.TryAdd(s, Types.Int);
			foreach (string s in longStrings3)
				_g2098.TryAdd(s, Types.Long);
			foreach (string s in shortStrings3)
				_g2098.TryAdd(s, Types.Short);
			foreach (string s in charStrings3)
				_g2098.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings3)
				_g2098.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings3)
				_g2098.TryAdd(s, Types.String);
			foreach (string s in booleanStrings3)
				_g2098.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings3)
				_g2098.TryAdd(s, Types.Object);
			foreach (string s in floatStrings3)
				_g2098.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings3)
				_g2098.TryAdd(s, Types.Double);
			foreach (string s in byteStrings3)
				_g2098.TryAdd(s, Types.Byte);
			foreach (string s in sbyteStrings3)
				_g2098.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings3)
				_g2098.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings3)
				_g2098.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings3)
				_g2098.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings3)
				_g2098.TryAdd(s, Types.Date);
			foreach (string s in intPtrStrings2)
				_g2098.TryAdd(s, Types.IntPtr);
			foreach (string s in uintPtrStrings2)
				_g2098.TryAdd(s, Types.UIntPtr);
		}
		else if (AppCore.VBSourceSecondary)
		{
			foreach (string s in intStrings3)
				_g2099.TryAdd(s, Types.Int);
			foreach (string s in longStrings3)
				_g2099.TryAdd(s, Types.Long);
			foreach (string s in shortStrings3)
				_g2099.TryAdd(s, Types.Short);
			foreach (string s in charStrings3)
				_g2099.TryAdd(s, Types.Char);
			foreach (string s in decimalStrings3)
				_g2099.TryAdd(s, Types.Decimal);
			foreach (string s in stringStrings3)
				_g2099.TryAdd(s, Types.String);
			foreach (string s in booleanStrings3)
				_g2099.TryAdd(s, Types.Boolean);
			foreach (string s in objectStrings3)
				_g2099.TryAdd(s, Types.Object);
			foreach (string s in floatStrings3)
				_g2099.TryAdd(s, Types.Float);
			foreach (string s in doubleStrings3)
				_g2099.TryAdd(s, Types.Double);
			foreach (string s in byteStrings3)
				_g2099.TryAdd(s, Types.Byte);
			foreach (string s in sbyteStrings3)
				_g2099.TryAdd(s, Types.SByte);
			foreach (string s in uintStrings3)
				_g2099.TryAdd(s, Types.UnsignedInt);
			foreach (string s in ulongStrings3)
				_g2099.TryAdd(s, Types.UnsignedLong);
			foreach (string s in ushortStrings3)
				_g2099.TryAdd(s, Types.UnsignedShort);
			foreach (string s in dateStrings3)
				_g2099.TryAdd(s, Types.Date);
			foreach (string s in intPtrStrings2)
				_g2099.TryAdd(s, Types.IntPtr);
			foreach (string s in uintPtrStrings2)
				_g2099.TryAdd(s, Types.UIntPtr);
		}
	}
}
