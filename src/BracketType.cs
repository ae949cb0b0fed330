/// <summary>
/// Bracket shapes (round, square, curly, angle), with None last.
/// </summary>
enum BracketType
{
	Round,
	Square,
	Curly,
	Angle,
	None
}
