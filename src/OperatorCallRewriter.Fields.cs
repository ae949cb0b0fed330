static partial class OperatorCallRewriter
{
    private sealed partial class MethodCallRewrite
    {
        /// <summary>The method name matched after '.'.</summary>
        private readonly string methodName;
        /// <summary>The operator text written in place of the call.</summary>
        private readonly string replacement;
        /// <summary>The number of arguments a call must have to be rewritten.</summary>
        private readonly int argumentCount;

        public MethodCallRewrite(string methodName, string replacement, int argumentCount)
        {
            this.methodName = methodName;
            this.replacement = replacement;
            this.argumentCount = argumentCount;
        }
    }
}
