/*
 * Supplies built-in example pairs, each made of Java-style source text and the C# text it is
 * expected to convert to, together with a display label for each Sample value. Callers pick a
 * Sample and call DisplayedName for its label and GetSourceAndTarget for its two texts. Both
 * methods dispatch on the same thirteen Sample cases, and the private methods each return one
 * fixed string. Every string uses a lone '\r' as its line break and tabs for indentation, except
 * the record source, which indents with spaces.
 */
using System;


public static class Samples
{

    /// <summary>
    /// Maps each of the thirteen handled Sample values to a label with spaces between words, for
    /// example FileHandling gives "File Handling". Any other value returns the empty string.
    /// </summary>
    public static string DisplayedName(Sample sample)
{
	switch (sample)
	{
		case Sample.Annotations:
			return "Annotations";
		case Sample.AnonymousInnerClasses:
			return "Anonymous Inner Classes";
		case Sample.Collections:
			return "Collections";
		case Sample.Enums:
			return "Enums";
		case Sample.FileHandling:
			return "File Handling";
		case Sample.FunctionalInterfaces:
			return "Functional Interfaces";
		case Sample.GenericClasses:
			return "Generic Classes";
		case Sample.GenericMethods:
			return "Generic Methods";
		case Sample.Inheritance:
			return "Inheritance";
		case Sample.Interfaces:
			return "Interfaces";
		case Sample.PatternMatching:
			return "Pattern Matching";
		case Sample.Records:
			return "Records";
		case Sample.SwitchExpressions:
			return "Switch Expressions";
		default:
			return "";
	}
}

    /// <summary>
    /// Fills both out parameters from the matching Source and Target pair. Any value not listed
    /// yields two empty strings, so callers can test for an empty source to detect a sample with no
    /// content.
    /// </summary>
    public static void GetSourceAndTarget(Sample sample, out string source, out string target)
{
	switch (sample)
	{
		case Sample.Annotations:
			source = AnnotationsSource();
			target = AnnotationsTarget();
			return;
		case Sample.AnonymousInnerClasses:
			source = AnonymousInnerClassesSource();
			target = AnonymousInnerClassesTarget();
			return;
		case Sample.Collections:
			source = CollectionsSource();
			target = CollectionsTarget();
			return;
		case Sample.Enums:
			source = EnumsSource();
			target = EnumsTarget();
			return;
		case Sample.FileHandling:
			source = FileHandlingSource();
			target = FileHandlingTarget();
			return;
		case Sample.FunctionalInterfaces:
			source = FunctionalInterfacesSource();
			target = FunctionalInterfacesTarget();
			return;
		case Sample.GenericClasses:
			source = GenericClassesSource();
			target = GenericClassesTarget();
			return;
		case Sample.GenericMethods:
			source = GenericMethodsSource();
			target = GenericMethodsTarget();
			return;
		case Sample.Inheritance:
			source = InheritanceSource();
			target = InheritanceTarget();
			return;
		case Sample.Interfaces:
			source = InterfacesSource();
			target = InterfacesTarget();
			return;
		case Sample.PatternMatching:
			source = PatternMatchingSource();
			target = PatternMatchingTarget();
			return;
		case Sample.Records:
			source = RecordsSource();
			target = RecordsTarget();
			return;
		case Sample.SwitchExpressions:
			source = SwitchExpressionsSource();
			target = SwitchExpressionsTarget();
			return;
		default:
			source = "";
			target = "";
			return;
	}
}

    /// <summary>
    /// Includes both a plain enum and an enum whose constants pass constructor arguments and which
    /// declares a field, a constructor and a method.
    /// </summary>
    private static string EnumsSource()
{
    return "public enum SimpleEnum\r{\r\tFOO,\r\tBAR\r}\r\rpublic enum ComplexEnum\r{\r\tFOO(\"Foo\"),\r\tBAR(\"Bar\");\r\r\tprivate final String value;\r\r\tComplexEnum(String enumValue)\r\t{\r\t\tthis.value = enumValue;\r\t}\r\r\tpublic void InstanceMethod()\r\t{\r\t\t// ...\r\t}\r}";
}

    /// <summary>
    /// The plain enum stays an enum. The enum with constructor arguments becomes a sealed class
    /// with one static readonly instance per constant and a nested InnerEnum. It also gains an
    /// ordinal counter, values() returning the instance list as an array, ToString returning the
    /// name, and valueOf, which throws ArgumentException for an unknown name.
    /// </summary>
    private static string EnumsTarget()
{
    return "using System.Collections.Generic;\r\rpublic enum SimpleEnum\r{\r\tFOO,\r\tBAR\r}\r\rpublic sealed class ComplexEnum\r{\r\tpublic static readonly ComplexEnum FOO = new ComplexEnum(\"FOO\", InnerEnum.FOO, \"Foo\");\r\tpublic static readonly ComplexEnum BAR = new ComplexEnum(\"BAR\", InnerEnum.BAR, \"Bar\");\r\r\tprivate static readonly List<ComplexEnum> valueList = new List<ComplexEnum>();\r\r\tstatic ComplexEnum()\r\t{\r\t\tvalueList.Add(FOO);\r\t\tvalueList.Add(BAR);\r\t}\r\r\tpublic enum InnerEnum\r\t{\r\t\tFOO,\r\t\tBAR\r\t}\r\r\tpublic readonly InnerEnum innerEnumValue;\r\tprivate readonly string nameValue;\r\tprivate readonly int ordinalValue;\r\tprivate static int nextOrdinal = 0;\r\r\tprivate readonly string value;\r\r\tinternal ComplexEnum(string name, InnerEnum innerEnum, string enumValue)\r\t{\r\t\tthis.value = enumValue;\r\r\t\tnameValue = name;\r\t\tordinalValue = nextOrdinal++;\r\t\tinnerEnumValue = innerEnum;\r\t}\r\r\tpublic void InstanceMethod()\r\t{\r\t\t// ...\r\t}\r\r\tpublic static ComplexEnum[] values()\r\t{\r\t\treturn valueList.ToArray();\r\t}\r\r\tpublic int ordinal()\r\t{\r\t\treturn ordinalValue;\r\t}\r\r\tpublic override string ToString()\r\t{\r\t\treturn nameValue;\r\t}\r\r\tpublic static ComplexEnum valueOf(string name)\r\t{\r\t\tforeach (ComplexEnum enumInstance in ComplexEnum.valueList)\r\t\t{\r\t\t\tif (enumInstance.nameValue == name)\r\t\t\t{\r\t\t\t\treturn enumInstance;\r\t\t\t}\r\t\t}\r\t\tthrow new System.ArgumentException(name);\r\t}\r}";
}

    /// <summary>
    /// Covers single bounds, intersection bounds joined with '&amp;', and extends together with
    /// implements.
    /// </summary>
    private static string GenericClassesSource()
{
    return "class Foo1<T1 extends aa, T2> extends foobase<f>\r{\r}\rclass Foo2 implements IFoo<g>\r{\r}\rclass Foo3<T1 extends aa, T2> extends foobase<f> implements IFoo<g>\r{\r}\rclass Foo4<T1 extends aa & bb, T2 extends cc & dd> extends foobase<f>\r{\r}";
}

    /// <summary>
    /// Bounds become where clauses, and an unbounded parameter such as T2 in Foo1 gets none. An
    /// '&amp;' bound becomes a comma list, extends and implements merge after a single colon, and
    /// classes without modifiers become internal.
    /// </summary>
    private static string GenericClassesTarget()
{
    return "internal class Foo1<T1, T2> : foobase<f> where T1 : aa\r{\r}\rinternal class Foo2 : IFoo<g>\r{\r}\rinternal class Foo3<T1, T2> : foobase<f>, IFoo<g> where T1 : aa\r{\r}\rinternal class Foo4<T1, T2> : foobase<f> where T1 : aa, bb where T2 : cc, dd\r{\r}";
}

    private static string FunctionalInterfacesSource()
{
    // The @FunctionalInterface interface becomes a delegate in the target, and funcVar.invoke()
    // becomes the direct call funcVar().
    return "@FunctionalInterface\rpublic interface FooFunctional\r{\r\tvoid invoke();\r}\r\rpublic class UseFunctionalInterface\r{\r\tvoid method()\r\t{\r\t\tFooFunctional funcVar = () -> voidMethod();\r\t\tfuncVar.invoke();\r\t}\r\tvoid voidMethod()\r\t{\r\t}\r}";
}

    private static string FunctionalInterfacesTarget()
{
    // Methods with no access modifier become internal virtual, and the arrow '->' becomes '=>'.
    return "public delegate void FooFunctional();\r\rpublic class UseFunctionalInterface\r{\r\tinternal virtual void method()\r\t{\r\t\tFooFunctional funcVar = () => voidMethod();\r\t\tfuncVar();\r\t}\r\tinternal virtual void voidMethod()\r\t{\r\t}\r}";
}

    private static string GenericMethodsSource()
{
    // The type parameter is written before the return type, as Java requires.
    return "public <T> void Generic()\r{\r}";
}

    private static string GenericMethodsTarget()
{
    // The type parameter moves after the method name, and the public method gains virtual.
    return "public virtual void Generic<T>()\r{\r}";
}

    private static string AnonymousInnerClassesSource()
{
    // Contains one anonymous class for a single-method interface and one for a two-method
    // interface, so both conversion paths are shown.
    return "@FunctionalInterface\rpublic interface Functional\r{\r\tvoid method();\r}\r\rpublic interface NonFunctional\r{\r\tvoid method1();\r\tvoid method2(int i, boolean b);\r}\r\rpublic class ConversionOfAnonymousInnerClasses\r{\r\tprivate void Test()\r\t{\r\t\tFunctional funcVar = new Functional()\r\t\t{\r\t\t\tpublic void method()\r\t\t\t{\r\t\t\t\tsomeCode();\r\t\t\t}\r\t\t};\r\r\t\tNonFunctional localVar = new NonFunctional()\r\t\t{\r\t\t\tpublic void method1()\r\t\t\t{\r\t\t\t\tsomeCode();\r\t\t\t}\r\t\t\tpublic void method2(int i, boolean b)\r\t\t\t{\r\t\t\t\tsomeCode();\r\t\t\t}\r\t\t};\r\t}\r}";
}

    private static string AnonymousInnerClassesTarget()
{
    // The single-method case becomes a lambda assigned to the delegate. The two-method case
    // becomes a private nested class named NonFunctionalAnonymousInnerClass, which receives the
    // enclosing instance through its constructor. Here boolean also becomes bool.
    return "public delegate void Functional();\r\rpublic interface NonFunctional\r{\r\tvoid method1();\r\tvoid method2(int i, bool b);\r}\r\rpublic class ConversionOfAnonymousInnerClasses\r{\r\tprivate void Test()\r\t{\r\t\tFunctional funcVar = () =>\r\t\t{\r\t\t\tsomeCode();\r\t\t};\r\r\t\tNonFunctional localVar = new NonFunctionalAnonymousInnerClass(this);\r\t}\r\r\tprivate class NonFunctionalAnonymousInnerClass : NonFunctional\r\t{\r\t\tprivate readonly ConversionOfAnonymousInnerClasses outerInstance;\r\r\t\tpublic NonFunctionalAnonymousInnerClass(ConversionOfAnonymousInnerClasses outerInstance)\r\t\t{\r\t\t\tthis.outerInstance = outerInstance;\r\t\t}\r\r\t\tpublic void method1()\r\t\t{\r\t\t\tsomeCode();\r\t\t}\r\t\tpublic void method2(int i, bool b)\r\t\t{\r\t\t\tsomeCode();\r\t\t}\r\t}\r}";
}

    private static string AnnotationsSource()
{
    // Covers built-in annotations, a Serializable marker interface and a user-defined @interface
    // with retention, targets, inheritance and a default member value.
    return "@Override\rpublic void SampleOverride()\r{\r}\r\r@Deprecated\rpublic void SampleDeprecated()\r{\r}\r\rclass ImplementsSerializable implements Serializable\r{\r}\r\r// conversion of a user annotation:\r@Retention(RetentionPolicy.RUNTIME)\r@Target({ElementType.TYPE, ElementType.METHOD})\r@Inherited\r@interface DocNotes {\r\tString author();\r\tString date();\r\tint currentRevision() default 1;\r}\r@DocNotes(author = \"M.K.\", date = \"April 2014\", currentRevision = 2)\rclass UsesAnnotation\r{\r}";
}

    private static string AnnotationsTarget()
{
    // @Override becomes the override modifier, @Deprecated becomes [Obsolete], and implements
    // Serializable becomes [Serializable]. The @interface becomes an Attribute subclass in which
    // the default 1 turns into an optional constructor parameter, and named arguments use ':'
    // instead of '='.
    return "using System;\r\rpublic override void SampleOverride()\r{\r}\r\r[Obsolete]\rpublic virtual void SampleDeprecated()\r{\r}\r\r[Serializable]\rinternal class ImplementsSerializable\r{\r}\r\r// conversion of a user annotation:\r[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]\rinternal class DocNotes : System.Attribute\r{\r\tinternal string author;\r\tinternal string date;\r\tinternal int currentRevision;\r\r\tpublic DocNotes(String author, String date, int currentRevision = 1)\r\t{\r\t\tthis.author = author;\r\t\tthis.date = date;\r\t\tthis.currentRevision = currentRevision;\r\t}\r}\r[DocNotes(author : \"M.K.\", date : \"April 2014\", currentRevision : 2)]\rinternal class UsesAnnotation\r{\r}";
}

    private static string InterfacesSource()
{
    // A package-private interface and class, with an interface method that has no modifier.
    return "interface IFoo\r{\r\tvoid InterfaceMethod();\r}\r\rclass Foo implements IFoo\r{\r\tvoid InterfaceMethod()\r\t{\r\t}\r}";
}

    private static string InterfacesTarget()
{
    // Both types become internal, and the implementing method becomes internal virtual.
    return "internal interface IFoo\r{\r\tvoid InterfaceMethod();\r}\r\rinternal class Foo : IFoo\r{\r\tinternal virtual void InterfaceMethod()\r\t{\r\t}\r}";
}

    private static string SwitchExpressionsSource()
{
    // The switch expression uses unqualified enum constants, a combined case "APPLE, MANGO" and a
    // default arm.
    return "void method()\r{\r\tFruit fruit = Fruit.APPLE;\r\tint numberOfLetters = switch (fruit) {\r\t\tcase PEAR -> 4;\r\t\tcase APPLE, MANGO -> 5;\r\t\tcase PAPAYA -> 6;\r\t\tdefault -> 0;\r\t};\r}\r\renum Fruit\r{\r\tAPPLE,\r\tMANGO,\r\tPAPAYA,\r\tPEAR\r}";
}

    private static string SwitchExpressionsTarget()
{
    // Converts to a C# switch expression whose arms are qualified with Fruit. The combined case is
    // joined with 'or', default becomes '_', and the arms are separated by commas.
    return "internal virtual void method()\r{\r\tFruit fruit = Fruit.APPLE;\r\tint numberOfLetters = fruit switch\r\t{\r\t\tFruit.PEAR => 4,\r\t\tFruit.APPLE or Fruit.MANGO => 5,\r\t\tFruit.PAPAYA => 6,\r\t\t_ => 0\r\t};\r}\r\rinternal enum Fruit\r{\r\tAPPLE,\r\tMANGO,\r\tPAPAYA,\r\tPEAR\r}";
}

    private static string RecordsSource()
{
    // The record body calls the accessor brand(), which the record generates implicitly.
    return "public record Laptop(String brand, String cpu, int memory) {\r    public String lowerCaseBrand() {\r        return brand().toLowerCase();\t// uses the hidden auto-generated getter \"brand()\"\r\t}\r}";
}

    private static string RecordsTarget()
{
    // The record becomes "record class", the accessor call brand() becomes the property brand,
    // toLowerCase becomes ToLower, and the trailing comment is kept.
    return "public record class Laptop(string brand, string cpu, int memory)\r{\r\tpublic string lowerCaseBrand()\r\t{\r\t\treturn brand.ToLower(); // uses the hidden auto-generated getter \"brand()\"\r\t}\r}";
}

    private static string PatternMatchingSource()
{
    // Shows type patterns in an instanceof test, in an arrow-form switch statement and in a switch
    // expression.
    return "public void PatternMatching(Object obj)\r{\r\t// with 'instanceof' expression:\r\tif (obj instanceof String stringVar)\r\t{\r\t\t// use stringVar\r\t}\r\r\t// in switch statement:\r\tswitch (obj)\r\t{\r\t\tcase String s -> System.out.println(stringMessage);\r\t\tcase Integer i -> System.out.println(intMessage);\r\t\tcase Object o -> System.out.println(objectMessage);\r\t}\r\r\t// in switch expression:\r\tString message = switch(obj)\r\t{\r\t\tcase String s -> stringMessage;\r\t\tcase Integer i -> intMessage;\r\t\tcase Object o -> objectMessage;\r\t};\r}";
}

    private static string PatternMatchingTarget()
{
    // instanceof becomes 'is', and each arrow case of the statement switch becomes a colon case
    // followed by break. Integer maps to int, Object maps to object, and System.out.println maps
    // to Console.WriteLine, which is why 'using System;' is added.
    return "using System;\r\rpublic virtual void PatternMatching(object obj)\r{\r\t// with 'instanceof' expression:\r\tif (obj is string stringVar)\r\t{\r\t\t// use stringVar\r\t}\r\r\t// in switch statement:\r\tswitch (obj)\r\t{\r\tcase string s:\r\t\tConsole.WriteLine(stringMessage);\r\t\tbreak;\r\tcase int i:\r\t\tConsole.WriteLine(intMessage);\r\t\tbreak;\r\tcase object o:\r\t\tConsole.WriteLine(objectMessage);\r\t\tbreak;\r\t}\r\r\t// in switch expression:\r\tstring message = obj switch\r\t{\r\t\tstring s => stringMessage,\r\t\tint i => intMessage,\r\t\tobject o => objectMessage\r\t};\r}";
}

    private static string InheritanceSource()
{
    // A final method next to an ordinary method in a subclass.
    return "class Foo extends FooBase\r{\r\tpublic final void SealedMethod()\r\t{\r\t}\r\tpublic void VirtualMethod()\r\t{\r\t}\r}";
}

    private static string InheritanceTarget()
{
    // The final method loses its final modifier and stays non-virtual, while the ordinary method
    // gains virtual.
    return "internal class Foo : FooBase\r{\r\tpublic void SealedMethod()\r\t{\r\t}\r\tpublic virtual void VirtualMethod()\r\t{\r\t}\r}";
}

    private static string FileHandlingSource()
{
    // Writes through a FileOutputStream and BufferedWriter, and reads through a FileInputStream
    // and BufferedReader, using named encodings.
    return "import java.io.*;\r\rpublic class FileHandling\r{\r\tpublic void SampleOutput()\r\t{\r\t\tOutputStream fos = new FileOutputStream(new File(outputFile));\r\t\tBufferedWriter bw = new BufferedWriter(new OutputStreamWriter(fos, \"UTF8\"));\r\r\t\tbw.write(i);\r\t\tbw.write(charArray, offset, length);\r\t\tString aString;\r\t\tbw.write(aString, offset, length);\r\t\tbw.close();\r\t}\r\r\tpublic void SampleInput()\r\t{\r\t\tInputStream fis = new FileInputStream(new File(inputFile));\r\t\tBufferedReader br = new BufferedReader(new InputStreamReader(fis, \"unicode\"));\r\r\t\tint i = br.read();\r\t\ti = br.read(charArray, offset, length);\r\t\tString s = br.readLine();\r\t\tbr.close();\r\t}\r}";
}

    private static string FileHandlingTarget()
{
    // The Java streams become FileStream with explicit FileMode and FileAccess. The encoding names
    // "UTF8" and "unicode" map to Encoding.UTF8 and Encoding.Unicode. write(int) becomes
    // BaseStream.WriteByte, and write(string, offset, length) becomes Write of a Substring.
    return "using System.IO;\rusing System.Text;\r\rpublic class FileHandling\r{\r\tpublic virtual void SampleOutput()\r\t{\r\t\tStream fos = new FileStream(outputFile, FileMode.Create, FileAccess.Write);\r\t\tStreamWriter bw = new StreamWriter(fos, Encoding.UTF8);\r\r\t\tbw.BaseStream.WriteByte(i);\r\t\tbw.Write(charArray, offset, length);\r\t\tstring aString;\r\t\tbw.Write(aString.Substring(offset, length));\r\t\tbw.Close();\r\t}\r\r\tpublic virtual void SampleInput()\r\t{\r\t\tStream fis = new FileStream(inputFile, FileMode.Open, FileAccess.Read);\r\t\tStreamReader br = new StreamReader(fis, Encoding.Unicode);\r\r\t\tint i = br.Read();\r\t\ti = br.Read(charArray, offset, length);\r\t\tstring s = br.ReadLine();\r\t\tbr.Close();\r\t}\r}";
}

    private static string CollectionsSource()
{
    // Uses fully qualified ArrayList and HashMap with boxed Integer type arguments.
    return "private void Collections()\r{\r\tjava.util.ArrayList<Integer> myList = new java.util.ArrayList<Integer>();\r\tmyList.add(1);\r\tmyList.add(1, 2);\r\tint i = 1;\r\tmyList.set(0, i);\r\ti = myList.get(0);\r\r\tjava.util.HashMap<String, Integer> myDictionary = new java.util.HashMap<String, Integer>();\r\tString s = \"test\";\r\tmyDictionary.put(s, 1);\r\tint j = myDictionary.get(s);\r\tj = myDictionary.size();\r\tboolean b = myDictionary.isEmpty();\r\tmyDictionary.remove(s);\r}";
}

    private static string CollectionsTarget()
{
    // ArrayList becomes List and HashMap becomes Dictionary, with the qualifiers dropped and
    // Integer mapped to int. add(index, value) becomes Insert, set and get become the indexer, put
    // becomes an indexer assignment, size() becomes Count, and isEmpty() becomes Count == 0.
    return "using System.Collections.Generic;\r\rprivate void Collections()\r{\r\tList<int> myList = new List<int>();\r\tmyList.Add(1);\r\tmyList.Insert(1, 2);\r\tint i = 1;\r\tmyList[0] = i;\r\ti = myList[0];\r\r\tDictionary<string, int> myDictionary = new Dictionary<string, int>();\r\tstring s = \"test\";\r\tmyDictionary[s] = 1;\r\tint j = myDictionary[s];\r\tj = myDictionary.Count;\r\tbool b = myDictionary.Count == 0;\r\tmyDictionary.Remove(s);\r}";
}
}
