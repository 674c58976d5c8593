using System;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// Numeric helpers for traces: spectrum, digital filters, wave fill, extreme values and the
    /// pile-length correction.
    /// </summary>
    public static class myAlgorithm
    {
        /// <summary>
        /// Amplitude spectrum of the first <paramref name="len"/> samples. The transform length is
        /// <paramref name="fftLen"/> times <paramref name="refineIndex"/> (0 counts as 1), raised
        /// to a power of two; the samples are zero-padded to it, so a larger refine index gives a
        /// finer frequency grid. Bin k lies at k * fs / N, where N is the returned length, and the
        /// spectrum holds all N bins (the upper half mirrors the lower). A sine of amplitude A on
        /// a bin gives A there.
        /// </summary>
        public static int ComplexFFT(float[] data, int len, int fftLen, int refineIndex, out float[] spectrum)
        {
            int nRefine = refineIndex < 1 ? 1 : refineIndex;
            int n = 1;
            while (n < fftLen * nRefine)
            {
                n <<= 1;
            }

            double[] re = new double[n];
            double[] im = new double[n];
            for (int i = 0; i < len && i < n; i++)
            {
                re[i] = data[i];
            }

            FFT(re, im, n);

            spectrum = new float[n];
            for (int i = 0; i < n; i++)
            {
                spectrum[i] = (float)(Math.Sqrt(re[i] * re[i] + im[i] * im[i]) * 2.0 / len);
            }
            return n;
        }

        /// <summary>
        /// In-place iterative radix-2 transform; n is a power of two.
        /// </summary>
        private static void FFT(double[] re, double[] im, int n)
        {
            // Bit-reversal permutation.
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j |= bit;
                if (i < j)
                {
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }

            for (int size = 2; size <= n; size <<= 1)
            {
                double angle = -2.0 * Math.PI / size;
                double wRe = Math.Cos(angle);
                double wIm = Math.Sin(angle);
                for (int start = 0; start < n; start += size)
                {
                    double curRe = 1.0;
                    double curIm = 0.0;
                    for (int k = 0; k < size / 2; k++)
                    {
                        int a = start + k;
                        int b = a + size / 2;
                        double tRe = re[b] * curRe - im[b] * curIm;
                        double tIm = re[b] * curIm + im[b] * curRe;
                        re[b] = re[a] - tRe;
                        im[b] = im[a] - tIm;
                        re[a] += tRe;
                        im[a] += tIm;
                        double nextRe = curRe * wRe - curIm * wIm;
                        curIm = curRe * wIm + curIm * wRe;
                        curRe = nextRe;
                    }
                }
            }
        }

        /// <summary>
        /// Second-order Butterworth low-pass (bilinear transform) with cut-off <paramref name="pass"/>
        /// in Hz, as ExperimentParameter.LowFilter keeps it; the sample interval is in µs. A
        /// cut-off at or above the Nyquist frequency passes the trace unchanged.
        /// </summary>
        public static void LowpassFilter(float[] src, float[] dst, int len, float sampleInterval, int pass)
        {
            double fs = 1e6 / sampleInterval;
            if (pass >= fs / 2)
            {
                Array.Copy(src, dst, len);
                return;
            }
            double w0 = 2.0 * Math.PI * pass / fs;
            double cosW = Math.Cos(w0);
            double alpha = Math.Sin(w0) / Math.Sqrt(2.0);
            Biquad(src, dst, len, (1 - cosW) / 2, 1 - cosW, (1 - cosW) / 2, 1 + alpha, -2 * cosW, 1 - alpha);
        }

        /// <summary>
        /// Second-order Butterworth high-pass (bilinear transform) with cut-off <paramref name="pass"/>
        /// in Hz, as ExperimentParameter.HighFilter keeps it (0 = off); the sample interval is in
        /// µs. A cut-off of 0 or below passes the trace unchanged.
        /// </summary>
        public static void HighpassFilter(float[] src, float[] dst, int len, float sampleInterval, int pass)
        {
            double fs = 1e6 / sampleInterval;
            if (pass <= 0)
            {
                Array.Copy(src, dst, len);
                return;
            }
            double w0 = 2.0 * Math.PI * pass / fs;
            double cosW = Math.Cos(w0);
            double alpha = Math.Sin(w0) / Math.Sqrt(2.0);
            Biquad(src, dst, len, (1 + cosW) / 2, -(1 + cosW), (1 + cosW) / 2, 1 + alpha, -2 * cosW, 1 - alpha);
        }

        /// <summary>
        /// Runs one causal second-order section over the samples (direct form I).
        /// </summary>
        private static void Biquad(float[] src, float[] dst, int len, double b0, double b1, double b2, double a0, double a1, double a2)
        {
            double x1 = 0, x2 = 0, y1 = 0, y2 = 0;
            for (int i = 0; i < len; i++)
            {
                double x0 = src[i];
                double y0 = (b0 * x0 + b1 * x1 + b2 * x2 - a1 * y1 - a2 * y2) / a0;
                dst[i] = (float)y0;
                x2 = x1;
                x1 = x0;
                y2 = y1;
                y1 = y0;
            }
        }

        /// <summary>
        /// The outline of one side of a wave drawn about the baseline baseY, written to dst from
        /// index 1 on; returns the index of the last point written. Walking along the trace
        /// (to the right), left is up on screen (Y below baseY, positive amplitudes) and right is
        /// down. Points on the other side are laid on the baseline, and where the wave crosses it
        /// the crossing point is added, so dst needs room for 2 * len + 1 points. Only as many
        /// points as src holds are read.
        /// </summary>
        public static int insidefill(System.Drawing.PointF[] src, int len, System.Drawing.PointF[] dst, bool left, float baseY)
        {
            int n = Math.Min(len, src.Length);
            int k = 0;
            for (int i = 0; i < n; i++)
            {
                System.Drawing.PointF pt = src[i];
                if (i > 0)
                {
                    System.Drawing.PointF prev = src[i - 1];
                    if ((prev.Y - baseY) * (pt.Y - baseY) < 0)
                    {
                        float x = prev.X + (pt.X - prev.X) * (baseY - prev.Y) / (pt.Y - prev.Y);
                        dst[++k] = new System.Drawing.PointF(x, baseY);
                    }
                }
                bool bInside = left ? pt.Y < baseY : pt.Y > baseY;
                dst[++k] = bInside ? pt : new System.Drawing.PointF(pt.X, baseY);
            }
            return k;
        }

        /// <summary>
        /// Largest absolute value among the first len samples.
        /// </summary>
        public static float GetAbsMaxValue(float[] data, int len)
        {
            float fMax = 0f;
            for (int i = 0; i < len; i++)
            {
                if (Math.Abs(data[i]) > fMax)
                {
                    fMax = Math.Abs(data[i]);
                }
            }
            return fMax;
        }

        /// <summary>
        /// Largest value among the first len samples.
        /// </summary>
        public static float GetMaxValue(float[] data, int len)
        {
            float fMax = data[0];
            for (int i = 1; i < len; i++)
            {
                if (data[i] > fMax)
                {
                    fMax = data[i];
                }
            }
            return fMax;
        }

        public static bool IsRectIntersection(System.Windows.Rect rect1, System.Windows.Rect rect2)
        {
            return rect1.IntersectsWith(rect2);
        }

        /// <summary>
        /// Two depths are the same within MyMath's tolerance.
        /// </summary>
        public static bool DeepEqual(float depth1, float depth2)
        {
            return MyMath.Equal(depth1, depth2);
        }

        /// <summary>
        /// Pile length corrected for the hole's distance from the pile. The wave runs down the pile
        /// and across to the hole, so above the toe t = z / vPile + x / vBearing and below it
        /// t = L / vPile + (z - L) / vBearing. The two lines meet at the apparent length
        /// prePL = L + x * vPile / (vPile - vBearing), so L = prePL - x * vPile / (vPile - vBearing).
        /// Without both velocities, or with equal ones, the lines give no correction and prePL is
        /// returned. Depths and distance in m, velocities in m/s.
        /// </summary>
        public static float CalculateModifyPL(float prePL, float holeDistance, float vPile, float vBearing)
        {
            if (vPile <= 0 || vBearing <= 0 || MyMath.Equal(vPile, vBearing))
            {
                return prePL;
            }
            return prePL - holeDistance * vPile / (vPile - vBearing);
        }
    }
}
