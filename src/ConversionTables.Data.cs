using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>A Java API name and the .NET name it becomes (qualified, so that the usings can be found).</summary>
internal sealed class Mapping
{
	public string Target { get; }
	/// <summary>The helper class the target is a member of, None when it is no helper's.</summary>
	public HelperClassKind Helper { get; }

	public Mapping(string target, HelperClassKind helper = HelperClassKind.None)
	{
		Target = target;
		Helper = helper;
	}
}

/// <summary>The filling part of the Java API mapping tables, and what reads them.</summary>
internal static partial class ConversionTables
{
	/// <summary>
	/// The static field initializers declared further down (returnTypes, functionalMethods,
	/// qualifiedNames, memberMappingsByType) run before this body even though they appear after it,
	/// so the body can fill them; the body itself runs once, on the first use of the class.
	/// </summary>
	static ConversionTables()
	{
		typeMappings = new Dictionary<string, Mapping>();
		// Pairs a Java package with the .NET namespace it stands for; only these four packages
		// have an entry, so java.math and java.util.stream types depend on the qualified targets
		// in the type table.
		packageMappings = new Dictionary<string, Mapping>
		{
			["java.util"] = new("System.Collections.Generic"),
			["java.io"] = new("System.IO"),
			["java.lang"] = new("System"),
			["java.util.concurrent"] = new("System.Collections.Concurrent")
		};
		(string Package, string Java, string Net)[] types =
		{
			("java.util", "ArrayList", "System.Collections.Generic.List"),
			("java.util", "List", "System.Collections.Generic.List"),
			("java.util", "LinkedList", "System.Collections.Generic.LinkedList"),
			("java.util", "Vector", "System.Collections.Generic.List"),
			("java.util", "HashMap", "System.Collections.Generic.Dictionary"),
			("java.util", "Map", "System.Collections.Generic.Dictionary"),
			("java.util", "Hashtable", "System.Collections.Generic.Dictionary"),
			("java.util", "TreeMap", "System.Collections.Generic.SortedDictionary"),
			("java.util", "HashSet", "System.Collections.Generic.HashSet"),
			("java.util", "Set", "System.Collections.Generic.HashSet"),
			("java.util", "TreeSet", "System.Collections.Generic.SortedSet"),
			("java.util", "Stack", "System.Collections.Generic.Stack"),
			("java.util", "Queue", "System.Collections.Generic.Queue"),
			("java.util", "Collection", "System.Collections.Generic.ICollection"),
			("java.util", "Iterator", "System.Collections.Generic.IEnumerator"),
			("java.util", "Random", "System.Random"),
			("java.util", "Date", "System.DateTime"),
			("java.util", "UUID", "System.Guid"),
			("java.math", "BigInteger", "System.Numerics.BigInteger"),
			("java.util.concurrent", "ConcurrentHashMap", "System.Collections.Concurrent.ConcurrentDictionary"),
			("java.lang", "Iterable", "System.Collections.Generic.IEnumerable"),
			("java.lang", "Comparable", "System.IComparable"),
			("java.lang", "Cloneable", "System.ICloneable"),
			("java.lang", "Exception", "System.Exception"),
			("java.lang", "RuntimeException", "System.Exception"),
			("java.lang", "IllegalArgumentException", "System.ArgumentException"),
			("java.lang", "IllegalStateException", "System.InvalidOperationException"),
			("java.lang", "NullPointerException", "System.NullReferenceException"),
			("java.lang", "IndexOutOfBoundsException", "System.IndexOutOfRangeException"),
			("java.lang", "UnsupportedOperationException", "System.NotSupportedException"),
			("java.lang", "ArithmeticException", "System.ArithmeticException"),
			("java.lang", "Throwable", "System.Exception"),
			("java.lang", "NumberFormatException", "System.FormatException"),
			("java.lang", "ArrayIndexOutOfBoundsException", "System.IndexOutOfRangeException"),
			("java.lang", "StringIndexOutOfBoundsException", "System.ArgumentOutOfRangeException"),
			("java.lang", "ClassCastException", "System.InvalidCastException"),
			("java.lang", "InterruptedException", "System.Threading.ThreadInterruptedException"),
			("java.util", "NoSuchElementException", "System.InvalidOperationException"),
			("java.util", "Map.Entry", "System.Collections.Generic.KeyValuePair"),
			("java.util", "LinkedHashMap", "System.Collections.Generic.Dictionary"),
			("java.util", "EnumMap", "System.Collections.Generic.SortedDictionary"),
			("java.util", "Deque", "System.Collections.Generic.Queue"),
			("java.util", "ArrayDeque", "System.Collections.Generic.Queue"),
			("java.util", "ListIterator", "System.Collections.Generic.IEnumerator"),
			("java.util.stream", "Stream", "System.Collections.Generic.IEnumerable"),
			("java.lang", "StringBuilder", "System.Text.StringBuilder"),
			("java.lang", "StringBuffer", "System.Text.StringBuilder"),
			("java.lang", "Thread", "System.Threading.Thread"),
			("java.io", "IOException", "System.IO.IOException"),
			("java.io", "InputStream", "System.IO.Stream"),
			("java.io", "OutputStream", "System.IO.Stream"),
			("java.io", "FileInputStream", "System.IO.FileStream"),
			("java.io", "FileOutputStream", "System.IO.FileStream"),
			("java.io", "BufferedReader", "System.IO.StreamReader"),
			("java.io", "BufferedWriter", "System.IO.StreamWriter")
		};
		// Each row is entered twice. The qualified name is assigned and always overwrites. The
		// short name goes in through TryAdd, which enters it only the first time, so if two rows
		// share a short name, the earlier row keeps it.
		foreach ((string package, string java, string net) in types)
		{
			typeMappings[package + "." + java] = new Mapping(net);
			// the short name stands for the class where its package is imported (java.lang always)
			typeMappings.TryAdd(java, new Mapping(net));
		}
		// The qualified names of every row whose Java name ends in Exception, plus Throwable, for
		// example java.lang.IllegalArgumentException and java.util.NoSuchElementException; these
		// get the exception members and return types further down.
		exceptionNames = types.Where(t => t.Java.EndsWith("Exception") || t.Java == "Throwable").Select(t => t.Package + "." + t.Java).ToList();

		// Static members whose C# form is a plain rename of the call target, with the arguments
		// left as they are; an entry with a helper kind names a helper class member, and
		// GetStaticMemberName reports that kind when it hands the target out.
		staticMemberMappings = new Dictionary<string, Mapping>
		{
			["System.out.println"] = new("System.Console.WriteLine"),
			["System.out.print"] = new("System.Console.Write"),
			["System.err.println"] = new("System.Console.Error.WriteLine"),
			["System.err.print"] = new("System.Console.Error.Write"),
			["Math.abs"] = new("System.Math.Abs"),
			["Math.max"] = new("System.Math.Max"),
			["Math.min"] = new("System.Math.Min"),
			["Math.sqrt"] = new("System.Math.Sqrt"),
			["Math.pow"] = new("System.Math.Pow"),
			["Math.floor"] = new("System.Math.Floor"),
			["Math.ceil"] = new("System.Math.Ceiling"),
			["Integer.parseInt"] = new("int.Parse"),
			["Long.parseLong"] = new("long.Parse"),
			["Double.parseDouble"] = new("double.Parse"),
			["Thread.sleep"] = new(ConverterHelper.ThreadHelperClassName + ".Sleep", HelperClassKind.ThreadHelper),
			["System.currentTimeMillis"] = new(HelperClasses.DateTimeHelperClassName + "." + HelperClasses.CurrentUnixTimeMillisMethodName, HelperClassKind.DateTimeHelper),
			["Arrays.fill"] = new(HelperClasses.ArrayHelperClassName + ".Fill", HelperClassKind.ArrayHelper),
			["Arrays.copyOf"] = new(HelperClasses.ArrayHelperClassName + ".CopyOf", HelperClassKind.ArrayHelper),
			["Arrays.copyOfRange"] = new(HelperClasses.ArrayHelperClassName + ".CopyOfRange", HelperClassKind.ArrayHelper),
			["Math.random"] = new(HelperClasses.MathHelperClassName + "." + HelperClasses.MathRandomNextDoubleMethodName, HelperClassKind.MathHelper),
			["Math.expm1"] = new(HelperClasses.MathHelperClassName + "." + HelperClasses.MathExpm1MethodName, HelperClassKind.MathHelper),
			["Math.log1p"] = new(HelperClasses.MathHelperClassName + "." + HelperClasses.MathLog1pMethodName, HelperClassKind.MathHelper),
			["java.nio.ByteBuffer.allocate"] = new(HelperClasses.ByteBufferSimulationClassName + ".allocate", HelperClassKind.ByteBufferSimulation),
			["ByteBuffer.allocate"] = new(HelperClasses.ByteBufferSimulationClassName + ".allocate", HelperClassKind.ByteBufferSimulation),
			["java.nio.ByteBuffer.allocateDirect"] = new(HelperClasses.ByteBufferSimulationClassName + ".allocateDirect", HelperClassKind.ByteBufferSimulation),
			["ByteBuffer.allocateDirect"] = new(HelperClasses.ByteBufferSimulationClassName + ".allocateDirect", HelperClassKind.ByteBufferSimulation)
		};

		// More plain renames, merged into the same table by assignment, so a key given twice keeps
		// its last target; the Concat builds the Math functions by capitalizing the first letter,
		// so atan2 becomes System.Math.Atan2 and log10 becomes System.Math.Log10.
		foreach ((string java, string net) in new[]
		{
			("System.out.printf", "System.Console.Write"), ("System.out.format", "System.Console.Write"), ("System.err.printf", "System.Console.Error.Write"), ("System.err.format", "System.Console.Error.Write"),
			("String.valueOf", "System.Convert.ToString"), ("String.join", "string.Join"), ("String.format", "string.Format"),
			("Integer.toString", "System.Convert.ToString"), ("Long.toString", "System.Convert.ToString"), ("Double.toString", "System.Convert.ToString"),
			("Integer.valueOf", "System.Convert.ToInt32"), ("Long.valueOf", "System.Convert.ToInt64"), ("Double.valueOf", "System.Convert.ToDouble"), ("Boolean.parseBoolean", "bool.Parse"),
			("Integer.compare", "System.Math.Sign"), ("Character.isDigit", "char.IsDigit"), ("Character.isLetter", "char.IsLetter"), ("Character.isLetterOrDigit", "char.IsLetterOrDigit"),
			("Character.isWhitespace", "char.IsWhiteSpace"), ("Character.isUpperCase", "char.IsUpper"), ("Character.isLowerCase", "char.IsLower"),
			("Character.toUpperCase", "char.ToUpper"), ("Character.toLowerCase", "char.ToLower"), ("System.exit", "System.Environment.Exit"), ("System.arraycopy", "System.Array.Copy"),
			("System.nanoTime", "System.Diagnostics.Stopwatch.GetTimestamp"), ("Math.log", "System.Math.Log"), ("Math.exp", "System.Math.Exp"), ("Math.signum", "System.Math.Sign"),
			("Math.hypot", "double.Hypot"), ("Character.isAlphabetic", "char.IsLetter"), ("Integer.signum", "System.Math.Sign"), ("Long.signum", "System.Math.Sign"),
			("Double.isNaN", "double.IsNaN"), ("Double.isInfinite", "double.IsInfinity")
		}.Concat(new[] { "sin", "cos", "tan", "asin", "acos", "atan", "atan2", "sinh", "cosh", "tanh", "cbrt", "log10" }.Select(f => ("Math." + f, "System.Math." + char.ToUpperInvariant(f[0]) + f.Substring(1)))))
			staticMemberMappings[java] = new Mapping(net);
		// Integer.compare was entered just above as a rename to System.Math.Sign; removing it
		// leaves the call to the two-argument template in staticMethodMappings, which gives
		// $1.CompareTo($2).
		staticMemberMappings.Remove("Integer.compare");
		// static calls whose C# form moves or regroups their arguments; $1, $2 are the arguments, $* all of them
		staticMethodMappings = new Dictionary<string, MemberMapping>();
		foreach ((string java, int arity, string template) in new[]
		{
			("Collections.sort", 1, "$1.Sort()"), ("Collections.sort", 2, "$1.Sort($2)"), ("Collections.reverse", 1, "$1.Reverse()"), ("Collections.shuffle", 1, "$1.Shuffle()"),
			("Collections.max", 1, "System.Linq.Enumerable.Max($1)"), ("Collections.frequency", 2, "System.Linq.Enumerable.Count($1, ($2).Equals)"), ("Collections.swap", 3, "($1[$2], $1[$3]) = ($1[$3], $1[$2])"), ("Collections.min", 1, "System.Linq.Enumerable.Min($1)"), ("Collections.unmodifiableList", 1, "$1.AsReadOnly()"),
			("Collections.emptyList", 0, "new System.Collections.Generic.List<object>()"), ("Arrays.sort", 1, "System.Array.Sort($1)"), ("Arrays.equals", 2, "System.Linq.Enumerable.SequenceEqual($1, $2)"), ("Arrays.sort", 2, "System.Array.Sort($1, $2)"),
			("Arrays.asList", -1, "System.Linq.Enumerable.ToList(new[] { $* })"), ("Arrays.toString", 1, "\"[\" + string.Join(\", \", $1) + \"]\""), ("Arrays.stream", 1, "$1"), ("List.of", -1, "System.Linq.Enumerable.ToList(new[] { $* })"), ("Set.of", -1, "System.Linq.Enumerable.ToHashSet(new[] { $* })"),
			("Integer.compare", 2, "$1.CompareTo($2)"), ("Double.compare", 2, "$1.CompareTo($2)"), ("Long.compare", 2, "$1.CompareTo($2)"), ("Objects.equals", 2, "object.Equals($1, $2)"),
			("Objects.hash", -1, "System.HashCode.Combine($*)"), ("String.valueOf", 3, "new string($1, $2, $3)"), ("Integer.sum", 2, "$1 + $2"), ("Long.sum", 2, "$1 + $2"), ("Double.sum", 2, "$1 + $2"),
			("Integer.max", 2, "System.Math.Max($1, $2)"), ("Integer.min", 2, "System.Math.Min($1, $2)"),
			// Java rounds halves up, .NET to even by default
			("Math.round", 1, "(long)System.Math.Floor($1 + 0.5)"), ("Integer.parseInt", 2, "System.Convert.ToInt32($1, $2)"),
			("Character.getNumericValue", 1, "(int)char.GetNumericValue($1)"), ("Objects.requireNonNull", 1, "($1 ?? throw new System.NullReferenceException())"), ("Integer.toBinaryString", 1, "System.Convert.ToString($1, 2)"), ("Integer.toOctalString", 1, "System.Convert.ToString($1, 8)"),
			("Integer.toHexString", 1, "$1.ToString(\"x\")"), ("Long.toBinaryString", 1, "System.Convert.ToString($1, 2)"), ("Long.toHexString", 1, "$1.ToString(\"x\")"), ("Math.floorMod", 2, "(($1 % $2) + $2) % $2"),
			("Math.toRadians", 1, "$1 * System.Math.PI / 180"), ("Math.toDegrees", 1, "$1 * 180 / System.Math.PI"), ("Character.toString", 1, "$1.ToString()"), ("Character.valueOf", 1, "$1")
		})
			staticMethodMappings[java + "/" + (arity < 0 ? "*" : arity.ToString())] = new MemberMapping(java.Substring(java.IndexOf('.') + 1), arity, template);
		// Annotations and marker interfaces that become attributes; lookup is by exact name, so
		// only Serializable has both a short and a qualified key.
		attributeMappings = new Dictionary<string, Mapping>
		{
			["Deprecated"] = new("System.Obsolete"),
			["Serializable"] = new("System.Serializable"),
			["java.io.Serializable"] = new("System.Serializable")
		};

		// A key may carry a third part such as "/ordinal" or "/int". In this file that part only
		// keeps variants of one call apart; what chooses among the variants is the mapping's When,
		// FirstArgumentType, ResultUsed, ElementType and OutsideLoop. A later assignment to the
		// same key replaces the earlier mapping.
		methodMappings = new Dictionary<string, MemberMapping>();
		(string Member, int Arity, string Template)[] listMembers =
		{
			("add", 1, ".Add($1)"), ("add", 2, ".Insert($1, $2)"), ("set", 2, "[$1] = $2"), ("get", 1, "[$1]"),
			("size", 0, ".Count"), ("isEmpty", 0, ".Count == 0"), ("clear", 0, ".Clear()"), ("contains", 1, ".Contains($1)"),
			("indexOf", 1, ".IndexOf($1)")
		};
		(string Member, int Arity, string Template)[] mapMembers =
		{
			("put", 2, "[$1] = $2"), ("get", 1, "[$1]"), ("size", 0, ".Count"), ("isEmpty", 0, ".Count == 0"),
			("remove", 1, ".Remove($1)"), ("containsKey", 1, ".ContainsKey($1)"), ("containsValue", 1, ".ContainsValue($1)"),
			("clear", 0, ".Clear()"), ("keySet", 0, ".Keys"), ("values", 0, ".Values")
		};
		(string Member, int Arity, string Template)[] setMembers =
		{
			("add", 1, ".Add($1)"), ("contains", 1, ".Contains($1)"), ("remove", 1, ".Remove($1)"),
			("size", 0, ".Count"), ("isEmpty", 0, ".Count == 0"), ("clear", 0, ".Clear()")
		};
		// String members that become a rename, a property or an indexer; for example, s.charAt(i)
		// gives s[i] and s.length() gives s.Length.
		AddMembers("java.lang.String", new (string, int, string)[]
		{
			("toLowerCase", 0, ".ToLower()"), ("toUpperCase", 0, ".ToUpper()"), ("trim", 0, ".Trim()"), ("length", 0, ".Length"),
			("isEmpty", 0, ".Length == 0"), ("charAt", 1, "[$1]"), ("equals", 1, ".Equals($1)"), ("contains", 1, ".Contains($1)"),
			("startsWith", 1, ".StartsWith($1)"), ("endsWith", 1, ".EndsWith($1)"), ("indexOf", 1, ".IndexOf($1)"),
			("substring", 1, ".Substring($1)"), ("replace", 2, ".Replace($1, $2)")
		});
		// .NET compares these by culture; Java compares ordinally, as they do with the option
		System.Func<bool> ordinal = () => Options.ConversionOptions.UseStringComparisonForStringMethods;
		// The option is read through this delegate when a mapping is considered, not while the
		// tables are built, so its value at the time of conversion is what counts.
		foreach (string member in new[] { "startsWith", "endsWith" })
			methodMappings["java.lang.String." + member + "/1/ordinal"] = new MemberMapping(member, 1, "." + char.ToUpperInvariant(member[0]) + member.Substring(1) + "($1, System.StringComparison.Ordinal)", when: ordinal);
		// Because FirstArgumentType is String, these apply only to a string argument;
		// s.indexOf('x') with a char falls to the plain ".IndexOf($1)" mapping, and .NET's
		// IndexOf(char) already compares ordinally.
		foreach (string member in new[] { "indexOf", "lastIndexOf" })
			methodMappings["java.lang.String." + member + "/1/ordinal"] = new MemberMapping(member, 1, "." + char.ToUpperInvariant(member[0]) + member.Substring(1) + "($1, System.StringComparison.Ordinal)", when: ordinal, firstArgumentType: "String");
		methodMappings["java.lang.String.lastIndexOf/1"] = new MemberMapping("lastIndexOf", 1, ".LastIndexOf($1)");
		// from an index: Java's lastIndexOf takes the index a match may begin at, .NET's the last that it may cover
		methodMappings["java.lang.String.indexOf/2/ordinal"] = new MemberMapping("indexOf", 2, ".IndexOf($1, $2, System.StringComparison.Ordinal)", when: ordinal, firstArgumentType: "String");
		// Example: "abcabc".lastIndexOf("bc", 1) must find the match that starts at 1. The start
		// index passed to .NET is Min(1 + 2 - 1, 6 - 1) = 2, so the backward search covers
		// positions 0 to 2 and finds 1. The Min keeps the index inside the string when the Java
		// index lies past its end.
		methodMappings["java.lang.String.lastIndexOf/2/ordinal"] = new MemberMapping("lastIndexOf", 2, "$0.LastIndexOf($1, System.Math.Min($2 + $1.Length - 1, $0.Length - 1), System.StringComparison.Ordinal)", when: ordinal, firstArgumentType: "String");
		// The same translation without the comparison argument, for when the ordinal option is
		// off; like the ordinal form it needs a String argument, so a char argument goes to the
		// plain lastIndexOf/2 entry added later.
		methodMappings["java.lang.String.lastIndexOf/2/string"] = new MemberMapping("lastIndexOf", 2, "$0.LastIndexOf($1, System.Math.Min($2 + $1.Length - 1, $0.Length - 1))", firstArgumentType: "String");
		// $0 is the receiver, so a.compareTo(b) becomes string.CompareOrdinal(a, b) while the
		// option is on, and a.CompareTo(b) otherwise.
		methodMappings["java.lang.String.compareTo/1/ordinal"] = new MemberMapping("compareTo", 1, "string.CompareOrdinal($0, $1)", when: ordinal);
		methodMappings["java.lang.String.compareTo/1"] = new MemberMapping("compareTo", 1, ".CompareTo($1)");
		// These keep the Java member's shape and carry the StringHelper kind on the mapping; split
		// passes its argument on and adds true as a second argument.
		methodMappings["java.lang.String.split/1"] = new MemberMapping("split", 1, ".Split($1, true)", HelperClassKind.StringHelper);
		methodMappings["java.lang.String.getBytes/0"] = new MemberMapping("getBytes", 0, ".GetBytes()", HelperClassKind.StringHelper);
		methodMappings["java.lang.String.getBytes/1"] = new MemberMapping("getBytes", 1, ".GetBytes($1)", HelperClassKind.StringHelper);
		methodMappings["java.lang.String.startsWith/2"] = new MemberMapping("startsWith", 2, ".StartsWith($1, $2)", HelperClassKind.StringHelper);
		// ByteBuffer as a type becomes the ByteBuffer helper class; the short name shares the same
		// Mapping object, so both report the same helper kind.
		typeMappings["java.nio.ByteBuffer"] = new Mapping(HelperClasses.ByteBufferSimulationClassName, HelperClassKind.ByteBufferSimulation);
		typeMappings["ByteBuffer"] = typeMappings["java.nio.ByteBuffer"];
		// deleteCharAt(i) becomes Remove(i, 1), which removes exactly one character, and
		// setLength(n) becomes an assignment to Length.
		AddMembers("java.lang.StringBuilder", new (string, int, string)[]
		{
			("append", 1, ".Append($1)"), ("insert", 2, ".Insert($1, $2)"), ("length", 0, ".Length"), ("charAt", 1, "[$1]"),
			("setLength", 1, ".Length = $1"), ("deleteCharAt", 1, ".Remove($1, 1)")
		});
		AddMembers("java.io.BufferedWriter", new (string, int, string)[]
		{
			("write", 1, ".BaseStream.WriteByte($1)"), ("write", 3, ".Write($1, $2, $3)"), ("close", 0, ".Close()"),
			("flush", 0, ".Flush()"), ("newLine", 0, ".WriteLine()")
		});
		// Java's write(String s, int off, int len) takes a length, and so does Substring, so
		// w.write(s, 2, 3) writes s.Substring(2, 3); because it has a FirstArgumentType,
		// GetMemberMappings ranks it ahead of the plain three-argument entry above.
		methodMappings["java.io.BufferedWriter.write/3/String"] = new MemberMapping("write", 3, ".Write($1.Substring($2, $3))", firstArgumentType: "String");
		AddMembers("java.io.BufferedReader", new (string, int, string)[]
		{
			("read", 0, ".Read()"), ("read", 3, ".Read($1, $2, $3)"), ("readLine", 0, ".ReadLine()"), ("close", 0, ".Close()")
		});
		foreach (string stream in new[] { "InputStream", "OutputStream", "FileInputStream", "FileOutputStream" })
			AddMembers("java.io." + stream, new (string, int, string)[]
			{
				("read", 0, ".ReadByte()"), ("write", 1, ".WriteByte($1)"), ("close", 0, ".Close()"), ("flush", 0, ".Flush()")
			});

		(string Java, string Net)[] charsets =
		{
			("UTF8", "UTF8"), ("UTF-8", "UTF8"), ("unicode", "Unicode"), ("UTF-16", "Unicode"), ("UTF-16LE", "Unicode"),
			("UTF-16BE", "BigEndianUnicode"), ("UTF-32", "UTF32"), ("ASCII", "ASCII"), ("US-ASCII", "ASCII"), ("ISO-8859-1", "Latin1")
		};
		// The charset table compares keys ignoring case, so "utf-8" finds UTF8; the comparer stays
		// with the dictionary, so every later key such as Integer.MAX_VALUE is found whatever its
		// case. Bare charset names have no dot, so only Charset reaches them, never
		// GetConstantName.
		constantMappings = charsets.ToDictionary(c => c.Java, c => new Mapping("System.Text.Encoding." + c.Net), System.StringComparer.OrdinalIgnoreCase);
		constantMappings["Integer.MAX_VALUE"] = new Mapping("int.MaxValue");
		constantMappings["Integer.MIN_VALUE"] = new Mapping("int.MinValue");
		constantMappings["Long.MAX_VALUE"] = new Mapping("long.MaxValue");
		constantMappings["Long.MIN_VALUE"] = new Mapping("long.MinValue");
		constantMappings["Double.MAX_VALUE"] = new Mapping("double.MaxValue");
		// Java's Double.MIN_VALUE is the smallest positive double, which .NET calls
		// double.Epsilon, not double.MinValue.
		constantMappings["Double.MIN_VALUE"] = new Mapping("double.Epsilon");
		constantMappings["Math.PI"] = new Mapping("System.Math.PI");
		constantMappings["Math.E"] = new Mapping("System.Math.E");
		// ReplacePatterns applies these in list order, each over the text the earlier ones left,
		// so the longer forms come first: getClass().getName() before a bare getClass(),
		// X.class.getName() before X.class, and the reader and writer forms with a charset before
		// those without one. Type-dependent entries ask ConversionContext.Current.TypeOf about the
		// argument text and return the match unchanged when it does not fit; new Random(42L)
		// becomes new Random(unchecked((int)42L)).
		patternEntries = new List<PatternEntry>
		{
			new(@"\bnew\s+FileOutputStream\s*\(\s*(?:new\s+File\s*\(([^()]*)\)|([^()]*))\s*\)", m => "new System.IO.FileStream(" + Argument(m) + ", System.IO.FileMode.Create, System.IO.FileAccess.Write)"),
			new(@"\bnew\s+FileInputStream\s*\(\s*(?:new\s+File\s*\(([^()]*)\)|([^()]*))\s*\)", m => "new System.IO.FileStream(" + Argument(m) + ", System.IO.FileMode.Open, System.IO.FileAccess.Read)"),
			new(@"\bnew\s+BufferedWriter\s*\(\s*new\s+OutputStreamWriter\s*\(([^(),]*),\s*""([^""]*)""\s*\)\s*\)", m => "new System.IO.StreamWriter(" + m.Groups[1].Value.Trim() + ", " + Charset(m.Groups[2].Value) + ")"),
			new(@"\bnew\s+BufferedReader\s*\(\s*new\s+InputStreamReader\s*\(([^(),]*),\s*""([^""]*)""\s*\)\s*\)", m => "new System.IO.StreamReader(" + m.Groups[1].Value.Trim() + ", " + Charset(m.Groups[2].Value) + ")"),
			new(@"\bnew\s+BufferedWriter\s*\(\s*new\s+OutputStreamWriter\s*\(([^(),]*)\)\s*\)", m => "new System.IO.StreamWriter(" + m.Groups[1].Value.Trim() + ")"),
			new(@"\bnew\s+BufferedReader\s*\(\s*new\s+InputStreamReader\s*\(([^(),]*)\)\s*\)", m => "new System.IO.StreamReader(" + m.Groups[1].Value.Trim() + ")"),
			// the collectors LINQ has
			new(@"\.collect\(\s*(?:java\.util\.stream\.)?Collectors\.toList\(\s*\)\s*\)", m => { ConversionContext.Current.UsesLinq = true; return ".ToList()"; }),
			new(@"\.collect\(\s*(?:java\.util\.stream\.)?Collectors\.toSet\(\s*\)\s*\)", m => { ConversionContext.Current.UsesLinq = true; return ".ToHashSet()"; }),
			// the members every object has, wherever they are called, and the class of an object or a type
			new(@"\.toString\(\s*\)", m => ".ToString()"),
			new(@"\.hashCode\(\s*\)", m => ".GetHashCode()"),
			new(@"(?<![\w$])getClass\(\)\.getName\(\)", m => "GetType().FullName", note: ConversionCommentType.TypeFullNameNotEquivalentToJavaClassName),
			new(@"(?<![\w$])getClass\(\)\.getCanonicalName\(\)", m => "GetType().FullName", note: ConversionCommentType.TypeFullNameNotEquivalentToJavaClassCanonicalName),
			new(@"(?<![\w$])getClass\(\)\.getSimpleName\(\)", m => "GetType().Name"),
			new(@"(?<![\w$])getClass\(\)", m => "GetType()"),
			new(@"(?<![\w$.])([A-Z][\w$.]*)\.class\.getName\(\)", m => "typeof(" + m.Groups[1].Value + ").FullName", note: ConversionCommentType.TypeFullNameNotEquivalentToJavaClassName),
			new(@"(?<![\w$.])([A-Z][\w$.]*)\.class\.getSimpleName\(\)", m => "typeof(" + m.Groups[1].Value + ").Name"),
			new(@"(?<![\w$.])([A-Z][\w$.]*)\.class\b", m => "typeof(" + m.Groups[1].Value + ")"),
			// the text of a char array is the string of its chars
			new(@"(?<![\w$.])(?:java\.lang\.)?String\s*\.\s*(valueOf|copyValueOf)\s*\(([^()]*)\)", m => m.Groups[1].Value == "copyValueOf" || ConversionContext.Current.TypeOf(m.Groups[2].Value).Replace(" ", "") == "char[]" ? "new string(" + m.Groups[2].Value.Trim() + ")" : m.Value),
			// a string of bytes: the StringHelper decodes them; of chars, the string constructor stays
			new(@"\bnew\s+String\s*\(([^()]*)\)", m => ConversionContext.Current.TypeOf(m.Groups[1].Value.Split(',')[0]).Replace(" ", "") != "byte[]" ? m.Value :
				HelperClasses.StringHelperClassName + ".NewString(" + m.Groups[1].Value + ")", HelperClassKind.StringHelper),
			// a random generator's seed of a long is an int's
			new(@"\bnew\s+(?:java\.util\.)?Random\s*\(([^()]+)\)", m => ConversionContext.Current.TypeOf(m.Groups[1].Value) is "long" or "Long" || Regex.IsMatch(m.Groups[1].Value.Trim(), @"^\d+[lL]$")
				? "new Random(unchecked((int)" + m.Groups[1].Value.Trim() + "))" : m.Value)
		};
		// java.util.function's interfaces (FunctionalInterfaceType, one for one) and Runnable are .NET delegates; $1, $2, $3 are their type arguments
		(FunctionalInterfaceType Type, string Delegate, string Method, int Arity)[] functional =
		{
			(FunctionalInterfaceType.Consumer, "Action<$1>", "accept", 1), (FunctionalInterfaceType.BiConsumer, "Action<$1, $2>", "accept", 2),
			(FunctionalInterfaceType.IntConsumer, "Action<int>", "accept", 1), (FunctionalInterfaceType.DoubleConsumer, "Action<double>", "accept", 1),
			(FunctionalInterfaceType.LongConsumer, "Action<long>", "accept", 1), (FunctionalInterfaceType.ObjIntConsumer, "Action<$1, int>", "accept", 2),
			(FunctionalInterfaceType.ObjDoubleConsumer, "Action<$1, double>", "accept", 2), (FunctionalInterfaceType.ObjLongConsumer, "Action<$1, long>", "accept", 2),
			(FunctionalInterfaceType.Predicate, "Predicate<$1>", "test", 1), (FunctionalInterfaceType.BiPredicate, "Func<$1, $2, bool>", "test", 2),
			(FunctionalInterfaceType.IntPredicate, "Predicate<int>", "test", 1), (FunctionalInterfaceType.DoublePredicate, "Predicate<double>", "test", 1),
			(FunctionalInterfaceType.LongPredicate, "Predicate<long>", "test", 1), (FunctionalInterfaceType.Supplier, "Func<$1>", "get", 0),
			(FunctionalInterfaceType.LongSupplier, "Func<long>", "getAsLong", 0), (FunctionalInterfaceType.DoubleSupplier, "Func<double>", "getAsDouble", 0),
			(FunctionalInterfaceType.BooleanSupplier, "Func<bool>", "getAsBoolean", 0), (FunctionalInterfaceType.IntSupplier, "Func<int>", "getAsInt", 0),
			(FunctionalInterfaceType.BinaryOperator, "Func<$1, $1, $1>", "apply", 2), (FunctionalInterfaceType.UnaryOperator, "Func<$1, $1>", "apply", 1),
			(FunctionalInterfaceType.DoubleBinaryOperator, "Func<double, double, double>", "applyAsDouble", 2), (FunctionalInterfaceType.DoubleUnaryOperator, "Func<double, double>", "applyAsDouble", 1),
			(FunctionalInterfaceType.IntBinaryOperator, "Func<int, int, int>", "applyAsInt", 2), (FunctionalInterfaceType.IntUnaryOperator, "Func<int, int>", "applyAsInt", 1),
			(FunctionalInterfaceType.LongBinaryOperator, "Func<long, long, long>", "applyAsLong", 2), (FunctionalInterfaceType.LongUnaryOperator, "Func<long, long>", "applyAsLong", 1),
			(FunctionalInterfaceType.Function, "Func<$1, $2>", "apply", 1), (FunctionalInterfaceType.BiFunction, "Func<$1, $2, $3>", "apply", 2),
			(FunctionalInterfaceType.IntFunction, "Func<int, $1>", "apply", 1), (FunctionalInterfaceType.DoubleFunction, "Func<double, $1>", "apply", 1),
			(FunctionalInterfaceType.LongFunction, "Func<long, $1>", "apply", 1), (FunctionalInterfaceType.DoubleToIntFunction, "Func<double, int>", "applyAsInt", 1),
			(FunctionalInterfaceType.DoubleToLongFunction, "Func<double, long>", "applyAsLong", 1), (FunctionalInterfaceType.IntToDoubleFunction, "Func<int, double>", "applyAsDouble", 1),
			(FunctionalInterfaceType.IntToLongFunction, "Func<int, long>", "applyAsLong", 1), (FunctionalInterfaceType.LongToDoubleFunction, "Func<long, double>", "applyAsDouble", 1),
			(FunctionalInterfaceType.LongToIntFunction, "Func<long, int>", "applyAsInt", 1), (FunctionalInterfaceType.ToDoubleBiFunction, "Func<$1, $2, double>", "applyAsDouble", 2),
			(FunctionalInterfaceType.ToDoubleFunction, "Func<$1, double>", "applyAsDouble", 1), (FunctionalInterfaceType.ToIntBiFunction, "Func<$1, $2, int>", "applyAsInt", 2),
			(FunctionalInterfaceType.ToIntFunction, "Func<$1, int>", "applyAsInt", 1), (FunctionalInterfaceType.ToLongBiFunction, "Func<$1, $2, long>", "applyAsLong", 2),
			(FunctionalInterfaceType.ToLongFunction, "Func<$1, long>", "applyAsLong", 1)
		};
		// genericTypeMappings holds .NET types with $1 to $3 standing for the Java type arguments;
		// functionalTypeNames collects the qualified names of the interfaces that become
		// delegates.
		genericTypeMappings = new Dictionary<string, Mapping>();
		functionalTypeNames = new HashSet<string>();
		// a Comparator variable is a Comparison delegate; a class implementing Comparator implements IComparer (interfaceMappings)
		genericTypeMappings["java.util.Comparator"] = genericTypeMappings["Comparator"] = new Mapping("System.Comparison<$1>");
		// The template is only the argument list, so a call of compare becomes an invocation of
		// the Comparison delegate with its two arguments.
		methodMappings["java.util.Comparator.compare/2"] = new MemberMapping("compare", 2, "($1, $2)");
		interfaceMappings = new Dictionary<string, Mapping>();
		// Each interface is entered under both its qualified and its short name; Closeable and
		// AutoCloseable both become IDisposable, which GetInterfaceName writes without type
		// arguments.
		foreach ((KnownJavaInterface known, string java, string net) in new[]
		{
			(KnownJavaInterface.Iterable, "java.lang.Iterable", "System.Collections.Generic.IEnumerable"), (KnownJavaInterface.Comparator, "java.util.Comparator", "System.Collections.Generic.IComparer"),
			(KnownJavaInterface.Comparable, "java.lang.Comparable", "System.IComparable"), (KnownJavaInterface.Map, "java.util.Map", "System.Collections.Generic.IDictionary"),
			(KnownJavaInterface.List, "java.util.List", "System.Collections.Generic.IList"), (KnownJavaInterface.Collection, "java.util.Collection", "System.Collections.Generic.ICollection"),
			(KnownJavaInterface.Closeable, "java.io.Closeable", "System.IDisposable"), (KnownJavaInterface.Closeable, "java.lang.AutoCloseable", "System.IDisposable")
		})
			interfaceMappings[java] = interfaceMappings[java.Substring(java.LastIndexOf('.') + 1)] = new Mapping(net);
		// Runnable is appended with FunctionalInterfaceType.None, which selects java.lang.Runnable
		// instead of a java.util.function name; the other types are named after the enum value, as
		// in java.util.function.BiFunction. Each gets its delegate type under both names, its
		// method name for implementing classes, an invocation template and a return type.
		foreach ((FunctionalInterfaceType type, string target, string method, int arity) in functional.Append((FunctionalInterfaceType.None, "Action", "run", 0)))
		{
			string javaType = type == FunctionalInterfaceType.None ? "java.lang.Runnable" : "java.util.function." + type;
			genericTypeMappings[javaType] = genericTypeMappings[javaType.Substring(javaType.LastIndexOf('.') + 1)] = new Mapping("System." + target);
			functionalTypeNames.Add(javaType);
			functionalMethods[javaType] = functionalMethods[javaType.Substring(javaType.LastIndexOf('.') + 1)] = method;
			// a call of the interface's method is an invocation of the delegate, which returns what the delegate does
			methodMappings[javaType + "." + method + "/" + arity] = new MemberMapping(method, arity, "(" + string.Join(", ", Enumerable.Range(1, arity).Select(i => "$" + i)) + ")");
			// The return type is boolean for a Predicate, void for an Action, and the last type
			// argument for a Func. For BiFunction, "Func<$1, $2, $3>" loses "Func<" and the
			// closing ">", and its last part is "$3", which GetReturnType later replaces with the
			// third type argument; for IntSupplier the result is "int".
			returnTypes[javaType + "." + method + "/" + arity] = target.StartsWith("Predicate") ? "boolean" : target.StartsWith("Func<") ? JavaParser.SplitTopLevel(target.Substring(5, target.Length - 6), ',')[^1].Trim() : "void";
		}
		// the Java API members whose C# forms differ by the type they are called on (ordinary programs' String, collections, iterators, exceptions, threads)
		AddMembers("java.lang.String", new (string, int, string)[]
		{
			("substring", 2, ".Substring($1, $2 - $1)"), ("indexOf", 2, ".IndexOf($1, $2)"), ("lastIndexOf", 2, ".LastIndexOf($1, $2)"),
			("equalsIgnoreCase", 1, ".Equals($1, System.StringComparison.OrdinalIgnoreCase)"), ("compareToIgnoreCase", 1, "string.Compare($0, $1, System.StringComparison.OrdinalIgnoreCase)"),
			("toCharArray", 0, ".ToCharArray()"), ("strip", 0, ".Trim()"), ("isBlank", 0, ".Trim().Length == 0"), ("repeat", 1, "string.Concat(System.Linq.Enumerable.Repeat($0, $1))")
		});
		// Java's matches must cover the whole string, so the pattern is wrapped in ^(?: and )$;
		// replaceFirst uses an instance Regex, whose Replace takes a count, here 1.
		AddMembers("java.lang.String", new (string, int, string)[]
		{
			("matches", 1, "System.Text.RegularExpressions.Regex.IsMatch($0, \"^(?:\" + $1 + \")$\")"), ("replaceAll", 2, "System.Text.RegularExpressions.Regex.Replace($0, $1, $2)"),
			("replaceFirst", 2, "new System.Text.RegularExpressions.Regex($1).Replace($0, $2, 1)")
		});
		// Java's arbitrary precision numbers are .NET's decimal and BigInteger, whose arithmetic is their operators
		foreach (string number in new[] { "BigDecimal", "BigInteger" })
		{
			// BigDecimal becomes decimal and BigInteger becomes System.Numerics.BigInteger. Max,
			// min and abs call that type's static members, and the arithmetic members become
			// operators, so a.add(b) gives (a + b).
			string net = number == "BigDecimal" ? "decimal" : "System.Numerics.BigInteger";
			AddMembers("java.math." + number, new (string, int, string)[]
			{
				("add", 1, "($0 + $1)"), ("subtract", 1, "($0 - $1)"), ("multiply", 1, "($0 * $1)"), ("divide", 1, "($0 / $1)"), ("remainder", 1, "($0 % $1)"), ("negate", 0, "(-$0)"),
				("compareTo", 1, "$0.CompareTo($1)"), ("equals", 1, "$0.Equals($1)"), ("max", 1, net + ".Max($0, $1)"), ("min", 1, net + ".Min($0, $1)"), ("abs", 0, net + ".Abs($0)"),
				("intValue", 0, "((int)$0)"), ("longValue", 0, "((long)$0)"), ("doubleValue", 0, "((double)$0)"), ("signum", 0, "System.Math.Sign($0)")
			});
			// valueOf is a cast of its argument: BigInteger.valueOf(5) gives
			// ((System.Numerics.BigInteger)5).
			staticMethodMappings[number + ".valueOf/1"] = new MemberMapping("valueOf", 1, "((" + net + ")$1)");
		}
		// mod stays non-negative as in Java: for -7 mod 3, (-7 % 3) is -1, adding 3 gives 2, and 2
		// % 3 is 2.
		AddMembers("java.math.BigInteger", new (string, int, string)[] { ("mod", 1, "((($0 % $1) + $1) % $1)"), ("pow", 1, "System.Numerics.BigInteger.Pow($0, $1)"), ("gcd", 1, "System.Numerics.BigInteger.GreatestCommonDivisor($0, $1)") });
		// TWO and TEN have no named .NET constant, so they become casts of literals, and
		// BigDecimal.TEN becomes the decimal literal 10m.
		foreach ((string constant, string net) in new[] { ("BigInteger.ZERO", "System.Numerics.BigInteger.Zero"), ("BigInteger.ONE", "System.Numerics.BigInteger.One"), ("BigInteger.TWO", "((System.Numerics.BigInteger)2)"), ("BigInteger.TEN", "((System.Numerics.BigInteger)10)"), ("BigDecimal.ZERO", "decimal.Zero"), ("BigDecimal.ONE", "decimal.One"), ("BigDecimal.TEN", "10m") })
			constantMappings[constant] = new Mapping(net);
		// the ByteBuffer helper takes and gives .NET's unsigned byte, Java's bytes are signed
		AddMembers("java.nio.ByteBuffer", new (string, int, string)[] { ("put", 1, ".put(unchecked((System.Byte)($1)))"), ("get", 0, "unchecked((System.SByte)$0.get())") });
		// The StandardCharsets fields map to the same Encoding properties as the charset names
		// above.
		foreach ((string charset, string net) in new[] { ("UTF_8", "UTF8"), ("US_ASCII", "ASCII"), ("ISO_8859_1", "Latin1"), ("UTF_16", "Unicode"), ("UTF_16LE", "Unicode"), ("UTF_16BE", "BigEndianUnicode") })
			constantMappings["StandardCharsets." + charset] = new Mapping("System.Text.Encoding." + net);
		// a wrapper's value as a primitive is its cast
		foreach (string wrapper in new[] { "Integer", "Long", "Double", "Float", "Short", "Byte" })
			AddMembers("java.lang." + wrapper, new (string, int, string)[] { ("intValue", 0, "((int)$0)"), ("longValue", 0, "((long)$0)"), ("doubleValue", 0, "((double)$0)"), ("floatValue", 0, "((float)$0)"), ("shortValue", 0, "((short)$0)"), ("byteValue", 0, "((sbyte)$0)") });
		// nextBoolean compares Next(2), which is 0 or 1, with 1.
		AddMembers("java.util.Random", new (string, int, string)[] { ("nextInt", 0, ".Next()"), ("nextInt", 1, ".Next($1)"), ("nextDouble", 0, ".NextDouble()"), ("nextBoolean", 0, ".Next(2) == 1"), ("nextLong", 0, ".NextInt64()") });
		// delete and replace take an end index while Remove takes a count, so sb.delete(2, 5)
		// becomes sb.Remove(2, 3).
		AddMembers("java.lang.StringBuilder", new (string, int, string)[] { ("indexOf", 1, ".ToString().IndexOf($1)"), ("delete", 2, ".Remove($1, $2 - $1)"), ("replace", 3, ".Remove($1, $2 - $1).Insert($1, $3)"), ("setCharAt", 2, "[$1] = $2") });
		// A null template leaves the call as written, under its note; the other null-template
		// entries below work the same way.
		methodMappings["java.lang.StringBuilder.reverse/0"] = new MemberMapping("reverse", 0, null, note: ConversionCommentType.NoDoNetStringBuilderReverse);
		foreach (string list in new[] { "ArrayList", "List", "LinkedList", "Vector", "Stack" })
		{
			AddMembers("java.util." + list, new (string, int, string)[]
			{
				("sort", 1, ".Sort($1)"), ("forEach", 1, ".ForEach($1)"), ("lastIndexOf", 1, ".LastIndexOf($1)"), ("addAll", 1, ".AddRange($1)"), ("removeIf", 1, ".RemoveAll($1)"),
				("iterator", 0, ".GetEnumerator()"), ("listIterator", 0, ".GetEnumerator()"), ("toArray", 0, ".ToArray()"), ("toArray", 1, ".ToArray()"), ("subList", 2, ".GetRange($1, $2 - $1)")
			});
			// sorting strings by their natural order is ordinal, as Java's, with the option; a null comparator is the natural order
			methodMappings["java.util." + list + ".sort/1/ordinal"] = new MemberMapping("sort", 1, ".Sort(string.CompareOrdinal)", when: ordinal, firstArgumentType: "null", elementType: "String");
			methodMappings["java.util." + list + ".sort/1/null"] = new MemberMapping("sort", 1, ".Sort()", firstArgumentType: "null");
			// remove(int) removes by position and remove(Object) by value; when the argument's
			// type selects neither, the last entry keeps .Remove($1) under a note.
			methodMappings["java.util." + list + ".remove/1/int"] = new MemberMapping("remove", 1, ".RemoveAt($1)", firstArgumentType: "int");
			methodMappings["java.util." + list + ".remove/1/object"] = new MemberMapping("remove", 1, ".Remove($1)", firstArgumentType: "Object");
			methodMappings["java.util." + list + ".remove/1"] = new MemberMapping("remove", 1, ".Remove($1)", note: ConversionCommentType.CannotDetermineWhichOverloadOfRemoveMethodIsUsed);
			// SequenceEqual is a LINQ extension method, hence the linq flag, which tells the
			// caller the file needs the LINQ using.
			methodMappings["java.util." + list + ".equals/1"] = new MemberMapping("equals", 1, ".SequenceEqual($1)", note: ConversionCommentType.ListEqualsNotIdenticalToSequenceEqual, linq: true);
		}
		// The "/note" suffix keeps these apart from the plain remove/0 and add/2 keys; the calls
		// keep their Java form under their notes.
		methodMappings["java.util.LinkedList.remove/0/note"] = new MemberMapping("remove", 0, null, note: ConversionCommentType.NoDoNetLinkedListRemoveMethod);
		methodMappings["java.util.LinkedList.add/2/note"] = new MemberMapping("add", 2, null, note: ConversionCommentType.NoDoNetLinkedListTwoParameterAddMethod);
		AddMembers("java.util.LinkedList", new (string, int, string)[] { ("addFirst", 1, ".AddFirst($1)"), ("addLast", 1, ".AddLast($1)"), ("getFirst", 0, ".First.Value"), ("getLast", 0, ".Last.Value"), ("removeFirst", 0, ".RemoveFirst()"), ("removeLast", 0, ".RemoveLast()") });
		AddMembers("java.util.Stack", new (string, int, string)[] { ("push", 1, ".Push($1)"), ("pop", 0, ".Pop()"), ("peek", 0, ".Peek()"), ("empty", 0, ".Count == 0"), ("size", 0, ".Count"), ("isEmpty", 0, ".Count == 0"), ("clear", 0, ".Clear()"), ("contains", 1, ".Contains($1)") });
		// .NET's Stack has no indexed access, so these calls keep their Java form under a note;
		// the "/index" suffix keeps them apart from the remove/1 entry that the list loop gave
		// Stack.
		foreach (string indexed in new[] { "get/1", "set/2", "elementAt/1", "remove/1", "insertElementAt/2" })
			methodMappings["java.util.Stack." + indexed + "/index"] = new MemberMapping(indexed.Split('/')[0], int.Parse(indexed.Split('/')[1]), null, note: ConversionCommentType.StackIndexing);
		// For the queue types, add and offer both become Enqueue, and poll and remove both become
		// Dequeue.
		foreach (string queue in new[] { "Queue", "Deque", "ArrayDeque" })
			AddMembers("java.util." + queue, new (string, int, string)[] { ("add", 1, ".Enqueue($1)"), ("offer", 1, ".Enqueue($1)"), ("poll", 0, ".Dequeue()"), ("remove", 0, ".Dequeue()"), ("peek", 0, ".Peek()"), ("size", 0, ".Count"), ("isEmpty", 0, ".Count == 0"), ("clear", 0, ".Clear()"), ("contains", 1, ".Contains($1)") });
		// forEach((k, v) -> ...) becomes a ForEach over a list copy of the entries that calls the
		// Java lambda with each key and value.
		foreach (string map in new[] { "HashMap", "Map", "TreeMap", "Hashtable", "LinkedHashMap", "EnumMap" })
			AddMembers("java.util." + map, new (string, int, string)[] { ("putIfAbsent", 2, ".TryAdd($1, $2)"), ("forEach", 1, ".ToList().ForEach(e => $1(e.Key, e.Value))") });
		// streams as LINQ: a collection's stream is the collection itself
		foreach (string collection in new[] { "ArrayList", "List", "LinkedList", "Vector", "HashSet", "Set", "TreeSet", "Collection" })
			methodMappings["java.util." + collection + ".stream/0"] = new MemberMapping("stream", 0, "");
		// limit and skip cast their argument to int, because Take and Skip take an int while Java
		// passes a long.
		foreach ((string member, int arity, string template) in new[]
		{
			("filter", 1, ".Where($1)"), ("map", 1, ".Select($1)"), ("mapToInt", 1, ".Select($1)"), ("mapToDouble", 1, ".Select($1)"), ("forEach", 1, ".ToList().ForEach($1)"),
			("count", 0, ".LongCount()"), ("sorted", 0, ".OrderBy(x => x)"), ("distinct", 0, ".Distinct()"), ("limit", 1, ".Take((int)$1)"), ("skip", 1, ".Skip((int)$1)"),
			("anyMatch", 1, ".Any($1)"), ("allMatch", 1, ".All($1)"), ("sum", 0, ".Sum()"), ("toList", 0, ".ToList()")
		})
			methodMappings["java.util.stream.Stream." + member + "/" + arity] = new MemberMapping(member, arity, template, linq: true);
		methodMappings["java.util.stream.Stream.collect/1"] = new MemberMapping("collect", 1, null, note: ConversionCommentType.JavaStreamCollectors);
		methodMappings["java.util.stream.Stream.sorted/0/ordinal"] = new MemberMapping("sorted", 0, ".OrderBy(x => x, System.StringComparer.Ordinal)", when: ordinal, linq: true, elementType: "String");
		// $E marks where the element type goes, so the comparator lambda is wrapped into a
		// Comparer of that type.
		methodMappings["java.util.stream.Stream.sorted/1"] = new MemberMapping("sorted", 1, ".OrderBy(x => x, System.Collections.Generic.Comparer<$E>.Create($1))", linq: true);
		// the least and greatest of a sorted map's keys and of a sorted set
		foreach ((string member, string template) in new[] { ("TreeMap.firstKey", ".Keys.First()"), ("TreeMap.lastKey", ".Keys.Last()"), ("TreeSet.first", ".Min"), ("TreeSet.last", ".Max") })
			methodMappings["java.util." + member + "/0"] = new MemberMapping(member.Split('.')[1], 0, template, linq: template.StartsWith(".Keys"));
		methodMappings["java.util.concurrent.ConcurrentHashMap.containsValue/1"] = new MemberMapping("containsValue", 1, null, note: ConversionCommentType.NoDoNetDictionaryContainsValueMethod);
		foreach (string entry in new[] { "java.util.Map.Entry" })
			AddMembers(entry, new (string, int, string)[] { ("getKey", 0, ".Key"), ("getValue", 0, ".Value") });
		// Three forms of next: outside a loop on hasNext it moves and reads in one expression,
		// otherwise it reads Current; hasNext becomes MoveNext.
		foreach (string iterator in new[] { "java.util.Iterator", "java.util.ListIterator" })
		{
			// outside a loop over the iterator, next() moves it first, under the note
			methodMappings[iterator + ".next/0/outside"] = new MemberMapping("next", 0, "($0.MoveNext() ? $0.Current : throw new System.InvalidOperationException())", note: ConversionCommentType.IteratorContext, outsideLoop: true);
			AddMembers(iterator, new (string, int, string)[] { ("next", 0, ".Current") });
			// The note is kept off a loop's condition, where MoveNext stands for hasNext by
			// itself.
			methodMappings[iterator + ".hasNext/0"] = new MemberMapping("hasNext", 0, ".MoveNext()", note: ConversionCommentType.IteratorContext, noteUnlessLoop: true);
			methodMappings[iterator + ".remove/0"] = new MemberMapping("remove", 0, null, note: ConversionCommentType.IteratorRemove);
		}
		// ListIterator's altering and backward members keep their Java form under the note.
		foreach (string listIteratorMember in new[] { "set/1", "add/1", "previous/0", "hasPrevious/0" })
			methodMappings["java.util.ListIterator." + listIteratorMember] = new MemberMapping(listIteratorMember.Split('/')[0], int.Parse(listIteratorMember.Split('/')[1]), null, note: ConversionCommentType.EnumeratorsInDotNetDontAllowAlteringCollection);
		// For every exception type in the table: getMessage becomes Message, getCause becomes
		// InnerException, and printStackTrace writes the exception to the error console.
		foreach (string exception in exceptionNames)
			AddMembers(exception, new (string, int, string)[] { ("getMessage", 0, ".Message"), ("getCause", 0, ".InnerException"), ("printStackTrace", 0, "System.Console.Error.WriteLine($0)"), ("getStackTrace", 0, ".StackTrace") });
		AddMembers("java.lang.Thread", new (string, int, string)[] { ("start", 0, ".Start()"), ("join", 0, ".Join()"), ("interrupt", 0, ".Interrupt()"), ("isAlive", 0, ".IsAlive"), ("getName", 0, ".Name"), ("setDaemon", 1, ".IsBackground = $1") });
		// These rows follow the list-specific members entered earlier. remove/1/used is ranked
		// first by GetMemberMappings because ResultUsed sorts to the front, so x = list.remove(i)
		// gets the helper that returns the removed element.
		foreach (string list in new[] { "ArrayList", "List", "LinkedList", "Vector" })
		{
			AddMembers("java.util." + list, listMembers);
			// remove(int) returns the element it removes, which List.RemoveAt does not
			methodMappings["java.util." + list + ".remove/1/used"] = new MemberMapping("remove", 1, "." + HelperClasses.ListRemoveAndReturnHelperMethodName + "($1)", HelperClassKind.ListHelper, firstArgumentType: "int", resultUsed: true);
		}
		foreach (string map in new[] { "HashMap", "Map", "TreeMap", "Hashtable", "EnumMap" })
		{
			// the strict get (null for a missing key) comes before the indexer, when its option is on
			methodMappings["java.util." + map + ".get/1/strict"] = new MemberMapping("get", 1, "." + HelperClasses.HashMapGetHelperMethodName + "($1)", HelperClassKind.HashMapHelper, () => Options.ConversionOptions.ConvertHashMapGetToStrictEquivalent);
			// map.put(k, v) becomes map[k] = v, and map.get(k) becomes map[k] unless the strict
			// option selects the helper.
			AddMembers("java.util." + map, mapMembers);
			methodMappings["java.util." + map + ".getOrDefault/2"] = new MemberMapping("getOrDefault", 2, "." + HelperClasses.HashMapGetOrDefaultHelperMethodName + "($1, $2)", HelperClassKind.HashMapHelper);
			methodMappings["java.util." + map + ".entrySet/0"] = new MemberMapping("entrySet", 0, "." + HelperClasses.HashMapEntrySetHelperMethodName + "()", HelperClassKind.HashMapHelper);
			methodMappings["java.util." + map + ".putAll/1"] = new MemberMapping("putAll", 1, "." + HelperClasses.HashMapPutAllHelperMethodName + "($1)", HelperClassKind.HashMapHelper);
		}
		AddMembers("java.util.Collection", new (string, int, string)[] { ("size", 0, ".Count"), ("isEmpty", 0, ".Count == 0"), ("iterator", 0, ".GetEnumerator()") });
		foreach (string set in new[] { "HashSet", "Set", "TreeSet" })
		{
			AddMembers("java.util." + set, setMembers);
			// For sets, addAll becomes UnionWith, which adds every element of the argument.
			AddMembers("java.util." + set, new (string, int, string)[] { ("iterator", 0, ".GetEnumerator()"), ("addAll", 1, ".UnionWith($1)") });
		}
		foreach (string collection in new[] { "ArrayList", "List", "LinkedList", "Vector", "HashSet", "Set", "TreeSet" })
		{
			// containsAll, removeAll and retainAll call helper members of the CollectionHelper
			// kind, with the argument passed unchanged.
			methodMappings["java.util." + collection + ".containsAll/1"] = new MemberMapping("containsAll", 1, "." + HelperClasses.CollectionContainsAllHelperMethodName + "($1)", HelperClassKind.CollectionHelper);
			methodMappings["java.util." + collection + ".removeAll/1"] = new MemberMapping("removeAll", 1, "." + HelperClasses.CollectionRemoveAllHelperMethodName + "($1)", HelperClassKind.CollectionHelper);
			methodMappings["java.util." + collection + ".retainAll/1"] = new MemberMapping("retainAll", 1, "." + HelperClasses.CollectionRetainAllHelperMethodName + "($1)", HelperClassKind.CollectionHelper);
		}
		// the Java types that members of the Java API return, for the calls of a chain and the elements of a collection
		foreach ((string[] javaTypes, string members) in new (string[], string)[]
		{
			(new[] { "ArrayList", "List", "LinkedList", "Vector" }, "get/1=$1 remove/1=$1 subList/2=$0 iterator/0=Iterator<$1> listIterator/0=ListIterator<$1> size/0=int isEmpty/0=boolean contains/1=boolean indexOf/1=int getFirst/0=$1 getLast/0=$1 removeFirst/0=$1 removeLast/0=$1 peek/0=$1 poll/0=$1 pop/0=$1 stream/0=Stream<$1>"),
			(new[] { "HashSet", "Set", "TreeSet", "Collection" }, "size/0=int isEmpty/0=boolean contains/1=boolean iterator/0=Iterator<$1> first/0=$1 last/0=$1 stream/0=Stream<$1>"),
			(new[] { "HashMap", "Map", "TreeMap", "Hashtable", "EnumMap" }, "firstKey/0=$1 lastKey/0=$1 get/1=$2 getOrDefault/2=$2 put/2=$2 remove/1=$2 keySet/0=Set<$1> values/0=Collection<$2> entrySet/0=Set<Map.Entry<$1,$2>> containsKey/1=boolean containsValue/1=boolean size/0=int isEmpty/0=boolean"),
			(new[] { "Map.Entry", "Entry" }, "getKey/0=$1 getValue/0=$2"),
			(new[] { "Iterator", "ListIterator" }, "next/0=$1 hasNext/0=boolean previous/0=$1 hasPrevious/0=boolean"),
			(new[] { "Stack", "Queue", "Deque", "ArrayDeque", "PriorityQueue" }, "peek/0=$1 pop/0=$1 poll/0=$1 push/1=$1 size/0=int isEmpty/0=boolean"),
			(new[] { "String" }, "valueOf/1=String join/2=String join/3=String join/4=String format/2=String format/3=String toUpperCase/0=String toLowerCase/0=String trim/0=String strip/0=String substring/1=String substring/2=String replace/2=String replaceAll/2=String replaceFirst/2=String concat/1=String repeat/1=String intern/0=String length/0=int charAt/1=char indexOf/1=int indexOf/2=int lastIndexOf/1=int compareTo/1=int split/1=String[] split/2=String[] toCharArray/0=char[] getBytes/0=byte[] equals/1=boolean equalsIgnoreCase/1=boolean compareToIgnoreCase/1=int matches/1=boolean isEmpty/0=boolean isBlank/0=boolean contains/1=boolean startsWith/1=boolean endsWith/1=boolean"),
			(new[] { "Character" }, "toString/1=String valueOf/1=char isAlphabetic/1=boolean isLetter/1=boolean isDigit/1=boolean isLetterOrDigit/1=boolean isWhitespace/1=boolean isUpperCase/1=boolean isLowerCase/1=boolean toUpperCase/1=char toLowerCase/1=char"),
			(new[] { "Integer" }, "parseInt/1=int toString/1=String valueOf/1=Integer"),
			(new[] { "Long" }, "parseLong/1=long toString/1=String valueOf/1=Long"),
			(new[] { "Double" }, "parseDouble/1=double toString/1=String valueOf/1=Double isNaN/1=boolean isInfinite/1=boolean"),
			(new[] { "Boolean" }, "parseBoolean/1=boolean"),
			(new[] { "Objects" }, "equals/2=boolean"),
			(new[] { "Arrays" }, "equals/2=boolean toString/1=String"),
			(new[] { "Math" }, "round/1=long sqrt/1=double pow/2=double floor/1=double ceil/1=double random/0=double log/1=double exp/1=double hypot/2=double signum/1=double cbrt/1=double log10/1=double toRadians/1=double toDegrees/1=double sin/1=double cos/1=double tan/1=double atan/1=double atan2/2=double"),
			(new[] { "Stream" }, "filter/1=$0 sorted/0=$0 sorted/1=$0 distinct/0=$0 limit/1=$0 skip/1=$0 toList/0=List<$1> ToList/0=List<$1> ToHashSet/0=Set<$1> map/1=Stream<Object> mapToInt/1=Stream<Integer> mapToDouble/1=Stream<Double> count/0=long anyMatch/1=boolean allMatch/1=boolean"),
			(new[] { "BigDecimal", "BigInteger" }, "add/1=$0 subtract/1=$0 multiply/1=$0 divide/1=$0 remainder/1=$0 mod/1=$0 negate/0=$0 abs/0=$0 pow/1=$0 max/1=$0 min/1=$0 compareTo/1=int signum/0=int intValue/0=int longValue/0=long doubleValue/0=double valueOf/1=$0"),
			(new[] { "StringBuilder", "StringBuffer" }, "append/1=$0 insert/2=$0 reverse/0=$0 delete/2=$0 deleteCharAt/1=$0 replace/3=$0 toString/0=String length/0=int charAt/1=char indexOf/1=int")
		})
			foreach (string type in javaTypes)
				foreach (string member in members.Split(' '))
					returnTypes[QualifiedJavaName(type) + "." + member.Substring(0, member.IndexOf('='))] = member.Substring(member.IndexOf('=') + 1);
		// Every exception type's getCause returns Throwable and its getMessage returns String, set
		// in one tuple assignment.
		foreach (string exception in exceptionNames)
			(returnTypes[exception + ".getCause/0"], returnTypes[exception + ".getMessage/0"]) = ("Throwable", "String");
		// the Java API types the conversion knows: those it maps and those whose members it maps
		KnownNames = typeMappings.Keys.Concat(methodMappings.Keys.Select(k => k.Substring(0, k.LastIndexOf('.', k.IndexOf('/'))))).Distinct().ToList();
		// the names looked up while the tables were filled are looked up again in the whole tables
		qualifiedNames.Clear();
		// GetDotNetTypeName answers "" until this is set.
		initialized = true;
	}

	/// <summary>The Java types that the members of the Java API types return, by "type.member/arity"; "$0" is the receiver's type, "$1" and "$2" its type arguments.</summary>
	private static readonly Dictionary<string, string> returnTypes = new();

	/// <summary>The Java type that a member of a Java API type returns on a receiver of the type (with its type arguments), "" when it is not known.</summary>
	public static string GetReturnType(string receiverType, string member, int arity)
	{
		// Example: for "HashMap<String, List<Integer>>", get with one argument looks up
		// "java.util.HashMap.get/1", finds "$2", splits the type arguments at top level into
		// String and List<Integer>, and returns List<Integer>.
		int generic = receiverType.IndexOf('<');
		string name = generic < 0 ? receiverType : receiverType.Substring(0, generic);
		if (!returnTypes.TryGetValue(QualifiedJavaName(name.Trim()) + "." + member + "/" + arity, out string returned))
			return "";
		// A receiver without a closing '>' is treated as having no type arguments.
		string[] arguments = generic < 0 || !receiverType.EndsWith(">") ? new string[0] : JavaParser.SplitTopLevel(receiverType.Substring(generic + 1, receiverType.Length - generic - 2), ',').ToArray();
		returned = returned.Replace("$0", receiverType);
		// $1 to $3 are replaced, and a placeholder without a matching type argument becomes
		// Object, so a raw List's get(0) gives Object.
		for (int i = 0; i < 3; i++)
			returned = returned.Replace("$" + (i + 1), i < arguments.Length ? arguments[i].Trim() : "Object");
		return returned;
	}

	/// <summary>
	/// Assigns rather than adds, so a row under a key that already exists replaces the earlier
	/// mapping.
	/// </summary>
	private static void AddMembers(string javaType, (string Member, int Arity, string Template)[] members)
	{
		foreach ((string member, int arity, string template) in members)
			methodMappings[javaType + "." + member + "/" + arity] = new MemberMapping(member, arity, template);
	}

	/// <summary>
	/// Group 1 is the path inside new File(...) and group 2 is a bare argument, so new
	/// FileOutputStream(new File(p)) and new FileOutputStream(p) both give p.
	/// </summary>
	private static string Argument(Match m) => (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).Trim();

	/// <summary>The .NET interface that a class implementing the Java interface implements ("Comparator&lt;T&gt;" gives "System.Collections.Generic.IComparer&lt;T&gt;"), the name itself when it has none.</summary>
	public static string GetInterfaceName(string javaInterface)
	{
		// Example: "Comparable<Foo>" gives "System.IComparable<Foo>"; "Runnable" has no interface
		// entry and comes back as given.
		int generic = javaInterface.IndexOf('<');
		string name = generic < 0 ? javaInterface.Trim() : javaInterface.Substring(0, generic).Trim();
		if (!interfaceMappings.TryGetValue(name, out Mapping mapping))
			return javaInterface;
		return mapping.Target + (generic < 0 || mapping.Target == "System.IDisposable" ? "" : javaInterface.Substring(generic));
	}

	/// <summary>The .NET name of the member that implements a known Java interface's ("compare" of a Comparator gives "Compare"), "" when the type implements none that renames it.</summary>
	public static string GetInterfaceMemberName(IEnumerable<string> implemented, string member, int arity)
	{
		// The first listed interface that renames the member decides: iterator() of an Iterable
		// becomes GetEnumerator, and close() of an AutoCloseable becomes Dispose.
		foreach (string javaInterface in implemented)
		{
			string net = GetInterfaceName(javaInterface);
			if (net.StartsWith("System.Collections.Generic.IComparer") && member == "compare" && arity == 2)
				return "Compare";
			if (Regex.IsMatch(net, @"^System\.Collections\.Generic\.I(?:Enumerable|Collection|List)\b") && member == "iterator" && arity == 0)
				return "GetEnumerator";
			if (net == "System.IDisposable" && member == "close" && arity == 0)
				return "Dispose";
		}
		return "";
	}

	/// <summary>The C# form of a Java API constant ("Integer.MAX_VALUE" gives "int.MaxValue"), "" when it has none.</summary>
	public static string GetConstantName(string javaName) =>
		javaName.Contains('.') && constantMappings.TryGetValue(javaName, out Mapping mapping) ? mapping.Target : "";

	/// <summary>The mapping of a static call of the Java API whose C# form regroups its arguments ("Collections.sort" with one argument), or null.</summary>
	public static MemberMapping GetStaticMethodMapping(string javaName, int arity) =>
		staticMethodMappings.TryGetValue(javaName + "/" + arity, out MemberMapping mapping) || staticMethodMappings.TryGetValue(javaName + "/*", out mapping) ? mapping : null;

	/// <summary>The .NET encoding of a Java charset name ("UTF8" gives "System.Text.Encoding.UTF8").</summary>
	private static string Charset(string name) =>
		constantMappings.TryGetValue(name, out Mapping mapping) ? mapping.Target : "System.Text.Encoding.GetEncoding(\"" + name + "\")";

	/// <summary>The Java constructs of several calls (new FileOutputStream(new File(path)) ...) written in C#, in code.</summary>
	public static string ReplacePatterns(string code)
	{
		// The mask is rebuilt for every entry, because the entries before it have already changed
		// the text and moved its positions.
		foreach (PatternEntry entry in patternEntries)
		{
			bool[] mask = JavaParser.CodeMask(code);
			// Inside the lambda, code still holds the text before this entry's replacements;
			// m.Index refers to that text, and both the mask and the note use it.
			code = entry.Pattern.Replace(code, m =>
			{
				string replacement = mask[m.Index] ? entry.Replacement(m) : m.Value;
				// The helper kind is reported, and the note added, only when a replacement
				// actually changed the text; a match returned unchanged leaves no trace.
				if (replacement != m.Value && entry.Helper != HelperClassKind.None)
					Copyright.NotifyItemAdded(entry.Helper);
				if (replacement != m.Value && entry.Note is ConversionCommentType note)
					ConversionNotes.AddLineNote(code, m.Index, note);
				return replacement;
			});
		}
		return code;
	}

	/// <summary>The .NET attribute of a Java annotation or marker interface ("Deprecated" gives "System.Obsolete"), "" when it has none.</summary>
	public static string GetAttributeName(string javaName) =>
		attributeMappings.TryGetValue(javaName, out Mapping mapping) ? mapping.Target : "";

	/// <summary>The C# name of a Java API static member ("System.out.println" gives "System.Console.WriteLine"), "" when it has none; a helper class it belongs to is added.</summary>
	public static string GetStaticMemberName(string javaName)
	{
		// Returns "" for an unknown name, and reports a helper kind only when a mapping is found.
		if (!staticMemberMappings.TryGetValue(javaName, out Mapping mapping))
			return "";
		if (mapping.Helper != HelperClassKind.None)
			Copyright.NotifyItemAdded(mapping.Helper);
		return mapping.Target;
	}

	/// <summary>
	/// The .NET type of a generic Java API type with its type arguments ("BiFunction" with "Integer",
	/// "String", "Boolean" gives "System.Func&lt;Integer, String, Boolean&gt;"), "" when it has no such mapping.
	/// </summary>
	public static string GetGenericTypeName(string javaType, IReadOnlyList<string> typeArguments)
	{
		// Example: Function with only String gives "System.Func<String, Object>", because a
		// missing type argument becomes Object.
		if (!genericTypeMappings.TryGetValue(javaType, out Mapping mapping))
			return "";
		string target = mapping.Target;
		for (int i = 3; i >= 1; i--)
			target = target.Replace("$" + i, i <= typeArguments.Count ? typeArguments[i - 1].Trim() : "Object");
		return target;
	}

	/// <summary>The Java types of the parameters of a lambda that a functional interface type (with its type arguments) takes, null when it is not one.</summary>
	public static List<string> GetFunctionalParameterTypes(string javaType, IReadOnlyList<string> typeArguments)
	{
		// BiFunction<A, B, C> gives "System.Func<A, B, C>" and the list A, B; Consumer<A> gives A;
		// Runnable gives "System.Action", which has no '<', so the result is an empty list; a type
		// with no mapping gives null.
		string target = GetGenericTypeName(javaType, typeArguments);
		if (target.Length == 0 || !target.Contains('<'))
			return target.Length == 0 ? null : new List<string>();
		List<string> arguments = JavaParser.SplitTopLevel(target.Substring(target.IndexOf('<') + 1, target.Length - target.IndexOf('<') - 2), ',').Select(a => a.Trim()).ToList();
		// a Func's last type argument is what it returns
		return target.StartsWith("System.Func", System.StringComparison.Ordinal) ? arguments.Take(arguments.Count - 1).ToList() : arguments;
	}

	/// <summary>The qualified .NET class that the static members of the Java API class map to ("java.lang.Math" gives "System.Math"), "" when there is none.</summary>
	public static string GetStaticClassName(string javaClass)
	{
		// Takes the first static member "Simple.member" with no further dot whose target's owner
		// contains a dot: "java.lang.Math" gives "System.Math" through "Math.abs". An owner such
		// as "int" from "int.Parse" is skipped.
		string simple = javaClass.Substring(javaClass.LastIndexOf('.') + 1);
		return staticMemberMappings.Where(p => p.Key.StartsWith(simple + ".", System.StringComparison.Ordinal) && p.Key.IndexOf('.', simple.Length + 1) < 0)
			.Select(p => p.Value.Target.Substring(0, System.Math.Max(0, p.Value.Target.LastIndexOf('.')))).FirstOrDefault(t => t.Contains('.')) ?? "";
	}

	/// <summary>
	/// The .NET class of the mapping of a Java API static member, or of the members under it ("Math.max"
	/// gives "System.Math", "System.out" "System.Console", "Integer.MIN_VALUE" "System.Int32"), "" when it has none.
	/// </summary>
	public static string GetStaticMemberClass(string javaMember)
	{
		// A member matches exactly or as a prefix, so "System.out" finds
		// "System.Console.WriteLine" and gives "System.Console"; when no static member matches,
		// FirstOrDefault gives null, and the constant table is tried instead.
		string target = staticMemberMappings.Where(p => p.Key == javaMember || p.Key.StartsWith(javaMember + ".", System.StringComparison.Ordinal)).Select(p => p.Value.Target).FirstOrDefault()
			?? (constantMappings.TryGetValue(javaMember, out Mapping constant) ? constant.Target : "");
		string owner = target.Substring(0, System.Math.Max(0, target.LastIndexOf('.')));
		// Keyword owners such as int from int.MinValue become their System type names; any other
		// owner without a dot gives "".
		return owner switch { "int" => "System.Int32", "long" => "System.Int64", "double" => "System.Double", "float" => "System.Single", "char" => "System.Char", "short" => "System.Int16", "sbyte" => "System.SByte", "bool" => "System.Boolean", _ => owner.Contains('.') ? owner : "" };
	}

	/// <summary>The Java API functional interfaces that are .NET delegates, and Comparator, with the method that a class implementing one has ("Runnable" gives "run", "Comparator" "Compare").</summary>
	private static readonly Dictionary<string, string> functionalMethods = new() { ["java.util.Comparator"] = "Compare", ["Comparator"] = "Compare" };

	/// <summary>The method of the class implementing the Java API's functional interface whose group stands for the delegate, "" for another interface.</summary>
	public static string GetFunctionalMethod(string javaInterface) => functionalMethods.TryGetValue(javaInterface.Split('<')[0].Trim(), out string method) ? method : "";

	/// <summary>The qualified name of a Java API type given by its short name ("ArrayList" gives "java.util.ArrayList"), or the name itself.</summary>
	public static string QualifiedJavaName(string typeName)
	{
		// the tables are filled once, so each name is looked up once
		if (!qualifiedNames.TryGetValue(typeName, out string qualified))
			qualifiedNames[typeName] = qualified = typeMappings.Keys.Concat(methodMappings.Keys.Select(k => k.Substring(0, k.LastIndexOf('.', k.IndexOf('/')))))
				.FirstOrDefault(k => k.EndsWith("." + typeName, System.StringComparison.Ordinal)) ?? typeName;
		// Names are compared as key endings after a dot, so "List" gives java.util.List, since
		// java.util.ArrayList does not end in ".List"; a name with no match maps to itself, and
		// that miss is cached too.
		return qualified;
	}

	private static readonly Dictionary<string, string> qualifiedNames = new();

	/// <summary>The member mappings of the qualified Java type.</summary>
	public static IEnumerable<MemberMapping> GetMemberMappings(string javaType)
	{
		// The results are cached by type. A key counts only if no dot follows the member, so
		// java.util.Map does not pick up the Map.Entry members. OrderBy is stable: ResultUsed
		// mappings come first, then conditional, typed or noted ones, then plain ones, each group
		// in insertion order.
		if (!memberMappingsByType.TryGetValue(javaType, out List<MemberMapping> mappings))
			memberMappingsByType[javaType] = mappings = methodMappings.Where(p => p.Key.StartsWith(javaType + ".", System.StringComparison.Ordinal) && p.Key.IndexOf('.', javaType.Length + 1) < 0)
				.OrderBy(p => p.Value.ResultUsed ? 0 : p.Value.When != null || p.Value.FirstArgumentType.Length > 0 || p.Value.Note != null ? 1 : 2).Select(p => p.Value).ToList();
		return mappings;
	}

	private static readonly Dictionary<string, List<MemberMapping>> memberMappingsByType = new();

	/// <summary>The qualified .NET name of a Java API type, "" when it has none: "java.util.ArrayList" gives "System.Collections.Generic.List".</summary>
	public static string GetDotNetTypeName(string javaType)
	{
		// Returns "" before the static constructor has finished; a helper kind is reported only
		// for a found mapping.
		if (!initialized || !typeMappings.TryGetValue(javaType, out Mapping mapping))
			return "";
		if (mapping.Helper != HelperClassKind.None)
			Copyright.NotifyItemAdded(mapping.Helper);
		return mapping.Target;
	}
}

/// <summary>A Java construct of several calls, found by its pattern, and the C# that replaces it.</summary>
internal sealed class PatternEntry
{
	public Regex Pattern { get; }
	public System.Func<Match, string> Replacement { get; }
	/// <summary>The helper class a replacement calls, None when it calls none.</summary>
	public HelperClassKind Helper { get; }

	/// <summary>The note written before the statement where the pattern is replaced, null for none.</summary>
	public ConversionCommentType? Note { get; }

	public PatternEntry(string pattern, System.Func<Match, string> replacement, HelperClassKind helper = HelperClassKind.None, ConversionCommentType? note = null)
	{
		Note = note;
		// The Regex is built once per entry and reused on every call of ReplacePatterns.
		Pattern = new Regex(pattern);
		Replacement = replacement;
		Helper = helper;
	}
}

/// <summary>A member of a Java API type with its argument count, and the C# that replaces a call of it (see MemberRule).</summary>
internal sealed class MemberMapping
{
	public string Member { get; }
	public int Arity { get; }
	public string Template { get; }
	/// <summary>The helper class the template calls, None when it calls none.</summary>
	public HelperClassKind Helper { get; }
	/// <summary>When the mapping applies; null: always.</summary>
	public System.Func<bool> When { get; }
	/// <summary>The declared Java type the first argument must have, "" for any.</summary>
	public string FirstArgumentType { get; }

	/// <summary>The mapping applies only where the call's result is used, not to a call that is a statement of its own.</summary>
	public bool ResultUsed { get; }

	/// <summary>The note written before the statement where the mapping applies (None: none); a mapping without a template leaves the call as it is, under its note.</summary>
	public ConversionCommentType? Note { get; }
	/// <summary>The note is written only where the call is not a loop's condition.</summary>
	public bool NoteUnlessLoop { get; }
	/// <summary>The template calls LINQ, whose using the file needs.</summary>
	public bool Linq { get; }
	/// <summary>The mapping applies only where the call does not stand in a loop whose condition is its receiver's hasNext().</summary>
	public bool OutsideLoop { get; }
	/// <summary>The first type argument the receiver's type must have ("String" of a Stream&lt;String&gt;), "" for any; the template names it $E.</summary>
	public string ElementType { get; }

	/// <summary>
	/// Every optional argument defaults to an unconditional, untyped mapping with no note and no
	/// flags, so a plain rename needs only the member, the arity and the template.
	/// </summary>
	public MemberMapping(string member, int arity, string template, HelperClassKind helper = HelperClassKind.None, System.Func<bool> when = null, string firstArgumentType = "", bool resultUsed = false,
		ConversionCommentType? note = null, bool noteUnlessLoop = false, bool linq = false, string elementType = "", bool outsideLoop = false)
	{
		OutsideLoop = outsideLoop;
		ElementType = elementType;
		ResultUsed = resultUsed;
		Note = note;
		NoteUnlessLoop = noteUnlessLoop;
		Linq = linq;
		Member = member;
		Arity = arity;
		Template = template;
		Helper = helper;
		When = when;
		FirstArgumentType = firstArgumentType;
	}
}
