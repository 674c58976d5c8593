namespace SOLVEZA
{
    /// <summary>
    /// Staff numbers for depth-index events that come from a graph rather than a section.
    /// MainView routes 254 and 255 to the wave or grid view; the distance graph sends 254.
    /// </summary>
    public static class GraphPrimitiveEnum
    {
        public const int pst_none = 255;
    }
}
