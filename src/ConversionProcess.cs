/*
 * Runs one input text through the converter's pipeline and stores the converted text in Result.
 * Convert parses the input into a root string, may wrap it in a class, runs six processing phases
 * in a fixed order, then builds, formats and cleans up the output. After each stage it checks
 * AppCore.Cancelled and returns early, so a cancelled run leaves Result unchanged. On a fresh
 * instance, Result is the empty string.
 */
using System;

public sealed class ConversionProcess
{
    /// <summary>
    /// Set only at the very end of Convert, after every stage has finished without cancellation and
    /// the parse result was non-empty.
    /// </summary>
    public string Result { get; private set; } = "";

    private readonly string _input;
    private readonly bool _addTabForMultiLineStrings;
    private readonly string _inputFileLocation;

    public ConversionProcess(string input, bool addTabForMultiLineStrings, string inputFileLocation)
    {
        _input = input;
        _addTabForMultiLineStrings = addTabForMultiLineStrings;
        _inputFileLocation = inputFileLocation;
    }

    public void Convert()
    {
        string rootNode;
        int maxLineLength;

        rootNode = SourceParser.Parse(_input, out maxLineLength,
            true, _addTabForMultiLineStrings, _inputFileLocation, false);
        if (AppCore.Cancelled)
        {
            return;
        }

        // An empty parse result skips every later stage, so Result keeps its earlier value.
        if (rootNode.Length > 0)
        {
            // A partial-namespace input is never wrapped in a class, and this same flag is passed
            // to every phase and to OutputBuilder.Build.
            bool conversionIsPartialNamespace = ConversionContext.IsPartialNamespace(rootNode);
            if (!conversionIsPartialNamespace &&
                !Options.General.NoWrapperClass)
            {
                TypeWrapper.WrapInClass(ref rootNode);
            }

            // All six phases receive the same rootNode value and none of them reassigns it; only
            // WrapInClass, Build, Format and Apply produce a new rootNode.
            ConversionContext.ProcessPhase(rootNode, Phases.TypesAndStaticMembers,
                conversionIsPartialNamespace, _inputFileLocation, "");
            if (AppCore.Cancelled)
            {
                return;
            }

            ConversionContext.ProcessPhase(rootNode, Phases.BaseClasses,
                conversionIsPartialNamespace, _inputFileLocation, "");
            if (AppCore.Cancelled)
            {
                return;
            }

            ConversionContext.ProcessPhase(rootNode, Phases.Members,
                conversionIsPartialNamespace, _inputFileLocation, "");
            if (AppCore.Cancelled)
            {
                return;
            }

            ConversionContext.ProcessPhase(rootNode, Phases.BaseInterfaceMembers,
                conversionIsPartialNamespace, _inputFileLocation, "");
            if (AppCore.Cancelled)
            {
                return;
            }

            ConversionContext.ProcessPhase(rootNode, Phases.MethodBodies,
                conversionIsPartialNamespace, _inputFileLocation, "");
            if (AppCore.Cancelled)
            {
                return;
            }

            ConversionContext.ProcessPhase(rootNode, Phases.FieldInitializers,
                conversionIsPartialNamespace, _inputFileLocation, "");
            if (AppCore.Cancelled)
            {
                return;
            }

            rootNode = OutputBuilder.Build(rootNode, false, false,
                conversionIsPartialNamespace, _inputFileLocation);
            if (AppCore.Cancelled)
            {
                return;
            }

            // Leading CR and LF characters and trailing whitespace are removed from the formatted
            // text before cleanup runs.
            rootNode = OutputFormatter.Format(rootNode,
                _inputFileLocation, _addTabForMultiLineStrings).TrimStart('\n', '\r').TrimEnd();

            if (AppCore.Cancelled)
            {
                return;
            }

            // No cancellation check follows cleanup, so once formatting finishes uncancelled,
            // Result is set.
            OutputCleanup.Apply(ref rootNode);
            Result = rootNode;
        }
    }
}
