/*
 * Writes three synthetic sections of different lengths through ExportToExcel.ExportCallFirstDatas
 * into a temporary .xlsx file, then reads the file back with ClosedXML. It checks the header row
 * and that each time column holds its own section's values, in trace order. Section builds the
 * inputs and Column reads one column of the sheet.
 */
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using SOLVEZA;
using Xunit;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// The first-arrival export to Excel. The Word exports have no path here: ExportToWord.DoExportCountInfo
    /// names App and CLanguageHelper, and ExportNormalToWord.DoExportWord first calls SetPageSetup,
    /// SetPageInfo and CreateDocument (InitializedStyle), which read App.PrintPageInfo / App.PrintContentSetting.
    /// </summary>
    public class ExportTests
    {
        [Fact]
        public void First_arrival_export_writes_the_depths_and_the_three_time_columns()
        {
            // A fresh Guid name keeps runs from colliding on an existing file in the temp folder.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            // The three sections have two, one and three traces. The test expects the H column to
            // follow the first section (0.5 and 1.0 only) even though the third section has a
            // trace at 1.5, so the columns come out with different lengths.
            SectionDataCollection org = Section((0.5f, 120f), (1f, 245.5f));
            SectionDataCollection sparse = Section((0.5f, 118f));
            SectionDataCollection result = Section((0.5f, 121f), (1f, 250f), (1.5f, 380f));

            try
            {
                // The export saves the workbook before it tries to open it, so the file can be
                // read below even when that opening throws.
                new ExportToExcel().ExportCallFirstDatas(path, org, sparse, result);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Opening the saved file in its program (ShareElement.ShellOpen) has no handler here.
            }

            using (XLWorkbook book = new XLWorkbook(path))
            {
                IXLWorksheet sheet = book.Worksheet(1);
                Assert.Equal(new[] { "H(m)", "T1(us)", "T2(us)", "T3(us)" }, Enumerable.Range(1, 4).Select(c => sheet.Cell(1, c).GetString()));
                Assert.Equal(new[] { 0.5, 1.0 }, Column(sheet, 1));
                // Each time column is expected to hold the Tp values passed to Section: 120 and
                // 245.5 for org, for example.
                Assert.Equal(new[] { 120.0, 245.5 }, Column(sheet, 2));
                Assert.Equal(new[] { 118.0 }, Column(sheet, 3));
                Assert.Equal(new[] { 121.0, 250.0, 380.0 }, Column(sheet, 4));
            }
            File.Delete(path);
        }

        private static SectionDataCollection Section(params (float Depth, float Tp)[] points)
        {
            // Each point becomes one trace, numbered by its index, with a one-sample waveform.
            // Only depth and Tp matter to the export checks.
            SectionDataCollection section = new SectionDataCollection('B');
            for (int i = 0; i < points.Length; i++)
            {
                section.AppendDataElement(SyntheticTrace.Read('B', i, points[i].Depth, points[i].Tp, new float[] { 1f }));
            }
            return section;
        }

        private static double[] Column(IXLWorksheet sheet, int col)
        {
            // Reads rows 2 to 6 below the header and stops at the first empty cell. That is enough
            // here, since no section has more than three traces.
            return Enumerable.Range(2, 5).Select(r => sheet.Cell(r, col)).TakeWhile(c => !c.IsEmpty()).Select(c => c.GetDouble()).ToArray();
        }
    }
}
