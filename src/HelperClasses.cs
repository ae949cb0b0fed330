using System;
using System.Collections.Generic;

internal static class HelperClasses
{
	/// <summary>
	/// Inserted after 'internal static class' in ArrayHelperClassText. The methods of that class
	/// (CopyOf, CopyOfRange, Fill) are named directly in the text and have no name properties.
	/// </summary>
	public static string ArrayHelperClassName
	{
		get
		{
			return "Arrays";
		}
	}

	public static string DateTimeHelperClassName
	{
		get
		{
			return "DateTimeHelper";
		}
	}

	/// <summary>
	/// The only method in the DateTimeHelper text is declared from this property, so the call name
	/// and the declaration stay the same.
	/// </summary>
	public static string CurrentUnixTimeMillisMethodName
	{
		get
		{
			return "CurrentUnixTimeMillis";
		}
	}

	public static string CollectionHelperClassName
	{
		get
		{
			return "CollectionHelper";
		}
	}

	/// <summary>
	/// These three names become extension methods on ICollection&lt;T&gt; in
	/// CollectionHelperClassText. Each takes the other collection as its second argument and
	/// rejects a null one.
	/// </summary>
	public static string CollectionContainsAllHelperMethodName
	{
		get
		{
			return "ContainsAll";
		}
	}

	public static string CollectionRemoveAllHelperMethodName
	{
		get
		{
			return "RemoveAll";
		}
	}

	public static string CollectionRetainAllHelperMethodName
	{
		get
		{
			return "RetainAll";
		}
	}

	public static string ListHelperClassName
	{
		get
		{
			return "ListHelper";
		}
	}

	/// <summary>
	/// Names an IList&lt;T&gt; extension that removes an element by index and also returns it,
	/// which IList&lt;T&gt;.RemoveAt alone does not.
	/// </summary>
	public static string ListRemoveAndReturnHelperMethodName
	{
		get
		{
			return "RemoveAndReturn";
		}
	}

	public static string HashMapHelperClassName
	{
		get
		{
			return "HashMapHelper";
		}
	}

	/// <summary>
	/// Names the method that copies a dictionary's key/value pairs into a new HashSet; see
	/// HashMapHelperClassText.
	/// </summary>
	public static string HashMapEntrySetHelperMethodName
	{
		get
		{
			return "SetOfKeyValuePairs";
		}
	}

	/// <summary>
	/// Names the lookup that yields default(TValue) for a missing key. That default is null only
	/// for reference and nullable value types; for an int it is 0.
	/// </summary>
	public static string HashMapGetHelperMethodName
	{
		get
		{
			return "GetValueOrNull";
		}
	}

	public static string HashMapGetOrDefaultHelperMethodName
	{
		get
		{
			return "GetOrDefault";
		}
	}

	public static string HashMapPutAllHelperMethodName
	{
		get
		{
			return "PutAll";
		}
	}

	/// <summary>
	/// StringHelper has no method-name properties; its methods are named directly inside
	/// StringHelperClassText.
	/// </summary>
	public static string StringHelperClassName
	{
		get
		{
			return "StringHelper";
		}
	}

	public static string MathHelperClassName
	{
		get
		{
			return "MathHelper";
		}
	}

	/// <summary>
	/// In MathHelperClassText this name is emitted as a static property, not a method, so a
	/// reference to it takes no parentheses.
	/// </summary>
	public static string MathRandomNextDoubleMethodName
	{
		get
		{
			return "NextDouble";
		}
	}

	public static string MathExpm1MethodName
	{
		get
		{
			return "Expm1";
		}
	}

	public static string MathLog1pMethodName
	{
		get
		{
			return "Log1p";
		}
	}

	public static string ArrayHelperClassText
	{
		get
		{
			string text = "// ---------------------------------------------------------------------------------------------------------\r";
			text = text + "// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r";
			text = text + "// This class can be used by anyone provided that the copyright notice remains intact.\r";
			text += "//\r";
			text += "// This class is used to replace some calls to java.util.Arrays methods with the C# equivalent.\r";
			text += "// ---------------------------------------------------------------------------------------------------------\r";
			text += "using System;\r";
			text += "\r";
			text = text + "internal static class " + ArrayHelperClassName + "\r";
			text += "{\r";
			// Returns a new array of newLength, truncating or padding with default(T). With
			// original {1,2,3}, newLength 5 copies Min(3,5) = 3 elements and gives {1,2,3,0,0};
			// newLength 2 gives {1,2}. A negative newLength throws when the array is created.
			text += "\tpublic static T[] CopyOf<T>(T[] original, int newLength)\r";
			text += "\t{\r";
			text += "\t\tT[] dest = new T[newLength];\r";
			text += "\t\tArray.Copy(original, dest, Math.Min(original.Length, newLength));\r";
			text += "\t\treturn dest;\r";
			text += "\t}\r";
			text += "\r";
			text += "\tpublic static T[] CopyOfRange<T>(T[] original, int fromIndex, int toIndex)\r";
			text += "\t{\r";
			// The range is half-open, so fromIndex 1 and toIndex 4 copy three elements. A toIndex
			// past the original's end leaves the extra slots at default(T). fromIndex must be no
			// greater than toIndex.
			text += "\t\tint length = toIndex - fromIndex;\r";
			text += "\t\tT[] dest = new T[length];\r";
			// The copy count is the smaller of the requested length and what lies after fromIndex.
			// For an original of length 5, fromIndex 3 and toIndex 7 give length 4, but only
			// Min(4, 2) = 2 elements are copied.
			text += "\t\tArray.Copy(original, fromIndex, dest, 0, Math.Min(length, original.Length - fromIndex));\r";
			text += "\t\treturn dest;\r";
			text += "\t}\r";
			text += "\r";
			// The first Fill sets every element. The second sets only fromIndex through toIndex -
			// 1 and does no bounds check of its own. An index outside the array throws from the
			// indexer partway through, after earlier slots have already been set.
			text += "\tpublic static void Fill<T>(T[] array, T value)\r";
			text += "\t{\r";
			text += "\t\tfor (int i = 0; i < array.Length; i++)\r";
			text += "\t\t{\r";
			text += "\t\t\tarray[i] = value;\r";
			text += "\t\t}\r";
			text += "\t}\r";
			text += "\r";
			text += "\tpublic static void Fill<T>(T[] array, int fromIndex, int toIndex, T value)\r";
			text += "\t{\r";
			text += "\t\tfor (int i = fromIndex; i < toIndex; i++)\r";
			text += "\t\t{\r";
			text += "\t\t\tarray[i] = value;\r";
			text += "\t\t}\r";
			text += "\t}\r";
			return text + "}";
		}
	}

	public static string DateTimeHelperClassText
	{
		get
		{
			string text = "// ---------------------------------------------------------------------------------------------------------\r";
			text = text + "// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r";
			text = text + "// This class can be used by anyone provided that the copyright notice remains intact.\r";
			text += "//\r";
			text += "// This class is used to replace calls to Java's System.currentTimeMillis with the C# equivalent.\r";
			text += "// Unix time is defined as the number of seconds that have elapsed since midnight UTC, 1 January 1970.\r";
			text += "// ---------------------------------------------------------------------------------------------------------\r";
			text += "using System;\r";
			text += "\r";
			text = text + "internal static class " + DateTimeHelperClassName + "\r";
			text += "{\r";
			// The epoch is marked DateTimeKind.Utc and is subtracted from DateTime.UtcNow, so both
			// sides are UTC and the local time-zone offset never enters the result.
			text += "\tprivate static readonly DateTime jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);\r";
			text += "\r";
			text = text + "\tpublic static long " + CurrentUnixTimeMillisMethodName + "()\r";
			text += "\t{\r";
			// TotalMilliseconds is a double with a fractional part, and the cast to long truncates
			// it, so 1234.9 ms becomes 1234.
			text += "\t\treturn (long)(DateTime.UtcNow - jan1st1970).TotalMilliseconds;\r";
			text += "\t}\r";
			return text + "}";
		}
	}

	public static string CollectionHelperClassText
	{
		get
		{
			string text = "// ---------------------------------------------------------------------------------------------------------\r";
			text = text + "// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r";
			text = text + "// This class can be used by anyone provided that the copyright notice remains intact.\r";
			text += "//\r";
			text += "// This class is used to replace calls to some Java Collection methods.\r";
			text += "// ---------------------------------------------------------------------------------------------------------\r";
			text += "using System;\r";
			text += "using System.Collections.Generic;\r";
			text += "\r";
			text = text + "internal static class " + CollectionHelperClassName + "\r";
			text += "{\r";
			// True when every element of c2 is found with c1.Contains, so an empty c2 gives true.
			// Duplicates in c2 are not counted: c1 = {a} and c2 = {a, a} gives true. A null c2
			// throws NullReferenceException before any iteration.
			text = text + "\tpublic static bool " + CollectionContainsAllHelperMethodName + "<T>(this ICollection<T> c1, ICollection<T> c2)\r";
			text += "\t{\r";
			text += "\t\tif (c2 is null)\r";
			text += "\t\t\tthrow new NullReferenceException();\r";
			text += "\r";
			text += "\t\tforeach (T item in c2)\r";
			text += "\t\t{\r";
			text += "\t\t\tif (!c1.Contains(item))\r";
			text += "\t\t\t\treturn false;\r";
			text += "\t\t}\r";
			text += "\t\treturn true;\r";
			text += "\t}\r";
			text += "\r";
			// Returns whether c1 lost at least one element. changed is set only inside the while
			// loop, so it becomes true only after a Remove has actually run.
			text = text + "\tpublic static bool " + CollectionRemoveAllHelperMethodName + "<T>(this ICollection<T> c1, ICollection<T> c2)\r";
			text += "\t{\r";
			text += "\t\tif (c2 is null)\r";
			text += "\t\t\tthrow new NullReferenceException();\r";
			text += "\r";
			text += "\t\tbool changed = false;\r";
			text += "\t\tforeach (T item in c2)\r";
			text += "\t\t{\r";
			// Each item in c2 removes every occurrence from c1, though ICollection<T>.Remove drops
			// a single match. With c1 = {x,x} and c2 = {x}, no x remains.
			text += "\t\t\twhile (c1.Contains(item))\r";
			text += "\t\t\t{\r";
			text += "\t\t\t\tc1.Remove(item);\r";
			text += "\t\t\t\tchanged = true;\r";
			text += "\t\t\t}\r";
			text += "\t\t}\r";
			text += "\t\treturn changed;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic static bool " + CollectionRetainAllHelperMethodName + "<T>(this ICollection<T> c1, ICollection<T> c2)\r";
			text += "\t{\r";
			text += "\t\tif (c2 is null)\r";
			text += "\t\t\tthrow new NullReferenceException();\r";
			text += "\r";
			text += "\t\tbool changed = false;\r";
			// The loop runs over a snapshot array of c1, so removing from c1 never disturbs the
			// collection being enumerated. Each snapshot element that is absent from c2 is removed
			// once. With c1 = {a, b, b} and c2 = {a}, both b entries are visited and removed,
			// leaving {a} and returning true.
			text += "\t\tT[] arrayCopy = new T[c1.Count];\r";
			text += "\t\tc1.CopyTo(arrayCopy, 0);\r";
			text += "\t\tforeach (T item in arrayCopy)\r";
			text += "\t\t{\r";
			text += "\t\t\tif (!c2.Contains(item))\r";
			text += "\t\t\t{\r";
			text += "\t\t\t\tc1.Remove(item);\r";
			text += "\t\t\t\tchanged = true;\r";
			text += "\t\t\t}\r";
			text += "\t\t}\r";
			text += "\t\treturn changed;\r";
			text += "\t}\r";
			return text + "}";
		}
	}

	public static string ListHelperClassText
	{
		get
		{
			string text = "// ---------------------------------------------------------------------------------------------------------\r";
			text = text + "// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r";
			text = text + "// This class can be used by anyone provided that the copyright notice remains intact.\r";
			text += "//\r";
			text += "// This class is used to replace calls to some Java List methods.\r";
			text += "// ---------------------------------------------------------------------------------------------------------\r";
			text += "using System;\r";
			text += "using System.Collections.Generic;\r";
			text += "\r";
			text = text + "internal static class " + ListHelperClassName + "\r";
			text += "{\r";
			text = text + "\tpublic static T " + ListRemoveAndReturnHelperMethodName + "<T>(this IList<T> list, int index)\r";
			text += "\t{\r";
			// The explicit check covers only the upper end. With Count 3, index 3 fails 3 > 2 and
			// throws IndexOutOfRangeException before anything is removed.
			text += "\t\tif (index > list.Count - 1)\r";
			text += "\t\t\tthrow new System.IndexOutOfRangeException();\r";
			text += "\r";
			// The item is read before RemoveAt because RemoveAt shifts later elements down, after
			// which list[index] would hold a different element.
			text += "\t\tT foundItem = list[index];\r";
			text += "\t\tlist.RemoveAt(index);\r";
			text += "\t\treturn foundItem;\r";
			text += "\t}\r";
			return text + "}";
		}
	}

	public static string HashMapHelperClassText
	{
		get
		{
			string text = "// ---------------------------------------------------------------------------------------------------------\r";
			text = text + "// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r";
			text = text + "// This class can be used by anyone provided that the copyright notice remains intact.\r";
			text += "//\r";
			text += "// This class is used to replace calls to some Java HashMap or Hashtable methods.\r";
			text += "// ---------------------------------------------------------------------------------------------------------\r";
			text += "using System;\r";
			text += "using System.Collections.Generic;\r";
			text += "\r";
			text = text + "internal static class " + HashMapHelperClassName + "\r";
			text += "{\r";
			text = text + "\tpublic static HashSet<KeyValuePair<TKey, TValue>> " + HashMapEntrySetHelperMethodName + "<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)\r";
			text += "\t{\r";
			// The set is a new collection filled by enumerating the dictionary, so later changes
			// to either one do not show in the other. Dictionary keys are unique, so every pair is
			// distinct and the set's count equals the dictionary's.
			text += "\t\tHashSet<KeyValuePair<TKey, TValue>> entries = new HashSet<KeyValuePair<TKey, TValue>>();\r";
			text += "\t\tforeach (KeyValuePair<TKey, TValue> keyValuePair in dictionary)\r";
			text += "\t\t{\r";
			text += "\t\t\tentries.Add(keyValuePair);\r";
			text += "\t\t}\r";
			text += "\t\treturn entries;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic static TValue " + HashMapGetHelperMethodName + "<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)\r";
			text += "\t{\r";
			text += "\t\tTValue ret;\r";
			// The bool from TryGetValue is ignored. For a missing key, ret is left at
			// default(TValue), so a missing key and a stored default value look the same to the
			// caller.
			text += "\t\tdictionary.TryGetValue(key, out ret);\r";
			text += "\t\treturn ret;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic static TValue " + HashMapGetOrDefaultHelperMethodName + "<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)\r";
			text += "\t{\r";
			text += "\t\tTValue ret;\r";
			// A missing key returns the caller's defaultValue, while a key that is present still
			// returns its stored value, even when that value is default(TValue).
			text += "\t\tif (dictionary.TryGetValue(key, out ret))\r";
			text += "\t\t\treturn ret;\r";
			text += "\t\telse\r";
			text += "\t\t\treturn defaultValue;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic static void " + HashMapPutAllHelperMethodName + "<TKey, TValue>(this IDictionary<TKey, TValue> d1, IDictionary<TKey, TValue> d2)\r";
			text += "\t{\r";
			text += "\t\tif (d2 is null)\r";
			text += "\t\t\tthrow new NullReferenceException();\r";
			text += "\r";
			// The indexer adds new keys and overwrites existing ones, so for a shared key d2's
			// value wins. d1 = {k:1} with d2 = {k:2, m:3} leaves d1 = {k:2, m:3}.
			text += "\t\tforeach (TKey key in d2.Keys)\r";
			text += "\t\t{\r";
			text += "\t\t\td1[key] = d2[key];\r";
			text += "\t\t}\r";
			text += "\t}\r";
			return text + "}";
		}
	}

	public static string StringHelperClassText
	{
		get
		{
			string text = "// -------------------------------------------------------------------------------------------\r";
			text = text + "// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r";
			text = text + "// This class can be used by anyone provided that the copyright notice remains intact.\r";
			text += "//\r";
			text += "// This class is used to convert some aspects of the Java String class.\r";
			text += "// -------------------------------------------------------------------------------------------\r";
			text += "using System;\r";
			text += "using System.Text;\r";
			text += "using System.Text.RegularExpressions;\r";
			text += "\r";
			text = text + "internal static class " + StringHelperClassName + "\r";
			text += "{\r";
			text += "\t// ------------------------------------------------------------------------------------\r";
			text += "\t// This method is used to replace calls to the 2-arg Java String.startsWith method.\r";
			text += "\t// ------------------------------------------------------------------------------------\r";
			text += "\tpublic static bool StartsWith(this string self, string prefix, int toffset)\r";
			text += "\t{\r";
			// IndexOf finds the first ordinal match at or after toffset, and the test passes only
			// when that match starts exactly there. 'abcabc' with prefix 'bc' gives 1 for toffset
			// 1 (true) and also 1 for toffset 0 (false). An empty prefix returns toffset, so it is
			// always true. An offset below 0 or past the length makes IndexOf throw.
			text += "\t\treturn self.IndexOf(prefix, toffset, StringComparison.Ordinal) == toffset;\r";
			text += "\t}\r";
			text += "\r";
			text += "\t// ------------------------------------------------------------------------------\r";
			text += "\t// This method is used to replace most calls to the Java String.split method.\r";
			text += "\t// ------------------------------------------------------------------------------\r";
			text += "\tpublic static string[] Split(this string self, string regexDelimiter, bool trimTrailingEmptyStrings)\r";
			text += "\t{\r";
			// Regex.Split treats regexDelimiter as a regular expression, so a delimiter such as
			// '.' or '|' must already be escaped to split on it literally. When
			// trimTrailingEmptyStrings is false, every trailing empty string is kept.
			text += "\t\tstring[] splitArray = Regex.Split(self, regexDelimiter);\r";
			text += "\r";
			text += "\t\tif (trimTrailingEmptyStrings)\r";
			text += "\t\t{\r";
			// A one-element result is never trimmed, so splitting an empty string returns a single
			// empty string even when trimming is requested.
			text += "\t\t\tif (splitArray.Length > 1)\r";
			text += "\t\t\t{\r";
			// Walks back from the end to the last non-empty element and cuts the array just after
			// it. For example, "a,b,," split on "," gives {"a","b","",""}; the first non-empty
			// element from the end is at i = 2, so the array is resized to 2. If every element is
			// empty, the array is resized to 0.
			text += "\t\t\t\tfor (int i = splitArray.Length; i >= 0; i--)\r";
			text += "\t\t\t\t{\r";
			text += "\t\t\t\t\tif (i == 0 || splitArray[i - 1].Length > 0)\r";
			text += "\t\t\t\t\t{\r";
			// When i equals the length, the last element is already non-empty, so the resize is
			// skipped and the array is returned unchanged.
			text += "\t\t\t\t\t\tif (i < splitArray.Length)\r";
			text += "\t\t\t\t\t\t\tArray.Resize(ref splitArray, i);\r";
			text += "\r";
			text += "\t\t\t\t\t\tbreak;\r";
			text += "\t\t\t\t\t}\r";
			text += "\t\t\t\t}\r";
			text += "\t\t\t}\r";
			text += "\t\t}\r";
			text += "\r";
			text += "\t\treturn splitArray;\r";
			text += "\t}\r";
			text += "\r";
			text += "\t// -----------------------------------------------------------------------------\r";
			text += "\t// These methods are used to replace calls to some Java String constructors.\r";
			text += "\t// -----------------------------------------------------------------------------\r";
			// All NewString overloads funnel into the four-argument form taking an Encoding. Those
			// without an encoding decode as UTF-8, and a string encoding is resolved by name
			// through Encoding.GetEncoding, which throws for an unknown name.
			text += "\tpublic static string NewString(sbyte[] bytes)\r";
			text += "\t{\r";
			text += "\t\treturn NewString(bytes, 0, bytes.Length);\r";
			text += "\t}\r";
			text += "\tpublic static string NewString(sbyte[] bytes, int index, int count)\r";
			text += "\t{\r";
			// The cast through object lets the runtime view the sbyte array as byte[], so the
			// bytes are decoded directly. A negative sbyte is read as its unsigned value, for
			// example -1 as 255.
			text += "\t\treturn Encoding.UTF8.GetString((byte[])(object)bytes, index, count);\r";
			text += "\t}\r";
			text += "\tpublic static string NewString(sbyte[] bytes, string encoding)\r";
			text += "\t{\r";
			text += "\t\treturn NewString(bytes, 0, bytes.Length, encoding);\r";
			text += "\t}\r";
			text += "\tpublic static string NewString(sbyte[] bytes, int index, int count, string encoding)\r";
			text += "\t{\r";
			text += "\t\treturn NewString(bytes, index, count, Encoding.GetEncoding(encoding));\r";
			text += "\t}\r";
			text += "\tpublic static string NewString(sbyte[] bytes, Encoding encoding)\r";
			text += "\t{\r";
			text += "\t\treturn NewString(bytes, 0, bytes.Length, encoding);\r";
			text += "\t}\r";
			text += "\tpublic static string NewString(sbyte[] bytes, int index, int count, Encoding encoding)\r";
			text += "\t{\r";
			text += "\t\treturn encoding.GetString((byte[])(object)bytes, index, count);\r";
			text += "\t}\r";
			text += "\r";
			text += "\t// --------------------------------------------------------------------------------\r";
			text += "\t// These methods are used to replace calls to the Java String.getBytes methods.\r";
			text += "\t// --------------------------------------------------------------------------------\r";
			// The GetBytes overloads mirror NewString: with no encoding they use UTF-8, and a
			// string name goes through Encoding.GetEncoding.
			text += "\tpublic static sbyte[] GetBytes(this string self)\r";
			text += "\t{\r";
			text += "\t\treturn GetSBytesForEncoding(Encoding.UTF8, self);\r";
			text += "\t}\r";
			text += "\tpublic static sbyte[] GetBytes(this string self, Encoding encoding)\r";
			text += "\t{\r";
			text += "\t\treturn GetSBytesForEncoding(encoding, self);\r";
			text += "\t}\r";
			text += "\tpublic static sbyte[] GetBytes(this string self, string encoding)\r";
			text += "\t{\r";
			text += "\t\treturn GetSBytesForEncoding(Encoding.GetEncoding(encoding), self);\r";
			text += "\t}\r";
			text += "\tprivate static sbyte[] GetSBytesForEncoding(Encoding encoding, string s)\r";
			text += "\t{\r";
			// The array is sized with GetByteCount first, so GetBytes, through the same object
			// cast, fills it exactly with no spare slots at the end.
			text += "\t\tsbyte[] sbytes = new sbyte[encoding.GetByteCount(s)];\r";
			text += "\t\tencoding.GetBytes(s, 0, s.Length, (byte[])(object)sbytes, 0);\r";
			text += "\t\treturn sbytes;\r";
			text += "\t}\r";
			return text + "}";
		}
	}

	/// <summary>
	/// The generated ByteBuffer is an instance class, unlike the other helpers. This name is also
	/// used for its constructor, its finalizer and the return type of every chaining method.
	/// </summary>
	public static string ByteBufferSimulationClassName
	{
		get
		{
			return "ByteBuffer";
		}
	}

	public static string ByteBufferSimulationClassText
	{
		get
		{
			string text = "// -------------------------------------------------------------------------------------------\r";
			text = text + "// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r";
			text = text + "// This class can be used by anyone provided that the copyright notice remains intact.\r";
			text += "//\r";
			text = text + "// This class is used to replicate the java.nio.ByteBuffer class in C#.\r";
			text += "//\r";
			text += "// Instances are only obtainable via the static 'allocate' method.\r";
			text += "//\r";
			text += "// Some methods are not available:\r";
			text += "//    All methods which create shared views of the buffer such as: array,\r";
			text += "//    asCharBuffer, asDoubleBuffer, asFloatBuffer, asIntBuffer, asLongBuffer,\r";
			text += "//    asReadOnlyBuffer, asShortBuffer, duplicate, slice, & wrap.\r";
			text += "//\r";
			text += "//    Other methods such as: mark, reset, isReadOnly, order, compareTo,\r";
			text += "//    arrayOffset, & the limit setter method.\r";
			text += "// -------------------------------------------------------------------------------------------\r";
			text += "using System.IO;\r";
			text += "\r";
			text = text + "internal class " + ByteBufferSimulationClassName + "\r";
			text += "{\r";
			text += "\t// 'Mode' is only used to determine whether to return data length or capacity from the 'limit' method:\r";
			text += "\tprivate enum Mode\r";
			text += "\t{\r";
			text += "\t\tRead,\r";
			text += "\t\tWrite\r";
			text += "\t}\r";
			// allocate sets mode to Write, flip sets it to Read, and clear and compact set it back
			// to Write. Only limit reads it.
			text += "\tprivate Mode mode;\r";
			text += "\r";
			text += "\tprivate MemoryStream stream;\r";
			text += "\tprivate BinaryReader reader;\r";
			text += "\tprivate BinaryWriter writer;\r";
			text += "\r";
			// The constructor is private, so instances come from allocate. The reader and writer
			// wrap the same MemoryStream and share its Position, so every get and put moves one
			// cursor.
			text = text + "\tprivate " + ByteBufferSimulationClassName + "()\r";
			text += "\t{\r";
			text += "\t\tstream = new MemoryStream();\r";
			text += "\t\treader = new BinaryReader(stream);\r";
			text += "\t\twriter = new BinaryWriter(stream);\r";
			text += "\t}\r";
			text += "\r";
			// Resources are released only here, since the generated class has no Dispose method.
			text = text + "\t~" + ByteBufferSimulationClassName + "()\r";
			text += "\t{\r";
			text += "\t\treader.Close();\r";
			text += "\t\twriter.Close();\r";
			text += "\t\tstream.Close();\r";
			text += "\t\tstream.Dispose();\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic static " + ByteBufferSimulationClassName + " allocate(int capacity)\r";
			text += "\t{\r";
			text = text + "\t\t" + ByteBufferSimulationClassName + " buffer = new " + ByteBufferSimulationClassName + "();\r";
			// Capacity only preallocates the MemoryStream's buffer. Writing past it makes the
			// stream grow, after which capacity() reports the larger value.
			text += "\t\tbuffer.stream.Capacity = capacity;\r";
			text += "\t\tbuffer.mode = Mode.Write;\r";
			text += "\t\treturn buffer;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic static " + ByteBufferSimulationClassName + " allocateDirect(int capacity)\r";
			text += "\t{\r";
			text += "\t\t// this wrapper class makes no distinction between 'allocate' & 'allocateDirect'\r";
			text += "\t\treturn allocate(capacity);\r";
			text += "\t}\r";
			text += "\r";
			text += "\tpublic int capacity()\r";
			text += "\t{\r";
			text += "\t\treturn stream.Capacity;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " flip()\r";
			text += "\t{\r";
			text += "\t\tmode = Mode.Read;\r";
			// flip cuts the length to the bytes written so far and rewinds, so limit then reports
			// that length. Writing 6 bytes into allocate(16) and flipping gives position 0, limit
			// 6 and remaining 6.
			text += "\t\tstream.SetLength(stream.Position);\r";
			text += "\t\tstream.Position = 0;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " clear()\r";
			text += "\t{\r";
			// clear resets only the position. The old length and bytes remain, and later puts
			// overwrite them from offset 0.
			text += "\t\tmode = Mode.Write;\r";
			text += "\t\tstream.Position = 0;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " compact()\r";
			text += "\t{\r";
			// Example: after a flip that set the length to 10, and with 4 bytes read, compact
			// leaves the 6 unread bytes at offsets 0 to 5 with the position at 6, ready for more
			// puts.
			text += "\t\tmode = Mode.Write;\r";
			// Copies the bytes from the current position to the end into a new stream of the same
			// capacity. CopyTo leaves the new stream positioned after the copied bytes, so later
			// writes append. The reader and writer are set on the new stream.
			text += "\t\tMemoryStream newStream = new MemoryStream(stream.Capacity);\r";
			text += "\t\tstream.CopyTo(newStream);\r";
			text += "\t\tstream = newStream;\r";
			text += "\t\treader = new BinaryReader(stream);\r";
			text += "\t\twriter = new BinaryWriter(stream);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " rewind()\r";
			text += "\t{\r";
			text += "\t\tstream.Position = 0;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text += "\r";
			text += "\tpublic long limit()\r";
			text += "\t{\r";
			// In Write mode the limit is the capacity; in Read mode it is the data length set by
			// flip. remaining and hasRemaining are both computed from it.
			text += "\t\tif (mode == Mode.Write)\r";
			text += "\t\t\treturn stream.Capacity;\r";
			text += "\t\telse\r";
			text += "\t\t\treturn stream.Length;\r";
			text += "\t}\r";
			text += "\r";
			text += "\tpublic long position()\r";
			text += "\t{\r";
			text += "\t\treturn stream.Position;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " position(long newPosition)\r";
			text += "\t{\r";
			text += "\t\tstream.Position = newPosition;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text += "\r";
			text += "\tpublic long remaining()\r";
			text += "\t{\r";
			// In Write mode with capacity 16 and position 4, this gives 12.
			text += "\t\treturn this.limit() - this.position();\r";
			text += "\t}\r";
			text += "\r";
			text += "\tpublic bool hasRemaining()\r";
			text += "\t{\r";
			text += "\t\treturn this.remaining() > 0;\r";
			text += "\t}\r";
			text += "\r";
			text += "\tpublic int get()\r";
			text += "\t{\r";
			// Returns ReadByte's int, which is -1 at the end of the stream rather than an
			// exception.
			text += "\t\treturn stream.ReadByte();\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " get(byte[] dst, int offset, int length)\r";
			text += "\t{\r";
			// The byte count that Stream.Read returns is not passed on. The method returns the
			// buffer itself so calls can be chained.
			text += "\t\tstream.Read(dst, offset, length);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " put(byte b)\r";
			text += "\t{\r";
			text += "\t\tstream.WriteByte(b);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " put(byte[] src, int offset, int length)\r";
			text += "\t{\r";
			text += "\t\tstream.Write(src, offset, length);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic bool Equals(" + ByteBufferSimulationClassName + " other)\r";
			text += "\t{\r";
			// Only the remaining bytes are compared. The remaining counts must match, then bytes
			// are read in pairs from each buffer's position until this stream ends or a pair
			// differs. Both positions are restored afterwards, so comparing moves neither buffer.
			// A null other returns false.
			text += "\t\tif (other != null && this.remaining() == other.remaining())\r";
			text += "\t\t{\r";
			text += "\t\t\tlong thisOriginalPosition = this.position();\r";
			text += "\t\t\tlong otherOriginalPosition = other.position();\r";
			text += "\r";
			text += "\t\t\tbool differenceFound = false;\r";
			text += "\t\t\twhile (stream.Position < stream.Length)\r";
			text += "\t\t\t{\r";
			text += "\t\t\t\tif (this.get() != other.get())\r";
			text += "\t\t\t\t{\r";
			text += "\t\t\t\t\tdifferenceFound = true;\r";
			text += "\t\t\t\t\tbreak;\r";
			text += "\t\t\t\t}\r";
			text += "\t\t\t}\r";
			text += "\r";
			text += "\t\t\tthis.position(thisOriginalPosition);\r";
			text += "\t\t\tother.position(otherOriginalPosition);\r";
			text += "\r";
			text += "\t\t\treturn ! differenceFound;\r";
			text += "\t\t}\r";
			text += "\t\telse\r";
			text += "\t\t\treturn false;\r";
			text += "\t}\r";
			text += "\r";
			text += "\t// methods using the internal BinaryReader:\r";
			// getChar decodes one character with BinaryReader's default UTF-8 encoding, so it can
			// consume more than one byte.
			text += "\tpublic char getChar()\r";
			text += "\t{\r";
			text += "\t\treturn reader.ReadChar();\r";
			text += "\t}\r";
			text += "\tpublic char getChar(int index)\r";
			text += "\t{\r";
			// Each indexed getter saves the position, seeks to index, reads and restores.
			// getInt(4) at position 0 reads bytes 4 to 7 and leaves the position at 0. If the read
			// throws, the restore is skipped and the position stays at index.
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\tchar value = reader.ReadChar();\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn value;\r";
			text += "\t}\r";
			text += "\tpublic double getDouble()\r";
			text += "\t{\r";
			// ReadDouble, ReadSingle, ReadInt32, ReadInt64 and ReadInt16 read 8, 4, 4, 8 and 2
			// bytes in little-endian order. Each throws EndOfStreamException when fewer bytes
			// remain.
			text += "\t\treturn reader.ReadDouble();\r";
			text += "\t}\r";
			text += "\tpublic double getDouble(int index)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\tdouble value = reader.ReadDouble();\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn value;\r";
			text += "\t}\r";
			text += "\tpublic float getFloat()\r";
			text += "\t{\r";
			text += "\t\treturn reader.ReadSingle();\r";
			text += "\t}\r";
			text += "\tpublic float getFloat(int index)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\tfloat value = reader.ReadSingle();\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn value;\r";
			text += "\t}\r";
			text += "\tpublic int getInt()\r";
			text += "\t{\r";
			text += "\t\treturn reader.ReadInt32();\r";
			text += "\t}\r";
			text += "\tpublic int getInt(int index)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\tint value = reader.ReadInt32();\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn value;\r";
			text += "\t}\r";
			text += "\tpublic long getLong()\r";
			text += "\t{\r";
			text += "\t\treturn reader.ReadInt64();\r";
			text += "\t}\r";
			text += "\tpublic long getLong(int index)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\tlong value = reader.ReadInt64();\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn value;\r";
			text += "\t}\r";
			text += "\tpublic short getShort()\r";
			text += "\t{\r";
			text += "\t\treturn reader.ReadInt16();\r";
			text += "\t}\r";
			text += "\tpublic short getShort(int index)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\tshort value = reader.ReadInt16();\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn value;\r";
			text += "\t}\r";
			text += "\r";
			text += "\t// methods using the internal BinaryWriter:\r";
			// Puts go through BinaryWriter at the shared position in little-endian order and
			// advance it by the value's size. putChar writes the character as UTF-8, so one char
			// may take more than one byte.
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putChar(char value)\r";
			text += "\t{\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putChar(int index, char value)\r";
			text += "\t{\r";
			// Indexed puts leave the cursor where it was. Writing beyond the current length
			// extends the stream's length.
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putDouble(double value)\r";
			text += "\t{\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putDouble(int index, double value)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putFloat(float value)\r";
			text += "\t{\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putFloat(int index, float value)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putInt(int value)\r";
			text += "\t{\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putInt(int index, int value)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putLong(long value)\r";
			text += "\t{\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putLong(int index, long value)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putShort(short value)\r";
			text += "\t{\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			text = text + "\tpublic " + ByteBufferSimulationClassName + " putShort(int index, short value)\r";
			text += "\t{\r";
			text += "\t\tlong originalPosition = stream.Position;\r";
			text += "\t\tstream.Position = index;\r";
			text += "\t\twriter.Write(value);\r";
			text += "\t\tstream.Position = originalPosition;\r";
			text += "\t\treturn this;\r";
			text += "\t}\r";
			return text + "}";
		}
	}

	public static string MathHelperClassText
	{
		get
		{
			string text = "// ---------------------------------------------------------------------------------------------------------\r";
			text = text + "// Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r";
			text = text + "// This class can be used by anyone provided that the copyright notice remains intact.\r";
			text += "//\r";
			text += "// This class is used to replace some calls to the java.lang.Math class.\r";
			text += "// ---------------------------------------------------------------------------------------------------------\r";
			text += "using System;\r";
			text += "\r";
			text = text + "internal static class " + MathHelperClassName + "\r";
			text += "{\r";
			text += "\tprivate static Random randomInstance = null;\r";
			text += "\r";
			text = text + "\tpublic static double " + MathRandomNextDoubleMethodName + "\r";
			text += "\t{\r";
			text += "\t\tget\r";
			text += "\t\t{\r";
			// The Random is created on the first read and reused afterwards, so successive values
			// come from one sequence rather than from fresh instances.
			text += "\t\t\tif (randomInstance == null)\r";
			text += "\t\t\t\trandomInstance = new Random();\r";
			text += "\r";
			text += "\t\t\treturn randomInstance.NextDouble();\r";
			text += "\t\t}\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic static double " + MathExpm1MethodName + "(double x)\r";
			text += "\t{\r";
			// For |x| below 1e-5 the second-order series x + x²/2 is used, because Exp(x) - 1
			// would lose most digits to cancellation near 1. For x = 1e-6 this returns
			// 1.0000005e-6.
			text += "\t\tif (Math.Abs(x) < 1e-5)\r";
			text += "\t\t\treturn x + 0.5 * x * x;\r";
			text += "\t\telse\r";
			text += "\t\t\treturn Math.Exp(x) - 1.0;\r";
			text += "\t}\r";
			text += "\r";
			text = text + "\tpublic static double " + MathLog1pMethodName + "(double x)\r";
			text += "\t{\r";
			text += "\t\tdouble y = x;\r";
			// When 1 + y rounds to exactly 1, y itself is returned: x = 1e-20 gives 1e-20.
			// Otherwise Log(1 + y) is scaled by y / ((1 + y) - 1), the ratio of the intended
			// increment to the one actually stored. This corrects the rounding error in forming 1
			// + y.
			text += "\t\treturn ((1 + y) == 1) ? y : y * (Math.Log(1 + y) / ((1 + y) - 1));\r";
			text += "\t}\r";
			return text + "}";
		}
	}
}
