/*
 * Declares items exposing a read-only integer Index and string Name.
 */
using System;

interface IIndexedItem
{
    int Index { get; }
    string Name { get;  }
}
