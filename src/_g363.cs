using System;

using static System.Math;


using System.Runtime.CompilerServices;

static partial class _g363
{
    private sealed partial class _g383
    {
        /// <summary>
        /// Rewrites ".name(...)" after operand into the replacement form: with no arguments and an
        /// expected count of 0 it becomes the replacement followed by operand; with the expected
        /// argument count it becomes "operand replacement arg".
        /// </summary>
        public void _g387(ref string text, string operand, ref int start, ref int pos)
        {
            if (pos < text.Length && TextScanner.StartsWithTokenAt(text, pos, "." + _g384, false, true) && TextScanner.CharAhead(text, pos + 1 + _g384.Length) == '(')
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
                    if (Copyright_LorriVik_g386 == 0)
                    {
                        // rewrite the opening parenthesis and the property name:
                        text = TextUtil.ReplaceAt(text, start, 1 + rightParen - start, _g385 + operand);

                        // After a zero-argument rewrite the text before the cursor grows by the
                        // replacement length, so both indices move by that amount to stay on the
                        // same content.
                        start = start + _g385.Length;
                        pos = pos + _g385.Length;
                    }
                }
                else
                {
                    string[] argArr = TextScanner.SplitTopLevel(args, ',', false);
                    // A call whose argument count differs from the expected count is not
                    // rewritten.
                    if (argArr.Length == Copyright_LorriVik_g386)
                    {
                        string rewriteArg = argArr[0].Trim();

                        // When _g2047 holds for the argument it is wrapped in parentheses, so the
                        // emitted operator cannot absorb part of it.
                        if (Code_Conversion_Core.ExpressionScanner.IsComplexExpression(rewriteArg))
                            text = TextUtil.ReplaceAt(text, start, 1 + rightParen - start, operand + " " + _g385 + " (" + rewriteArg + ")");
                        else
                            text = TextUtil.ReplaceAt(text, start, 1 + rightParen - start, operand + " " + _g385 + " " + rewriteArg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rewrite as _g387, but the method name, replacement and expected argument count are
    /// given per instance and the match is tested at dotPos.
    /// </summary>
    private sealed class _g388
    {
        private readonly string methodName;
        private readonly string replacement;
        private readonly int argumentCount;

        public _g388(string methodName, string replacement, int argumentCount)
        {
            this.methodName = methodName;
            this.replacement = replacement;
            this.argumentCount = argumentCount;
        }

        public void _g389(ref string text, int dotPos, string operand, ref int start, ref int pos)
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
