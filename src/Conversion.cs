/*
 * Converts a list of Java source files to C# files in ten passes over the whole set, then writes
 * the results. The file list and extensions come from the constructor. The four progress sinks
 * must be set through SetupProgress before Convert runs, because Convert reports to them without
 * null checks. Convert loads every file into a dictionary keyed by its C# output path and runs
 * each pass over every entry before the next pass starts, storing intermediate code back in each
 * entry. If a caught exception sets the cancel flag during the passes, Convert returns before any
 * file is written.
 */
using System;
using System.Collections.Generic;
using System.Text;

public sealed class Conversion
{
	/// <summary>
	/// Java source paths in the order given. Two paths that yield the same C# path end up as one
	/// dictionary entry in Convert.
	/// </summary>
	private readonly IReadOnlyList<string> ListOfFilesToConvert;
	private readonly string JavaFileExtensionWithPeriod;
	private readonly string CSharpFileExtensionWithSharp;

	/// <summary>
	/// Set only by SetupProgress. The first sink gets each pass name, FilesLabelText gets the
	/// source path of the current file, and the value sink gets a 1-based file position within the
	/// current pass.
	/// </summary>
	private IProgress<string> ProgressOfCurrentFilePath;
	private IProgress<string> FilesLabelText;
	private IProgress<int> FileProgressBarValue;
	private IProgress<int> FileProgressBarMaximum;

	/// <summary>
	/// Nothing here resets this, so it accumulates across Convert calls: each file's first-pass
	/// warning count plus the build notes count read after the ninth pass.
	/// </summary>
	public int WarningCount {get; private set;}

	/**
	 * The constructor.
	 */
	public Conversion(IReadOnlyList<string> ListOfFilesToConvert, string JavaFileExtensionWithPeriod, string CSharpFileExtensionWithSharp)
	{
		this.JavaFileExtensionWithPeriod = JavaFileExtensionWithPeriod;
		this.CSharpFileExtensionWithSharp = CSharpFileExtensionWithSharp;

		this.ListOfFilesToConvert = ListOfFilesToConvert;
	}

	/**
	 * This method initializes the progress reporting mechanism.
	 *
	 * <param name="Progress_ForCurrentFileLabel">Progress for the current file quanitity label. </param>
	 * <param name="Progress_ForFilesLabel">Progress for the files label. </param>
	 * <param name="progress_ProgressBarValue">Progress for the progress bar value. </param>
	 * <param name="progress_ProgressBarMaximum">Progress for the progress bar maximum. </param>
	 */
	public void SetupProgress(IProgress<string> Progress_ForCurrentFileLabel, IProgress<string> Progress_ForFilesLabel, IProgress<int> progress_ProgressBarValue, IProgress<int> progress_ProgressBarMaximum)
	{
		this.ProgressOfCurrentFilePath = Progress_ForCurrentFileLabel;
		this.FilesLabelText = Progress_ForFilesLabel;
		this.FileProgressBarValue = progress_ProgressBarValue;
		this.FileProgressBarMaximum = progress_ProgressBarMaximum;
	}

	/// <summary>
	/// Counts the list as given, so it can exceed the number of files written when two inputs map
	/// to the same C# path.
	/// </summary>
	public int TotalNumberOfFiles
	{
		get
		{
			return this.ListOfFilesToConvert.Count;
		}
	}

	/// <summary>
	/// Reads every input file together with its detected encoding and stores it under its computed
	/// C# path. A later input that yields an existing path replaces the earlier entry, because the
	/// indexer assignment overwrites it.
	/// </summary>
	private void SetupConversionDictionary(Dictionary<string, ConversionStruct> ConversionDictionary)
	{
		// Set up the conversion dictionary:
		for (int i = 0; i < this.ListOfFilesToConvert.Count; i++)
		{
			Encoding JavaFileEncoding;
			string input;

			// This method reads the file and determines its encoding.
			CommonConversion.ConvertFromFileEncoding(this.ListOfFilesToConvert[i], out input, out JavaFileEncoding);

			string CSharpFilePath = ConversionHelperClass.ChangeFileExtension(this.ListOfFilesToConvert[i], this.JavaFileExtensionWithPeriod, this.CSharpFileExtensionWithSharp, false, true);

			// Replace the reserved file suffix at the end of the C# file path:
			if (TextScanner.EndsWithTokenAt(CSharpFilePath, CSharpFilePath.Length - 1, AppCore.ReservedFileSuffix, false, false))
			{
				// Cuts exactly the suffix length from the end and then appends the replacement: a
				// 30-character path ending in a 5-character suffix keeps its first 25 characters,
				// followed by the replacement.
				CSharpFilePath = CSharpFilePath.Substring(0, CSharpFilePath.Length - AppCore.ReservedFileSuffix.Length) + AppCore.ReservedFileSuffixReplacement;
			}

			// The encoding read here is kept so that the output file is written back in the same
			// encoding.
			ConversionDictionary[CSharpFilePath] = new ConversionStruct(input, JavaFileEncoding, this.ListOfFilesToConvert[i], CSharpFilePath);
		}
	}

	/**
	 * This method is the multi-file conversion process.
	 */
	public void Convert()
	{
		// The key is the resulting C# file path:
		Dictionary<string, ConversionStruct> ConversionDictionary = new Dictionary<string, ConversionStruct>();

		// First pass:
		SetupConversionDictionary(ConversionDictionary);

		// Each pass reports its name once and then a file position that restarts at 1.
		this.ProgressOfCurrentFilePath.Report("First pass");
		// Starts at -1 so that the increment at the top of each iteration gives 0 for the first
		// file, and the report shows 1.
		int ConversionIndex1 = -1;

		foreach (string key in ConversionDictionary.Keys)
		{
			ConversionIndex1++;

			// A pending cancellation only suppresses the progress reports. The file is still
			// converted and the loop continues.
			if (!ConversionProgress_BackgroundWorker.CancellationPending)
			{
				this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
				this.FileProgressBarValue.Report(ConversionIndex1 + 1);
			}

			// Works on the raw text read from disk. The warning count it returns is added to
			// WarningCount below.
			string firstPass = FirstPassConversion.PerformFirstPass(ConversionDictionary[key].ConvertedCode, out int NumberOfWarnings, false, false, ConversionDictionary[key].SourceFileName, false);
			// members without their class are wrapped in one, as those of a snippet are
			if (firstPass.Trim().Length > 0 && !ConversionContext.IsPartialNamespace(firstPass) && !Options.General.NoWrapperClass)
				TypeWrapper.WrapInClass(ref firstPass);
			// Every later pass reads ConvertedCode, so this first-pass text, wrapped or not, is
			// what they all start from.
			ConversionDictionary[key].SetConvertedCode(firstPass);
			WarningCount += NumberOfWarnings;
			// Checked after the file's result is stored. Returning here skips all remaining passes
			// and every file write.
			if (AppCore.CancelForCaughtException)
				return;
		}

		// Second pass:
		this.ProgressOfCurrentFilePath.Report("Second pass");
		int ConversionIndex2 = -1;

		// When this option is on, the whole constraint-correction pass is skipped, though its pass
		// name is still reported.
		if (!Options.ConversionOptions.AddSingleInterfaceTypeArgumentToGenerics)
		{
			foreach (string key in ConversionDictionary.Keys)
			{
				ConversionIndex2++;

				if (!ConversionProgress_BackgroundWorker.CancellationPending)
				{
					this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
					this.FileProgressBarValue.Report(ConversionIndex2 + 1);
				}

				string Input = ConversionDictionary[key].ConvertedCode;
				// Files whose text is empty after the first pass are left unchanged.
				if (Input.Length > 0)
				{
					ConstraintCorrection.CorrectAllConstraintVarianceErrors_IncludeNullable(ref Input);
					ConversionDictionary[key].SetConvertedCode(Input);
				}
			}
		}

		// Third pass:
		this.ProgressOfCurrentFilePath.Report("Third pass");
		int ConversionIndex3 = -1;

		foreach (string key in ConversionDictionary.Keys)
		{
			ConversionIndex3++;

			if (!ConversionProgress_BackgroundWorker.CancellationPending)
			{
				this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
				this.FileProgressBarValue.Report(ConversionIndex3 + 1);
			}

			// Passes three to eight call the same routine, each with a different ConversionPasses
			// value and in a fixed order. Every file finishes one kind before any file starts the
			// next.
			PassConverter.PerformConversionPass(ConversionDictionary[key].ConvertedCode, ConversionPasses.TypesAndStaticMembers, false, ConversionDictionary[key].SourcePath, "");

			if (AppCore.CancelForCaughtException)
				return;
		}

		// Fourth pass:
		this.ProgressOfCurrentFilePath.Report("Fourth pass");
		int ConversionIndex4 = -1;

		foreach (string key in ConversionDictionary.Keys)
		{
			ConversionIndex4++;

			if (!ConversionProgress_BackgroundWorker.CancellationPending)
			{
				this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
				this.FileProgressBarValue.Report(ConversionIndex4 + 1);
			}

			PassConverter.PerformConversionPass(ConversionDictionary[key].ConvertedCode, ConversionPasses.BaseClasses, false, ConversionDictionary[key].SourcePath, "");

			if (AppCore.CancelForCaughtException)
				return;
		}

		// Fifth pass:
		this.ProgressOfCurrentFilePath.Report("Fifth pass");
		int ConversionIndex5 = -1;

		foreach (string key in ConversionDictionary.Keys)
		{
			ConversionIndex5++;

			if (!ConversionProgress_BackgroundWorker.CancellationPending)
			{
				this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
				this.FileProgressBarValue.Report(ConversionIndex5 + 1);
			}

			PassConverter.PerformConversionPass(ConversionDictionary[key].ConvertedCode, ConversionPasses.Members, false, ConversionDictionary[key].SourcePath, "");

			if (AppCore.CancelForCaughtException)
				return;
		}

		// Sixth pass:
		this.ProgressOfCurrentFilePath.Report("Sixth pass");
		int ConversionIndex6 = -1;

		foreach (string key in ConversionDictionary.Keys)
		{
			ConversionIndex6++;

			if (!ConversionProgress_BackgroundWorker.CancellationPending)
			{
				this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
				this.FileProgressBarValue.Report(ConversionIndex6 + 1);
			}

			PassConverter.PerformConversionPass(ConversionDictionary[key].ConvertedCode, ConversionPasses.BaseInterfaceMembers, false, ConversionDictionary[key].SourcePath, "");

			if (AppCore.CancelForCaughtException)
				return;
		}

		// Seventh pass:
		this.ProgressOfCurrentFilePath.Report("Seventh pass");
		int ConversionIndex7 = -1;

		foreach (string key in ConversionDictionary.Keys)
		{
			ConversionIndex7++;

			if (!ConversionProgress_BackgroundWorker.CancellationPending)
			{
				this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
				this.FileProgressBarValue.Report(ConversionIndex7 + 1);
			}

			PassConverter.PerformConversionPass(ConversionDictionary[key].ConvertedCode, ConversionPasses.BodyReplacements, false, ConversionDictionary[key].SourcePath, "");

			if (AppCore.CancelForCaughtException)
				return;
		}

		// Eighth pass:
		this.ProgressOfCurrentFilePath.Report("Eighth pass");
		int ConversionIndex8 = -1;

		foreach (string key in ConversionDictionary.Keys)
		{
			ConversionIndex8++;

			if (!ConversionProgress_BackgroundWorker.CancellationPending)
			{
				this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
				this.FileProgressBarValue.Report(ConversionIndex8 + 1);
			}

			PassConverter.PerformConversionPass(ConversionDictionary[key].ConvertedCode, ConversionPasses.FieldInitializers, false, ConversionDictionary[key].SourcePath, "");

			if (AppCore.CancelForCaughtException)
				return;
		}

		// Ninth pass:
		this.ProgressOfCurrentFilePath.Report("Ninth pass");
		int ConversionIndex9 = -1;

		foreach (string key in ConversionDictionary.Keys)
		{
			ConversionIndex9++;

			if (!ConversionProgress_BackgroundWorker.CancellationPending)
			{
				this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
				this.FileProgressBarValue.Report(ConversionIndex9 + 1);
			}

			// The ninth and tenth passes replace each file's converted code with the text they
			// return.
			ConversionDictionary[key].SetConvertedCode(ConversionContext.ProcessText(ConversionDictionary[key].ConvertedCode, false, false, false, ConversionDictionary[key].SourcePath));
			if (AppCore.CancelForCaughtException)
				return;
		}

		// the notes the build step wrote count too
		WarningCount += ConversionNotes.BuildNotes;

		// Tenth pass:
		this.ProgressOfCurrentFilePath.Report("Tenth pass");
		int ConversionIndex10 = -1;

		foreach (string key in ConversionDictionary.Keys)
		{
			ConversionIndex10++;

			if (!ConversionProgress_BackgroundWorker.CancellationPending)
			{
				this.FilesLabelText.Report(ConversionDictionary[key].SourcePath);
				this.FileProgressBarValue.Report(ConversionIndex10 + 1);
			}

			// Leading CR and LF characters are stripped so that the code does not start with blank
			// lines. Leading spaces and tabs stay.
			ConversionDictionary[key].SetConvertedCode(ConversionBase.ProcessText(ConversionDictionary[key].ConvertedCode, ConversionDictionary[key].SourcePath, false).TrimStart(new char[] {'\n', '\r'}));

			if (AppCore.CancelForCaughtException)
				return;
		}

		// Runs only after all ten passes have finished for every file, so no output exists if any
		// pass returned early.
		foreach (string key in ConversionDictionary.Keys)
		{
			// Write the resulting file:
			CommonConversion.WriteFileWithEncoding(ConversionDictionary[key].DestinationPath, ConversionDictionary[key].ConvertedCode.TrimStart(new char[] {'\n', '\r'}), ConversionDictionary[key].InputEncoding);
		}
		// Helper class files and the import static rewrite come only after every converted file is
		// written, and they use the same C# extension.
		CommonConversion.WriteHelperClassFiles();
		JavaImportsConverter.ConvertAllJavaImportStaticStatements(this.CSharpFileExtensionWithSharp);
	}
}
