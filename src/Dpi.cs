namespace SOLVEZA
{
    /// <summary>
    /// Horizontal and vertical resolution of a visual in dots per inch (96 = no scaling).
    /// </summary>
    public class Dpi
    {
        public Dpi(double dpiX, double dpiY)
        {
            DpiX = dpiX;
            DpiY = dpiY;
        }

        public double DpiX { get; private set; }

        public double DpiY { get; private set; }
    }
}
