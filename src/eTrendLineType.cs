/*
 * Defines eTrendLineType, with UNKNOW as -1, PILEBODY as 0, DEFECTS as 1 and BEARINGLAYER as 2.
 */
namespace SOLVEZA
{
    public enum eTrendLineType
    {
        UNKNOW = -1,
        PILEBODY = 0,
        DEFECTS,
        BEARINGLAYER,
    }
}
