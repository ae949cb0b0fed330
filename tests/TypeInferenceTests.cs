/*
 * Checks type inference on single Java expressions and the C# spelling of types in converted
 * declarations. Part of that spelling depends on a global converter option.
 */
using Xunit;

public class TypeInferenceTests
{
	private static string TypeOf(string expression)
	{
		// The assertion makes an uninferrable expression fail here instead of returning an empty
		// string.
		Assert.True(ExpressionTypes.TryGetExpressionType(expression, out string typeName, out string typeArguments, out string arraySuffix, false, false));
		// Joining name, type arguments and array suffix gives one comparable string, such as int
		// with [] giving int[].
		return typeName + typeArguments + arraySuffix;
	}

	[Fact]
	public void TheTypesOfLiteralsCastsBinaryExpressionsAndCallsOnKnownTypes()
	{
		Assert.Equal("long", TypeOf("1L"));
		Assert.Equal("char", TypeOf("'c'"));
		Assert.Equal("long", TypeOf("(long) x"));
		// An int added to a double gives double.
		Assert.Equal("double", TypeOf("1 + 2.0"));
		Assert.Equal("bool", TypeOf("x == 1"));
		Assert.Equal("int", TypeOf("Integer.parseInt(s)"));
		Assert.Equal("string", TypeOf("s.substring(1)"));
	}

	[Fact]
	public void TypeNamesAreSpelledInCSharpAndAWrapperTypeArgumentFollowsTheOption()
	{
		string java = "void f() {\n    Integer x = 1; String s = \"a\"; Object o = s; boolean b = true; byte y = 1;\n    java.util.ArrayList<Integer> l;\n}";
		// Java byte is signed, so it becomes sbyte rather than byte.
		Assert.Equal("using System.Collections.Generic;\n\ninternal virtual void f()\n{\n\tint x = 1;\n\tstring s = \"a\";\n\tobject o = s;\n\tbool b = true;\n\tsbyte y = 1;\n\tList<int> l;\n}", Run.Snippet(java));

		// This option is global, so the finally block restores its default of true.
		Options.ConverterOptions.Use_primitives_for_generic_type_args = false;
		try
		{
			// With the option off, a wrapper type argument becomes nullable int?, while the plain
			// Integer declaration still becomes int.
			Assert.Contains("\tList<int?> l;", Run.Snippet(java));
			Assert.Contains("\tint x = 1;", Run.Snippet(java));
		}
		finally
		{
			Options.ConverterOptions.Use_primitives_for_generic_type_args = true;
		}
	}
}
