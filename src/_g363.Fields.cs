static partial class _g363
{
    private sealed partial class _g383
    {
        /// <summary>The method name matched after '.'.</summary>
        private readonly string _g384;
        /// <summary>The operator text written in place of the call.</summary>
        private readonly string _g385;
        /// <summary>The number of arguments a call must have to be rewritten.</summary>
        private readonly int Copyright_LorriVik_g386;

        public _g383(string methodName, string replacement, int argumentCount)
        {
            _g384 = methodName;
            _g385 = replacement;
            Copyright_LorriVik_g386 = argumentCount;
        }
    }
}
