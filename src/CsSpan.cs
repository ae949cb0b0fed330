/// <summary>
/// Holds up to two pairs of start and end offsets, a First pair and a Second pair, where -1 means
/// unset. The (code, text) constructor fills the Second pair when
/// ConversionContext.Current.FindWord reports a match, otherwise the First pair when FindText does,
/// and leaves both at -1 when neither matches. HasFirst and HasSecond are true once either bound of
/// their pair is set, and MoveStartToEnd acts on the Second pair before the First.
/// </summary>
internal sealed class CsSpan
{
    public int FirstStart { get; private set; } = -1;
    public int FirstEnd { get; private set; } = -1;

    public int SecondStart { get; private set; } = -1;
    public int SecondEnd { get; private set; } = -1;

    public CsSpan()
    { }

    public CsSpan(string code, string text)
    {
        if (ConversionContext.Current.FindWord(code, text, out int secondStart, out int secondEnd))
        {
            SecondStart = secondStart;
            SecondEnd = secondEnd;
        }
        else if (ConversionContext.Current.FindText(code, text, out int firstStart, out int firstEnd))
        {
            FirstStart = firstStart;
            FirstEnd = firstEnd;
        }
    }

    public CsSpan(int secondStart, int secondEnd)
    {
        SecondStart = secondStart;
        SecondEnd = secondEnd;
    }

    public CsSpan(int firstStart, int firstEnd, int secondStart, int secondEnd)
    {
        FirstStart = firstStart;
        FirstEnd = firstEnd;
        SecondStart = secondStart;
        SecondEnd = secondEnd;
    }

    public CsSpan Clone => (CsSpan)MemberwiseClone();

    public void ClearSecondStart()
    {
        SecondStart = -1;
    }

    public bool HasFirst => FirstStart > -1 || FirstEnd > -1;

    public bool HasSecond => SecondStart > -1 || SecondEnd > -1;

    public void MoveStartToEnd()
    {
        if (SecondStart > -1)
        {
            SecondEnd = SecondStart;
            SecondStart = -1;
        }
        else if (FirstStart > -1)
        {
            FirstEnd = FirstStart;
            FirstStart = -1;
        }
    }
}
