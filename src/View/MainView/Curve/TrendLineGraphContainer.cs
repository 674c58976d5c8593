/*
 * Maps trend-line points between data space (x as time in us, y as depth in m) and pixels. It uses
 * the ratios and offset from MyBaseStaff plus a start depth. ConvertPt goes from data to pixels
 * through TimeToX and DepthToY, ConvertTrendPtF goes back through ToTime and ToDepth, and
 * ConvertDrawPt chains the two. DepthToY, ToDepth and ToTime return a fixed value when their ratio
 * is zero or NaN; TimeToX has no such check.
 */
using System.Windows;
using SOLVEZA.Control.Utility;

namespace SOLVEZA.View.MainView.Curve
{
    /// <summary>
    /// 趋势线容器基类：提供趋势线坐标（x 为时间 us，y 为深度 m）与像素坐标之间的转换。
    /// 像素比率 _pixelRadioX/_pixelRadioY 与 _delayX 来自 MyBaseStaff，由子类在绘制前计算。
    /// </summary>
    public class TrendLineGraphContainer : MyBaseStaff
    {
        /// <summary>
        /// 纵轴起始深度(m)，对应 Y = 0
        /// </summary>
        protected float _fStartDepth;

        #region 坐标转换
        public virtual Point ConvertPt(TrendPointF pft)
        {
            // Coordinates are narrowed from double to float before scaling, so precision beyond
            // float is lost.
            return new Point(TimeToX((float)pft.x), DepthToY((float)pft.y));
        }

        public virtual TrendPointF ConvertTrendPtF(Point pt)
        {
            return new TrendPointF((double)ToTime(pt.X), (double)ToDepth(pt.Y));
        }

        /// <summary>
        /// 鼠标点转换为趋势线上实际绘制的点
        /// </summary>
        public virtual Point ConvertDrawPt(Point pt)
        {
            // The round trip snaps a mouse point to its drawn position within float rounding. When
            // the Y ratio is zero or NaN, the point lands at Y = 0.
            return ConvertPt(ConvertTrendPtF(pt));
        }

        /// <summary>
        /// 用于 GDI+ 绘制的点，与 ConvertPt 相同
        /// </summary>
        public System.Drawing.PointF ConvertDrawingPt(TrendPointF pft)
        {
            Point pt = ConvertPt(pft);
            return new System.Drawing.PointF((float)pt.X, (float)pt.Y);
        }

        /// <summary>
        /// 趋势线最小气隙值，与 AnalyzedTrendLine.MINGAS 的默认值相同
        /// </summary>
        public double GetTrendLineMinimumGas()
        {
            return 1.0;
        }
        #endregion

        #region 深度、时间与像素
        /// <summary>
        /// 将真实深度值转换为像素深度值
        /// </summary>
        protected double DepthToY(float fDepth)
        {
            if (float.IsNaN(_pixelRadioY) || MyMath.Equal(_pixelRadioY, 0))
            {
                return 0;
            }
            // Example: start depth 2 m, ratio 50 px/m and depth 5 m give (5 - 2) * 50 = 150 px.
            // Depths above the start give a negative Y.
            return (fDepth - _fStartDepth) * _pixelRadioY;
        }

        /// <summary>
        /// 将时间(us)转换为像素横坐标
        /// </summary>
        protected double TimeToX(float fTime)
        {
            // Example: _delayX 10, ratio 0.5 px/us and 100 us give 10 + 50 = 60 px.
            return _delayX + fTime * _pixelRadioX;
        }

        /// <summary>
        /// 将像素坐标转换为实际深度值
        /// </summary>
        protected float ToDepth(double dY)
        {
            if (float.IsNaN(_pixelRadioY) || MyMath.Equal(_pixelRadioY, 0))
            {
                // Returning the start depth maps every Y to the top of the axis instead of
                // dividing by zero.
                return _fStartDepth;
            }
            // Inverse of DepthToY: 150 px with the values above gives 150 / 50 + 2 = 5 m.
            return (float)(dY / _pixelRadioY + _fStartDepth);
        }

        /// <summary>
        /// 将像素横坐标转换为时间(us)
        /// </summary>
        protected float ToTime(double dX)
        {
            if (float.IsNaN(_pixelRadioX) || MyMath.Equal(_pixelRadioX, 0))
            {
                return 0;
            }
            // Inverse of TimeToX: 60 px gives (60 - 10) / 0.5 = 100 us.
            return (float)((dX - _delayX) / _pixelRadioX);
        }
        #endregion
    }
}
