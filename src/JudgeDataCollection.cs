using System.Collections.Generic;

namespace SOLVEZA
{
    /// <summary>
    /// The judge list: one entry per depth, in depth order, as the sections hold them.
    /// </summary>
    public class JudgeDataCollection : List<JudgeInfoElement>
    {
        /// <summary>
        /// Writes the entry for depth index <paramref name="index"/>. Past the end a new entry is
        /// inserted; an existing entry takes the values when they come from a judged section
        /// (flag other than '-'), so a later section's pick fills the row the first section made.
        /// </summary>
        public void Insert(int index, float depth, float tp, float vp, char flag)
        {
            if (index < Count)
            {
                if (flag != '-')
                {
                    JudgeInfoElement element = this[index];
                    element.Depth = depth;
                    element.Tp = tp;
                    element.Vp = vp;
                    element.FromSection = flag;
                }
                return;
            }
            Insert(index, new JudgeInfoElement() { Depth = depth, Tp = tp, Vp = vp, FromSection = flag });
        }

        /// <summary>
        /// Largest velocity (m/s) among the judged entries, 0 when none is judged.
        /// </summary>
        public float get_MaxVp()
        {
            float fMax = 0f;
            foreach (JudgeInfoElement element in this)
            {
                if (element.IsJudge && element.Vp > fMax)
                {
                    fMax = element.Vp;
                }
            }
            return fMax;
        }
    }
}
