
/*
 * Declares a void delegate taking a range index, an isLowPass flag and an int pass.
 */
namespace SOLVEZA
{
    public delegate void DigitalFilterHandler(int nRangeIndex, bool isLowPass, int _pass);
}
