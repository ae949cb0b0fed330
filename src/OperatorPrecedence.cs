/// <summary>
/// Operator precedence tiers listed from unary operators down to bitwise and logical.
/// </summary>
enum OperatorPrecedence
{
	UnaryOps,
	MultiplicativeOrHigher,
	VBIntegerDivisionOrHigher,
	VBModulusOrHigher,
	AdditiveOrHigher,
	BitShiftsOrHigher,
	RelationalOrHigher,
	EqualityOrHigher,
	BitwiseAndLogicalOrHigher,
	None
};
