/*
 * Declares a bool-returning delegate that checks a single eTrendLineType value.
 */
namespace SOLVEZA.View.MainView.Curve
{
    public delegate bool CheckTrendLineValidHandler(eTrendLineType lineType);
}
