/*
 * Checks how ordinary Java library use comes out in C#. Each test passes a Java snippet, either a
 * bare method or whole classes, to Run.Snippet and compares the returned text in full with
 * Assert.Equal, by prefix with StartsWith, or by fragment with Contains. The expected texts show
 * rules shared by all tests: the needed usings come first in alphabetical order, indentation
 * becomes tabs, and a method with no access modifier becomes internal and, unless static, virtual.
 * Boxed types such as Integer become their primitives. A construct with no direct .NET form gets a
 * line comment, made of a ConverterOptions message and an explanation, placed above the line it
 * concerns.
 */
using Options;
using Xunit;

/// <summary>The Java API that ordinary programs use, mapped to .NET by the tables and the mapping step.</summary>
public class ApiTests
{
	/// <summary>
	/// Each java.util.function type maps by its shape. A type that returns a value becomes Func
	/// with the result type last, so BiPredicate&lt;String, String&gt; is Func&lt;string, string,
	/// bool&gt; and IntBinaryOperator is Func&lt;int, int, int&gt;. Runnable and Consumer, which
	/// return nothing, become Action. Their single method calls (apply, test, applyAsInt, run, get,
	/// accept) become plain invocations of the delegate.
	/// </summary>
	[Fact]
	public void FunctionalInterfacesAreDelegatesAndTheirCallsInvocations()
	{
		string java = "void f(java.util.function.Function<String, Integer> len, java.util.function.BiPredicate<String, String> same, java.util.function.IntBinaryOperator add, Runnable r, java.util.function.Supplier<String> s) {\n    int n = len.apply(\"ab\") + add.applyAsInt(1, 2);\n    boolean b = same.test(\"a\", \"b\");\n    r.run();\n    java.util.function.Consumer<String> print = x -> System.out.println(x + s.get());\n    print.accept(\"c\");\n}\n";
		Assert.Equal("using System;\n\ninternal virtual void f(Func<string, int> len, Func<string, string, bool> same, Func<int, int, int> add, Action r, Func<string> s)\n{\n\tint n = len(\"ab\") + add(1, 2);\n\tbool b = same(\"a\", \"b\");\n\tr();\n\tAction<string> print = x => Console.WriteLine(x + s());\n\tprint(\"c\");\n}", Run.Snippet(java));
	}

	/// <summary>
	/// Comparator, AutoCloseable and Iterable map to IComparer, IDisposable and IEnumerable, and
	/// the implementing methods take the .NET names: compare becomes Compare, close becomes
	/// Dispose, iterator becomes GetEnumerator. IEnumerable&lt;int&gt; also needs the non-generic
	/// GetEnumerator, which is added as an explicit member that forwards to the generic one.
	/// </summary>
	[Fact]
	public void ClassesImplementingKnownInterfacesImplementTheirDotNetOnes()
	{
		string java = "class ByLen implements java.util.Comparator<String> {\n    public int compare(String a, String b) { return a.length() - b.length(); }\n}\nclass Res implements AutoCloseable {\n    public void close() { }\n}\nclass Bag implements Iterable<Integer> {\n    java.util.List<Integer> items;\n    public java.util.Iterator<Integer> iterator() { return items.iterator(); }\n}\n";
		Assert.Equal("using System;\nusing System.Collections.Generic;\n\ninternal class ByLen : IComparer<string>\n{\n\tpublic virtual int Compare(string a, string b)\n\t{\n\t\treturn a.Length - b.Length;\n\t}\n}\ninternal class Res : IDisposable\n{\n\tpublic virtual void Dispose()\n\t{\n\t}\n}\ninternal class Bag : IEnumerable<int>\n{\n\tinternal List<int> items;\n\tSystem.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();\n\tpublic virtual IEnumerator<int> GetEnumerator()\n\t{\n\t\treturn items.GetEnumerator();\n\t}\n}", Run.Snippet(java));
	}

	/// <summary>
	/// The anonymous Iterator becomes a named nested class that receives the outer instance through
	/// its constructor, and every use of the outer fields items and start goes through
	/// outerInstance. IEnumerator&lt;T&gt; advances with MoveNext instead of hasNext and next, so
	/// the class gains a MoveNext that calls hasNext and then stores next's value for Current. It
	/// also gains a Reset that throws NotSupportedException and an empty Dispose, while the Java
	/// hasNext and next stay.
	/// </summary>
	[Fact]
	public void AnIteratorOfTheClasssOwnIsAnEnumeratorOfItsOuterGenericInstance()
	{
		string java = "class Ring<T> implements Iterable<T> {\n    private Object[] items;\n    private int start;\n    public Iterator<T> iterator() {\n        return new Iterator<T>() {\n            int k = 0;\n            public boolean hasNext() { return k < items.length; }\n            public T next() { return (T) items[(start + k++) % items.length]; }\n        };\n    }\n}\n";
		Assert.Equal("using System;\nusing System.Collections.Generic;\n\ninternal class Ring<T> : IEnumerable<T>\n{\n\tprivate object[] items;\n\tprivate int start;\n\tSystem.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();\n\tpublic virtual IEnumerator<T> GetEnumerator()\n\t{\n\t\treturn new IteratorAnonymousInnerClass(this);\n\t}\n\n" +
			"\tprivate class IteratorAnonymousInnerClass : IEnumerator<T>\n\t{\n\t\tprivate readonly Ring<T> outerInstance;\n\n\t\tpublic IteratorAnonymousInnerClass(Ring<T> outerInstance)\n\t\t{\n\t\t\tthis.outerInstance = outerInstance;\n\t\t}\n\n\t\tinternal int k = 0;\n\t\tpublic bool hasNext()\n\t\t{\n\t\t\treturn k < outerInstance.items.Length;\n\t\t}\n" +
			"\t\tprivate T enumeratorCurrent;\n\t\tpublic T Current => enumeratorCurrent;\n\t\tobject System.Collections.IEnumerator.Current => enumeratorCurrent;\n\t\tpublic bool MoveNext()\n\t\t{\n\t\t\tif (!hasNext())\n\t\t\t\treturn false;\n\t\t\tenumeratorCurrent = next();\n\t\t\treturn true;\n\t\t}\n\t\tpublic void Reset() => throw new NotSupportedException();\n\t\tpublic void Dispose()\n\t\t{\n\t\t}\n" +
			"\t\tpublic T next()\n\t\t{\n\t\t\treturn (T) outerInstance.items[(outerInstance.start + k++) % outerInstance.items.Length];\n\t\t}\n\t}\n}", Run.Snippet(java));
	}

	/// <summary>
	/// Java's substring takes an end index and .NET's Substring takes a length, so the length is
	/// end minus start: for s = "abcd", substring(1, 3) is "bc" and becomes Substring(1, 3 - 1).
	/// Each format specifier becomes a numbered placeholder: %.2f is {2:F2}, %-5s is {0,-5}, and
	/// %05.1f is {0:000.0}, so 3.14159 gives "003.1" in both. %o has no mapping, so it stays in its
	/// line, which gets a note.
	/// </summary>
	[Fact]
	public void StringMembersAndFormatStringsTakeTheirDotNetForms()
	{
		string java = "void f(String s, String t) {\n    String a = s.substring(1, s.length() - 1) + s.indexOf(\"x\", 2) + s.lastIndexOf('y');\n    boolean e = s.equalsIgnoreCase(t) && s.compareToIgnoreCase(t) < 0;\n    char[] cs = s.toCharArray();\n    String j = String.join(\",\", \"a\", \"b\") + String.valueOf(3);\n    String f = String.format(\"%d-%s-%.2f%n\", 42, \"x\", 3.14159);\n    System.out.printf(\"%-5s|%o%n\", s, 8);\n    f = String.format(\"%05.1f%+d%s%e\", 3.14159, 5, e, 12345.678) + String.valueOf(cs, 1, 2);\n    java.util.List<String> parts = new java.util.ArrayList<>(java.util.Arrays.asList(new String[] {s}));\n}\n";
		Assert.Equal("using System;\nusing System.Collections.Generic;\nusing System.Linq;\n\ninternal virtual void f(string s, string t)\n{\n\tstring a = s.Substring(1, (s.Length - 1) - 1) + s.IndexOf(\"x\", 2, StringComparison.Ordinal) + s.LastIndexOf('y');\n\tbool e = s.Equals(t, StringComparison.OrdinalIgnoreCase) && string.Compare(s, t, StringComparison.OrdinalIgnoreCase) < 0;\n\tchar[] cs = s.ToCharArray();\n\tstring j = string.Join(\",\", \"a\", \"b\") + Convert.ToString(3);\n\tstring f = string.Format(\"{0}-{1}-{2:F2}\\n\", 42, \"x\", 3.14159);\n\t//" + ConverterOptions.TaskMessage + "The following line has a Java format specifier which cannot be directly translated to .NET:\n\tConsole.Write(\"{0,-5}|%o\\n\", s, 8);\n\tf = string.Format(\"{0:000.0}{1:+0;-0;+0}{2}{3:0.000000e+00}\", 3.14159, 5, e, 12345.678) + new string(cs, 1, 2);\n\tList<string> parts = new List<string>(Enumerable.ToList(new string[] {s}));\n}", Run.Snippet(java));
	}

	/// <summary>
	/// Integer.MAX_VALUE - Integer.MIN_VALUE overflows: 2147483647 - (-2147483648) wraps to -1 in
	/// Java. C# rejects overflow in a constant expression at compile time, so the output wraps it
	/// in unchecked. Math.toRadians(180) is written out as 180 * Math.PI / 180, and the Character
	/// tests become char methods.
	/// </summary>
	[Fact]
	public void NumberAndCharacterMembersTakeTheirDotNetForms()
	{
		string java = "void f(String s, char c) {\n    int big = Integer.MAX_VALUE - Integer.MIN_VALUE;\n    long l = Long.MAX_VALUE;\n    String t = Integer.toString(5) + Double.valueOf(\"1.5\");\n    boolean b = Character.isDigit(c) || Character.isLetter(c) || Character.isLetterOrDigit(c) || Character.isWhitespace(c) || Character.isUpperCase(c) || Character.isLowerCase(c);\n    char u = Character.toUpperCase(c);\n    double r = Math.atan2(1, 1) + Math.toRadians(180) + Math.hypot(3, 4);\n    String v = Character.toString(c) + Double.isNaN(r);\n}\n";
		Assert.Equal("using System;\n\ninternal virtual void f(string s, char c)\n{\n\tint big = unchecked(int.MaxValue - int.MinValue);\n\tlong l = long.MaxValue;\n\tstring t = Convert.ToString(5) + Convert.ToDouble(\"1.5\");\n\tbool b = char.IsDigit(c) || char.IsLetter(c) || char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || char.IsUpper(c) || char.IsLower(c);\n\tchar u = char.ToUpper(c);\n\tdouble r = Math.Atan2(1, 1) + 180 * Math.PI / 180 + double.Hypot(3, 4);\n\tstring v = c.ToString() + double.IsNaN(r);\n}", Run.Snippet(java));
		// a wrapper's value as a primitive is its cast
		Assert.Contains("\tint y = ((int)x) + ((int)d);\n", Run.Snippet("void f(Integer x, Double d) {\n    int y = x.intValue() + d.intValue();\n}\n"));
	}

	/// <summary>
	/// A throws clause is dropped with a warning. A multi-catch becomes one catch of Exception with
	/// a when filter that tests each mapped type. printStackTrace writes the exception to
	/// Console.Error, getCause becomes InnerException, and a Thread built from a lambda keeps its
	/// form, with Start and Join.
	/// </summary>
	[Fact]
	public void ObjectClassThrowableSystemAndThreadMembersAndExceptionsTakeTheirDotNetForms()
	{
		string java = "void f(Object o, int[] src, int[] dst) throws InterruptedException {\n    String n = o.getClass().getName() + o.getClass().getSimpleName();\n    try {\n        System.arraycopy(src, 0, dst, 0, 2);\n    } catch (ArrayIndexOutOfBoundsException | NumberFormatException e) {\n        System.out.println(e.getMessage() + e.getCause());\n        e.printStackTrace();\n        System.exit(1);\n    }\n    Thread t = new Thread(() -> System.out.println(\"t\"));\n    t.start();\n    t.join();\n}\n";
		Assert.Equal("using System;\nusing System.Threading;\n\n//" + ConverterOptions.WarningMessage + "Method 'throws' clauses are not available in C#:\ninternal virtual void f(object o, int[] src, int[] dst)\n{\n\t//" + ConverterOptions.WarningMessage + "The .NET Type.FullName property will not always yield results identical to the Java Class.getName method:\n\tstring n = o.GetType().FullName + o.GetType().Name;\n\ttry\n\t{\n\t\tArray.Copy(src, 0, dst, 0, 2);\n\t}\n\tcatch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)\n\t{\n\t\tConsole.WriteLine(e.Message + e.InnerException);\n\t\tConsole.Error.WriteLine(e);\n\t\tEnvironment.Exit(1);\n\t}\n\tThread t = new Thread(() => Console.WriteLine(\"t\"));\n\tt.Start();\n\tt.Join();\n}", Run.Snippet(java));
		// a class implementing Runnable implements no delegate, and a thread of it runs its run method
		string runnable = Run.Snippet("class Job implements Runnable {\n    public void run() { }\n    void go() { Job j = new Job(); new Thread(j).start(); }\n}\n");
		// Runnable maps to a delegate rather than an interface, so Job gets no base list, and a
		// Job handed to Thread is passed as its run method group.
		Assert.Contains("internal class Job\n{", runnable);
		Assert.Contains("\t\tnew Thread(j.run).Start();\n", runnable);
	}

	[Fact]
	public void StringBuilderReverseGetsItsNote()
	{
		// StringBuilder has no reverse, so the call is kept unchanged under a note, while the
		// toString on its result still becomes ToString.
		string java = "void f(StringBuilder sb) {\n    String r = sb.reverse().toString();\n}\n";
		Assert.Equal("using System.Text;\n\ninternal virtual void f(StringBuilder sb)\n{\n\t//" + ConverterOptions.TaskMessage + "There is no .NET StringBuilder equivalent to the Java 'reverse' method:\n\tstring r = sb.reverse().ToString();\n}", Run.Snippet(java));
	}

	[Fact]
	public void CollectionCallsTakeTheirDotNetFormsOrTheirNotes()
	{
		// Sorting strings without a comparer uses string.CompareOrdinal, and so does compareTo
		// inside comparators. remove with an int literal removes by index through RemoveAt, while
		// remove of a string or an Object removes by value. subList(1, 3) turns its end index into
		// a count, GetRange(1, 3 - 1). frequency counts with the value's Equals, and swap becomes
		// a tuple swap. LinkedList's indexed add and Stack's get have no .NET form and get notes.
		string java = "void f(java.util.List<String> l, java.util.List<String> m, java.util.Map<String, Integer> counts, java.util.LinkedList<Integer> ll, java.util.Stack<Integer> st, int[] a, Object o) {\n    java.util.Collections.sort(l);\n    java.util.Collections.sort(l, (x, y) -> y.compareTo(x));\n    l.sort((x, y) -> x.compareTo(y));\n    l.forEach(x -> System.out.println(x));\n    l.remove(\"a\");\n    l.remove(0);\n    l.remove(o);\n    boolean same = l.equals(m);\n    java.util.Arrays.sort(a);\n    for (java.util.Map.Entry<String, Integer> e : counts.entrySet()) System.out.println(e.getKey() + e.getValue());\n    ll.add(0, 1);\n    int top = st.get(0);\n    int n = st.size() + java.util.Set.of(\"x\", \"y\").size() + counts.values().size() + l.subList(1, 3).size() + java.util.Collections.frequency(l, \"a\");\n    java.util.Collections.swap(l, 0, 1);\n}\n";
		Assert.StartsWith("using System;\nusing System.Collections.Generic;\nusing System.Linq;\n\ninternal virtual void f(List<string> l, List<string> m, Dictionary<string, int> counts, LinkedList<int> ll, Stack<int> st, int[] a, object o)\n{\n\tl.Sort(string.CompareOrdinal);\n\tl.Sort((x, y) => string.CompareOrdinal(y, x));\n\tl.Sort((x, y) => string.CompareOrdinal(x, y));\n\tl.ForEach(x => Console.WriteLine(x));\n\tl.Remove(\"a\");\n\tl.RemoveAt(0);\n\tl.Remove(o);\n\t//" + ConverterOptions.WarningMessage + "LINQ 'SequenceEqual' is not always identical to Java AbstractList 'equals':\n\tbool same = l.SequenceEqual(m);\n\tArray.Sort(a);\n\tforeach (KeyValuePair<string, int> e in counts.SetOfKeyValuePairs()) Console.WriteLine(e.Key + e.Value);\n\t//" + ConverterOptions.TaskMessage + "There is no .NET LinkedList equivalent to the 2-parameter Java 'add' method:\n\tll.add(0, 1);\n\t//" + ConverterOptions.TaskMessage + "There is no direct .NET Stack equivalent to Java Stack methods based on internal indexing:\n\tint top = st.get(0);\n\tint n = st.Count + Enumerable.ToHashSet(new[] { \"x\", \"y\" }).Count + counts.Values.Count + l.GetRange(1, 3 - 1).Count + Enumerable.Count(l, (\"a\").Equals);\n\t(l[0], l[1]) = (l[1], l[0]);\n}", Run.Snippet(java));
	}

	[Fact]
	public void CollectionInterfacesAreCreatedAsTheirMappingAndADequeThatIsPushedIsAStack()
	{
		// The created collection follows the declared interface and how it is used. A Deque that
		// is pushed and popped becomes Stack, a Deque that is only offered and polled becomes
		// Queue, and a LinkedList assigned to a Queue or a List becomes that type. On a queue,
		// add, offer, poll, remove and peek become Enqueue, Dequeue and Peek. On a list, get and
		// set become indexing, and isEmpty becomes Count == 0.
		string java = "import java.util.*;\n" +
			"class T {\n    private Deque<Character> open = new ArrayDeque<>();\n    private Queue<String> jobs;\n    T() { jobs = new LinkedList<>(); }\n    List<Integer> fresh() { return new LinkedList<>(); }\n    void f() {\n        Queue<Integer> q = new LinkedList<>();\n        q.add(1); q.offer(2); int v = q.poll() + q.peek() + q.remove() + q.size();\n        List<Integer> chain = new LinkedList<>();\n        chain.add(3); chain.set(0, 4); v = chain.get(0) + chain.indexOf(4);\n        Deque<Integer> d = new LinkedList<>();\n        d.offer(5); v = d.poll();\n        open.push('('); char c = open.pop(); c = open.peek(); boolean e = open.isEmpty();\n    }\n}\n";
		string result = Run.Snippet(java);
		Assert.Contains("\tprivate Stack<char> open = new Stack<char>();\n\tprivate Queue<string> jobs;\n\tinternal T()\n\t{\n\t\tjobs = new Queue<string>();\n\t}\n\tinternal virtual List<int> fresh()\n\t{\n\t\treturn new List<int>();\n", result);
		Assert.Contains("\t\tQueue<int> q = new Queue<int>();\n\t\tq.Enqueue(1);\n\t\tq.Enqueue(2);\n\t\tint v = q.Dequeue() + q.Peek() + q.Dequeue() + q.Count;\n\t\tList<int> chain = new List<int>();\n\t\tchain.Add(3);\n\t\tchain[0] = 4;\n\t\tv = chain[0] + chain.IndexOf(4);\n" +
			"\t\tQueue<int> d = new Queue<int>();\n\t\td.Enqueue(5);\n\t\tv = d.Dequeue();\n\t\topen.Push('(');\n\t\tchar c = open.Pop();\n\t\tc = open.Peek();\n\t\tbool e = open.Count == 0;\n", result);
	}

	[Fact]
	public void IteratorLoopsAreEnumeratorLoopsAndOtherIteratorUsesGetTheirNotes()
	{
		// The hasNext and next loop becomes MoveNext and Current. Removing through the iterator,
		// and calling hasNext outside a loop, still get converted on their lines but also get
		// notes.
		string java = "void f(java.util.List<String> names) {\n    java.util.Iterator<String> it = names.iterator();\n    while (it.hasNext()) {\n        String n = it.next();\n        if (n.isEmpty()) it.remove();\n    }\n    boolean more = it.hasNext();\n}\n";
		Assert.Equal("using System.Collections.Generic;\n\ninternal virtual void f(List<string> names)\n{\n\tIEnumerator<string> it = names.GetEnumerator();\n\twhile (it.MoveNext())\n\t{\n\t\tstring n = it.Current;\n\t\t//" + ConverterOptions.TaskMessage + ".NET enumerators are read-only:\n\t\tif (n.Length == 0) it.remove();\n\t}\n\t//" + ConverterOptions.TaskMessage + "Java iterators are only converted within the context of 'while' and 'for' loops:\n\tbool more = it.MoveNext();\n}", Run.Snippet(java));
	}

	[Fact]
	public void SimpleEnumMembersTakeTheirDotNetForms()
	{
		// values() becomes Enum.GetValues<Color>(), ordinal() becomes a cast to int, name()
		// becomes ToString(), and valueOf becomes Enum.Parse<Color>. The array returned by
		// GetValues keeps .Length.
		string java = "class S {\n    enum Color { RED, GREEN }\n    void f(Color c) {\n        for (Color col : Color.values()) System.out.println(col.ordinal() + col.name());\n        Color r = Color.valueOf(\"RED\");\n        int k = c.compareTo(r) + Color.values().length;\n    }\n}\n";
		Assert.Equal("using System;\n\ninternal class S\n{\n\tinternal enum Color\n\t{\n\t\tRED, GREEN\n\t}\n\tinternal virtual void f(Color c)\n\t{\n\t\tforeach (Color col in Enum.GetValues<Color>()) Console.WriteLine(((int)col) + col.ToString());\n\t\tColor r = Enum.Parse<Color>(\"RED\");\n\t\tint k = c.CompareTo(r) + Enum.GetValues<Color>().Length;\n\t}\n}", Run.Snippet(java));
		// an enum map is a sorted dictionary, without the class of its keys
		Assert.Contains("\t\tSortedDictionary<Color, int> counts = new SortedDictionary<Color, int>();\n", Run.Snippet("class S {\n    enum Color { RED, GREEN }\n    void f() {\n        java.util.Map<Color, Integer> counts = new java.util.EnumMap<>(Color.class);\n    }\n}\n"));
		// an enum that is a class has its name as ToString
		Assert.Contains("\treturn d.ToString() + d.next().ToString();\n", Run.Snippet("class S {\n    enum Dir { N, E; Dir next() { return E; } }\n    String g(Dir d) { return d.name() + d.next().name(); }\n}\n"));
		// on a call's result too
		Assert.Contains("\t\treturn Enum.Parse<Color>(\"A\").CompareTo(Color.B);\n", Run.Snippet("class M {\n    enum Color { A, B }\n    int f() { return Color.valueOf(\"A\").compareTo(Color.B); }\n}\n"));
	}

	[Fact]
	public void StreamsAreLinqAndOtherCollectorsGetTheirNote()
	{
		// Stream chains drop stream() and become LINQ: filter is Where, map is Select, and
		// mapToInt(...).sum() is Select(...).Sum(). count() is LongCount() because Java's count
		// returns long, and forEach on a stream goes through ToList().ForEach. Collectors.toList()
		// becomes ToList(), but joining has no mapping, so the line keeps its collect call, with
		// stream() removed, under a note.
		string java = "void f(java.util.List<String> names) {\n    java.util.List<String> longNames = names.stream().filter(n -> n.length() > 3).map(n -> n.toUpperCase()).collect(java.util.stream.Collectors.toList());\n    long c = names.stream().filter(n -> n.isEmpty()).count() + names.stream().mapToInt(n -> n.length()).sum();\n    names.stream().forEach(n -> System.out.println(n));\n    Object g = names.stream().collect(java.util.stream.Collectors.joining(\",\"));\n}\n";
		Assert.Equal("using System;\nusing System.Collections.Generic;\nusing System.Linq;\n\ninternal virtual void f(List<string> names)\n{\n\tList<string> longNames = names.Where(n => n.Length > 3).Select(n => n.ToUpper()).ToList();\n\tlong c = names.Where(n => n.Length == 0).LongCount() + names.Select(n => n.Length).Sum();\n\tnames.ToList().ForEach(n => Console.WriteLine(n));\n\t//" + ConverterOptions.TaskMessage + "Most Java stream collectors are not converted by " + AppCore.ProductName + ":\n\tobject g = names.collect(java.util.stream.Collectors.joining(\",\"));\n}", Run.Snippet(java));
	}

	[Fact]
	public void AnArrayGivenAloneForVariableArgumentsIsThoseArgumentsAndItsStreamIsLinq()
	{
		// Arrays.asList of one array is a list of that array's items, so words is passed as it is;
		// separate values are first gathered into new[] { ... }. Arrays.stream(words) is the array
		// itself used as the LINQ source.
		string java = "void f(String[] words) {\n    java.util.List<String> a = java.util.Arrays.asList(words);\n    System.out.println(java.util.Arrays.asList(words).size());\n    f(java.util.Arrays.asList(\"x\", \"y\"));\n    long n = java.util.Arrays.stream(words).filter(w -> w.length() == 3).count();\n}\n";
		Assert.Equal("using System;\nusing System.Collections.Generic;\nusing System.Linq;\n\ninternal virtual void f(string[] words)\n{\n\tList<string> a = Enumerable.ToList(words);\n\tConsole.WriteLine(Enumerable.ToList(words).Count);\n\tf(Enumerable.ToList(new[] { \"x\", \"y\" }));\n\tlong n = words.Where(w => w.Length == 3).LongCount();\n}", Run.Snippet(java));
	}

	[Fact]
	public void ValuesAreConvertedAsAnyExpressionWithTheTablesMappings()
	{
		// Objects.equals becomes object.Equals, and %s and %b both become plain placeholders. The
		// further checks show TreeMap.firstKey as Keys.First(), a record accessor a.x() as the
		// component a.x, Arrays.toString as string.Join with ", " inside brackets, Arrays.equals
		// as SequenceEqual, and clone() of an array as a cast of Clone().
		string java = "void f(boolean ok, double d, java.util.List<Integer> xs, int n, java.util.Map<String, Integer> m) {\n    System.out.println(m);\n    String t = xs.toString() + java.util.Objects.equals(xs, m);\n    System.out.println(\"d=\" + d + \" xs=\" + xs + \" \" + (n > 2) + String.format(\"%s %b\", d, ok));\n}\n";
		Assert.Equal("using System;\nusing System.Collections.Generic;\n\ninternal virtual void f(bool ok, double d, List<int> xs, int n, Dictionary<string, int> m)\n{\n\tConsole.WriteLine(m);\n\tstring t = xs.ToString() + object.Equals(xs, m);\n\tConsole.WriteLine(\"d=\" + d + \" xs=\" + xs + \" \" + (n > 2) + string.Format(\"{0} {1}\", d, ok));\n}", Run.Snippet(java));
		// a sorted map's first key is its keys' first, a record's component is typed
		Assert.Contains("\tConsole.WriteLine(\"\" + g + g.Keys.First());\n", Run.Snippet("void f(java.util.TreeMap<Character, java.util.List<Double>> g) {\n    System.out.println(\"\" + g + g.firstKey());\n}\n"));
		Assert.Contains("\t\tConsole.WriteLine(a.x + \" \" + a.Equals(b));\n",
			Run.Snippet("class R {\n    record P(double x) { }\n    void f(P a, P b) {\n        System.out.println(a.x() + \" \" + a.equals(b));\n    }\n}\n"));
		// an array's text, its equality with another, its copy
		Assert.Equal("using System;\nusing System.Linq;\n\ninternal virtual void f(double[] row, int[] a, int[] b)\n{\n\tConsole.WriteLine(\"[\" + string.Join(\", \", row) + \"]\" + Enumerable.SequenceEqual(a, b));\n\tint[] c = ((int[])a.Clone());\n}",
			Run.Snippet("void f(double[] row, int[] a, int[] b) {\n    System.out.println(java.util.Arrays.toString(row) + java.util.Arrays.equals(a, b));\n    int[] c = a.clone();\n}\n"));
	}

	[Fact]
	public void RegexRandomRoundingAndRadixMembersKeepTheirJavaMeaning()
	{
		// Each call keeps its Java meaning. Math.round rounds halves up, so it becomes Floor(d +
		// 0.5), giving 3 for 2.5 where Math.Round gives 2. matches must cover the whole string, so
		// the pattern is wrapped in ^(?:...)$. replaceFirst replaces one match through Replace
		// with a count of 1. parseInt with a radix becomes Convert.ToInt32("ff", 16), which is
		// 255, and requireNonNull throws on null through ??.
		string java = "void f(String s, double d, java.util.Random r, Object o) {\n    long n = Math.round(d);\n    boolean m = s.matches(\"[a-z]+\");\n    String t = s.replaceAll(\"a(b)\", \"$1\").replaceFirst(\"x\", \"y\");\n    int k = Integer.parseInt(\"ff\", 16) + Character.getNumericValue(s.charAt(0)) + r.nextInt(10);\n    Object p = java.util.Objects.requireNonNull(o);\n}\n";
		Assert.Equal("using System;\nusing System.Text.RegularExpressions;\n\ninternal virtual void f(string s, double d, Random r, object o)\n{\n\tlong n = (long)Math.Floor(d + 0.5);\n\tbool m = Regex.IsMatch(s, \"^(?:\" + \"[a-z]+\" + \")$\");\n\tstring t = new Regex(\"x\").Replace(Regex.Replace(s, \"a(b)\", \"$1\"), \"y\", 1);\n\tint k = Convert.ToInt32(\"ff\", 16) + (int)char.GetNumericValue(s[0]) + r.Next(10);\n\tobject p = (o ?? throw new NullReferenceException());\n}", Run.Snippet(java));
	}

	[Fact]
	public void ALambdaGivenToTheConversionsMethodIsTypedByItsParameter()
	{
		// The lambda's parameter takes its type from the called method's Function<String, Integer>
		// or Predicate<String> parameter. That type is what lets s.length() become s.Length and
		// w.isEmpty() become w.Length == 0. An explicitly typed parameter keeps its own type,
		// mapped to string.
		string java = "class T {\n    static int apply(String s, java.util.function.Function<String, Integer> f) { return f.apply(s); }\n    static boolean test(java.util.List<String> ws, java.util.function.Predicate<String> p) { return p.test(ws.get(0)); }\n" +
			"    void g(java.util.List<String> l) {\n        int n = apply(\"abc\", s -> s.length());\n        boolean b = test(l, w -> !w.isEmpty());\n        n = apply(\"q\", (String s) -> s.trim().length());\n    }\n}\n";
		Assert.Contains("\t\tint n = apply(\"abc\", s => s.Length);\n\t\tbool b = test(l, w => !(w.Length == 0));\n\t\tn = apply(\"q\", (string s) => s.Trim().Length);\n", Run.Snippet(java));
	}

	[Fact]
	public void AnObjectOfAClassImplementingAFunctionalInterfaceIsItsMethodsGroupWhereTheInterfaceIsReceived()
	{
		// Where a Comparator or Runnable is expected, a new object of a class implementing it
		// becomes the method group of its implementing method, such as new ByLen().Compare and new
		// Job().run. A variable of the interface type becomes Comparison<string> or Action, and
		// Collections.sort with it becomes List.Sort.
		string java = "import java.util.*;\nclass ByLen implements Comparator<String> {\n    public int compare(String a, String b) { return a.length() - b.length(); }\n}\nclass Job implements Runnable {\n    public void run() { }\n}\n" +
			"class U {\n    static void sortWith(List<String> l, Comparator<String> c) { }\n    void f(List<String> l) {\n        Comparator<String> c = new ByLen();\n        sortWith(l, new ByLen());\n        Collections.sort(l, c);\n        new Thread(new Job()).start();\n        Runnable r = new Job();\n    }\n}\n";
		Assert.Contains("\t\tComparison<string> c = new ByLen().Compare;\n\t\tsortWith(l, new ByLen().Compare);\n\t\tl.Sort(c);\n\t\tnew Thread(new Job().run).Start();\n\t\tAction r = new Job().run;\n", Run.Snippet(java));
	}

	[Fact]
	public void AClassImplementingACollectionOrMapImplementsTheDotNetInterfaceThroughItsJavaMethods()
	{
		// A class implementing Collection or Map gets the .NET interface members as explicit
		// implementations that forward to its Java methods. Count forwards to size and Add to add,
		// the indexer to get and put, and a pair's Add to put with its Key and Value. Members with
		// no Java method to forward to, such as Clear here, throw NotSupportedException.
		string java = "class Box implements java.util.Collection<Integer> {\n    public int size() { return 0; }\n    public boolean add(Integer e) { return true; }\n    public java.util.Iterator<Integer> iterator() { return null; }\n}\n" +
			"class Pairs implements java.util.Map<String, Integer> {\n    public Integer get(Object k) { return 0; }\n    public Integer put(String k, Integer v) { return v; }\n}\n";
		string result = Run.Snippet(java);
		Assert.Contains("\tpublic virtual IEnumerator<int> GetEnumerator()\n", result);
		Assert.Contains("\tint ICollection<int>.Count => size();\n\tbool ICollection<int>.IsReadOnly => false;\n\tvoid ICollection<int>.Add(int item) => add(item);\n\tvoid ICollection<int>.Clear() => throw new NotSupportedException();\n", result);
		Assert.Contains("\tint IDictionary<string, int>.this[string key] { get => get(key);\n\t\tset => put(key, value);\n\t}\n", result);
		Assert.Contains("\tvoid ICollection<KeyValuePair<string, int>>.Add(KeyValuePair<string, int> item) => put(item.Key, item.Value);\n", result);
	}

	[Fact]
	public void StringsOfCharsEntryKeysIndexesFromAnIndexAndSortingTakeJavasMeaning()
	{
		// String.valueOf of a char array builds a new string. lastIndexOf("ab", 3) allows a match
		// starting at 3 or earlier, while .NET's LastIndexOf searches back from its start index.
		// So that index moves to the match's last character, 3 + 2 - 1 = 4, capped at s.Length -
		// 1; for "xxabab" both forms give 2. Sorting with null or no comparer uses ordinal
		// comparison for lists, arrays and sorted streams alike.
		string java = "void f(char[] cs, java.util.List<java.util.Map.Entry<String, Integer>> es, String s, java.util.List<String> w, String[] arr) {\n    String t = String.valueOf(cs) + String.valueOf(new char[] {'o'});\n    es.sort((x, y) -> x.getKey().compareTo(y.getKey()));\n" +
			"    int i = s.indexOf(\"ab\", 1) + s.lastIndexOf(\"ab\", 3);\n    java.util.Collections.sort(w);\n    java.util.Arrays.sort(arr);\n    w.sort(null);\n    long n = w.stream().sorted().count();\n}\n";
		Assert.Contains("\tstring t = new string(cs) + new string(new char[] {'o'});\n\tes.Sort((x, y) => string.CompareOrdinal(x.Key, y.Key));\n\tint i = s.IndexOf(\"ab\", 1, StringComparison.Ordinal) + s.LastIndexOf(\"ab\", Math.Min(3 + \"ab\".Length - 1, s.Length - 1), StringComparison.Ordinal);\n" +
			"\tw.Sort(string.CompareOrdinal);\n\tArray.Sort(arr, string.CompareOrdinal);\n\tw.Sort(string.CompareOrdinal);\n\tlong n = w.OrderBy(x => x, StringComparer.Ordinal).LongCount();\n", Run.Snippet(java));
	}

	[Fact]
	public void AStreamMappedByALambdaIsOfWhatTheLambdaReturnsAndCallsOfLambdasSplitAtTheirOwnCommas()
	{
		// map's element type comes from what its lambda returns: Sum from new Sum, and int from
		// n.length() * 2. That type is used in the Comparer<T>.Create that a sorted call with a
		// comparator becomes. Commas inside nested lambdas, as in new Sum(p, ...), do not split
		// the outer call's arguments. Collectors.toMap gets the collector note, placed above the
		// line of the collect call.
		string java = "import java.util.*;\n" +
			"import java.util.stream.*;\n" +
			"class T {\n" +
			"    record Sale(String product, int qty) { }\n" +
			"    record Sum(String product, int units) { }\n" +
			"    void f(List<String> names, List<Sale> sales) {\n" +
			"        List<Sum> sums = names.stream().map(p -> new Sum(p, sales.stream().filter(s -> s.product().equals(p)).mapToInt(s -> s.qty()).sum()))\n" +
			"            .sorted((x, y) -> y.product().compareTo(x.product()))\n" +
			"            .collect(Collectors.toList());\n" +
			"        List<Integer> lens = names.stream().map(n -> n.length() * 2).sorted((x, y) -> y - x).toList();\n" +
			"        List<Sum> firsts = names.stream().map(p -> { return new Sum(p, 0); }).sorted((x, y) -> x.units() - y.units()).toList();\n" +
			"        Map<String, Integer> byName = names.stream()\n" +
			"            .collect(Collectors.toMap(n -> n, n -> 1));\n" +
			"    }\n" +
			"}\n";
		Assert.Contains("\t\tList<Sum> sums = names.Select(p => new Sum(p, sales.Where(s => s.product.Equals(p)).Select(s => s.qty).Sum()))\n\t\t.OrderBy(x => x, Comparer<Sum>.Create((x, y) => string.CompareOrdinal(y.product, x.product)))\n\t\t.ToList();\n" +
			"\t\tList<int> lens = names.Select(n => n.Length * 2).OrderBy(x => x, Comparer<int>.Create((x, y) => y - x)).ToList();\n\t\tList<Sum> firsts = names.Select(p =>\n\t\t{\n\t\t\treturn new Sum(p, 0);\n\t\t}).OrderBy(x => x, Comparer<Sum>.Create((x, y) => x.units - y.units)).ToList();\n\t\tDictionary<string, int> byName = names\n\t\t//" + ConverterOptions.TaskMessage + "Most Java stream collectors are not converted by " + AppCore.ProductName + ":\n\t\t.collect(", Run.Snippet(java));
	}

	[Fact]
	public void IteratorsEnumsStreamsAndReturnedCollectionsTakeTheirDotNetForms()
	{
		// next() outside a loop becomes MoveNext and Current in one expression that throws
		// InvalidOperationException when nothing is left, matching Java's next, which also throws
		// then. A method that returns a TreeMap through a Map variable gets SortedDictionary as
		// its return type, and the caller's variable follows.
		string java = "import java.util.*;\nimport java.util.stream.*;\nclass T {\n    enum Level { LOW, HIGH }\n    record Item(String name, int qty) { }\n    static Level pick() { return Level.HIGH; }\n    static Map<String, Integer> counts() {\n        Map<String, Integer> m = new TreeMap<>();\n        return m;\n    }\n" +
			"    void f(List<String> names, List<Item> items, Set<String> words) {\n        Iterator<String> it = names.iterator();\n        String first = it.next();\n        while (it.hasNext()) first += it.next();\n        for (Iterator<String> j = names.iterator(); j.hasNext(); ) first += j.next();\n" +
			"        int o = Level.HIGH.ordinal() + pick().ordinal() + Level.values()[1].name().length();\n        List<Integer> lens = names.stream()\n            .map(s -> s.length())\n            .collect(Collectors.toList());\n" +
			"        int n = new HashSet<>(words).stream().map(w -> w.length()).collect(Collectors.toList()).size();\n        List<String> desc = names.stream().sorted((a, b) -> b.compareTo(a)).collect(Collectors.toList());\n        long big = items.stream().filter(x -> x.qty() > 1).count() + items.get(0).qty();\n        Map<String, Integer> c = counts();\n    }\n}\n";
		string result = Run.Snippet(java);
		Assert.Contains("\tinternal static SortedDictionary<string, int> counts()\n", result);
		Assert.Contains("\t\t//" + ConverterOptions.TaskMessage + "Java iterators are only converted within the context of 'while' and 'for' loops:\n\t\tstring first = (it.MoveNext() ? it.Current : throw new InvalidOperationException());\n\t\twhile (it.MoveNext()) first += it.Current;\n\t\tfor (IEnumerator<string> j = names.GetEnumerator(); j.MoveNext(); ) first += j.Current;\n" +
			"\t\tint o = ((int)Level.HIGH) + ((int)pick()) + Enum.GetValues<Level>()[1].ToString().Length;\n\t\tList<int> lens = names\n\t\t.Select(s => s.Length)\n\t\t.ToList();\n\t\tint n = new HashSet<string>(words).Select(w => w.Length).ToList().Count;\n" +
			"\t\tList<string> desc = names.OrderBy(x => x, Comparer<string>.Create((a, b) => string.CompareOrdinal(b, a))).ToList();\n\t\tlong big = items.Where(x => x.qty > 1).LongCount() + items[0].qty;\n\t\tSortedDictionary<string, int> c = counts();\n", result);
	}

	[Fact]
	public void BoundReferencesArbitraryPrecisionNumbersCharsetsAndByteBuffersTakeTheirDotNetForms()
	{
		// A bound method reference becomes a lambda over p1 and p2: log::add calls Add, and m::put
		// becomes an indexer assignment. BigDecimal becomes decimal, parsed with the invariant
		// culture, and BigInteger arithmetic becomes operators on casts. A remove(0) whose result
		// is used becomes RemoveAndReturn. Java bytes are signed, so byte[] becomes sbyte[], and
		// values going into or out of the ByteBuffer go through unchecked casts.
		string java = "import java.math.*;\nimport java.nio.charset.StandardCharsets;\nclass T {\n    void f(java.util.List<String> log, java.util.Map<String, Integer> m, java.util.List<String> q, java.nio.ByteBuffer buf) {\n    java.util.function.Consumer<String> c = log::add;\n    java.util.function.BiConsumer<String, Integer> put = m::put;\n" +
			"    BigDecimal d = new BigDecimal(\"12\").add(BigDecimal.ONE);\n    BigInteger n = BigInteger.valueOf(5).multiply(BigInteger.TEN);\n    int k = q.remove(0).length();\n" +
			"    byte[] raw = \"h\".getBytes(StandardCharsets.UTF_8);\n    buf.put((byte) 9);\n    byte a = buf.get();\n}\n}\n";
		Assert.Contains("\t\tAction<string> c = (p1) => log.Add(p1);\n\t\tAction<string, int> put = (p1, p2) => m[p1] = p2;\n\t\tdecimal d = ((decimal.Parse(\"12\", System.Globalization.CultureInfo.InvariantCulture)) + decimal.One);\n\t\tBigInteger n = (((BigInteger)5) * ((BigInteger)10));\n" +
			"\t\tint k = q.RemoveAndReturn(0).Length;\n\t\tsbyte[] raw = \"h\".GetBytes(Encoding.UTF8);\n\t\tbuf.put(unchecked((byte)((sbyte) 9)));\n\t\tsbyte a = unchecked((sbyte)buf.get());\n", Run.Snippet(java));
	}
}
