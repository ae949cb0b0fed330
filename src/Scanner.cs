using System;
using System.Diagnostics;

public static class Scanner
{
	//A valid common variable/field/method name can be a combination of unicode letters, numbers, the $ and _ symbols,
	//and can't begin with a number:
	[DebuggerStepThrough]
	internal static bool IsFirstNameChar(char character)
	{
		// A letter, '_' or '@' (a verbatim-name prefix); a digit only follows the first character.
		if (IsLetterChar(character))
			return true;
		else if (character == '_')
			return true;
		else if (character == '@')
			return true;
		else
			return false;
	}

	[DebuggerStepThrough]
	internal static bool IsNameChar(char character)
	{
		return IsLetterChar(character) || char.IsDigit(character) || character == '_';
	}

	[DebuggerStepThrough]
	internal static bool IsLetterChar(char character)
	{
		if (character == 0)
			return false;

		//Note: valid variable names frequently include the '$' symbol, e.g. "$this" used in anonymous inner classes, so it should always be accepted:
		if (character == '$')
			return true;

		//Isn't in ASCII Range (so speed up the compare)
		if (character > 127)
			return true;

		return char.IsLetter(character);
	}

	/// <summary>
	/// Any one of these characters means the text is not a single combined name, e.g.
	/// "List&lt;int&gt;" or "a b".
	/// </summary>
	private static readonly char[] invalidGenericDataTypeCharacters = new char[]
		{' ', '{', '}', '[', ']', '(', ')', '=', ',', '/', '<', '>', '+', '*', '-', ';', ':', '"', '^', '~', '#', '%', '&', '|', '\'', '\\', '?', '!', '`'};

	[DebuggerStepThrough]
	public static bool IsValidIdentifierName(string text)
	{
		if (text.Length == 0)
			return false;

		if (char.IsDigit(text[0]))
			return false;

		if (AppCore.Cpp)
		{
			// C++ member access "::" and "->" is treated as '.', so qualified C++ names validate
			// like dotted ones.
			text = text.Replace("::", ".").Replace("->", ".");
		}

		int lastAtSignPos = text.LastIndexOf('@');
		// An '@' may appear only at the start or right after a '.', e.g. "a.@class" but not "a@b".
		if (lastAtSignPos > 0 && text[lastAtSignPos - 1] != '.')
			return false;

		//NOTE: For Generics the names will be combined (i.e. not have <, >, {}, (), etc...)
		if (text.Trim().IndexOfAny(invalidGenericDataTypeCharacters) > -1)
			return false;

		return true;
	}

	//Get a valid variable name backwards from the specified last position in the string.
	[DebuggerStepThrough]
	public static string ReadNameBackwards(string word, int pos = -1)
	{
		// pos defaults to the last character. Trailing whitespace before pos is skipped.
		if (pos == -1)
			pos = word.Length - 1;
		int last = -1;
		for (int i = pos; i > -1; i--)
		{
			if (word[i] != ' ' && word[i] != '\t' && word[i] != '\r' && word[i] != '\n')
			{
				last = i;
				break;
			}
		}

		if (last == -1) //If len(word) = 0 then there is nothing to do
			return "";

		for (int i = last; i > -1; i--)
		{
			//If it's an @ sign then it starts a verbatim name
			if (word[i] == '@')
			{
				// A '@' ends the backward scan and is included in the name.
				return word.Substring(i, 1 + last - i);
			}
			//If it's not a valid name character string
			else if (!IsLetterChar(word[i]) && !char.IsDigit(word, i) && word[i] != '_')
			{
				if (last > i)
					return word.Substring(i + 1, last - i);
				else
					return "";
			}
		}

		// The scan ran to the start, so the name begins at index 0.
		if (last == word.Length - 1)
			return word;
		else
			return word.Substring(0, last + 1);
	}

	//Get a valid qualified identifier backwards from the specified last position in the string.
	[DebuggerStepThrough]
	public static string ReadFullyQualifiedIdentifierBackwards(string word, int pos = -1)
	{
		if (pos == -1)
			pos = word.Length - 1;
		int last = -1;
		for (int i = pos; i > -1; i--)
		{
			if (word[i] != ' ' && word[i] != '\t' && word[i] != '\r' && word[i] != '\n')
			{
				last = i;
				break;
			}
		}

		if (last == -1) //If len(word) = 0 then there is nothing to do
			return "";

		for (int i = last; i > -1; i--)
		{
			//If it's not a valid name character string
			if (!IsLetterChar(word[i]) && !char.IsDigit(word[i]) && word[i] != '_')
			{
				if (AppCore.Cpp)
				{
					// The index steps over both characters of "::" or "->", so the scan continues
					// into the qualifier.
					if (i > 0 && word[i - 1] == ':' && word[i] == ':')
						i--; //C++/CLI
					else if (i > 0 && word[i - 1] == '-' && word[i] == '>')
						i--; //C++/CLI
					else if (word[i] == '@')
					{
						// An '@' counts as a verbatim prefix only when it is not right after a
						// separator. Otherwise the scan continues past it.
						if (i > 1 && word[i - 1] != '.' && !(word[i - 2] == ':' && word[i - 1] == ':') && !(word[i - 2] == '-' && word[i - 1] == '>'))
							return word.Substring(i, 1 + last - i);
					}
					else if (i > 0 && word[i] == '.')
					{
						//Do nothing, keep adding to identifier...
					}
					else
					{
						if (last > i)
							return word.Substring(i + 1, last - i);
						else
							return "";
					}
				}
				else
				{
					if (word[i] == '@')
					{
						if (i > 1 && word[i - 1] != '.')
							return word.Substring(i, 1 + last - i);
					}
					else if (i > 0 && word[i] == '.')
					{
						//Do nothing, keep adding to identifier...
					}
					else
					{
						if (last > i)
							return word.Substring(i + 1, last - i);
						else
							return "";
					}
				}
			}
		}

		if (last == word.Length - 1)
			return word;
		else
			return word.Substring(0, last + 1);
	}

	[DebuggerStepThrough]
	public static bool EndsIdentifier(string text, int currPosDelimiter)
	{
		// Reports whether the delimiter directly follows a member access ('.', or "::"/"->" in
		// C++). The out overload also gives the index where the separator starts.
		if (currPosDelimiter > 0)
		{
			if (text[currPosDelimiter - 1] == '.')
				return true;
			if (currPosDelimiter > 1 && AppCore.Cpp && text[currPosDelimiter - 2] == ':' && text[currPosDelimiter - 1] == ':')
				return true;
			if (currPosDelimiter > 1 && AppCore.Cpp && text[currPosDelimiter - 2] == '-' && text[currPosDelimiter - 1] == '>')
				return true;
		}
		return false;
	}

	[DebuggerStepThrough]
	public static bool EndsIdentifier(string text, int currPosDelimiter, out int identifierEndPos)
	{
		if (currPosDelimiter > 0)
		{
			if (text[currPosDelimiter - 1] == '.')
			{
				identifierEndPos = currPosDelimiter - 1;
				return true;
			}
			if (currPosDelimiter > 1 && AppCore.Cpp && text[currPosDelimiter - 2] == ':' && text[currPosDelimiter - 1] == ':')
			{
				identifierEndPos = currPosDelimiter - 2;
				return true;
			}
			if (currPosDelimiter > 1 && AppCore.Cpp && text[currPosDelimiter - 2] == '-' && text[currPosDelimiter - 1] == '>')
			{
				identifierEndPos = currPosDelimiter - 2;
				return true;
			}
		}
		identifierEndPos = -1;
		return false;
	}

	//Get a valid variable name at the specified position in the string (assumes forward parsing):
	//For example, in string "hello world", passing 0 into the function will return "hello", passing 5 will return "world".
	[DebuggerStepThrough]
	public static string ReadName(string text, int position = 0)
	{
		//Eat whitespace and other dead letters so there's names left to be
		//processed for the rest of the function.
		int first = -1;
		for (int i = position; i < text.Length; i++)
		{
			if (text[i] != ' ' && text[i] != '\t')
			{
				first = i;
				break;
			}
		}
		if (first == -1) //If len(word) = 0 then there is nothing to do
			return "";

		// Whitespace other than spaces and tabs is not skipped, so a newline at the start gives
		// "".
		if (!IsFirstNameChar(text[first]))
			return "";

		for (int i = first + 1; i < text.Length; i++)
		{
			//If it's not a valid name character string
			if (!IsLetterChar(text[i]) && !char.IsDigit(text[i]) && text[i] != '_')
			{
				return text.Substring(first, i - first);
			}
		}

		if (first == 0)
			return text;
		else
			return text.Substring(first);
	}

	[DebuggerStepThrough]
	//Get a valid identifier name at the specified position in the string (assumes forward parsing):
	//For example, in string "Console.WriteLine()", passing 0 into the function will return "Console.WriteLine", passing 8 into the function will return "WriteLine".
	public static string ReadFullyQualifiedIdentifier(string text, int position = 0)
	{
		//Eat whitespace and other dead letters so there's names left to be
		//processed for the rest of the function.
		int first = -1;
		for (int i = position; i < text.Length; i++)
		{
			if (text[i] != ' ' && text[i] != '\t')
			{
				first = i;
				break;
			}
		}
		if (first == -1) //If len(word) = 0 then there is nothing to do
			return "";

		if (!IsFirstNameChar(text[first]))
			return "";

		bool inQualifier = false;
		for (int i = first + 1; i < text.Length; i++)
		{
			//If it's not a valid name character string
			if (!IsLetterChar(text[i]) && !char.IsDigit(text[i]) && text[i] != '_')
			{
				// An '@' counts only right after a separator, e.g. "a.@class"; elsewhere it ends
				// the name.
				if (inQualifier && text[i] == '@')
				{
					//C# identifier may have been declared a keyword by preceding it with @ sign
					//Keep looking for identifier...
					inQualifier = false;
				}
				else if (text[i] == '.')
				{
					//Name is qualified, so keep looking at each segment of the name delimited by '.' until finished...
					inQualifier = true;
				}
				else
				{
					// For C++, the loop index skips the second separator char; "::" or "->" as the
					// last char of the text ends the name.
					if (AppCore.Cpp && i < text.Length - 1)
					{
						if (text[i] == ':' && text[i + 1] == ':')
						{
							inQualifier = true;
							i++;
						}
						else if (text[i] == '-' && text[i + 1] == '>')
						{
							inQualifier = true;
							i++;
						}
						else
						{
							return text.Substring(first, i - first);
						}
					}
					else
					{
						return text.Substring(first, i - first);
					}
				}
			}
			else
			{
				inQualifier = false;
			}
		}

		if (first == 0)
			return text;
		else
			return text.Substring(first);
	}

	[DebuggerStepThrough]
	//Keeps only the characters of the text that are valid in a name (letters, digits, '$' and '_')
	internal static string FormatAsValidLanguageIndependentIdentifier(string text)
	{
		// The name is built by appending one character at a time, in order. An input with no valid
		// characters gives "".
		string validName = "";
		for (int i = 0; i < text.Length; i++)
		{
			if (IsLetterChar(text[i]) || char.IsDigit(text[i]) || text[i] == '_')
			{
				validName += text[i];
			}
		}
		return validName;
	}
}
