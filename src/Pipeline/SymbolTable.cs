using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The symbol table of the conversion: what the recording phases found in every file, asked
/// by name.
/// </summary>
internal sealed class _g2670
{
	/// <summary>The table of the conversion under way.</summary>
	public static _g2670 Copyright_LorriVik_g2621 { get; } = new();

	/// <summary>The name is an enum of the conversion.</summary>
	public bool _g1918(string name) => ConversionContext.FindType(name)?.Kind == TypeDeclarationKind.EnumType;

	/// <summary>The name is a type of the conversion.</summary>
	public bool Copyright_LorriVik_g1906(string name, out Copyright_LorriVik_g2741 typeInfo)
	{
		JavaType type = ConversionContext.FindType(name);
		typeInfo = type == null ? null : new Copyright_LorriVik_g2741(type);
		return type != null;
	}

	/// <summary>The name is a class of the conversion.</summary>
	public bool Copyright_LorriVik_g1931(string name, out _g2745 classInfo)
	{
		classInfo = ConversionContext.FindType(name)?.Kind == TypeDeclarationKind.ClassType ? new _g2745() : null;
		return classInfo != null;
	}

	/// <summary>The declared type of a name or member access, split into name, type arguments and array brackets.</summary>
	public bool Copyright_LorriVik_g1921(string expression, out string typeName, out string typeArguments, out string arraySuffix)
	{
		string type = ConversionContext.Current.TypeOf(expression);
		Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(type, out typeName, out typeArguments, out arraySuffix);
		return type.Length > 0;
	}

	/// <summary>The same for the left-hand side of an assignment.</summary>
	public bool _g1922(string expression, out string typeName, out string typeArguments, out string arraySuffix) =>
		Copyright_LorriVik_g1921(expression, out typeName, out typeArguments, out arraySuffix);

	/// <summary>The name is a field of a type, or a parameter or local of a method, of the conversion.</summary>
	public bool _g1925(string name)
	{
		return ConversionContext.AllTypes.Any(t => t.FieldTypes.ContainsKey(name) || t.Methods.Any(m => m.Locals.ContainsKey(name)));
	}
}

/// <summary>A type of the conversion, asked for its members.</summary>
internal sealed class Copyright_LorriVik_g2741
{
	private readonly JavaType type;

	public Copyright_LorriVik_g2741(JavaType type) => this.type = type;

	/// <summary>The type declares a field, method or enum constant of that name.</summary>
	public bool _g1754(string memberName) =>
		type.Members.Any(m => m.Name == memberName) || type.EnumConstants.Any(c => c.Name == memberName);
}

/// <summary>A class of the conversion; _g2719 is its second name (a Java class has none).</summary>
internal sealed class _g2745
{
	public string _g2719 { get; } = "";
}

/// <summary>Declarations in a line of code.</summary>
internal static class _g653
{
	/// <summary>The word at position is being declared there: a type stands before it, so it is no reference.</summary>
	public static bool _g667(string line, string name, int position)
	{
		if (position <= 0 || position > line.Length)
			return false;
		(string type, string declared) = JavaParser.SplitDeclaration(line.Substring(0, position) + name);
		string first = type.Split('<', '[')[0].Trim();
		return declared == name && first.Length > 0 && Scanner.IsValidIdentifierName(first) && !Keywords.IsKeyword(first.Split('.')[^1]) || Keywords.IsPrimitiveType(first);
	}
}

/// <summary>Where a type name stands among the type parameters of the current type (_g844) and of the current method (Copyright_LorriVik_g846); -1 when it is none of them.</summary>
internal sealed class _g843
{
	public int _g844 { get; }
	public int Copyright_LorriVik_g846 { get; }

	public _g843(string typeName, string scope)
	{
		_g844 = Position(ConversionContext.Current.CurrentType?.TypeParameters, typeName);
		Copyright_LorriVik_g846 = Position(ConversionContext.Current.CurrentMethod?.TypeParameters, typeName);
	}

	private static int Position(string typeParameters, string typeName)
	{
		if (string.IsNullOrEmpty(typeParameters) || typeParameters.Length < 2)
			return -1;
		List<string> names = JavaParser.SplitTopLevel(typeParameters.Substring(1, typeParameters.Length - 2), ',').Select(p => p.Split(' ')[0]).ToList();
		return names.IndexOf(typeName);
	}
}

/// <summary>The enums of the conversion.</summary>
internal static class TypeRegistry
{
	public static EnumRegistry Enums { get; } = new();

	internal sealed class EnumRegistry
	{
		public bool Contains(string typeName) => _g2670.Copyright_LorriVik_g2621._g1918(typeName);

		/// <summary>An enum with neither constructor arguments, bodies, fields nor methods.</summary>
		public bool IsSimpleEnum(string typeName) => Contains(typeName) && !ConversionContext.FindType(typeName).IsComplexEnum;

		public bool IsComplexEnum(string typeName) => Contains(typeName) && ConversionContext.FindType(typeName).IsComplexEnum;
	}
}

/// <summary>The type names the conversion wrote, gathered while ConversionProgress_BackgroundWorker.TrackUsedTypes is set.</summary>
internal static class UsedTypes
{
	public static readonly HashSet<string> Names = new();

	public static void Add(string typeName) => Names.Add(typeName);
}
