/*
 * Functional-interface shapes in consumer, predicate, supplier, operator and function families,
 * with int, long and double variants and their to-type and bi-argument forms. None, declared
 * first, marks no match.
 */
using System;

enum FunctionalInterfaceType
{
	None,
	Consumer,
	BiConsumer,
	IntConsumer,
	DoubleConsumer,
	LongConsumer,
	ObjIntConsumer,
	ObjDoubleConsumer,
	ObjLongConsumer,
	Predicate,
	BiPredicate,
	IntPredicate,
	DoublePredicate,
	LongPredicate,
	Supplier,
	LongSupplier,
	DoubleSupplier,
	BooleanSupplier,
	IntSupplier,
	BinaryOperator,
	UnaryOperator,
	DoubleBinaryOperator,
	DoubleUnaryOperator,
	IntBinaryOperator,
	IntUnaryOperator,
	LongBinaryOperator,
	LongUnaryOperator,
	Function,
	BiFunction,
	IntFunction,
	DoubleFunction,
	LongFunction,
	DoubleToIntFunction,
	DoubleToLongFunction,
	IntToDoubleFunction,
	IntToLongFunction,
	LongToDoubleFunction,
	LongToIntFunction,
	ToDoubleBiFunction,
	ToDoubleFunction,
	ToIntBiFunction,
	ToIntFunction,
	ToLongBiFunction,
	ToLongFunction
}
