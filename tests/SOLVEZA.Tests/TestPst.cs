/*
 * Builds a complete analysed .pst file on disk so project and file-list code can open it. It
 * writes a 40-byte version head and an 80-byte zeroed offset table, then appends each segment
 * behind a 4-byte ASCII marker. Marker returns the stream position where each segment starts.
 * After the last segment, the method seeks back and fills the table with those positions. Callers
 * get the path back and can overwrite the same name, since FileMode.Create truncates.
 */
using System;
using System.IO;
using System.Text;
using SOLVEZA;
using SOLVEZA.Model.Entity;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// Writes an analysed .pst in the layout ParallelSeismicFile.OpenFile reads and WriteToFile writes:
    /// 40-byte version, 80-byte offset table, then the GCXX, SYCS, TDCS, SYSJ and FXXX segments.
    /// Each part's bytes come from the program's own writer (GetVersionBytes, GetBytes).
    /// Sections A, B, C; A holds depths 0.5 and 1.0 m; B holds 0.5 m and an inserted node at 1.0 m
    /// (flag, no samples); C holds 0.5 m and a zeroed padding record, as WriteToFile pads short sections.
    /// </summary>
    internal static class TestPst
    {
        public const int SampleLength = 1024;

        /// <summary>
        /// The bolt number is what the project tests read entries by. A non-null version is written
        /// as is, so it must be at least 40 bytes long.
        /// </summary>
        public static string Write(string dir, string fileName, string boltNumber, byte[] version = null)
        {
            string path = Path.Combine(dir, fileName);
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                byte[] head = version ?? new byte[40];
                if (version == null)
                {
                    // Only the program's own version head is generated. A caller-supplied head
                    // stands in for a file from another program.
                    new FileVersion().GetVersionBytes(ref head, 40);
                }
                fs.Write(head, 0, 40);
                // This is a zeroed placeholder for the offset table, patched once every segment
                // position is known.
                fs.Write(new byte[80], 0, 80);
                int[] offsets = new int[6];

                // The first segment starts right after head and table, at 40 + 80 = 120. SYCS then
                // lands at 120 + 4 + 678 = 802 and TDCS at 802 + 4 + 197 = 1003.
                offsets[0] = Marker(fs, "GCXX");
                byte[] pro = new byte[678];
                new ProjectParamerter { ProName = "Bridge 3", BoltNumber = boltNumber, TestDate = "2026-12-13", TestTime = "09:30:00" }.GetBytes(ref pro);
                fs.Write(pro, 0, pro.Length);

                offsets[1] = Marker(fs, "SYCS");
                ExperimentParameter exp = new ExperimentParameter();
                exp.SetDefault();   // 3 profiles, 1024 samples at 1 us, pile length 10 m
                exp.ShiftDepth = 500;
                exp.IsAnalysized = true;
                byte[] expBytes = new byte[197];
                exp.GetBytes(ref expBytes);
                fs.Write(expBytes, 0, expBytes.Length);

                offsets[2] = Marker(fs, "TDCS");
                // These are the section count and the fixed record length, followed by one record
                // per section whose first byte is its flag.
                Int(fs, 3);
                Int(fs, 65);
                foreach (char flag in "ABC")
                {
                    byte[] rec = new byte[65];
                    rec[0] = (byte)flag;
                    fs.Write(rec, 0, rec.Length);
                }

                offsets[3] = Marker(fs, "SYSJ");
                // Each record is 4186 bytes: a 90-byte header followed by 1024 four-byte floats.
                int recLen = 90 + 4 * SampleLength;
                // Two records per section, matching the two written below for each of A, B and C.
                Int(fs, 2);
                Int(fs, recLen);
                Trace(fs, recLen, 'A', 0, 0.5f, 120f, true);
                Trace(fs, recLen, 'A', 1, 1.0f, 125f, true);
                Trace(fs, recLen, 'B', 0, 0.5f, 121f, true);
                // This is B's inserted node: Tp 0, with pDatas left unset.
                Trace(fs, recLen, 'B', 1, 1.0f, 0f, false);
                Trace(fs, recLen, 'C', 0, 0.5f, 122f, true);
                // This zeroed record fills section C up to two records.
                fs.Write(new byte[recLen], 0, recLen);

                offsets[4] = Marker(fs, "FXXX");
                byte[] desc = new byte[256];
                // "Complete pile" is 13 UTF-16 characters, which is 26 bytes; the rest of the
                // 256-byte field stays zero.
                Encoding.Unicode.GetBytes("Complete pile", 0, 13, desc, 0);
                fs.Write(desc, 0, desc.Length);
                byte[] ana = new byte[100];
                new AnalyzedParameters { MaximumTime = 512f, StretchCompressGrear = 3, CurGrearI = 1 }.GetBytes(ref ana);
                fs.Write(ana, 0, ana.Length);
                // In the order the program keeps them: pile body, bearing layer, defects.
                TrendLineData[] lines =
                {
                    new TrendLineData(0, 0, new TrendPointF(100, 0), new TrendPointF(600, 8)) { LineType = eTrendLineType.PILEBODY },
                    new TrendLineData(1, 0, new TrendPointF(600, 8), new TrendPointF(1000, 10)) { LineType = eTrendLineType.BEARINGLAYER },
                    new TrendLineData(2, 0, new TrendPointF(350, 4), new TrendPointF(420, 5)) { LineType = eTrendLineType.DEFECTS },
                };
                // The trend-line count and the 84-byte record length, in the same
                // count-then-length form as the earlier segments.
                Int(fs, lines.Length);
                Int(fs, 84);
                foreach (TrendLineData line in lines)
                {
                    byte[] rec = new byte[84];
                    line.GetBytes(ref rec, 84);
                    fs.Write(rec, 0, rec.Length);
                }

                fs.Seek(40, SeekOrigin.Begin);
                byte[] table = new byte[24];
                // The six ints fill 24 bytes of the 80-byte table. offsets[5] is never set and
                // stays zero.
                Buffer.BlockCopy(offsets, 0, table, 0, 24);
                fs.Write(table, 0, 24);
            }
            return path;
        }

        private static void Trace(FileStream fs, int recLen, char flag, int num, float depth, float tp, bool hasSamples)
        {
            DataElement ele = new DataElement { DeepFlag = flag, DeepNum = num, Depth = depth, Tp = tp, DataLen = SampleLength };
            if (hasSamples)
            {
                ele.pDatas = new float[SampleLength];
                for (int i = 0; i < SampleLength; i++)
                {
                    // Scaling by num + 1 gives each section's second trace twice the amplitude of
                    // its first.
                    ele.pDatas[i] = (float)Math.Sin(i * 0.1) * (num + 1);
                }
            }
            byte[] rec = new byte[recLen];
            ele.GetBytes(ref rec);
            fs.Write(rec, 0, recLen);
        }

        private static int Marker(FileStream fs, string marker)
        {
            int at = (int)fs.Position;
            fs.Write(Encoding.ASCII.GetBytes(marker), 0, 4);
            return at;
        }

        private static void Int(FileStream fs, int value)
        {
            // BitConverter writes the int in the machine's byte order.
            fs.Write(BitConverter.GetBytes(value), 0, 4);
        }
    }
}
