using System;
using System.Collections.Generic;
using System.Linq;

public static class ConversionBypass
{
	private const string MarkerText = "_marker_bypass_conversion";
	// To bypass the conversion of all instances of certain words, this method inserts a marker right after each; and later removes the marker.
	public static void InsertMarkers(ref string code)
	{
		foreach (string word in SettingLists.BypassWords)
		{
			int index = -1;
			// Each insertion puts the marker after the match, and the next search starts at index
			// + 1, so the same word is not found again.
			while ((index = TextScanner.IndexOfWord(code, word, index + 1, true)) > -1)
				code = code.Insert(index + word.Length, MarkerText);

			// For a dotted word the last part is also marked, since the code may use it
			// unqualified.
			int lastDot = word.LastIndexOf('.');
			if (lastDot > -1)
			{
				string lastPart = word.Substring(lastDot + 1);
				int partIndex = -1;
				while ((partIndex = TextScanner.IndexOfWord(code, lastPart, partIndex + 1, true)) > -1)
					code = code.Insert(partIndex + lastPart.Length, MarkerText);
			}
		}
	}
	public static void RemoveMarkers(ref string code)
	{
		// Removes every marker at once; must run after all conversion so the marked words come
		// back unchanged.
		code = code.Replace(MarkerText, "");
	}
}
public static class TypeMapping
{
	public static bool IsOutsideTypeArguments(string code, int position)
	{
		// The bracket kind that counts as a type argument clause depends on AppCore.SourceIsVB: round
		// brackets when set, angle brackets otherwise.
		return (AppCore.SourceIsVB && !Brackets.IsInside(code, position, BracketType.Round)) || (!AppCore.SourceIsVB && !Brackets.IsInside(code, position, BracketType.Angle));
	}
	/// <summary>
	/// Splits each name on '.', puts '@' before parts that are target or source keywords whose kind
	/// from ExpressionTypes.GetBasicType is None, then restores "::" for the side that uses it.
	/// </summary>
	public static void EscapeKeywordNames(ref string sourceName, ref string targetName)
	{
		if (AppCore.SourceIsCpp)
		{
			sourceName = sourceName.Replace("::", ".");
		}
		string[] sourceParts = TextScanner.SplitTopLevel(sourceName, '.', false);
		sourceName = "";
		for (int i = 0; i < sourceParts.Length; i++)
		{
			if (i > 0)
				sourceName += ".";
			// Parts that already start with '@' are kept as they are, so running this twice adds
			// no second '@'.
			if (TextUtil.StartsWithChar(sourceParts[i], '@'))
				sourceName += sourceParts[i];
			else if (Keywords.IsTargetKeyword(sourceParts[i]))
			{
				if (ExpressionTypes.GetBasicType(sourceParts[i]) == BasicType.None)
					sourceName += "@" + sourceParts[i];
				else
					sourceName += sourceParts[i];
			}
			else if (Keywords.IsSourceKeyword(sourceParts[i]))
			{
				if (ExpressionTypes.GetBasicType(sourceParts[i]) == BasicType.None)
					sourceName += "@" + sourceParts[i];
				else
					sourceName += sourceParts[i];
			}
			else
				sourceName += sourceParts[i];
		}

		// An empty target name is left empty; only the source name is always rebuilt.
		if (targetName.Length > 0)
		{
			if (AppCore.TargetIsCpp)
				targetName = targetName.Replace("::", ".");

			string[] targetParts = TextScanner.SplitTopLevel(targetName, '.', false);
			targetName = "";
			for (int i = 0; i < targetParts.Length; i++)
			{
				if (i > 0)
					targetName += ".";
				if (TextUtil.StartsWithChar(targetParts[i], '@'))
					targetName += targetParts[i];
				else if (Keywords.IsTargetKeyword(targetParts[i]))
				{
					if (ExpressionTypes.GetBasicType(targetParts[i]) == BasicType.None)
						targetName += "@" + targetParts[i];
					else
						targetName += targetParts[i];
				}
				else if (Keywords.IsSourceKeyword(targetParts[i]))
				{
					if (ExpressionTypes.GetBasicType(targetParts[i]) == BasicType.None)
						targetName += "@" + targetParts[i];
					else
						targetName += targetParts[i];
				}
				else
					targetName += targetParts[i];
			}
		}

		if (AppCore.TargetIsCpp)
			targetName = targetName.Replace(".", "::");
		else if (AppCore.SourceIsCpp)
			sourceName = sourceName.Replace(".", "::");
	}
	// Return a read-only list that contains all the defined type names.
	public static IReadOnlyList<string> SourceTypeNames
	{
		get
		{
			List<string> names = new List<string>();
			// A new list is built on every call, so callers get a copy that later changes to the
			// map do not alter.
			foreach (string sourceType in SettingLists.CustomTypeMappings.Keys)
				names.Add(sourceType);
			return names;
		}
	}
	// Return true or false, depending on whether the value exists in the dictionary.
	public static bool ContainsTargetType(string targetType)
	{
		// Searches values in order; the cost grows with the size of the map.
		foreach (string sourceType in SettingLists.CustomTypeMappings.Keys)
		{
			if (SettingLists.CustomTypeMappings[sourceType] == targetType)
				return true;
		}
		return false;
	}
	public static string GetTargetType(string sourceType)
	{
		// Returns "" for an unmapped type, never null.
		if (SettingLists.CustomTypeMappings.ContainsKey(sourceType))
			return SettingLists.CustomTypeMappings[sourceType];
		else
			return "";
	}
	// Return true if a type name in the dictionary matches the type name in our parsed type.
	public static bool TryReplaceType(string typeName, string typeArguments, out string newTypeName, out string newTypeArguments)
	{
		string typeText = typeName + typeArguments;
		string replacedText = typeText;

		// A C++ source's names are also replaced around "::" scope qualifiers.
		if (AppCore.SourceIsCpp)
			ReplaceTypeNames(ref replacedText, true);
		else
			ReplaceTypeNames(ref replacedText, false);

		// Check whether this type name was updated in the process.
		if (replacedText != typeText)
		{
			// Split the type from removed 'Of <T>' parts.
			string remainder;
			Code_Conversion_Core.ExpressionScanner.SplitDeclaratorName(replacedText, out newTypeName, out newTypeArguments, out remainder);
			// When the mapped and original clauses use different bracket styles, the new clause is
			// converted to the original style.
			if (AppCore.EitherSideIsVB && newTypeArguments.Length > 0)
			{
				if (TextUtil.StartsWithChar(newTypeArguments, '<') && TextUtil.StartsWithChar(typeArguments, '('))
					newTypeArguments = Util.ConvTypeArgCase(newTypeArguments);
				else if (TextUtil.StartsWithChar(newTypeArguments, '(') && TextUtil.StartsWithChar(typeArguments, '<'))
					newTypeArguments = Util.ConvertFromVbTypeArgs(newTypeArguments);
			}

			return true;
		}

		// On failure both outputs are "" so callers never see unassigned values.
		newTypeName = "";
		newTypeArguments = "";
		return false;
	}
	public static IReadOnlyList<string> FindSourceTypes(string targetType, string typeArguments)
	{
		List<string> sourceTypes = new List<string>();
		string[] arguments = GetTypeArguments(typeArguments);

		// Loop through all the base types in the dictionary.
		foreach (string sourceType in SettingLists.CustomTypeMappings.Keys)
		{
			string mappedType = SettingLists.CustomTypeMappings[sourceType];
			if (mappedType.Length > 0)
			{
				// Mappings without an argument clause match only a bare target name with no
				// arguments.
				if ((AppCore.TargetIsVB && !mappedType.Contains("(Of ")) || (!AppCore.TargetIsVB && mappedType.IndexOf('<') == -1))
				{
					if (targetType == mappedType && typeArguments.Length == 0)
						sourceTypes.Add(sourceType);
				}
				else if (arguments != null)
				{
					string mappedBase, mappedClause;
					string[] mappedArguments;
					SplitType(mappedType, out mappedBase, out mappedClause, out mappedArguments);
					if (mappedBase == targetType)
					{
						// Verify that the types for templates match or are a wildcard in the source.
						bool mismatch = false;
						// The argument counts must be equal; each pair must be equal, have a "?"
						// on the mapped side, or share a kind other than None.
						if (mappedArguments.Length == arguments.Length)
						{
							for (int i = 0; i < mappedArguments.Length; i++)
							{
								string mappedArgument = mappedArguments[i].Trim();
								string argument = arguments[i].Trim();

								if (mappedArgument == "?")
									continue;

								if (argument == mappedArgument)
									continue;

								BasicType argumentKind = ExpressionTypes.GetBasicType(argument);
								BasicType mappedKind = ExpressionTypes.GetBasicType(mappedArgument);

								if (argumentKind == BasicType.None || argumentKind != mappedKind)
								{
									mismatch = true;
									break;
								}
							}
						}
						else
							mismatch = true;

						if (!mismatch)
							sourceTypes.Add(sourceType);
					}
				}
			}
		}

		return sourceTypes;
	}
	// Replace each mapped type name in the code, adjusting any 'Of ' or '<>' clause that follows it.
	public static void ReplaceTypeNames(ref string code, bool replaceScopedNames = false)
	{
		// Empty text and lone braces have no type names, so they are returned unchanged.
		if (code.Length == 0 || code.Trim() == "{" || code.Trim() == "}")
			return;

		// It's possible that a later type change will undo a previous one.
		// In this case, in order to produce the correct result, we update a later change
		// to blend into an earlier change, instead of undoing the earlier change.
		HashSet<string> replacedTypes = new HashSet<string>();

		// Loop through each defined type.
		foreach (string sourceType in SettingLists.CustomTypeMappings.Keys)
		{
			// Entries mapped to "" are skipped, so they never remove a name from the code.
			if (SettingLists.CustomTypeMappings[sourceType].Length > 0)
			{
				// Normalize the name separator.
				string targetType;

				if (AppCore.TargetIsCpp)
					targetType = SettingLists.CustomTypeMappings[sourceType].Replace(".", "::");
				else
					targetType = SettingLists.CustomTypeMappings[sourceType];

				// Divide the type from the 'Of ' or '<> template parts.
				string sourceBase, sourceClause;
				string[] sourceArguments;
				SplitType(sourceType, out sourceBase, out sourceClause, out sourceArguments);

				// Divide the type from the 'Of ' or '<> template parts.
				string targetBase, targetClause;
				string[] targetArguments;
				SplitType(targetType, out targetBase, out targetClause, out targetArguments);

				// Check for an earlier replacement into which this type name needs to blend.
				bool blendsIntoEarlier = false;
				if (AppCore.EitherSideIsCpp)
				{
					foreach (string replacedType in replacedTypes)
					{
						if (TextUtil.StartsWithOrdinal(replacedType, sourceBase + sourceClause + "."))
						{
							blendsIntoEarlier = true;
							break;
						}
						if (TextUtil.StartsWithOrdinal(replacedType, sourceBase.Replace(".", "::") + sourceClause.Replace(".", "::") + "::"))
						{
							blendsIntoEarlier = true;
							break;
						}
					}
				}
				else
				{
					foreach (string replacedType in replacedTypes)
					{
						if (TextUtil.StartsWithOrdinal(replacedType, sourceBase + sourceClause + "."))
						{
							blendsIntoEarlier = true;
							break;
						}
					}
				}

				if (!blendsIntoEarlier)
				{
					// Loop through all occurrences of the type name.
					int index = -1;
					while ((index = TextScanner.IndexOfWord(code, sourceBase, index + 1, true)) > -1)
					{
						// Checked on every hit so a long replacement can stop as soon as this flag
						// is raised; the code is left partly converted.
						if (AppCore.StopRequested)
							return;

						// Check for a qualified constructor name or a scope qualifier after the type name.
						if (AppCore.SourceIsCpp)
						{
							if (replaceScopedNames)
							{
								// A name repeated around "::" is rewritten as a whole, and index
								// moves past the first half so the second half is not matched
								// again.
								if (TextScanner.StartsWithTokenAt(code, index, sourceBase + "::" + sourceBase, false, true))
								{
									code = TextUtil.ReplaceAt(code, index, (sourceBase + "::" + sourceBase).Length, targetType + "::" + targetType);
									index += sourceBase.Length;
									continue;
								}

								int afterName = index + sourceBase.Length;
								// A name followed by "::" is a scope qualifier, so it is replaced
								// without any argument-clause handling.
								if (TextScanner.StartsWithTokenAt(code, afterName, "::", false, true))
								{
									// Update the name and continue to look for more occurrences of the type name.
									code = TextUtil.ReplaceAt(code, index, sourceBase.Length, targetType);
									continue;
								}
							}
						}

						// Check whether there's an 'Of ' clause to blend into the previous type change.
						if (!ExpressionTypes.IsMultiplication(code, index, sourceBase, false))
						{
							// A match only counts when the text after the name is an argument
							// clause that agrees with the source arguments, or when neither side
							// has one; otherwise this occurrence is left as it is.
							if (MatchTypeArguments(code, index + sourceBase.Length, sourceArguments, targetArguments, out int clauseStart, out int clauseEnd, out string newArguments, out bool isEmptyClause))
							{
								if (newArguments.Length > 0 || (AppCore.SourceIsJava && isEmptyClause))
								{
									// The clause is rewritten before the name itself, because
									// replacing the name first would shift clauseStart and
									// clauseEnd when the base names differ in length.
									if (clauseStart > -1 && clauseEnd > -1)
									{
										if (AppCore.SourceIsVB)
											code = TextUtil.ReplaceAt(code, clauseStart, 1 + clauseEnd - clauseStart, "(Of " + newArguments + ")");
										else
											code = TextUtil.ReplaceAt(code, clauseStart, 1 + clauseEnd - clauseStart, "<" + newArguments + ">");
									}
									else if (AppCore.SourceIsVB)
										code = code.Insert(index + sourceBase.Length, "(Of " + newArguments + ")");
									else
										code = code.Insert(index + sourceBase.Length, "<" + newArguments + ">");
								}
								else if (clauseStart > -1 && clauseEnd > -1)
									code = code.Remove(clauseStart, 1 + clauseEnd - clauseStart);

								// Drop a nullable marker where the type is followed by a member access.
								int afterType = index + sourceBase.Length;
								// A trailing '?' on the target is dropped before a member access,
								// so a target such as "int?" becomes "int" in "int.Parse" while
								// plain uses keep the marker.
								if (TextUtil.EndsWithChar(targetBase, '?') && afterType < code.Length && code[afterType] == '.')
									code = TextUtil.ReplaceAt(code, index, sourceBase.Length, targetBase.TrimEnd('?'));
								else
									code = TextUtil.ReplaceAt(code, index, sourceBase.Length, targetBase);

								if (!replacedTypes.Contains(targetType))
									replacedTypes.Add(targetType);
							}
						}
					}

					// Scoped spellings of a dotted name are searched for separately, since the
					// first pass only finds the '.' form.
					if (AppCore.EitherSideIsCpp)
					{
						string scopedSourceBase = sourceBase.Replace(".", "::");
						index = -1;
						while ((index = TextScanner.IndexOfWord(code, scopedSourceBase, index + 1, true)) > -1)
						{
							if (AppCore.StopRequested)
								return;

							// Check whether there's an 'Of ' clause to blend into the previous type change.
							if (!ExpressionTypes.IsMultiplication(code, index, scopedSourceBase, false))
							{
								if (MatchTypeArguments(code, index + scopedSourceBase.Length, sourceArguments, targetArguments, out int clauseStart, out int clauseEnd, out string newArguments, out bool isEmptyClause))
								{
									if (newArguments.Length > 0 || (AppCore.SourceIsJava && isEmptyClause))
									{
										if (clauseStart > -1 && clauseEnd > -1)
										{
											if (AppCore.SourceIsVB)
												code = TextUtil.ReplaceAt(code, clauseStart, 1 + clauseEnd - clauseStart, "(Of " + newArguments + ")");
											else
												code = TextUtil.ReplaceAt(code, clauseStart, 1 + clauseEnd - clauseStart, "<" + newArguments + ">");
										}
										else if (AppCore.SourceIsVB)
											code = code.Insert(index + scopedSourceBase.Length, "(Of " + newArguments + ")");
										else
											code = code.Insert(index + scopedSourceBase.Length, "<" + newArguments + ">");
									}
									else if (clauseStart > -1 && clauseEnd > -1)
										code = code.Remove(clauseStart, 1 + clauseEnd - clauseStart);

									// Drop a nullable marker where the type is followed by a member access.
									int afterType = index + scopedSourceBase.Length;
									if (TextUtil.EndsWithChar(targetBase, '?') && afterType < code.Length)
									{
										// In the scoped form, ':' also counts as a member access,
										// so the nullable marker is dropped before "::" as well as
										// before '.'.
										if (code[afterType] == '.' || code[afterType] == ':')
											code = TextUtil.ReplaceAt(code, index, scopedSourceBase.Length, targetBase.TrimEnd('?'));
										else
											code = TextUtil.ReplaceAt(code, index, scopedSourceBase.Length, targetBase);
									}
									else
										code = TextUtil.ReplaceAt(code, index, scopedSourceBase.Length, targetBase);

									if (!replacedTypes.Contains(targetType))
										replacedTypes.Add(targetType);
								}
							}
						}
					}

					// Only qualified names have a shorter inner name that can also appear alone in
					// the code.
					if (sourceBase.IndexOf('.') > -1 || (AppCore.SourceIsCpp && sourceBase.Contains("::")))
					{
						// Check whether type name is an inner type that is marked to blend into a previous type.
						string innerName = Code_Conversion_Core.ExpressionScanner.GetShortTypeName(sourceBase);

						if (ExpressionTypes.IsTypeEqual(innerName, sourceBase))
						{
							int innerIndex = -1;
							while ((innerIndex = TextScanner.IndexOfWord(code, innerName, innerIndex + 1, true)) > -1)
							{
								if (AppCore.StopRequested)
									return;

								// Verify that it is a standalone type name.
								if (!ExpressionTypes.IsMultiplication(code, innerIndex, innerName, false))
								{
									// Check whether there's an 'Of ' clause to blend into the previous type change.
									if (MatchTypeArguments(code, innerIndex + innerName.Length, sourceArguments, targetArguments, out int clauseStart, out int clauseEnd, out string newArguments, out bool isEmptyClause))
									{
										if (newArguments.Length > 0 || (AppCore.SourceIsJava && isEmptyClause))
										{
											if (clauseStart > -1 && clauseEnd > -1)
											{
												if (AppCore.SourceIsVB)
													code = TextUtil.ReplaceAt(code, clauseStart, 1 + clauseEnd - clauseStart, "(Of " + newArguments + ")");
												else
													code = TextUtil.ReplaceAt(code, clauseStart, 1 + clauseEnd - clauseStart, "<" + newArguments + ">");
											}
											else if (AppCore.SourceIsVB)
												code = code.Insert(innerIndex + innerName.Length, "(Of " + newArguments + ")");
											else
												code = code.Insert(innerIndex + innerName.Length, "<" + newArguments + ">");
										}
										else if (clauseStart > -1 && clauseEnd > -1)
											code = code.Remove(clauseStart, 1 + clauseEnd - clauseStart);

										// Whether the code declares a class, struct or interface
										// decides if the inner name is replaced by the inner part
										// of the target or by the full target.
										bool declaresType = false;
										if (AppCore.SourceIsJava)
											declaresType = TextScanner.IndexOfWord(code, "class", 0, true) > -1 || TextScanner.IndexOfWord(code, "interface", 0, true) > -1;
										else if (AppCore.SourceIsCSharp)
											declaresType = TextScanner.IndexOfWord(code, "class", 0, true) > -1 || TextScanner.IndexOfWord(code, "struct", 0, true) > -1 || TextScanner.IndexOfWord(code, "interface", 0, true) > -1;
										else if (AppCore.SourceIsVB)
											declaresType = TextScanner.IndexOfWord(code, "Class", 0, true) > -1 || TextScanner.IndexOfWord(code, "Structure", 0, true) > -1 || TextScanner.IndexOfWord(code, "Interface", 0, true) > -1;
										else if (AppCore.SourceIsCpp)
											declaresType = TextScanner.IndexOfWord(code, "class", 0, true) > -1 || TextScanner.IndexOfWord(code, "struct", 0, true) > -1;

										if (declaresType)
										{
											// Update the name and continue to look for more occurrences of the type name.
											string innerTargetName = Code_Conversion_Core.ExpressionScanner.GetShortTypeName(targetBase);
											code = TextUtil.ReplaceAt(code, innerIndex, innerName.Length, innerTargetName);
										}
										else
										{
											// Drop a nullable marker where the type is followed by a member access.
											int afterInner = innerIndex + innerName.Length;
											if (TextUtil.EndsWithChar(targetBase, '?') && afterInner < code.Length && code[afterInner] == '.')
												code = TextUtil.ReplaceAt(code, innerIndex, innerName.Length, targetBase.TrimEnd('?'));
											else
												code = TextUtil.ReplaceAt(code, innerIndex, innerName.Length, targetBase);
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	// Check for an 'Of ' or '<>' clause in a parsed type.
	public static string[] GetTypeArguments(string typeArguments)
	{
		// Returns null, not an empty array, when there is no clause or the brackets do not match.
		if (typeArguments.Length == 0)
			return null;

		if (TextUtil.StartsWithChar(typeArguments, '<') && TextUtil.EndsWithChar(typeArguments, '>'))
			return TextScanner.SplitTopLevel(typeArguments.Substring(1, typeArguments.Length - 2).Trim(), ',', false);
		else if (TextUtil.StartsWithOrdinal(typeArguments, "(Of ") && TextUtil.EndsWithChar(typeArguments, ')'))
			return TextScanner.SplitTopLevel(typeArguments.Substring("(Of ".Length, typeArguments.Length - (1 + "(Of ".Length)).Trim(), ',', false);

		return null;
	}
	// Split the type from removed 'Of <T>' or '<T>' parts.
	public static void SplitType(string type, out string baseName, out string argumentClause, out string[] arguments)
	{
		baseName = "";
		argumentClause = "";
		arguments = null;

		int clauseStart = type.IndexOf('<');
		if (clauseStart > -1)
		{
			baseName = type.Substring(0, clauseStart).TrimEnd();
			argumentClause = type.Substring(clauseStart);
			string clauseContent = Brackets.GetContents(type, clauseStart);
			// An empty clause such as "List<>" keeps the whole text as the base name and no
			// arguments.
			if (clauseContent.Length > 0)
				arguments = TextScanner.SplitTopLevel(clauseContent, ',', false);
			else
			{
				baseName = type;
				argumentClause = "";
			}
		}
		else
		{
			clauseStart = TextUtil.IndexOfOrdinal(type, "(Of ");
			if (clauseStart > -1)
			{
				baseName = type.Substring(0, clauseStart).TrimEnd();
				argumentClause = type.Substring(clauseStart);
				string clauseContent = Brackets.GetContents(type, clauseStart);
				// The "Of " prefix is cut from the clause content, leaving only the argument list.
				clauseContent = clauseContent.Substring("Of ".Length).Trim();
				if (clauseContent.Length > 0)
					arguments = TextScanner.SplitTopLevel(clauseContent, ',', false);
				else
				{
					baseName = type;
					argumentClause = "";
				}
			}
			else
			{
				baseName = type;
				argumentClause = "";
			}
		}
		// Arguments are trimmed here, so callers compare names without spaces around them.
		if (arguments != null)
		{
			for (int i = 0; i < arguments.Length; i++)
				arguments[i] = arguments[i].Trim();
		}
	}
	// Check whether a type is followed lexically by an 'Of ' or '<>' template clause, and if so, whether it matches the given types.
	private static bool MatchTypeArguments(string code, int position, string[] sourceArguments, string[] targetArguments, out int clauseStart, out int clauseEnd, out string newArguments, out bool isEmptyClause)
	{
		clauseStart = -1;
		clauseEnd = -1;
		newArguments = "";
		isEmptyClause = false;

		string[] codeArguments = null;
		// Only the first non-space character after the name is checked, so "List <int>" still
		// counts as having a clause; clauseStart is then the real bracket position.
		if (position < code.Length && TextScanner.CharAhead(code, position) == '<') // C#, Java
		{
			clauseStart = code.IndexOf('<', position);
			clauseEnd = Brackets.FindClosingAngle(code, clauseStart);
			// An unclosed clause rejects the match, so the name is not replaced at all.
			if (clauseEnd > -1)
				codeArguments = TextScanner.SplitTopLevel(Brackets.GetContents(code, clauseStart, clauseEnd), ',', false);
			else
				return false;
		}
		else if ((position < code.Length) && TextScanner.StartsWithTokenAt(code, position, "(Of ", true, true)) // VB
		{
			clauseStart = code.IndexOf('(', position);
			clauseEnd = Brackets.FindClosing(code, clauseStart);
			if (clauseEnd > -1)
				codeArguments = TextScanner.SplitTopLevel(Brackets.GetContents(code, clauseStart, clauseEnd).Substring("Of ".Length).Trim(), ',', false);
			else
				return false;
		}

		// Source and code must both have arguments or both lack them; "List" in the code does not
		// match a source entry "List<T>".
		if (sourceArguments == null && codeArguments != null)
			return false;
		if (sourceArguments != null && codeArguments == null)
			return false;
		if (sourceArguments != null && codeArguments != null)
		{
			if (AppCore.SourceIsJava && codeArguments.Length == 1 && codeArguments[0].Length == 0)
			{
				isEmptyClause = true;
				newArguments = "";
				return true;
			}

			// Verify that the template types match the source template types or are a wildcard in the source.
			if (sourceArguments.Length == codeArguments.Length)
			{
				for (int i = 0; i < sourceArguments.Length; i++)
				{
					string sourceArgument = sourceArguments[i].Trim();
					string codeArgument;

					if (AppCore.EitherSideIsCpp)
						codeArgument = codeArguments[i].Trim().TrimEnd('*', '&', ' ');
					else
						codeArgument = codeArguments[i].Trim();

					// Check for a wildcard in the template.
					if (sourceArgument == "?")
					{
						// Check for a named wildcard in the destination.
						if (targetArguments != null && i < targetArguments.Length)
						{
							if (i > 0 && newArguments.Length > 0)
								newArguments += ", ";

							if (targetArguments[i] == "?")
								newArguments += codeArgument;
							else
								newArguments += targetArguments[i];
						}
					}
					else // not a wildcard
					{
						if (codeArgument == sourceArgument)
						{
							// Check for a named wildcard in the destination.
							if (targetArguments != null && i < targetArguments.Length)
							{
								if (i > 0 && newArguments.Length > 0)
									newArguments += ", ";

								newArguments += targetArguments[i];
							}
						}
						else
						{
							BasicType codeKind = ExpressionTypes.GetBasicType(codeArgument);
							BasicType sourceKind = ExpressionTypes.GetBasicType(sourceArgument);

							// Arguments that differ in text still match when both are classified
							// as the same kind other than None.
							if (codeKind != BasicType.None && codeKind == sourceKind)
							{
								// Check for a named wildcard in the destination.
								if (targetArguments != null && i < targetArguments.Length)
								{
									if (i > 0 && newArguments.Length > 0)
										newArguments += ", ";

									newArguments += targetArguments[i];
								}
							}
							else
								return false;
						}
					}
				}
			}
			else
				return false;
		}

		// Target arguments past the source count are appended; with source "Map<?>" and target
		// "Dict<?, int>", code "Map<string>" gives "string, int".
		if (targetArguments != null && (sourceArguments == null || targetArguments.Length > sourceArguments.Length))
		{
			if (newArguments.Length > 0)
				newArguments += ", ";
			if (sourceArguments == null)
			{
				for (int i = 0; i < targetArguments.Length; i++)
				{
					if (i > 0)
						newArguments += ", ";
					newArguments += targetArguments[i];
				}
			}
			else
			{
				for (int i = sourceArguments.Length; i < targetArguments.Length; i++)
				{
					// The separator here depends on i relative to sourceArguments.Length, because
					// the first appended argument already got its separator above.
					if (i > sourceArguments.Length)
						newArguments += ", ";
					newArguments += targetArguments[i];
				}
			}
		}

		return true;
	}
	public static void AddRulesForType(string targetType, string typeArguments)
	{
		// Check for the type with a template in the declaration.
		IReadOnlyList<string> sourceTypes = FindSourceTypes(targetType, typeArguments);
		// Rules come from every matching source type; only when there is none is the target name
		// itself used to look up rules.
		if (sourceTypes.Count > 0)
		{
			foreach (string sourceType in sourceTypes)
			{
				// A null rule list means there are no rules for this type, and nothing is added.
				IReadOnlyList<MemberRule> rules = MemberRules.ForType(sourceType, typeArguments);
				if (rules != null)
					ConversionContext.Current.AddRules(rules);
			}
		}
		else
		{
			IReadOnlyList<MemberRule> rules = MemberRules.ForType(targetType, typeArguments);
			if (rules != null)
				ConversionContext.Current.AddRules(rules);
		}
	}
	public static void AddRulesForTypes(IReadOnlyList<string> types)
	{
		foreach (string type in types)
		{
			// Check for the type with a template in the declaration.
			Code_Conversion_Core.ExpressionScanner.SplitGenericType(type, out string typeName, out string typeArguments);
			IReadOnlyList<string> sourceTypes = FindSourceTypes(typeName, typeArguments);
			if (sourceTypes.Count > 0)
			{
				foreach (string sourceType in sourceTypes)
				{
					IReadOnlyList<MemberRule> rules = MemberRules.ForType(sourceType, typeArguments);
					if (rules != null)
						ConversionContext.Current.AddRules(rules);
				}
			}
			else
			{
				IReadOnlyList<MemberRule> rules = MemberRules.ForType(typeName, typeArguments);
				if (rules != null)
					ConversionContext.Current.AddRules(rules);
			}
		}
	}
	public static void AddRulesForOtherTypes(IReadOnlyList<string> types)
	{
		foreach (string type in types)
		{
			// Check for the type with a template in the declaration.
			Code_Conversion_Core.ExpressionScanner.SplitGenericType(type, out string typeName, out string typeArguments);
			IReadOnlyList<string> sourceTypes = FindSourceTypes(typeName, typeArguments);
			if (sourceTypes.Count > 0)
			{
				foreach (string sourceType in sourceTypes)
				{
					IReadOnlyList<MemberRule> rules = MemberRules.ForType(sourceType, typeArguments);
					if (rules != null)
						ConversionContext.Current.AddRules(rules);
				}
			}
			else
			{
				IReadOnlyList<MemberRule> rules = MemberRules.ForType(typeName, typeArguments);
				if (rules != null)
					ConversionContext.Current.AddRules(rules);
			}
		}
	}
	public static void ApplyTypeRules(ref string code, ref string name, int position)
	{
		// Rules run in order, and the first that reports success ends the search, so order decides
		// which rule wins.
		if (ConversionContext.Current.Rules != null)
		{
			foreach (MemberRule rule in ConversionContext.Current.Rules)
			{
				if (rule.Apply(ref code, position, ref name))
					return;
			}
		}
	}
}
