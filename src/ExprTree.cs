/*
 * Decides whether a candidate type or member name refers to a given type name under one namespace
 * or a list of namespaces, following the case and Java-package settings in AppCore and falling
 * back to Recursively_IsAssignableFrom. Looks at the operators on either side of a token in code
 * text to set flags for a conditional-AND, multiplication or less-than conversion. Also provides
 * nullable, primitive, boolean and char predicates that split a type name with
 * TryGetExpressionType and unwrap a Nullable or optional wrapper to its first type argument.
 */
using System;
using System.Collections.Generic;

internal static partial class ExpressionTypes
{
	private static bool TypeNameMatches( string typeName, string candidateName, string namespaceName )
	{
		// Prefix and suffix matching runs only when the candidate is at least as long as the type
		// name; a shorter candidate skips straight to the assignability fallback at the end.
		if ( candidateName.Length >= typeName.Length )
		{
			// With Java packages on, a type name also matches its implicit java.lang form, e.g.
			// typeName "String" against candidate "java.lang.String".
			if ( AppCore.ResolveJavaPackages && candidateName.IndexOf( '.' ) > -1 && candidateName == "java.lang." + typeName )
			{
				return true;
			}

			// An empty type name means the candidate must name the namespace itself or one of its
			// leading segments, e.g. namespace "A.B" matches candidate "A" through the "A." prefix
			// test.
			if ( typeName.Length == 0 )
			{
				if ( AppCore.ProjectIsCaseInsensitive )
				{
					if ( string.Equals( namespaceName, candidateName, StringComparison.OrdinalIgnoreCase ) )
					{
						return true;
					}

					if ( namespaceName.IndexOf( '.' ) > -1 && TextUtil.StartsWithOrdinal(namespaceName, candidateName + ".") )
					{
						return true;
					}
				}
				else
				{
					if ( namespaceName == candidateName )
					{
						return true;
					}

					if ( namespaceName.IndexOf( '.' ) > -1 && TextUtil.StartsWithOrdinal( namespaceName, candidateName + "." ) )
					{
						return true;
					}
				}
			}
			else if ( namespaceName.Length == 0 )
			{
				// With no namespace, only a dotted type name whose trailing segments equal the
				// candidate matches, e.g. "Sys.List" against "List"; both case branches run the
				// same ordinal suffix test.
				if ( AppCore.ProjectIsCaseInsensitive )
				{
					if ( typeName.IndexOf( '.' ) > -1 && TextUtil.EndsWithOrdinal(typeName, "." + candidateName) )
					{
						return true;
					}
				}
				else
				{
					if ( typeName.IndexOf( '.' ) > -1 && TextUtil.EndsWithOrdinal( typeName, "." + candidateName ) )
					{
						return true;
					}
				}
			}
			else if ( namespaceName.IndexOf( '.' ) > -1 )
			{
				// Dotted namespace: the segments to walk come either from the namespace or, in
				// Java mode, from the current package and class.
				string[] splitTargetTypeName;

				string projectNamespace = "";
				if ( AppCore.ResolveJavaPackages )
				{
					projectNamespace = ConversionContext.Current.PackageName;

					if ( projectNamespace.Length > 0 )
					{
						string projectClassName = ConversionContext.Current.ClassName;

						if ( projectClassName.Length > 0 )
						{
							// Dots in the package are swapped for '*' so the whole package stays
							// one segment, then restored: package "a.b" with class "C" gives
							// "a*b.C", split into ["a*b","C"], then ["a.b","C"].
							splitTargetTypeName = TextScanner.SplitTopLevel( projectNamespace.Replace( '.', '*' ) + "." + projectClassName, '.', /* trimTrailingEmptyStrings = */ false );

							splitTargetTypeName[ 0 ] = splitTargetTypeName[ 0 ].Replace( '*', '.' );
						}
						else
						{
							splitTargetTypeName = new string[] { projectNamespace };
						}
					}
					else
					{
						// An empty package falls back to the namespace's own segments, as when
						// Java mode is off.
						splitTargetTypeName = TextScanner.SplitTopLevel( namespaceName, '.', /* trimTrailingEmptyStrings = */ false );
					}
				}
				else
				{
					splitTargetTypeName = TextScanner.SplitTopLevel( namespaceName, '.', /* trimTrailingEmptyStrings = */ false );
				}

				// Grows by one segment plus a trailing dot per step, so each pass tests typeName
				// under a longer prefix of the namespace.
				string currentNamespace = "";
				for ( int i = 0; i < splitTargetTypeName.Length; ++i )
				{
					// Taken when typeName equals this segment or begins with it followed by a dot,
					// i.e. typeName repeats part of the namespace.
					if
					(
						( AppCore.ProjectIsCaseInsensitive && ( string.Equals( typeName, splitTargetTypeName[ i ], StringComparison.OrdinalIgnoreCase ) || ( typeName.IndexOf( '.' ) > -1 && TextUtil.StartsWithOrdinal(typeName, splitTargetTypeName[ i ] + ".") ) ) )
						|| ( !AppCore.ProjectIsCaseInsensitive && ( typeName == splitTargetTypeName[ i ] || ( typeName.IndexOf( '.' ) > -1 && TextUtil.StartsWithOrdinal( typeName, splitTargetTypeName[ i ] + "." ) ) ) )
					)
					{
						if ( AppCore.ProjectIsCaseInsensitive )
						{
							string qualifiedName = currentNamespace + typeName;
							if ( string.Equals( qualifiedName, candidateName, StringComparison.OrdinalIgnoreCase ) )
							{
								return true;
							}

							if ( TextUtil.EndsWithOrdinal(qualifiedName, "." + candidateName) )
							{
								return true;
							}
						}
						else if ( AppCore.ResolveJavaPackages )
						{
							string qualifiedName = currentNamespace + typeName;
							if ( qualifiedName == candidateName )
							{
								return true;
							}

							// In Java mode a suffix match is accepted only when the built name is
							// outside the project package; an exact match at the line above has no
							// such limit.
							if ( !TextUtil.StartsWithOrdinal( qualifiedName, projectNamespace + "." ) && TextUtil.EndsWithOrdinal( qualifiedName, "." + candidateName ) )
							{
								return true;
							}
						}
						else
						{
							string qualifiedName = currentNamespace + typeName;
							if ( qualifiedName == candidateName )
							{
								return true;
							}

							if ( TextUtil.EndsWithOrdinal( qualifiedName, "." + candidateName ) )
							{
								return true;
							}
						}

						// The last segment is not appended, so the name is never extended past the
						// full namespace.
						if ( i < splitTargetTypeName.Length - 1 )
						{
							currentNamespace += splitTargetTypeName[ i ] + ".";

							string extendedName = currentNamespace + typeName;
							if ( AppCore.ProjectIsCaseInsensitive )
							{
								if ( string.Equals( extendedName, candidateName, StringComparison.OrdinalIgnoreCase ) )
								{
									return true;
								}

								if ( TextUtil.EndsWithOrdinal(extendedName, "." + candidateName) )
								{
									return true;
								}
							}
							else if ( AppCore.ResolveJavaPackages )
							{
								if ( extendedName == candidateName )
								{
									return true;
								}

								if ( !TextUtil.StartsWithOrdinal( extendedName, projectNamespace + "." ) && TextUtil.EndsWithOrdinal( extendedName, "." + candidateName ) )
								{
									return true;
								}
							}
							else
							{
								if ( extendedName == candidateName )
								{
									return true;
								}

								if ( TextUtil.EndsWithOrdinal( extendedName, "." + candidateName ) )
								{
									return true;
								}
							}
						}
					}
					else
					{
						// For a segment typeName does not start with, the prefix grows first and
						// is then tested: namespace "A.B", typeName "T" tries "A.T", then "A.B.T",
						// and candidate "B.T" matches on the second pass through the suffix test.
						currentNamespace += splitTargetTypeName[ i ] + ".";

						string qualifiedName = currentNamespace + typeName;
						if ( qualifiedName == candidateName )
						{
							return true;
						}

						// projectNamespace stays "" outside Java mode, so this prefix test then
						// checks for a leading ".".
						if ( !TextUtil.StartsWithOrdinal( qualifiedName, projectNamespace + "." ) && TextUtil.EndsWithOrdinal( qualifiedName, "." + candidateName ) )
						{
							return true;
						}
					}
				}
			}
			else
			{
				// Undotted namespace: a typeName that already starts with the namespace and ends
				// with the candidate matches, and so does namespace + "." + typeName, e.g. "N"
				// with "T" equalling candidate "N.T".
				if
				(
					AppCore.ProjectIsCaseInsensitive && TextUtil.StartsWithOrdinal(typeName, namespaceName + ".") && TextUtil.EndsWithOrdinal(typeName, "." + candidateName)
				)
				{
					return true;
				}

				if ( !AppCore.ProjectIsCaseInsensitive && TextUtil.StartsWithOrdinal( typeName, namespaceName + "." ) && TextUtil.EndsWithOrdinal( typeName, "." + candidateName ) )
				{
					return true;
				}

				string fullNamespaceName = namespaceName + "." + typeName;
				if ( AppCore.ProjectIsCaseInsensitive )
				{
					if ( string.Equals( fullNamespaceName, candidateName, StringComparison.OrdinalIgnoreCase ) )
					{
						return true;
					}

					if ( TextUtil.EndsWithOrdinal(fullNamespaceName, "." + candidateName) )
					{
						return true;
					}
				}
				else
				{
					if ( fullNamespaceName == candidateName )
					{
						return true;
					}

					if ( TextUtil.EndsWithOrdinal( fullNamespaceName, "." + candidateName ) )
					{
						return true;
					}
				}
			}
		}

		// Fallback for every case that did not match above, including shorter candidates: only
		// non-empty names not ending in ']' or '>' go to Recursively_IsAssignableFrom, and in
		// case-insensitive mode names ending in ')' are excluded as well.
		if
		(
			typeName.Length > 0
			&& !TextUtil.EndsWithChar( typeName, ']' )
			&& !TextUtil.EndsWithChar( candidateName, ']' )
			&& !TextUtil.EndsWithChar( typeName, '>' )
			&& !TextUtil.EndsWithChar( candidateName, '>' )
		)
		{
			if ( !AppCore.ProjectIsCaseInsensitive || ( !TextUtil.EndsWithChar( typeName, ')' ) && !TextUtil.EndsWithChar( candidateName, ')' ) ) )
			{
				if ( Recursively_IsAssignableFrom( typeName, candidateName ) )
				{
					return true;
				}
			}
		}

		return false;
	}


	private static bool TypeNameMatchesAnyNamespace( string typeName, string candidateName, IReadOnlyList<string> namespaceNames )
	{
		// A candidate shorter than the type name cannot contain it, and a null list has nothing to
		// match.
		if ( candidateName.Length < typeName.Length )
		{
			return false;
		}

		if ( namespaceNames == null )
		{
			return false;
		}

		foreach ( string namespaceName in namespaceNames )
		{
			// Empty namespace entries are skipped rather than treated as the global namespace.
			if ( namespaceName.Length == 0 )
			{
				continue;
			}

			// With no type name, the candidate must equal the namespace; the leading-segment test
			// is attempted only when GetQualifier gives an empty result for the candidate.
			if ( typeName.Length == 0 )
			{
				if ( AppCore.ProjectIsCaseInsensitive )
				{
					if ( string.Equals( namespaceName, candidateName, StringComparison.OrdinalIgnoreCase ) )
					{
						return true;
					}
				}
				else if ( namespaceName == candidateName )
				{
					return true;
				}

				if ( Code_Conversion_Core.ExpressionScanner.GetQualifier( candidateName ).Length != 0 )
				{
					continue;
				}

				if ( AppCore.ProjectIsCaseInsensitive )
				{
					if ( namespaceName.IndexOf( '.' ) > -1 && TextUtil.StartsWithOrdinal(namespaceName, candidateName + ".") )
					{
						return true;
					}
				}
				else if ( namespaceName.IndexOf( '.' ) > -1 && TextUtil.StartsWithOrdinal( namespaceName, candidateName + "." ) )
				{
					return true;
				}
			}
			else if ( AppCore.ProjectIsCaseInsensitive )
			{
				// A dotted candidate ending in "." + typeName matches when its qualifier, or the
				// whole candidate if the qualifier is empty, equals the namespace or is a leading
				// part of it.
				if ( candidateName.IndexOf( '.' ) > -1 && TextUtil.EndsWithOrdinal(candidateName, "." + typeName) )
				{
					string shortenedName = Code_Conversion_Core.ExpressionScanner.GetQualifier( candidateName );
					if ( shortenedName.Length == 0 )
					{
						if
						(
							string.Equals( namespaceName, candidateName, StringComparison.OrdinalIgnoreCase )
							|| ( namespaceName.IndexOf( '.' ) > -1 && TextUtil.StartsWithOrdinal(namespaceName, candidateName + ".") )
						)
						{
							return true;
						}
					}
					else if
					(
						string.Equals( namespaceName, shortenedName, StringComparison.OrdinalIgnoreCase )
						|| ( namespaceName.IndexOf( '.' ) > -1 && TextUtil.StartsWithOrdinal(namespaceName, shortenedName + ".") )
					)
					{
						return true;
					}

					// The length bound accepts only a candidate no longer than namespace + "." +
					// typeName: namespace "A", typeName "T" and candidate "A.T" give 1 + 1 + 1 >=
					// 3.
					if
					(
						TextUtil.StartsWithOrdinal(candidateName, namespaceName + ".")
						&& namespaceName.Length + typeName.Length + 1 >= candidateName.Length
					)
					{
						return true;
					}
				}
			}
			else if ( candidateName.IndexOf( '.' ) > -1 && TextUtil.EndsWithOrdinal( candidateName, "." + typeName ) )
			{
				// Case-sensitive version of the branch above, using == and ordinal prefix tests.
				string shortenedName = Code_Conversion_Core.ExpressionScanner.GetQualifier( candidateName );
				if ( shortenedName.Length == 0 )
				{
					if ( namespaceName == candidateName || TextUtil.StartsWithOrdinal( namespaceName, candidateName + "." ) )
					{
						return true;
					}
				}
				else if ( namespaceName == shortenedName || TextUtil.StartsWithOrdinal( namespaceName, shortenedName + "." ) )
				{
					return true;
				}

				if
				(
					TextUtil.StartsWithOrdinal( candidateName, namespaceName + "." )
					&& namespaceName.Length + typeName.Length + 1 >= candidateName.Length
				)
				{
					return true;
				}
			}
		}

		return false;
	}


	private static bool MemberNameMatchesAnyNamespace( string memberName, string candidateName, IReadOnlyList<string> namespaceNames )
	{
		// A candidate shorter than the member name cannot match; the current conversion context is
		// asked before any namespace is used.
		if ( candidateName.Length < memberName.Length )
		{
			return false;
		}

		if ( ConversionContext.Current.MatchesMember( memberName, candidateName ) )
		{
			return true;
		}

		if ( namespaceNames == null )
		{
			return false;
		}

		// Only a dotted candidate is checked against the namespaces; a bare name can match only
		// through MatchesMember.
		if ( candidateName.IndexOf( '.' ) > -1 )
		{
			foreach ( string namespaceName in namespaceNames )
			{
				// An empty member name accepts any candidate that lies inside a listed namespace;
				// otherwise the candidate must be exactly namespace + "." + memberName.
				if ( memberName.Length == 0 )
				{
					if ( AppCore.ProjectIsCaseInsensitive )
					{
						if ( TextUtil.StartsWithOrdinal(candidateName, namespaceName + ".") )
						{
							return true;
						}
					}
					else if ( TextUtil.StartsWithOrdinal( candidateName, namespaceName + "." ) )
					{
						return true;
					}
				}
				else
				{
					if ( AppCore.ProjectIsCaseInsensitive )
					{
						if ( string.Equals( namespaceName + "." + memberName, candidateName, StringComparison.OrdinalIgnoreCase ) )
						{
							return true;
						}
					}
					else
					{
						if ( namespaceName + "." + memberName == candidateName )
						{
							return true;
						}
					}
				}
			}
		}

		return false;
	}


	public static void AnalyzeTokenContext(
		string code,
		int tokenStart,
		int tokenEnd,
		out bool convertIntoConditionalAND,
		out bool convertIntoMultiplication,
		out bool convertIntoLESSTHAN
	)
	{
		// All three flags start false, so any early return reports no conversion.
		convertIntoConditionalAND = false;
		convertIntoMultiplication = false;
		convertIntoLESSTHAN = false;

		char characterAfter;

		// A token ending at the end of the code has no following character, so '\0' stands for it;
		// otherwise the character comes from TextScanner.CharAhead at tokenEnd.
		if ( tokenEnd == code.Length )
		{
			characterAfter = '\0';
		}
		else
		{
			characterAfter = TextScanner.CharAhead( code, tokenEnd );
		}

		// A token followed by member access, indexing or a call is left alone, with all flags
		// false.
		if ( characterAfter is '.' or '[' or '(' )
		{
			return;
		}

		// Trailing whitespace is trimmed so the operator just before the token decides the flag.
		string preText = code.Substring( 0, tokenStart ).TrimEnd();

		// A single '&', '|' or '^' sets the conditional-AND flag; "&&" and "||" are excluded.
		if ( TextUtil.EndsWithChar( preText, '&' ) && !TextUtil.EndsWithOrdinal( preText, "&&" ) )
		{
			convertIntoConditionalAND = true;
		}
		else if ( TextUtil.EndsWithChar( preText, '|' ) && !TextUtil.EndsWithOrdinal( preText, "||" ) )
		{
			convertIntoConditionalAND = true;
		}
		else if ( TextUtil.EndsWithChar( preText, '^' ) )
		{
			convertIntoConditionalAND = true;
		}
		else if ( TextUtil.EndsWithChar( preText, '+' ) || TextUtil.EndsWithChar( preText, '-' ) || TextUtil.EndsWithChar( preText, '/' ) || TextUtil.EndsWithChar( preText, '*' ) )
		{
			convertIntoMultiplication = true;
		}
		else if ( TextUtil.EndsWithOrdinal( preText, ">=" ) || TextUtil.EndsWithOrdinal( preText, "<=" ) || ( TextUtil.EndsWithChar( preText, '<' ) && !TextUtil.EndsWithOrdinal( preText, "<<" ) ) )
		{
			convertIntoLESSTHAN = true;
		}
		else if ( TextUtil.EndsWithChar( preText, '>' ) )
		{
			// For a preceding '>', the matching '<' is found; if the text before it ends in
			// "Nullable" or "optional", the '>' is taken to close a type argument list and no flag
			// is set.
			int posAngled = TextUtil.LastIndexOfOrdinal( code, ">", tokenStart );
			int posA = Brackets.FindOpeningAngle( code, posAngled );
			bool optional = false;
			if ( posA > -1 )
			{
				string optionalPre = code.Substring( 0, posA ).TrimEnd();
				if ( TextUtil.EndsWithOrdinal( optionalPre, "Nullable" ) || TextUtil.EndsWithOrdinal( optionalPre, "optional" ) ) { optional = true; }
			}

			if ( !optional ) { convertIntoLESSTHAN = true; }
		}

		// The text after the token is examined only when the token is not at the end and nothing
		// before it set a flag.
		if ( tokenEnd < code.Length && !convertIntoConditionalAND && !convertIntoLESSTHAN && !convertIntoMultiplication )
		{
			char characterBefore;
			if ( tokenStart == 0 )
			{
				characterBefore = '\0';
			}
			else
			{
				characterBefore = TextScanner.CharBehind( code, tokenStart - 1 );
			}

			// A token preceded by '.', ']' or ')' gets no flag from the operator after it.
			switch ( characterBefore )
			{
				case '.':
				case ']':
				case ')':
					break;

				default:
				{
					string postText = code.Substring( tokenEnd ).TrimStart();

					if ( TextUtil.StartsWithChar( postText, '&' ) && !TextUtil.StartsWithOrdinal( postText, "&&" ) )
					{
						convertIntoConditionalAND = true;
					}
					else if ( TextUtil.StartsWithChar( postText, '|' ) && !TextUtil.StartsWithOrdinal( postText, "||" ) )
					{
						convertIntoConditionalAND = true;
					}
					else if ( TextUtil.StartsWithChar( postText, '^' ) )
					{
						convertIntoConditionalAND = true;
					}
					else if ( TextUtil.StartsWithChar( postText, '+' ) || TextUtil.StartsWithChar( postText, '-' ) || TextUtil.StartsWithChar( postText, '/' ) || TextUtil.StartsWithChar( postText, '*' ) )
					{
						convertIntoMultiplication = true;
					}
					else
					{
						// ">=" is tested before '>' and "<=" before '<' so that the two-character
						// operator wins.
						string comparisonInnerToken = "";
						if ( TextUtil.StartsWithOrdinal( postText, ">=" ) )
						{
							comparisonInnerToken = ">=";
						}
						else if ( TextUtil.StartsWithChar( postText, '>' ) )
						{
							comparisonInnerToken = ">";
						}
						else if ( TextUtil.StartsWithOrdinal( postText, "<=" ) )
						{
							comparisonInnerToken = "<=";
						}
						else if ( TextUtil.StartsWithChar( postText, '<' ) && !TextUtil.StartsWithOrdinal( postText, "<<" ) )
						{
							comparisonInnerToken = "<";
						}
						else
						{
							comparisonInnerToken = "";
						}

						if ( comparisonInnerToken.Length > 0 )
						{
							// The operator is found again in the full code after tokenEnd, and its
							// right operand is read from the operator's last character; less-than
							// is set only for a non-empty operand other than KnownTokens.Marker.
							int comparisonInnerPreLength = TextUtil.IndexOfOrdinal( code, comparisonInnerToken, tokenEnd );

							string rightArrayOrParenthesisGroup = Code_Conversion_Core.ExpressionScanner.GetRightOperand( code, comparisonInnerPreLength + comparisonInnerToken.Length - 1, OperatorPrecedence.None ).Trim();
							if ( rightArrayOrParenthesisGroup.Length > 0 && rightArrayOrParenthesisGroup != KnownTokens.Marker )
							{
								convertIntoLESSTHAN = true;
							}
						}
					}
				}
				break;
			}
		}
	}


	public static bool IsNullableTypeName( string typeName )
	{
		// An empty name is never nullable.
		if ( typeName.Length > 0 )
		{
			// C++ "::" is turned into '.', so "System::Nullable" matches, and "std::optional"
			// becomes "std.optional", which counts only when MapJavaOptionalToCSharpNullable is
			// set.
			if ( AppCore.UsesCppScopeOperator )
			{
				typeName = typeName.Replace( "::", "." );
			}

			if ( typeName is "Nullable" or "System.Nullable" )
			{
				return true;
			}

			if ( AppCore.MapJavaOptionalToCSharpNullable && typeName == "std.optional" )
			{
				return true;
			}
		}

		return false;
	}


	public static bool IsNullableGenericType( string typeName )
	{
		string targetName;
		string paramsPortion;
		string genericsPortion;

		// Succeeds when TryGetExpressionType parses the name and its target name is a nullable
		// wrapper.
		if ( TryGetExpressionType( typeName, out targetName, out paramsPortion, out genericsPortion, false, false ) && IsNullableTypeName( targetName ) )
		{
			return true;
		}

		return false;
	}


	public static bool IsNullableGenericType( string typeName, out string underlyingTypeName )
	{
		underlyingTypeName = "";
		string targetName;
		string paramsPortion;
		string genericsPortion;

		// A non-empty parameter portion is also required here, so the first type argument is
		// returned as the underlying type; on failure the out value stays "".
		if ( TryGetExpressionType( typeName, out targetName, out paramsPortion, out genericsPortion, false, false ) && IsNullableTypeName( targetName ) && paramsPortion.Length > 0 )
		{
			underlyingTypeName = Util.GetTypeArgument( paramsPortion, 0 );
			return true;
		}

		return false;
	}


	public static bool IsNonNullableGenericType( string typeName )
	{
		string targetName;
		string paramsPortion;
		string genericsPortion;

		// True for any name that parses and whose target is not a nullable wrapper.
		return TryGetExpressionType( typeName, out targetName, out paramsPortion, out genericsPortion, false, false ) && !IsNullableTypeName( targetName );
	}


	public static bool IsNullableValueType( string typeName )
	{
		string targetName;
		string paramsPortion;
		string genericsPortion;

		// Besides a nullable target, the first type argument must be a primitive value type.
		return TryGetExpressionType( typeName, out targetName, out paramsPortion, out genericsPortion, false, false ) && IsNullableTypeName( targetName ) && IsPrimitiveValueType( Util.GetTypeArgument( paramsPortion, 0 ) );
	}


	public static bool IsNullableValueType(
		string targetName,
		string paramsPortion
	)
	{
		// Same test for a name that the caller has already split.
		return IsNullableTypeName( targetName ) && IsPrimitiveValueType( Util.GetTypeArgument( paramsPortion, 0 ) );
	}


	public static bool IsNullablePrimitiveType( string typeName )
	{
		string targetName;
		string paramsPortion;
		string genericsPortion;

		// The split target and parameter portion go to IsPrimitiveOrNullablePrimitive, which
		// accepts either a bare primitive or a nullable wrapper around one.
		return TryGetExpressionType( typeName, out targetName, out paramsPortion, out genericsPortion, false, false ) && IsPrimitiveOrNullablePrimitive( targetName, paramsPortion );
	}


	public static bool IsPrimitiveOrNullablePrimitive( string targetName, string paramsPortion )
	{
		PrimitiveType primitiveDataType;
		return IsPrimitiveOrNullablePrimitive( targetName, paramsPortion, out primitiveDataType );
	}


	public static bool IsPrimitiveOrNullablePrimitive( string targetName, string paramsPortion, out PrimitiveType primitiveDataType )
	{
		string firstGeneric;
		// With type arguments present, only a nullable wrapper is unwrapped to its first argument;
		// any other generic fails with PrimitiveType.None, while a name without arguments is
		// tested as it is.
		if ( paramsPortion.Length > 0 )
		{
			if ( IsNullableTypeName( targetName ) )
			{
				firstGeneric = Util.GetTypeArgument( paramsPortion, 0 );
			}
			else
			{
				primitiveDataType = PrimitiveType.None;
				return false;
			}
		}
		else
		{
			firstGeneric = targetName;
		}

		// IsIntegralType both decides the result and sets primitiveDataType.
		return IsIntegralType( firstGeneric, out primitiveDataType );
	}


	public static bool IsBooleanOrNullableBoolean( string targetName, string paramsPortion )
	{
		string firstGeneric;
		// Same unwrapping as IsPrimitiveOrNullablePrimitive, but the unwrapped name must map to
		// PrimitiveType.Boolean through GetBasicType.
		if ( paramsPortion.Length > 0 )
		{
			if ( IsNullableTypeName( targetName ) )
			{
				firstGeneric = Util.GetTypeArgument( paramsPortion, 0 );
			}
			else
			{
				return false;
			}
		}
		else
		{
			firstGeneric = targetName;
		}

		return GetBasicType( firstGeneric ) == PrimitiveType.Boolean;
	}


	public static bool IsCharOrNullableChar( string targetName, string paramsPortion )
	{
		string firstGeneric;
		// Same unwrapping again, with the unwrapped name required to map to PrimitiveType.Char.
		if ( paramsPortion.Length > 0 )
		{
			if ( IsNullableTypeName( targetName ) )
			{
				firstGeneric = Util.GetTypeArgument( paramsPortion, 0 );
			}
			else
			{
				return false;
			}
		}
		else
		{
			firstGeneric = targetName;
		}

		return GetBasicType( firstGeneric ) == PrimitiveType.Char;
	}
}
