using System.Collections.Generic;
using System.Linq;

/// <summary>A Java API name and the .NET name it becomes (qualified, so that the usings can be found).</summary>
internal sealed class Mapping
{
	public string Target { get; }

	public Mapping(string target) => Target = target;
}

/// <summary>The filling part of the Java API mapping tables, and what reads them.</summary>
internal static partial class ConversionTables
{
	static ConversionTables()
	{
		typeMappings = new Dictionary<string, Mapping>();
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
		foreach ((string package, string java, string net) in types)
		{
			typeMappings[package + "." + java] = new Mapping(net);
			// the short name stands for the class where its package is imported (java.lang always)
			typeMappings.TryAdd(java, new Mapping(net));
		}
		KnownNames = typeMappings.Keys.ToList();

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
		foreach (string list in new[] { "ArrayList", "List", "LinkedList", "Vector" })
			AddMembers("java.util." + list, listMembers);
		foreach (string map in new[] { "HashMap", "Map", "TreeMap", "Hashtable" })
		{
			// the strict get (null for a missing key) comes before the indexer, when its option is on
			methodMappings["java.util." + map + ".get/1/strict"] = new MemberMapping("get", 1, "." + HelperClasses.HashMapGetHelperMethodName + "($1)", HelperClassKind.HashMapHelper, () => Options.ConversionOptions.ConvertHashMapGetToStrictEquivalent);
			AddMembers("java.util." + map, mapMembers);
			methodMappings["java.util." + map + ".getOrDefault/2"] = new MemberMapping("getOrDefault", 2, "." + HelperClasses.HashMapGetOrDefaultHelperMethodName + "($1, $2)", HelperClassKind.HashMapHelper);
			methodMappings["java.util." + map + ".entrySet/0"] = new MemberMapping("entrySet", 0, "." + HelperClasses.HashMapEntrySetHelperMethodName + "()", HelperClassKind.HashMapHelper);
			methodMappings["java.util." + map + ".putAll/1"] = new MemberMapping("putAll", 1, "." + HelperClasses.HashMapPutAllHelperMethodName + "($1)", HelperClassKind.HashMapHelper);
		}
		foreach (string set in new[] { "HashSet", "Set", "TreeSet" })
			AddMembers("java.util." + set, setMembers);
		initialized = true;
	}

	private static void AddMembers(string javaType, (string Member, int Arity, string Template)[] members)
	{
		foreach ((string member, int arity, string template) in members)
			methodMappings[javaType + "." + member + "/" + arity] = new MemberMapping(member, arity, template);
	}

	/// <summary>The qualified name of a Java API type given by its short name ("ArrayList" gives "java.util.ArrayList"), or the name itself.</summary>
	public static string QualifiedJavaName(string typeName) =>
		typeMappings.Keys.FirstOrDefault(k => k.EndsWith("." + typeName, System.StringComparison.Ordinal) && k.IndexOf('.') > 0) ?? typeName;

	/// <summary>The member mappings of the qualified Java type.</summary>
	public static IEnumerable<MemberMapping> GetMemberMappings(string javaType) =>
		methodMappings.Where(p => p.Key.StartsWith(javaType + ".", System.StringComparison.Ordinal) && p.Key.IndexOf('.', javaType.Length + 1) < 0)
			.OrderBy(p => p.Key.EndsWith("/strict", System.StringComparison.Ordinal) ? 0 : 1).Select(p => p.Value);

	/// <summary>The qualified .NET name of a Java API type, "" when it has none: "java.util.ArrayList" gives "System.Collections.Generic.List".</summary>
	public static string GetDotNetTypeName(string javaType) =>
		initialized && typeMappings.TryGetValue(javaType, out Mapping mapping) ? mapping.Target : "";
}

/// <summary>The value types of the tables that hold no entries yet.</summary>
internal sealed class PatternEntry
{
}

/// <summary>A member of a Java API type with its argument count, and the C# that replaces a call of it (see _g1473).</summary>
internal sealed class MemberMapping
{
	public string Member { get; }
	public int Arity { get; }
	public string Template { get; }
	/// <summary>The helper class the template calls, None when it calls none.</summary>
	public HelperClassKind Helper { get; }
	/// <summary>When the mapping applies; null: always.</summary>
	public System.Func<bool> When { get; }

	public MemberMapping(string member, int arity, string template, HelperClassKind helper = HelperClassKind.None, System.Func<bool> when = null)
	{
		Member = member;
		Arity = arity;
		Template = template;
		Helper = helper;
		When = when;
	}
}
