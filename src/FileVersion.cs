/*
 * Reads and writes a 40-byte text header of four dash-separated fields: company, machine, a dotted
 * three-number version and a date. ParseFileVersion checks the first two fields against stored
 * values and loads the rest into the read-only properties. GetVersionBytes writes a zero-padded
 * header, and Default restores the initial values.
 */
using SOLVEZA.Control.Utility;
using System;
using System.Text;

namespace SOLVEZA
{
    public class FileVersion
    {
        private string szCompany = "IXREMEX";
        private string szMachine = "PST";
        private string szVersion = "5.0.0";
        private string szDate = "20160901";
        private byte _fileSourceNum = (byte)FileSource.SOURCE_PST;
        private byte _importantNum = 0;
        private byte _minorNum = 0;

        public FileVersion()
        {

        }

        public string VersionString
        {
            get { return szVersion; }
        }

        public string DateString
        {
            get { return szDate; }
        }

        public byte FileSourceNum
        {
            get { return _fileSourceNum; }
        }

        public byte ImportantNum
        {
            get { return _importantNum; }
        }

        public byte MinorNum
        {
            get { return _minorNum; }
        }



        /// <summary>
        /// Always decodes the first 40 bytes, so the array must hold at least 40. With a split
        /// limit of 4, any further dashes stay inside the date field. Example: a matching header
        /// whose third field is 5.1.2 gives FileSourceNum 5, ImportantNum 1 and MinorNum 2.
        /// </summary>
        public bool ParseFileVersion(byte[] bytes, int bytelen = 40)
        {
            string fileversion = Encoding.UTF8.GetString(bytes, 0, 40);
            char[] szSep = new char[3] { '-', '-', '-' };
            string[] arrVersion = fileversion.Split(szSep, 4);
            if (null == arrVersion)
            {
                return false;
            }

            if (arrVersion[0].CompareTo(szCompany) != 0) return false;
            if (arrVersion[1].CompareTo(szMachine) != 0) return false;

            szSep[0] = '.';
            szSep[1] = '.';
            szSep[2] = '.';
            string[] arrPSTVersion = arrVersion[2].Split(szSep, 3);
            if (null == arrPSTVersion)
            {
                return false;
            }

            szVersion = arrVersion[2];
            // byte.Parse throws on a non-numeric part or on a value above 255.
            _fileSourceNum = byte.Parse(arrPSTVersion[0]);
            _importantNum = byte.Parse(arrPSTVersion[1]);
            _minorNum = byte.Parse(arrPSTVersion[2]);
            // Drops the NUL padding that GetVersionBytes leaves after the text.
            szDate = arrVersion[3].TrimEnd('\0');


            return true;
        }


        public void GetVersionBytes(ref byte[] bytes, int bytelen)
        {
            if (bytelen < 40)
            {
                return;
            }

            // Zeroes the whole block first so the bytes after the shorter text read as NUL.
            ShareElement.memset(bytes, 0, 40);
            string sz = GenerateNewVersion();
            Encoding.UTF8.GetBytes(sz, 0, sz.Length, bytes, 0);
        }


        public string GenerateNewVersion()
        {
            // Built from application-wide version data rather than this instance's fields, so a
            // parsed header does not change what is written.
            string szver = "IXREMEX-PST" + "-" + myAppVersionInfo.AppVersion + "-"  + myAppVersionInfo.AppVersionDate;
            return szver;
        }

        public void Default()
        {
            szCompany = "IXREMEX";
            szMachine = "PST";
            szVersion = "5.0.0";
            szDate = "20160901";
            _fileSourceNum = (byte)FileSource.SOURCE_PST;
            _importantNum = 0;
            _minorNum = 0;
        }
    }
}
