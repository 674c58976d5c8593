using System;
using System.Runtime.InteropServices;
using SOLVEZA;
using Xunit;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// The first-arrival picker through the first commit's P/Invoke CCallFirstAlgorithm.SOLVEZACalFirstT,
    /// set up as CRSMCallFirstWindow.CalculateResultDatas does (that method is in a Window); the library
    /// is the stand-in stubs/SOLVEZACalFirstTDLL, built beside the tests by the test project.
    /// </summary>
    public class FirstArrivalTests
    {
        [Fact]
        public unsafe void The_pick_lands_at_the_onset_with_the_wavelet_frequency_and_an_all_zero_trace_fails()
        {
            // 1024 samples at 20 µs: low noise, then an 800 Hz decaying sine from sample 300 (62.5 samples a period).
            const int n = 1024, onset = 300;
            const float dT = 20f;
            Random random = new Random(1);
            float[] trace = new float[n];
            for (int i = 0; i < n; i++)
            {
                trace[i] = (float)(0.01 * (random.NextDouble() - 0.5));
                if (i >= onset)
                {
                    trace[i] += (float)(Math.Exp(-(i - onset) / 300.0) * Math.Sin(2 * Math.PI * 800 * (i - onset) * dT * 1e-6));
                }
            }

            CCallFirstAlgorithm.SOLVEZA_CAL_FIRST_SETPARAM pPara = new CCallFirstAlgorithm.SOLVEZA_CAL_FIRST_SETPARAM();
            pPara.SetDefault(0f, n, dT);
            CCallFirstAlgorithm.SOLVEZA_CAL_FIRST_GETPARAM pResult = new CCallFirstAlgorithm.SOLVEZA_CAL_FIRST_GETPARAM();
            pResult.SetDefault();
            pResult.nS1RDataLen = n;
            float* S1R = (float*)(void*)Marshal.AllocHGlobal(sizeof(float) * n);
            float* DifS1R = (float*)(void*)Marshal.AllocHGlobal(sizeof(float) * n);
            pResult.S1R = S1R;
            pResult.DifS1R = DifS1R;
            IntPtr pSU = Marshal.AllocHGlobal(sizeof(float) * n);
            try
            {
                Marshal.Copy(trace, 0, pSU, n);
                Assert.True(CCallFirstAlgorithm.SOLVEZACalFirstT(pSU, n, ref pPara, ref pResult));
                Assert.InRange(pResult.TINum, 1, 10);
                Assert.InRange(pResult.TI[0], onset - 3, onset + 3);
                Assert.InRange(pResult.ST, 760, 840);
                Assert.InRange(pResult.TAI[0], onset + 12, onset + 19);      // the first peak, a quarter period on

                Marshal.Copy(new float[n], 0, pSU, n);
                pResult.SetDefault();
                pResult.nS1RDataLen = n;
                pResult.S1R = S1R;
                pResult.DifS1R = DifS1R;
                Assert.False(CCallFirstAlgorithm.SOLVEZACalFirstT(pSU, n, ref pPara, ref pResult));
            }
            finally
            {
                Marshal.FreeHGlobal((IntPtr)S1R);
                Marshal.FreeHGlobal((IntPtr)DifS1R);
                Marshal.FreeHGlobal(pSU);
            }
        }

        // CRSMCallFirstWindow.Init works on sectionDatas.Clone(), resets its range and first selects TailIndex.
        [Fact]
        public void The_window_works_on_its_own_copy_of_the_section_and_first_selects_the_deepest_trace()
        {
            SectionDataCollection section = new SectionDataCollection('A');
            for (int num = 1; num <= 3; num++)
            {
                DataElement trace = SyntheticTrace.Read('A', num, num * 0.5f, 100f * num, SyntheticTrace.Tone(1000, 64));
                trace.Vp = 5000f;
                section.AppendDataElement(trace);
            }
            SectionDataCollection copy = section.Clone();
            copy.ResetRangeIndex();
            Assert.Equal(1.5f, copy[copy.TailIndex].Depth);

            section.Clear(false);
            Assert.False(copy[0].IsInvalid());
            Assert.Equal(5000f, copy[0].Vp);
        }
    }
}
