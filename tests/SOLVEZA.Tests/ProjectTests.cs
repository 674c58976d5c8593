using System.IO;
using System.Text;
using SOLVEZA;
using Xunit;

namespace SOLVEZA.Tests
{
    /// <summary>
    /// PST_Project and OneFileInfo split paths on '\' as on Windows. The project folder here is one Linux
    /// directory whose name holds a backslash, "&lt;tmp&gt;/P\Site1", so the split finds the folder name
    /// "Site1" and the folder "&lt;tmp&gt;/P\Site1" as it would on Windows. What differs: the project file
    /// "&lt;tmp&gt;/P\Site1\Site1.xml" lands beside the folder rather than in it, and a listed file's
    /// FileName keeps "Site1/" in front (so the tests read the entries by bolt number).
    /// </summary>
    public class ProjectTests
    {
        private readonly string _root = Directory.CreateTempSubdirectory("solveza-project").FullName;
        private readonly string _dir;

        public ProjectTests()
        {
            _dir = Path.Combine(_root, "P\\Site1");
            Directory.CreateDirectory(_dir);
        }

        [Fact]
        public void A_project_made_from_a_folder_lists_its_test_files_and_opens_again()
        {
            TestPst.Write(_dir, "B10.pst", "B10");
            TestPst.Write(_dir, "B2.PST", "B2");
            File.WriteAllText(Path.Combine(_dir, "notes.txt"), "not a test file");

            PST_Project project = new PST_Project();
            project.CreateProject(_dir);
            Assert.Equal("Site1", project.ProFileName);
            Assert.True(project.IsProjectFile(project.ProFilePath));
            Assert.Equal(new[] { "B2", "B10" }, project.FileLst.FileLst.ConvertAll(f => f.BoltNum));
            OneFileInfo b2 = project.FileLst[0];
            Assert.Equal(("2026-12-13 09:30:00", true, 10f, 1500f, "Complete pile"), (b2.ExpTime, b2.IsAnalysized, b2.PileLength, b2.PileVelocity, b2.Description));

            project.ProName = "Bridge 3";
            project.Save();
            TestPst.Write(_dir, "B3.pst", "B3");

            PST_Project opened = new PST_Project();
            opened.OpenProjectFile(project.ProFilePath);
            Assert.Equal(("Bridge 3", _dir, "Site1"), (opened.ProName, opened.ProDir, opened.ProFileName));
            Assert.Equal(new[] { "B2", "B3", "B10" }, opened.FileLst.FileLst.ConvertAll(f => f.BoltNum));
        }

        [Fact]
        public void Only_program_files_are_listed_and_each_only_once()
        {
            TestPst.Write(_dir, "B1.pst", "B1");
            byte[] foreign = new byte[40];
            Encoding.ASCII.GetBytes("OTHERCO-PST-5.0.1-20221101", 0, 26, foreign, 0);
            TestPst.Write(_dir, "X1.pst", "X1", foreign);
            string otherXml = Path.Combine(_root, "other.xml");
            File.WriteAllText(otherXml, "<Other><ProjectName>x</ProjectName></Other>");

            PST_Project project = new PST_Project();
            project.CreateProject(_dir);
            Assert.Equal(new[] { "B1" }, project.FileLst.FileLst.ConvertAll(f => f.BoltNum));
            string b4 = TestPst.Write(_dir, "B4.pst", "B4");
            Assert.True(project.AddPSTFile(b4));
            Assert.False(project.AddPSTFile(b4));
            Assert.Equal(2, project.FileLst.Size());
            Assert.False(project.IsProjectFile(otherXml));
        }

        [Fact]
        public void Saving_a_listed_file_again_refreshes_its_entry()
        {
            string path = TestPst.Write(_dir, "B1.pst", "B1");
            PST_Project project = new PST_Project();
            project.CreateProject(_dir);
            TestPst.Write(_dir, "B1.pst", "B1-A");
            project.UpdateFileInfo(path);
            Assert.Equal("B1-A", project.FileLst[0].BoltNum);
        }
    }
}
