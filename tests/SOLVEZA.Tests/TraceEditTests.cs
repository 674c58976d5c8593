/*
 * Checks horizontal shifting and reversing on one eight-sample trace built straight from a file
 * record. The checks show that a shift keeps the original samples, so an opposite shift brings
 * back values that had been cut off.
 */
using System;
using System.Text;
using SOLVEZA;
using Xunit;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// ParallelSeismicFile.MoveHorizon and Reverse read App.DisplaySetting, so the trace edits are tested
    /// at the DataElement methods they call, on a trace read from its file record.
    /// </summary>
    public class TraceEditTests
    {
        private static DataElement Trace()
        {
            // The record is a 90-byte header followed by eight floats. Flag "A" and number 00000
            // fill the first 6 bytes.
            byte[] rec = new byte[90 + 4 * 8];
            Encoding.ASCII.GetBytes("A00000", 0, 6, rec, 0);
            Buffer.BlockCopy(new float[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 0, rec, 90, 32);
            return new DataElement(rec, 1f, 8);
        }

        [Fact]
        public void Shifting_a_trace_back_restores_the_samples_it_cut_off_and_reversing_between_flips_them_too()
        {
            DataElement left = Trace();
            left.DoShiftHorizon(MOVEOPERATE.WAVE_LEFTSIDE, 2);
            // Shifting left by 2 drops 1 and 2 and repeats the last sample, 8, into the freed
            // slots.
            Assert.Equal(new float[] { 3, 4, 5, 6, 7, 8, 8, 8 }, left.pDatas);
            left.DoReverse();
            left.DoShiftHorizon(MOVEOPERATE.WAVE_RIGHTSIDE, 2);
            // Shifting back right recovers -1 and -2 instead of repeated values, so the reversal
            // must apply to the kept original samples as well.
            Assert.Equal(new float[] { -1, -2, -3, -4, -5, -6, -7, -8 }, left.pDatas);

            DataElement right = Trace();
            right.DoShiftHorizon(MOVEOPERATE.WAVE_RIGHTSIDE, 2);
            right.DoShiftHorizon(MOVEOPERATE.WAVE_LEFTSIDE, 2);
            Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6, 7, 8 }, right.pDatas);
            // A right shift followed by a left shift leaves both the working and the original
            // samples unchanged.
            Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6, 7, 8 }, right.pOrgDatas);
        }
    }
}
