using System;
using System.IO;
using Xunit;

public class AppFrameTests
{
	[Fact]
	public void EverySampleButEofHasANameAndASourceTargetPair()
	{
		foreach (Sample sample in Enum.GetValues<Sample>())
		{
			Samples.GetSourceAndTarget(sample, out string source, out string target);
			if (sample == Sample.EOF)
			{
				Assert.Equal("", Samples.DisplayedName(sample));
				Assert.Equal("", source);
				Assert.Equal("", target);
			}
			else
			{
				Assert.NotEqual("", Samples.DisplayedName(sample));
				Assert.NotEqual("", source);
				Assert.NotEqual("", target);
			}
		}
		Samples.GetSourceAndTarget((Sample)99, out string unknownSource, out string unknownTarget);
		Assert.Equal("", unknownSource + unknownTarget);
	}

	[Fact]
	public void ASettingSurvivesAReloadOfTheStoreAndAnUnsetKeyGivesItsDefault()
	{
		// a store of its own, so that no other test sees what it sets
		string original = AppCore._g252;
		string folder = AppCore._g252 = original + "-store";
		try
		{
			Options.ConversionOptions.UseCShaprUnsignedShift = true;
			UserSettings.LastUsedSourceFolder = "/some\tfolder\r\nwith breaks";
			UserSettings.PreferredHistorySortColumn = 3;

			// another folder has its own store, in which nothing is set
			AppCore._g252 = folder + "-other";
			Assert.False(Options.ConversionOptions.UseCShaprUnsignedShift);
			Assert.Equal("", UserSettings.LastUsedSourceFolder);

			// back in the first folder, the store is read again from its file
			AppCore._g252 = folder;
			Assert.True(Options.ConversionOptions.UseCShaprUnsignedShift);
			Assert.Equal("/some\tfolder\r\nwith breaks", UserSettings.LastUsedSourceFolder);
			Assert.Equal(3, UserSettings.PreferredHistorySortColumn);
			Assert.True(File.Exists(Path.Combine(folder, "settings.txt")));
			Assert.True(Options.ConversionOptions.ConvertFinalParamsToCSharpInParams);
		}
		finally
		{
			AppCore._g252 = original;
		}
	}
}
