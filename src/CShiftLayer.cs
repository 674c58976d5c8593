using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// One depth layer with a constant step: from fStartDepth to fEndDepth (m), sampled every
    /// fShift (m).
    /// </summary>
    public class CShiftLayer
    {
        public float fStartDepth;
        public float fEndDepth;
        public float fShift;

        /// <summary>
        /// Set only while ShiftLayerCollection formats its rows; the last layer also counts its
        /// closing point.
        /// </summary>
        public bool IsLastLayer { get; set; }

        /// <summary>
        /// Number of steps in the layer, rounded: 0 to 1 m at 0.25 m gives 4. A zero step gives 0.
        /// </summary>
        public int GetCount()
        {
            if (MyMath.Equal(fShift, 0))
            {
                return 0;
            }
            return (int)((fEndDepth - fStartDepth) / fShift + 0.5);
        }

        /// <summary>
        /// The row printed under ShiftLayerCollection's header: range, step and point count.
        /// </summary>
        public override string ToString()
        {
            int nCount = IsLastLayer ? GetCount() + 1 : GetCount();
            return string.Format("{0:F2}~{1:F2}m\t\t{2:F3}m\t\t{3}", fStartDepth, fEndDepth, fShift, nCount);
        }
    }
}
