/*
 * Declares a void delegate receiving a line count and an array of sTrendLineChanged values.
 */
namespace SOLVEZA
{
    public delegate void NotifyTrendLineChangedHandler(int linesCount, sTrendLineChanged[] changedLines);
}
