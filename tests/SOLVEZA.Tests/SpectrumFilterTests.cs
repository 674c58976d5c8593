using System;
using SOLVEZA;
using Xunit;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// The spectrum through SectionDataCollection.DoFFT, which ParallelSeismicFile.DoFFT runs on every section
    /// (ParallelSeismicFile cannot be made here: its constructor reaches AnalyzedParameters.SetDefault, which
    /// reads App.CurMaxStretchGrear). DataElement.FilterAmend ends with myComplexFFT(App.DisplaySetting.SpectrumReIndex),
    /// so neither it nor its callers (SectionDataCollection.FilterAmend, ParallelSeismicFile.DoDigitalFilter)
    /// can run here: the filters are tested at myAlgorithm, called as FilterAmend calls them.
    /// </summary>
    public class SpectrumFilterTests
    {
        [Fact]
        public void The_spectrum_peaks_at_the_tone_on_the_refined_grid_and_skips_a_node_without_samples()
        {
            // 39062.5 Hz at 1 µs is 40 cycles in 1024 samples: bin 40 of 1024, bin 80 of 2048 with refine index 2.
            SectionDataCollection section = new SectionDataCollection('B');
            section.AddDataElement(SyntheticTrace.Read('B', 0, 0f, 0f, SyntheticTrace.Tone(39062.5, 1024)), 0);
            section.AddDataElement(SyntheticTrace.Read('B', 1, 0.5f, 0f, SyntheticTrace.Tone(39062.5, 1024)), 0);
            section.Insert(0, 0.25f, false);

            section.DoFFT(2);

            DataElement trace = section[0];
            Assert.Equal(2048, trace.FFTDataLen);
            Assert.Equal(39062, trace.FMax);
            Assert.Equal(1.0, trace.pFFTDatas[80], 2);
            Assert.Null(section[1].pFFTDatas);
        }

        [Fact]
        public void Low_pass_keeps_a_low_tone_and_drops_a_high_one_and_high_pass_the_reverse()
        {
            // Cut-off 20000, the file's default LowFilter, in Hz at the trace's 1 µs interval.
            Assert.True(Gain(true, 2000) > 0.9);
            Assert.True(Gain(true, 200000) < 0.05);
            Assert.True(Gain(false, 2000) < 0.05);
            Assert.True(Gain(false, 200000) > 0.9);
        }

        /// <summary>Output over input RMS in the second half of a 2048-sample input, past the filter's start.</summary>
        private static double Gain(bool lowPass, double hz)
        {
            float[] src = SyntheticTrace.Tone(hz, 2048);
            float[] dst = new float[2048];
            if (lowPass)
            {
                myAlgorithm.LowpassFilter(src, dst, 2048, 1f, 20000);
            }
            else
            {
                myAlgorithm.HighpassFilter(src, dst, 2048, 1f, 20000);
            }
            return Rms(dst) / Rms(src);
        }

        private static double Rms(float[] data)
        {
            double sum = 0;
            for (int i = data.Length / 2; i < data.Length; i++)
            {
                sum += data[i] * data[i];
            }
            return Math.Sqrt(sum / (data.Length / 2));
        }
    }
}
