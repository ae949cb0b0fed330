/*
 * Decides which namespace imports a converted file needs and strips namespace qualifiers from
 * code. The constructor picks a namespace list for the active conversion direction, each entry
 * carrying type names that signal its use. RemoveQualifiers scans a code line, removes
 * "Namespace." prefixes before those names and marks the namespace active; the Activate methods
 * and EnableLinq mark namespaces directly. Declarations and GetMissingDeclarations then turn the
 * active set into C# using lines or VB Imports lines.
 */
using System;
using System.Collections.Generic;
using EvteTo;

internal sealed class CsUsings
{
    /// <summary>
    /// Kept in a fixed order that also sets the order of the emitted declarations. Clone copies
    /// only this reference, so a clone shares the list and its Util entries, and activation on one
    /// shows in the other.
    /// </summary>
    private readonly List<Util> namespaces;

    /// <summary>
    /// Static, so EnableLinq affects every instance, and every constructor call resets it to false.
    /// </summary>
    private static bool usesLinq;

    public CsUsings()
    {
        usesLinq = false;

        // The first direction flag that is set picks the list; if none of the four is set,
        // namespaces stays null, and the other members read it.
        if (AppCore.VBToCSharp)
        {
            namespaces = new()
            {
                new Util("System", new List<string>(new[] { "Array", "Convert", "DateTime", "Math", "MathF", "StringComparison", "Nullable" })),
                new Util("System.Windows.Forms", new List<string>(new[] { "MessageBox", "DialogResult" } ) )
            };
        }
        else if (AppCore.CSharpToVB)
        {
            namespaces = new()
            {
                new Util("System", new List<string>(new[] { "DateTime", "Environment", "Math", "MathF", "Nullable" })),
                new Util("Microsoft.VisualBasic", new List<string>(new[] { "Constants", "ControlChars", "Strings" }))
            };
        }
        else if (AppCore.JavaToCSharp)
        {
            namespaces = new List<Util>();
            namespaces.Add(new Util("System", new List<string>(new[] {
                "Array", "Console", "Convert", "DateTime", "DayOfWeek", "Enum", "Environment", "Exception",
                "ICloneable", "IComparable", "Math", "MidpointRounding", "NonSerialized", "Obsolete", "Random", "Serializable",
                "StringComparer", "StringComparison", "TimeSpan", "Type",
                "Action", "Func", "Predicate", "Comparison", "Guid", "IDisposable", "ArgumentOutOfRangeException", "ArithmeticException", "FormatException",
                "IndexOutOfRangeException", "InvalidCastException", "InvalidOperationException", "NotSupportedException", "NullReferenceException" })));
            namespaces.Add(new Util("System.Collections", new List<string>(new[] { "ArrayList", "BitArray", "DictionaryEntry", "Hashtable" })));
            namespaces.Add(new Util("System.Collections.Concurrent", new List<string>(new[] { "ConcurrentDictionary" })));
            namespaces.Add(new Util("System.Collections.Generic", new List<string>(new[] {
                "Comparer", "Dictionary", "HashSet", "ICollection", "IComparer", "IDictionary", "IEnumerable", "IEnumerator", "IList",
                "ISet", "KeyValuePair", "LinkedList", "List", "SortedDictionary", "SortedSet", "Stack", "Queue", "KeyNotFoundException" })));
            namespaces.Add(new Util("System.Diagnostics", new List<string>(new[] { "Debug" })));
            namespaces.Add(new Util("System.Globalization", new List<string>(new[] { "UnicodeCategory" })));
            namespaces.Add(new Util("System.IO", new List<string>(new[] { "IOException", "Directory", "File", "FileAccess", "FileMode", "FileStream", "MemoryStream", "Path", "Stream", "StreamReader", "StreamWriter",
                "FileStream_Output", "FileStream_Input", "MemoryStream_Output", "MemoryStream_Input", "Stream_Output", "Stream_Input", "StreamWriter_BufferedWriter", "StreamWriter_OutputStreamWriter",
                "StreamWriter_FileWriter", "StreamReader_BufferedReader", "StreamReader_OutputStreamReader", "StreamReader_FileReader" })));
            namespaces.Add(new Util("System.Linq", new List<string>(new[] { "Enumerable" })));
            namespaces.Add(new Util("System.Numerics", new List<string>(new[] { "BigInteger" })));
            namespaces.Add(new Util("System.Reflection", new List<string>(new[] { "BindingFlags" })));
            namespaces.Add(new Util("System.Runtime.CompilerServices", new List<string>(new[] { "MethodImpl", "MethodImplOptions" })));
            // With no listed members, any "System.Runtime.InteropServices." prefix is removed by
            // RemoveQualifier and activates the namespace; ActivateInteropServices can also
            // activate it directly.
            namespaces.Add(new Util("System.Runtime.InteropServices", new List<string>()));
            namespaces.Add(new Util("System.Text", new List<string>(new[] { "Encoding", "StringBuilder" })));
            namespaces.Add(new Util("System.Text.RegularExpressions", new List<string>(new[] { "Regex" })));
            namespaces.Add(new Util("System.Threading", new List<string>(new[] { "Monitor", "Thread", "ThreadStart" })));
        }
        else if (AppCore.CppToCSharp)
        {
            namespaces = new List<Util>()
            {
                new Util("System", new List<string>(new[] { "Action", "Array", "Byte", "CharEnumerator", "Console", "Convert", "Func", "IntPtr", "Math", "MathF", "MidpointRounding", "Nullable",
                    "StringComparison", "Tuple", "UIntPtr" })),
                new Util("System.Collections.Generic", new List<string>(new[] { "List", "SortedDictionary", "Dictionary", "LinkedList", "Stack", "Queue", "SortedSet", "HashSet",
                    "IReadOnlyList", "IReadOnlyDictionary" })),
                new Util("System.Diagnostics", new List<string>(new[] { "Debug" })),
                new Util("System.Diagnostics.Contracts", new List<string>(new[] { "Contract" })),
                new Util("System.Numerics", new List<string>(new[] { "Complex" }))
            };
        }
    }

    public CsUsings Clone => (CsUsings)MemberwiseClone();

    public static void EnableLinq()
    {
        usesLinq = true;
    }

    public void ActivateCollectionsGeneric()
    {
        // Does nothing unless converting Java to C#. It marks the first entry named
        // System.Collections.Generic and stops; if there is no such entry, nothing changes.
        if (AppCore.JavaToCSharp)
        {
            foreach (Util c in namespaces)
            {
                if (c.Name == "System.Collections.Generic")
                {
                    c._active = true;
                    break;
                }
            }
        }
    }

    public void ActivateInteropServices()
    {
        if (AppCore.JavaToCSharp)
        {
            foreach (Util c in namespaces)
            {
                if (c.Name == "System.Runtime.InteropServices")
                {
                    c._active = true;
                    break;
                }
            }
        }
    }

    public void RemoveQualifiers(ref string code)
    {
        // VB Imports lines are left as they are, so their namespace names are not stripped.
        if (AppCore.TargetIsVB && TextUtil.StartsWithOrdinal(code, "Imports "))
            return;

        foreach (Util c in namespaces)
        {
            // Every namespace is tried on the same line in list order, so one line can activate
            // several.
            if (RemoveQualifier(ref code, c))
                c._active = true;
        }
    }

    /// <param name="util">A single element from the Usings list.</param>
    private bool RemoveQualifier(ref string code, Util util)
    {
        // A qualifier needs a dot, so lines without one skip the scan.
        if (code.IndexOf('.') == -1)
            return false;

        bool removed = false;

        int i = -1;
        // Each search restarts one past the previous hit, and after a removal the member name has
        // shifted to i. Example: with util "System" and code "System.Math.Abs(x)", i is 0 and
        // start is 7. If the name read there, "Math", is listed and unknown to the symbol table,
        // the first 7 characters go and code becomes "Math.Abs(x)".
        while ((i = TextScanner.IndexOfWord(code, util.Name, i + 1, true)) > -1)
        {
            // A stop request returns false at once; removals already made stay in code, but the
            // namespace is not marked active.
            if (AppCore.StopRequested)
                return false;

            if (TextScanner.CharAhead(code, i + util.Name.Length) == '.')
            {
                bool matches = false;

                int start = i + (util.Name + ".").Length;

                // A member list that is empty, as defined or after the constructor's filtering,
                // makes any name after the dot a match.
                if (util.Members.Count > 0)
                {
                    string word = Scanner.ReadName(code, start);
                    if (word.Length > 0)
                    {
                        foreach (string member in util.Members)
                        {
                            // A listed member still does not match when the symbol table knows it
                            // as a variable, method, class, enum constant or package, so that
                            // qualifier is kept.
                            if (word == member && !SymbolTable.Current.IsKnownVariable(member) && !SymbolTable.Current.IsKnownMethod(member) && !SymbolTable.Current.IsKnownClass(member)
                                && !SymbolTable.Current.IsKnownEnumConstant(member) && !SymbolTable.Current.IsKnownPackage(member))
                            {
                                matches = true;
                                break;
                            }
                        }
                    }
                }
                else //opens whole namespace
                    matches = true;

                if (matches)
                {
                    code = code.Remove(i, util.Name.Length + 1);
                    removed = true;
                }
            }
        }
        return removed;
    }

    /// <summary>
    /// Lets an EnableLinq request avoid adding a second LINQ declaration when a System.Linq list
    /// entry is already active.
    /// </summary>
    private bool LinqActive => namespaces.Exists(util => util._active && util.Name == "System.Linq");

    public IReadOnlyList<string> Declarations
    {
        get
        {
            List<string> decls = new();
            foreach (Util util in namespaces)
            {
                if (util._active)
                {
                    if (AppCore.TargetIsCSharp)
                        decls.Add("using " + util.Name + ";");
                    else if (AppCore.TargetIsVB)
                        decls.Add("Imports " + util.Name);
                }
            }
            // LINQ is added after the active namespaces unless RemoveQualifiers activated it already.
            if (usesLinq && !LinqActive)
            {
                if (AppCore.TargetIsCSharp)
                    decls.Add("using System.Linq;");
                else
                    decls.Add("Imports System.Linq");
            }

            return decls;
        }
    }

    /// <summary>
    /// Returns only the declarations not already present in code, joined by CRLF, or an empty
    /// string when none are missing. The LINQ line is appended once, without checking code for it.
    /// </summary>
    public string GetMissingDeclarations(System.Text.StringBuilder code)
    {
        string u = "";
        foreach (Util util in namespaces)
        {
            if (util._active)
            {
                if (AppCore.TargetIsCSharp)
                {
                    string decl = "using " + util.Name + ";";
                    // The search text includes ";", so "using System;" is not found inside "using
                    // System.Text;".
                    if (TextScanner.IndexOfCode(code.ToString(), decl, 0, true) == -1)
                    {
                        if (u.Length > 0)
                            u += "\r\n";
                        u += decl;
                    }
                }
                else if (AppCore.TargetIsVB)
                {
                    string decl = "Imports " + util.Name;
                    // VB has no terminator, so CRLF is added to the search text to keep "Imports
                    // System" from matching inside "Imports System.Text". An Imports line not
                    // followed by CRLF is therefore reported as missing.
                    if (TextScanner.IndexOfCode(code.ToString(), decl + "\r\n", 0, true) == -1)
                    {
                        if (u.Length > 0)
                            u += "\r\n";
                        u += decl;
                    }
                }
            }
        }
        if (usesLinq && !LinqActive)
        {
            if (u.Length > 0)
                u += "\r\n";
            if (AppCore.TargetIsCSharp)
                u += "using System.Linq;";
            else
                u += "Imports System.Linq";
        }
        return u;
    }

    /// <summary>
    /// This class provides useful information to the <see cref="CsUsings"/> class.
    /// </summary>
    private sealed class Util
    {
        /// <summary>
        /// Once set, nothing in this class clears it, so a namespace stays active for the life of
        /// the instance and its clones.
        /// </summary>
        public bool _active;

        /// <summary>
        /// The namespace path.
        /// </summary>
        public string Name { get; }

        public bool IsSystem { get; }

        /// <summary>
        /// The names of the members belonging to the namespace that are looked for.
        /// The namespace will be opened, as long as just 1 member is used. This collection does not store all members.
        /// </summary>
        public List<string> Members { get; } = new();

        //name - the name of the namespace.
        public Util(string name, IReadOnlyList<string> members)
        {
            Name = name;
            IsSystem = name == "System";

            // Names that SymbolTable.Current reports as types when this runs are dropped, so a
            // source type sharing a listed name is not taken as a signal; the member lists
            // therefore depend on the symbol table's state when CsUsings is built.
            foreach (string m in members)
            {
                if (!SymbolTable.Current.IsKnownType(m, 0))
                    Members.Add(m);
            }
        }
    }
}
