/// <summary>
/// Control block kinds, with NoBlock and a catch-all OtherBlock.
/// </summary>
enum ControlBlockKind
{
	NoBlock,
	IfBlock,
	ElseIfBlock,
	ForBlock,
	WhileBlock,
	DoWhileBlock,
	SwitchBlock,
	OtherBlock
}
