namespace SOLVEZA
{
    /// <summary>
    /// Index into DisplaySetting.CurveStyleItems for the histogram view: the velocity step line
    /// and the trend line. Same order as CurveStyleIndex and PrintContentSetting.PrintStyleItems.
    /// </summary>
    public enum eCurveStyleIndex
    {
        e_TJudge = 3,
        e_trendLine = 4,
    }
}
