internal static partial class ExpressionTypes
{
	/// <summary>
	/// Maps a BasicType to how that type is spelled in the target language; the final else of each
	/// case covers every language not named there. Kinds without a case, such as None, yield an
	/// empty string.
	/// </summary>
	private static string GetStyledTypeName(BasicType kind, CodeLanguage language)
	{
		switch (kind)
		{
			case BasicType.Int:
				if (language == CodeLanguage.VBCode)
					return "Integer";
				else
					return "int";
			// For Long only C++ gets a distinct spelling, "long long"; every other non-VB language
			// gets "long".
			case BasicType.Long:
				if (language == CodeLanguage.VBCode)
					return "Long";
				else if (language == CodeLanguage.CPlusCode)
					return "long long";
				else
					return "long";
			case BasicType.Short:
				if (language == CodeLanguage.VBCode)
					return "Short";
				else
					return "short";
			case BasicType.Byte:
				if (language == CodeLanguage.VBCode)
					return "Byte";
				else if (language == CodeLanguage.JavaCode)
					return "byte";
				else if (language == CodeLanguage.CPlusCode)
					return "unsigned char";
				else
					return "byte";
			case BasicType.SByte:
				if (language == CodeLanguage.VBCode)
					return "SByte";
				else if (language == CodeLanguage.JavaCode)
					return "sbyte";
				else if (language == CodeLanguage.CPlusCode)
					return "signed char";
				else
					return "sbyte";
			case BasicType.Double:
				if (language == CodeLanguage.VBCode)
					return "Double";
				else
					return "double";
			case BasicType.Float:
				if (language == CodeLanguage.VBCode)
					return "Single";
				else
					return "float";
			// VB and C++ share "Decimal", while Java gets the fully qualified BigDecimal class
			// name.
			case BasicType.Decimal:
				if (language == CodeLanguage.VBCode || language == CodeLanguage.CPlusCode)
					return "Decimal";
				else if (language == CodeLanguage.JavaCode)
					return "java.math.BigDecimal";
				else
					return "decimal";
			case BasicType.Char:
				if (language == CodeLanguage.VBCode)
					return "Char";
				else if (language == CodeLanguage.CPlusCode)
					return "wchar_t";
				else
					return "char";
			// String is tested against C# first and falls to "String" for any language not listed,
			// including VB and Java.
			case BasicType.String:
				if (language == CodeLanguage.CSharpCode)
					return "string";
				else if (language == CodeLanguage.CPlusCode)
					return "std::wstring";
				else if (language == CodeLanguage.PythonCode)
				{
					// The Python name for String depends on AppCore.CppToPython alone. Every other kind
					// falls through to the generic branches for Python.
					if (AppCore.CppToPython)
						return "str";
					else
						return "String";
				}
				else if (language == CodeLanguage.FooCode)
					return "string";
				else
					return "String";
			case BasicType.Boolean:
				if (language == CodeLanguage.VBCode)
					return "Boolean";
				else if (language == CodeLanguage.JavaCode)
					return "boolean";
				else
					return "bool";
			// Date is qualified with System only for C# and VB; C++, Python and any other language
			// get the bare "DateTime".
			case BasicType.Date:
				if (language == CodeLanguage.JavaCode)
					return "java.time.LocalDateTime";
				else if (language == CodeLanguage.CSharpCode)
					return "System.DateTime";
				else if (language == CodeLanguage.VBCode)
					return "System.DateTime";
				else
					return "DateTime";
			case BasicType.Object:
				if (language == CodeLanguage.CSharpCode)
					return "object";
				else if (language == CodeLanguage.PythonCode)
					return "object";
				else
					return "Object";
			case BasicType.UnsignedInt:
				if (language == CodeLanguage.VBCode)
					return "UInteger";
				else if (language == CodeLanguage.JavaCode)
					return "uint";
				else if (language == CodeLanguage.CPlusCode)
					return "unsigned int";
				else
					return "uint";
			case BasicType.UnsignedLong:
				if (language == CodeLanguage.VBCode)
					return "ULong";
				else if (language == CodeLanguage.JavaCode)
					return "ulong";
				else if (language == CodeLanguage.CPlusCode)
					return "unsigned long long";
				else
					return "ulong";
			case BasicType.UnsignedShort:
				if (language == CodeLanguage.VBCode)
					return "UShort";
				else if (language == CodeLanguage.JavaCode)
					return "ushort";
				else if (language == CodeLanguage.CPlusCode)
					return "unsigned short";
				else
					return "ushort";
			// The pointer-sized kinds ignore the language and return the System-qualified .NET
			// name.
			case BasicType.IntPtr:
				return "System.IntPtr";
			case BasicType.UIntPtr:
				return "System.UIntPtr";
			default:
				return "";
		}
	}

	/// <summary>
	/// Picks the kind of a numeric literal by a fixed cascade: an exponent form or a dot means
	/// Double, and after that the value comparisons choose Double, UnsignedLong, Long or Int, in
	/// that order.
	/// </summary>
	private static BasicType GetNumericLiteralKind(string literal)
	{
		if (NumericText.IsExponentLiteral(literal))
			return BasicType.Double;

		if (literal.IndexOf('.') > -1)
			return BasicType.Double;

		// When the text reads larger as a double than as a ulong, the literal is classed as Double
		// before any integer test runs.
		if (NumericText.ToDouble(literal) > NumericText.ToULong(literal))
			return BasicType.Double;

		// A positive ulong reading paired with a zero long reading selects UnsignedLong; this test
		// comes before the Long test, which would otherwise compare against that zero.
		if (NumericText.ToULong(literal) > 0 && NumericText.ToLong(literal) == 0)
			return BasicType.UnsignedLong;

		// If the helpers read "5" as 5 in every width, none of the earlier tests pass and this
		// comparison is false too, so the result is Int.
		if (NumericText.ToLong(literal) > NumericText.ToInt(literal))
			return BasicType.Long;

		return BasicType.Int;
	}

	/// <summary>
	/// Returns the core type name found by TryGetExpressionType, or an empty string when that
	/// fails; any text after the core is discarded, option is passed through, and the last flag is
	/// always false.
	/// </summary>
	public static string GetExpressionTypeName(string expression, bool option = false)
	{
		if (TryGetExpressionType(expression, out string core, out _, out _, option, false))
			return core;
		return "";
	}

	public static BasicType GetTypeFromExpression(string expression)
	{
		// An empty expression returns None without calling the parser.
		if (expression.Length == 0)
			return BasicType.None;

		// Succeeds only when the whole expression is consumed; if any text follows the core, the
		// result is None even though a core was found.
		if (TryGetExpressionType(expression, out string c, out string _, out string next, false, false) && next.Length == 0)
			return GetBasicType(c);

		return BasicType.None;
	}

	/// <summary>
	/// This one doesn't check what is left after the core. When the split fails, GetBasicType gets "".
	/// </summary>
	public static BasicType GetExpressionKind(string expression)
	{
		return GetBasicType(GetExpressionTypeName(expression));
	}

	/// <summary>
	/// Checks member forms in a fixed order: boolean method call, then string member, then the
	/// general member-call lookup. The first match decides, so an expression that passes both of
	/// the first two checks is Boolean.
	/// </summary>
	private static BasicType GetMemberExpressionKind(string literal)
	{
		if (literal.Length == 0)
			return BasicType.None;

		if (IsBooleanMethodCall(literal))
			return BasicType.Boolean;
		if (IsStringMemberExpression(literal))
			return BasicType.String;
		if (TryGetMemberCallKind(literal, out BasicType x))
			return x;

		return BasicType.None;
	}

	/// <summary>
	/// Infers a kind from the expression's surface form. Tests run in order and the first match
	/// returns, so boolean, string and char shapes win over numeric parsing, and the Math and
	/// type-name families are consulted only when those fail. None means no shape matched.
	/// </summary>
	private static BasicType GetKindFromShape(string expression, bool option)
	{
		if (IsBooleanExpression(expression, option))
			return BasicType.Boolean;
		if (IsStringCode(expression))
			return BasicType.String;
		if (IsCharExpression(expression))
			return BasicType.Char;
		// kind must start as None because it is passed by ref and is the value returned when the
		// numeric parser succeeds.
		BasicType kind = BasicType.None;
		if (TryGetNumericExpressionKind(expression, option, ref kind, out BasicType _))
			return kind;

		// When the parser accepts the text but reports None, GetNumericLiteralKind picks the kind from the text
		// itself.
		if (NumericText.TryGetLiteralKind(expression, out BasicType num1))
		{
			if (num1 != BasicType.None)
				return num1;
			return GetNumericLiteralKind(expression);
		}

		// Only the four exact IntPtr and UIntPtr names are recognized; any other name ending in
		// ".Zero" falls through to the later checks.
		if (UsesDotNetFramework && expression.IndexOf('.') > 0 && TextUtil.EndsWithOrdinal(expression, ".Zero"))
		{
			if (expression == "IntPtr.Zero" || expression == "System.IntPtr.Zero")
				return BasicType.IntPtr;
			else if (expression == "UIntPtr.Zero" || expression == "System.UIntPtr.Zero")
				return BasicType.UIntPtr;
		}

		// The position FindClosing returns for the opening parenthesis must be the last index. For
		// "math.pow(2,3)", which has length 13, that is 12.
		if (AppCore.TargetIsPython && expression.IndexOf('.') > -1 && TextUtil.StartsWithOrdinal(expression, "math.pow("))
		{
			int from = expression.IndexOf('(');
			if (Brackets.FindClosing(expression, from) == expression.Length - 1)
				return BasicType.Double;
		}

		// Each family is tried in turn: Double, Float, Decimal, then the integer families. The
		// first family whose name prefix and member match returns, so a name listed in two
		// families takes the earlier one.
		if (AppCore.SourceIsCSharp || AppCore.SourceIsVB)
		{
			if (expression.IndexOf('.') > -1)
			{
				foreach (string s in DoubleNames)
					if (TextUtil.StartsWithOrdinal(expression, s + "."))
					{
						// E and Pi are matched only as whole expressions, so a longer expression
						// such as one ending in " + 1" does not match here.
						if (expression == s + ".E" || expression == s + ".Pi")
							return BasicType.Double;
						// Only the last character is checked here, not the position from FindClosing as
						// in the Math blocks.
						if (expression.IndexOf('(') > -1 && expression[^1] == ')')
							foreach (string method in StaticSystemMathMethods)
								if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
									return BasicType.Double;
					}

				foreach (string s in FloatNames)
					if (TextUtil.StartsWithOrdinal(expression, s + "."))
					{
						if (expression == s + ".E" || expression == s + ".Pi")
							return BasicType.Float;
						if (expression.IndexOf('(') > -1 && expression[^1] == ')')
							foreach (string method in StaticSystemMathMethods)
								if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
									return BasicType.Float;
					}

				foreach (string s in DecimalNames)
					if (TextUtil.StartsWithOrdinal(expression, s + "."))
					{
						// Decimal accepts One, Zero and MinusOne as constants, and its method
						// calls are checked against FloatCompliantMethods.
						if (expression == s + ".One" || expression == s + ".Zero" || expression == s + ".MinusOne")
							return BasicType.Decimal;
						if (expression.IndexOf('(') > -1 && expression[^1] == ')')
							foreach (string method in FloatCompliantMethods)
								if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
									return BasicType.Decimal;
					}

				// The signed integer families share method table IntegerCompliantMethods. Byte and the unsigned
				// families share UnsignedIntegerCompliantMethods.
				foreach (string s in SByteNames)
					if (TextUtil.StartsWithOrdinal(expression, s + ".") && expression.IndexOf('(') > -1 && expression[^1] == ')')
						foreach (string method in IntegerCompliantMethods)
							if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
								return BasicType.SByte;

				foreach (string s in ShortNames)
					if (TextUtil.StartsWithOrdinal(expression, s + ".") && expression.IndexOf('(') > -1 && expression[^1] == ')')
						foreach (string method in IntegerCompliantMethods)
							if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
								return BasicType.Short;

				foreach (string s in IntNames)
					if (TextUtil.StartsWithOrdinal(expression, s + ".") && expression.IndexOf('(') > -1 && expression[^1] == ')')
						foreach (string method in IntegerCompliantMethods)
							if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
								return BasicType.Int;

				foreach (string s in LongNames)
					if (TextUtil.StartsWithOrdinal(expression, s + ".") && expression.IndexOf('(') > -1 && expression[^1] == ')')
						foreach (string method in IntegerCompliantMethods)
							if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
								return BasicType.Long;

				foreach (string s in ByteNames)
					if (TextUtil.StartsWithOrdinal(expression, s + ".") && expression.IndexOf('(') > -1 && expression[^1] == ')')
						foreach (string method in UnsignedIntegerCompliantMethods)
							if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
								return BasicType.Byte;

				foreach (string s in UShortNames)
					if (TextUtil.StartsWithOrdinal(expression, s + ".") && expression.IndexOf('(') > -1 && expression[^1] == ')')
						foreach (string method in UnsignedIntegerCompliantMethods)
							if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
								return BasicType.UnsignedShort;

				foreach (string s in UIntNames)
					if (TextUtil.StartsWithOrdinal(expression, s + ".") && expression.IndexOf('(') > -1 && expression[^1] == ')')
						foreach (string method in UnsignedIntegerCompliantMethods)
							if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
								return BasicType.UnsignedInt;

				foreach (string s in ULongNames)
					if (TextUtil.StartsWithOrdinal(expression, s + ".") && expression.IndexOf('(') > -1 && expression[^1] == ')')
						foreach (string method in UnsignedIntegerCompliantMethods)
							if (TextUtil.StartsWithOrdinal(expression, s + "." + method + "("))
								return BasicType.UnsignedLong;
			}
		}

		// For a listed Math method whose closing parenthesis is the last character, the kind is
		// that of its first top-level argument; for Math.M(2.5, n) with M in StaticMethodsInMath,
		// the result is GetExpressionKind("2.5"). Empty argument lists, and calls followed by more
		// text, fall through.
		if (IsDotNetSource && expression.IndexOf('.') > -1)
		{
			if (TextUtil.StartsWithOrdinal(expression, "Math.") || TextUtil.StartsWithOrdinal(expression, "System.Math."))
			{
				if (expression == "Math.E" || expression == "System.Math.E" || expression == "Math.PI" || expression == "System.Math.PI")
					return BasicType.Double;

				if (expression.IndexOf('(') > -1 && expression[^1] == ')')
					foreach (string s in StaticMethodsInMath)
						if (TextUtil.StartsWithOrdinal(expression, "Math." + s + "(") || TextUtil.StartsWithOrdinal(expression, "System.Math." + s + "("))
						{
							int from = expression.IndexOf('(');
							int to = Brackets.FindClosing(expression, from);
							if (to == expression.Length - 1)
							{
								string s2 = Brackets.GetContents(expression, from, to);
								if (s2.Length > 0)
								{
									var list = TextScanner.SplitTopLevel(s2, ',', false);
									// The recursion goes through GetExpressionKind, so trailing
									// text after the first argument's core is not checked.
									return GetExpressionKind(list[0]);
								}
							}
						}
			}
		}

		if (AppCore.SourceIsCSharp || AppCore.SourceIsVB || AppCore.CppToCSharp)
		{
			if (expression.IndexOf('.') > -1)
			{
				// Among MathF calls, Sign and ILogB give Int and SinCos gives None; any other call
				// ending in ")" is taken as Float without checking the method name or the bracket
				// pairing.
				if (TextUtil.StartsWithOrdinal(expression, "MathF.") || TextUtil.StartsWithOrdinal(expression, "System.MathF."))
				{
					if (expression == "MathF.E" || expression == "System.MathF.E" || expression == "MathF.PI" || expression == "System.MathF.PI")
						return BasicType.Float;

					if (expression.IndexOf('(') > -1 && expression[^1] == ')')
					{
						if (TextUtil.StartsWithOrdinal(expression, "MathF.Sign(") || TextUtil.StartsWithOrdinal(expression, "System.MathF.Sign("))
							return BasicType.Int;
						if (TextUtil.StartsWithOrdinal(expression, "MathF.ILogB(") || TextUtil.StartsWithOrdinal(expression, "System.MathF.ILogB("))
							return BasicType.Int;
						if (TextUtil.StartsWithOrdinal(expression, "MathF.SinCos(") || TextUtil.StartsWithOrdinal(expression, "System.MathF.SinCos("))
							return BasicType.None;
						return BasicType.Float;
					}
				}
			}
		}

		// Runs for any source language, so it also catches "Math." forms that the language-gated
		// blocks above did not settle.
		if (expression.IndexOf('.') > -1)
		{
			if (expression == "Math.E" || expression == "Math.PI")
				return BasicType.Double;

			if (expression.IndexOf('(') > -1 && expression[^1] == ')' && TextUtil.StartsWithOrdinal(expression, "Math."))
			{
				// Math.pow is Double only when its closing parenthesis ends the expression;
				// otherwise the loop below may still match it if "pow" is listed in
				// StaticMathMethods.
				if (TextUtil.StartsWithOrdinal(expression, "Math.pow("))
				{
					int from = expression.IndexOf('(');
					if (Brackets.FindClosing(expression, from) == expression.Length - 1)
						return BasicType.Double;
				}
				foreach (string s in StaticMathMethods)
					if (TextUtil.StartsWithOrdinal(expression, "Math." + s + "("))
					{
						// As in the .NET block, the kind comes from the first top-level argument,
						// and only when the matching parenthesis is the last character and the
						// argument list is not empty.
						int from = expression.IndexOf('(');
						int to = Brackets.FindClosing(expression, from);
						if (to == expression.Length - 1)
						{
							string s2 = Brackets.GetContents(expression, from, to);
							if (s2.Length > 0)
							{
								var list = TextScanner.SplitTopLevel(s2, ',', false);
								return GetExpressionKind(list[0]);
							}
						}
					}
			}
		}

		return BasicType.None;
	}

	/// <summary>
	/// Empties the tables. TypeCategoryMap3 and TypeCategoryMap4 are cleared only when AppCore.SourceIsCSharp or AppCore.SourceIsVB
	/// is set; otherwise they keep their contents.
	/// </summary>
	public static void ClearTypeCaches()
	{
		// Both expression-side caches are emptied whatever the source language.
		RightHandSideTypeCache.Clear();
		LeftHandSideTypeCache.Clear();
		if (AppCore.SourceIsCSharp || AppCore.SourceIsVB)
		{
			TypeCategoryMap3.Clear();
			TypeCategoryMap4.Clear();
		}
	}
}
