using System;
using System.Text;
using SOLVEZA;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// Traces read by DataElement's file-record constructor, sampled every 1 µs.
    /// </summary>
    internal static class SyntheticTrace
    {
        /// <summary>A sine of the given frequency and amplitude.</summary>
        public static float[] Tone(double hz, int length, double amplitude = 1)
        {
            float[] samples = new float[length];
            for (int i = 0; i < length; i++)
            {
                samples[i] = (float)(amplitude * Math.Sin(2 * Math.PI * hz * i * 1e-6));
            }
            return samples;
        }

        /// <summary>One record: flag and number, depth at 6, Tp at 14, samples from 90.</summary>
        public static DataElement Read(char flag, int num, float depth, float tp, float[] samples)
        {
            byte[] rec = new byte[90 + 4 * samples.Length];
            Encoding.ASCII.GetBytes(flag + num.ToString("D5"), 0, 6, rec, 0);
            BitConverter.GetBytes(depth).CopyTo(rec, 6);
            BitConverter.GetBytes(tp).CopyTo(rec, 14);
            Buffer.BlockCopy(samples, 0, rec, 90, 4 * samples.Length);
            return new DataElement(rec, 1f, samples.Length);
        }
    }
}
