/*
 * Builds mode-specific lists of member and function names and uses them, along with fixed text
 * patterns, to decide whether an expression's text is a char, a boolean or a string.
 * InitializeTypeLists fills the shared lists (StringProperties, BoolProperties, IntMembers,
 * StringFunctions, StringMethods, BoolMethods, MappedMembers) according to the AppCore source and
 * target flags. The predicates below read those lists: IsCharExpression scans StringMethods and
 * IsBooleanMethodCall scans BoolMethods and BoolProperties. Until the lists are filled, those
 * scans find nothing. IsCharExpression also calls IsStringCode to decide whether an indexed
 * expression is a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static partial class ExpressionTypes {
	/// <summary>
	/// Every block only appends, and each block is guarded by its own AppCore flag or
	/// IsDotNetSource, so several blocks can run for one conversion. For example, a .NET source
	/// with a Python target gets both the Python lower-case names and the .NET names in the same
	/// lists.
	/// </summary>
	private static void InitializeTypeLists() {
		// Property names that carry a fixed type in .NET sources: Name and Text as strings,
		// Enabled and Visible as bools, and the size and position names as ints.
		if (IsDotNetSource) {
			StringProperties.Add("Name");
			StringProperties.Add("Text");
			BoolProperties.Add("Enabled");
			BoolProperties.Add("Visible");
			IntMembers.Add("Capacity");
			IntMembers.Add("Count");
			IntMembers.Add("Length");
			IntMembers.Add("Index");
			IntMembers.Add("Width");
			IntMembers.Add("Height");
		}

		if (AppCore.TargetIsPython) {
			StringFunctions.Add("str");
		}

		if (IsDotNetSource) {
			// Trim, TrimEnd, TrimStart and ToString also go into StringMethods below. One name can sit in
			// both the function and method lists.
			StringFunctions.Add("Substring");
			StringFunctions.Add("Trim");
			StringFunctions.Add("TrimEnd");
			StringFunctions.Add("TrimStart");
			StringFunctions.Add("ToString");
		}

		if (AppCore.TargetIsPython) {
			// Each SuffixMatcher pairs a member or function name with the BasicType its result is
			// treated as. The names here are Python built-ins and str methods.
			MappedMembers.Add(new SuffixMatcher("int", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("len", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("find", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("rfind", BasicType.Int, true));
		}

		if (IsDotNetSource) {
			// Conversion and search members of .NET sources, each mapped to the integer width of
			// its result. For example, ToUInt16 maps to UnsignedShort and LastIndexOfAny maps to
			// Int.
			MappedMembers.Add(new SuffixMatcher("Count", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("ToInt16", BasicType.Short, true));
			MappedMembers.Add(new SuffixMatcher("ToInt32", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("ToInt64", BasicType.Long, true));
			MappedMembers.Add(new SuffixMatcher("ToUInt16", BasicType.UnsignedShort, true));
			MappedMembers.Add(new SuffixMatcher("ToUInt32", BasicType.UnsignedInt, true));
			MappedMembers.Add(new SuffixMatcher("ToUInt64", BasicType.UnsignedLong, true));
			MappedMembers.Add(new SuffixMatcher("IndexOf", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("IndexOfAny", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("LastIndexOf", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("LastIndexOfAny", BasicType.Int, true));
		}

		if (AppCore.SourceIsVB) {
			// Visual Basic runtime functions that return integers, such as character codes, string
			// lengths and positions, and array bounds.
			MappedMembers.Add(new SuffixMatcher("Asc", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("AscW", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("Len", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("InStr", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("InStrRev", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("LBound", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("UBound", BasicType.Int, false));
		}

		if (AppCore.TargetIsPython) {
			// Python str methods that return a new string. Only these names count as string
			// methods for a Python target.
			StringMethods.Add("casefold");
			StringMethods.Add("lstrip");
			StringMethods.Add("rstrip");
			StringMethods.Add("strip");
			StringMethods.Add("upper");
		}

		if (IsDotNetSource) {
			StringMethods.Add("Trim");
			StringMethods.Add("TrimEnd");
			StringMethods.Add("TrimStart");
			StringMethods.Add("ToUpper");
			StringMethods.Add("ToLower");
			StringMethods.Add("ToString");
		}

		if (AppCore.TargetIsPython) {
			// Python str methods that return True or False. IsBooleanMethodCall tests the text
			// before the call's '(' against each entry.
			BoolMethods.Add("endswith");
			BoolMethods.Add("isalpha");
			BoolMethods.Add("isalnum");
			BoolMethods.Add("isdigit");
			BoolMethods.Add("islower");
			BoolMethods.Add("isspace");
			BoolMethods.Add("isupper");
			BoolMethods.Add("startswith");
		}

		if (IsDotNetSource) {
			// .NET method names whose call is taken as boolean by IsBooleanMethodCall, as in
			// list.Contains(x) or s.StartsWith("a").
			BoolMethods.Add("Contains");
			BoolMethods.Add("Equals");
			BoolMethods.Add("Exists");
			BoolMethods.Add("StartsWith");
			BoolMethods.Add("EndsWith");
			BoolMethods.Add("ToBoolean");
		}

		if (AppCore.TargetIsCpp) {
			// C++ string-to-number conversions, written with '.' rather than '::'. IsStringCode
			// uses the same form when it swaps '::' for '.' before matching std.string.
			MappedMembers.Add(new SuffixMatcher("std.stoi", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("std.stoll", BasicType.Long, false));
			MappedMembers.Add(new SuffixMatcher("std.stoul", BasicType.UnsignedInt, false));
			MappedMembers.Add(new SuffixMatcher("std.stoull", BasicType.UnsignedLong, false));
		}

		if (AppCore.JavaToCSharp) {
			// Java-to-C# gives the current-millisecond helper a long result.
			MappedMembers.Add(new SuffixMatcher("DateTimeHelperClass.CurrentUnixTimeMillis", BasicType.Long, false));
		}

		if (AppCore.CSharpToCpp || AppCore.CppToCSharp) {
			// In C#/C++ conversions, length and size are treated as int-valued members.
			MappedMembers.Add(new SuffixMatcher("length", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("size", BasicType.Int, true));
		}

		if (AppCore.EitherSideIsJava) {
			// For EitherSideIsJava, "length" is both a string property in IntMembers and an int conversion below,
			// since it appears with and without a call.
			IntMembers.Add("length");
			MappedMembers.Add(new SuffixMatcher("length", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("size", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("getLength", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("Integer.valueOf", BasicType.Int, false));
			MappedMembers.Add(new SuffixMatcher("Short.valueOf", BasicType.Short, false));
			MappedMembers.Add(new SuffixMatcher("Long.valueOf", BasicType.Long, false));
			MappedMembers.Add(new SuffixMatcher("parseInt", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("parseShort", BasicType.Short, true));
			MappedMembers.Add(new SuffixMatcher("parseLong", BasicType.Long, true));

			// These three parse entries are added only when TargetIsJava is also set, on top of EitherSideIsJava.
			if (AppCore.TargetIsJava) {
				MappedMembers.Add(new SuffixMatcher("parseUInt", BasicType.UnsignedInt, true));
				MappedMembers.Add(new SuffixMatcher("parseUShort", BasicType.UnsignedShort, true));
				MappedMembers.Add(new SuffixMatcher("parseULong", BasicType.UnsignedLong, true));
			}

			MappedMembers.Add(new SuffixMatcher("indexOf", BasicType.Int, true));
			MappedMembers.Add(new SuffixMatcher("lastIndexOf", BasicType.Int, true));
			StringMethods.Add("trim");
			StringMethods.Add("toLowerCase");
			StringMethods.Add("toUpperCase");
			StringMethods.Add("toString");
			StringMethods.Add("substring");
			StringFunctions.Add("substring");
			BoolMethods.Add("contains");
			BoolMethods.Add("equals");
			BoolMethods.Add("exists");
			BoolMethods.Add("startsWith");
			BoolMethods.Add("endsWith");
		}
	}

	/// <summary>
	/// Exposes the filled list through IReadOnlyList, so callers can read the names but can't add
	/// any through this property.
	/// </summary>
	public static IReadOnlyList<string> StringPropertyNames {
		get {
			return StringProperties;
		}
	}

	public static IReadOnlyList<string> StringMethodNames {
		get {
			return StringMethods;
		}
	}

	public static IReadOnlyList<string> StringFunctionNames {
		get {
			return StringFunctions;
		}
	}

	/// <summary>
	/// True only when TryGetExpressionType recognises a char value and leaves no text before or
	/// after it, so the whole expression is the literal. For example, 'a' passes, but 'a' + x fails
	/// because after is not empty.
	/// </summary>
	public static bool IsCharLiteral(string expression) {
		if (TryGetExpressionType(expression, out var stringValue, out var before, out var after, false, false) && GetBasicType(stringValue) == BasicType.Char && before.Length == 0 && after.Length == 0) {
			return true;
		}

		return false;
	}

	private static bool IsCharExpression(string expression) {
		// A plain character literal is accepted before any mode-specific check runs.
		if (TextScanner.IsCharLiteral(expression)) {
			return true;
		}

		if (AppCore.EitherSideIsVB) {
			if (TextScanner.IsVBCharLiteral(expression)) {
				return true;
			}
			// In C#, && binds tighter than ||, so this is four alternatives: ChrW, the qualified
			// ChrW form, Chr, or the qualified Chr form. For each qualified alternative, a '.'
			// must be present and the text must be longer than the prefix before the token test
			// runs.
			if (TextScanner.StartsWithTokenAt(expression, 0, "ChrW", false, !AppCore.SourceIsVB) || expression.IndexOf('.') > -1 && expression.Length > "Microsoft.VisualBasic.Strings.ChrW".Length && TextScanner.StartsWithTokenAt(expression, 0, "Microsoft.VisualBasic.Strings.ChrW", false, !AppCore.SourceIsVB) || TextScanner.StartsWithTokenAt(expression, 0, "Chr", false, !AppCore.SourceIsVB) || expression.IndexOf('.') > -1 && expression.Length > "Microsoft.VisualBasic.Strings.Chr".Length && TextScanner.StartsWithTokenAt(expression, 0, "Microsoft.VisualBasic.Strings.Chr", false, !AppCore.SourceIsVB)) {
				return true;
			}
		}

		// A trailing ']' (or ')' in the SourceIsVB mode) is taken as an index into a string-typed
		// expression, which yields one character.
		if (TextUtil.EndsWithChar(expression, ']') || AppCore.SourceIsVB && TextUtil.EndsWithChar(expression, ')')) {
			// lastLeftParenthesis must be above 0, so there is text before the bracket to test as
			// a string. For example, s[0] gives index 1 and tests s.
			var lastLeftParenthesis = Brackets.FindOpening(expression, expression.Length - 1);
			if (lastLeftParenthesis > 0) {
				var beforeLeftParenthesis = expression.Substring(0, lastLeftParenthesis).TrimEnd();
				if (IsStringCode(beforeLeftParenthesis)) {
					// In the SourceIsVB mode a call like s.Trim()(0) ends in ')' too. When the part
					// before the last '(' ends in one of the StringMethods method names, it returns false
					// at once instead of trying the checks below.
					if (AppCore.SourceIsVB) {
						// Each StringMethods entry is tried as a ".name" suffix. For example, in
						// s.Trim()(0) the part before the last '(' is s.Trim(), so no token match
						// is found there and the method still returns true. A suffix match returns
						// false at once.
						foreach (var charAt in StringMethods) {
							if (TextScanner.EndsWithTokenAt(beforeLeftParenthesis, beforeLeftParenthesis.Length - 1, "." + charAt, false, false)) {
								return false;
							}
						}
					}
					return true;
				}
			}
		}

		if (expression.IndexOf('.') > -1) {
			// The length check keeps the token test below from running on text that is too short
			// to hold the ControlChars prefix plus a member name.
			if (AppCore.SourceIsVB && expression.Length > "Microsoft.VisualBasic.ControlChars.".Length) {
				// VBConstants.vbNewLine.ToString()
				if (TextUtil.EndsWithOrdinal(expression, ".ToString()")) {
					return false;
				}
				// Any other ControlChars member counts as a char here. CrLf and NewLine are left
				// out, and IsStringCode reports those two as strings instead.
				if (TextScanner.StartsWithTokenAt(expression, 0, "Microsoft.VisualBasic.ControlChars.", false, false) && !string.Equals(expression, "Microsoft.VisualBasic.ControlChars.CrLf", StringComparison.OrdinalIgnoreCase) && !string.Equals(expression, "Microsoft.VisualBasic.ControlChars.NewLine", StringComparison.OrdinalIgnoreCase)) {
					return true;
				}
			}
			if (AppCore.EitherSideIsVB && expression[expression.Length - 1] == ']') {
				// FindOpening gives the '[' matching the final ']'. The text just before it must
				// end in .Chars, as in s.Chars[i].
				var lastRightBracket = Brackets.FindOpening(expression, expression.Length - 1);
				if (lastRightBracket > -1 && TextScanner.EndsWithTokenAt(expression, lastRightBracket - 1, ".Chars", true, true)) {
					return true;
				}
			}
			if (expression[expression.Length - 1] == ')') {
				var lastLeftParenthesis = Brackets.FindOpening(expression, expression.Length - 1);
				if (lastLeftParenthesis > -1) {
					// Java's charAt(i) and VB's Chars(i) both return one character, so a call that
					// ends the expression with either name is a char.
					if (AppCore.EitherSideIsJava && TextScanner.EndsWithTokenAt(expression, lastLeftParenthesis - 1, ".charAt", true, true)) {
						return true;
					}
					if (AppCore.EitherSideIsVB && TextScanner.EndsWithTokenAt(expression, lastLeftParenthesis - 1, ".Chars", true, true)) {
						return true;
					}
				}
				//char.ToUpper() and char.ToLower()
				if (IsDotNetSource && expression.IndexOf('(') > -1) {
					// The three groups cover the fully qualified, keyword and short class
					// spellings of the char upper- and lower-case conversions.
					bool getCharType = false;
					if (TextUtil.StartsWithOrdinal(expression, "System.Char.ToUpper(") || TextUtil.StartsWithOrdinal(expression, "System.Char.ToLower(")) {
						getCharType = true;
					}
					else if (TextUtil.StartsWithOrdinal(expression, "char.ToUpper(") || TextUtil.StartsWithOrdinal(expression, "char.ToLower(")) {
						getCharType = true;
					}
					else if (TextUtil.StartsWithOrdinal(expression, "Char.ToUpper(") || TextUtil.StartsWithOrdinal(expression, "Char.ToLower(") || TextUtil.StartsWithOrdinal(expression, "Character.ToUpper(") || TextUtil.StartsWithOrdinal(expression, "Character.ToLower(")) {
						getCharType = true;
					}
					if (getCharType) {
						int index = expression.IndexOf('(');
						// The first '(' must close at the last character, so the conversion call
						// spans the whole expression. For example, char.ToUpper(c) passes, while
						// char.ToUpper(c) + s closes earlier and falls through to false.
						if (Brackets.FindClosing(expression, index) == expression.Length - 1) {
							return true;
						}
					}
				}
			}
		}

		return false;
	}

	private static void RemoveOuterParentheses(ref string expression) {
		// Strips layers until the text is no longer fully parenthesized. For example, ((x))
		// becomes (x) and then x. For a C++ target, a leading '*' and spaces are also dropped
		// after each layer, so (*p) becomes p.
		while (Code_Conversion_Core.ExpressionScanner.IsFullyParenthesized(expression)) {
			//remove outer parentheses
			expression = expression.Substring(1, expression.Length - 2).Trim();
			//remove pointer dereference
			if (AppCore.TargetIsCpp && TextUtil.StartsWithChar(expression, '*')) {
				expression = expression.TrimStart('*', ' ');
			}
		}
	}

	/// <summary>
	/// This expects a non-empty expression, because the first character is read without a length
	/// check. With skipOperatorChecks set, the operator scans are skipped but the boolean literal
	/// test at the end still runs.
	/// </summary>
	private static bool IsBooleanExpression(string expression, bool skipOperatorChecks) {
		// A leading '!' is taken as a negation, so the whole value is boolean without further
		// scanning.
		if (expression[0] == '!') {
			return true;
		}

		if (AppCore.SourceIsVB) {
			// If(IsNothing(text), "Default", MyClass.getDefaultText());
			if (TextUtil.StartsWithOrdinal(expression, "IsNothing(") || TextUtil.StartsWithOrdinal(expression, "IsDBNull(") || TextUtil.StartsWithOrdinal(expression, "IsNumeric(") || TextUtil.StartsWithOrdinal(expression, "IsError(") || TextUtil.StartsWithOrdinal(expression, "IsDate(") || TextUtil.StartsWithOrdinal(expression, "IsArray(") || TextUtil.StartsWithOrdinal(expression, "IsReference(")) {
				return true;
			}
		}

		if (!skipOperatorChecks) {
			if (AppCore.EitherSideIsVB && TextUtil.StartsWithOrdinal(expression, "TypeOf ")) {
				return true;
			}
			if (AppCore.EitherSideIsCSharp || AppCore.TargetIsPython) {
				int index = -1;
				// Each scan below uses the same loop shape. The loop stops when no match is found
				// or when the match is at position 0. A match counts only if it is not inside
				// round brackets. It is also skipped when a '?' follows it outside round brackets,
				// because then the match is the condition of a ternary and the ternary's value is
				// a branch.
				while ((index = TextScanner.IndexOfCode(expression, "is", index + 1, true)) > 0) {
					if (index < expression.Length - 1) {
						int nextIndex = expression.IndexOf('?', index + 1);
						if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
							if (!Brackets.IsInside(expression, index, BracketType.Round)) {
								if (AppCore.TargetIsPython) {
									// For TargetIsPython a later "else" means the match is in the condition
									// of an "a if cond else b" form, so the value is a branch
									// rather than a bool.
									if (TextScanner.IndexOfWord(expression, "else", index, true) == -1) {
										return true;
									}
								}
								else {
									return true;
								}
							}
						}
					}
				}
			}
			// return foo instanceof Reader;
			if (AppCore.EitherSideIsJava) {
				int index = -1;
				// Java's instanceof follows the same rules as C#'s is above.
				while ((index = TextScanner.IndexOfCode(expression, "instanceof", index + 1, true)) > 0) {
					if (index < expression.Length - 1) {
						int nextIndex = expression.IndexOf('?', index + 1);
						if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
							if (!Brackets.IsInside(expression, index, BracketType.Round)) {
								return true;
							}
						}
					}
				}
			}
			// if not isinstance(value, int):
			if (AppCore.TargetIsPython && TextUtil.StartsWithOrdinal(expression, "isinstance(")) {
				return true;
			}
			// if myvar is not null then
			// if myvar is @not null then		
			if (AppCore.CSharpToVB) {
				int index = -1;
				// For CSharpToVB the pattern text carries the '@not' form, and the else branch
				// that scans "is not" is not used in that mode.
				while ((index = TextScanner.IndexOfCode(expression, "is @not", index + 1, true)) > 0) {
					if (index < expression.Length - 1) {
						int nextIndex = expression.IndexOf('?', index + 1);
						if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
							if (!Brackets.IsInside(expression, index, BracketType.Round)) {
								return true;
							}
						}
					}
				}
			}
			else if (AppCore.EitherSideIsCSharp || AppCore.TargetIsPython) {
				int index = -1;
				while ((index = TextScanner.IndexOfCode(expression, "is not", index + 1, true)) > 0) {
					if (index < expression.Length - 1) {
						int nextIndex = expression.IndexOf('?', index + 1);
						if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
							if (!Brackets.IsInside(expression, index, BracketType.Round)) {
								if (AppCore.TargetIsPython) {
									if (TextScanner.IndexOfWord(expression, "else", index, true) == -1) {
										return true;
									}
								}
								else {
									return true;
								}
							}
						}
					}
				}
			}

			if (AppCore.TargetIsPython) {
				int index = -1;
				// For a Python target, a top-level "in" is a membership test. It counts only when
				// no "else" follows it, since a later "else" would make it part of a conditional
				// expression.
				while ((index = TextScanner.IndexOfCode(expression, "in", index + 1, true)) > 0) {
					if (index < expression.Length - 1) {
						int nextIndex = expression.IndexOf('?', index + 1);
						if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
							if (!Brackets.IsInside(expression, index, BracketType.Round) && TextScanner.IndexOfWord(expression, "else", index, true) == -1) {
								return true;
							}
						}
					}
				}
			}

			if (AppCore.EitherSideIsVB) {
				{
					int index = -1;
					// VB's Is and IsNot reference comparisons are scanned in two separate blocks
					// with identical rules.
					while ((index = TextScanner.IndexOfCode(expression, "Is", index + 1, true)) > 0) {
						if (index < expression.Length - 1) {
							int nextIndex = expression.IndexOf('?', index + 1);
							if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
								if (!Brackets.IsInside(expression, index, BracketType.Round)) {
									return true;
								}
							}
						}
					}
				}
				{
					int index = -1;
					while ((index = TextScanner.IndexOfCode(expression, "IsNot", index + 1, true)) > 0) {
						if (index < expression.Length - 1) {
							int nextIndex = expression.IndexOf('?', index + 1);
							if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
								if (!Brackets.IsInside(expression, index, BracketType.Round)) {
									return true;
								}
							}
						}
					}
				}
			}

			if (AppCore.SourceIsVB) {
				//VB.NET uses the single '=' operator for comparing
				int index = -1;
				while ((index = TextScanner.IndexOfCode(expression, '=', index + 1)) > 0) {
					// Because index is above 0, index - 1 is a valid position. An '=' preceded by
					// ':' (a VB named argument such as name:=value) or followed by '>' is not a
					// comparison.
					if (index < expression.Length - 1 && expression[index - 1] != ':' && expression[index + 1] != '>') {
						int nextIndex = expression.IndexOf('?', index + 1);
						if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
							//example: Dim x As New Integer() {1 = 3, 4, 6}
							if (!Brackets.IsInside(expression, index, BracketType.Round) && !Brackets.IsInside(expression, index, BracketType.Curly)) {
								return true;
							}
						}
					}
				}
			}
			else {
				int index = -1;
				// For sources other than VB, the comparison operators are == and !=, scanned with
				// the shared rules.
				while ((index = TextScanner.IndexOfCode(expression, "==", index + 1, true)) > 0) {
					if (index < expression.Length - 1) {
						int nextIndex = expression.IndexOf('?', index + 1);
						if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
							if (!Brackets.IsInside(expression, index, BracketType.Round)) {
								return true;
							}
						}
					}
				}

				index = -1;
				while ((index = TextScanner.IndexOfCode(expression, "!=", index + 1, true)) > 0) {
					if (index < expression.Length - 1) {
						int nextIndex = expression.IndexOf('?', index + 1);
						if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
							if (!Brackets.IsInside(expression, index, BracketType.Round)) {
								return true;
							}
						}
					}
				}
			}

			{
				int index = -1;
				// A '<' directly followed by another '<' is a shift. The extra increment skips the
				// second '<' so it is not read again as a comparison.
				while ((index = TextScanner.IndexOfCode(expression, '<', index + 1)) > 0) {
					if (index < expression.Length - 1) {
						if (expression[index + 1] == '<') {
							index++;
						}
						else {
							int nextIndex = expression.IndexOf('?', index + 1);
							if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
								// A '<' is counted only when FindClosingAngle finds no partner for
								// it. A '<' that pairs with a later '>', as in a type argument
								// list, is not a comparison.
								if (!Brackets.IsInside(expression, index, BracketType.Round) && Brackets.FindClosingAngle(expression, index) == -1) {
									return true;
								}
							}
						}
					}
				}
			}
			{
				int index = -1;
				while ((index = TextScanner.IndexOfCode(expression, '>', index + 1)) > 0) {
					if (index < expression.Length - 1) {
						if (expression[index + 1] == '>') {
							index++;
						}
						else if (expression[index - 1] != '=' && expression[index - 1] != '-') {
							int nextIndex = expression.IndexOf('?', index + 1);
							if (nextIndex <= -1 || Brackets.IsInside(expression, nextIndex, BracketType.Round)) {
								if (!Brackets.IsInside(expression, index, BracketType.Round) && Brackets.FindOpeningAngle(expression, index) == -1) {
									return true;
								}
							}
						}
					}
				}
			}
		}

		// This runs even when skipOperatorChecks is set, so a plain true or false literal is
		// always recognised.
		if (TextScanner.IsBooleanLiteral(expression)) {
			return true;
		}

		return false;
	}

	private static bool IsBooleanMethodCall(string expression) {
		// An empty expression has no characters to index, so it returns false before any position
		// is read.
		if (expression.Length == 0) {
			return false;
		}

		if (AppCore.TargetIsCpp) {
			//Convert pointer member access
			expression = expression.Replace("->", ".");
		}

		if (expression.IndexOf('.') == -1) {
			// Without a '.' there is no member access, so neither a method call nor a property can
			// match.
			return false;
		}

		if (expression[expression.Length - 1] == ')') {
			var lastLeftParenthesis = Brackets.FindOpening(expression, expression.Length - 1);
			// Only a call whose text from GetContents between the last '(' and the closing ')' is
			// non-empty is checked here. For example, x.Contains(y) qualifies.
			if (lastLeftParenthesis > -1 && Brackets.GetContents(expression, lastLeftParenthesis, expression.Length - 1).Length > 0) {
				var beforeLeftParenthesis = expression.Substring(0, lastLeftParenthesis).TrimEnd();
				// The first BoolMethods entry that matches returns true. For example,
				// a.b.Contains(x) gives beforeLeftParenthesis a.b.Contains, which ends with
				// ".Contains".
				foreach (var method in BoolMethods) {
					if (AppCore.SourceIsVB) {
						// The SourceIsVB mode uses SyntaxMatcher for the name match, and the other
						// modes use a plain suffix test.
						if (!TextScanner.EndsWithTokenAt(beforeLeftParenthesis, beforeLeftParenthesis.Length - 1, "." + method, false, false)) {
							continue;
						}
						return true;
					}
					else if (TextUtil.EndsWithOrdinal(beforeLeftParenthesis, "." + method)) {
						return true;
					}
				}
			}
		}
		else {
			// An expression that does not end in ')' is checked as a property read against
			// BoolProperties, as in form.Enabled.
			foreach (var staticClass in BoolProperties) {
				if (AppCore.SourceIsVB && TextScanner.EndsWithTokenAt(expression, expression.Length - 1, "." + staticClass, false, false) || (!AppCore.SourceIsVB && TextUtil.EndsWithOrdinal(expression, "." + staticClass))) {
					//Make sure it's not a Static field encountered on a Class
					int lastIndex = expression.LastIndexOf('.');
					var objectReference = expression.Substring(0, lastIndex);
					// When the part before the last dot is known to SymbolTable, the member is
					// treated as a static field on that type and not reported as boolean.
					if (!SymbolTable.Current.IsKnownEnum(objectReference)) {
						return true;
					}
				}
			}
		}

		return false;
	}

	public static bool IsStringLiteral(string expression) {
		// Same test as IsCharLiteral, but the whole expression must be one string value.
		if (TryGetExpressionType(expression, out var stringValue, out var before, out var after, false, false) && GetBasicType(stringValue) == BasicType.String && before.Length == 0 && after.Length == 0) {
			return true;
		}
		return false;
	}

	private static bool IsStringCode(string expression) {
		// The checks run from plain literals to mode-specific forms, and the first match returns
		// true.
		if (TextScanner.IsStringLiteral(expression)) {
			return true;
		}

		// For a Python target, a str(...) call always yields a string.
		if (AppCore.TargetIsPython && TextUtil.StartsWithOrdinal(expression, "str(")) {
			return true;
		}

		if (StringExpressions.IsTextBlockOrVerbatimString(expression)) {
			return true;
		}

		if (AppCore.TargetIsCpp && TextUtil.EndsWithChar(expression, ')')) {
			// '::' is replaced with '.' so std::string(...) and std.string(...) are matched by the
			// same prefix. A trailing ')' is required first.
			if (TextUtil.StartsWithOrdinal(expression.Replace("::", "."), "std.string(") || TextUtil.StartsWithOrdinal(expression.Replace("::", "."), "std.wstring(")) {
				return true;
			}
		}

		if (AppCore.EitherSideIsVB && VisualBasicConstants.Contains(expression)) {
			return true;
		}

		if (AppCore.CSharpToVB) {
			// Each direction checks the nameof spelling of its own side: NameOf( for CSharpToVB
			// and nameof( for VBToCSharp. The call must also span the whole expression, so
			// nameof(x) + y is rejected.
			if (TextUtil.StartsWithOrdinal(expression, "NameOf(")) {
				int index = expression.IndexOf('(');
				if (Brackets.FindClosing(expression, index) == expression.Length - 1) {
					return true;
				}
			}
		}
		else if (AppCore.VBToCSharp) {
			if (TextUtil.StartsWithOrdinal(expression, "nameof(")) {
				int index = expression.IndexOf('(');
				if (Brackets.FindClosing(expression, index) == expression.Length - 1) {
					return true;
				}
			}
		}

		//Catch calls to the string helper class's NewString
		if (TextUtil.EndsWithChar(expression, ')') && TextUtil.StartsWithOrdinal(expression, HelperClasses.StringHelperClassName) && TextUtil.StartsWithOrdinal(expression, HelperClasses.StringHelperClassName + ".NewString(")) {
			return true;
		}

		if (AppCore.SourceIsVB && expression.IndexOf('.') > -1) {
			if (expression.Length > "My.MyApplication".Length && TextUtil.StartsWithOrdinal(expression, "My.MyApplication")) {
				// Only the listed application-info properties are strings. Any other
				// My.MyApplication expression returns false at once and skips the checks that
				// follow.
				switch (expression) {
					case "My.MyApplication.Application.Info.AssemblyName":
					case "My.MyApplication.Application.Info.CompanyName":
					case "My.MyApplication.Application.Info.Description":
					case "My.MyApplication.Application.Info.ProductName":
					case "My.MyApplication.Application.Info.Copyright":
					case "My.MyApplication.Application.Info.Trademark":
					case "My.MyApplication.Application.Info.DirectoryPath":
					case "My.MyApplication.Application.Info.StackTrace":
					case "My.MyApplication.Application.Info.Title":
						return true;
					default:
						return false;
				}
			}
			// String methods
			if (expression.Length > "Microsoft.VisualBasic.".Length && TextUtil.StartsWithOrdinal(expression, "Microsoft.VisualBasic.")) {
				if (TextScanner.StartsWithTokenAt(expression, 0, "Microsoft.VisualBasic.Strings.", false, false)) {
					// The text after the Strings prefix is read as a name. For example,
					// Microsoft.VisualBasic.Strings.Left(s, 3) leaves Left(s, 3), and the name
					// read from it is matched against the string-returning functions.
					string methodCalled = expression.Substring("Microsoft.VisualBasic.Strings.".Length);
					string IDofMethod = Scanner.ReadName(methodCalled, 0);
					switch (IDofMethod) {
						case "Left":
						case "Trim":
						case "Right":
						case "RTrim":
						case "LTrim":
						case "LCase":
						case "UCase":
						case "Mid":
						return true;
					}
				}
				// Vb.NET constants
				else if (TextScanner.StartsWithTokenAt(expression, 0, "Microsoft.VisualBasic.ControlChars.", false, false)) {
					// Only CrLf and NewLine among the ControlChars are strings. IsCharExpression
					// treats the other ControlChars members as chars.
					if (string.Equals(expression, "Microsoft.VisualBasic.ControlChars.CrLf", StringComparison.OrdinalIgnoreCase) || string.Equals(expression, "Microsoft.VisualBasic.ControlChars.NewLine", StringComparison.OrdinalIgnoreCase)) {
						return true;
					}
				}
				else if (TextScanner.StartsWithTokenAt(expression, 0, "Microsoft.VisualBasic.Constants.", false, false)) {
					// These Constants members are compared without regard to case, and each listed
					// one counts as a string.
					if (string.Equals(expression, "Microsoft.VisualBasic.Constants.vbCrLf", StringComparison.OrdinalIgnoreCase) || string.Equals(expression, "Microsoft.VisualBasic.Constants.vbNewLine", StringComparison.OrdinalIgnoreCase) || string.Equals(expression, "Microsoft.VisualBasic.Constants.vbLf", StringComparison.OrdinalIgnoreCase) || string.Equals(expression, "Microsoft.VisualBasic.Constants.vbCr", StringComparison.OrdinalIgnoreCase) || string.Equals(expression, "Microsoft.VisualBasic.Constants.vbFormFeed", StringComparison.OrdinalIgnoreCase) || string.Equals(expression, "Microsoft.VisualBasic.Constants.vbBack", StringComparison.OrdinalIgnoreCase) || string.Equals(expression, "Microsoft.VisualBasic.Constants.vbNullChar", StringComparison.OrdinalIgnoreCase) || string.Equals(expression, "Microsoft.VisualBasic.Constants.vbTab", StringComparison.OrdinalIgnoreCase) || string.Equals(expression, "Microsoft.VisualBasic.Constants.vbVerticalTab", StringComparison.OrdinalIgnoreCase)) {
						return true;
					}
				}
			}
		}

		return false;
	}
}
