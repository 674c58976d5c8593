/*
 * Reads the header of a .PST or .PSD measurement file into one record that a file list can sort
 * and a project can save to XML. GetFileInfo first checks the extension and the 11-byte
 * "IXREMEX-PST" tag. It then reads six block offsets and seeks to a "GCXX" block for the bolt
 * number, date and time, a "SYCS" block for the pile figures, and an "FXXX" block for the
 * description. A property is only overwritten when its block is found, so a second call on the
 * same object keeps earlier values wherever a block is missing.
 */
using System;
using System.IO;
using System.Text;

namespace SOLVEZA
{
    public class OneFileInfo
    {
        #region
        public string FileName { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// After a successful read, ExpDate holds up to 10 ASCII characters, and ExpTime holds that
        /// date, a space and the time, so ExpTime parses as a full date and time when sorting.
        /// </summary>
        public string ExpDate { get; set; }
        public string ExpTime { get; set; }
        public string BoltNum { get; set; }
        public bool IsAnalysized { get; set; }
        public bool IsSelected { get; set; }

        public float PileLength { get; set; }
        public float PileVelocity { get; set; }
        public float ModifyPL { get; set; }
        public int Diameter { get; set; }          // diameter of a round pile, length of another
        public int Width { get; set; }
        public string Description { get; set; }    // info
        #endregion
        public OneFileInfo()
        {
            FileName = "";
            FilePath = "";
            ExpDate="1970-01-01";
            ExpTime = "00:00:00";
            BoltNum = "-";

            IsAnalysized = false;
            IsSelected = false;
        }

        /// <summary>
        /// Returns true only when the extension is .PST or .PSD in any letter case, the header tag
        /// matches and the "GCXX" tag is found. The pile fields and description can still be filled
        /// when it returns false.
        /// </summary>
        public bool GetFileInfo(string _filepath)
        {
            if (_filepath.EndsWith(".PST", StringComparison.OrdinalIgnoreCase)||_filepath.EndsWith(".PSD", StringComparison.OrdinalIgnoreCase))
            {
                byte[] _array = new byte[512];
                FileStream fs = new FileStream(_filepath, FileMode.Open, FileAccess.Read);
                if (null==fs)
                {
                    return false;
                }
                bool bPST = false;
                // The first 40 bytes form the fixed header, and only the first 11 of them are
                // compared against the tag.
                fs.Read(_array, 0, 40);
                string sHeader = Encoding.ASCII.GetString(_array, 0, 11);// "IXREMEX-PST",

                // STRUCTWAVE
                //Header 40 bytes[0,40) : coriginalfilepathname[0,24), 
                //                        cWAVEPST_str[24,28), 
                //                        iWAVEPST_int[28,32), 
                //                        RESERVED[32,40)
                //  signal[iWAVEPST_int,iWAVEPST_int+iWAVEPST_length)
                // spectrum[iSPECTRUM_int,iSPECTRUM_int+iSPECTRUM_length)
                //suminfo[iSUMINFO_int,iSUMINFO_int+iSUMINFO_length)
                //Descri[iDESCRI_int,iDESCRI_int+iDESCRI_length)
                int[] start_positions = new int[6];

                if (sHeader.CompareTo("IXREMEX-PST") == 0)
                {
                    /*24 + 4 + 4 */
                    fs.Read(_array, 0, 24); // 24 bytes for ori_file_path_name
                    // The 24 bytes after the header are taken as six 32-bit integers in the
                    // machine's byte order. Entry 0 locates the "GCXX" block, entry 1 the "SYCS"
                    // block, and entries 3 and 4 decide whether the block at entry 4 is read.
                    Buffer.BlockCopy(_array, 0, start_positions, 0, 24); // signal,lspectrum,psum,desc,FileIndexpos,IndexLength

                    // check Index
                    fs.Seek(start_positions[0], SeekOrigin.Begin);

                    fs.Read(_array, 0, 4);
                    if (_array[0] == 'G'
                        && _array[1] == 'C'
                        && _array[2] == 'X'
                        && _array[3] == 'X')
                    {
                        // read Data Info
                        // BoltNumber
                        fs.Read(_array, 0, 100);
                        // The first 100 bytes after the tag are skipped. The next 100 are UTF-16,
                        // so the bolt number holds at most 50 characters once trailing NULs are
                        // trimmed.
                        fs.Read(_array, 0, 100);
                        this.BoltNum = Encoding.Unicode.GetString(_array, 0, 100).TrimEnd('\0');
                        // ExpDate
                        fs.Seek(332, SeekOrigin.Current);
                        // Counted from the block start, the date lies at byte 536 (4-byte tag, 200
                        // bytes of text, 332 skipped), and the time follows at byte 546.
                        fs.Read(_array, 0, 10);
                        this.ExpDate = Encoding.ASCII.GetString(_array, 0, 10).TrimEnd('\0');
                        //ExpTime
                        fs.Read(_array, 0, 8);
                        this.ExpTime = this.ExpDate + " ";
                        this.ExpTime += Encoding.ASCII.GetString(_array, 0, 8).TrimEnd('\0');

                        // FilePathName
                        this.FilePath = _filepath;
                        int lastIndex = _filepath.LastIndexOf('\\');
                        if (lastIndex != -1)
                        {
                            // FileName is set only when the path contains a backslash, and the
                            // extension is cut at the last dot, so "D:\Tests\A1.PST" gives "A1".
                            this.FileName = _filepath.Substring(lastIndex + 1);
                            // delete extension
                            lastIndex = this.FileName.LastIndexOf('.');
                            this.FileName = this.FileName.Substring(0, lastIndex);
                        }
                        bPST = true;
                    }

                    // Analysis Info
                    fs.Seek(start_positions[1], SeekOrigin.Begin);
                    // From the analysis block: the pile shape byte is followed by diameter, length
                    // and width; byte 0 of the 18 bytes read is the analysed flag, and floats at
                    // offsets 2, 6 and 14 are pile length, velocity and corrected pile length.
                    fs.Read(_array, 0, 4);
                    if (_array[0] == 'S'
                        && _array[1] == 'Y'
                        && _array[2] == 'C'
                        && _array[3] == 'S')
                    {
                        // Counted from the "SYCS" tag: 24 bytes are skipped, a 4-byte integer is
                        // read, 13 more bytes are skipped, and then 13 bytes are read starting at
                        // offset 45.
                        fs.Seek(24, SeekOrigin.Current);
                        fs.Read(_array, 0, 4);
                        Int32 _testlevel = BitConverter.ToInt32(_array, 0);

                        fs.Seek(13, SeekOrigin.Current);
                        fs.Read(_array, 0, 13);
                        // The first of these 13 bytes chooses where the diameter sits: when it is
                        // 0 the integer at bytes 1 to 4 is used, otherwise the one at bytes 5 to
                        // 8. Width always comes from bytes 9 to 12.
                        Diameter = BitConverter.ToInt32(_array, (_array[0] == 0) ? 1 : 5);
                        Width = BitConverter.ToInt32(_array, 9);

                        // After 15 more bytes are skipped, the 18-byte group starts at offset 73
                        // from the tag.
                        fs.Seek(15, SeekOrigin.Current);
                        fs.Read(_array, 0, 18);
                        // IsAna
                        IsAnalysized = _array[0] == 0 ? false : true;
                        // PileLength
                        PileLength = BitConverter.ToSingle(_array, 2);
                        // PileVelocity
                        PileVelocity = BitConverter.ToSingle(_array, 6);
                        // ModifyPL
                        ModifyPL = BitConverter.ToSingle(_array, 14);
                    }// end if analaysis

                    // Description
                    if (IsAnalysized && start_positions[4] > start_positions[3])
                    {
                        // The description block is only looked for when the record is analysed and
                        // offset 4 lies beyond offset 3.
                        fs.Seek(start_positions[4], SeekOrigin.Begin);
                        fs.Read(_array, 0, 4);
                        if (_array[0] == 'F'
                            && _array[1] == 'X'
                            && _array[2] == 'X'
                            && _array[3] == 'X')
                        {
                            ShareElement.memset(_array, 0, 256);
                            fs.Read(_array, 0, 256);
                            // The 256 bytes of UTF-16 hold up to 128 characters, and trailing NULs
                            // are trimmed.
                            Description = Encoding.Unicode.GetString(_array, 0, 256).TrimEnd('\0');
                        }
                    }
                    // An empty or missing description is replaced by the localized
                    // "Parameter.Integrity" text, but only for files whose header tag matched.
                    if (string.IsNullOrEmpty(Description))
                    {
                        Description = CLanguageHelper.FromResourceDictionary("Parameter.Integrity");
                    }
                }// end if Header

                fs.Close();
                start_positions = null;
                return bPST;
            }// end if strings
            return false;
        }// end GetFileInfo
    } // end class One  Record
}
