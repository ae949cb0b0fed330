/*
 * Checks conversion steps that run only when an option allows them, and the helper classes and
 * renames that certain Java constructs bring into the output. Each test converts Java with
 * Run.Snippet, or with Run.Folder for several files, and compares the C#. Options are set in the
 * first delegate of Run.WithSettings, and the checks run in its second. NameConflictTests reads
 * the conversion's WarningCount through Run.Folder's out parameter, and the folder tests delete
 * their folder at the end.
 */
using Options;
using Xunit;

/// <summary>The conversion steps that an option governs, each with its option turned from its default.</summary>
public class OptionalStepTests
{
	[Fact]
	public void TheBreakOptionsBreakLongCodeLinesWithContinuationsInTheOutputsIndentation()
	{
		// The thresholds are set low so that this short code still breaks. The if has two
		// conditions, meeting the minimum of 2. The declaration passes 20 characters, the call
		// passes 10, and the concatenation line passes 10.
		string java = "class A {\n    void f(int alpha, int beta) {\n        if (alpha > 1 && beta > 2) { g(alpha, beta); }\n        String s = \"one\" + \"two\";\n    }\n}\n";
		Run.WithSettings(() =>
		{
			ConverterOptions.BreakControlStructures = true;
			ConverterOptions.BreakControlStructuresMinimumConditions = 2;
			ConverterOptions.BreakMethodDeclarations = true;
			ConverterOptions.BreakMethodDeclarationsMaximumCharactersPerLine = 20;
			ConverterOptions.BreakMethodCalls = true;
			ConverterOptions.BreakMethodCallsMaximumCharactersPerLine = 10;
			ConverterOptions.BreakStringConcatenation = true;
			ConverterOptions.BreakStringConcatenationMinimumLineLength = 10;
		}, () => Assert.Equal("internal class A\n{\n\tinternal virtual void f(int alpha,\n\t\tint beta)\n\t{\n\t\tif (alpha > 1\n\t\t\t&& beta > 2)\n\t\t{\n\t\t\tg(alpha,\n\t\t\t\tbeta);\n\t\t}\n" +
			"\t\tstring s = \"one\"\n\t\t\t+ \"two\";\n\t}\n}", Run.Snippet(java)));
	}

	[Fact]
	public void TheIgnoreImportsOptionDecidesWhichImportsGiveAUsing()
	{
		string java = "package p;\nimport java.util.List;\nimport org.lib.Thing;\nclass A { }\n";
		// By default the org import gives a using and the java.util import gives none.
		Assert.StartsWith("using org.lib;\n\nnamespace p", Run.Snippet(java));
		// With Ignore_imports set to org, the org import drops out and java.util now gives a
		// using, so the setting decides in place of that default.
		Run.WithSettings(() => ConverterOptions.Ignore_imports = "org", () => Assert.StartsWith("using java.util;\n\nnamespace p", Run.Snippet(java)));
	}

	[Fact]
	public void TaggedCommentedOutCodeComesBackConvertedOrAsWritten()
	{
		string java = "void f() {\n    //<conv>\n    //java.util.ArrayList<String> a = new java.util.ArrayList<String>();\n    //</conv>\n    //<raw>\n    //String keep = \"x\";\n    //</raw>\n}\n";
		// By default tagged commented-out code stays a comment.
		Assert.Contains("//java.util.ArrayList<String>", Run.Snippet(java));
		Run.WithSettings(() =>
		{
			ConverterOptions.Convert_and_uncomment_code_in_comments = "conv";
			// The conv block is uncommented and converted, adding using
			// System.Collections.Generic. The raw block keeps Java's String and lands at column 0,
			// since it is copied as written.
			ConverterOptions.Uncomment_code_in_comments_without_conversion = "raw";
		}, () => Assert.Equal("using System.Collections.Generic;\n\ninternal virtual void f()\n{\n\tList<string> a = new List<string>();\nString keep = \"x\";\n}", Run.Snippet(java)));
	}

	[Fact]
	public void TargetTypedNewDropsTheTypeThatTheDeclarationNames()
	{
		string java = "class A {\n    StringBuilder b = new StringBuilder();\n    void f() {\n        StringBuilder c = new StringBuilder();\n        Object o = new StringBuilder();\n    }\n}\n";
		// new() is used only where the declared type equals the created type, so Object o keeps
		// new StringBuilder().
		Run.WithSettings(() => ObjectCreationOptions.UseTargetTypedNew = true, () => Assert.Equal("using System.Text;\n\ninternal class A\n{\n\tinternal StringBuilder b = new();\n\tinternal virtual void f()\n\t{\n" +
			"\t\tStringBuilder c = new();\n\t\tobject o = new StringBuilder();\n\t}\n}", Run.Snippet(java)));
	}

	[Fact]
	public void CollectionFactoriesBecomeInitializersThatTheFormatterKeepsOnTheirLine()
	{
		string java = "class A {\n    java.util.List<Integer> xs = java.util.List.of(1, 2);\n    void f() {\n        java.util.List<String> n = java.util.Arrays.asList(\"x\");\n" +
			"        java.util.Map<String, Integer> m = java.util.Map.of(\"a\", 1);\n        java.util.Map<String, Integer> e = java.util.Map.ofEntries(java.util.Map.entry(\"k\", 2));\n    }\n}\n";
		// List.of and Arrays.asList become list initializers. Map.of and ofEntries become
		// dictionary initializers with one {key, value} pair per entry, kept on the declaration's
		// line.
		Assert.Equal("using System.Collections.Generic;\n\ninternal class A\n{\n\tinternal List<int> xs = new List<int> {1, 2};\n\tinternal virtual void f()\n\t{\n\t\tList<string> n = new List<string> {\"x\"};\n" +
			"\t\tDictionary<string, int> m = new Dictionary<string, int> { {\"a\", 1} };\n\t\tDictionary<string, int> e = new Dictionary<string, int> { {\"k\", 2} };\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void TypographicQuotesInCodeBecomePlainOnes()
	{
		// Only the curly quotes that delimit the literals are replaced; the apostrophe inside the
		// string stays.
		Assert.Equal("internal string s = \"a’b\";\ninternal char c = 'x';", Run.Snippet("String s = \u201ca’b\u201d;\nchar c = \u2018x\u2019;\n"));
	}
}

public class NameConflictTests
{
	[Fact]
	public void ConflictingNamesAreRenamedWithTheirUsesInEveryFileUnderANote()
	{
		string folder = Run.Folder(out Conversion conversion,
			("A.java", "class A {\n    int size;\n    int size() { return size; }\n    void A() { }\n    String ToString() { return \"a\"; }\n    public String toString() { return ToString(); }\n}\n", null),
			("B.java", "class B {\n    void f(A a) { a.size = a.size(); a.A(); new A(); }\n}\n", null));
		string a = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "A.cs"));
		string note = "\t//" + ConverterOptions.NoteMessage;
		// Three renames are made, each under its own note.
		Assert.Equal(3, conversion.WarningCount);
		// The field is renamed and the method keeps size.
		Assert.Contains(note + "Field name conflicts with a method name of the current type:\n\tinternal int size_Conflict;", a);
		Assert.Contains("\t\treturn size_Conflict;", a);
		Assert.Contains(note + "Members cannot have the same name as their enclosing type:\n\tinternal virtual void A_Conflict()", a);
		// toString takes the C# name ToString, so the existing ToString method moves aside to
		// ToString_Conflict, and its call in toString follows.
		Assert.Contains(note + "Method name conflics with another method's changed name:\n\tinternal virtual string ToString_Conflict()", a);
		Assert.Contains("\t\treturn ToString_Conflict();", a);
		// The renames reach B.cs: the field access and A() call change. new A() keeps the class
		// name, and the call a.size() is unchanged.
		Assert.Contains("\t\ta.size_Conflict = a.size();\n\t\ta.A_Conflict();\n\t\tnew A();", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "B.cs")));
		System.IO.Directory.Delete(folder, true);
	}

	[Fact]
	public void AClassNamedMainThatHoldsTheEntryPointIsRenamed()
	{
		// main becomes Main, the same name as its class, so the class is renamed, and its use
		// inside the method follows.
		Assert.Equal("public class Main_Conflict\n{\n\t//" + ConverterOptions.NoteMessage + "Members cannot have the same name as their enclosing type:\n\tpublic static void Main(string[] args)\n\t{\n\t\tMain_Conflict m = new Main_Conflict();\n\t}\n}",
			Run.Snippet("public class Main {\n    public static void main(String[] args) {\n        Main m = new Main();\n    }\n}\n"));
	}
}

public class HelperClassTests
{
	[Fact]
	public void TheStringListAndByteBufferHelpersAreReachedByTheirCalls()
	{
		string java = "void f(java.util.List<String> names, byte[] data, String s) {\n    String first = names.remove(0);\n    boolean b = s.startsWith(\"x\", 2);\n" +
			"    String t = new String(data, \"UTF-8\");\n    String u = new String(new char[] {'a'});\n    byte[] raw = s.getBytes(\"UTF-8\");\n    java.nio.ByteBuffer buffer = java.nio.ByteBuffer.allocate(8);\n}\n";
		string result = Run.Snippet(java);
		// Java's byte becomes sbyte, both being signed. remove(0) with its result used becomes
		// RemoveAndReturn. new String over bytes and a charset goes through StringHelper, while a
		// char array maps to new string directly.
		Assert.StartsWith("using System.Collections.Generic;\n\ninternal virtual void f(List<string> names, sbyte[] data, string s)\n{\n\tstring first = names.RemoveAndReturn(0);\n\tbool b = s.StartsWith(\"x\", 2);\n" +
			"\tstring t = StringHelper.NewString(data, \"UTF-8\");\n\tstring u = new string(new char[] {'a'});\n\tsbyte[] raw = s.GetBytes(\"UTF-8\");\n\tByteBuffer buffer = ByteBuffer.allocate(8);\n}", result);
		// Each helper reached is appended to the output as a class of its own.
		Assert.Contains("internal static class ListHelper", result);
		Assert.Contains("internal static class StringHelper", result);
		Assert.Contains("internal class ByteBuffer", result);
		// compact's new stream is the one that the typed gets and puts then read and write
		Assert.Contains("\t\tstream = newStream;\n\t\treader = new BinaryReader(stream);\n\t\twriter = new BinaryWriter(stream);\n", result);
		// When the removed element is not used, no ListHelper is emitted.
		Assert.DoesNotContain("ListHelper", Run.Snippet("void f(java.util.List<String> names) {\n    names.remove(0);\n}\n"));
	}

	[Fact]
	public void TheCollectionStringAndArraysHelpersGiveJavasResults()
	{
		string result = Run.Snippet("void f(java.util.List<Integer> a, java.util.List<Integer> b, int[] c) {\n    a.removeAll(b);\n    String[] parts = \",,\".split(\",\");\n    int[] d = Arrays.copyOfRange(c, 1, 5);\n}\n");
		// removeAll takes every occurrence, a split of delimiters alone is empty, a range past the end is padded
		Assert.Contains("\t\t\twhile (c1.Contains(item))\n", result);
		// For ",,".split(",") the array holds three empty strings. i runs 3, 2, 1 without finding
		// a non-empty entry, reaches i == 0, and so leaves nothing, as Java's split does.
		Assert.Contains("\t\t\t\tfor (int i = splitArray.Length; i >= 0; i--)\n\t\t\t\t{\n\t\t\t\t\tif (i == 0 || splitArray[i - 1].Length > 0)\n", result);
		// With c of length 3, copyOfRange(c, 1, 5) has length 4 but copies Math.Min(4, 2) = 2
		// elements, leaving the rest zero.
		Assert.Contains("\t\tArray.Copy(original, fromIndex, dest, 0, Math.Min(length, original.Length - fromIndex));\n", result);
	}
}
