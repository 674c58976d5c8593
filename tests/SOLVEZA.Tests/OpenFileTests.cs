/*
 * Reads a saved .pst back the way the app's open routine does and checks what each parser makes of
 * its part. TestPst.Write produces each file. The read order is fixed: a 40-byte version header,
 * then a 24-byte table of six int offsets, then seeks to each segment. Segment checks the 4-byte
 * ASCII marker at the start of each segment and loads the payload into one shared buffer. The
 * remaining tests check version rules, depth ordering within a section, and a string round-trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SOLVEZA;
using SOLVEZA.Model.Entity;
using Xunit;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// ParallelSeismicFile.OpenFile itself cannot run on Linux (it names CustomWait, App.DisplaySetting and
    /// myMessageBox, and its constructor reaches App through AnalyzedParameters.SetDefault), so these tests
    /// read a written .pst segment by segment as OpenFile does and hand each part to the same first-commit
    /// method OpenFile calls, with OpenFile's segment sizes.
    /// </summary>
    public class OpenFileTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own uniquely named
        /// temp folder.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("solveza-open").FullName;

        [Fact]
        public void Parts_of_a_saved_pst_read_back_as_OpenFile_joins_them()
        {
            string path = TestPst.Write(_dir, "B12.pst", "B12");
            // One buffer serves every read, so it must hold the largest record; a trace record
            // here is 4186 bytes.
            byte[] buf = new byte[40000];
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                FileVersion version = new FileVersion();
                // The version string parsed here is passed to every later Initialized call, so it
                // must be read first.
                fs.ReadExactly(buf, 0, 40);
                Assert.True(version.ParseFileVersion(buf, 40));
                Assert.Equal(myAppVersionInfo.AppVersion, version.VersionString);
                int[] seg = new int[6];
                fs.ReadExactly(buf, 0, 24);
                // BlockCopy copies the raw bytes into the ints in machine byte order; the first
                // five entries are the offsets of the project, experiment, section, trace and
                // analysis segments.
                Buffer.BlockCopy(buf, 0, seg, 0, 24);

                ProjectParamerter pro = new ProjectParamerter();
                Assert.True(pro.Initialized(Segment(fs, buf, seg[0], "GCXX", 678), version.VersionString));
                Assert.Equal(("Bridge 3", "B12", "2026-12-13", "09:30:00"), (pro.ProName, pro.BoltNumber, pro.TestDate, pro.TestTime));

                ExperimentParameter exp = new ExperimentParameter();
                Assert.True(exp.Initialized(Segment(fs, buf, seg[1], "SYCS", 197), version.VersionString));
                Assert.Equal((1024, 1.0f, 500, 10f, true), (exp.SampleLength, exp.SampleInterval, exp.ShiftDepth, exp.PrePL, exp.IsAnalysized));

                Segment(fs, buf, seg[2], "TDCS", 8);
                List<SectionDataCollection> sections = new List<SectionDataCollection>();
                // n and len are read once in the initializer, before the first ReadExactly
                // overwrites the buffer they came from.
                for (int i = 0, n = BitConverter.ToInt32(buf, 0), len = BitConverter.ToInt32(buf, 4); i < n; i++)
                {
                    fs.ReadExactly(buf, 0, len);
                    // Only the first byte of each section record, its flag, is used.
                    sections.Add(new SectionDataCollection((char)buf[0]));
                }

                Segment(fs, buf, seg[3], "SYSJ", 8);
                int deepCount = BitConverter.ToInt32(buf, 0), recLen = BitConverter.ToInt32(buf, 4);
                // Each trace record is a 90-byte head plus 4 bytes per sample, so 1024 samples
                // give 4186.
                Assert.Equal(90 + exp.SampleLength * 4, recLen);
                // The loop reads deepCount records for every section. A record whose DeepFlag
                // matches no section is dropped by the null-conditional call.
                for (int j = 0; j < deepCount * sections.Count; j++)
                {
                    Array.Clear(buf, 0, recLen);
                    fs.ReadExactly(buf, 0, recLen);
                    DataElement ele = new DataElement(buf, exp.SampleInterval, exp.SampleLength);
                    sections.Find(s => s.SectionFlag == ele.DeepFlag)?.AddDataElement(ele, exp.ShiftDirection);
                }
                Assert.Equal(new[] { 2, 2, 1 }, sections.ConvertAll(s => s.DeepCount));
                DataElement a1 = sections[0][1];
                Assert.Equal(('A', 1, 1.0f, 125f), (a1.DeepFlag, a1.DeepNum, a1.Depth, a1.Tp));
                Assert.Equal((float)Math.Sin(0.5) * 2, a1.pDatas[5]);
                // The inserted node keeps its place but holds no trace.
                Assert.False(sections[1][0].IsInvalid());
                Assert.True(sections[1][1].IsInvalid());
                Assert.Equal(1.0f, sections[1][1].Depth);
            }
        }

        [Fact]
        public void Saved_trend_lines_read_back_with_pile_body_first_and_bearing_layer_second()
        {
            string path = TestPst.Write(_dir, "B13.pst", "B13");
            byte[] buf = new byte[40000];
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                fs.ReadExactly(buf, 0, 40);
                FileVersion version = new FileVersion();
                version.ParseFileVersion(buf, 40);
                int[] seg = new int[6];
                fs.ReadExactly(buf, 0, 24);
                Buffer.BlockCopy(buf, 0, seg, 0, 24);
                // The analysis segment lies after the trace segment in the file.
                Assert.True(seg[4] > seg[3]);

                Segment(fs, buf, seg[4], "FXXX", 256);
                // The 256-byte name field holds 128 UTF-16 characters, and its unused tail is
                // NUL-padded.
                Assert.Equal("Complete pile", Encoding.Unicode.GetString(buf, 0, 256).TrimEnd('\0'));
                // The 100 analysis bytes follow the name directly, with no marker of their own.
                fs.ReadExactly(buf, 0, 100);
                AnalyzedParameters ana = new AnalyzedParameters();
                Assert.True(ana.Initialized(buf, version.VersionString));
                Assert.Equal((512f, 3, 1), (ana.MaximumTime, ana.StretchCompressGrear, ana.CurGrearI));

                // The trend-line block starts with an 8-byte header: the line count and the length
                // of each line.
                fs.ReadExactly(buf, 0, 8);
                int count = BitConverter.ToInt32(buf, 0), len = BitConverter.ToInt32(buf, 4);
                AnalyzedTrendLine lines = new AnalyzedTrendLine();
                for (int l = 0; l < count; l++)
                {
                    fs.ReadExactly(buf, 0, len);
                    lines.PushBack(new TrendLineData(buf, len));
                }
                // Sort fixes the order that later code depends on by index.
                lines.Sort();

                // NewPileBodyLine and NewBearingLayer edit the lines at index 0 and 1.
                Assert.Equal(new[] { eTrendLineType.PILEBODY, eTrendLineType.BEARINGLAYER, eTrendLineType.DEFECTS },
                    lines.TrendLst.ConvertAll(t => t.LineType).ToArray());
                Assert.True(lines.HasPileLine && lines.HasBearingLayLine && lines.HasDefectLine);
                Assert.Equal((100.0, 0.0, 600.0, 8.0), (lines[0].StartPt.x, lines[0].StartPt.y, lines[0].EndPt.x, lines[0].EndPt.y));
                Assert.Equal(16000.0, lines[0].LineSlope, 6);
            }
        }

        [Fact]
        public void Version_rules_refuse_other_files_and_skip_the_50_analysis_segment()
        {
            FileVersion version = new FileVersion();
            // A header from another source is refused even with a known version number.
            Assert.False(version.ParseFileVersion(Header("OTHERCO-PST-5.0.1-20221101")));
            Assert.False(version.ParseFileVersion(new byte[40]));
            Assert.True(version.ParseFileVersion(Header("IXREMEX-PST-5.0.0-20160901")));
            // The dash-separated version and date fields of the header land in VersionString and
            // DateString.
            Assert.Equal(("5.0.0", "20160901", (byte)5), (version.VersionString, version.DateString, version.FileSourceNum));

            // A 5.0.0 file's analysis bytes are not read; the defaults stay.
            byte[] ana = new byte[100];
            new AnalyzedParameters { MaximumTime = 512f }.GetBytes(ref ana);
            AnalyzedParameters read = new AnalyzedParameters();
            // For a 5.0.0 file, Initialized returns false and ignores the bytes, so MaximumTime
            // keeps its default of 100 instead of the written 512.
            Assert.False(read.Initialized(ana, version.VersionString));
            Assert.Equal(100f, read.MaximumTime);
        }

        [Fact]
        public void Traces_arriving_bottom_up_are_kept_in_depth_order_and_a_repeated_depth_is_dropped()
        {
            SectionDataCollection section = new SectionDataCollection('A');
            // Trace of the insertion: 1.5 gives [1.5]; 1.0 goes in front; 0.5 goes in front again;
            // the second 0.5 matches an existing depth and is not added.
            foreach (float depth in new[] { 1.5f, 1.0f, 0.5f, 0.5f })
            {
                section.AddDataElement(new DataElement { DeepFlag = 'A', Depth = depth }, 1);
            }
            Assert.Equal(new[] { 0.5f, 1.0f, 1.5f }, section.DataLst.ConvertAll(e => e.Depth));
        }

        [Fact]
        public void A_string_field_reads_back_whole()
        {
            // The stream is opened read-write because the same handle is written, rewound and
            // read. Both helpers take it by ref.
            FileStream fs = new FileStream(Path.Combine(_dir, "text.bin"), FileMode.Create, FileAccess.ReadWrite);
            // Mixing CJK and ASCII text shows that the read returns all characters, not just the
            // bytes of the first few.
            ShareElement.WriteString(ref fs, "桩身 pile 12");
            fs.Seek(0, SeekOrigin.Begin);
            string read;
            ShareElement.ReadString(ref fs, out read);
            fs.Close();
            Assert.Equal("桩身 pile 12", read);
        }

        /// <summary>
        /// Seeks to an absolute offset, asserts the marker, and reads exactly length bytes into
        /// buf. ReadExactly throws if the file ends first. Bytes past length keep whatever earlier
        /// reads left there. The buffer is returned so a call can be passed straight to an
        /// Initialized method.
        /// </summary>
        private static byte[] Segment(FileStream fs, byte[] buf, int offset, string marker, int length)
        {
            fs.Seek(offset, SeekOrigin.Begin);
            fs.ReadExactly(buf, 0, 4);
            Assert.Equal(marker, Encoding.ASCII.GetString(buf, 0, 4));
            Array.Clear(buf, 0, length);
            fs.ReadExactly(buf, 0, length);
            return buf;
        }

        /// <summary>
        /// Builds a zero-filled 40-byte header with the ASCII text at the start. A text longer than
        /// 40 bytes makes GetBytes throw.
        /// </summary>
        private static byte[] Header(string text)
        {
            byte[] head = new byte[40];
            Encoding.ASCII.GetBytes(text, 0, text.Length, head, 0);
            return head;
        }
    }
}
