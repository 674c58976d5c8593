/*
 * Holds the project's file records, rejects duplicates on insert, and sorts the records in place
 * by name, date or time. Sort stores the chosen key in SortType, and CompareFunc reads it for each
 * pair. Sorting by name goes through CompareString, a natural ordering that splits names into runs
 * of digits and non-digits and compares digit runs by value. The inner list may be null after
 * Clear(true). Every member checks for that, and PushBack creates a new list.
 */
using System;
using System.Collections.Generic;

namespace SOLVEZA
{
    public class PST_FileList
    {
       public List<OneFileInfo> FileLst
        {
            get
            {
                return _fileLst;
            }
        }
        public FileSortType SortType
        {
            get { return _sortType; }
            set { _sortType = value; }
        }
        public PST_FileList()
        {
            _fileLst = new List<OneFileInfo>();
        }
        /// <summary>
        /// Null records are ignored. A record is also skipped when it is the same object as an
        /// entry or has the same FileName, so "A1.PST" and "A1.PSD" from one folder yield only the
        /// first one found.
        /// </summary>
        public void PushBack(OneFileInfo _onefile)
        {
            if (_onefile==null)
            {
                return;
            }
            if (null==_fileLst)
            {
                _fileLst = new List<OneFileInfo>();
            }
            foreach(OneFileInfo item in _fileLst)
            {
                if (item.Equals(_onefile) || item.FileName.CompareTo(_onefile.FileName)==0)
                {
                    return;
                }
            }
            _fileLst.Add(_onefile);
        }
        public int Size()
        {
            if (null==_fileLst)
            {
                return 0;
            }
            return _fileLst.Count;
        }
        /// <summary>
        /// Resets the sort key to name and empties the list. When bDestory is true (the default),
        /// it also drops the list itself, so Size returns 0 and the indexer returns null until
        /// PushBack creates a new list.
        /// </summary>
        public void Clear(bool bDestory = true)
        {
            if (null==_fileLst)
            {
                return;
            }
            _sortType = FileSortType.SORTBYNAME;
            for (int i = 0; i < Size(); i++)
            {
                _fileLst[i] = null;
            }
            _fileLst.Clear();
            if (bDestory)
            {
                _fileLst = null;
            }
        }

        #region SortFunc
        public void Sort(FileSortType _sort = FileSortType.SORTBYNAME)
        {
            _sortType = _sort;
            if (Size()>0)
            {               
                _fileLst.Sort(CompareFunc);
            }
        }
        /// <summary>
        /// Null records sort after all others. When the strings for the chosen key are equal, or
        /// the key is unknown, the pair counts as equal and 0 is returned.
        /// </summary>
        private int CompareFunc(OneFileInfo lfile, OneFileInfo rfile)
        {
            if (lfile==null)
            {
                return 1;//in ascending order, 1 means left gretter than right
            }
            if (rfile==null)
            {
                return -1;// in ascending order, -1 menas left less than right
            }

            switch (this.SortType)
            {
                case FileSortType.SORTBYNAME://name
                    {
                        if (string.Compare(lfile.FileName, rfile.FileName) != 0)
                        {
                            if (CompareString(lfile.FileName, rfile.FileName))
                            {
                                return -1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        break;
                    }
                case FileSortType.SORTBYDATE://data
                    {
                        if (string.Compare(lfile.ExpDate, rfile.ExpDate) != 0)
                        {
                            // Dates are only parsed when the raw strings differ. ExpTime carries
                            // both date and time, so sorting by time gives full chronological
                            // order.
                            DateTime dtl = ShareElement.StrToDateTime(lfile.ExpDate);
                            DateTime dtr = ShareElement.StrToDateTime(rfile.ExpDate);
                            if (dtl <= dtr)
                            {
                                return -1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        break;
                    }
                case FileSortType.SORTBYTIME://time
                    {
                        if (string.Compare(lfile.ExpTime, rfile.ExpTime) != 0)
                        {
                            DateTime dtl = ShareElement.StrToDateTime(lfile.ExpTime);
                            DateTime dtr = ShareElement.StrToDateTime(rfile.ExpTime);
                            if (dtl <= dtr)
                            {
                                return -1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        break;
                    }
                default:
                    break;
            } // end switch
            return 0;
        }// end CompareFunc
        /// <summary>
        /// Returns true when lstring should sort before rstring. For "a07" against "a7", the letter
        /// runs "a" match, and both digit runs give 7. The lengths differ, so bResult is set, and
        /// because the left string ends on that run the final check returns false, which puts "a7"
        /// first.
        /// </summary>
        private bool CompareString(string lstring, string rstring)
        {
            if (string.IsNullOrEmpty(lstring))
            {
                // empty string sorts first
                return true;
            }
            if (string.IsNullOrEmpty(rstring))
            {
                // empty string sorts first
                return false;
            }
            // Names that start with a digit sort before names that start with any other character,
            // because TypeOfChar gives digits 0 and everything else 1.
            int typelst = TypeOfChar(lstring[0]);
            int typerst = TypeOfChar(rstring[0]);
            if (typelst != typerst)
            {
                // left is letter, right is digit
                return typelst < typerst;
            }

            int lpos = 0;
            int rpos = 0;
            int curType = typelst;
            bool bResult = false;
            // default left < right
            
            string lstrDigit="", lstrLetter="";
            string rstrDigit="", rstrLetter="";
            // Each pass collects the next run of curType characters from both strings. When the
            // runs are equal and both strings go on, there are only two character types, so both
            // strings must have switched to the same other type.
            while (true)
            {
                while (lpos<lstring.Length)
                {
                    typelst = TypeOfChar(lstring[lpos]);
                    if (typelst != curType)
                    {
                        // find a separation
                        break;
                    }
                    if (typelst == 0)
                    {
                        lstrDigit += lstring[lpos];
                    }
                    else
                    {
                        lstrLetter += lstring[lpos];
                    }
                    lpos++;
                }// end while

                while (rpos < rstring.Length)
                {
                    typerst = TypeOfChar(rstring[rpos]);
                    if (typerst != curType)
                    {
                        // find a separation
                        break;
                    }
                    if (typerst == 0)
                    {
                        rstrDigit += rstring[rpos];
                    }
                    else
                    {
                        rstrLetter += rstring[rpos];
                    }
                    rpos++;
                }// end while

                if (curType == 0)
                {
                    // digit 
                    // convert to integer and compare
                    int lValue = ToInteger(lstrDigit);
                    // A run too long for int, such as eleven 9s, parses to int.MinValue and so
                    // sorts before any run that fits.
                    int rValue = ToInteger(rstrDigit);
                    if (lValue != rValue)
                    {
                        return lValue < rValue;
                    }
                    else
                    {
                        // get higher residual
                        if (lstrDigit.Length != rstrDigit.Length)
                        {
                            bResult = true;
                        }
                    }
                }
                else
                {
                    // Non-digit runs are compared with the culture-sensitive string.CompareTo, so
                    // letter case and punctuation order follow the current culture.
                    if (lstrLetter.CompareTo(rstrLetter) != 0)
                    {
                        return lstrLetter.CompareTo(rstrLetter) < 0;
                    }
                }
                // Reached after equal runs. If the left string ran to its end, it is a prefix and
                // sorts first, unless digit runs matched in value but not in length. If only the
                // right string ended, the right one sorts first.
                if (typelst == curType)
                {
                    if (lstrLetter == rstrLetter && bResult)
                    {
                        return false;
                    }
                    return true;
                }
                else if (typerst == curType)
                {
                    return false;
                }
                else
                {
                    curType = typelst;
                    lstrDigit = "";
                    rstrDigit = "";
                    lstrLetter = "";
                    rstrLetter = "";
                }
            }
        }// end CompareString
        /// <summary>
        /// Only ASCII '0' to '9' count as digits. Spaces, dots, letters and other digit characters
        /// all fall in the second class.
        /// </summary>
        private int TypeOfChar(char c)
        {
            // digit 0, letter 1
            if (c >= '0' && c <= '9')
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }// end TypeOfChar
        private int ToInteger(string _str)
        {
            int _key;
            if (int.TryParse(_str, out _key))
            {
                return _key;
            }
            else
            {
                return int.MinValue;
            }
        }// end ToInteger
        #endregion

        #region SearchFunc
        /// <summary>
        /// Matches on the full stored path using the case-sensitive culture comparison. Returns
        /// false when the list has been dropped.
        /// </summary>
        public bool InList(string _filepath)
        {
            if (null==_fileLst)
            {
                return false;
            }
            OneFileInfo result = _fileLst.Find((_one) => { return _one.FilePath.CompareTo(_filepath) == 0; });
            if (result != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the path of the first record whose FileName equals _fileName, or null when none
        /// matches or the list is null.
        /// </summary>
        public string GetFilePath(string _fileName)
        {
            if (null==_fileLst)
            {
                return null;
            }
            OneFileInfo _one = _fileLst.Find((_item) => { return _item.FileName.CompareTo(_fileName) == 0; });
            if (null == _one)
            {
                return null;
            }
            return _one.FilePath;
        }
        #endregion

        #region 内部数据成员
        private List<OneFileInfo> _fileLst;
        private FileSortType _sortType;
        #endregion
        #region indexer

        /// <summary>
        /// Out-of-range indexes are tolerated: the setter does nothing and the getter returns null,
        /// so callers must check the result for null.
        /// </summary>
        public OneFileInfo this[int index]
        {
            set
            {
                if (_fileLst == null || index < 0 || index >= _fileLst.Count)
                {
                    return;
                }
                _fileLst[index] = value;
            }
            get
            {
                if (_fileLst == null || index < 0 || index >= _fileLst.Count)
                {
                    return null;
                }
                return _fileLst[index];
            }
        }
        #endregion
    }
}
