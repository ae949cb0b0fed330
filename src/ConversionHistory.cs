/*
 * Keeps debugging records of a conversion run in static state: an indented message tree read back
 * through Tree, a rolling window of recently parsed lines that WriteLastLines writes to a file,
 * and per-step timings appended to a second file. Both recording switches are persisted settings
 * read on every call. RecordParsedLine, WriteLastLines and RecordConversionStep do nothing while
 * their switch is off, but AddTreeLine always records.
 */
using System.Collections.Generic;
using System.IO;
using EvteTo;

/// <summary>
/// A collection of useful debugging tools.
/// </summary>
public static class ConversionHistory
{
    /// <summary>
    /// Cap for lastLines; adding the 101st line drops the oldest, so the window always holds the
    /// latest 100.
    /// </summary>
    private const int MaxLastLines = 100;

    private static readonly List<string> treeLines = new();
    private static readonly List<string> lastLines = new();
    private static string lastCaller = "";
    private static string lastLinesConvertedPath;
    private static string conversionProcessPath;
    private static int treeDepth = 0;

    /// <summary>
    /// This method deletes the conversion_process.txt file from
    ///     the historical records.
    /// </summary>
    public static void DeleteConversionProcessFile()
    {
        if (File.Exists(ConversionProcessPath))
            File.Delete(ConversionProcessPath);
    }

    public static string LastLinesConvertedPath
    {
        get
        {
            // Built on first read and cached, so a later change to AppCore.DataFolder does not
            // move either file.
            lastLinesConvertedPath ??= $"{AppCore.DataFolder}{Path.DirectorySeparatorChar}last_lines_converted.txt";
            return lastLinesConvertedPath;
        }
    }

    public static string ConversionProcessPath
    {
        get
        {
            conversionProcessPath ??= $"{AppCore.DataFolder}{Path.DirectorySeparatorChar}conversion_process.txt";
            return conversionProcessPath;
        }
    }

    /// <param name="message">Actual message to write to file.</param>
    public static void AddTreeLine(string message)
    {
        // Depth rises before the line is added and falls only afterwards, so an opening '+' line
        // and its closing '-' line share one indent. From depth 0, "+A" lands at depth 1
        // unindented, "+B" at depth 2 with one four-space unit, and "-B" gets that same unit
        // before depth drops back to 1.
        if (TextUtil.StartsWithChar(message, '+'))
            treeDepth++;

        if (treeDepth > 1)
            treeLines.Add(TextScanner.Repeat(treeDepth - 1, "    ") + message);
        else
            treeLines.Add(message);

        if (TextUtil.StartsWithChar(message, '-'))
            treeDepth--;
    }

    public static string Tree
    {
        get
        {
            // The header ends in "\n" and every tree line is prefixed with "\n", so a blank line
            // separates the header from the first entry.
            string t = $"build date: {AppCore.BuildDate}\n";

            foreach (string s in treeLines)
                t += "\n" + s;

            return t;
        }
    }

    public static bool RecordConversionProcess
    {
        get => AppSettingsManager.ReadBoolSetting(RecordConversionProcessKey, false);
        set => AppSettingsManager.SaveBoolSetting(RecordConversionProcessKey, value);
    }

    public static bool RecordLastLinesParsed
    {
        get => AppSettingsManager.ReadBoolSetting(RecordLastLinesParsedKey, false);
        set => AppSettingsManager.SaveBoolSetting(RecordLastLinesParsedKey, value);
    }

    /// <param name="step">MUST be exact.</param>
    public static void RecordConversionStep(string fileName, int milliseconds, string step)
    {
        // An empty fileName is logged as "snippet", giving for example "snippet - parse - 12 ms"
        // followed by CRLF.
        if (RecordConversionProcess)
            FileHelper.AppendAllText(ConversionProcessPath, $"{(fileName.Length > 0 ? fileName : "snippet")} - " + step + " - " + milliseconds + " ms\r\n", System.Text.Encoding.UTF8);
    }

    private const string RecordConversionProcessKey = "record_conversion_process";

    /// <param name="callerName">Name of the method in which the caller is nested in.</param>
    /// <param name="isRecursive">Whether the current method call itself is recursive.</param>
    public static void RecordParsedLine(string code, string className, string callerName, bool isRecursive)
    {
        if (RecordLastLinesParsed)
        {
            // Every call replaces lastCaller, so only the most recent caller is kept, with
            // "(recursive)" appended when isRecursive is set.
            if (callerName.Length > 0)
                lastCaller = callerName + " - " + className + (isRecursive ? "(recursive)" : "");
            else
                lastCaller = "snippet - " + className + (isRecursive ? "(recursive)" : "");

            lastLines.Add(code);

            if (lastLines.Count > MaxLastLines)
                lastLines.RemoveAt(0); //remove first element
        }
    }

    public static void WriteLastLines()
    {
        if (RecordLastLinesParsed && lastLines.Count > 0) //switch is on and elements were added
        {
            string text = "";

            // Each line gets a leading CRLF, so the file starts with an empty line and ends with
            // the caller note behind the target language's comment prefix; WriteAllText replaces
            // any earlier file.
            for (int i = 0; i < lastLines.Count; i++)
                text += "\r\n" + lastLines[i];

            text += "\r\n" + TargetLanguage.CommentPrefix + lastCaller;

            FileHelper.WriteAllText(LastLinesConvertedPath, text, System.Text.Encoding.UTF8);

            // After clearing, the next write holds only lines recorded after this one, while
            // lastCaller keeps its value.
            lastLines.Clear();
        }
    }

    private const string RecordLastLinesParsedKey = "record_last_lines_parsed";
}
