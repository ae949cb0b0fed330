/*
 * Fixes at compile time which conversion this build performs, and exposes that choice as flags,
 * names and settings for the rest of the program to read. The two private constants Source and
 * Target feed every product, source, target and either-side flag. The many read-only properties
 * further down are aliases, and each one returns one of those flags every time it is read. The
 * class also holds the per-user data folder and two volatile flags shared between the host and the
 * conversion passes: one stops the current run, and the other marks that a pass caught an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
	/// <summary>
	/// What this product is: the source and target languages, its name and files, and the cancel flags.
	/// Every language flag follows from Source and Target, so they are fixed before first use.
	/// </summary>
	internal static class AppCore
	{
		/// <summary>
		/// With Source set to Java and Target set to C#, only JavaToCSharp, SourceIsJava,
		/// TargetIsCSharp, EitherSideIsJava and EitherSideIsCSharp come out true; every other flag
		/// below is false.
		/// </summary>
		private const CodeLanguage Source = CodeLanguage.JavaCode;
		private const CodeLanguage Target = CodeLanguage.CSharpCode;

		/// <summary>
		/// The product name also names the data folder under the user's application-data folder, so
		/// changing it moves where settings and debugging files are looked for.
		/// </summary>
		public const string ProductName = "Java to C# Converter";

		// products (source to target)
		public static readonly bool VBToCSharp = Source == CodeLanguage.VBCode && Target == CodeLanguage.CSharpCode;
		/// <summary>
		/// Each product flag tests both constants, so at most one of them is true for a given pair;
		/// for Java and C# that one is JavaToCSharp.
		/// </summary>
		public static readonly bool CSharpToVB = Source == CodeLanguage.CSharpCode && Target == CodeLanguage.VBCode;
		public static readonly bool JavaToCSharp = Source == CodeLanguage.JavaCode && Target == CodeLanguage.CSharpCode;
		public static readonly bool JavaToCpp = Source == CodeLanguage.JavaCode && Target == CodeLanguage.CPlusCode;
		public static readonly bool JavaToPython = Source == CodeLanguage.JavaCode && Target == CodeLanguage.PythonCode;
		public static readonly bool CppToCSharp = Source == CodeLanguage.CPlusCode && Target == CodeLanguage.CSharpCode;
		public static readonly bool CppToJava = Source == CodeLanguage.CPlusCode && Target == CodeLanguage.JavaCode;
		public static readonly bool CppToPython = Source == CodeLanguage.CPlusCode && Target == CodeLanguage.PythonCode;
		public static readonly bool CSharpToCpp = Source == CodeLanguage.CSharpCode && Target == CodeLanguage.CPlusCode;
		public static readonly bool CSharpToJava = Source == CodeLanguage.CSharpCode && Target == CodeLanguage.JavaCode;
		public static readonly bool CSharpToPython = Source == CodeLanguage.CSharpCode && Target == CodeLanguage.PythonCode;

		// source language
		public static readonly bool SourceIsVB = Source == CodeLanguage.VBCode;
		public static readonly bool SourceIsCpp = Source == CodeLanguage.CPlusCode;
		public static readonly bool SourceIsJava = Source == CodeLanguage.JavaCode;
		public static readonly bool SourceIsCSharp = Source == CodeLanguage.CSharpCode;

		// target language
		public static readonly bool TargetIsVB = Target == CodeLanguage.VBCode;
		public static readonly bool TargetIsCpp = Target == CodeLanguage.CPlusCode;
		public static readonly bool TargetIsJava = Target == CodeLanguage.JavaCode;
		public static readonly bool TargetIsCSharp = Target == CodeLanguage.CSharpCode;
		public static readonly bool TargetIsPython = Target == CodeLanguage.PythonCode;

		// syntax: the language on either side
		public static readonly bool EitherSideIsVB = SourceIsVB || TargetIsVB;
		/// <summary>
		/// Each is true when its language is on either side, so a rule shared by both directions
		/// needs one check; in this build the Java and C# flags are true and the VB and C++ flags
		/// false.
		/// </summary>
		public static readonly bool EitherSideIsCpp = SourceIsCpp || TargetIsCpp;
		public static readonly bool EitherSideIsJava = SourceIsJava || TargetIsJava;
		public static readonly bool EitherSideIsCSharp = SourceIsCSharp || TargetIsCSharp;

		/// <summary>Guesses for the left-hand side of an assignment are not made.</summary>
		public static readonly bool GuessLeftHandSideTypes = false;
		/// <summary>The language that guessed type names are spelled in.</summary>
		public static readonly CodeLanguage TargetCodeLanguage = Target;
		/// <summary>
		/// SourceCodeLanguage and TargetCodeLanguage carry the same two constants as enum values,
		/// for code that needs the language itself rather than a yes-or-no flag.
		/// </summary>
		public static readonly CodeLanguage SourceCodeLanguage = Source;

		/// <summary>
		/// Computed once, when the class is first used: the last write time of the file the
		/// assembly was loaded from, formatted as year-month-day.
		/// </summary>
		public static readonly string BuildDate = File.GetLastWriteTime(typeof(AppCore).Assembly.Location).ToString("yyyy-MM-dd");

		/// <summary>Set by the host to stop the current conversion; the loops that read it return early.</summary>
		public static volatile bool StopRequested;
		/// <summary>Set when a pass caught an exception; the folder conversion then writes no files.</summary>
		public static volatile bool CancelForCaughtException;

		/// <summary>Statements cut by preprocessor directives and their files: Java has none.</summary>
		public static readonly IReadOnlyList<string> InterruptedStatements = Array.Empty<string>();
		/// <summary>
		/// Both lists are empty arrays, never null, so a loop over them does nothing and Count is
		/// always zero.
		/// </summary>
		public static readonly IReadOnlyList<string> InterruptedStatementFiles = Array.Empty<string>();

		/// <summary>
		/// These are literals, not derived from Target, so changing Target alone does not change
		/// the language name or the extension of the files written.
		/// </summary>
		public static readonly string TargetLanguageName = "C#";
		public static readonly string CodeFileExtension = ".cs";
		public static readonly string ReservedFileSuffix = "";
		public static readonly string ReservedFileSuffixReplacement = "";

		/// <summary>The per-user data folder, where the settings and the debugging files are kept.</summary>
		public static string DataFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductName);

		/// <summary>
		/// Fixed switches that, like GuessLeftHandSideTypes, do not follow Source or Target.
		/// </summary>
		public static readonly bool IsCSharpToCppCli = false;
		public static readonly bool HandlePackagesAndNamespaces = true;
		public static readonly bool InferGenericsInCalls = false;

		/// <summary>
		/// Each alias is an expression-bodied property that reads its field on every access, so all
		/// the names for one product always agree.
		/// </summary>
		public static bool VisualBasicToCSharpConversion => VBToCSharp;
		public static bool IsVBToCSharp => VBToCSharp;
		public static bool VB2CS => VBToCSharp;
		public static bool CSharpToVisualBasicConversion => CSharpToVB;
		public static bool IsCSharpToVB => CSharpToVB;
		public static bool VBCONVERT4 => CSharpToVB;
		public static bool JavaToCSharpConversion => JavaToCSharp;
		public static bool IsJavaToCSharp => JavaToCSharp;
		public static bool JAVATOCSHARPCONVERT => JavaToCSharp;
		public static bool JavaToCPlusConversion => JavaToCpp;
		public static bool JavaToPythonConversion => JavaToPython;
		public static bool CPlusToCSharpConversion => CppToCSharp;
		public static bool CPP2CS => CppToCSharp;
		public static bool CPlusToJavaConversion => CppToJava;
		public static bool IsCppToJava => CppToJava;
		public static bool CPlusToPythonConversion => CppToPython;
		public static bool CSharpToCPlusConversion => CSharpToCpp;
		public static bool IsCSharpToCpp => CSharpToCpp;
		public static bool CSharpToJavaConversion => CSharpToJava;
		public static bool IsCSharpToJava => CSharpToJava;
		public static bool CSharpToPythonConversion => CSharpToPython;
		public static bool IsCSharpToPython => CSharpToPython;

		/// <summary>
		/// The case-related aliases follow SourceIsVB, so with a Java source all of them are false.
		/// </summary>
		public static bool IsSourceVB => SourceIsVB;
		public static bool VBSourcePrimary => SourceIsVB;
		public static bool ProjectIsCaseInsensitive => SourceIsVB;
		public static bool CaseInsensitive => SourceIsVB;
		public static bool IgnoreCase => SourceIsVB;
		public static bool IsSourceCpp => SourceIsCpp;
		public static bool ConvertHelpMethods => SourceIsCpp;
		public static bool IsSourceJava => SourceIsJava;
		public static bool JavaSourcePrimary => SourceIsJava;
		public static bool ResolveJavaPackages => SourceIsJava;
		public static bool IsSourceCSharp => SourceIsCSharp;
		public static bool CSharpSourcePrimary => SourceIsCSharp;
		public static bool ImplicitArrays => SourceIsCSharp;

		/// <summary>
		/// With these constants, only IsTargetCSharp and CSharpSourceSecondary among the target
		/// aliases are true.
		/// </summary>
		public static bool IsTargetVB => TargetIsVB;
		public static bool VBSourceSecondary => TargetIsVB;
		public static bool VbOutput => TargetIsVB;
		public static bool IsVisualBasic => TargetIsVB;
		public static bool IsTargetCpp => TargetIsCpp;
		public static bool CppOutput => TargetIsCpp;
		public static bool IsCPlusPlus => TargetIsCpp;
		public static bool MapJavaOptionalToCSharpNullable => TargetIsCpp;
		public static bool IsTargetJava => TargetIsJava;
		public static bool JavaSourceSecondary => TargetIsJava;
		public static bool IsTargetCSharp => TargetIsCSharp;
		public static bool CSharpSourceSecondary => TargetIsCSharp;
		public static bool IsTargetPython => TargetIsPython;
		public static bool IsPython => TargetIsPython;
		public static bool PythonSyntax => TargetIsPython;

		/// <summary>
		/// The syntax aliases follow the either-side flags, so in this build the Java group and the
		/// C# group are both true.
		/// </summary>
		public static bool IsVBSyntax => EitherSideIsVB;
		public static bool VbSyntax => EitherSideIsVB;
		public static bool Vb => EitherSideIsVB;
		public static bool VbOperators => EitherSideIsVB;
		public static bool VbRules => EitherSideIsVB;
		public static bool IsCppSyntax => EitherSideIsCpp;
		public static bool Cpp => EitherSideIsCpp;
		public static bool CppOperators => EitherSideIsCpp;
		public static bool UsesCppScopeOperator => EitherSideIsCpp;
		public static bool IsJavaSyntax => EitherSideIsJava;
		public static bool Java => EitherSideIsJava;
		public static bool JavaRules => EitherSideIsJava;
		public static bool IsCSharpSyntax => EitherSideIsCSharp;
		public static bool CSharp => EitherSideIsCSharp;
		public static bool CSharpSyntax => EitherSideIsCSharp;
		public static bool CSharpRules => EitherSideIsCSharp;

		/// <summary>
		/// These four read the volatile StopRequested field on every access, so a stop set by
		/// another thread is seen at the next check.
		/// </summary>
		public static bool CancelRequested => StopRequested;
		public static bool Cancelled => StopRequested;
		public static bool IsCancellationRequested => StopRequested;
		public static bool ShutDownRequested => StopRequested;
	}
}
