/*
 * Distinguishes verbatim strings from raw string literals.
 */
using System.CodeDom.Compiler;

public enum StringLiteralKind
{
	VerbatimString,
	RawStringLiteral
}
