/*
 * Runs the whole conversion on folders and snippets, checking encodings, cross-file types, layout,
 * modifiers, constructors and Java idioms. Run.Folder writes files to a temporary folder, each
 * with its own encoding, converts them together and writes each .cs beside its source. Run.Snippet
 * returns the converted text for a fragment, so those tests compare strings directly.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

public class PipelineTests
{
	[Fact]
	public void AFolderConvertsEachFileBesideItInItsOwnEncodingSeeingTheTypesOfTheOthers()
	{
		string folder = Run.Folder(out _,
			("A.java", "package p;\nimport static p.Util.max;\npublic class A extends B {\n    public void run() { }\n}\n", null),
			("sub/B.java", "package p;\npublic class B {\n    public void run() { }\n    void take(java.util.List<? extends Number> numbers) { }\n}\n", Encoding.Unicode));

		// No exception was caught during the conversion.
		Assert.False(AppCore.CancelForCaughtException);
		byte[] aBytes = File.ReadAllBytes(Path.Combine(folder, "A.cs"));
		byte[] bBytes = File.ReadAllBytes(Path.Combine(folder, "sub", "B.cs"));
		// A.java was written with no encoding given, and its output starts with no UTF-8 byte
		// order mark.
		Assert.NotEqual(0xEF, aBytes[0]);
		// B.java was written as UTF-16 little-endian, so B.cs keeps that encoding with its FF FE
		// byte order mark.
		Assert.Equal(new byte[] { 0xFF, 0xFE }, bBytes[..2]);
		// run becomes an override because B, read from the other file, declares it. The static
		// import becomes a using static of the class inside the namespace.
		Assert.Equal("namespace p\n{\n\tusing static p.Util;\n\tpublic class A : B\n\t{\n\t\tpublic override void run()\n\t\t{\n\t\t}\n\t}\n}\n", Encoding.UTF8.GetString(aBytes));
		// The wildcard ? extends Number becomes a type parameter T constrained to Number.
		Assert.Equal("using System.Collections.Generic;\n\nnamespace p\n{\n\tpublic class B\n\t{\n\t\tpublic virtual void run()\n\t\t{\n\t\t}\n\t\tinternal virtual void take<T>(List<T> numbers) where T : Number\n\t\t{\n\t\t}\n\t}\n}\n",
			Encoding.Unicode.GetString(bBytes, 2, bBytes.Length - 2));
		Directory.Delete(folder, true);
	}

	[Fact]
	public void TheFormatterLaysOutBlocksLabelsInitializersAndCommentsInTheInputsLineBreaks()
	{
		// The input uses CR alone as its line break, and the output keeps CR. Two-space indents
		// become tabs, and the spaces before // kept shrink to one.
		string java = "void f(int x) {\r  switch (x) {\r  case 1: x = 2; break;\r  default:\r    break;\r  }\r  int[] a = {1, 2};    // kept\r  if (x > 1) { x--; } else { x++; }\r}";
		Assert.Equal("internal virtual void f(int x)\r{\r\tswitch (x)\r\t{\r\tcase 1:\r\t\tx = 2;\r\t\tbreak;\r\tdefault:\r\t\tbreak;\r\t}\r\tint[] a = {1, 2}; // kept\r\tif (x > 1)\r\t{\r\t\tx--;\r\t}\r\telse\r\t{\r\t\tx++;\r\t}\r}",
			Run.Snippet(java));
	}

	[Fact]
	public void DeclarationsGetTheirCSharpModifiers()
	{
		string java = "final class A<T extends Comparable<T> & Cloneable> implements I {\n" +
			"    static final int MAX = 10;\n    private final String name;\n" +
			"    A(final String name, Object... rest) throws Exception { }\n" +
			"    public final void sealedOne() { }\n    private void hidden() { }\n" +
			"    protected abstract void later();\n    static <E> void generic(E e) { }\n    void inPackage() { }\n}\n" +
			"interface I { void inPackage(); }\n";
		// Java's protected also allows package access, hence protected internal. A final public
		// method loses virtual, and package-private becomes internal. The throws clause becomes a
		// warning comment above the constructor.
		Assert.Equal("using System;\n\ninternal sealed class A<T> : I where T : IComparable<T>, ICloneable\n{\n" +
			"\tinternal const int MAX = 10;\n\tprivate readonly string name;\n" +
			"\t//" + Options.ConverterOptions.WarningMessage + "Method 'throws' clauses are not available in C#:\n" +
			"\tinternal A(in string name, params object[] rest)\n\t{\n\t}\n" +
			"\tpublic void sealedOne()\n\t{\n\t}\n\tprivate void hidden()\n\t{\n\t}\n" +
			"\tprotected internal abstract void later();\n\tinternal static void generic<E>(E e)\n\t{\n\t}\n\tinternal void inPackage()\n\t{\n\t}\n}\n" +
			"internal interface I\n{\n\tvoid inPackage();\n}",
			Run.Snippet(java));
	}

	[Fact]
	public void ConstructorCallsBecomeInitializersAndFieldInitializersUsingMembersMoveIntoInitializeInstanceFields()
	{
		string java = "class Foo extends Base {\n    int a = 1;\n    int b = a + 1;\n    Foo() { this(2); }\n    Foo(int n) { super(n); }\n}\n";
		// b's initializer reads a, so it moves into InitializeInstanceFields. Only Foo(int) runs
		// it, since Foo() chains there through this(2), and the flag keeps it to one run per
		// object.
		Assert.Equal("internal class Foo : Base\n{\n\tinternal int a = 1;\n\tinternal int b;\n\tinternal Foo() : this(2)\n\t{\n\t}\n\tinternal Foo(int n) : base(n)\n\t{\n" +
			"\t\tif (!instanceFieldsInitialized)\n\t\t{\n\t\t\tInitializeInstanceFields();\n\t\t\tinstanceFieldsInitialized = true;\n\t\t}\n\t}\n\n" +
			"\tprivate bool instanceFieldsInitialized = false;\n\n\tprivate void InitializeInstanceFields()\n\t{\n\t\tb = a + 1;\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void EnhancedForDiamondsAndTheObjectMethodsTakeTheirCSharpForms()
	{
		string java = "class P {\n    public String toString() { return \"p\"; }\n    void f(java.util.List<String> names) {\n        java.util.List<String> copy = new java.util.ArrayList<>();\n        for (final String n : names) { copy.add(n.toString()); }\n    }\n}\n";
		// toString gains override, the diamond is filled from the declared type, and the loop
		// variable drops final in foreach.
		Assert.Equal("using System.Collections.Generic;\n\ninternal class P\n{\n\tpublic override string ToString()\n\t{\n\t\treturn \"p\";\n\t}\n\tinternal virtual void f(List<string> names)\n\t{\n" +
			"\t\tList<string> copy = new List<string>();\n\t\tforeach (string n in names)\n\t\t{\n\t\t\tcopy.Add(n.ToString());\n\t\t}\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void TheBodyOfAControlHeaderWithoutBracesIsOneDeeper()
	{
		// Each unbraced body sits one tab deeper than its header, so the if nests under the for
		// and n-- under the if. n = 0 returns to the for's level.
		Assert.Equal("internal virtual void f(int n)\n{\n\tfor (int i = 0; i < n; i++)\n\t\tif (i > 1)\n\t\t\tn--;\n\t\telse\n\t\t{\n\t\t\tn++;\n\t\t}\n\tn = 0;\n}",
			Run.Snippet("void f(int n) {\n  for (int i = 0; i < n; i++)\n  if (i > 1)\n  n--;\n  else\n  {\n  n++;\n  }\n  n = 0;\n}\n"));
	}
}
