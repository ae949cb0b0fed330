/*
 * Converts Java snippets, and some whole files through Run.Folder, and compares the output with
 * the note the converter places above a construct it changes or cannot convert. Each expected note
 * is a comment sign, then one of the TaskMessage, NoteMessage or WarningMessage prefixes of
 * ConverterOptions, then its text, so the strings are built from those prefixes. Run.WithSettings
 * runs an assertion with an option changed. A folder conversion's WarningCount shows how many
 * notes were counted.
 */
using Options;
using Xunit;

/// <summary>The notes of the conversion, each written where its construct is met, with the conversion its text describes.</summary>
public class NoteTests
{
	[Fact]
	public void ASnippetsStaticInitializerAndConstructorWithoutTheirClassGetTheirNotes()
	{
		string java = "static { x = 1; }\nFoo(int a) { }\n";
		// With no enclosing class, the static block gets a note and is named Foo like the
		// constructor after it, and that constructor gets a warning.
		Assert.Equal("//" + ConverterOptions.NoteMessage + "This static initializer block is converted to a static constructor, but there is no current class:\nstatic Foo()\n{\n\tx = 1;\n}\n//" + ConverterOptions.WarningMessage + "The following constructor is declared outside of its associated class:\ninternal Foo(int a)\n{\n}", Run.Snippet(java));
	}

	[Fact]
	public void ARecordsCompactConstructorStaysUnderItsNote()
	{
		string java = "record P(int x) {\n    P {\n        if (x < 0) throw new IllegalArgumentException();\n    }\n}\n";
		// The compact constructor is left in place under its note, but its body is still
		// converted: IllegalArgumentException becomes System.ArgumentException.
		Assert.Equal("internal record class P(int x)\n{\n\t//" + ConverterOptions.TaskMessage + "The following record 'compact constructor' is not converted by " + AppCore.ProductName + ":\n\tP\n\t{\n\t\tif (x < 0) throw new System.ArgumentException();\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void FinalizeIsTheFinalizerAndItsBaseCallGivesWayToTheNote()
	{
		string java = "class R {\n    protected void finalize() {\n        close();\n        super.finalize();\n    }\n}\n";
		// finalize becomes the ~R finalizer. The super.finalize() call is dropped, and its note is
		// the last line of the body.
		Assert.Equal("internal class R\n{\n\t~R()\n\t{\n\t\tclose();\n\t\t//" + ConverterOptions.NoteMessage + "The base class finalizer method is automatically called in C#:\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void FinalParametersGetTheirNoteWhereTheyAreNotInParameters()
	{
		string java = "void f(final int a) { }\n";
		// By default a final parameter becomes an in parameter. With that option off, final is
		// dropped and a warning goes above the method.
		Assert.Equal("internal virtual void f(in int a)\n{\n}", Run.Snippet(java));
		Run.WithSettings(() => ConversionOptions.ConvertFinalParamsToCSharpInParams = false,
			() => Assert.Equal("//" + ConverterOptions.WarningMessage + "'final' parameters are ignored unless the option to convert to C# 7.2 'in' parameters is selected:\ninternal virtual void f(int a)\n{\n}", Run.Snippet(java)));
	}

	[Fact]
	public void ASwitchExpressionWithBlockArmsStaysUnderItsNote()
	{
		string java = "int f(int k) {\n    int r = switch (k) {\n        case 1 -> 10;\n        default -> {\n            yield k;\n        }\n    };\n    return r;\n}\n";
		// A block arm with yield keeps the whole switch expression unconverted under its note;
		// only the arrows are turned into =>.
		Assert.Equal("internal virtual int f(int k)\n{\n\t//" + ConverterOptions.TaskMessage + "The following 'switch expression' cannot be converted by " + AppCore.ProductName + ":\n\tint r = switch (k)\n\t{\n\tcase 1 => 10;\n\t\tdefault =>\n\t\t{\n\t\t\tyield k;\n\t\t}\n\t};\n\treturn r;\n}", Run.Snippet(java));
	}

	[Fact]
	public void WildcardsGetTheirNotesByWhereTheyStand()
	{
		string java = "class W {\n    java.util.List<? extends Number> nums;\n    W(java.util.List<? super Integer> sink) { }\n    void take(java.util.List<?> any) { }\n}\n";
		// Each place gives a different outcome. The field's extends wildcard becomes its bound,
		// with a warning. The constructor and method parameters keep their wildcards under task
		// notes, and the super one gets two notes.
		Assert.Equal("using System.Collections.Generic;\n\ninternal class W\n{\n\t//" + ConverterOptions.WarningMessage + "Java wildcard generics have no direct equivalent in C#:\n\tinternal List<Number> nums;\n\t//" + ConverterOptions.TaskMessage + "Wildcard generics in constructor parameters are not converted. Move the generic type parameter and constraint to the class header:\n\t//" + ConverterOptions.TaskMessage + "There is no C# equivalent to the Java 'super' constraint:\n\tinternal W(List<? super int> sink)\n\t{\n\t}\n\t//" + ConverterOptions.TaskMessage + "Wildcard generics in method parameters are not converted:\n\tinternal virtual void take(List<?> any)\n\t{\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void EnumConstantsWithBodiesOrLambdasGetTheirNotes()
	{
		string java = "enum Op {\n    PLUS { int apply(int a) { return a; } },\n    MINUS(a -> a);\n    Op() { }\n    Op(java.util.function.IntUnaryOperator f) { }\n}\n";
		// An enum with a constant body or constructor arguments becomes a sealed class of static
		// readonly instances. Ordinals come from nextOrdinal++ in declaration order, so PLUS is 0
		// and MINUS is 1. PLUS's body is left as a loose block and MINUS's lambda is left as
		// written, each under its note.
		Assert.Equal("using System;\nusing System.Collections.Generic;\n\ninternal sealed class Op\n{\n\t//" + ConverterOptions.TaskMessage + "Enum value-specific class bodies are not converted by " + AppCore.ProductName + ":\n\tpublic static readonly Op PLUS = new Op(\"PLUS\", InnerEnum.PLUS);\n\t{\n\t\tint apply(int a)\n\t\t{\n\t\t\treturn a;\n\t\t}\n\t}\n\t//" + ConverterOptions.TaskMessage + "Enum value constructions containing lambdas are not converted by " + AppCore.ProductName + ":\n\tpublic static readonly Op MINUS = new Op(\"MINUS\", InnerEnum.MINUS, a -> a);\n\n\tprivate static readonly List<Op> valueList = new List<Op>();\n\n\tstatic Op()\n\t{\n\t\tvalueList.Add(PLUS);\n\t\tvalueList.Add(MINUS);\n\t}\n\n\tpublic enum InnerEnum\n\t{\n\t\tPLUS,\n\t\tMINUS\n\t}\n\n\tpublic readonly InnerEnum innerEnumValue;\n\tprivate readonly string nameValue;\n\tprivate readonly int ordinalValue;\n\tprivate static int nextOrdinal = 0;\n\n\tinternal Op(string name, InnerEnum innerEnum)\n\t{\n\t\tnameValue = name;\n\t\tordinalValue = nextOrdinal++;\n\t\tinnerEnumValue = innerEnum;\n\t}\n\tinternal Op(string name, InnerEnum innerEnum, Func<int, int> f)\n\t{\n\t\tnameValue = name;\n\t\tordinalValue = nextOrdinal++;\n\t\tinnerEnumValue = innerEnum;\n\t}\n\n\tpublic static Op[] values()\n\t{\n\t\treturn valueList.ToArray();\n\t}\n\n\tpublic int ordinal()\n\t{\n\t\treturn ordinalValue;\n\t}\n\n\tpublic override string ToString()\n\t{\n\t\treturn nameValue;\n\t}\n\n\tpublic static Op valueOf(string name)\n\t{\n\t\tforeach (Op enumInstance in Op.valueList)\n\t\t{\n\t\t\tif (enumInstance.nameValue == name)\n\t\t\t{\n\t\t\t\treturn enumInstance;\n\t\t\t}\n\t\t}\n\t\tthrow new System.ArgumentException(name);\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void MethodReferencesBecomeMethodGroupsOrGetTheirNote()
	{
		string java = "void f(java.util.List<String> l) {\n    l.forEach(System.out::println);\n    l.stream().map(String::length);\n    Runnable r = this::f;\n}\n";
		// System.out::println and this::f become method groups, with Runnable turned into Action.
		// String::length, an instance method on an arbitrary object, keeps its Java syntax under a
		// note.
		Assert.Equal("using System;\nusing System.Collections.Generic;\nusing System.Linq;\n\ninternal virtual void f(List<string> l)\n{\n\tl.ForEach(Console.WriteLine);\n\t//" + ConverterOptions.TaskMessage + "Method reference arbitrary object instance method syntax is not converted by " + AppCore.ProductName + ":\n\tl.Select(string::length);\n\tAction r = f;\n}", Run.Snippet(java));
	}

	[Fact]
	public void StaticImportsBecomeUsingStaticOfTheMappedClassOrGetTheirNote()
	{
		string java = "import static java.lang.Math.max;\nimport static java.util.Collections.nCopies;\nimport static java.lang.System.out;\nimport static java.lang.Integer.MIN_VALUE;\nimport static java.util.Arrays.asList;\nclass I {\n    int f(int max) { out.println(asList(max)); return max(max, MIN_VALUE); }\n}\n";
		// Imports of mapped classes become using static of the .NET class, and the unmapped
		// nCopies is commented out under a note. The calls in the body are still written fully
		// qualified, and the parameter max is not mistaken for the imported method.
		Assert.Equal("using System;\nusing System.Linq;\n\nusing static System.Math;\n//" + ConverterOptions.TaskMessage + "This Java 'import static' statement cannot be converted to C#:\n//import static java.util.Collections.nCopies;\nusing static System.Console;\nusing static System.Int32;\ninternal class I\n{\n\tinternal virtual int f(int max)\n\t{\n\t\tConsole.WriteLine(Enumerable.ToList(new[] { max }));\n\t\treturn Math.Max(max, int.MinValue);\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void ANativeMethodIsADllImportExternWithItsNotes()
	{
		string java = "class N {\n    static {\n        System.loadLibrary(\"clock\");\n    }\n    native int g(int x);\n    int h(N n) { return this.g(1) + n.g(2); }\n}\n";
		// The native method becomes a static extern under a task note that asks for the dll name.
		// Because the method is now static, the calls through this and n become N.g.
		Assert.Equal("using System.Runtime.InteropServices;\n\ninternal class N\n{\n\tstatic N()\n\t{\n\t\t//" + ConverterOptions.TaskMessage + "The library is specified in the 'DllImport' attribute for C#:\n\t\t//System.loadLibrary(\"clock\");\n\t}\n" +
			"\t//" + ConverterOptions.TaskMessage + "Replace 'unknown' with the appropriate dll name:\n\t[DllImport(\"unknown\")]\n\tinternal static extern int g(int x);\n\tinternal virtual int h(N n)\n\t{\n\t\treturn N.g(1) + N.g(2);\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void AnAnnotationWithoutADotNetAttributeGetsItsNote()
	{
		string java = "@Entity\nclass E { }\n";
		// Entity has no mapped attribute, so it is kept as [Entity] under a task note.
		Assert.Equal("//" + ConverterOptions.TaskMessage + "Most Java annotations will not have direct .NET equivalent attributes:\n[Entity]\ninternal class E\n{\n}", Run.Snippet(java));
		// written by the build step, counted with the others
		string folder = Run.Folder(out Conversion conversion, ("E.java", java, null));
		// In a file conversion, the note counts as the conversion's one warning.
		Assert.Equal(1, conversion.WarningCount);
		System.IO.Directory.Delete(folder, true);
	}

	[Fact]
	public void AnAnonymousClasssMethodLosesItsThrowsUnderItsNote()
	{
		string java = "class T {\n    interface Task { void run() throws Exception; void stop(); }\n    Task make() {\n        return new Task() {\n            public void run() throws Exception { }\n            public void stop() { }\n        };\n    }\n}\n";
		// The anonymous class's run method keeps its body but loses throws Exception, with a
		// warning above it.
		Assert.Contains("\t\t//" + ConverterOptions.WarningMessage + "Method 'throws' clauses are not available in C#:\n\t\tpublic void run()\n", Run.Snippet(java));
	}

	[Fact]
	public void ASwitchExpressionWithinALargerExpressionOrALambdaIsConvertedAndOneWithBlockArmsInAnInitializerGetsItsNote()
	{
		string java = "class S {\n    static java.util.function.IntUnaryOperator op = k -> switch (k) { case 1 -> 10; default -> 20; };\n    static int v = switch (1) {\n        case 1 -> { yield 2; }\n        default -> 3;\n    };\n    int f(int k) {\n        return 1 + switch (k) { case 1 -> 5; default -> 6; };\n    }\n}\n";
		// Inside a lambda or a larger expression, the switch becomes a C# switch expression with _
		// for default. The one with a block arm in the field initializer only gets its note.
		string result = Run.Snippet(java);
		Assert.Contains("\tinternal static Func<int, int> op = k => k switch\n\t{\n\t\t1 => 10,\n\t\t_ => 20\n\t};\n", result);
		Assert.Contains("\t//" + ConverterOptions.TaskMessage + "The following 'switch expression' cannot be converted by " + AppCore.ProductName + ":\n\tinternal static int v = switch (1)\n", result);
		Assert.Contains("\t\treturn 1 + k switch\n\t\t{\n\t\t\t1 => 5,\n\t\t\t_ => 6\n\t\t};\n", result);
	}

	[Fact]
	public void ASuperBoundGetsItsNoteFromAFileAsFromASnippet()
	{
		string java = "class W {\n    static void fill(java.util.List<? super Integer> out, int n) { }\n}\n";
		// A snippet keeps the super wildcard, while a file conversion turns the parameter into a
		// type parameter T. Both carry the same note, and out becomes @out because it is a C#
		// keyword.
		string note = "\t//" + ConverterOptions.TaskMessage + "There is no C# equivalent to the Java 'super' constraint:\n";
		Assert.Contains(note + "\tinternal static void fill(List<? super int> @out, int n)\n", Run.Snippet(java));
		string folder = Run.Folder(out Conversion conversion, ("W.java", java, null));
		Assert.Contains(note + "\tinternal static void fill<T>(List<T> @out, int n)\n", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "W.cs")));
		Assert.Equal(1, conversion.WarningCount);
		System.IO.Directory.Delete(folder, true);
	}

	[Fact]
	public void TheAnnotationsOfParametersAndLocalsAreAttributesOrGoOrGetTheirNote()
	{
		string java = "class A {\n    @interface Checked { }\n    int f(@Checked int v, @Deprecated String s, @Nonnull int w) {\n        @SuppressWarnings(\"unused\") int unused = 1;\n        @Nonnull String q = \"q\";\n        return v;\n    }\n}\n";
		// Checked, which the file declares, and Nonnull stay as attributes, while Deprecated and
		// SuppressWarnings are dropped. A note goes above the method and another above the local
		// q.
		Assert.Contains("\t//" + ConverterOptions.TaskMessage + "Most Java annotations will not have direct .NET equivalent attributes:\n\tinternal virtual int f([Checked] int v, string s, [Nonnull] int w)\n\t{\n\t\tint unused = 1;\n" +
			"\t\t//" + ConverterOptions.TaskMessage + "Most Java annotations will not have direct .NET equivalent attributes:\n\t\tstring q = \"q\";\n", Run.Snippet(java));
	}

	[Fact]
	public void TheNotesOfFinalsPatternsAnonymousClassesMultiCatchesAndTypesWithinEnumsStandWhereTheConversionCannotHandleThem()
	{
		string java = "class M {\n    interface L { void on(String s); }\n    java.util.List<Object> seen;\n    {\n        Runnable block = new Runnable() { public void run() { } };\n    }\n    void f(Object o) {\n        L l = new L() {\n            public void on(String s) { seen.add(this); }\n        };\n" +
			"        try {\n            g();\n        }\n        catch (final RuntimeException e) {\n        }\n        try {\n            g();\n        }\n        catch (E1 | E2 e) {\n            e.code();\n        }\n" +
			"        if (o instanceof java.util.List<?> lst) { }\n        final int k = 3;\n        final String name = \"n\" + k;\n    }\n}\n";
		string result = Run.Snippet(java);
		// The anonymous Runnable in the instance initializer is left unconverted. The L instance
		// becomes a lambda and gets a note for its use of this.
		Assert.Contains("\t\t//" + ConverterOptions.TaskMessage + "The following anonymous inner class could not be converted:\n\t\tAction block = new Action()\n", result);
		Assert.Contains("\t\t//" + ConverterOptions.TaskMessage + "Use of 'this' in an anonymous inner class is not converted by " + AppCore.ProductName + ":\n\t\tL l = (string s) =>\n", result);
		// The final catch parameter is dropped with a warning, and RuntimeException maps to
		// Exception.
		Assert.Contains("\t\t//" + ConverterOptions.WarningMessage + "'final' catch parameters are not available in C#:\n\t\tcatch (Exception e)\n", result);
		Assert.Contains("\t\t//" + ConverterOptions.TaskMessage + "The following Java 'multi-catch' could not be converted to a C# exception filter:\n\t\tcatch (E1 | E2 e)\n", result);
		Assert.Contains("\t\t//" + ConverterOptions.TaskMessage + "The following 'instanceof' pattern variable could not be converted:\n", result);
		// A final local with a constant value becomes const. One built from a string concatenation
		// stays a variable under a warning.
		Assert.Contains("\t\tconst int k = 3;\n\t\t//" + ConverterOptions.WarningMessage + "The original Java variable was marked 'final':\n\t\tstring name = \"n\" + k;\n", result);
		// With complex enums left as enums, a type nested in the enum gets a note. The enum's
		// header is cut off by its length and tabs before comment signs are removed, so the
		// compared text starts at the note.
		Run.WithSettings(() => ConversionOptions.ConvertComplexEnumsToClasses = false,
			() => Assert.StartsWith("//" + ConverterOptions.TaskMessage + AppCore.ProductName + " does not convert types within enums:\n\tinternal class Inner\n", Run.Snippet("enum E {\n    A;\n    class Inner { }\n}\n").Substring("internal enum E\n{\n\tA;\n\t".Length).Replace("\t//", "//")));
	}

	[Fact]
	public void ASnippetsFinalizerWithoutItsClassIsNamedAsItsStaticConstructorIs()
	{
		// With no class to take a name from, the finalizer is named ClassName.
		Assert.Equal("~ClassName()\n{\n\tclose();\n}", Run.Snippet("protected void finalize() { close(); }\n"));
	}
}
