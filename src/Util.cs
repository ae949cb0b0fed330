/*
 * Builds, reads, removes and rewrites generic type argument lists held as plain text, switching
 * between the angle-bracket form and VB's "(Of ...)" form according to the AppCore language flags.
 * The small readers GetTypeArgumentList, GetTypeArgument and GetElementTypeArgument pull pieces
 * out of a list, and the larger methods are built on them. InferTypeArgumentList matches call
 * arguments against parameter type usages to produce a "<...>" list. TryReplaceTypeParameter
 * substitutes a type parameter using either a type argument list or a qualified name, then splits
 * the result back into name, type arguments and array dimensions. The loops that rewrite text
 * return early once AppCore.ShutDownRequested is set.
 */
using System;
using System.Collections.Generic;

static class Util
{
	/// <summary>
	/// Joins the arguments with ", " and wraps them as "(Of ...)" when VbOutput is set, otherwise
	/// as "&lt;...&gt;". For example ["int", "String"] gives "&lt;int, String&gt;" or "(Of int,
	/// String)"; a null or empty list gives "".
	/// </summary>
	public static string BuildTypeArgumentList(List<string> typeArguments)
	{
		if (typeArguments == null || typeArguments.Count == 0)
			return "";

		string typeArgList;
		if (AppCore.VbOutput)
			typeArgList = "(Of ";
		else
			typeArgList = "<";
		for (int i = 0; i < typeArguments.Count; i++)
		{
			if (i > 0)
				typeArgList += ", ";
			typeArgList += typeArguments[i];
		}

		if (AppCore.VbOutput)
			typeArgList += ")";
		else
			typeArgList += ">";

		return typeArgList;
	}

	//Converts parenthesized array dimensions, e.g. "(,)", to square brackets; lists of type arguments are left as they are
	public static void FixArrayBrackets(ref string dataTypeName)
	{
		// Starts at -1 so the first search begins at index 0, and each later search resumes one
		// past the last '(' found.
		int openBracketPos = -1;
		while ((openBracketPos = TextScanner.IndexOfCode(dataTypeName, '(', openBracketPos + 1)) > -1)
		{
			if (AppCore.ShutDownRequested)
				return;
			int closeBracketPos = Brackets.FindClosing(dataTypeName, openBracketPos);

			//If '(' has a matching ')' and no ", " is found between them:
			if (closeBracketPos > -1 && TextScanner.IndexOfCode(Brackets.GetContents(dataTypeName, openBracketPos, closeBracketPos), ", ", 0, true) < 0)
			{
				// A "( )" whose contents hold ", " is taken as a list and left alone. "(,)"
				// contains "," with no space, so "Integer(,)" becomes "Integer[,]". Replacing
				// single characters keeps the length, so closeBracketPos stays valid after the
				// first replacement.
				dataTypeName = TextUtil.ReplaceCharAt(dataTypeName, openBracketPos, '[');
				dataTypeName = TextUtil.ReplaceCharAt(dataTypeName, closeBracketPos, ']');
			}
		}
	}

	//Infers a method's type argument list from the types of the arguments passed to it
	public static string InferTypeArgumentList(string text, int startPos, int endPos, IReadOnlyList<MethodParameter> parameters)
	{
		// endPos is exclusive, so the call must end with ')'. The arguments are the text between
		// the first '(' at or after startPos and that ')'. An empty argument text yields "".
		if (text[endPos - 1] == ')')
		{
			int openParenPos = text.IndexOf('(', startPos);
			if (openParenPos > -1)
			{
				string arguments = Brackets.GetContents(text, openParenPos, endPos - 1);
				if (arguments.Length > 0)
					return InferTypeArgumentList(arguments, parameters);
			}
		}
		return "";
	}

	public static string InferTypeArgumentList(string arguments, IReadOnlyList<MethodParameter> parameters)
	{
		// If no parameter's type mentions a type argument, there is nothing to infer.
		bool usesTypeArguments = false;
		foreach (MethodParameter parameter in parameters)
		{
			if (parameter.TypeUsage.UsesTypeArguments)
			{
				usesTypeArguments = true;
				break;
			}
		}
		if (!usesTypeArguments)
			return "";

		var inferredTypeArgs = new Dictionary<int, string>();
		string[] argumentTypes;
		// A single argument is used whole; otherwise TextScanner.SplitTopLevel splits the text at
		// ','.
		if (arguments.IndexOf(',') == -1)
			argumentTypes = new string[] { arguments };
		else
			argumentTypes = TextScanner.SplitTopLevel(arguments, ',', false);

		// Holds the largest type-argument position seen, which sets how many entries the final
		// list must have.
		int highestPosition = -1;
		for (int i = 0; i < parameters.Count; i++)
		{
			TypeParameterUsage typeUsage = parameters[i].TypeUsage;
			if (typeUsage.PositionInTypeArguments > -1 || typeUsage.ElementPositionInTypeArguments > -1)
			{
				string typeName, typeArgs, arrayDims;
				// Argument i is paired with parameter i by position. Parameters beyond the
				// argument count, and arguments whose type can't be determined, are skipped.
				if (i < argumentTypes.Length && ExpressionTypes.TryGetExpressionType(argumentTypes[i].Trim(), out typeName, out typeArgs, out arrayDims, false, false))
				{
					if (AppCore.Vb && arrayDims.Length > 0)
						arrayDims = Code_Conversion_Core.ExpressionScanner.RoundToSquareBrackets(arrayDims);

					string elementType;
					// The argument type's own element type argument, e.g. "String" for an argument
					// of type "List<String>". For VB it is converted to angle-bracket form.
					if (typeArgs.Length > 0)
					{
						elementType = GetElementTypeArgument(typeArgs);
						if (AppCore.Vb)
							elementType = ConvertFromVbTypeArgs(elementType);
					}
					else
					{
						elementType = "";
					}

					if (typeUsage.PositionInTypeArguments > -1)
					{
						if (typeUsage.PositionInTypeArguments > highestPosition)
							highestPosition = typeUsage.PositionInTypeArguments;

						// Only the first argument for a position counts. The argument type is
						// rebuilt with its element type, so an argument of type "List<int>" for
						// parameter T gives T = "List<int>".
						if (!inferredTypeArgs.ContainsKey(typeUsage.PositionInTypeArguments))
						{
							string typeArg;
							if (elementType.Length > 0)
								typeArg = typeName + "<" + elementType + ">";
							else
								typeArg = typeName;

							// The argument's array dimensions are kept only when the parameter is
							// not itself declared as an array and Java is not the language.
							// Parameter T with an "int[]" argument gives "int[]", while parameter
							// T[] gives "int".
							if (!AppCore.Java && parameters[i].ArrayDims.Length == 0)
								typeArg += arrayDims;

							inferredTypeArgs.Add(typeUsage.PositionInTypeArguments, typeArg);
						}
					}
					else if (typeUsage.ElementPositionInTypeArguments > -1)
					{
						if (typeUsage.ElementPositionInTypeArguments > highestPosition)
							highestPosition = typeUsage.ElementPositionInTypeArguments;

						// The parameter wraps the type argument, e.g. List<T>, so the argument's
						// element type supplies it. TryAdd keeps the first value. A non-generic
						// argument adds "", which later makes the whole inference fail.
						inferredTypeArgs.TryAdd(typeUsage.ElementPositionInTypeArguments, elementType);
					}
				}
			}
		}

		// Positions 0 through highestPosition must all hold non-blank types. If any is missing, ""
		// is returned instead of a partial list; for example, only position 1 inferred out of 0..1
		// gives "". The result always uses angle brackets.
		if (highestPosition > -1)
		{
			bool allInferred = true;
			string typeArgList = "<";
			for (int position = 0; position <= highestPosition; position++)
			{
				if (!inferredTypeArgs.ContainsKey(position) || inferredTypeArgs[position].Trim().Length == 0)
				{
					allInferred = false;
					break;
				}
				if (position > 0)
					typeArgList += ", ";
				typeArgList += inferredTypeArgs[position];
			}
			if (allInferred)
			{
				typeArgList += ">";
				return typeArgList;
			}
		}
		return "";
	}

	//Replaces a type parameter by the type it stands for, taken from the type argument list or from the qualified name;
	//on success the parts of the resulting type are returned in typeName, typeArgs and arrayDims
	public static bool TryReplaceTypeParameter(string typeArgList, TypeParameterUsage typeParameter, string qualifiedName, ref string typeName, ref string typeArgs, ref string arrayDims, bool useTypeInferenceInTranslation = false)
	{
		// Returns false without touching the ref arguments when there is no type parameter.
		if (typeParameter == null)
			return false;

		string convertedType = "";

		if (typeParameter.UsesTypeArguments)
		{
			// A type-argument usage cannot be resolved without a list to read from.
			if (typeArgList.Length > 0)
			{
				if (typeParameter.PositionInTypeArguments > -1)
				{
					// The type argument at that position replaces the parameter directly.
					convertedType = GetTypeArgument(typeArgList, typeParameter.PositionInTypeArguments);
				}
				else if (typeParameter.ElementPositionInTypeArguments > -1)
				{
					// Here the type argument becomes the element of typeName's generic. Trailing
					// array subscripts on the current element type are carried over: typeName
					// "List", typeArgs "<T[]>" and list "<int>" at position 0 give "List<int[]>".
					string elementType = GetTypeArgument(typeArgList, typeParameter.ElementPositionInTypeArguments);
					if (elementType.Length > 0)
					{
						string elementTypeArg = GetElementTypeArgument(typeArgs);
						if (AppCore.Vb)
							elementType = ConvertFromVbTypeArgs(elementType);
						if (typeArgs.Length > 0 && TextUtil.EndsWithChar(elementTypeArg, ']'))
						{
							int lastSubscriptPos = Brackets.FindAdjacentGroupsStart(elementTypeArg, elementTypeArg.Length - 1);
							string trailingSubscriptPart = elementTypeArg.Substring(lastSubscriptPos);
							convertedType = typeName + "<" + elementType + trailingSubscriptPart + ">";
						}
						else if (AppCore.Vb && typeArgs.Length > 0 && TextUtil.EndsWithChar(elementTypeArg, ')'))
						{
							int lastSubscriptPos = Brackets.FindAdjacentGroupsStart(elementTypeArg, elementTypeArg.Length - 1);
							string trailingSubscriptPart = elementTypeArg.Substring(lastSubscriptPos);
							FixArrayBrackets(ref trailingSubscriptPart);
							convertedType = typeName + "<" + elementType + trailingSubscriptPart + ">";
						}
						else if (AppCore.CppOutput && TextUtil.ContainsText(elementTypeArg.Replace("*", ""), "<T>"))
						{
							// For C++ output, "<T>" inside the existing type arguments is replaced
							// by the element type and every '*' is dropped. For example
							// "<Foo<T>*>" with "int" gives typeName + "<Foo<int>>".
							convertedType = typeName + typeArgs.Replace("*", "").Replace("<T>", "<" + elementType + ">");
						}
						else
						{
							convertedType = typeName + "<" + elementType + ">";
						}
					}
				}

				// Array dimensions are appended only when a type was produced. In VB they are
				// first turned into square brackets.
				if (convertedType.Length > 0)
				{
					if (AppCore.Vb)
						FixArrayBrackets(ref arrayDims);
					convertedType += arrayDims;
				}
			}
			else
			{
				return false;
			}
		}
		else if (qualifiedName.Length > 0 && typeParameter.IsTypeVariable)
		{
			if (typeParameter.SubstitutedTypeVariablePosition > -1)
			{
				// ReplaceTypeVariableInferred is used only when both AppCore.InferGenericsInCalls
				// and useTypeInferenceInTranslation are true. The type variable's position is
				// resolved against qualifiedName.
				if (AppCore.InferGenericsInCalls & useTypeInferenceInTranslation)
					convertedType = GenericTypes.ClassTypes.ReplaceTypeVariableInferred(qualifiedName, typeParameter.SubstitutedTypeVariablePosition);
				else
					convertedType = GenericTypes.ClassTypes.ReplaceTypeVariable(qualifiedName, typeParameter.SubstitutedTypeVariablePosition);

				if (convertedType.Length > 0)
				{
					if (AppCore.Vb)
						FixArrayBrackets(ref arrayDims);
					convertedType += arrayDims;
				}
			}
			else if (typeParameter.SubstitutedElementTypeVariablePosition > -1)
			{
				// This repeats the element-type construction above, but the element type comes
				// from qualifiedName instead of a type argument list.
				string elementType;
				if (AppCore.InferGenericsInCalls & useTypeInferenceInTranslation)
					elementType = GenericTypes.ClassTypes.ReplaceTypeVariableInferred(qualifiedName, typeParameter.SubstitutedElementTypeVariablePosition);
				else
					elementType = GenericTypes.ClassTypes.ReplaceTypeVariable(qualifiedName, typeParameter.SubstitutedElementTypeVariablePosition);

				if (elementType.Length > 0)
				{
					if (AppCore.Vb)
						elementType = ConvertFromVbTypeArgs(elementType);
					if (typeArgs.Length > 0)
					{
						string elementTypeArg = GetElementTypeArgument(typeArgs);
						if (TextUtil.EndsWithChar(elementTypeArg, ']'))
						{
							int lastSubscriptPos = Brackets.FindAdjacentGroupsStart(elementTypeArg, elementTypeArg.Length - 1);
							string trailingSubscriptPart = elementTypeArg.Substring(lastSubscriptPos);
							convertedType = typeName + "<" + elementType + trailingSubscriptPart + ">";
						}
						else if (AppCore.Vb && TextUtil.EndsWithChar(elementTypeArg, ')'))
						{
							int lastSubscriptPos = Brackets.FindAdjacentGroupsStart(elementTypeArg, elementTypeArg.Length - 1);
							string trailingSubscriptPart = elementTypeArg.Substring(lastSubscriptPos);
							FixArrayBrackets(ref trailingSubscriptPart);
							convertedType = typeName + "<" + elementType + trailingSubscriptPart + ">";
						}
						else if (AppCore.CppOutput && TextUtil.ContainsText(elementTypeArg.Replace("*", ""), "<T>"))
						{
							convertedType = typeName + typeArgs.Replace("*", "").Replace("<T>", "<" + elementType + ">");
						}
						else
						{
							convertedType = typeName + "<" + elementType + ">";
						}
					}
					else
					{
						// With no existing type arguments, the element type is wrapped directly,
						// e.g. "List" and "int" give "List<int>".
						convertedType = typeName + "<" + elementType + ">";
					}

					if (convertedType.Length > 0)
					{
						if (AppCore.Vb)
							FixArrayBrackets(ref arrayDims);
						convertedType += arrayDims;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		// Every path that returns false leaves typeName, typeArgs and arrayDims unchanged; the ref
		// values are overwritten only here, after a type was produced.
		if (convertedType.Length > 0)
		{
			Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(convertedType, out typeName, out typeArgs, out arrayDims);
			return true;
		}
		return false;
	}

	//Returns the type argument list that precedes a trailing argument list, e.g. "<int>" for "Method<int>(x)"
	public static string GetTypeArgumentListBeforeArguments(string text)
	{
		// A trailing ')' is taken as an argument list, and the type argument list is looked for
		// just before its opening parenthesis.
		if (TextUtil.EndsWithChar(text, ')'))
		{
			int openParenPos = Brackets.FindOpening(text, text.Length - 1);
			if (openParenPos > 0)
			{
				// In VB the trailing parentheses may themselves be the "(Of ...)" list, e.g.
				// "List(Of T)", which is returned whole.
				if (AppCore.Vb && TextScanner.StartsWithTokenAt(text, openParenPos, "(Of ", false, true))
					return text.Substring(openParenPos);

				// "Method<int>(x)" gives "<int>", found by matching back from the last '>' before
				// the '('.
				if (TextScanner.CharBehind(text, openParenPos - 1) == '>')
				{
					int closeAnglePos = text.LastIndexOf('>', openParenPos - 1);
					int openAnglePos = Brackets.FindOpeningAngle(text, closeAnglePos);
					if (openAnglePos > -1)
						return text.Substring(openAnglePos, 1 + closeAnglePos - openAnglePos);
				}
				else if (AppCore.Vb && TextScanner.CharBehind(text, openParenPos - 1) == ')')
				{
					// VB "Method(Of T)(x)" gives "(Of T)".
					int closeTypeArgsPos = text.LastIndexOf(')', openParenPos - 1);
					int openTypeArgsPos = Brackets.FindOpening(text, closeTypeArgsPos);
					if (openTypeArgsPos > -1 && TextScanner.StartsWithTokenAt(text, openTypeArgsPos, "(Of ", false, true))
						return text.Substring(openTypeArgsPos, 1 + closeTypeArgsPos - openTypeArgsPos);
				}
			}
		}
		else if (AppCore.CSharp && TextUtil.EndsWithChar(text, '>'))
		{
			// C# text ending in '>' returns its own trailing list, e.g. "List<int>" gives "<int>".
			int closeAnglePos = text.Length - 1;
			int openAnglePos = Brackets.FindOpeningAngle(text, closeAnglePos);
			if (openAnglePos > -1)
				return text.Substring(openAnglePos, 1 + closeAnglePos - openAnglePos);
		}
		return "";
	}

	//Returns the type argument at the given position of a type argument list (e.g. "String" for position 1 of "<int, String>")
	public static string GetTypeArgument(string typeArgList, int argNumber)
	{
		// An empty list or a negative index yields "".
		if (typeArgList.Length == 0)
			return "";
		if (argNumber < 0)
			return "";

		string args = GetTypeArgumentList(typeArgList);
		if (args.Length == 0)
				return "";

		string[] typeArg;
		if (args.IndexOf(',') == -1)
			typeArg = new string[] { args };
		else
			typeArg = TextScanner.SplitTopLevel(args, ',', false);

		// An index past the end yields "". "<int, String>" with index 1 gives "String"; for C++ a
		// trailing '*' is trimmed, so "String*" becomes "String".
		if (argNumber < typeArg.Length)
		{
			if (AppCore.Cpp)
				return typeArg[argNumber].Trim().TrimEnd('*', ' ');
			else
				return typeArg[argNumber].Trim();
		}
		else
		{
			return "";
		}
	}

	/// <summary>
	/// There are two modes. With empty classMembershipInfo, candidateName must equal an entry, and
	/// that entry's index goes to i. Otherwise candidateName is ignored, each type name in the
	/// membership info's type argument list is compared with the entries, and the index goes to
	/// convertedClassParentTypeArgIndex while i stays -1. The first match in set order wins, and a
	/// null set gives false.
	/// </summary>
	public static bool IsInSet(IReadOnlyList<string> set, string candidateName, string classMembershipInfo, out int i, out int convertedClassParentTypeArgIndex)
	{
		i = -1;
		convertedClassParentTypeArgIndex = -1;
		if (set != null)
		{
			for (int index = 0; index < set.Count; index++)
			{
				if (classMembershipInfo.Length == 0 && candidateName == set[index])
				{
					i = index;
					return true;
				}
				else if (classMembershipInfo.Length > 0)
				{
					foreach (string className in BreakUpClassMembershipInfo(classMembershipInfo))
					{
						if (className == set[index])
						{
							convertedClassParentTypeArgIndex = index;
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	public static IReadOnlyList<string> BreakUpClassMembershipInfo(string classMembershipInfo)
	{
		// "<K, V>" gives ["K", "V"], with a leading "Of " dropped from a part in VB. Text without
		// a recognised list still gives one entry, "".
		var info = new List<string>();
		string typeArgList = Util.GetTypeArgumentList(classMembershipInfo);
		string[] classMembershipParts;
		if (typeArgList.IndexOf(',') == -1)
			classMembershipParts = new string[] { typeArgList };
		else
			classMembershipParts = TextScanner.SplitTopLevel(typeArgList, ',', false);
		foreach (var part in classMembershipParts)
		{
			var typeName = part.Trim();
			if (AppCore.Vb && TextUtil.StartsWithOrdinal(typeName, "Of "))
				typeName = typeName.Substring("Of ".Length);
			info.Add(typeName);
		}
		return info;
	}

	/// <summary>
	/// The count is the number of parts after splitting the text between the first and last
	/// characters at ','. For example "&lt;K, V&gt;" gives 2. Text without '&lt;' (or, in VB, not
	/// starting with "(Of ") gives 0.
	/// </summary>
	public static int GetTypeArgumentCount(string typeArgListText)
	{
		if (typeArgListText != null && typeArgListText.Length > 0)
		{
			if (AppCore.Vb)
			{
				if (TextUtil.ContainsChar(typeArgListText, '<') || TextUtil.StartsWithOrdinal(typeArgListText, "(Of "))
				{
					string typeArgs = typeArgListText.Substring(1, typeArgListText.Trim().Length - 2).Trim();
					if (typeArgs.IndexOf(',') == -1)
						return 1;
					else
						return TextScanner.SplitTopLevel(typeArgs, ',', false).Length;
				}
			}
			else
			{
				if (TextUtil.ContainsChar(typeArgListText, '<'))
				{
					string typeArgs = typeArgListText.Substring(1, typeArgListText.Trim().Length - 2).Trim();
					if (typeArgs.IndexOf(',') == -1)
						return 1;
					else
						return TextScanner.SplitTopLevel(typeArgs, ',', false).Length;
				}
			}
		}
		return 0;
	}

	public static void RemoveTypeArgListsFrom(ref string qualifiedName)
	{
		// Everything from the first '<' onward is dropped, so "Map<K, V>.Entry" becomes "Map".
		var openTypeArgPos = qualifiedName.IndexOf('<');
		if (openTypeArgPos > -1)
			qualifiedName = qualifiedName.Substring(0, openTypeArgPos).TrimEnd();
	}

	//Removes every "<...>" type argument list from the text
	public static void RemoveAllTypeArgLists(ref string ident)
	{
		// Each matched "<...>" is removed. If the character after '>' is neither a space nor
		// member access ('.', or "::" in C++), a space is inserted first so the next token doesn't
		// join the name. For example "List<int>.Count" becomes "List.Count". An unmatched '<'
		// stays, and Java's "<=>" ends the method with the rest left as is.
		int currCharacter = -1;
		while (currCharacter < ident.Length - 1)
		{
			currCharacter = TextScanner.IndexOfCode(ident, '<', currCharacter + 1);
			if (currCharacter == -1)
				break;
			if (AppCore.ShutDownRequested)
				return;

			int name_index = Brackets.FindClosingAngle(ident, currCharacter);

			if (name_index > -1)
			{
				if (AppCore.Java && TextScanner.StartsWithTokenAt(ident, currCharacter, "<=>", false, true)) //don't convert the "<=>" compare operator
					return;

				bool notTypeArgumentList = false;
				if (name_index + 1 < ident.Length)
				{
					if (AppCore.Cpp)
						notTypeArgumentList = ident[name_index + 1] == '.' || TextScanner.StartsWithTokenAt(ident, name_index + 1, "::", false, true);
					else
						notTypeArgumentList = ident[name_index + 1] == '.';
					if (ident[name_index + 1] != ' ' && !notTypeArgumentList)
						ident = ident.Insert(name_index + 1, " ");
				}

				ident = ident.Remove(currCharacter, name_index - currCharacter + 1);
				TextScanner.RemoveIdentifierStringTypeNameEmbeddedWhiteSpaces(ref ident);
			}
		}
	}

	//Removes every "(Of ...)" type argument list from the text
	public static void RemoveAllVbTypeArgLists(ref string ident)
	{
		// This is the VB counterpart of RemoveAllTypeArgLists: "List(Of Integer).Count" becomes
		// "List.Count". It has no effect outside VB or when there is no '('.
		if (AppCore.Vb && ident.IndexOf('(') > -1)
		{
			int currCharacter = -1;
			while (currCharacter < ident.Length - 1)
			{
				currCharacter = TextScanner.IndexOfCode(ident, "(Of ", currCharacter + 1, true);
				if (currCharacter == -1)
					break;
				if (AppCore.ShutDownRequested)
					return;

				int name_index = Brackets.FindClosing(ident, currCharacter);

				if (name_index > -1)
				{
					if (name_index + 1 < ident.Length)
					{
						bool notTypeArgumentList = ident[name_index + 1] == '.';
						if (ident[name_index + 1] != ' ' && !notTypeArgumentList)
							ident = ident.Insert(name_index + 1, " ");
					}

					ident = ident.Remove(currCharacter, name_index - currCharacter + 1);
					TextScanner.RemoveIdentifierStringTypeNameEmbeddedWhiteSpaces(ref ident);
				}
			}
		}
	}

	/// <summary>
	/// VB only, where "&lt;int[]&gt;" becomes "(Of int())". For other languages it returns "", not
	/// the input.
	/// </summary>
	public static string ConvTypeArgCase(string typeArgName)
	{
		if (AppCore.Vb)
		{
			if (typeArgName.Length > 0)
				return typeArgName.Replace("<", "(Of ").Replace('>', ')').Replace('[', '(').Replace(']', ')');
			else
				return typeArgName;
		}
		return "";
	}

	/// <summary>
	/// This is the reverse of ConvTypeArgCase and also returns "" outside VB.
	/// </summary>
	public static string ConvertFromVbTypeArgs(string dataTypeName)
	{
		if (AppCore.Vb)
		{
			if (dataTypeName.Length > 0)
			{
				string fixTypeArgList = dataTypeName;

				//Any "(Of ...)" type argument lists in dataTypeName need to be switched to "<...>":
				int openBracketPos = -1;
				while ((openBracketPos = TextScanner.IndexOfCode(fixTypeArgList, "(Of ", openBracketPos + 1, true)) > -1)
				{
					if (AppCore.ShutDownRequested)
						return "";
					int closeBracketPos = Brackets.FindClosing(fixTypeArgList, openBracketPos);

					//If "(Of " has a matching ')':
					if (closeBracketPos > -1)
					{
						// The ')' is replaced before the four-character "(Of " is collapsed into
						// '<', because shrinking the text first would shift closeBracketPos.
						// "List(Of Integer())" becomes "List<Integer()>", which FixArrayBrackets
						// then turns into "List<Integer[]>".
						fixTypeArgList = TextUtil.ReplaceCharAt(fixTypeArgList, closeBracketPos, '>');
						fixTypeArgList = TextUtil.ReplaceCharsAt(fixTypeArgList, openBracketPos, "(Of ".Length, '<');
					}
					else
					{
						// An unmatched "(Of " makes the whole input come back unchanged.
						return dataTypeName;
					}
				}

				Util.FixArrayBrackets(ref fixTypeArgList);

				return fixTypeArgList;
			}
			else
			{
				return dataTypeName;
			}
		}
		return "";
	}

	//Returns the only type argument of a list with one argument, or the second one of a list with two arguments
	public static string GetElementTypeArgument(string typeArgList)
	{
		// One argument returns that argument, two return the second, and three or more return "".
		// So "<String>" gives "String", "<K, V>" gives "V" and "<A, B, C>" gives "". A missing
		// closing '>' also gives "", and for C++ a trailing '*' is trimmed.
		if (typeArgList.Length > 0 && typeArgList[0] == '<')
		{
			if (typeArgList[typeArgList.Length - 1] != '>')
				return "";

			string args = Brackets.GetContents(typeArgList, 0, typeArgList.Length - 1);
			if (args.Length > 0)
			{
				string[] typeArgs;
				if (args.IndexOf(',') == -1)
					typeArgs = new string[] { args };
				else
					typeArgs = TextScanner.SplitTopLevel(args, ',', false);

				if (AppCore.Cpp)
				{
					if (typeArgs.Length == 1)
						return args.TrimEnd('*', ' ');
					if (typeArgs.Length == 2)
						return typeArgs[1].Trim().TrimEnd('*', ' ');
				}
				else
				{
					if (typeArgs.Length == 1)
						return args;
					if (typeArgs.Length == 2)
						return typeArgs[1].Trim().TrimEnd();
				}
			}
		}
		else if (AppCore.Vb && TextUtil.StartsWithOrdinal(typeArgList, "(Of "))
		{
			if (typeArgList[typeArgList.Length - 1] != ')')
				return "";

			string args = Brackets.GetContents(typeArgList, 0, typeArgList.Length - 1);
			if (args.Length > 0)
			{
				string[] typeArgs;
				if (args.IndexOf(',') == -1)
					typeArgs = new string[] { args };
				else
					typeArgs = TextScanner.SplitTopLevel(args, ',', false);

				if (typeArgs.Length == 1)
				{
					// "(Of Integer)" gives "Integer" once the "Of " is dropped.
					if (TextScanner.StartsWithTokenAt(args, 0, "Of ", true, true))
						return args.Substring("Of ".Length);
					return args;
				}
				if (typeArgs.Length == 2)
					return typeArgs[1].Trim();
			}
		}
		return "";
	}

	//Returns the text inside a type argument list, e.g. "int, String" for "<int, String>"
	public static string GetTypeArgumentList(string typeArgList)
	{
		// Returns the inner text of "<...>", or of VB "(Of ...)" without the "Of ", e.g. "int,
		// String". Any other shape yields "".
		if (typeArgList.Length > 0 && typeArgList[0] == '<')
		{
			if (typeArgList[typeArgList.Length - 1] != '>')
				return "";
			return Brackets.GetContents(typeArgList, 0, typeArgList.Length - 1);
		}
		if (AppCore.Vb && TextUtil.StartsWithOrdinal(typeArgList, "(Of "))
		{
			if (typeArgList[typeArgList.Length - 1] != ')')
				return "";
			return Brackets.GetContents(typeArgList, 0, typeArgList.Length - 1).Substring("Of ".Length);
		}
		return "";
	}

	public static IReadOnlyList<string> GetTypeArgumentNames(string qualifiedName)
	{
		if (qualifiedName.Length == 0)
			return null;

		// Only text that starts with a list is handled. The local named java marks the
		// angle-bracket form, and anything else, including empty text, gives null.
		bool java = qualifiedName[0] == '<'; //the typeArgList part of the qualifiedName
		bool vb = !java && TextUtil.StartsWithOrdinal(qualifiedName, "(Of ");

		if (!java && !vb)
			return null;

		List<string> typeArgNames = new List<string>();

		string[] typeArgs = TextScanner.SplitTopLevel(Brackets.GetContents(qualifiedName, 0), ',', false);
		for (int i = 0; i < typeArgs.Length; i++)
		{
			string typeArgName;
			// Only the first part carries VB's "Of ", so "(Of K, V)" gives ["K", "V"].
			if (vb && i == 0)
			{
				if (TextScanner.StartsWithTokenAt(typeArgs[i], 0, "Of ", true, true))
					typeArgName = typeArgs[i].Trim().Substring("Of ".Length);
				else
					typeArgName = typeArgs[i].Trim();
			}
			else
			{
				typeArgName = typeArgs[i].Trim();
			}

			typeArgNames.Add(typeArgName);
		}

		return typeArgNames;
	}
}
