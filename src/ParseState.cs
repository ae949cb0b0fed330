/// <summary>
/// Parse states: reading a header, or waiting for a closing brace.
/// </summary>
enum ParseState
{
	HeaderState,
	WaitingForClosingBrace
}
