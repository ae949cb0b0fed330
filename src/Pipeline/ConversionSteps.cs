using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The first pass: starts a snippet conversion afresh, and reads the Java into the form the later
/// steps use (Java's unicode escapes outside literals are the characters they stand for, the notes
/// on what cannot be converted are written, the bypass words are marked). The warnings are the
/// notes it writes.
/// </summary>
internal static class FirstPassConversion
{
	public static string PerformFirstPass(string text, out int warnings, bool isSnippet, bool addTabForMultiLineStrings, string file, bool unused)
	{
		// a folder conversion after a snippet, or after one that an error ended, starts afresh too
		if (isSnippet || ConversionContext.IsSnippet || AppCore.CancelForCaughtException)
			ConversionContext.Reset(isSnippet);
		int notes = 0;
		string result = ConversionContext.Guard("first pass", file, () =>
		{
			RecordParsedLines(text, file);
			string java = text;
			CodeStyle.ReplaceTypographicCharacters(ref java);
			string translated = ConversionNotes.InsertNotes(TranslateUnicodeEscapes(TextBlocks(UncommentTaggedCode(java))), out notes, isSnippet);
			ConversionBypass.InsertMarkers(ref translated);
			return KeywordIdentifiers.Mark(translated);
		}, text);
		warnings = notes;
		ConversionContext.FirstPassFiles[result] = file ?? "";
		return result;
	}

	/// <summary>The lines read, for the conversion history, each with the type it stands in.</summary>
	private static void RecordParsedLines(string text, string file)
	{
		if (!ConversionHistory.RecordLastLinesParsed)
			return;
		JavaUnit unit = JavaParser.Parse(text, file);
		int start = 0;
		string[] lines = text.Split('\n');
		// the text after its last line break is a line only when it holds something
		foreach (string line in lines.Take(lines[^1].Length == 0 ? lines.Length - 1 : lines.Length))
		{
			JavaType type = unit.AllTypes.LastOrDefault(t => t.Start <= start && start <= t.BodyEnd);
			ConversionHistory.RecordParsedLine(line.TrimEnd('\r'), type?.Name ?? "", file ?? "", false);
			start += line.Length + 1;
		}
	}

	/// <summary>
	/// The commented-out code between the tags of the options comes back as code: converted with
	/// the rest (Convert_and_uncomment_code_in_comments), or as it is written
	/// (Uncomment_code_in_comments_without_conversion), through a comment that stands for it until
	/// the formatter. The code between the tags of Delete_code_tag goes, and of Comment_code_tag is
	/// commented out.
	/// </summary>
	private static string UncommentTaggedCode(string text)
	{
		if (Options.ConverterOptions.Convert_and_uncomment_code_in_comments.Length == 0 && Options.ConverterOptions.Uncomment_code_in_comments_without_conversion.Length == 0
			&& Options.ConverterOptions.Delete_code_tag.Length == 0 && Options.ConverterOptions.Comment_code_tag.Length == 0)
			return text;
		string newLine = JavaParser.NewLineOf(text);
		List<string> lines = Regex.Split(text, "\r\n|\r|\n").ToList();
		bool inCommentCodeTag = false;
		string openTag = "";
		for (int i = 0; i < lines.Count; i++)
		{
			// the code between the tag lines of Delete_code_tag goes, of Comment_code_tag is commented out
			string trimmed = lines[i].Trim();
			if (openTag.Length == 0 && new[] { Options.ConverterOptions.Delete_code_tag, Options.ConverterOptions.Comment_code_tag }.FirstOrDefault(t => t.Length > 0 && trimmed == "//<" + t + ">") is string tag)
			{
				openTag = tag;
				lines[i] = "ignore";
				continue;
			}
			if (openTag.Length > 0)
			{
				bool closing = trimmed == "//</" + openTag + ">";
				lines[i] = closing || openTag == Options.ConverterOptions.Delete_code_tag ? "ignore" : TextScanner.GetIndentation(lines[i]) + "//" + lines[i].TrimStart();
				if (closing)
					openTag = "";
				continue;
			}
			if (!lines[i].TrimStart().StartsWith(CommentMarkers.CodeCommentMarker, StringComparison.Ordinal))
				continue;
			int insertion = i;
			Options.ConverterOptions.ProcessCodeTags(lines[i], lines, i, ref insertion, ref inCommentCodeTag);
			StringBuilder unconverted = new();
			Options.ConverterOptions.ConvertAndUncommentCodeInComments(lines[i], unconverted, lines, i, out bool tagged);
			if (tagged)
			{
				ConversionContext.UnconvertedCode.Add(unconverted.ToString());
				lines[i] = ConversionContext.UnconvertedCodeMarker(ConversionContext.UnconvertedCode.Count - 1);
			}
		}
		return string.Join(newLine, lines.Where(l => l != "ignore"));
	}

	/// <summary>
	/// Java's text blocks as string literals of their text: the indentation common to their lines
	/// and to the closing delimiter's goes, and trailing spaces; each line break is "\n", a line
	/// ending with a backslash goes on, "\s" is a space and a quote is escaped.
	/// </summary>
	private static string TextBlocks(string java) =>
		Regex.Replace(java, @"""""""[ \t\f]*(?:\r\n|\r|\n)((?:[^\\]|\\[\s\S])*?)""""""", m =>
		{
			string[] lines = Regex.Split(m.Groups[1].Value, @"\r\n|\r|\n");
			int indent = lines.Where((l, k) => l.Trim().Length > 0 || k == lines.Length - 1).Min(l => l.Length - l.TrimStart(' ', '\t').Length);
			StringBuilder text = new();
			for (int k = 0; k < lines.Length; k++)
			{
				string line = (lines[k].Length > indent ? lines[k].Substring(indent) : "").TrimEnd(' ', '\t');
				bool goesOn = Regex.IsMatch(line, @"(?<!\\)(\\\\)*\\$");
				text.Append(goesOn ? line[..^1] : line).Append(goesOn || k == lines.Length - 1 ? "" : @"\n");
			}
			return "\"" + Regex.Replace(text.ToString(), @"(?<!\\)((?:\\\\)*)(\\s|"")", e => e.Groups[1].Value + (e.Groups[2].Value == "\"" ? "\\\"" : " ")) + "\"";
		});

	private static string TranslateUnicodeEscapes(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		return Regex.Replace(text, @"(?<!\\)\\u+([0-9a-fA-F]{4})", m => code[m.Index] ? ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString() : m.Value);
	}
}

/// <summary>
/// C# keywords that the Java uses as identifiers ("in", "out", "object", "lock", ...) are written
/// with '@': the first pass marks them with a name the steps read as any other, and the formatter
/// writes the marks as '@'.
/// </summary>
internal static class KeywordIdentifiers
{
	internal const string MarkerText = "_marker_keyword_identifier_";

	public static string Mark(string text)
	{
		bool[] code = JavaParser.CodeMask(text);
		// a member of a class named by its own name (System.out) is the Java API's, which is mapped; "sealed" before another word is Java's modifier
		return Regex.Replace(text, @"(?<![\w$@]|\b[A-Z][\w$]*\s*\.\s*)[a-z]+(?![\w$])", m =>
			code[m.Index] && !(m.Value == "sealed" && Regex.IsMatch(text.Substring(m.Index + m.Length), @"^\s+[A-Za-z_$]")) && Keywords.IsTargetKeyword(m.Value) && !Keywords.IsSourceKeyword(m.Value) ? MarkerText + m.Value : m.Value);
	}

	public static string Unmark(string text) => text.Replace(MarkerText, "@");
}

/// <summary>A snippet that is not a whole file goes into a class for the conversion; the build step writes only its body.</summary>
internal static class TypeWrapper
{
	public const string ClassName = CoreTempTypeNames.Temp;

	/// <summary>The method that statements without a method go into; the build step writes only its body.</summary>
	public const string MethodName = CoreTempTypeNames.Temp + "Statements";

	public static void WrapInClass(ref string text)
	{
		string newLine = JavaParser.NewLineOf(text);
		// the package and the imports stand before the class
		Match header = Regex.Match(text, @"^(?:\s*(?://[^\n]*|/\*.*?\*/|(?:package|import)\s[^;]*;))*(?<=;)", RegexOptions.Singleline);
		string imports = header.Value;
		text = text.Substring(imports.Length);
		if (AreStatements(text))
			text = "void " + MethodName + "()" + newLine + "{" + newLine + text + newLine + "}";
		text = imports + (imports.Length > 0 ? newLine : "") + "class " + ClassName + newLine + "{" + newLine + text + newLine + "}";
	}

	/// <summary>
	/// The snippet holds statements, not members: read as a class body, a piece of it is no member
	/// (a keyword for a name, a call for a type, a method without a body, an assignment without a type).
	/// </summary>
	private static bool AreStatements(string text)
	{
		JavaType wrapper = JavaParser.Parse("class " + ClassName + "\n{\n" + text + "\n}", "").Types.FirstOrDefault();
		return wrapper != null && wrapper.Members.Any(m => m.Kind != StatementKind.Other && (Keywords.IsSourceKeyword(m.Name) || m.Type.EndsWith(".")
			|| m.Kind == StatementKind.AbstractMethodHeader && !m.Has("abstract") && !m.Has("native") || m.Kind == StatementKind.FieldDeclaration && m.Type.Length == 0));
	}
}

/// <summary>The end of a snippet conversion: its static imports, the helper classes its code uses, the last lines parsed written, then the state is let go.</summary>
internal static class OutputCleanup
{
	/// <summary>The output's line breaks, \n alone by the option SlashNLineEndings.</summary>
	public static string OutputLineBreaks(string text) => Options.ConverterOptions.SlashNLineEndings ? System.Text.RegularExpressions.Regex.Replace(text, "\r\n|\r", "\n") : text;

	public static void Apply(ref string text)
	{
		text = JavaImportsConverter.ConvertImportStatic(text);
		string newLine = JavaParser.NewLineOf(text);
		string helpers = "";
		Copyright.InsertHelperClassCopyrights(ref helpers);
		if (RectangularArrayHelper.SupportClass.Length > 0)
			helpers += "\r\n\r\n" + RectangularArrayHelper.SupportClass;
		text = OutputLineBreaks(text + System.Text.RegularExpressions.Regex.Replace(helpers, "\r\n|\r|\n", newLine));
		ConversionHistory.WriteLastLines();
		ConversionContext.Reset(true);
	}
}

/// <summary>
/// The second pass of a folder conversion: method parameters with wildcard type arguments, which C#
/// has no form for, become type parameters of the method ("List&lt;? extends Number&gt; a" gives
/// "&lt;T extends Number&gt;" and "List&lt;T&gt; a"; "? super X" an unconstrained one, under the note
/// that C# has no 'super' constraint). A constructor can have no type parameters: there the bound
/// itself is taken.
/// </summary>
internal static class ConstraintCorrection
{
	public static void CorrectAllConstraintVarianceErrors_IncludeNullable(ref string text)
	{
		string input = text;
		ConversionContext.FirstPassFiles.TryGetValue(input, out string file);
		text = ConversionContext.Guard("variance correction", file, () => Correct(input), input);
	}

	private static string Correct(string text)
	{
		JavaUnit unit = JavaParser.Parse(text, "");
		StringBuilder result = new(text);
		foreach (JavaMember method in unit.AllTypes.SelectMany(t => t.Methods).Where(m => m.Parameters.Contains('?')).OrderByDescending(m => m.Start))
		{
			int open = text.IndexOf('(', method.TypeStart);
			List<string> names = new();
			List<string> used = method.ParameterList.Select(p => p.Type).Append(method.TypeParameters).Append(method.Owner.TypeParameters).ToList();
			string parameters = Regex.Replace(method.Parameters, @"\?(\s+(extends|super)\s+([\w.]+(<[^<>]*>)?))?", m =>
			{
				// a bound that no type extends (String, a wrapper) is the type itself, which C# takes as no constraint
				if (method.IsConstructor || m.Groups[2].Value == "extends" && Regex.IsMatch(m.Groups[3].Value, @"^(?:java\.lang\.)?(?:String|Integer|Long|Double|Float|Short|Byte|Character|Boolean)$"))
					return m.Groups[3].Success ? m.Groups[3].Value : "Object";
				string name = "T";
				for (int n = 1; used.Any(u => Regex.IsMatch(u, @"\b" + name + @"\b")) || names.Any(x => x.StartsWith(name + " ") || x == name); n++)
					name = "T" + n;
				// a 'super' bound, which C# has no constraint for, is dropped under its note
				names.Add(m.Groups[3].Success && m.Groups[2].Value == "extends" ? name + " extends " + m.Groups[3].Value : name);
				return name;
			});
			int closeParen = Brackets.FindClosing(text, open, unit.Code);
			if (closeParen < 0)
				continue;
			result.Remove(open + 1, closeParen - open - 1).Insert(open + 1, parameters);
			if (names.Count == 0)
				continue;
			if (method.TypeParameters.Length > 0)
			{
				int close = text.IndexOf('>', method.TypeStart);
				result.Insert(close, ", " + string.Join(", ", names));
			}
			else
				result.Insert(method.TypeStart, "<" + string.Join(", ", names) + "> ");
		}
		return result.ToString();
	}
}

/// <summary>
/// Java's static imports as C# 'using static' lines: "import static a.B.m;" and
/// "import static a.B.*;" both give "using static a.B;", once.
/// </summary>
internal static class JavaImportsConverter
{
	/// <summary>After a folder conversion: the static imports of every file it wrote with the extension.</summary>
	public static void ConvertAllJavaImportStaticStatements(string extension)
	{
		foreach ((string path, Encoding encoding) in CommonConversion.WrittenFiles.Where(f => f.Path.EndsWith(extension, StringComparison.OrdinalIgnoreCase)))
		{
			string text = File.ReadAllText(path, encoding);
			string converted = ConvertImportStatic(text);
			if (converted != text)
				File.WriteAllText(path, converted, encoding);
		}
		CommonConversion.WrittenFiles.Clear();
		ConversionHistory.WriteLastLines();
		ConversionContext.Reset(false);
	}

	public static string ConvertImportStatic(string text)
	{
		HashSet<string> seen = new();
		string newLine = JavaParser.NewLineOf(text);
		return Regex.Replace(text, @"^([ \t]*)import\s+static\s+([\w.]+)\.(\w+|\*)\s*;[ \t]*(\r\n|\r|\n)?", m =>
		{
			// one of the Java API without a .NET class stays, commented out, under its note; a member whose calls are regrouped needs none
			string target = StaticImportTarget(m.Groups[2].Value + "." + m.Groups[3].Value);
			if (target.Length == 0)
				return IsRegroupedMember(m.Groups[2].Value + "." + m.Groups[3].Value) ? "" : m.Groups[1].Value + "//" + m.Value.TrimStart();
			return seen.Add(target) ? m.Groups[1].Value + "using static " + target + ";" + m.Groups[4].Value : "";
		}, RegexOptions.Multiline);
	}

	/// <summary>The class a static import of the member (or of all members, ".*") gives a using static of: a class of the Java API by its mapping, of the member's own for a member ("" where it has none), another as it is named.</summary>
	public static string StaticImportTarget(string name)
	{
		string javaClass = name.Substring(0, Math.Max(0, name.LastIndexOf('.')));
		if (!javaClass.StartsWith("java.", StringComparison.Ordinal) && !javaClass.StartsWith("javax.", StringComparison.Ordinal))
			return javaClass;
		return name.EndsWith(".*", StringComparison.Ordinal) ? ConversionTables.GetStaticClassName(javaClass) : ConversionTables.GetStaticMemberClass(name.Substring(javaClass.LastIndexOf('.') + 1));
	}

	/// <summary>The imported member of the Java API is a call whose C# form regroups its arguments ("Collections.sort"), which its uses take.</summary>
	public static bool IsRegroupedMember(string name) =>
		!name.EndsWith(".*", StringComparison.Ordinal) && Enumerable.Range(0, 4).Any(arity => ConversionTables.GetStaticMethodMapping(name.Substring(name.LastIndexOf('.', name.LastIndexOf('.') - 1) + 1), arity) != null);
}

/// <summary>Reading and writing the files of a folder conversion, each in its own encoding.</summary>
internal static class CommonConversion
{
	/// <summary>The files written since the last folder conversion ended, with their encodings.</summary>
	public static readonly List<(string Path, Encoding Encoding)> WrittenFiles = new();

	/// <summary>
	/// Reads the file in the encoding its byte order mark names; without one, UTF-16 is known by its
	/// zero bytes, and other text is UTF-8 when it decodes as UTF-8, else Latin-1.
	/// </summary>
	public static void ConvertFromFileEncoding(string path, out string text, out Encoding encoding)
	{
		byte[] bytes = File.ReadAllBytes(path);
		encoding = DetectEncoding(bytes);
		int preamble = encoding.GetPreamble().Length;
		text = encoding.GetString(bytes, preamble, bytes.Length - preamble);
	}

	private static Encoding DetectEncoding(byte[] b)
	{
		if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
			return new UTF8Encoding(true);
		if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xFE && b[2] == 0 && b[3] == 0)
			return new UTF32Encoding(false, true);
		if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE)
			return new UnicodeEncoding(false, true);
		if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF)
			return new UnicodeEncoding(true, true);
		int pairs = b.Length / 2;
		if (pairs > 0)
		{
			int zeroOdd = 0, zeroEven = 0;
			for (int i = 0; i + 1 < b.Length; i += 2)
			{
				zeroEven += b[i] == 0 ? 1 : 0;
				zeroOdd += b[i + 1] == 0 ? 1 : 0;
			}
			if (zeroOdd > pairs / 2 && zeroEven == 0)
				return new UnicodeEncoding(false, false);
			if (zeroEven > pairs / 2 && zeroOdd == 0)
				return new UnicodeEncoding(true, false);
		}
		try
		{
			new UTF8Encoding(false, true).GetString(b);
			return new UTF8Encoding(false);
		}
		catch (DecoderFallbackException)
		{
			return Encoding.Latin1;
		}
	}

	/// <summary>The top folder of a conversion of files and folders, where its helper class files go: the first folder named; "" where only files are named.</summary>
	public static string HelperFolder { get; set; } = "";

	/// <summary>Writes the text in the encoding, with its byte order mark when the encoding has one.</summary>
	public static void WriteFileWithEncoding(string path, string text, Encoding encoding)
	{
		// the option's text stands on lines of its own at the top of the file, in its line breaks
		if (Options.ConverterOptions.FilesPrefix.Length > 0)
			text = Regex.Replace(Options.ConverterOptions.FilesPrefix + (Regex.IsMatch(Options.ConverterOptions.FilesPrefix, "[\r\n]$") ? "" : "\n"), "\r\n|\r|\n", JavaParser.NewLineOf(text)) + text;
		text = OutputCleanup.OutputLineBreaks(text);
		File.WriteAllText(path, text, encoding);
		WrittenFiles.Add((path, encoding));
	}

	/// <summary>Writes each helper class that the conversion's files use once, in its top folder, or beside its first file where only files are named.</summary>
	public static void WriteHelperClassFiles()
	{
		if (WrittenFiles.Count == 0)
			return;
		string folder = HelperFolder.Length > 0 ? Path.GetFullPath(HelperFolder) : Path.GetDirectoryName(Path.GetFullPath(WrittenFiles[0].Path));
		// in the line breaks of the files converted
		string newLine = JavaParser.NewLineOf(File.ReadAllText(WrittenFiles[0].Path, WrittenFiles[0].Encoding));
		Copyright.CreateHelperClassFiles(folder, newLine);
		if (RectangularArrayHelper.SupportClass.Length > 0)
			FileHelper.WriteAllText(Path.Combine(folder, RectangularArrayHelper.FileName), Regex.Replace(RectangularArrayHelper.SupportClass, "\r\n|\r|\n", newLine) + newLine, new UTF8Encoding(Options.General.EmitUtf8Identifier));
	}
}

/// <summary>The file helper of the folder driver.</summary>
internal static class ConversionHelperClass
{
	/// <summary>The path with its old extension replaced by the new one, or the new one added when it has not the old one and add is set.</summary>
	public static string ChangeFileExtension(string path, string oldExtension, string newExtension, bool caseSensitive, bool add)
	{
		if (path.EndsWith(oldExtension, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
			return path.Substring(0, path.Length - oldExtension.Length) + newExtension;
		return add ? path + newExtension : path;
	}
}

/// <summary>The host's cancel request, as the folder driver reads it.</summary>
internal static class ConversionProgress_BackgroundWorker
{
	public static bool CancellationPending => AppCore.Cancelled;

	/// <summary>When set, the converted type names are gathered in UsedTypes.</summary>
	public static bool TrackUsedTypes { get; set; }
}

// the snippet driver's names for the steps
internal static class SourceParser
{
	public static string Parse(string text, out int warnings, bool isSnippet, bool addTabForMultiLineStrings, string file, bool unused) =>
		FirstPassConversion.PerformFirstPass(text, out warnings, isSnippet, addTabForMultiLineStrings, file, unused);
}

internal static class OutputBuilder
{
	public static string Build(string text, bool unused1, bool unused2, bool isPartialNamespace, string file) =>
		ConversionContext.ProcessText(text, unused1, unused2, isPartialNamespace, file);
}

internal static class OutputFormatter
{
	public static string Format(string text, string file, bool addTabForMultiLineStrings) =>
		ConversionBase.ProcessText(text, file, addTabForMultiLineStrings);
}

namespace Options
{
	/// <summary>General options of the conversion.</summary>
	public static class General
	{
		private const string NoWrapperClassKey = "no_wrapper_class";

		private const string ShowHelperClassNotificationsKey = "show_helper_class_notifications";
		private const string EmitUtf8IdentifierKey = "emit_utf8_identifier";

		/// <summary>When set, the status line tells when a helper class is added to the output.</summary>
		public static bool ShowHelperClassNotifications
		{
			get { return Common.AppSettings.GetBool(ShowHelperClassNotificationsKey, true); }
			set { Common.AppSettings.SetBool(ShowHelperClassNotificationsKey, value); }
		}

		/// <summary>When set, the helper class files are written with a UTF-8 byte order mark.</summary>
		public static bool EmitUtf8Identifier
		{
			get { return Common.AppSettings.GetBool(EmitUtf8IdentifierKey, false); }
			set { Common.AppSettings.SetBool(EmitUtf8IdentifierKey, value); }
		}

		private const string ConvertJavaCollectionsKey = "convert_java_collections";

		/// <summary>When set, a short name of a java.util class counts as that class where its package is assumed imported.</summary>
		public static bool ConvertJavaCollections
		{
			get { return Common.AppSettings.GetBool(ConvertJavaCollectionsKey, true); }
			set { Common.AppSettings.SetBool(ConvertJavaCollectionsKey, value); }
		}

		/// <summary>When set, a snippet that is not a whole file is converted without a wrapper class.</summary>
		public static bool NoWrapperClass
		{
			get { return Common.AppSettings.GetBool(NoWrapperClassKey, false); }
			set { Common.AppSettings.SetBool(NoWrapperClassKey, value); }
		}
	}
}

/// <summary>The product's pages on the vendor's website.</summary>
internal static class AppConversion
{
	/// <summary>The page that lists the product's licences, one a line.</summary>
	public static string GetAppInformationPageName() => "java-to-csharp-converter-information.html";
}
