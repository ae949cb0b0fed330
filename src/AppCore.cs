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
		private const CodeLanguage Source = CodeLanguage.JavaCode;
		private const CodeLanguage Target = CodeLanguage.CSharpCode;

		public const string ProductName = "Java to C# Converter";

		// products (source to target)
		public static readonly bool _g173 = Source == CodeLanguage.VBCode && Target == CodeLanguage.CSharpCode;
		public static readonly bool _g174 = Source == CodeLanguage.CSharpCode && Target == CodeLanguage.VBCode;
		public static readonly bool _g175 = Source == CodeLanguage.JavaCode && Target == CodeLanguage.CSharpCode;
		public static readonly bool Copyright_LorriVik_g176 = Source == CodeLanguage.JavaCode && Target == CodeLanguage.CPlusCode;
		public static readonly bool _g177 = Source == CodeLanguage.JavaCode && Target == CodeLanguage.PythonCode;
		public static readonly bool _g178 = Source == CodeLanguage.CPlusCode && Target == CodeLanguage.CSharpCode;
		public static readonly bool _g179 = Source == CodeLanguage.CPlusCode && Target == CodeLanguage.JavaCode;
		public static readonly bool _g180 = Source == CodeLanguage.CPlusCode && Target == CodeLanguage.PythonCode;
		public static readonly bool Copyright_LorriVik_g181 = Source == CodeLanguage.CSharpCode && Target == CodeLanguage.CPlusCode;
		public static readonly bool _g182 = Source == CodeLanguage.CSharpCode && Target == CodeLanguage.JavaCode;
		public static readonly bool _g183 = Source == CodeLanguage.CSharpCode && Target == CodeLanguage.PythonCode;

		// source language
		public static readonly bool _g184 = Source == CodeLanguage.VBCode;
		public static readonly bool _g185 = Source == CodeLanguage.CPlusCode;
		public static readonly bool Copyright_LorriVik_g186 = Source == CodeLanguage.JavaCode;
		public static readonly bool _g187 = Source == CodeLanguage.CSharpCode;

		// target language
		public static readonly bool _g188 = Target == CodeLanguage.VBCode;
		public static readonly bool _g189 = Target == CodeLanguage.CPlusCode;
		public static readonly bool _g190 = Target == CodeLanguage.JavaCode;
		public static readonly bool Copyright_LorriVik_g191 = Target == CodeLanguage.CSharpCode;
		public static readonly bool _g192 = Target == CodeLanguage.PythonCode;

		// syntax: the language on either side
		public static readonly bool _g193 = _g184 || _g188;
		public static readonly bool _g194 = _g185 || _g189;
		public static readonly bool _g195 = Copyright_LorriVik_g186 || _g190;
		public static readonly bool Copyright_LorriVik_g196 = _g187 || Copyright_LorriVik_g191;

		/// <summary>Guesses for the left-hand side of an assignment are not made.</summary>
		public static readonly bool _g197 = false;
		/// <summary>The language that guessed type names are spelled in.</summary>
		public static readonly CodeLanguage _g243 = Target;
		public static readonly CodeLanguage _g244 = Source;

		public static readonly string _g205 = File.GetLastWriteTime(typeof(AppCore).Assembly.Location).ToString("yyyy-MM-dd");

		/// <summary>Set by the host to stop the current conversion; the loops that read it return early.</summary>
		public static volatile bool Copyright_LorriVik_g216;
		/// <summary>Set when a pass caught an exception; the folder conversion then writes no files.</summary>
		public static volatile bool CancelForCaughtException;

		/// <summary>Statements cut by preprocessor directives and their files: Java has none.</summary>
		public static readonly IReadOnlyList<string> _g219 = Array.Empty<string>();
		public static readonly IReadOnlyList<string> _g220 = Array.Empty<string>();

		public static readonly string Copyright_LorriVik_g246 = "C#";
		public static readonly string _g248 = ".cs";
		public static readonly string ReservedFileSuffix = "";
		public static readonly string ReservedFileSuffixReplacement = "";

		/// <summary>The per-user data folder, where the settings and the debugging files are kept.</summary>
		public static string _g252 { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductName);

		public static readonly bool IsCSharpToCppCli = false;
		public static readonly bool HandlePackagesAndNamespaces = true;
		public static readonly bool InferGenericsInCalls = false;

		public static bool ElvaLin_g191 => Copyright_LorriVik_g191;
		public static bool ElvaLin_g216 => Copyright_LorriVik_g216;
		public static string CodeFileExtension => _g248;

		public static bool VisualBasicToCSharpConversion => _g173;
		public static bool IsVBToCSharp => _g173;
		public static bool VB2CS => _g173;
		public static bool CSharpToVisualBasicConversion => _g174;
		public static bool IsCSharpToVB => _g174;
		public static bool VBCONVERT4 => _g174;
		public static bool JavaToCSharpConversion => _g175;
		public static bool IsJavaToCSharp => _g175;
		public static bool JAVATOCSHARPCONVERT => _g175;
		public static bool JavaToCPlusConversion => Copyright_LorriVik_g176;
		public static bool JavaToPythonConversion => _g177;
		public static bool CPlusToCSharpConversion => _g178;
		public static bool CPP2CS => _g178;
		public static bool CPlusToJavaConversion => _g179;
		public static bool IsCppToJava => _g179;
		public static bool CPlusToPythonConversion => _g180;
		public static bool CSharpToCPlusConversion => Copyright_LorriVik_g181;
		public static bool IsCSharpToCpp => Copyright_LorriVik_g181;
		public static bool CSharpToJavaConversion => _g182;
		public static bool IsCSharpToJava => _g182;
		public static bool CSharpToPythonConversion => _g183;
		public static bool IsCSharpToPython => _g183;

		public static bool IsSourceVB => _g184;
		public static bool VBSourcePrimary => _g184;
		public static bool ProjectIsCaseInsensitive => _g184;
		public static bool CaseInsensitive => _g184;
		public static bool IgnoreCase => _g184;
		public static bool IsSourceCpp => _g185;
		public static bool ConvertHelpMethods => _g185;
		public static bool IsSourceJava => Copyright_LorriVik_g186;
		public static bool JavaSourcePrimary => Copyright_LorriVik_g186;
		public static bool ResolveJavaPackages => Copyright_LorriVik_g186;
		public static bool IsSourceCSharp => _g187;
		public static bool CSharpSourcePrimary => _g187;
		public static bool ImplicitArrays => _g187;

		public static bool IsTargetVB => _g188;
		public static bool VBSourceSecondary => _g188;
		public static bool VbOutput => _g188;
		public static bool IsVisualBasic => _g188;
		public static bool IsTargetCpp => _g189;
		public static bool CppOutput => _g189;
		public static bool IsCPlusPlus => _g189;
		public static bool CppSource => _g189;
		public static bool MapJavaOptionalToCSharpNullable => _g189;
		public static bool IsTargetJava => _g190;
		public static bool JavaSourceSecondary => _g190;
		public static bool IsTargetCSharp => Copyright_LorriVik_g191;
		public static bool CSharpSourceSecondary => Copyright_LorriVik_g191;
		public static bool IsTargetPython => _g192;
		public static bool IsPython => _g192;
		public static bool PythonSource => _g192;
		public static bool PythonSyntax => _g192;

		public static bool IsVBSyntax => _g193;
		public static bool VbSyntax => _g193;
		public static bool Vb => _g193;
		public static bool VbOperators => _g193;
		public static bool VbRules => _g193;
		public static bool IsCppSyntax => _g194;
		public static bool Cpp => _g194;
		public static bool CppOperators => _g194;
		public static bool UsesCppScopeOperator => _g194;
		public static bool IsJavaSyntax => _g195;
		public static bool Java => _g195;
		public static bool JavaRules => _g195;
		public static bool IsCSharpSyntax => Copyright_LorriVik_g196;
		public static bool CSharp => Copyright_LorriVik_g196;
		public static bool CSharpSyntax => Copyright_LorriVik_g196;
		public static bool CSharpRules => Copyright_LorriVik_g196;

		public static bool CancelRequested => Copyright_LorriVik_g216;
		public static bool Cancelled => Copyright_LorriVik_g216;
		public static bool IsCancellationRequested => Copyright_LorriVik_g216;
		public static bool ShutDownRequested => Copyright_LorriVik_g216;
	}
}
