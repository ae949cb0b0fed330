/*
 * Collects the distinct rectangular array shapes met during a conversion and emits a support class
 * with one factory method per shape. AddArrayType records each shape in a static dictionary that
 * lives until Clear is called. SupportClass then writes the header and a class wrapper, chosen by
 * AppCore.JavaToCSharp or JavaToCpp, and asks each recorded ArrayType for its method text in
 * dictionary order. Call sites use GetMethodName to produce the same names that the emitted
 * methods declare.
 */
using System.Collections.Generic;

internal static class RectangularArrayHelper
{
	public static void Clear()
	{
		arrayTypes.Clear();
	}
	public static void AddArrayType(string typeName, string genericConstraint, IReadOnlyList<string> sizes)
	{
		// The notification runs before the key check, so it fires even when the shape is already
		// registered.
		Copyright.NotifyItemAdded(HelperClassType.RectangularArrays);

		// The key ignores the constraint text and uses only whether one exists. For example, "int"
		// with no constraint and two sizes gives "int2", and "T" with a constraint gives
		// "TGeneric2". TryAdd keeps the first entry for a key and ignores later ones.
		// genericConstraint must not be null, because Length is read.
		string key = typeName + (genericConstraint.Length > 0 ? "Generic" : "") + sizes.Count.ToString();

		arrayTypes.TryAdd(key, new ArrayType(typeName, genericConstraint, sizes.Count));
	}

	public static string ClassName
	{
		get
		{
			return "RectangularArrays";
		}
	}

	public static string FileName
	{
		get
		{
			if (AppCore.JavaToCpp)
			{
				return "contoso_rectangular_arrays.h";
			}
			else
			{
				return "ContosoRectangularArrays" + AppCore.CodeFileExtension;
			}
		}
	}

	public static string GetMethodName(string typeName)
	{
		// Each dotted segment is trimmed and passed through UpperCaseFirst separately before the
		// pieces are joined, so qualified names produce one identifier with no dots.
		if (typeName.IndexOf('.') > -1)
		{
			string[] names = TextScanner.SplitTopLevel(typeName, '.', false);
			typeName = "";
			for (int i = 0; i < names.Length; i++)
			{
				typeName += TextScanner.UpperCaseFirst(names[i].Trim());
			}
		}
		else
		{
			typeName = TextScanner.UpperCaseFirst(typeName);
		}

		// For a name without dots, such as "int", the result is "Rectangular" +
		// UpperCaseFirst("int") + "Array".
		return "Rectangular" + typeName + "Array";
	}

	/// <summary>
	/// Every header line starts with TargetLanguage.CommentPrefix and ends in CRLF except the last,
	/// so SupportClass adds "\r\n" before the class declaration.
	/// </summary>
	static string Header => TargetLanguage.CommentPrefix + " ----------------------------------------------------------------------------------------\r\n" + TargetLanguage.CommentPrefix + " Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore.ProductName) + " LorriVik, Inc.\r\n" + TargetLanguage.CommentPrefix + " This class can be used by anyone provided that the copyright notice remains intact.\r\n" + TargetLanguage.CommentPrefix + "\r\n" + TargetLanguage.CommentPrefix + " This class includes methods to convert Java rectangular arrays (jagged arrays\r\n" + TargetLanguage.CommentPrefix + " with inner arrays of the same length).\r\n" + TargetLanguage.CommentPrefix + " ----------------------------------------------------------------------------------------";

	public static string SupportClass
	{
		get
		{
			// With no registered shapes, no header or class is produced at all.
			if (arrayTypes.Count > 0)
			{
				string supportClass = "";
				supportClass += Header;

				if (AppCore.JavaToCSharp) // C#
				{
					supportClass += "\r\ninternal static class " + ClassName + "\r\n{";
				}
				else if (AppCore.JavaToCpp) // C++
				{
					supportClass += "\r\nclass ";
					supportClass += ClassName + "\r\n{";
					supportClass += "\r\npublic:";
				}

				// The first method follows the opening brace directly. Each later method is
				// preceded by one extra CRLF, which leaves a blank line between methods.
				bool blankLineNeeded = false;
				foreach (string key in arrayTypes.Keys)
				{
					if (blankLineNeeded)
					{
						supportClass += "\r\n";
					}
					else
					{
						blankLineNeeded = true;
					}

					supportClass += "\r\n" + arrayTypes[key].GetMethodCode();
				}

				if (AppCore.JavaToCSharp) // C#
				{
					supportClass += "\r\n}";
				}
				else if (AppCore.JavaToCpp) // C++
				{
					supportClass += "\r\n};";
				}

				return supportClass;
			}
			else
			{
				return "";
			}
		}
	}

	private static readonly Dictionary<string, ArrayType> arrayTypes = new Dictionary<string, ArrayType>();

	/// <summary>
	/// Describes one registered shape, an element type name, whether it is generic, and its
	/// dimension count, and renders its factory method.
	/// </summary>
	private sealed class ArrayType
	{
		private readonly string typeName;
		private readonly string genericConstraint;
		private readonly int dimensionCount;
		private readonly bool omitExtraPointer;

		public ArrayType(string typeName, string genericConstraint, int dimensionCount)
		{
			this.typeName = typeName;
			this.genericConstraint = genericConstraint;
			this.dimensionCount = dimensionCount;
			// In C++ the leaves of a value type's array are its values; those of other types are pointers.
			this.omitExtraPointer = ExpressionTypes.IsPrimitiveValueType(typeName);
		}

		public string GetMethodCode()
		{
			// Here genericConstraint becomes either "<T>" or empty. In C#, "<T>" is also appended
			// to the method name. In C++, it only feeds typeName and the template line.
			string genericConstraint = this.genericConstraint.Length > 0 ? "<T>" : "";
			string typeName = this.typeName + genericConstraint;
			int dimensions = dimensionCount;

			string result = "";
			string cppCoreType = "";
			if (AppCore.JavaToCSharp) // C#
			{
				// For example, "int" with two dimensions gives the C# signature "public static
				// int[][] RectangularIntArray(int size1, int size2)", assuming UpperCaseFirst
				// capitalises the first letter.
				cppCoreType = typeName + TextScanner.Repeat(dimensions, "[]");
				result = CodeStyle.Indent + "public static " + cppCoreType;
				result += " " + RectangularArrayHelper.GetMethodName(this.typeName) + genericConstraint + "(";
			}
			else if (AppCore.JavaToCpp) // C++
			{
				// For "int" with two dimensions this gives "int**". For a non-primitive type it
				// gives one more star, such as "Foo***", because the leaves hold pointers.
				if (omitExtraPointer)
				{
					cppCoreType = typeName + TextScanner.Repeat(dimensions, "*");
				}
				else
				{
					cppCoreType = typeName + TextScanner.Repeat(1 + dimensions, "*");
				}

				if (genericConstraint.Length > 0)
				{
					result = CodeStyle.Indent + "template<typename T>\r\n";
				}

				result += CodeStyle.Indent + "static " + cppCoreType;
				result += " " + RectangularArrayHelper.GetMethodName(this.typeName) + "(";
			}

			for (int dimension = 1; dimension <= dimensions; dimension++)
			{
				if (dimension > 1)
				{
					result += ", ";
				}

				result += "int size" + dimension.ToString();
			}

			result += ")";

			result += "\r\n" + CodeStyle.Indent + "{";
			string newArrayName = "newArray";

			string extraIndent = "";
			// Each level allocates its arrays inside loops over all outer indexes. For two C#
			// dimensions, dimension 1 declares "newArray = new int[size1][];" and opens a loop
			// over array1. Dimension 2 then assigns "newArray[array1] = new int[size2];".
			// extraIndent grows by one indent for levels 1 and 2 and by two indents for deeper
			// levels, which leaves room for the if blocks.
			for (int dimension = 1; dimension <= dimensions; dimension++)
			{
				if (dimension == 1 || dimension == 2)
				{
					extraIndent += CodeStyle.Indent;
				}
				else
				{
					extraIndent += TextScanner.Repeat(2, CodeStyle.Indent);
				}

				string arrayIndexVarName = "array" + dimension.ToString();
				string currentSizeVarName = "size" + dimension.ToString();

				if (AppCore.JavaToCSharp) // C#
				{
					if (dimension == 1)
					{
						result += "\r\n" + CodeStyle.Indent + CodeStyle.Indent + cppCoreType + " " + newArrayName;
					}
					else
					{
						string numArrayElements = "";
						for (int j = 1; j < dimension; j++)
						{
							numArrayElements += "[array" + j.ToString() + "]";
						}

						result += "\r\n" + extraIndent + CodeStyle.Indent + newArrayName + numArrayElements;
					}

					result += " = new " + typeName + "[" + currentSizeVarName + "]" + TextScanner.Repeat(dimensions - dimension, "[]") + ";";
				}
				else if (AppCore.JavaToCpp) // C++
				{
					if (dimension == 1)
					{
						result += "\r\n" + CodeStyle.Indent + CodeStyle.Indent + cppCoreType + " " + newArrayName;
					}
					else
					{
						string numArrayElements = "";
						for (int j = 1; j < dimension; j++)
						{
							numArrayElements += "[array" + j.ToString() + "]";
						}

						result += "\r\n" + extraIndent + CodeStyle.Indent + newArrayName + numArrayElements;
					}

					if (omitExtraPointer)
					{
						result += " = new " + typeName + TextScanner.Repeat(dimensions - dimension, "*") + "[" + currentSizeVarName + "]";
					}
					else
					{
						result += " = new " + typeName + TextScanner.Repeat(1 + dimensions - dimension, "*") + "[" + currentSizeVarName + "]";
					}

					// The innermost allocation gets "{}" so that C++ value-initialises the leaf
					// elements.
					if (dimension == dimensions)
					{
						result += " {}";
					}

					result += ";";
				}

				if (dimension < dimensions)
				{
					string indent;
					if (dimension + 1 > 2)
					{
						indent = extraIndent + CodeStyle.Indent + CodeStyle.Indent;
					}
					else
					{
						indent = extraIndent + CodeStyle.Indent;
					}
					string nextSizeVarName = "size" + (dimension + 1).ToString();
					// From the third size onward, the loop is wrapped in "if (sizeN > -1)". A
					// negative deeper size therefore leaves that level and all deeper levels
					// unallocated. size2 is never guarded.
					if (dimension + 1 > 2)
					{
						result += "\r\n" + extraIndent + CodeStyle.Indent + "if (" + nextSizeVarName + " > -1)";
						result += "\r\n" + extraIndent + CodeStyle.Indent + "{";
					}
					result += "\r\n" + indent + "for (int " + arrayIndexVarName + " = 0; " + arrayIndexVarName + " < " + currentSizeVarName + "; " + arrayIndexVarName + "++)";
					result += "\r\n" + indent + "{";
				}
			}

			// Closes the dims-1 loops opened above, removing indentation in the amounts it was
			// added. Each level above 2 also closes its if block. The Length checks stop Substring
			// from throwing when extraIndent is already short.
			for (int dimension = dimensions; dimension > 1; dimension--)
			{
				if (dimension == 2)
				{
					if (extraIndent.Length >= CodeStyle.Indent.Length)
					{
						extraIndent = extraIndent.Substring(CodeStyle.Indent.Length);
					}
				}
				else
				{
					if (extraIndent.Length >= CodeStyle.Indent.Length * 2)
					{
						extraIndent = extraIndent.Substring(CodeStyle.Indent.Length * 2);
					}
				}

				string indent;
				if (dimension > 2)
				{
					indent = extraIndent + CodeStyle.Indent + CodeStyle.Indent;
				}
				else
				{
					indent = extraIndent + CodeStyle.Indent;
				}

				result += "\r\n" + indent + "}";

				if (dimension > 2)
				{
					result += "\r\n" + extraIndent + CodeStyle.Indent + "}";
				}
			}

			result += "\r\n";

			// The blank line before the return comes from the CRLF emitted just above.
			result += "\r\n" + CodeStyle.Indent + CodeStyle.Indent + "return " + newArrayName + ";";

			result += "\r\n" + CodeStyle.Indent + "}";

			return result;
		}
	}

}
