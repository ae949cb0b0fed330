/*
 * Checks one conversion option at a time by turning it from its default and comparing the C# that
 * Run.Snippet makes from a Java snippet. Most tests first assert the default output, then call
 * Run.WithSettings, whose first delegate sets options from ConversionOptions or ConverterOptions
 * and whose second runs the assertions under them. The tests on a file prefix use Run.Folder
 * instead, which converts Java files written to a folder; they then read the .cs file written
 * beside the input and delete the folder. The shared Person source serves several tests, so each
 * one sees the same getters, setters and calls.
 */
using Options;
using Xunit;

/// <summary>The conversion options that govern the output, each turned from its default.</summary>
public class OptionTests
{
	/// <summary>
	/// Holds getters and setters of different shapes: getName over a field with a trimming setter,
	/// getAge over a plain field with a package-private setter, and isAdult with no setter, plus
	/// calls to all of them inside greet.
	/// </summary>
	private const string Person = "interface Named { String getName(); }\nclass Person implements Named {\n    private String name;\n    private int age = 3;\n" +
		"    public String getName() { return name; }\n    public void setName(String n) { name = n.trim(); }\n    public int getAge() { return age; }\n    void setAge(int age) { this.age = age; }\n" +
		"    public boolean isAdult() { return age >= 18; }\n    void greet(Person other) {\n        other.setName(getName());\n        setAge(other.getAge() + 1);\n        boolean grown = ((Person) other).isAdult();\n    }\n}\n";

	[Fact]
	public void AccessorMethodsBecomePropertiesAndTheirCallsPropertyAccesses()
	{
		// Each get/set pair merges into one property, and a package-private setter becomes an
		// internal set accessor. Calls change form too: setName(getName()) becomes the assignment
		// other.Name = Name, and setAge(x + 1) becomes Age = other.Age + 1.
		Assert.Equal("internal interface Named\n{\n\tstring Name\n\t{\n\t\tget;\n\t}\n}\ninternal class Person : Named\n{\n\tprivate string name;\n\tprivate int age = 3;\n" +
			"\tpublic virtual string Name\n\t{\n\t\tget\n\t\t{\n\t\t\treturn name;\n\t\t}\n\t\tset\n\t\t{\n\t\t\tname = value.Trim();\n\t\t}\n\t}\n" +
			"\tpublic virtual int Age\n\t{\n\t\tget\n\t\t{\n\t\t\treturn age;\n\t\t}\n\t\tinternal set\n\t\t{\n\t\t\tthis.age = value;\n\t\t}\n\t}\n" +
			"\tpublic virtual bool Adult\n\t{\n\t\tget\n\t\t{\n\t\t\treturn age >= 18;\n\t\t}\n\t}\n\tinternal virtual void greet(Person other)\n\t{\n\t\tother.Name = Name;\n\t\tAge = other.Age + 1;\n\t\tbool grown = ((Person) other).Adult;\n\t}\n}", Run.Snippet(Person));
		// an override cannot add the set accessor its base property lacks: the setter stays a method; a list of several classes is of their common base
		string zoo = Run.Snippet("class Z {\n    static abstract class Animal { public abstract String getName(); }\n    static class Cat extends Animal {\n        private String name;\n        public String getName() { return name; }\n        public void setName(String name) { this.name = name; }\n    }\n    static class Dog extends Animal { public String getName() { return \"d\"; } }\n    void f(Cat c) {\n        c.setName(c.getName());\n        g(java.util.Arrays.asList(new Cat(), new Dog()));\n    }\n}\n");
		// Cat's setter stays a method because Animal's abstract Name has only a get accessor.
		Assert.Contains("\t\tpublic virtual void setName(string name)\n", zoo);
		// The getter call on the same receiver still becomes a property read, while the setter
		// call beside it stays a call.
		Assert.Contains("\t\tc.setName(c.Name);\n", zoo);
		// Cat and Dog share only Animal, so the array built for asList is typed Animal[].
		Assert.Contains("\t\tg(Enumerable.ToList(new Animal[] { new Cat(), new Dog() }));\n", zoo);
		// a property named like a Java type that C# spells otherwise stays a method
		Assert.Contains("\tinternal virtual bool isLong()\n", Run.Snippet("class F {\n    int m;\n    boolean isLong() { return m > 1; }\n}\n"));
		// With is-prefixed getters left out, isAdult keeps its method form.
		Run.WithSettings(() => ConversionOptions.ConvertMethodsToPropertiesIncludeIsPrefixMethods = false, () => Assert.Contains("\tpublic virtual bool isAdult()\n", Run.Snippet(Person)));
		// With conversion to properties off entirely, the calls inside greet keep their Java
		// method form.
		Run.WithSettings(() => ConversionOptions.ConvertMethodsToProperties = false, () => Assert.Contains("\t\tother.setName(getName());\n", Run.Snippet(Person)));
	}

	[Fact]
	public void APropertyOverAPlainPrivateFieldBecomesAnAutoPropertyWithTheFieldsInitializer()
	{
		// Only age qualifies for an auto-property: its getter returns the field and its setter
		// assigns it unchanged.
		Run.WithSettings(() => ConversionOptions.ConvertToAutoPropertiesIfPossible = true, () =>
		{
			string result = Run.Snippet(Person);
			// The field's initializer 3 moves to the property, and the internal setter keeps its
			// access.
			Assert.Contains("\tpublic virtual int Age\n\t{\n\t\tget;\n\t\tinternal set;\n\t} = 3;\n", result);
			// The field is gone, so isAdult's body reads the property Age in its place.
			Assert.Contains("\t\t\treturn Age >= 18;\n", result);
			Assert.DoesNotContain("int age", result);
			// name stays a field because its setter calls Trim rather than assigning the value as
			// given.
			Assert.Contains("\tprivate string name;\n", result);
		});
	}

	[Fact]
	public void StringMethodsCompareOrdinallyUnlessTheOptionIsOff()
	{
		string java = "int f(String s, String t) {\n    if (s.startsWith(\"a\") && s.endsWith(t)) return s.indexOf(\"x\") + s.indexOf('c') + s.lastIndexOf(t);\n    return s.compareTo(t);\n}\n";
		// Ordinal comparison is added to every string overload, so using System is added for
		// StringComparison. IndexOf('c') gets no argument because .NET's char overload is already
		// ordinal. compareTo becomes string.CompareOrdinal(s, t).
		Assert.Equal("using System;\n\ninternal virtual int f(string s, string t)\n{\n\tif (s.StartsWith(\"a\", StringComparison.Ordinal) && s.EndsWith(t, StringComparison.Ordinal)) return s.IndexOf(\"x\", StringComparison.Ordinal) + s.IndexOf('c') + s.LastIndexOf(t, StringComparison.Ordinal);\n" +
			"\treturn string.CompareOrdinal(s, t);\n}", Run.Snippet(java));
		// With the option off, no using System appears and compareTo maps to CompareTo.
		Run.WithSettings(() => ConversionOptions.UseStringComparisonForStringMethods = false, () => Assert.Equal("internal virtual int f(string s, string t)\n{\n" +
			"\tif (s.StartsWith(\"a\") && s.EndsWith(t)) return s.IndexOf(\"x\") + s.IndexOf('c') + s.LastIndexOf(t);\n\treturn s.CompareTo(t);\n}", Run.Snippet(java)));
	}

	[Fact]
	public void ANestedClassesPrivateMembersAreInternalUnlessTheOptionIsOff()
	{
		string java = "class Outer {\n    static class Inner {\n        private int count;\n        private void tick() { }\n    }\n    private int own;\n}\n";
		string result = Run.Snippet(java);
		// The nested class's private members become internal.
		Assert.Contains("\t\tinternal int count;\n\t\tinternal void tick()", result);
		// The outer class's own private field keeps private.
		Assert.Contains("\tprivate int own;", result);
		Run.WithSettings(() => ConversionOptions.PromoteNestedClassPrivateMembersToInternal = false, () => Assert.Contains("\t\tprivate int count;\n\t\tprivate void tick()", Run.Snippet(java)));
	}

	[Fact]
	public void UnsignedShiftsShiftTheUnsignedTypeUnlessCSharpsOwnIsChosen()
	{
		string java = "void f(int a, long b) {\n    int x = a >>> 2;\n    long y = b >>> 3 + 1;\n    a >>>= 1;\n    int z = -8 >>> 1;\n}\n";
		// Java's >>> becomes a cast to the unsigned type, a shift, and a cast back. In b >>> 3 + 1
		// the addition binds tighter in both languages, so b shifts by 4. A negative constant
		// needs unchecked to become uint: -8 gives 4294967288, and shifted by 1 that is
		// 2147483644.
		Assert.Equal("internal virtual void f(int a, long b)\n{\n\tint x = (int)((uint)a >> 2);\n\tlong y = (long)((ulong)b >> 3 + 1);\n\ta = (int)((uint)a >> 1);\n\tint z = (int)(unchecked((uint)(-8)) >> 1);\n}", Run.Snippet(java));
		// With C#'s own >>> operator chosen, the expression is written unchanged.
		Run.WithSettings(() => ConversionOptions.UseCShaprUnsignedShift = true, () => Assert.Contains("\tint x = a >>> 2;\n", Run.Snippet(java)));
	}

	[Fact]
	public void TheNullableOptionsMakeDecimalDateTimeBigIntegerAndGuidNullable()
	{
		string java = "class A {\n    java.math.BigDecimal a;\n    java.util.Date d;\n    java.math.BigInteger b;\n    java.util.UUID u;\n}\n";
		// By default BigDecimal, Date, BigInteger and UUID map to value types that cannot hold
		// null.
		Assert.Contains("\tinternal decimal a;\n\tinternal DateTime d;\n\tinternal BigInteger b;\n\tinternal Guid u;\n", Run.Snippet(java));
		Run.WithSettings(() =>
		{
			ConversionOptions.UseNullableDecimal = true;
			ConversionOptions.UseNullableDateTime = true;
			ConversionOptions.UseNullableBigInteger = true;
			ConversionOptions.UseNullableGuid = true;
		}, () => Assert.Contains("\tinternal decimal? a;\n\tinternal DateTime? d;\n\tinternal BigInteger? b;\n\tinternal Guid? u;\n", Run.Snippet(java)));
	}

	[Fact]
	public void LiteralsEscapingOnlyBackslashesAndQuotesBecomeVerbatim()
	{
		string java = "String p = \"C:\\\\dir\";\nString q = \"say \\\"hi\\\"\";\nString n = \"line\\n\";\n";
		// p and q contain only backslash and quote escapes, so they become verbatim, with each
		// quote doubled. n holds \n, which a verbatim literal cannot spell, so it keeps its
		// escape.
		Run.WithSettings(() => ConversionOptions.UseVerbatimStringsInsteadOfEscapedChars = true,
			() => Assert.Equal("internal string p = @\"C:\\dir\";\ninternal string q = @\"say \"\"hi\"\"\";\ninternal string n = \"line\\n\";", Run.Snippet(java)));
	}

	[Fact]
	public void AFileWithoutAPackageGoesIntoTheDefaultNamespace()
	{
		// A file with no package statement is wrapped in the namespace set here.
		Run.WithSettings(() => ConversionOptions.DefaultNamespaceIfPackageMissing = "My.Space",
			() => Assert.Equal("namespace My.Space\n{\n\tinternal class A\n\t{\n\t}\n}", Run.Snippet("class A {\n}\n")));
	}

	[Fact]
	public void TheFilesPrefixStandsAtTheTopOfEachConvertedFile()
	{
		Run.WithSettings(() => ConverterOptions.FilesPrefix = "// generated", () =>
		{
			// Each tuple gives a file name, its Java text and an encoding, left null here. The out
			// conversion is not needed.
			string folder = Run.Folder(out _, ("A.java", "class A {\n}\n", null));
			// The written file ends with a line break, unlike snippet output, and the prefix takes
			// its own line above the class.
			Assert.Equal("// generated\ninternal class A\n{\n}\n", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "A.cs")));
			System.IO.Directory.Delete(folder, true);
		});
	}

	[Fact]
	public void SlashNLineEndingsWritesTheOutputWithLineFeedsAlone()
	{
		// CRLF input still comes out with LF alone.
		Run.WithSettings(() => ConverterOptions.SlashNLineEndings = true, () => Assert.Equal("internal class A\n{\n}", Run.Snippet("class A {\r\n}\r\n")));
	}

	[Fact]
	public void CodeBetweenTheDeleteTagsGoesAndBetweenTheCommentTagsIsCommentedOut()
	{
		// The tag lines vanish along with the code between the delete tags. Code between the
		// comment tags stays, commented out.
		string java = "void f() {\n    //<del>\n    javaOnly();\n    //</del>\n    //<com>\n    int y = 2;\n    //</com>\n    int x = 1;\n}\n";
		Run.WithSettings(() =>
		{
			ConverterOptions.Delete_code_tag = "del";
			ConverterOptions.Comment_code_tag = "com";
		}, () => Assert.Equal("internal virtual void f()\n{\n\t//int y = 2;\n\tint x = 1;\n}", Run.Snippet(java)));
	}

	[Fact]
	public void BrokenLinesKeepADoWhilesTailAndATrailingCommentWhole()
	{
		// In the do-while, only the while tail breaks at &&. The + and && inside trailing comments
		// stay as written.
		string java = "void f(int a, int b, int x, int y) {\n    do { a--; } while (a > 0 && b > 0);\n    System.out.println(\"left \" + \"right\"); // was \"a\" + \"b\"\n    if (x > 0 && y > 0 && a > 0) // a && b\n        x++;\n}\n";
		// The tuple assignment turns both break options on at once.
		Run.WithSettings(() => (ConverterOptions.BreakControlStructures, ConverterOptions.BreakStringConcatenation) = (true, true),
			() => Assert.Contains("\twhile (a > 0\n\t\t&& b > 0);\n\tConsole.WriteLine(\"left \"\n\t\t+ \"right\"); // was \"a\" + \"b\"\n\tif (x > 0\n\t\t&& y > 0\n\t\t&& a > 0) // a && b\n", Run.Snippet(java)));
	}

	[Fact]
	public void ConflictingNamesAreDistinctAndRenamedOnEveryReceiver()
	{
		// Pin's field and method both clash with their class name. M5 has a field named like a
		// method, and a ToString beside the toString that becomes ToString.
		string java = "class Pin {\n    int Pin = 1;\n    int Pin() { return Pin + 1; }\n}\nclass M5 {\n    int size = 3;\n    int size() { return size; }\n    public String ToString() { return \"T\"; }\n    public String toString() { return \"t\"; }\n    static M5 make() { return new M5(); }\n    int f() { return new M5().size + make().size + size() + new M5().ToString().length(); }\n}\n";
		string result = Run.Snippet(java);
		// The method takes Pin_Conflict, so the field, already renamed once, gets a second suffix.
		Assert.Contains("\tinternal int Pin_Conflict_Conflict = 1;\n", result);
		Assert.Contains("\tinternal virtual int Pin_Conflict()\n\t{\n\t\treturn Pin_Conflict_Conflict + 1;\n", result);
		// The field rename reaches the receivers new M5() and make(), but the method call size()
		// keeps its name. The capitalised ToString becomes ToString_Conflict, and length() becomes
		// Length.
		Assert.Contains("\t\treturn new M5().size_Conflict + make().size_Conflict + size() + new M5().ToString_Conflict().Length;\n", result);
	}

	[Fact]
	public void TheCastFormOfAnUnsignedShiftUnchecksConstantsTakesLongsAndReadsItsTargetOnce()
	{
		// A constant such as Long.MIN_VALUE must be cast inside unchecked, while a long shifts
		// through ulong. The target a[i++] is bound once as a ref local, so i increments once
		// rather than on both the read and the write.
		Assert.Equal("internal virtual void f(int[] a, int i)\n{\n\tint x = (int)(unchecked((uint)M) >> 28);\n\tlong z = (long)(unchecked((ulong)long.MinValue) >> 63);\n\t{\n\t\tref int shifted = ref a[i++];\n\t\tshifted = (int)((uint)shifted >> 1);\n\t}\n}",
			Run.Snippet("void f(int[] a, int i) {\n    int x = M >>> 28;\n    long z = Long.MIN_VALUE >>> 63;\n    a[i++] >>>= 1;\n}\n"));
	}

	[Fact]
	public void TheFilesPrefixStandsOnLinesOfItsOwn()
	{
		Run.WithSettings(() =>
		{
			// The folder may not exist yet, and WriteAllText needs it.
			System.IO.Directory.CreateDirectory(AppCore.DataFolder);
			// The settings file written here names the prefix that the converted file must start
			// with, on a line of its own.
			System.IO.File.WriteAllText(System.IO.Path.Combine(AppCore.DataFolder, "settings.txt"), "add_to_top_of_files\t// header\n");
		}, () =>
		{
			string folder = Run.Folder(out _, ("H.java", "class H { }\n", null));
			Assert.Equal("// header\ninternal class H\n{\n}\n", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "H.cs")));
			System.IO.Directory.Delete(folder, true);
		});
	}
}
