/// <summary>
/// Highlight categories: keywords, types, comments, preprocessor terms, string literals, includes.
/// </summary>
public enum HighlightItemKind
{
	KeywordItems,
	TypeItems,
	CommentItems,
	PreprocessorTermItems,
	StringLiteralItems,
	IncludeFilesOrModuleNames
}
