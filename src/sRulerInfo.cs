/*
 * Holds two cell counts and a float unit value for a ruler.
 */
namespace SOLVEZA
{
    public struct sRulerInfo
    {
        public int BigCellsNum { get; set; }
        public int SmallCellsNum { get; set; }
        public float BigCellUnitValue { get; set; }
    }
}
