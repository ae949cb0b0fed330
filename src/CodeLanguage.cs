/*
 * Source languages: VB, C++, Java, C#, Python, plus FooCode.
 */
using System.CodeDom.Compiler;

public enum CodeLanguage
{
	VBCode,
	CPlusCode,
	JavaCode,
	CSharpCode,
	PythonCode,
	FooCode
}
