/*
 * Each test converts Java source through the shared Run helper and compares the exact C# text
 * produced, checking how type names are resolved. Both folder-level type declarations and global
 * settings can change what a name becomes. Tests that change global settings put them back
 * afterwards.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

public class SymbolTableTests
{
	[Fact]
	public void ATypeDeclaredInAnotherFileOfTheFolderIsKnownWhileThisOneIsConverted()
	{
		// Random.java in the same folder declares Random, so the field keeps that name, while
		// java.util.Date becomes DateTime and brings in using System.
		string folder = Run.Folder(out _, ("A.java", "class A {\n    Random mine;\n    java.util.Date when;\n}\n", null), ("Random.java", "class Random {\n}\n", null));

		Assert.Equal("using System;\n\ninternal class A\n{\n\tinternal Random mine;\n\tinternal DateTime when;\n}\n", File.ReadAllText(Path.Combine(folder, "A.cs")));
		// The folder is created for this test, so it is removed recursively once the output is
		// checked.
		Directory.Delete(folder, true);
	}

	[Fact]
	public void QualifiedSystemNamesAreShortenedUnderOneUsingLineAndMappedMembersFollowTheirType()
	{
		string java = "void f() {\n    java.util.ArrayList<String> l = new java.util.ArrayList<String>();\n    java.util.HashMap<String, Integer> m = new java.util.HashMap<String, Integer>();\n    l.add(\"x\");\n    m.put(\"a\", l.size());\n}";
		// add becomes Add, put becomes an indexer assignment and size becomes Count, because each
		// follows its receiver's mapped type.
		Assert.Equal("using System.Collections.Generic;\n\ninternal virtual void f()\n{\n\tList<string> l = new List<string>();\n\tDictionary<string, int> m = new Dictionary<string, int>();\n\tl.Add(\"x\");\n\tm[\"a\"] = l.Count;\n}", Run.Snippet(java));
	}

	[Fact]
	public void ACustomTypeMappingReplacesTheTypeAndABypassWordIsLeftUnconverted()
	{
		// These settings are global, so the finally block clears them even when the assertion
		// fails.
		Common.AppSettings.SetString("custom_type_mappings", "Money=decimal\n");
		Common.AppSettings.SetString("bypass_words", "ArrayList\n");
		try
		{
			// ArrayList is a bypass word, so the qualified name stays as written, but its String
			// argument still becomes string.
			Assert.Equal("internal virtual void f(decimal amount, java.util.ArrayList<string> items)\n{\n}",
				Run.Snippet("void f(Money amount, java.util.ArrayList<String> items) { }\n"));
		}
		finally
		{
			Common.AppSettings.SetString("custom_type_mappings", "");
			Common.AppSettings.SetString("bypass_words", "");
		}
	}
}
