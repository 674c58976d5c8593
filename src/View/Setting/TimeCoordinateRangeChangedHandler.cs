/*
 * Declares a void delegate receiving a float minimum and a float maximum.
 */
namespace SOLVEZA.View.Setting
{
    public delegate void TimeCoordinateRangeChangedHandler(float fMinimum, float fMaximum);

}
