using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// The start. With no arguments: Java from standard input, C# to standard output. With arguments:
/// the Java files named, and every .java file below the folders named, each converted to a .cs file
/// beside it.
/// </summary>
internal static class Program
{
	private sealed class ConsoleReporter<T> : IProgress<T>
	{
		private readonly Action<T> report;
		public ConsoleReporter(Action<T> report) => this.report = report;
		public void Report(T value) => report(value);
	}

	private static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			ConversionProcess process = new(Console.In.ReadToEnd(), false, "");
			process.Convert();
			Console.Out.WriteLine(process.Result);
			return 0;
		}

		List<string> files = new();
		foreach (string arg in args)
		{
			if (Directory.Exists(arg))
			{
				if (CommonConversion.HelperFolder.Length == 0)
					CommonConversion.HelperFolder = arg;
				files.AddRange(Directory.GetFiles(arg, "*.java", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal));
			}
			else if (File.Exists(arg))
				files.Add(arg);
			else
			{
				Console.Error.WriteLine("No such file or folder: " + arg);
				return 2;
			}
		}

		Conversion conversion = new(files, ".java", ".cs");
		string currentFile = "";
		int maximum = files.Count;
		conversion.SetupProgress(
			new ConsoleReporter<string>(pass => Console.WriteLine(pass)),
			new ConsoleReporter<string>(file => currentFile = file),
			new ConsoleReporter<int>(value => Console.WriteLine($"  {value}/{maximum} {currentFile}")),
			new ConsoleReporter<int>(value => maximum = value));
		conversion.Convert();
		if (AppCore.CancelForCaughtException)
		{
			Console.Error.WriteLine("The conversion stopped on an error: " + ConversionContext.CaughtException?.Message);
			return 1;
		}
		Console.WriteLine($"{conversion.WarningCount} warnings");
		return 0;
	}
}
