using System.Collections.Generic;

internal static class ConversionMessageDefinitions
{
	/// <summary>
	/// Dictionary.Add throws ArgumentException on a duplicate key, so this must run only once per
	/// dictionary, and no other registration may already use any of these _g632 values.
	/// </summary>
	public static void AddJavaMessages(Dictionary<_g632, _g633> messages)
	{
		// The first five entries splice the target language name into the text, so one table
		// serves both C# and C++ output.
		messages.Add(_g632.InstanceOfOperatorPatternVariable, new _g633("The following 'instanceof' pattern variable could not be converted:", Copyright_LorriVik_g1516.Task, true));
		messages.Add(_g632.SealedInterface, new _g633("There is no " + AppCore.Copyright_LorriVik_g246 + " equivalent to a Java 'sealed' interface:", Copyright_LorriVik_g1516.Task, true));
		messages.Add(_g632.NonSealedClass, new _g633("There is no " + AppCore.Copyright_LorriVik_g246 + " equivalent to a Java 'non-sealed' class:", Copyright_LorriVik_g1516.Task, true));
		messages.Add(_g632.GenericSuperConstraint, new _g633("There is no " + AppCore.Copyright_LorriVik_g246 + " equivalent to the Java 'super' constraint:", Copyright_LorriVik_g1516.Task, true));
		messages.Add(_g632.Strictfp, new _g633("There is no equivalent to 'strictfp' in " + AppCore.Copyright_LorriVik_g246 + ":", Copyright_LorriVik_g1516.Task, true));
		// Each message ends with a colon because the offending construct is expected to follow it.
		messages.Add(_g632.TypesWithinEnumsAreNotConverted, new _g633(AppCore.ProductName + " does not convert types within enums:", Copyright_LorriVik_g1516.Task, false));
		messages.Add(_g632.AnonymousInnerClassCouldNotBeConverted, new _g633("The following anonymous inner class could not be converted:", Copyright_LorriVik_g1516.Task, false));
		messages.Add(_g632.ThisUsedInAnonymousInnerClass, new _g633("Use of 'this' in an anonymous inner class is not converted by " + AppCore.ProductName + ":", Copyright_LorriVik_g1516.Task, false));
		messages.Add(_g632.FinalCatchParameter, new _g633("'final' catch parameters are not available in " + AppCore.Copyright_LorriVik_g246 + ":", Copyright_LorriVik_g1516.Warning, true));
		messages.Add(_g632.OriginalVariableMarkedFinal, new _g633("The original Java variable was marked 'final':", Copyright_LorriVik_g1516.Warning, true));
	}
}
