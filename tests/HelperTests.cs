/*
 * Tests how ExpressionScanner scans operands and brackets. It then runs a conversion in which
 * commas and comment markers sit inside literals and generic brackets.
 */
using Code_Conversion_Core;
using Xunit;

public class HelperTests
{
	[Fact]
	public void AnOperandEndsWhereItsPrecedenceSaysAndKeepsItsLiteralsAndNestedBrackets()
	{
		string line = "x = a + b * c;";
		// Multiplication binds tighter than addition, so the left operand of * is only b, while
		// the right operand of + runs through c.
		Assert.Equal("b", ExpressionScanner.GetLeftOperand(line, line.IndexOf('*'), OperatorPrecedence.MultiplicativeOrHigher).Trim());
		Assert.Equal("b * c", ExpressionScanner.GetRightOperand(line, line.IndexOf('+'), OperatorPrecedence.AdditiveOrHigher).Trim());

		string call = "y = f(\"a+b\", g(c)) + d;";
		Assert.Equal("f(\"a+b\", g(c))", ExpressionScanner.GetLeftOperand(call, call.LastIndexOf('+'), OperatorPrecedence.AdditiveOrHigher).Trim());

		// a call that the line does not close runs to the line's end
		ExpressionScanner.FindExpressionEnd("a ? b : f(c,", 7, out int end);
		// Scanning from index 7, the call is never closed, so end is 11, the index of the final
		// comma.
		Assert.Equal(11, end);

		// The first bracket closes at index 2, before the end of the string.
		Assert.False(ExpressionScanner.IsFullyParenthesized("(a)(b)"));
		Assert.True(ExpressionScanner.IsFullyParenthesized("((a)+(b))"));
		ExpressionScanner.SplitGenericType("Map<String, List<Integer>>", out string baseName, out string typeArguments);
		Assert.Equal(("Map", "<String, List<Integer>>"), (baseName, typeArguments));
	}

	[Fact]
	public void SeparatorsAndCommentMarkersInsideLiteralsOrBracketsAreNotMatches()
	{
		string java = "void f(java.util.Map<String, Integer> m, String s) {\n    String t = \"a // b, c\";    // note\n}";
		Assert.Equal("using System.Collections.Generic;\n\ninternal virtual void f(Dictionary<string, int> m, string s)\n{\n\tstring t = \"a // b, c\"; // note\n}", Run.Snippet(java));
	}
}
