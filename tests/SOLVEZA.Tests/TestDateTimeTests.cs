using System;
using SOLVEZA;
using Xunit;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// The result bar writes the test date and time back through Text2DateTimeConverter, which gives
    /// ShareElement.DateTimeToStr the format of each binding ("yyyy-MM-dd", "HH:mm:ss");
    /// ProjectParamerter keeps them in fixed 10- and 8-byte fields, and the file list joins them and
    /// reads them back with ShareElement.StrToDateTime.
    /// </summary>
    public class TestDateTimeTests
    {
        [Fact]
        public void Test_date_and_time_as_the_result_bar_writes_them_fit_their_fields_and_read_back()
        {
            DateTime when = new DateTime(2026, 12, 13, 21, 30, 5);
            byte[] bytes = new byte[678];
            new ProjectParamerter { TestDate = ShareElement.DateTimeToStr(when, "yyyy-MM-dd"), TestTime = ShareElement.DateTimeToStr(when, "HH:mm:ss") }.GetBytes(ref bytes);

            ProjectParamerter read = new ProjectParamerter();
            Assert.True(read.Initialized(bytes, ""));
            Assert.Equal(("2026-12-13", "21:30:05"), (read.TestDate, read.TestTime));
            Assert.Equal(when, ShareElement.StrToDateTime(read.TestDate + " " + read.TestTime));
        }

        [Fact]
        public void A_tester_name_longer_than_its_field_is_cut_and_leaves_the_remark_whole()
        {
            byte[] bytes = new byte[678];
            new ProjectParamerter { TestPerson = "Zhang San, Li Si and Wang Wu", Remark = "pile 12" }.GetBytes(ref bytes);

            ProjectParamerter read = new ProjectParamerter();
            Assert.True(read.Initialized(bytes, ""));
            Assert.Equal(("Zhang San, Li Si", "pile 12"), (read.TestPerson, read.Remark));
        }
    }
}
