namespace SOLVEZA
{
    /// <summary>
    /// The judged first arrival at one depth: depth (m), arrival time Tp (µs), velocity Vp (m/s)
    /// and the flag of the section it was read from ('-' = none).
    /// </summary>
    public class JudgeInfoElement
    {
        public float Depth { get; set; }

        public float Tp { get; set; }

        public float Vp { get; set; }

        public char FromSection { get; set; } = '-';

        /// <summary>
        /// A depth counts as judged when a section supplied an arrival time for it.
        /// </summary>
        public bool IsJudge
        {
            get { return FromSection != '-' && Tp > 0; }
        }
    }
}
