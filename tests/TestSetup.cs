global using AppCore = Common.AppCore;
using System;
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
		AppCore._g252 = Path.Combine(Path.GetTempPath(), "converter-tests-" + Guid.NewGuid().ToString("N"));
	}
}
