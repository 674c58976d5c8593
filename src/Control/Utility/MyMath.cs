/*
 * Offers tolerance-based comparisons for double, float and Point values, plus a generic swap.
 * Every comparison treats two values as equal when they differ by less than PEPS2, which is 1e-5.
 * The strict and non-strict orderings follow from that rule.
 */
using System;
namespace SOLVEZA.Control.Utility
{
    class MyMath
    {
        public static readonly double PEPS1 = 0.00000001;  //精度极限，用来比较是否为小于10^-8，
        public static readonly double PEPS2 = 0.00001;//精度极限，用来比较是否为小于10^-5
        public static readonly double NEPS1 = -0.00000001;

        public static bool Equal(double d1, double d2)
        {
            // The same absolute tolerance of 1e-5 applies whatever the size of the values.
            if (Math.Abs(d1 - d2) < PEPS2)   //double
                return true;
            else
                return false;
        }
        public static bool Equal(float f1, float f2)
        {
            if (Math.Abs(f1 - f2) < PEPS2)    //float
                return true;
            else
                return false;
        }

        public static bool LessThanEqual(float f1, float f2)
        {
            if (Equal(f1, f2) || f1 < f2)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Values within tolerance are never "less than" each other. LessThan(1.000001f, 1.000005f)
        /// is false, because they differ by only 4e-6.
        /// </summary>
        public static bool LessThan(float f1, float f2)
        {
            if (Equal(f1, f2))
                return false;
            else if (f1 < f2)
                return true;
            return false;
        }

        public static bool GreaterThanEqual(float f1, float f2)
        {
            if (Equal(f1, f2) || f1 > f2)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Like LessThan, this returns false for any pair that is equal within tolerance.
        /// </summary>
        public static bool GreaterThan(float f1, float f2)
        {
            if (Equal(f1, f2))
                return false;
            else if (f1 > f2)  //float
                return true;
            else
                return false;

        }

        /// <summary>
        /// Each coordinate is compared on its own with the 1e-5 tolerance, so this is not a
        /// distance test.
        /// </summary>
        public static bool Equal(System.Windows.Point pt1, System.Windows.Point pt2)
        {
            if (Equal(pt1.X, pt2.X) && Equal(pt1.Y, pt2.Y))
                return true;
            return false;
        }

        #region 交换数值
        /// <summary>
        /// Exchanges the two variables by reference, through a temporary.
        /// </summary>
        public static void swap<T>(ref T d1, ref T d2)
        {
            T dtemp = d1;
            d1 = d2;
            d2 = dtemp;
            return;
        }
        #endregion
    }
}
