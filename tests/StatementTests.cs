/*
 * Each test converts a short Java text with Run.Snippet, or a set of named files with Run.Folder,
 * and checks the C# either whole with Assert.Equal or in fragments with Contains, StartsWith or
 * EndsWith. A whole-text check pins every tab, newline and the using lines that the converter adds
 * for the types it maps to. A fragment check pins only the lines it names, so other output may
 * change freely. Folder tests read the written .cs file back and then delete the folder. One test
 * changes an option through Run.WithSettings.
 */
using Xunit;

/// <summary>Ordinary Java that converts to C# that builds: each rule of the statement and declaration steps on a short input.</summary>
public class StatementTests
{
	[Fact]
	public void MappingsApplyInBracelessBodiesChainsElementsNegationsAndLargerExpressions()
	{
		// The final parameter fin becomes in, and the mappings must still apply inside the
		// braceless for body, the braceless if body, a chained append and a var initialized with a
		// concrete ArrayList.
		string java = "void f(java.util.List<String> items, java.util.Map<String, java.util.List<Integer>> m, final java.util.List<String> fin, Object o) {\n    for (String s : items) fin.add(s);\n    if (!fin.isEmpty()) fin.add(\"\" + items.isEmpty());\n    StringBuilder sb = new StringBuilder();\n    sb.append(\"a\").append(items.get(0).toUpperCase());\n    m.get(\"k\").add(3);\n    var v = new java.util.ArrayList<String>();\n    v.add(\"q\");\n    if (o instanceof String t) v.add(t.trim());\n}\n";
		// isEmpty becomes Count == 0 inside parentheses. Without them, "" + items.Count == 0 would
		// compare the joined string with 0, and !fin.Count == 0 would not build.
		Assert.Equal("using System.Collections.Generic;\nusing System.Text;\n\ninternal virtual void f(List<string> items, Dictionary<string, List<int>> m, in List<string> fin, object o)\n{\n\tforeach (string s in items) fin.Add(s);\n\tif (!(fin.Count == 0)) fin.Add(\"\" + (items.Count == 0));\n\tStringBuilder sb = new StringBuilder();\n\tsb.Append(\"a\").Append(items[0].ToUpper());\n\tm[\"k\"].Add(3);\n\tvar v = new List<string>();\n\tv.Add(\"q\");\n\tif (o is string t) v.Add(t.Trim());\n}", Run.Snippet(java));
	}

	[Fact]
	public void MappingsApplyInFieldInitializersAndTheDeferredOnes()
	{
		string java = "class F {\n    static final java.util.List<String> NAMES = new java.util.ArrayList<>();\n    private final int n = NAMES.size();\n    private boolean e = NAMES.isEmpty(), f = true;\n    private int k = n + NAMES.get(0).length();\n\n    F() { }\n}\n";
		// n and e read only the static NAMES, so they stay as field initializers. k reads the
		// instance field n, which C# forbids in a field initializer, so its assignment moves into
		// InitializeInstanceFields. The constructor runs that once, guarded by the
		// instanceFieldsInitialized flag.
		Assert.Equal("using System.Collections.Generic;\n\ninternal class F\n{\n\tinternal static readonly List<string> NAMES = new List<string>();\n\tprivate readonly int n = NAMES.Count;\n\tprivate bool e = NAMES.Count == 0, f = true;\n\tprivate int k;\n\n\tinternal F()\n\t{\n\t\tif (!instanceFieldsInitialized)\n\t\t{\n\t\t\tInitializeInstanceFields();\n\t\t\tinstanceFieldsInitialized = true;\n\t\t}\n\t}\n\n" +
			"\tprivate bool instanceFieldsInitialized = false;\n\n\tprivate void InitializeInstanceFields()\n\t{\n\t\tk = n + NAMES[0].Length;\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void ArrayLengthSuperFinalLocalsAndBracelessEnhancedForTakeTheirCSharpForms()
	{
		// The inputs cover super(...) and this(...) constructor calls, a final local, nested
		// braceless enhanced for loops, array length reads and a long passed where the C#
		// constructor takes an int.
		string java = "class B extends A {\n    B(java.util.List<String> xs) { super(xs.size()); }\n    B() { this(new java.util.ArrayList<>()); }\n    void f(int[][] grid) {\n        var cs = \"ab\".toCharArray();\n        final int k = grid[0].length + cs.length;\n        for (int[] row : grid) for (int v : row) super.g(row.length + v);\n        java.util.Random r = new java.util.Random(7L);\n    }\n}\n";
		// The final local becomes a plain local with a warning comment above it, and 7L passed to
		// Random is cast with unchecked((int)...) because the C# constructor takes an int.
		Assert.Equal("using System;\nusing System.Collections.Generic;\n\ninternal class B : A\n{\n\tinternal B(List<string> xs) : base(xs.Count)\n\t{\n\t}\n\tinternal B() : this(new List<string>())\n\t{\n\t}\n\tinternal virtual void f(int[][] grid)\n\t{\n\t\tvar cs = \"ab\".ToCharArray();\n\t\t//" + Options.ConverterOptions.WarningMessage + "The original Java variable was marked 'final':\n\t\tint k = grid[0].Length + cs.Length;\n\t\tforeach (int[] row in grid) foreach (int v in row) base.g(row.Length + v);\n\t\tRandom r = new Random(unchecked((int)7L));\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void AStaticInitializerIsTheStaticConstructorAndAnInstanceInitializerRunsInTheConstructors()
	{
		string java = "class C {\n    static final int[] TABLE;\n    static { TABLE = new int[] {1}; }\n    int n;\n    { n = 5; }\n    C() { this(1); }\n    C(int m) { n += m; }\n}\n";
		// The instance initializer n = 5 is copied into C(int m) only. C() delegates to it through
		// this(1), so copying it there as well would run it twice. The static block becomes static
		// C().
		Assert.Equal("internal class C\n{\n\tinternal static readonly int[] TABLE;\n\tstatic C()\n\t{\n\t\tTABLE = new int[] {1};\n\t}\n\tinternal int n;\n\tinternal C() : this(1)\n\t{\n\t}\n\tinternal C(int m)\n\t{\n\t\tn = 5;\n\t\tn += m;\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void ASectionThatFallsThroughGoesToTheNextCaseAndTheLastOneBreaks()
	{
		string java = "void f(int k) {\n    switch (k) {\n    case 1:\n        a();\n    case 2:\n        b();\n        break;\n    default:\n        c();\n    }\n}\n";
		// C# does not let one section run on into the next, so case 1, which falls through, ends
		// with goto case 2. The last section, default, gets a break that Java did not need.
		Assert.Equal("internal virtual void f(int k)\n{\n\tswitch (k)\n\t{\n\tcase 1:\n\t\ta();\n\t\tgoto case 2;\n\tcase 2:\n\t\tb();\n\t\tbreak;\n\tdefault:\n\t\tc();\n\t\tbreak;\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void ArrowArmsWithConditionalsAndSwitchesWithinAreSections()
	{
		string java = "int f(int c, int d, boolean b) {\n    int r;\n    switch (c) {\n        case 1 -> r = b ? 1 : 2;\n        case 2 -> r = switch (d) {\n            case 1 -> 3;\n            default -> 4;\n        };\n        default -> r = 0;\n    }\n    return r;\n}\n";
		// Each arrow arm becomes a colon section ending in break. The nested switch expression
		// becomes C#'s subject-first form, with => arms and _ for default.
		Assert.Equal("internal virtual int f(int c, int d, bool b)\n{\n\tint r;\n\tswitch (c)\n\t{\n\tcase 1:\n\t\tr = b ? 1 : 2;\n\t\tbreak;\n\tcase 2:\n\t\tr = d switch\n\t\t{\n\t\t\t1 => 3,\n\t\t\t_ => 4\n\t\t};\n\t\tbreak;\n\tdefault:\n\t\tr = 0;\n\t\tbreak;\n\t}\n\treturn r;\n}", Run.Snippet(java));
	}

	[Fact]
	public void TryWithResourcesBecomesUsingBlocksAndSynchronizedLocks()
	{
		string java = "synchronized void f(String p) {\n    try (java.io.BufferedReader r = new java.io.BufferedReader(new java.io.FileReader(p)); java.io.BufferedReader q = r) {\n        r.readLine();\n    } finally {\n        synchronized (this) { g(); }\n    }\n}\n";
		// The two resources become using blocks nested in declaration order, so q is disposed
		// before r, inside a try that keeps the finally. The synchronized method becomes a
		// MethodImpl attribute, which brings in System.Runtime.CompilerServices, and the
		// synchronized block becomes lock.
		Assert.Equal("using System.IO;\nusing System.Runtime.CompilerServices;\n\n[MethodImpl(MethodImplOptions.Synchronized)]\ninternal virtual void f(string p)\n{\n\ttry\n\t{\n\t\tusing (StreamReader r = new StreamReader(new java.io.FileReader(p)))\n\t\t{\n\t\t\tusing (StreamReader q = r)\n\t\t\t{\n\t\t\t\tr.ReadLine();\n\t\t\t}\n\t\t}\n\t}\n\tfinally\n\t{\n\t\tlock (this)\n\t\t{\n\t\t\tg();\n\t\t}\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void CStyleArraysJaggedInitializersAndDiamondsInArgumentsTakeTheirCSharpForms()
	{
		string java = "java.util.Map<String, java.util.List<Integer>> m = new java.util.HashMap<>();\nvoid f(int a[]) {\n    int[][] j = {{1}, {2, 3}};\n    m.put(\"k\", new java.util.ArrayList<>());\n    m.put(\"e\", java.util.Collections.emptyList());\n}\n";
		// The C-style parameter int a[] becomes int[] a, and each inner brace of the jagged
		// initializer gets new int[]. put becomes an indexer assignment. The diamond and emptyList
		// both take List<int> from the map's value type.
		Assert.Equal("using System.Collections.Generic;\n\ninternal Dictionary<string, List<int>> m = new Dictionary<string, List<int>>();\ninternal virtual void f(int[] a)\n{\n\tint[][] j = {new int[] {1}, new int[] {2, 3}};\n\tm[\"k\"] = new List<int>();\n\tm[\"e\"] = new List<int>();\n}", Run.Snippet(java));
	}

	[Fact]
	public void AnonymousAndInnerClassesGetTheOuterInstanceAndTheCapturedVariables()
	{
		string java = "class Outer {\n    int count;\n    interface Task { void run(int x); void stop(); }\n    class Inner { int next() { return ++count; } }\n    Task make(final String name) {\n        int local = 1;\n        return new Task() {\n            public void run(int x) { count += x + local; }\n            public void stop() { count = name.length(); }\n        };\n    }\n    Inner inner() { return new Inner(); }\n}\n";
		// Inner gets a readonly outerInstance field set by its constructor, and its ++count goes
		// through it. The anonymous Task becomes a private class named TaskAnonymousInnerClass,
		// placed after make. It takes the outer instance and each captured local (name, local) as
		// constructor arguments stored in readonly fields.
		Assert.Equal("internal class Outer\n{\n\tinternal int count;\n\tinternal interface Task\n\t{\n\t\tvoid run(int x);\n\t\tvoid stop();\n\t}\n\tinternal class Inner\n\t{\n\t\tinternal readonly Outer outerInstance;\n\t\tinternal Inner(Outer outerInstance)\n\t\t{\n\t\t\tthis.outerInstance = outerInstance;\n\t\t}\n\t\tinternal virtual int next()\n\t\t{\n\t\t\treturn ++outerInstance.count;\n\t\t}\n\t}\n\tinternal virtual Task make(in string name)\n\t{\n\t\tint local = 1;\n\t\treturn new TaskAnonymousInnerClass(this, name, local);\n\t}\n\n\tprivate class TaskAnonymousInnerClass : Task\n\t{\n\t\tprivate readonly Outer outerInstance;\n\t\tprivate readonly string name;\n\t\tprivate readonly int local;\n\n\t\tpublic TaskAnonymousInnerClass(Outer outerInstance, string name, int local)\n\t\t{\n\t\t\tthis.outerInstance = outerInstance;\n\t\t\tthis.name = name;\n\t\t\tthis.local = local;\n\t\t}\n\n\t\tpublic void run(int x)\n\t\t{\n\t\t\touterInstance.count += x + local;\n\t\t}\n\t\tpublic void stop()\n\t\t{\n\t\t\touterInstance.count = name.Length;\n\t\t}\n\t}\n\tinternal virtual Inner inner()\n\t{\n\t\treturn new Inner(this);\n\t}\n}", Run.Snippet(java));
		// the anonymous classes of two methods have a name each
		string two = Run.Snippet("class O {\n    interface T { void a(); void b(); }\n    T f() { return new T() { public void a() { } public void b() { } }; }\n    T g() { return new T() { public void a() { } public void b() { } }; }\n}\n");
		// The first anonymous class of T keeps the bare name, and the second gets the suffix 2.
		Assert.Contains("\t\treturn new TAnonymousInnerClass(this);\n", two);
		Assert.Contains("\t\treturn new TAnonymousInnerClass2(this);\n", two);
		// the outer instance named by its class, a returned outer member, an inner class deriving from one that needs the outer instance
		string chain = Run.Snippet("class O {\n    int n;\n    class A { int get() { return n; } O me() { return O.this; } }\n    class B extends A { B() { super(); } }\n    class C extends B { }\n    O self() { return O.this; }\n    A make() { return new C(); }\n}\n");
		// Inside A, n and O.this go through outerInstance, but in O's own method O.this is plain
		// this. B and C pass the outer instance on through base because the class they derive from
		// needs it, and new C() is given this.
		Assert.Contains("\t\t\treturn outerInstance.n;\n", chain);
		Assert.Contains("\t\t\treturn outerInstance;\n", chain);
		Assert.Contains("\t\tinternal B(O outerInstance) : base(outerInstance)\n", chain);
		Assert.Contains("\t\tinternal C(O outerInstance) : base(outerInstance)\n", chain);
		Assert.Contains("\t\treturn this;\n", chain);
		Assert.Contains("\t\treturn new C(this);\n", chain);
		// a lambda given where an interface that classes implement is received is an anonymous class of it
		string lambdas = Run.Snippet("interface G { String greet(String w); }\nclass P implements G { public String greet(String w) { return w; } }\nclass U {\n    void f(java.util.List<G> gs) {\n        gs.add(w -> \"yo \" + w);\n        G g = w -> w;\n    }\n}\n");
		// G stays an interface because class P implements it, so each lambda becomes a numbered
		// anonymous class created with this instead of a delegate.
		Assert.Contains("\t\tgs.Add(new GAnonymousInnerClass(this));\n\t\tG g = new GAnonymousInnerClass2(this);\n", lambdas);
		Assert.Contains("\t\tpublic string greet(string w)\n\t\t{\n\t\t\treturn \"yo \" + w;\n\t\t}\n", lambdas);
		// in an interface's default method too, where the lambda's call of the interface's method is the outer instance's
		Assert.Contains("\t\t\treturn next.apply(outerInstance.apply(p));\n", Run.Snippet("interface D {\n    double apply(double x);\n    default D then(D next) { return p -> next.apply(apply(p)); }\n}\n"));
		// one of a delegate's type with members of its own besides is its class's method, its captured locals no array creation
		string own = Run.Snippet("class C {\n    static void f() {\n        final int base = 1;\n        int[] a = new int[]{1};\n        Runnable r = new Runnable() {\n            int calls;\n            public void run() { calls += base; }\n        };\n    }\n}\n");
		// Runnable maps to Action, but the anonymous class has a field of its own, so the class is
		// kept and its run method is passed as the delegate. The captured local base is a C#
		// keyword, hence @base.
		Assert.Contains("\t\tAction r = new RunnableAnonymousInnerClass(@base).run;\n", own);
		// The expected line ends at the newline, so the class has no base list.
		Assert.Contains("\tprivate class RunnableAnonymousInnerClass\n", own);
		// the methods of an anonymous class's body are no locals it is given
		Assert.Contains("\t\tCounter c = new CounterAnonymousInnerClass();\n", Run.Snippet("abstract class Counter { abstract void step(); }\nclass M {\n    static void f() {\n        Counter c = new Counter() { void step() { } };\n    }\n}\n"));
	}

	[Fact]
	public void ALocalOfABlockThatItsEnclosingBlockDeclaresAfterIsRenamed()
	{
		string java = "void f(int[] xs) {\n    for (int i = 0; i < xs.length; i++) xs[i]++;\n    for (int x : xs) {\n        int t = x;\n    }\n    try { g(); } catch (RuntimeException e) { h(e); }\n    java.util.Arrays.asList(\"a\").forEach(s -> h(s.length()));\n    int i = 3, x = 4;\n    double e = 2.0;\n    String s = \"\";\n}\n";
		// Java lets an enclosing block declare i, x, e and s after the loops, catch and lambda
		// that used those names, but C# forbids a nested local that shares a name with any local
		// of its enclosing block. The inner ones are therefore renamed with _Conflict.
		// Arrays.asList becomes Enumerable.ToList over an array, which brings in System.Linq.
		Assert.Equal("using System;\nusing System.Linq;\n\ninternal virtual void f(int[] xs)\n{\n\tfor (int i_Conflict = 0; i_Conflict < xs.Length; i_Conflict++) xs[i_Conflict]++;\n\tforeach (int x_Conflict in xs)\n\t{\n\t\tint t = x_Conflict;\n\t}\n\ttry\n\t{\n\t\tg();\n\t}\n\tcatch (Exception e_Conflict)\n\t{\n\t\th(e_Conflict);\n\t}\n\tEnumerable.ToList(new[] { \"a\" }).ForEach(s_Conflict => h(s_Conflict.Length));\n\tint i = 3, x = 4;\n\tdouble e = 2.0;\n\tstring s = \"\";\n}", Run.Snippet(java));
		// a pattern variable that the block declared before, whose scope C# widens to the block
		Assert.Contains("\tif (a is string s) h(s);\n\tif (b is string s_Conflict) h(s_Conflict.Length);\n", Run.Snippet("void f(Object a, Object b) {\n    if (a instanceof String s) h(s);\n    if (b instanceof String s) h(s.length());\n}\n"));
	}

	[Fact]
	public void InterfaceConstantsAreQualifiedAndAnOverrideOfAnInterfaceMemberIsNone()
	{
		string java = "interface Limits { int MAX = 3; void check(); }\nclass Checker implements Limits {\n    @Override\n    public void check() { int m = MAX; }\n}\n";
		// MAX becomes a const in the interface. C# does not bring an interface's constants into an
		// implementing class's scope, so Checker reads it as Limits.MAX. The @Override of an
		// interface member gives public virtual, not override.
		Assert.Equal("internal interface Limits\n{\n\tconst int MAX = 3;\n\tvoid check();\n}\ninternal class Checker : Limits\n{\n\tpublic virtual void check()\n\t{\n\t\tint m = Limits.MAX;\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void CharArithmeticNullWrappersOctalLiteralsAndJavaOnlyAnnotations()
	{
		string java = "@SuppressWarnings(\"unchecked\")\nvoid f() {\n    char c = 'a';\n    c += 2;\n    char n = 'a' + 1;\n    Integer k = null;\n    int o = 017;\n    byte b = (byte) 200;\n    int m = 0xFFFFFFFF;\n    String h = Long.toHexString(o + 1L);\n    String t = \"\"\"\n        Hi,\n          \"you\"\\s\n        one \\\n        two\n        \"\"\";\n}\n";
		// c += 2 becomes c = (char)(c + 2), because char plus int is int in C#. Octal 017 is 1 × 8
		// + 7 = 15. (byte)200 becomes an unchecked sbyte because Java's byte is signed. 0xFFFFFFFF
		// is a uint literal in C#, so it is cast unchecked. In the text block the common indent is
		// removed, \s stays a space and a trailing backslash joins two lines.
		Assert.Equal("internal virtual void f()\n{\n\tchar c = 'a';\n\tc = (char)(c + 2);\n\tchar n = (char)('a' + 1);\n\tint? k = null;\n\tint o = 15;\n\tsbyte b = unchecked((sbyte)200);\n\tint m = unchecked((int)0xFFFFFFFF);\n\tstring h = (o + 1L).ToString(\"x\");\n\tstring t = \"Hi,\\n  \\\"you\\\" \\none two\\n\";\n}", Run.Snippet(java));
	}

	[Fact]
	public void CSharpKeywordsUsedAsIdentifiersAreEscaped()
	{
		string java = "void f(String in, Object object) {\n    int out = in.length();\n    System.out.println(out);\n}\n";
		// in, object and out are C# keywords, so they are escaped with @ at every use, not only
		// where they are declared.
		Assert.Equal("using System;\n\ninternal virtual void f(string @in, object @object)\n{\n\tint @out = @in.Length;\n\tConsole.WriteLine(@out);\n}", Run.Snippet(java));
	}

	[Fact]
	public void ASnippetOfStatementsConvertsAsStatements()
	{
		string java = "int x = 2;\nSystem.out.println(\"x\" + x);\n";
		// Java with no enclosing class or method is emitted as bare statements, still with the
		// using line that Console needs.
		Assert.Equal("using System;\n\nint x = 2;\nConsole.WriteLine(\"x\" + x);", Run.Snippet(java));
	}

	[Fact]
	public void DeclarationsKeepTheirJavaMeaning()
	{
		// a protected member is the package's too, a sorted map stays sorted, an interface of one method taking a lambda is a delegate
		string java = "final class Z {\n    interface Visitor<R> { R visit(String s); }\n    public boolean equals(Object o) { return false; }\n    protected int n;\n    java.util.Map<String, Integer> sorted = new java.util.TreeMap<>();\n    int f(Visitor<Integer> v) { return v.visit(\"a\"); }\n    int g() { return f(s -> s.length()); }\n    Visitor<Integer> make() { return s -> 1; }\n    int h() { return make().visit(\"b\"); }\n}\n";
		// Visitor has one method and no implementing class, so it becomes a delegate, and
		// v.visit(...) becomes v(...). equals gets override Equals, and protected becomes
		// protected internal, keeping Java's access for the rest of the package. Because Z is
		// final, its methods are internal rather than internal virtual.
		Assert.Equal("using System.Collections.Generic;\n\ninternal sealed class Z\n{\n\tinternal delegate R Visitor<R>(string s);\n\tpublic override bool Equals(object o)\n\t{\n\t\treturn false;\n\t}\n\tprotected internal int n;\n\tinternal SortedDictionary<string, int> sorted = new SortedDictionary<string, int>();\n\tinternal int f(Visitor<int> v)\n\t{\n\t\treturn v(\"a\");\n\t}\n\tinternal int g()\n\t{\n\t\treturn f(s => s.Length);\n\t}\n\tinternal Visitor<int> make()\n\t{\n\t\treturn s => 1;\n\t}\n\tinternal int h()\n\t{\n\t\treturn make()(\"b\");\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void ANullOfATypeParameterIsItsDefaultAndASwitchExpressionBindsItsSubject()
	{
		string java = "<T> T pick(java.util.List<T> xs, int k) {\n    T best = null;\n    String grade = switch (k / 10) {\n        case 9 -> \"A\";\n        default -> \"F\";\n    };\n    if (xs.isEmpty())\n        return null;\n    best = xs.get(0);\n    String none = null;\n    return best;\n}\n";
		// A null of type T becomes default(T), since T may be a value type, while a null string
		// stays null. The switch expression's subject k / 10 is parenthesized before switch.
		Assert.Equal("using System.Collections.Generic;\n\ninternal virtual T pick<T>(List<T> xs, int k)\n{\n\tT best = default(T);\n\tstring grade = (k / 10) switch\n\t{\n\t\t9 => \"A\",\n\t\t_ => \"F\"\n\t};\n\tif (xs.Count == 0)\n\t\treturn default(T);\n\tbest = xs[0];\n\tstring none = null;\n\treturn best;\n}", Run.Snippet(java));
	}

	[Fact]
	public void ANameIsOfItsNearestDeclarationAndADefaultMethodIsReachedThroughItsInterface()
	{
		string java = "interface Named {\n    String name();\n    default String greet() { return \"hi \" + name(); }\n}\nclass P implements Named {\n    public String name() { return \"p\"; }\n    void f(java.util.List<String> l, java.util.Set<String> s) {\n        String x = greet() + this.greet();\n        for (String e : l) x += e.trim();\n        try { } catch (RuntimeException e) { x += e.getMessage(); }\n        java.util.Iterator<String> it = s.iterator();\n        String a = x.trim(), b = new String(x);\n        x = b.trim();\n    }\n}\n";
		// Both greet() and this.greet() become ((Named)this).greet(), because a C# default
		// interface method can be reached only through the interface type. The foreach e and the
		// catch e live in sibling scopes, so neither is renamed. iterator() becomes
		// GetEnumerator().
		Assert.Equal("using System;\nusing System.Collections.Generic;\n\ninternal interface Named\n{\n\tstring name();\n\tstring greet()\n\t{\n\t\treturn \"hi \" + name();\n\t}\n}\ninternal class P : Named\n{\n\tpublic virtual string name()\n\t{\n\t\treturn \"p\";\n\t}\n\tinternal virtual void f(List<string> l, HashSet<string> s)\n\t{\n\t\tstring x = ((Named)this).greet() + ((Named)this).greet();\n\t\tforeach (string e in l) x += e.Trim();\n\t\ttry\n\t\t{\n\t\t}\n\t\tcatch (Exception e)\n\t\t{\n\t\t\tx += e.Message;\n\t\t}\n\t\tIEnumerator<string> it = s.GetEnumerator();\n\t\tstring a = x.Trim(), b = new string(x);\n\t\tx = b.Trim();\n\t}\n}", Run.Snippet(java));
		// a generic class's static method called on its bare name
		Assert.Contains("\t\tPair<int, string> p = Pair<object, object>.of(1, \"x\");\n", Run.Snippet("class Pair<A, B> {\n    static <X, Y> Pair<X, Y> of(X x, Y y) { return null; }\n}\nclass U {\n    void f() {\n        Pair<Integer, String> p = Pair.of(1, \"x\");\n    }\n}\n"));
		// a generic class's members are of the receiver's type arguments
		Assert.Contains("\t\treturn b.get().Length + b.item.Length;\n", Run.Snippet("class Box<T extends Comparable<T>> {\n    T item;\n    T get() { return item; }\n}\nclass U {\n    int f(Box<String> b) { return b.get().length() + b.item.length(); }\n}\n"));
		// a type parameter's members are its bound's, and a class extending one of the Java API has that class's
		Assert.Contains("\t\treturn item.Id + x.InnerException.Message.Length;\n", Run.Snippet("interface E { int getId(); }\nclass U implements E { public int getId() { return 1; } }\nclass N extends RuntimeException { }\nclass R<T extends E> {\n    int f(T item, N x) { return item.getId() + x.getCause().getMessage().length(); }\n}\n"));
	}

	[Fact]
	public void TheClosingBracketsOfNestedTypeArgumentsAreNoUnsignedShift()
	{
		string result = Run.Snippet("void f(int x) {\n    java.util.Map<String, java.util.Map<String, java.util.List<Integer>>> deep = new java.util.HashMap<>();\n    java.util.List<java.util.List<java.util.List<String>>> l3 = null;\n    int y = x >>> 28;\n}\n");
		// The >>> that closes nested type arguments must stay closing brackets. The real x >>> 28
		// becomes a shift of x cast to uint, with the result cast back to int.
		Assert.Contains("\tDictionary<string, Dictionary<string, List<int>>> deep = new Dictionary<string, Dictionary<string, List<int>>>();\n\tList<List<List<string>>> l3 = null;\n\tint y = (int)((uint)x >> 28);\n", result);
	}

	[Fact]
	public void ALabelledLoopWithoutBracesIsBracedForItsLabels()
	{
		string java = "void f(int n) {\n    scan: while (n < 9) for (int j = 0; j < 3; j++) if (++n == 5) break scan;\n    outer:\n    for (int i = 0; i < 4; i++)\n        for (int j = 0; j < 4; j++) {\n            if (j == 2) continue outer;\n        }\n}\n";
		// break scan becomes goto scan_break, placed after the loop, and continue outer becomes
		// goto outer_continue, placed at the end of the loop body. Braces are added so that the
		// continue label can sit inside the body. A label with no statement after it is given an
		// empty statement, as in scan_continue:; and outer_break:;.
		Assert.Equal("internal virtual void f(int n)\n{\n\twhile (n < 9)\n\t{\n\t\tfor (int j = 0; j < 3; j++) if (++n == 5) goto scan_break;\n\t\tscan_continue:;\n\t}\n\tscan_break:\n" +
			"\tfor (int i = 0; i < 4; i++)\n\t{\n\t\tfor (int j = 0; j < 4; j++)\n\t\t{\n\t\t\tif (j == 2) goto outer_continue;\n\t\t}\n\t\touter_continue:;\n\t}\n\touter_break:;\n}", Run.Snippet(java));
	}

	[Fact]
	public void ChainsOnACreationOrOnSuperAndTheVarOfAnEnhancedForAreTyped()
	{
		// Members are called on a new StringBuilder, on a new ArrayList, on super.label and on
		// super.name(), and var is used in enhanced for loops over a list, an array and keySet().
		string java = "class B { String label; String name() { return \"b\"; } }\nclass C extends B {\n    int f(java.util.List<String> src, String[] arr, java.util.Map<String, Integer> m) {\n" +
			"        String s = new StringBuilder(\"ab\").append(\"c\").toString().toUpperCase() + new java.util.ArrayList<String>(src).get(0).trim();\n" +
			"        int n = super.label.length() + super.name().trim().length() + new java.util.ArrayList<>(src).size();\n" +
			"        for (var w : src) n += w.length();\n        for (var a : arr) n += a.length();\n        for (var k : m.keySet()) n += k.length();\n        return n;\n    }\n}\n";
		string result = Run.Snippet(java);
		// The chains are mapped only because the converter knows the type each creation or super
		// access yields. Each var takes the element type of what it loops over, and keySet()
		// becomes Keys.
		Assert.Contains("\t\tstring s = new StringBuilder(\"ab\").Append(\"c\").ToString().ToUpper() + new List<string>(src)[0].Trim();\n\t\tint n = base.label.Length + base.name().Trim().Length + new List<string>(src).Count;\n" +
			"\t\tforeach (var w in src) n += w.Length;\n\t\tforeach (var a in arr) n += a.Length;\n\t\tforeach (var k in m.Keys) n += k.Length;\n", result);
	}

	[Fact]
	public void ALambdaThatInitializesAFieldOfAnInterfaceThatClassesImplementIsAnAnonymousClassWhichTheConstructorsCreateWhereItUsesTheInstance()
	{
		// Class Even implements Rule, so Rule stays an interface and each lambda becomes an
		// anonymous class.
		string java = "interface Rule { boolean test(int v); }\nclass Even implements Rule { public boolean test(int v) { return v % 2 == 0; } }\n" +
			"class C {\n    int limit = 3;\n    final Rule small = v -> v < limit;\n    static final Rule POSITIVE = v -> v > 0;\n}\n";
		string result = Run.Snippet(java);
		// small reads the instance field limit, so its declaration keeps no initializer.
		Assert.Contains("\tinternal Rule small;\n\n\tprivate class RuleAnonymousInnerClass : Rule\n", result);
		Assert.Contains("\t\t\treturn v < outerInstance.limit;\n", result);
		// POSITIVE uses no instance, so its creation stays inline with no this, and its class is
		// the second one, numbered 2.
		Assert.Contains("\tinternal static readonly Rule POSITIVE = new RuleAnonymousInnerClass2();\n", result);
		// The creation of small moves into InitializeInstanceFields, where this exists to pass as
		// the outer instance.
		Assert.Contains("\tprivate void InitializeInstanceFields()\n\t{\n\t\tsmall = new RuleAnonymousInnerClass(this);\n\t}\n", result);
		// of a generic interface, with the type arguments that the field gives
		string generic = Run.Snippet("interface Same<T> { T of(T t); }\nclass Id implements Same<String> { public String of(String t) { return t; } }\nclass D {\n    Same<String> same = t -> t;\n}\n");
		// The anonymous class implements Same<string>, taking its type argument from the field's
		// declared type, and it is created inline because it uses no instance member.
		Assert.Contains("\tinternal Same<string> same = new SameAnonymousInnerClass();\n\n\tprivate class SameAnonymousInnerClass : Same<string>\n", generic);
		Assert.Contains("\t\tpublic string of(string t)\n", generic);
	}

	[Fact]
	public void AnInnerClassCreatedOnAnInstanceOfItsOuterClassTakesItInItsConstructor()
	{
		string java = "class Shop {\n" +
			"    class Empty { String label() { return \"e\"; } }\n" +
			"    class Item { String n; Item(String n) { this.n = n; } Item copy() { return Shop.this.new Item(n); } }\n" +
			"}\n" +
			"class M {\n" +
			"    void f(Shop s) {\n" +
			"        Shop.Empty e = s.new Empty();\n" +
			"        Shop.Item i = new Shop().new Item(\"pen\");\n" +
			"    }\n" +
			"}\n";
		// The outer instance is always the first constructor argument, before the class's own
		// parameters. s.new Empty() becomes new Shop.Empty(s), new Shop().new Item(...) passes the
		// new Shop, and Shop.this.new Item(n) inside Item passes outerInstance.
		string result = Run.Snippet(java);
		Assert.Contains("\t\tinternal Empty(Shop outerInstance)\n\t\t{\n\t\t\tthis.outerInstance = outerInstance;\n\t\t}\n", result);
		Assert.Contains("\t\tinternal Item(Shop outerInstance, string n)\n", result);
		Assert.Contains("\t\t\treturn new Item(outerInstance, n);\n", result);
		Assert.Contains("\t\tShop.Empty e = new Shop.Empty(s);\n\t\tShop.Item i = new Shop.Item(new Shop(), \"pen\");\n", result);
		// created in another file, of an inner class that uses the outer's members
		string folder = Run.Folder(out _, ("Box.java", "class Box {\n    int n;\n    class In { int get() { return n; } }\n}\n", null), ("Use.java", "class Use {\n    int f(Box b) { return b.new In().get(); }\n}\n", null));
		// The written Use.cs must pass b to In's constructor, although In and its use of n are
		// declared in Box.java, a different input file.
		Assert.Contains("\t\treturn new Box.In(b).get();", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "Use.cs")));
		System.IO.Directory.Delete(folder, true);
	}

	[Fact]
	public void ADelegatesMethodOnAFieldOfACallOrACreationIsItsInvocation()
	{
		string java = "class H {\n" +
			"    interface Op { int run(int x); }\n" +
			"    Op op = x -> x * 10;\n" +
			"    H self() { return this; }\n" +
			"    java.util.List<String> names = new java.util.ArrayList<>();\n" +
			"    int f() { return new H().op.run(1) + self().op.run(2) + (new H()).self().op.run(3) + new H().names.size(); }\n" +
			"}\n";
		// Op has no implementing class, so op is a delegate field, and .run(...) becomes a direct
		// call even when op is reached through a creation, a method call or a parenthesized
		// creation. names.size() on a creation still maps to Count.
		Assert.Contains("\t\treturn new H().op(1) + self().op(2) + (new H()).self().op(3) + new H().names.Count;\n", Run.Snippet(java));
	}

	[Fact]
	public void AnEnhancedForThatIsTheBracelessBodyOfAnotherStatementIsForeach()
	{
		// An enhanced for used as the braceless body of if, while or else becomes foreach in
		// place, without added braces.
		Assert.Equal("internal virtual void f(int[] xs, bool add, int t)\n{\n\tif (add) foreach (int v in xs) t += v;\n\twhile (t < 9) foreach (int v in xs) t += v;\n\tif (!add) t = 0;\n\telse foreach (int v in xs) t -= v;\n}",
			Run.Snippet("void f(int[] xs, boolean add, int t) {\n    if (add) for (int v : xs) t += v;\n    while (t < 9) for (int v : xs) t += v;\n    if (!add) t = 0; else for (int v : xs) t -= v;\n}\n"));
	}

	[Fact]
	public void StaticInitializersAreOneStaticConstructorInTheirOrderAndAnEnumClasssIsThatOfItsConstants()
	{
		string result = Run.Snippet("class S {\n    static int a;\n    static { a = 1; }\n    static int b = 5;\n    static { b += a; }\n    enum Color {\n        RED;\n        static int count;\n        static { count = values().length; }\n    }\n}\n");
		// S's two static blocks merge into one static constructor, in source order and separated
		// by a blank line, while b keeps its field initializer.
		Assert.Contains("\tstatic S()\n\t{\n\t\ta = 1;\n\n\t\tb += a;\n\t}\n\tinternal static int b = 5;\n\tinternal sealed class Color\n", result);
		// The enum becomes a sealed class. Its static constructor first adds RED to valueList and
		// then runs the enum's own static block, so values() already contains the constant.
		Assert.Contains("\t\tstatic Color()\n\t\t{\n\t\t\tvalueList.Add(RED);\n\n\t\t\tcount = values().Length;\n\t\t}\n", result);
	}

	[Fact]
	public void DeclaratorsOfWhichSomeAreCStyleArraysAreDeclarationsOfTheirOwn()
	{
		// When a C-style array declarator shares a declaration with plain ones, their C# types
		// differ, so each declarator becomes a declaration of its own, in its original order.
		Assert.Equal("internal class D\n{\n\tinternal static int[] fs = {4, 5};\n\tinternal static int fn = 2;\n\tinternal virtual void f()\n\t{\n\t\tint[] xs = {1, 2};\n\t\tint n = 3;\n\t\tint k = 4;\n\t\tint[] ys = new int[2];\n\t\tstring[] parts;\n\t\tstring word;\n\t}\n}",
			Run.Snippet("class D {\n    static int fs[] = {4, 5}, fn = 2;\n    void f() {\n        int xs[] = {1, 2}, n = 3;\n        int k = 4, ys[] = new int[2];\n        String parts[], word;\n    }\n}\n"));
	}

	[Fact]
	public void ADiamondInAnArmOfAConditionalTakesTheTypeThatReceivesTheConditional()
	{
		// Each diamond takes the type that receives the conditional, the return type List<string>
		// here and the assigned Map in the next check, while the null arm is left as it is.
		Assert.Contains("\treturn seeded ? new List<string>(Enumerable.ToList(new[] { \"s\" })) : new List<string>();\n",
			Run.Snippet("java.util.List<String> f(boolean seeded) {\n    return seeded ? new java.util.ArrayList<>(java.util.List.of(\"s\")) : new java.util.ArrayList<>();\n}\n"));
		Assert.Contains("\tm = b ? null : new Dictionary<string, int>();\n", Run.Snippet("void f(boolean b, java.util.Map<String, Integer> m) {\n    m = b ? null : new java.util.HashMap<>();\n}\n"));
	}

	[Fact]
	public void TheMembersOfAnInnerOrAnonymousClassShadowTheOutersAndItsOuterInstanceIsSetBeforeItsFieldInitializers()
	{
		string java = "class O {\n    String name = \"o\";\n    int base = 1;\n    interface G { String greet(); }\n    class In {\n        String name = \"i\";\n        int v = base + 1;\n        String show() { return name + O.this.name; }\n    }\n" +
			"    G make() {\n        String p = \"l\";\n        return new G() {\n            String name = \"a\";\n            public String greet() { return name + O.this.name + \"p\"; }\n        };\n    }\n}\n";
		string result = Run.Snippet(java);
		// outerInstance is assigned before the instanceFieldsInitialized check, because the moved
		// initializer v = base + 1 reads the outer's field through it.
		Assert.Contains("\t\tinternal In(O outerInstance)\n\t\t{\n\t\t\tthis.outerInstance = outerInstance;\n\t\t\tif (!instanceFieldsInitialized)\n", result);
		// Inside In, a bare name is In's own field, and O.this.name goes through outerInstance.
		Assert.Contains("\t\t\treturn name + outerInstance.name;\n", result);
		// G has no implementing class, so it becomes a delegate. The anonymous class has a field
		// of its own, so it is kept and its greet method is returned.
		Assert.Contains("\t\treturn new GAnonymousInnerClass(this).greet;\n", result);
		Assert.Contains("\t\t\treturn name + outerInstance.name + \"p\";\n", result);
	}

	[Fact]
	public void ACompoundAssignmentToACharKeepsItsRightSideWhole()
	{
		// The right side keeps its parentheses, so c -= 1 + 2 subtracts 3: with c = 100 it gives
		// 97, whereas c - 1 + 2 would give 101. The same holds for the conditional divisor.
		Assert.Equal("internal virtual void f(char c, char e)\n{\n\tc = (char)(c - (1 + 2));\n\te = (char)(e / (c > 50 ? 1 : 2));\n\tc = (char)(c + 1);\n}",
			Run.Snippet("void f(char c, char e) {\n    c -= 1 + 2;\n    e /= c > 50 ? 1 : 2;\n    c += 1;\n}\n"));
	}

	[Fact]
	public void SealedAsANameIsEscapedAndAsAModifierIsNot()
	{
		// As a field name, sealed is escaped to @sealed at its declaration and at its use, and
		// Java's final class becomes C#'s sealed modifier.
		Assert.Equal("internal sealed class Sq\n{\n\tinternal bool @sealed = true;\n\tinternal bool f()\n\t{\n\t\treturn !@sealed;\n\t}\n}", Run.Snippet("final class Sq {\n    boolean sealed = true;\n    boolean f() { return !sealed; }\n}\n"));
		// For a Java sealed interface with permits, the output begins with a comment line.
		Assert.StartsWith("//", Run.Snippet("sealed interface Sh permits A { }\n"));
	}

	[Fact]
	public void ConstantsThatOverflowAreUnchecked()
	{
		// C# refuses to compile a constant expression that overflows, so only constant expressions
		// are wrapped in unchecked. 60 * 60 * 24 * 1000 * 365 is 31,536,000,000, which is above
		// int.MaxValue. x * ... is not constant and stays as written, int.MinValue - 1L is
		// computed as a long, and in "a" + int.MaxValue + 1 both pluses join strings. The large
		// hex long has its top bit set, so it is cast unchecked to long.
		Assert.Equal("internal virtual void f(int x)\n{\n\tlong h = unchecked((long)0x9E3779B97F4A7C15L);\n\tlong g = 0x7FL;\n\tint m = unchecked(int.MaxValue + 1);\n\tlong n = int.MinValue - 1L;\n\tint k = x * 60 * 60 * 24 * 1000 * 365;\n\tint d = unchecked(60 * 60 * 24 * 1000 * 365) + x;\n\tstring s = \"a\" + int.MaxValue + 1;\n}",
			Run.Snippet("void f(int x) {\n    long h = 0x9E3779B97F4A7C15L;\n    long g = 0x7FL;\n    int m = Integer.MAX_VALUE + 1;\n    long n = Integer.MIN_VALUE - 1L;\n    int k = x * 60 * 60 * 24 * 1000 * 365;\n    int d = 60 * 60 * 24 * 1000 * 365 + x;\n    String s = \"a\" + Integer.MAX_VALUE + 1;\n}\n"));
		// a constant's name is read as its value
		Assert.Equal("internal virtual void f()\n{\n\tconst int H = 0x7FFFFFFF;\n\tint q = unchecked(H + 1);\n\tint w = (int)(unchecked((uint)(1 << 31)) >> 1);\n}", Run.Snippet("void f() {\n    final int H = 0x7FFFFFFF;\n    int q = H + 1;\n    int w = 1 << 31 >>> 1;\n}\n"));
	}

	[Fact]
	public void AnAbstractClassDeclaresTheInterfaceMembersItLacksAbstract()
	{
		string result = Run.Snippet("interface Repo<T> { T find(int id); String name(); }\nabstract class Base implements Repo<String>, Comparable<Base> {\n    public String name() { return \"b\"; }\n}\nclass Impl extends Base {\n    public String find(int id) { return \"x\"; }\n    public int compareTo(Base o) { return 0; }\n}\n");
		// Base implements Repo<String> and Comparable<Base> but defines neither find nor
		// compareTo. C# requires an abstract class to declare every interface member, so both are
		// added as public abstract, and compareTo is mapped to CompareTo(Base other).
		Assert.Contains("\tpublic abstract string find(int id);\n\tpublic abstract int CompareTo(Base other);\n}\n", result);
		// Impl's find then overrides the abstract one instead of being virtual.
		Assert.Contains("\tpublic override string find(int id)\n", result);
	}

	[Fact]
	public void AWrapperThatHoldsNullIsNullableAndUnboxedWhereJavaUnboxesIt()
	{
		string java = "class N {\n    static Integer find(int v) { return v > 0 ? v : null; }\n    void f(java.util.Map<String, Integer> m) {\n        Integer n = find(3);\n        int a = n;\n        int[] arr = new int[n];\n        String s = \"\" + n + (n + 1) + n.intValue();\n        if (n != null && n > 2) a++;\n        Integer v = m.get(\"b\");\n    }\n}\n";
		// find can return null, so its Integer return becomes int?, and so does the local n that
		// holds it.
		Assert.Contains("\tinternal static int? find(int v)\n", Run.Snippet(java));
		// Each place where Java unboxes n casts it with (int): the assignment to int, the array
		// size, arithmetic, intValue() and the comparison. Plain concatenation and the null check
		// keep n as it is. Without the option, m.get stays the indexer, typed int.
		Assert.Contains("\t\tint? n = find(3);\n\t\tint a = (int)n;\n\t\tint[] arr = new int[(int)n];\n\t\tstring s = \"\" + n + ((int)n + 1) + ((int)n);\n\t\tif (n != null && (int)n > 2) a++;\n\t\tint v = m[\"b\"];\n", Run.Snippet(java));
		// With the strict HashMap get, v becomes int? and reads the map only after ContainsKey.
		Run.WithSettings(() => Options.ConversionOptions.ConvertHashMapGetToStrictEquivalent = true,
			() => Assert.Contains("\t\tint? v = m.ContainsKey(\"b\") ? m.GetValueOrNull(\"b\") : null;\n", Run.Snippet(java)));
	}

	[Fact]
	public void MembersWithoutTheirClassConvertAlikeFromASnippetAndAFileAndTheirImportsStayImports()
	{
		string java = "import com.acme.Util;\nstatic int total;\nstatic {\n    total = 3;\n}\nstatic int sum(final int... xs) {\n    int t = 0;\n    for (int x : xs) t += x;\n    return t + xs.length;\n}\n";
		string snippet = Run.Snippet(java);
		// Members with no class keep their modifiers, and an import of a single class becomes a
		// using of its package.
		Assert.StartsWith("using com.acme;\n\ninternal static int total;\n", snippet);
		// final int... becomes params int[] alone, although other final parameters become in.
		Assert.Contains("internal static int sum(params int[] xs)\n{\n\tint t = 0;\n\tforeach (int x in xs) t += x;\n\treturn t + xs.Length;\n}", snippet);
		string folder = Run.Folder(out _, ("M.java", java, null));
		// The folder's M.cs must match the snippet's output once its trailing whitespace is
		// trimmed.
		Assert.Equal(snippet, System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "M.cs")).TrimEnd());
		System.IO.Directory.Delete(folder, true);
	}
}
