/*
 * Records, per switch statement, case lines of switches that the
 * JavaSwitchBlockSectionHasGotoDefaultStatement check accepts, keyed by the expression from
 * SwitchContext.Current. ProcessIfDefaultCase and AddUnknownGotoCaseExpression fill the table.
 * IsCaseInDefaultSwitchBlock and CurrentSwitchIsDefaultSwitch query it. InsertDefaultSwitchBlocks
 * writes the stored lines out as the body of a generated private method. The table is static and
 * lasts across calls until Reset.
 */
using System;
using System.Collections.Generic;

internal static class CsharpConverter
{
    public const string InstanceFieldsInitialized = "instanceFieldsInitialized";

    /// <summary>
    /// Clears entries so that switch expressions from earlier input cannot match later ones.
    /// </summary>
    public static void Reset()
    {
        defaultSwitchBlocks.Clear();
    }

    //Determines if it's a "default" switch block and adds the Case Expression/Constant to the dictionary if it is one
    public static void ProcessIfDefaultCase(List<string> lines, int index, bool lineIsClone, bool VisitedHelperLinePending, out bool isDefaultSwitchBlock)
    {
        // The two flags reach the check as one combined value.
        if (JavaSwitchBlockSectionHasGotoDefaultStatement.CheckJavaSwitchBlockSection(lines, index, lineIsClone || VisitedHelperLinePending))
        {
            isDefaultSwitchBlock = true;

            List<string> switchBlockLines = new List<string>();
            SwitchBlockProcessor.ProcessSwitchBlock(lines, index, switchBlockLines);

            string currentSwitchBlockSection = SwitchContext.Current.Expression;
            foreach (string s in switchBlockLines)
			{
                // TryAdd creates the list only once; a block with no lines makes no entry, and
                // repeat calls for the same expression append to the same list, duplicates
                // included.
                defaultSwitchBlocks.TryAdd(currentSwitchBlockSection, new List<string>());
                // Lone braces are dropped; other lines are stored trimmed, and indentation is
                // added back only on insertion.
                if (s.Trim() != "{" && s.Trim() != "}")
                {
                    defaultSwitchBlocks[currentSwitchBlockSection].Add(s.Trim());
                }
            }
        }
        else
        {
            isDefaultSwitchBlock = false;
        }
    }

    //creates a method containing all Case expressions/constants of "default switch blocks"
    public static void InsertDefaultSwitchBlocks(List<string> lines, int index, string padding)
    {
        // Inserts right after index: for index 10 and two stored lines, the signature lands at 11,
        // "{" at 12, the lines at 13 and 14, "}" at 15 and a blank line at 16. Nothing is inserted
        // when the current switch has no entry.
        string currentSwitchBlockSection = SwitchContext.Current.Expression;
        if (defaultSwitchBlocks.ContainsKey(currentSwitchBlockSection))
        {
            //insert into a new method
            int insertionIndex = index;
            insertionIndex++;
            lines.Insert(insertionIndex, padding + "private void " + StatementConverter.SwitchCaseGotoHelperMethod + "()");
            insertionIndex++;
            lines.Insert(insertionIndex, padding + "{");
            foreach (string s in defaultSwitchBlocks[currentSwitchBlockSection])
            {
                insertionIndex++;
                lines.Insert(insertionIndex, padding + CodeStyle.Indent + s);
            }
            insertionIndex++;
            lines.Insert(insertionIndex, padding + "}");
            insertionIndex++;
            lines.Insert(insertionIndex, "");
        }
    }

    //Checks if expression is a case in a "default switch block"
    public static bool IsCaseInDefaultSwitchBlock(string expression)
    {
        string currentSwitchBlockSection = SwitchContext.Current.Expression;
        // Matches only whole trimmed lines, case-sensitively.
        if (defaultSwitchBlocks.ContainsKey(currentSwitchBlockSection) && defaultSwitchBlocks[currentSwitchBlockSection].Contains(expression.Trim()))
        {
            return true;
        }
        return false;
    }

    //Adds the case expression for an unknown "goto case"
    public static void AddUnknownGotoCaseExpression(string expression)
    {
        string currentSwitchBlockSection = SwitchContext.Current.Expression;
        defaultSwitchBlocks.TryAdd(currentSwitchBlockSection, new List<string>());

        // Unlike ProcessIfDefaultCase, this skips expressions already stored.
        if (!defaultSwitchBlocks[currentSwitchBlockSection].Contains(expression.Trim()))
		{
            defaultSwitchBlocks[currentSwitchBlockSection].Add(expression.Trim());
        }
    }

    //Checks if the current switch is a "default switch"
    public static bool CurrentSwitchIsDefaultSwitch
    {
        get
        {
            string currentSwitchBlockSection = SwitchContext.Current.Expression;
            // An empty switch expression never counts, even when an entry exists under the empty
            // key.
            return currentSwitchBlockSection.Length > 0 && defaultSwitchBlocks.ContainsKey(currentSwitchBlockSection);
        }
    }

    /// <summary>
    /// Maps each switch expression to its trimmed lines; emptied only by Reset.
    /// </summary>
    private static readonly Dictionary<string,List<string>> defaultSwitchBlocks = new Dictionary<string, List<string>>();
}
