/*
 * Orders TrendLineData objects by the numeric value of LineType and then by ascending StartDepth,
 * returning -1 when either argument is null or not a TrendLineData.
 */
namespace SOLVEZA
{
    using System.Collections;

    public class TrendLineTypeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (x == null || y == null)
            {
                return -1;
            }
            TrendLineData first = x as TrendLineData;
            TrendLineData second = y as TrendLineData;
            if (first == null || second == null)
            {
                return -1;
            }

            // Unlike TrendLineData.CompareTo, this uses the raw enum values, not the SpecialSort
            // rank. A smaller LineType value sorts first; for example, types 1 and 3 give 3-1 > 0,
            // so -1.
            int MessageType = (int)second.LineType - (int)first.LineType;
            if (MessageType > 0)
            {
                return -1;
            }
            else if (MessageType < 0)
            {
                return 1;
            }
            else
            {
                // Equal types fall back to the shallower StartDepth first; equal depths give 0.
                if (first.StartDepth < second.StartDepth)
                {
                    return -1;
                }
                else if (first.StartDepth > second.StartDepth)
                {
                    return 1;
                }
            }
            return 0;
        }
    }
}
