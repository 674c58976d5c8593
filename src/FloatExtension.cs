using SOLVEZA.Control.Utility;

namespace SOLVEZA.CommonLib.DataElementAccess
{
    /// <summary>
    /// Tolerant float comparisons as extension methods, with MyMath's semantics (values less
    /// than 1e-5 apart are equal, and strict comparisons are false for them).
    /// </summary>
    public static class FloatExtension
    {
        public static bool Equal(this float f1, float f2)
        {
            return MyMath.Equal(f1, f2);
        }

        public static bool LessThan(this float f1, float f2)
        {
            return MyMath.LessThan(f1, f2);
        }

        public static bool GreaterThan(this float f1, float f2)
        {
            return MyMath.GreaterThan(f1, f2);
        }
    }
}
