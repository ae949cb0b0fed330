/// <summary>
/// Kinds of helper classes, from byte-buffer simulation to rectangular arrays.
/// </summary>
enum HelperClassKind
{
	None,
	ByteBufferSimulation,
	ArrayHelper,
	DateTimeHelper,
	HashMapHelper,
	CollectionHelper,
	ListHelper,
	StringHelper,
	MathHelper,
	OtherHelper,
	ThreadHelper,
	RectangularArrays
}
