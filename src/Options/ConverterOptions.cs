/*
 * Exposes converter options as static properties that read and write ConverterSettings by string
 * key, and applies two tag options to comment lines. The boolean options pass true as the default
 * and the tag-name options pass an empty default, which the two tag methods treat as switched off.
 * Ignore_imports is normalized when set and read by IgnoreImportStatement. ProcessCodeTags handles
 * one comment line per call and carries an open-tag state through a ref flag, while
 * ConvertAndUncommentCodeInComments consumes the following lines itself; both overwrite handled
 * lines with "ignore".
 */
using System;
using System.Collections.Generic;
using System.Text;
using static CodeStringHelper;

namespace Options
{
	public static partial class ConverterOptions
	{
		/// <summary>
		/// Each property below reads and writes ConverterSettings under exactly one of these key
		/// strings.
		/// </summary>
		const string Assume_java_util_import_for_snippets_key = "assume_java.util_import_for_snippets";
		const string Assume_javautilconcurrent_import_for_snippets_key = "assume_java.util.concurrent_import_for_snippets";
		const string Assume_java_util_function_import_for_snippets_key = "assume_java.util.function_import_for_snippets";
		const string Assume_java_util_stream_import_for_snippets_key = "assume_java.util.stream_import_for_snippets";

		private const string Use_primitives_for_generic_type_args_key = "use_primitives_for_generic_type_args";
		public static bool Use_primitives_for_generic_type_args
		{
			get { return ConverterSettings.GetBool(Use_primitives_for_generic_type_args_key, true); }
			set { ConverterSettings.SetBool(Use_primitives_for_generic_type_args_key, value); }
		}
		public static bool Assume_java_util_import_for_snippets
		{
			get { return ConverterSettings.GetBool(Assume_java_util_import_for_snippets_key, true); }
			set { ConverterSettings.SetBool(Assume_java_util_import_for_snippets_key, value); }
		}

		public static bool Assume_javautilconcurrent_import_for_snippets
		{
			get { return ConverterSettings.GetBool(Assume_javautilconcurrent_import_for_snippets_key, true); }
			set { ConverterSettings.SetBool(Assume_javautilconcurrent_import_for_snippets_key, value); }
		}

		public static bool Assume_java_util_function_import_for_snippets
		{
			get { return ConverterSettings.GetBool(Assume_java_util_function_import_for_snippets_key, true); }
			set { ConverterSettings.SetBool(Assume_java_util_function_import_for_snippets_key, value); }
		}

		public static bool Assume_java_util_stream_import_for_snippets
		{
			get { return ConverterSettings.GetBool(Assume_java_util_stream_import_for_snippets_key, true); }
			set { ConverterSettings.SetBool(Assume_java_util_stream_import_for_snippets_key, value); }
		}

		const string Delete_code_tag_key = "delete_code_tag";

		public static string Delete_code_tag
		{
			get { return ConverterSettings.GetString(Delete_code_tag_key, ""); }
			set { ConverterSettings.SetString(Delete_code_tag_key, value); }
		}

		const string Comment_code_tag_key = "comment_code_tag";

		public static string Comment_code_tag
		{
			get { return ConverterSettings.GetString(Comment_code_tag_key, ""); }
			set { ConverterSettings.SetString(Comment_code_tag_key, value); }
		}

		const string Convert_and_uncomment_code_in_comments_key = "convert_and_uncomment_code_in_comments";

		/// <summary>
		/// Tag name for ProcessCodeTags; empty disables it, otherwise "&lt;name&gt;" opens and
		/// "&lt;/name&gt;" closes a region.
		/// </summary>
		public static string Convert_and_uncomment_code_in_comments
		{
			get { return ConverterSettings.GetString(Convert_and_uncomment_code_in_comments_key, ""); }
			set { ConverterSettings.SetString(Convert_and_uncomment_code_in_comments_key, value); }
		}

		const string Uncomment_code_in_comments_without_conversion_key = "uncomment_code_in_comments_without_conversion";

		/// <summary>
		/// Tag name for ConvertAndUncommentCodeInComments, with the same empty-means-off rule and
		/// bracket wrapping.
		/// </summary>
		public static string Uncomment_code_in_comments_without_conversion
		{
			get { return ConverterSettings.GetString(Uncomment_code_in_comments_without_conversion_key, ""); }
			set { ConverterSettings.SetString(Uncomment_code_in_comments_without_conversion_key, value); }
		}

		/// <summary>
		/// Semicolon-separated import prefixes; entries cannot themselves contain ';' because
		/// readers split on it.
		/// </summary>
		const string Ignore_imports_default = "java;javax";
		const string Ignore_imports_key = "ignore_imports";
		public static string Ignore_imports
		{
			get { return ConverterSettings.GetString(Ignore_imports_key, Ignore_imports_default); }
			// Stores a canonical list with pieces trimmed and empty ones dropped. Example: " java
			// ; ;javax; " gives four pieces and builds "java;javax;", because "javax" is not the
			// last piece; TrimEnd then removes that trailing ';', leaving "java;javax".
			set
			{
				string trimmedValue = "";

				// An empty value skips splitting and stores an empty string, so
				// IgnoreImportStatement matches nothing.
				if (value.Length > 0)
				{
					string[] split = value.Split(';');

					for (int i = 0; i < split.Length; i++)
					{
						split[i] = split[i].Trim();

						if (split[i].Length > 0)
						{
							trimmedValue += split[i];
							if (i < split.Length - 1)
							{
								trimmedValue += ";";
							}
						}
					}

					trimmedValue = trimmedValue.TrimEnd(';');
				}

				ConverterSettings.SetString(Ignore_imports_key, trimmedValue);
			}
		}

		/// <summary>
		/// Returns true on the first configured prefix that, followed by a period, occurs anywhere
		/// in the statement, compared ordinally. Because any position counts, "import
		/// org.java.util;" also matches the prefix "java".
		/// </summary>
		public static bool IgnoreImportStatement(string importStatement)
		{
			if (Ignore_imports.Length > 0)
			{
				foreach (string value in Ignore_imports.Split(';'))
				{
					if (TextUtil.IndexOfOrdinal(importStatement, value + '.', 0) > -1) //the trailing period differentiates between import.java from import.javafx
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Handles one comment line of a region marked with the
		/// Convert_and_uncomment_code_in_comments tag, rewriting commentLines in place. An opening
		/// tag counts only directly after the line's code comment marker. It sets inCommentCodeTag,
		/// which the caller passes back so later lines are uncommented until a closing tag.
		/// indexOfLineInsertion is advanced before each insert, so split-off lines land in order.
		/// Example with name x: a line of the marker, then "&lt;x&gt; int a;" becomes "ignore", and
		/// the marker plus " int a;" is inserted.
		/// </summary>
		public static void ProcessCodeTags(string trimmedCommentText, List<string> commentLines, int commentLinesIndex, ref int indexOfLineInsertion, ref bool inCommentCodeTag)
		{
			if (ConverterOptions.Convert_and_uncomment_code_in_comments.Length > 0) //if custom comment check is enabled
			{
				string openingCustomCommentWithBrackets = "<" + ConverterOptions.Convert_and_uncomment_code_in_comments + ">";
				int indexOfCustomCommentStart = TextUtil.IndexOfOrdinal(trimmedCommentText, openingCustomCommentWithBrackets, 0);

				if (indexOfCustomCommentStart > -1) // if the opening comment tag is found
				{
					int indexOfJavaCommentStart = TextScanner.IndexOfCode(trimmedCommentText, CommentMarkers.CodeCommentMarker, 0, true);

					if (TextScanner.StartsWithTokenAt(trimmedCommentText, indexOfJavaCommentStart + CommentMarkers.CodeCommentMarker.Length, openingCustomCommentWithBrackets, true, true)) //if the opening comment tag directly follows the start of the single-line comment, the upcoming comments are subject to the custom comment tag
					{
						inCommentCodeTag = true;

						int indexOfCommentedCodeStart = indexOfCustomCommentStart + openingCustomCommentWithBrackets.Length;

						if (indexOfCommentedCodeStart < trimmedCommentText.Length && trimmedCommentText.Substring(indexOfCommentedCodeStart).Trim().Length > 0) //if another like of code follows the opening tag, insert that line after the start of the comment block to treat it as a normal line of code
						{
							indexOfLineInsertion++;
							commentLines.Insert(indexOfLineInsertion, CommentMarkers.CodeCommentMarker + trimmedCommentText.Substring(indexOfCommentedCodeStart));
						}

						// Returning here skips the closing-tag checks for this line.
						commentLines[commentLinesIndex] = "ignore";
						return;
					}
				}

				// Reached when there is no opening tag, or one not directly after the marker; such
				// a misplaced tag leaves the state unchanged.
				if (inCommentCodeTag) //if there is an opening comment tag on a previous line
				{
					string endingCustomCommentWithBrackets = "</" + ConverterOptions.Convert_and_uncomment_code_in_comments + ">";
					int indexOfCustomCommentEnd = TextUtil.IndexOfOrdinal(trimmedCommentText, endingCustomCommentWithBrackets, 0);
					if (indexOfCustomCommentEnd > -1) // if there is also an ending comment tag
					{
						int indexOfJavaCommentStart = TextScanner.IndexOfCode(trimmedCommentText, CommentMarkers.CodeCommentMarker, 0, true);
						if (TextScanner.StartsWithTokenAt(trimmedCommentText, indexOfJavaCommentStart + CommentMarkers.CodeCommentMarker.Length, endingCustomCommentWithBrackets, true, true)) //if the closing comment tag is at the start of the comment
						{
							inCommentCodeTag = false;
							commentLines[commentLinesIndex] = "ignore";
							return;
						}
						else //keep the text from the ending comment tag on as a comment, and uncomment the text before the ending comment tag
						{
							// The closing tag and what follows are re-inserted as a comment line,
							// and the current line keeps only the code between marker and tag,
							// dropping text before the marker. inCommentCodeTag stays true; the
							// inserted line puts the closing tag directly after a comment marker.
							indexOfLineInsertion++;
							commentLines.Insert(indexOfLineInsertion, dorbevo_subCommentStart(trimmedCommentText) + CommentMarkers.CodeCommentMarker + trimmedCommentText.Substring(indexOfCustomCommentEnd));

							trimmedCommentText = trimmedCommentText.Substring(0, indexOfCustomCommentEnd).TrimEnd();
							trimmedCommentText = trimmedCommentText.Substring(indexOfJavaCommentStart + CommentMarkers.CodeCommentMarker.Length);
							commentLines[commentLinesIndex] = trimmedCommentText;
							return;
						}
					}
					else if (indexOfCustomCommentStart == -1) //if there is no opening comment tag on this line, uncomment the line
					{
						// A line with neither tag is uncommented, keeping the text after the
						// marker prefixed by dorbevo_subCommentStart; a line with a misplaced
						// opening tag is left as is.
						int indexOfJavaCommentStart = TextScanner.IndexOfCode(trimmedCommentText, CommentMarkers.CodeCommentMarker, 0, true);
						trimmedCommentText = dorbevo_subCommentStart(trimmedCommentText) + trimmedCommentText.Substring(indexOfJavaCommentStart + CommentMarkers.CodeCommentMarker.Length);
						commentLines[commentLinesIndex] = trimmedCommentText;
					}
				}
			}
		}

		/// <summary>
		/// Handles a whole region marked with the Uncomment_code_in_comments_without_conversion tag
		/// in one call. When the current line contains the opening tag anywhere, the uncommented
		/// text of that line and of each following line up to the closing tag is appended to
		/// commentedLineSB, each piece preceded by "\r\n". Following lines are overwritten with
		/// "ignore"; the current line is not. Without a closing tag the loop runs to the end of
		/// commentLines.
		/// </summary>
		public static void ConvertAndUncommentCodeInComments(string trimmedCommentText, StringBuilder commentedLineSB, List<string> commentLines, int commentLinesIndex, out bool inConvertAndUncommentCodeTag)
		{
			inConvertAndUncommentCodeTag = false;
			if (ConverterOptions.Uncomment_code_in_comments_without_conversion.Length > 0) //if custom comment check is enabled
			{
				string openingCustomCommentWithBrackets = "<" + ConverterOptions.Uncomment_code_in_comments_without_conversion + ">";
				int indexOfCustomCommentStart = TextUtil.IndexOfOrdinal(trimmedCommentText, openingCustomCommentWithBrackets, 0);

				if (indexOfCustomCommentStart > -1) // if the opening comment tag is found
				{
					int indexOfCommentedCodeStart = indexOfCustomCommentStart + openingCustomCommentWithBrackets.Length;

					if (indexOfCommentedCodeStart < trimmedCommentText.Length && trimmedCommentText.Substring(indexOfCommentedCodeStart).Trim().Length > 0) //if another like of code follows the opening tag, insert that line after the start of the comment block to treat it as a normal line of code
					{
						// Keeps text before TextCommentMarker and drops the marker and opening
						// tag: an indent, the marker and "<y> int a;" append the indent and " int
						// a;".
						int indexOfCommentStart = TextScanner.IndexOfCode(trimmedCommentText, CommentMarkers.TextCommentMarker, 0, true);
						commentedLineSB.Append("\r\n" + trimmedCommentText.Substring(0, indexOfCommentStart) + trimmedCommentText.Substring(indexOfCommentedCodeStart));
					}

					for (int commentLinesIndexNext = commentLinesIndex + 1; commentLinesIndexNext < commentLines.Count; commentLinesIndexNext++)
					{
						string nextLineCommented = commentLines[commentLinesIndexNext].TrimEnd('\r');
						// Only lines beginning with the text comment marker are uncommented; any
						// other line contributes just a line break and its text is dropped.
						if (TextScanner.StartsWithTokenAt(nextLineCommented, 0, CommentMarkers.TextCommentMarker, true, true))
						{
							nextLineCommented = dorbevo_getTrimmedCommentText(nextLineCommented);

							string endingCustomCommentWithBrackets = "</" + ConverterOptions.Uncomment_code_in_comments_without_conversion + ">";
							int indexOfCustomCommentEnd = TextUtil.IndexOfOrdinal(nextLineCommented, endingCustomCommentWithBrackets, 0);

							if (indexOfCustomCommentEnd > -1) //trim the ending tag and everything after it
							{
								nextLineCommented = nextLineCommented.Substring(0, indexOfCustomCommentEnd);
							}

							int indexOfCodeStart = TextScanner.IndexOfCode(nextLineCommented, CommentMarkers.TextCommentMarker, 0, true);
							if (indexOfCustomCommentEnd > -1) //if an ending tag was found, only add the text between the comment start and the ending tag, if there is any
							{
								// Blank text before the closing tag adds nothing, so a line
								// holding only the closing tag adds no line break.
								if (indexOfCodeStart + CommentMarkers.TextCommentMarker.Length < nextLineCommented.Length && nextLineCommented.Substring(indexOfCodeStart + CommentMarkers.TextCommentMarker.Length).Trim().Length > 0)
								{
									commentedLineSB.Append("\r\n" + nextLineCommented.Substring(0, indexOfCodeStart) + nextLineCommented.Substring(indexOfCodeStart + CommentMarkers.TextCommentMarker.Length));
								}
							}
							else
							{
								commentedLineSB.Append("\r\n" + nextLineCommented.Substring(0, indexOfCodeStart) + nextLineCommented.Substring(indexOfCodeStart + CommentMarkers.TextCommentMarker.Length));
							}

							// Each consumed line, including the one holding the closing tag, is
							// overwritten.
							commentLines[commentLinesIndexNext] = "ignore";

							if (indexOfCustomCommentEnd > -1)
							{
								break;
							}
						}
						else
						{
							commentedLineSB.Append("\r\n");
							commentLines[commentLinesIndexNext] = "ignore";
						}
					}

					// Set whenever the opening tag was found, even when nothing was appended.
					inConvertAndUncommentCodeTag = true;
				}
			}
		}
	}
}
