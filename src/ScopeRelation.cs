/// <summary>
/// How a second scope relates to a first: same, outside, or nested.
/// </summary>
enum ScopeRelation
{
	SameScope,
	SecondIsOutsideOfFirst,
	SecondIsNestedWithinFirst
}
