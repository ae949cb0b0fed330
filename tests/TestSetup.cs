global using AppCore = Common.AppCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

// the conversion keeps its state in static members, so the tests run one after another
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Points the per-user data folder at a fresh folder before any test runs, so the tests never read
/// or write the settings of the person running them.
/// </summary>
internal static class TestSetup
{
	[ModuleInitializer]
	internal static void UseFreshDataFolder()
	{
		AppCore.DataFolder = Path.Combine(Path.GetTempPath(), "converter-tests-" + Guid.NewGuid().ToString("N"));
	}
}

/// <summary>Conversions as the started program runs them.</summary>
internal static class Run
{
	/// <summary>Runs the test with the settings that set makes, in a fresh data folder of its own, so that no other test sees them.</summary>
	public static void WithSettings(Action set, Action test)
	{
		string folder = AppCore.DataFolder;
		AppCore.DataFolder = Path.Combine(Path.GetTempPath(), "converter-tests-" + Guid.NewGuid().ToString("N"));
		try
		{
			set();
			test();
		}
		finally
		{
			AppCore.DataFolder = folder;
		}
	}

	/// <summary>A snippet through ConversionProcess.</summary>
	public static string Snippet(string java)
	{
		ConversionProcess process = new(java, false, "");
		process.Convert();
		return process.Result;
	}

	/// <summary>Java files written to a fresh folder (name, text, encoding) and converted there with Conversion; gives the folder.</summary>
	public static string Folder(out Conversion conversion, params (string Name, string Text, System.Text.Encoding Encoding)[] files) =>
		Folder(Path.Combine(Path.GetTempPath(), "converter-folder-" + Path.GetRandomFileName()), out conversion, files);

	/// <summary>Java files written to the folder and converted there with Conversion; gives the folder.</summary>
	public static string Folder(string folder, out Conversion conversion, params (string Name, string Text, System.Text.Encoding Encoding)[] files)
	{
		List<string> paths = new();
		foreach ((string name, string text, System.Text.Encoding encoding) in files)
		{
			string path = Path.Combine(folder, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text, encoding ?? new System.Text.UTF8Encoding(false));
			paths.Add(path);
		}
		conversion = new(paths, ".java", ".cs");
		conversion.SetupProgress(new Progress<string>(), new Progress<string>(), new Progress<int>(), new Progress<int>());
		conversion.Convert();
		return folder;
	}
}
