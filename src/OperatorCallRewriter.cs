using System;

using static System.Math;


using System.Runtime.CompilerServices;

static partial class OperatorCallRewriter
{
    private sealed partial class MethodCallRewrite
    {
        /// <summary>
        /// Rewrites ".name(...)" after operand into the replacement form: with no arguments and an
        /// expected count of 0 it becomes the replacement followed by operand; with the expected
        /// argument count it becomes "operand replacement arg".
        /// </summary>
        public void Rewrite(ref string text, string operand, ref int start, ref int pos)
        {
            if (pos < text.Length && TextScanner.StartsWithTokenAt(text, pos, "." + methodName, false, true) && TextScanner.CharAhead(text, pos + 1 + methodName.Length) == '(')
            {
                int leftParen = text.IndexOf('(', pos);

                int rightParen = Brackets.FindClosing(text, leftParen);
                // An unbalanced call is left unchanged.
                if (rightParen == -1)
                    return;

                // get the arguments between the left and right parentheses of the method call.
                string args = Brackets.GetContents(text, leftParen, rightParen);

                // if there are no params on the method call (e.g. "some_expression.get()")
                if (args.Length == 0)
                {
                    if (argumentCount == 0)
                    {
                        // rewrite the opening parenthesis and the property name:
                        text = TextUtil.ReplaceAt(text, start, 1 + rightParen - start, replacement + operand);

                        // After a zero-argument rewrite the text before the cursor grows by the
                        // replacement length, so both indices move by that amount to stay on the
                        // same content.
                        start = start + replacement.Length;
                        pos = pos + replacement.Length;
                    }
                }
                else
                {
                    string[] argArr = TextScanner.SplitTopLevel(args, ',', false);
                    // A call whose argument count differs from the expected count is not
                    // rewritten.
                    if (argArr.Length == argumentCount)
                    {
                        string rewriteArg = argArr[0].Trim();

                        // When IsComplexExpression holds for the argument it is wrapped in
                        // parentheses, so the emitted operator cannot absorb part of it.
                        if (Code_Conversion_Core.ExpressionScanner.IsComplexExpression(rewriteArg))
                            text = TextUtil.ReplaceAt(text, start, 1 + rightParen - start, operand + " " + replacement + " (" + rewriteArg + ")");
                        else
                            text = TextUtil.ReplaceAt(text, start, 1 + rightParen - start, operand + " " + replacement + " " + rewriteArg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rewrite as Rewrite, but the method name, replacement and expected argument count are
    /// given per instance and the match is tested at dotPos.
    /// </summary>
    private sealed class MethodCallRewriteAtDot
    {
        private readonly string methodName;
        private readonly string replacement;
        private readonly int argumentCount;

        public MethodCallRewriteAtDot(string methodName, string replacement, int argumentCount)
        {
            this.methodName = methodName;
            this.replacement = replacement;
            this.argumentCount = argumentCount;
        }

        public void RewriteAt(ref string text, int dotPos, string operand, ref int start, ref int pos)
        {
            if (TextScanner.StartsWithTokenAt(text, dotPos, "." + methodName, false, true) && TextScanner.CharAhead(text, dotPos + 1 + methodName.Length) == '(')
            {
                // The left parenthesis is searched from pos, not dotPos, so pos must not lie past
                // the call's opening parenthesis.
                int leftParen = text.IndexOf('(', pos);

                int rightParen = Brackets.FindClosing(text, leftParen);
                if (rightParen == -1)
                    return;

                // get the arguments between the left and right parentheses of the method call.
                string args = Brackets.GetContents(text, leftParen, rightParen);

                // if there are no params on the method call (e.g. "some_expression.get()")
                if (args.Length == 0)
                {
                    if (argumentCount == 0)
                    {
                        // rewrite the opening parenthesis and the property name:
                        text = TextUtil.ReplaceAt(text, start, 1 + rightParen - start, replacement + operand);

                        // Keeps start and pos on the same content after the text before them grew
                        // by the replacement length.
                        start = start + replacement.Length;
                        pos = pos + replacement.Length;
                    }
                }
                else
                {
                    string[] argArr = TextScanner.SplitTopLevel(args, ',', false);
                    // Only calls with exactly argumentCount arguments are rewritten; others are
                    // left as written.
                    if (argArr.Length == argumentCount)
                    {
                        string rewriteArg = argArr[0].Trim();

                        if (Code_Conversion_Core.ExpressionScanner.IsComplexExpression(rewriteArg))
                            text = TextUtil.ReplaceAt(text, start, 1 + rightParen - start, operand + " " + replacement + " (" + rewriteArg + ")");
                        else
                            text = TextUtil.ReplaceAt(text, start, 1 + rightParen - start, operand + " " + replacement + " " + rewriteArg);
                    }
                }
            }
        }
    }
}
