/*
 * Registers the messages used for Java constructs that the conversion cannot carry over. Each
 * ConversionCommentType is mapped to a Msg holding its text, a ScanItemType and a boolean flag.
 */
using System.Collections.Generic;

internal static class ConversionMessageDefinitions
{
	/// <summary>
	/// Dictionary.Add throws ArgumentException on a duplicate key, so this must run only once per
	/// dictionary, and no other registration may already use any of these ConversionCommentType values.
	/// </summary>
	public static void AddJavaMessages(Dictionary<ConversionCommentType, Msg> messages)
	{
		messages.Add(ConversionCommentType.InstanceOfOperatorPatternVariable, new Msg("The following 'instanceof' pattern variable could not be converted:", ScanItemType.Task, true));
		// AppCore.TargetLanguageName is read and joined into the text when this method runs. A
		// later change of target language does not alter messages that are already in the
		// dictionary.
		messages.Add(ConversionCommentType.SealedInterface, new Msg("There is no " + AppCore.TargetLanguageName + " equivalent to a Java 'sealed' interface:", ScanItemType.Task, true));
		messages.Add(ConversionCommentType.NonSealedClass, new Msg("There is no " + AppCore.TargetLanguageName + " equivalent to a Java 'non-sealed' class:", ScanItemType.Task, true));
		messages.Add(ConversionCommentType.GenericSuperConstraint, new Msg("There is no " + AppCore.TargetLanguageName + " equivalent to the Java 'super' constraint:", ScanItemType.Task, true));
		messages.Add(ConversionCommentType.Strictfp, new Msg("There is no equivalent to 'strictfp' in " + AppCore.TargetLanguageName + ":", ScanItemType.Task, true));
		// This entry and the next two pass false as the last Msg argument, unlike the entries
		// above. This one and the third embed AppCore.ProductName rather than the target language
		// name.
		messages.Add(ConversionCommentType.TypesWithinEnumsAreNotConverted, new Msg(AppCore.ProductName + " does not convert types within enums:", ScanItemType.Task, false));
		messages.Add(ConversionCommentType.AnonymousInnerClassCouldNotBeConverted, new Msg("The following anonymous inner class could not be converted:", ScanItemType.Task, false));
		messages.Add(ConversionCommentType.ThisUsedInAnonymousInnerClass, new Msg("Use of 'this' in an anonymous inner class is not converted by " + AppCore.ProductName + ":", ScanItemType.Task, false));
		// This entry and the next are the only ones registered as ScanItemType.Warning rather than
		// Task.
		messages.Add(ConversionCommentType.FinalCatchParameter, new Msg("'final' catch parameters are not available in " + AppCore.TargetLanguageName + ":", ScanItemType.Warning, true));
		messages.Add(ConversionCommentType.OriginalVariableMarkedFinal, new Msg("The original Java variable was marked 'final':", ScanItemType.Warning, true));
	}
}
