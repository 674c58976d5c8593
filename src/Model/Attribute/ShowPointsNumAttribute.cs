/*
 * Defines an attribute that pairs a ShowPointsNumTypes value with a maximum count of shown points.
 * Both are set by the only constructor and exposed read-only, so the field initializers are always
 * overwritten.
 */
using System;

namespace SOLVEZA.Model.Attribute
{
    public class ShowPointsNumAttribute : System.Attribute
    {
        private ShowPointsNumTypes _showPointsNumType = ShowPointsNumTypes.Normal;
        private int _maxShowPointsNum = 0;

        public ShowPointsNumAttribute(ShowPointsNumTypes showPointsNumType, int maxShowPointsNum)
        {
            _showPointsNumType = showPointsNumType;
            _maxShowPointsNum = maxShowPointsNum;
        }

        public ShowPointsNumTypes ShowPointsType
        {
            get { return _showPointsNumType; }
        }

        public int MaxShowPointsNum
        {
            get { return _maxShowPointsNum; }
        }
    }    
}
