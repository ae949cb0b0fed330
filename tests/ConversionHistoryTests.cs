/*
 * Checks that ConversionHistory logs each conversion step to its process file, and the last lines
 * to their own file, only while its static recording settings are on. Each test deletes the
 * process file first, so it reads only its own run.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class ConversionHistoryTests
{
	[Fact]
	public void WithTheSettingsOnEachStepIsRecordedWithItsFileAndTheLastLinesAreWritten()
	{
		ConversionHistory.DeleteConversionProcessFile();
		ConversionHistory.RecordConversionProcess = true;
		ConversionHistory.RecordLastLinesParsed = true;
		try
		{
			Run.Snippet("class Foo {\n    int x;\n}\n");
			string[] snippetSteps = File.ReadAllLines(ConversionHistory.ConversionProcessPath);
			// Each line names its step in the second field after " - ". These are the snippet's
			// nine steps, in order.
			Assert.Equal(new[] { "first pass", "TypesAndStaticMembers", "BaseClasses", "Members", "BaseInterfaceMembers", "BodyReplacements", "FieldInitializers", "build", "format" },
				snippetSteps.Select(l => l.Split(" - ")[1]));
			Assert.All(snippetSteps, l => Assert.StartsWith("snippet - ", l));
			Assert.Equal("\r\nclass Foo {\r\n    int x;\r\n}\r\n//snippet - Foo", File.ReadAllText(ConversionHistory.LastLinesConvertedPath));

			string folder = Run.Folder(out _, ("A.java", "class A {\n}\n", null));
			// The file is appended to, so the folder run's lines follow the snippet's.
			string[] folderSteps = File.ReadAllLines(ConversionHistory.ConversionProcessPath).Skip(snippetSteps.Length).ToArray();
			Assert.Equal(10, folderSteps.Length);
			Assert.All(folderSteps, l => Assert.Contains("A.java - ", l));
			Directory.Delete(folder, true);
		}
		finally
		{
			ConversionHistory.RecordConversionProcess = false;
			ConversionHistory.RecordLastLinesParsed = false;
		}
	}

	[Fact]
	public void WithTheSettingOffNoProcessFileIsWritten()
	{
		ConversionHistory.DeleteConversionProcessFile();
		Run.Snippet("class Foo { }\n");
		Assert.False(File.Exists(ConversionHistory.ConversionProcessPath));
	}
}
