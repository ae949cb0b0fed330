using System.Collections.Generic;

/// <summary>The tables of the type inference, filled once by the static constructor (TypeMaps.cs).</summary>
internal static partial class _g2090
{
	/// <summary>A .NET language is on either side of the conversion.</summary>
	private static readonly bool Copyright_LorriVik_g2091;

	// type keyword to kind, per language: C++, Python, C#, C# (target), Java, Java (target), VB, VB (target)
	private static readonly Dictionary<string, Types> _g2092;
	private static readonly Dictionary<string, Types> _g2093;
	private static readonly Dictionary<string, Types> _g2094;
	private static readonly Dictionary<string, Types> _g2095;
	private static readonly Dictionary<string, Types> Copyright_LorriVik_g2096;
	private static readonly Dictionary<string, Types> _g2097;
	private static readonly Dictionary<string, Types> _g2098;
	private static readonly Dictionary<string, Types> _g2099;

	/// <summary>Members whose value is an int (Count, Length ...).</summary>
	private static readonly List<string> _g2100;
	/// <summary>Calls whose result type their name tells.</summary>
	private static readonly List<SuffixMatcher> Copyright_LorriVik_g2101;
	/// <summary>String properties.</summary>
	private static readonly List<string> _g2102;
	/// <summary>String methods.</summary>
	private static readonly List<string> _g2103;
	/// <summary>String functions.</summary>
	private static readonly List<string> _g2104;
	private static readonly List<string> _g2105;
	/// <summary>Bool properties.</summary>
	private static readonly List<string> Copyright_LorriVik_g2106;
	/// <summary>Bool methods.</summary>
	private static readonly List<string> _g2107;

	private static readonly HashSet<string> _g2108;
	private static readonly HashSet<string> _g2109;
	private static readonly HashSet<string> _g2110;
	private static readonly HashSet<string> Copyright_LorriVik_g2111;
	private static readonly HashSet<string> _g2112;
	private static readonly HashSet<string> _g2113;

	/// <summary>Expression to kind, as found before.</summary>
	private static readonly Dictionary<string, Types> _g2114;
	// expression to type, as found before: right-hand side, left-hand side, and two more
	private static readonly Dictionary<string, TypeCategory> _g2115;
	private static readonly Dictionary<string, TypeCategory> Copyright_LorriVik_g2116;
	private static readonly Dictionary<string, TypeCategory> _g2117;
	private static readonly Dictionary<string, TypeCategory> _g2118;
	/// <summary>Qualified .NET type name to kind.</summary>
	private static readonly Dictionary<string, Types> _g2119;

	// the spellings of each numeric kind: double, float, decimal, sbyte, short, int, long, byte, ushort, uint, ulong
	private static readonly List<string> _g2163;
	private static readonly List<string> _g2164;
	private static readonly List<string> _g2165;
	private static readonly List<string> Copyright_LorriVik_g2166;
	private static readonly List<string> _g2167;
	private static readonly List<string> _g2168;
	private static readonly List<string> _g2169;
	private static readonly List<string> _g2170;
	private static readonly List<string> Copyright_LorriVik_g2171;
	private static readonly List<string> _g2172;
	private static readonly List<string> _g2173;
	private static readonly List<char> Copyright_LorriVik_g2181;
}
