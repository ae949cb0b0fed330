/*
 * Runs Java text through Run.Snippet and compares the C# it returns with the expected text
 * exactly, so every tab and newline counts. The theory takes a source and target pair for each
 * Sample value. Each fact flips one option, which is static state shared by all tests. WithOption
 * sets the value, runs the assertions and resets the option in finally, so later tests again see
 * the defaults that each test's first assertion relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SampleTests
{
	/// <summary>
	/// Every Sample value except EOF is wrapped in a one-element array, because MemberData passes
	/// each array as one call's arguments; the theory then runs once per sample.
	/// </summary>
	public static IEnumerable<object[]> AllSamples() => Enum.GetValues<Sample>().Where(s => s != Sample.EOF).Select(s => new object[] { s });

	[Theory]
	[MemberData(nameof(AllSamples))]
	public void ASampleConvertsToItsTarget(Sample sample)
	{
		// Both out strings are filled for the given sample; the returned C# must equal the target
		// character for character.
		Samples.GetSourceAndTarget(sample, out string source, out string target);
		Assert.Equal(target, Run.Snippet(source));
	}

	/// <summary>
	/// The finally sets the negation of value, not the value it found before, so this assumes the
	/// option's default is !value; a failing assertion inside test still resets it.
	/// </summary>
	private static void WithOption(Action<bool> set, bool value, Action test)
	{
		set(value);
		try
		{
			test();
		}
		finally
		{
			set(!value);
		}
	}

	[Fact]
	public void WithoutFunctionalInterfacesToDelegatesTheInterfaceStays()
	{
		string java = "@FunctionalInterface\ninterface Action {\n    void run();\n}\n";
		// With the default settings a functional interface becomes a delegate; the same input is
		// run again with the option off to show it stays an interface.
		Assert.Equal("internal delegate void Action();", Run.Snippet(java));
		WithOption(v => Options.ConversionOptions.FunctionalInterfacesToDelegates = v, false,
			() => Assert.Equal("internal interface Action\n{\n\tvoid run();\n}", Run.Snippet(java)));
	}

	[Fact]
	public void WithoutConvertComplexEnumsToClassesAComplexEnumStaysAnEnumWithNotes()
	{
		string java = "enum Coin {\n    PENNY(1);\n    private final int cents;\n    Coin(int cents) { this.cents = cents; }\n}\n";
		// By default an enum with a field and a constructor becomes a sealed class whose constants
		// are static readonly instances built from their name, an InnerEnum value and the
		// constructor argument.
		Assert.StartsWith("using System.Collections.Generic;\n\ninternal sealed class Coin\n{\n\tpublic static readonly Coin PENNY = new Coin(\"PENNY\", InnerEnum.PENNY, 1);", Run.Snippet(java));
		WithOption(v => Options.ConversionOptions.ConvertComplexEnumsToClasses = v, false, () =>
		{
			string result = Run.Snippet(java);
			// With the option off the output stays a C# enum, and each part that can't be
			// converted is kept as a comment that starts with TaskMessage.
			Assert.StartsWith("internal enum Coin\n{\n\t//" + Options.ConverterOptions.TaskMessage + "Non-ordinal enum value constructions are not converted", result);
			Assert.Contains("\t//" + Options.ConverterOptions.TaskMessage + "Enum fields are not converted by " + AppCore.ProductName + " unless you choose the option to convert complex enums to classes:\n\tprivate readonly int cents;", result);
		});
	}

	[Fact]
	public void PromoteTypesToPublicMakesAPackagePrivateTypePublic()
	{
		WithOption(v => Options.ConversionOptions.PromoteTypesToPublic = v, true,
			() => Assert.Equal("public class Foo\n{\n}", Run.Snippet("class Foo {\n}\n")));
	}

	[Fact]
	public void PromoteNonPrivateInstanceMethodsToPublicMakesAPackagePrivateMethodPublic()
	{
		WithOption(v => Options.ConversionOptions.PromoteNonPrivateInstanceMethodsToPublic = v, true,
			() => Assert.Equal("internal class Foo\n{\n\tpublic virtual void run()\n\t{\n\t}\n\tprivate void hidden()\n\t{\n\t}\n}", Run.Snippet("class Foo {\n    void run() { }\n    private void hidden() { }\n}\n")));
	}

	[Fact]
	public void ConvertHashMapGetToStrictEquivalentGetsNullForAMissingKeyThroughTheHelper()
	{
		string java = "void f(java.util.HashMap<String, String> m) {\n    String v = m.get(\"a\");\n}\n";
		// Without the option, get is the plain indexer; with it the call goes through
		// GetValueOrNull and a HashMapHelper class is added to the output.
		Assert.Contains("\tstring v = m[\"a\"];", Run.Snippet(java));
		WithOption(v => Options.ConversionOptions.ConvertHashMapGetToStrictEquivalent = v, true, () =>
		{
			string result = Run.Snippet(java);
			Assert.Contains("\tstring v = m.GetValueOrNull(\"a\");", result);
			Assert.Contains("internal static class HashMapHelper", result);
		});
	}

	[Fact]
	public void WithoutLeadingWhiteSpaceTabsTheIndentIsTabSizeSpaces()
	{
		// Two options change here, and TabSize goes back to 4 rather than to a negation, so they
		// are set and reset by hand instead of through WithOption.
		Options.ConverterOptions.LeadingWhiteSpaceTabs = false;
		Options.ConverterOptions.TabSize = 2;
		try
		{
			// The Replace adds the method's modifiers to the expected text; each level is indented
			// by two spaces because TabSize is 2.
			Assert.Equal("internal class Foo\n{\n  void f()\n  {\n    f();\n  }\n}".Replace("void f()", "internal virtual void f()"), Run.Snippet("class Foo {\n    void f() { f(); }\n}\n"));
		}
		finally
		{
			Options.ConverterOptions.LeadingWhiteSpaceTabs = true;
			Options.ConverterOptions.TabSize = 4;
		}
	}

	[Fact]
	public void EnumTypesToNullableTypesMakesADeclaredSimpleEnumNullable()
	{
		string java = "enum Color { RED }\nclass Paint {\n    Color color;\n}\n";
		// By default the field keeps the plain enum type; with the option the same field becomes
		// System.Nullable<Color>.
		Assert.EndsWith("internal class Paint\n{\n\tinternal Color color;\n}", Run.Snippet(java));
		WithOption(v => Options.ConversionOptions.EnumTypesToNullableTypes = v, true,
			() => Assert.Equal("internal enum Color\n{\n\tRED\n}\ninternal class Paint\n{\n\tinternal System.Nullable<Color> color;\n}", Run.Snippet(java)));
	}
}
