/// <summary>
/// Kinds of code blocks, from type bodies and methods to control flow, exception handling and using
/// blocks.
/// </summary>
enum CodeBlockKind
{
	UnknownBlock,
	LockBlock,
	ClassBlock,
	EnumBlock,
	InterfaceBlock,
	RecordBlock,
	MethodBlock,
	IfBlock,
	ElseIfBlock,
	ElseBlock,
	SwitchBlock,
	DoWhileBlock,
	WhileBlock,
	ForBlock,
	TryBlock,
	CatchBlock,
	FinallyBlock,
	UsingBlock,
	TryWithResourceManagementBlock
}
