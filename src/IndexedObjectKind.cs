/// <summary>
/// Kinds of indexed objects: arrays, abstract-typed values, indexer types, None.
/// </summary>
enum IndexedObjectKind
{
	ArrayObjectType,
	ClassInheritsOrIsOfTypeAbstractClassWithNoValue,
	NonGenericTypeWithIndexer,
	None
};
