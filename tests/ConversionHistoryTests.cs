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
			ConversionProcess process = new("class Foo {\n    int x;\n}\n", false, "");
			process.Convert();
			string[] snippetSteps = File.ReadAllLines(ConversionHistory.ConversionProcessPath);
			Assert.Equal(new[] { "first pass", "TypesAndStaticMembers", "BaseClasses", "Members", "BaseInterfaceMembers", "BodyReplacements", "FieldInitializers", "build", "format" },
				snippetSteps.Select(l => l.Split(" - ")[1]));
			Assert.All(snippetSteps, l => Assert.StartsWith("snippet - ", l));
			Assert.Equal("\r\nclass Foo {\r\n    int x;\r\n}\r\n//snippet - Foo", File.ReadAllText(ConversionHistory.LastLinesConvertedPath));

			string folder = Path.Combine(Path.GetTempPath(), "converter-history-" + Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, "A.java");
			File.WriteAllText(file, "class A {\n}\n");
			Conversion conversion = new(new[] { file }, ".java", ".cs");
			conversion.SetupProgress(new Progress<string>(), new Progress<string>(), new Progress<int>(), new Progress<int>());
			conversion.Convert();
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
		ConversionProcess process = new("class Foo { }\n", false, "");
		process.Convert();
		Assert.False(File.Exists(ConversionHistory.ConversionProcessPath));
	}
}
