/*
 * Provides plane-geometry helpers on System.Windows.Point. They compute Euclidean distance, the
 * distance from a point to the line through two points, the slope-intercept form of a line, and a
 * least-squares line fit. Near-equality tests use MyMath.Equal, which has a tolerance of 1e-5.
 */
using System;
using System.Collections.Generic;
using System.Windows;
namespace SOLVEZA.Control.Utility
{
    class AlgorthmGeometry
    {
        public static double Distance(System.Windows.Point p1, System.Windows.Point p2)
        {
            return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }
        /// <summary>
        ///  计算个点到线段距离
        /// </summary>
        /// <param name="p1">点</param>
        /// <param name="ps">线段起点</param>
        /// <param name="pe">线段终点</param>
        public static int PointToLineDistance(System.Windows.Point p1, System.Windows.Point ps, System.Windows.Point pe, out double dis)
        {
            dis = 0;
            // This uses the exact equality operator of Point, with no tolerance.
            if (ps == pe)
                return -1;
            if (p1 == ps || p1 == pe)
                return 0;
            TrendPointF v1 = new TrendPointF(ps.X - p1.X, ps.Y - p1.Y);
            TrendPointF v2 = new TrendPointF(pe.X - p1.X, pe.Y - p1.Y);
            // res is divided by the distance from ps to pe. A res within 1e-5 of zero counts as
            // the point lying on the line.
            double res = v1 ^ v2;
            if (MyMath.Equal(res, 0))
                return 0;
            dis = Math.Abs(res / Distance(ps, pe));
            return 1;
        }

        /// <summary>
        /// If the two x values are within 1e-5 of each other, k keeps 1 and b keeps 0. Callers must
        /// check for a vertical pair themselves. For example, (0,1) and (2,5) give k = 4/2 = 2 and
        /// b = (1*2 - 5*0)/2 = 1, which is y = 2x + 1.
        /// </summary>
        public static void CalculateLineFormat(System.Windows.Point p1, System.Windows.Point p2, out double k, out double b)
        {
            k = 1;
            b = 0;
            if (MyMath.Equal(p1.X, p2.X))  //平行y
                return;
            k = (p2.Y - p1.Y) / (p2.X - p1.X);  //计算 y = kx + b
            b = (p1.Y * p2.X - p2.Y * p1.X) / (p2.X - p1.X);
            return;
        }

        /// <summary>
        /// Works the same as the Point overload, but takes the coordinates directly.
        /// </summary>
        public static void CalculateLineFormat(double x1, double y1, double x2, double y2, out double k, out double b)
        {
            k = 1;
            b = 0;
            if (MyMath.Equal(x1, x2))  //平行y
                return;
            k = (y2 - y1) / (x2 - x1);  //计算 y = kx + b
            b = (y1 * x2 - y2 * x1) / (x2 - x1);
            return;
        }

        /// <summary>
        /// Fits a line a*x + b*y + c = 0 with (a,b) of unit length. It takes the eigenvector of the
        /// smallest eigenvalue of the centred scatter matrix. It returns false for null or for
        /// fewer than 2 points.
        /// </summary>
        public static bool LineFit(List<System.Windows.Point> points, out double a, out double b, out double c)
        {
            a = 0;
            b = 0;
            c = 0;
            int count = points == null ? 0 : points.Count;
            if (count < 2)
                return false;
            //计算和
            double sumX = 0;
            double sumY = 0;
            for (int i = 0; i < count; i++)
            {
                sumX += points[i].X;
                sumY += points[i].Y;
            }
            // After the division, sumX and sumY hold the centroid and no longer hold sums.
            sumX /= count;
            sumY /= count;
            //计算得到直线
            double sumXX = 0, sumXY = 0, sumYY = 0;
            for (int i = 0; i < count; i++)
            {
                sumXX += (points[i].X - sumX) * (points[i].X - sumX);
                sumXY += (points[i].X - sumX) * (points[i].Y - sumY);
                sumYY += (points[i].Y - sumY) * (points[i].Y - sumY);
            }
            // lamda is the smaller eigenvalue of [[sumXX, sumXY], [sumXY, sumYY]]. For (0,0),
            // (1,1) and (2,2), all three sums are 2 and lamda is 0.
            double lamda = (sumXX + sumYY - Math.Sqrt((sumXX - sumYY) * (sumXX - sumYY) + 4 * sumXY * sumXY)) / 2;
            double tmp = Math.Sqrt(sumXY * sumXY + (lamda - sumXX)*(lamda - sumXX));
            // The other row of the matrix gives the same eigenvector; use it when it is longer,
            // which is the case for a vertical line.
            double tmp2 = Math.Sqrt((lamda - sumYY) * (lamda - sumYY) + sumXY * sumXY);
            if (tmp2 > tmp)
            {
                a = (lamda - sumYY) / tmp2;
                b = sumXY / tmp2;
            }
            else
            {
                a = sumXY / tmp;
                b = (lamda - sumXX) / tmp;
            }
            // c makes the line pass through the centroid. In the example, a ≈ 0.707, b ≈ -0.707
            // and c = 0, which is y = x.
            c = -1 * a * sumX - b * sumY;
            return true;
        }
    }
}
