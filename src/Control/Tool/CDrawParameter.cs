/*
 * Holds the settings used to draw an image over a depth range and a time axis, and derives lengths
 * from them. Time spans are sample counts multiplied by SampleInterval, and depth lengths are
 * counts multiplied by ShiftDepth.
 */
using System;
namespace SOLVEZA.Control.Tool
{
    /// <summary>
    /// 图像绘制参数
    /// </summary>
    public class CDrawParameter
    {
        public CDrawParameter()
        { }
        public float DelayT { get; set; }
        /// <summary>
        /// 起始深度值
        /// </summary>
        public float StartDepth { get; set; }
        /// <summary>
        /// 每个样本点对应的深度差
        /// </summary>
        public float ShiftDepth { get; set; }
        /// <summary>
        /// 起始点索引值
        /// </summary>
        public int BegDepthIndex { get; set; }
        /// <summary>
        /// 终止点索引值
        /// </summary>
        public int EndDepthIndex { get; set; }
        /// <summary>
        /// 总点数
        /// </summary>
        public int FullDepthCount { get; set; }

        #region Public Properties
        public int ShowPointsNum { get; set; }
        public int SampleLength { get; set; }
        public float SampleInterval { get; set; }
        public float MinimumTime { get; set; }
        public float MaximumTime { get; set; }
        public float VpMax { get; set; }
        #endregion

        #region Public Methods
        public int DepthCount
        {
            get
            {
                // The index range is inclusive at both ends, so BegDepthIndex 10 and EndDepthIndex
                // 19 give 10.
                return EndDepthIndex - BegDepthIndex + 1;
            }
        }

        public float ShowTimeLength
        {
            get
            {
                // For example, 500 shown points at a SampleInterval of 0.002 give 1.0.
                return ShowPointsNum * SampleInterval;
            }
        }
        /// <summary>
        /// Sets the end index and the total count in one call, so the two are changed together.
        /// </summary>
        public void ResetEndDepth(int nEndIndex, int nFullDepthCount)
        {
            EndDepthIndex = nEndIndex;
            FullDepthCount = nFullDepthCount;
        }
        #endregion

        //totaltime
        public float TotalTimeLength
        {
            get 
            {
                return SampleLength * SampleInterval;
            }
        }

        public float FullDepth
        {
            get
            {
                // For example, 2000 points at a ShiftDepth of 0.1 give 200.
                return FullDepthCount * ShiftDepth;
            }
        }
        public float TimeRange
        {
            get
            {
                // The absolute value gives the same span whichever bound is the larger one.
                return Math.Abs(MaximumTime - MinimumTime);
            }
        }
    }
}
