/*
 * Converts Java through Run.Snippet and Run.Folder and checks output that needs more than a
 * line-for-line rewrite. The cases are counted notes, helper classes, goto statements for
 * fall-through and labelled jumps, and rectangular array allocation.
 */
using System;
using System.IO;
using Xunit;

public class ConverterPartsTests
{
	[Fact]
	public void AConstructThatCannotBeConvertedGetsANoteThatTheFolderConversionCounts()
	{
		string folder = Run.Folder(out Conversion conversion, ("A.java", "class A {\n    strictfp void f() { }\n}\n", null));

		// The strictfp note is the file's only note, so the conversion counts one warning.
		Assert.Equal(1, conversion.WarningCount);
		Assert.Contains("\t//" + Options.ConverterOptions.TaskMessage + "There is no equivalent to 'strictfp' in C#:\n\tinternal virtual void f()", File.ReadAllText(Path.Combine(folder, "A.cs")));
		Directory.Delete(folder, true);
	}

	[Fact]
	public void ACallThatNeedsAHelperClassGetsItAfterTheSnippetAndBesideTheFolderFiles()
	{
		string java = "void f(java.util.HashMap<String, Integer> m) {\n    int v = m.getOrDefault(\"a\", 0);\n}\n";
		string snippet = Run.Snippet(java);
		Assert.Contains("\tint v = m.GetOrDefault(\"a\", 0);\n}\n\n// Helper class added by " + AppCore.ProductName + ":\n", snippet);
		Assert.Contains("internal static class HashMapHelper", snippet);

		// once, in the top folder, in the line breaks of the files converted
		string folder = Path.Combine(Path.GetTempPath(), "converter-top-" + Path.GetRandomFileName());
		// HelperFolder is static, so it is cleared in finally to keep later conversions from
		// writing helpers there.
		CommonConversion.HelperFolder = folder;
		try
		{
			// Both files use CRLF line breaks and need the same helper.
			Run.Folder(folder, out _, ("a/A.java", ("class A {\n" + java + "}\n").Replace("\n", "\r\n"), null), ("b/B.java", ("class B {\n" + java + "}\n").Replace("\n", "\r\n"), null));
		}
		finally
		{
			CommonConversion.HelperFolder = "";
		}
		Assert.DoesNotContain("HashMapHelper", File.ReadAllText(Path.Combine(folder, "a", "A.cs")));
		// The helper is written once, in the top folder, and not into either file or subfolder.
		Assert.Equal(new[] { Path.Combine(folder, "CorvelHashMapHelper.cs") }, Directory.GetFiles(folder, "Corvel*", SearchOption.AllDirectories));
		string helper = File.ReadAllText(Path.Combine(folder, "CorvelHashMapHelper.cs"));
		Assert.Contains("internal static class HashMapHelper", helper);
		// Splitting on a separator gives one more piece than the separator's count. These two
		// checks therefore prove that every LF and every CR belongs to a CRLF pair.
		Assert.Equal(helper.Split('\n').Length - 1, helper.Split("\r\n").Length - 1);
		Assert.Equal(helper.Split('\r').Length - 1, helper.Split("\r\n").Length - 1);
		Directory.Delete(folder, true);
	}

	[Fact]
	public void ASwitchSectionThatFallsIntoDefaultGoesToDefault()
	{
		string java = "void f(int x) {\n    switch (x) {\n    case 1:\n        g();\n    default:\n        h();\n    }\n}\n";
		// Case 1 would fall into default, which C# forbids, so it gets "goto default;" and the
		// last section gets a break.
		Assert.Equal("internal virtual void f(int x)\n{\n\tswitch (x)\n\t{\n\tcase 1:\n\t\tg();\n\t\tgoto default;\n\tdefault:\n\t\th();\n\t\tbreak;\n\t}\n}", Run.Snippet(java));
	}

	[Fact]
	public void ALabelledBreakAndContinueJumpToLabelsAfterAndAtTheEndOfTheLoop()
	{
		string java = "void f() {\n    outer:\n    for (int i = 0; i < 3; i++) {\n        if (i == 1) continue outer;\n        break outer;\n    }\n}\n";
		// continue outer jumps to a label at the end of the loop body, and break outer jumps to a
		// label just after the loop.
		Assert.Equal("internal virtual void f()\n{\n\tfor (int i = 0; i < 3; i++)\n\t{\n\t\tif (i == 1) goto outer_continue;\n\t\tgoto outer_break;\n\t\touter_continue:;\n\t}\n\touter_break:;\n}", Run.Snippet(java));
	}

	[Fact]
	public void ARectangularArrayCreationCallsTheRectangularArraysHelper()
	{
		// Java's new int[2][3] allocates every inner array. A C# jagged array needs a helper for
		// that, with one method per element type.
		string result = Run.Snippet("void f() {\n    int[][] grid = new int[2][3];\n    boolean[][] seen = new boolean[2][3];\n}\n");
		Assert.Contains("\t//" + Options.ConverterOptions.NoteMessage + "The following call to the 'RectangularArrays' helper class reproduces the rectangular array initialization that is automatic in Java:\n\tint[][] grid = RectangularArrays.RectangularIntArray(2, 3);\n", result);
		Assert.Contains("\tbool[][] seen = RectangularArrays.RectangularBoolArray(2, 3);\n}", result);
		Assert.Contains("internal static class RectangularArrays\n{\n    public static int[][] RectangularIntArray(int size1, int size2)", result);
		Assert.Contains("    public static bool[][] RectangularBoolArray(int size1, int size2)\n    {\n        bool[][] newArray = new bool[size1][];", result);
	}
}
