/*
 * Keeps a fixed table of helper classes, one per HelperClassType, each with a display name, an
 * output file name, source text and a flag saying whether the current output uses it. Conversion
 * code flags a class through NotifyItemAdded, and Added and HasHelperClasses read the flags.
 * Flagged classes are emitted in one of two ways. InsertHelperClassCopyrights appends their text
 * to the converted text and clears each flag as it goes. CreateHelperClassFiles writes one file
 * per class and leaves the flags set. ResetChanges clears every flag between outputs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// This class manages initialization and writing of helper classes.
/// </summary>
internal static class Copyright
{
    /// <summary>
    /// Runs once before the class is first used, so the table is filled before any flag is read or
    /// set.
    /// </summary>
    static Copyright()
    {
        CreateTables();
    }

    /// <summary>
    /// The keys never change after CreateTables, only the managers' flags, so the loops below can
    /// update flags while enumerating Keys.
    /// </summary>
    private static readonly Dictionary<HelperClassType, HelperClassManager> helperClasses = new Dictionary<HelperClassType, HelperClassManager>();

    /// <summary>
    /// Pairs a helper's name, file name and text with the flag that marks it for output.
    /// </summary>
    private sealed class HelperClassManager
    {
        /// <summary>
        /// Used only for the status bar notification; an empty name suppresses it.
        /// </summary>
        readonly string name;
        public string Text { get; }
        public string HelperFileName { get; }
        public bool NeedsInsertion { get; set; }

        public HelperClassManager(string name, string HelperFileName, string text)
        {
            this.name = name;
            this.HelperFileName = HelperFileName;
            this.Text = text;
        }

        /// <summary>
        /// Marks the class as needed for the current output; the notification shows when it is
        /// first marked, not again on repeated calls.
        /// </summary>
        public void ItemAdded()
        {
            // The notification also needs the option turned on and a non-empty name; the flag
            // below is set either way.
            if (!NeedsInsertion && Options.General.ShowHelperClassNotifications && name.Length > 0)
            {
                StatusBar.Display(name);
            }

            NeedsInsertion = true;
        }
    }

    /// <summary>
    /// Clear keeps a repeat call from failing on duplicate keys in Add. Each file name is a fixed
    /// prefix, then the class name, then the code file extension.
    /// </summary>
    private static void CreateTables()
    {
        helperClasses.Clear();

        helperClasses.Add(HelperClassType.ByteBufferSimulation, new HelperClassManager(HelperClasses.ByteBufferSimulationClassName, "Corvel" + HelperClasses.ByteBufferSimulationClassName + AppCore.CodeFileExtension, HelperClasses.ByteBufferSimulationClassText));
        helperClasses.Add(HelperClassType.StringHelper, new HelperClassManager(HelperClasses.StringHelperClassName, "Corvel" + HelperClasses.StringHelperClassName + AppCore.CodeFileExtension, HelperClasses.StringHelperClassText));
        helperClasses.Add(HelperClassType.HashMapHelper, new HelperClassManager(HelperClasses.HashMapHelperClassName, "Corvel" + HelperClasses.HashMapHelperClassName + AppCore.CodeFileExtension, HelperClasses.HashMapHelperClassText));
        helperClasses.Add(HelperClassType.CollectionHelper, new HelperClassManager(HelperClasses.CollectionHelperClassName, "Corvel" + HelperClasses.CollectionHelperClassName + AppCore.CodeFileExtension, HelperClasses.CollectionHelperClassText));
        helperClasses.Add(HelperClassType.ListHelper, new HelperClassManager(HelperClasses.ListHelperClassName, "Corvel" + HelperClasses.ListHelperClassName + AppCore.CodeFileExtension, HelperClasses.ListHelperClassText));
        helperClasses.Add(HelperClassType.DateTimeHelper, new HelperClassManager(HelperClasses.DateTimeHelperClassName, "Corvel" + HelperClasses.DateTimeHelperClassName + AppCore.CodeFileExtension, HelperClasses.DateTimeHelperClassText));
        helperClasses.Add(HelperClassType.ArrayHelper, new HelperClassManager(HelperClasses.ArrayHelperClassName, "Corvel" + HelperClasses.ArrayHelperClassName + AppCore.CodeFileExtension, HelperClasses.ArrayHelperClassText));
        helperClasses.Add(HelperClassType.MathHelper, new HelperClassManager(HelperClasses.MathHelperClassName, "Corvel" + HelperClasses.MathHelperClassName + AppCore.CodeFileExtension, HelperClasses.MathHelperClassText));
        // The thread helper stores empty text; both emit methods substitute
        // ConverterHelper.ThreadHelperClassText for it.
        helperClasses.Add(HelperClassType.ThreadHelper, new HelperClassManager(ConverterHelper.ThreadHelperClassName, ConverterHelper.ThreadHelperFileName, ""));
    }

    /// <summary>
    /// Types not in the table are ignored rather than throwing.
    /// </summary>
    public static void NotifyItemAdded(HelperClassType e)
    {
        if (helperClasses.ContainsKey(e))
        {
            helperClasses[e].ItemAdded();
        }
    }

    /// <summary>
    /// False both for an unflagged type and for a type not in the table.
    /// </summary>
    public static bool Added(HelperClassType e)
    {
        return helperClasses.ContainsKey(e) && helperClasses[e].NeedsInsertion;
    }

    public static void ResetChanges()
    {
        foreach (HelperClassType key in helperClasses.Keys)
        {
            helperClasses[key].NeedsInsertion = false;
        }
    }

    /// <summary>
    /// For each flagged class, appends a blank line, a heading comment in the target language's
    /// comment style naming the product, another blank line and the class text, all with \r\n
    /// breaks. Because each flag is cleared afterwards, a second call appends nothing, and a later
    /// CreateHelperClassFiles or HasHelperClasses sees no helpers.
    /// </summary>
    public static void InsertHelperClassCopyrights(ref string text)
    {
        foreach (HelperClassType key in helperClasses.Keys)
        {
            if (helperClasses[key].NeedsInsertion)
            {
                string copyright = "\r\n\r\n" + TargetLanguage.CommentPrefix + " Helper class added by " + AppCore.ProductName + ":";
                if (key == HelperClassType.ThreadHelper)
                {
                    copyright += "\r\n\r\n" + ConverterHelper.ThreadHelperClassText;
                }
                else
                {
                    copyright += "\r\n\r\n" + helperClasses[key].Text;
                }
                text += copyright;
                helperClasses[key].NeedsInsertion = false;
            }
        }
    }

    /// <summary>
    /// Writes one file per flagged class into the folder path, named by HelperFileName; flags stay
    /// set.
    /// </summary>
    public static void CreateHelperClassFiles(string path, string newLine)
    {
        // Drops trailing separators of one kind before joining with DirectorySeparatorChar;
        // TrimEnd removes every repeat, so "out//" becomes "out".
        if (path.EndsWith('\\'))
        {
            path = path.TrimEnd('\\');
        }
        else if (path.EndsWith('/'))
        {
            path = path.TrimEnd('/');
        }

        foreach (HelperClassType key in helperClasses.Keys)
        {
            if (helperClasses[key].NeedsInsertion)
            {
                string FilePath = path + Path.DirectorySeparatorChar + helperClasses[key].HelperFileName;
                string text;

                if (key == HelperClassType.ThreadHelper)
                {
                    text = ConverterHelper.ThreadHelperClassText;
                }
                else
                {
                    text = helperClasses[key].Text;
                }
                // Ensures each written file has the line breaks given and ends with one.
                text = System.Text.RegularExpressions.Regex.Replace(text, "\r\n|\r|\n", newLine);
                // For example, text "a\rb" with newLine "\n" becomes "a\nb" above and "a\nb\n"
                // here.
                if (!text.EndsWith(newLine, StringComparison.Ordinal))
                {
                    text += newLine;
                }
                // The option decides whether the UTF-8 byte order mark is written.
                FileHelper.WriteAllText(FilePath, text, new UTF8Encoding(Options.General.EmitUtf8Identifier));
            }
        }
    }

    /// <summary>
    /// True as soon as any class is flagged; false once InsertHelperClassCopyrights has emitted
    /// them all.
    /// </summary>
    public static bool HasHelperClasses
    {
        get
        {
            foreach (HelperClassType key in helperClasses.Keys)
            {
                if (helperClasses[key].NeedsInsertion)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
