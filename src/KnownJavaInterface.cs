/*
 * Known interfaces: iteration, comparison, map, list, collection, closeable, None.
 */
using System.Collections.Generic;

enum KnownJavaInterface
{
	None,
	Iterable,
	Comparator,
	Comparable,
	Map,
	List,
	Collection,
	Closeable
}
