/*
 * Keeps one project: a folder of .PST/.PSD files, its descriptive text fields, and an XML project
 * file named after the folder. CreateProject and OpenProjectFile both end by rebuilding the file
 * list from the folder through AddPSTFileToDir, sorting it by name and writing the XML with Save,
 * so opening a project rewrites its file. The XML holds the text fields and a FileNodes section,
 * but OpenProjectFile reads back only the text fields and takes the list from the folder. Public
 * setters raise PropertyChanged only on a change, and methods that assign the backing fields
 * directly raise no events.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;

namespace SOLVEZA
{
    public class PST_Project : INotifyPropertyChanged
    {
        #region 内部数据成员
        private string _proName = "";
        private string _boltNumber = "";
        private string _testUnits = "";
        private string _constructUnits = "";
        private string _testPerson = "";
        private string _remark = "";
        private string _testDate = "2016-10-08";
        private string _testTime = "16:15:30";
        private string _constructDate = "2016-9-8";

        private string _proDir = @"C:\Example";
        private string _profilePath = "";
        private string _profileName = "Exmple";
        /// <summary>
        /// The list object is created once in the constructor and never replaced, so callers may
        /// keep FileLst, though its inner list can still be dropped by Clear.
        /// </summary>
        private PST_FileList _filelist;
        #endregion

        #region  公用属性
        public PST_FileList FileLst
        {
            get { return _filelist; }
        }
        public string ProName
        {
            get { return _proName;  }
            set
            {
                if (_proName != value)
                {
                    _proName = value;
                    OnPropertyChanged("ProName");
                }
            }
        }
        public string BoltNumber
        {
            get { return _boltNumber; }
            set
            {
                if (_boltNumber != value)
                {
                    _boltNumber = value;
                    OnPropertyChanged("BoltNumber");
                }
            }
        }
        public string TestUnits
        {
            get { return _testUnits; }
            set
            {
                if (_testUnits != value)
                {
                    _testUnits = value;
                    OnPropertyChanged("TestUnits");
                }
            }
        }
        public string ConstructUnits
        {
            get { return _constructUnits; }
            set
            {
                if (_constructUnits != value)
                {
                    _constructUnits = value;
                    OnPropertyChanged("ConstructUnits");
                }
            }
        }
        public string TestPerson
        {
            get { return _testPerson; }
            set
            {
                if (_testPerson != value)
                {
                    _testPerson = value;
                    OnPropertyChanged("TestPerson");
                }
            }
        }
        public string Remark
        {
            get { return _remark; }
            set
            {
                if (_remark != value)
                {
                    _remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }
        public string TestDate
        {
            get { return _testDate; }
            set
            {
                if (_testDate != value)
                {
                    _testDate = value;
                    OnPropertyChanged("TestDate");
                }
            }
        }
        public string TestTime
        {
            get { return _testTime; }
            set
            {
                if (_testTime != value)
                {
                    _testTime = value;
                    OnPropertyChanged("TestTime");
                }
            }
        }
        public string ConstructDate
        {
            get { return _constructDate; }
            set
            {
                if (_constructDate != value)
                {
                    _constructDate = value;
                    OnPropertyChanged("ConstructDate");
                }
            }
        }
        public string ProDir
        {
            get { return _proDir; }
        }
        public string ProFilePath
        {
            get { return _profilePath; }
        }
        public string ProFileName
        {
            get { return _profileName; }
        }
        /// <summary>
        /// TestNorm and ConstructDate are not saved, not loaded, and not reset by SetDefault.
        /// </summary>
        private int _testNorm;
        public int TestNorm
        {
            get { return _testNorm; }
            set
            {
                if (_testNorm != value)
                {
                    _testNorm = value;
                    OnPropertyChanged("TestNorm");
                }
            }
        }
        #endregion

        #region 构造函数
        public PST_Project()
        {
            _filelist = new PST_FileList();
            SetDefault();
        }
        /// <summary>
        /// Drops the file list entirely and nulls the eight text fields without raising events.
        /// SetDefault restores usable values, and the list is created again on the next insert.
        /// </summary>
        public void Clear()
        {
            _filelist.Clear();

            _proName = null;
            _boltNumber = null;
            _testUnits = null;
            _constructUnits = null;
            _testPerson = null;
            _remark = null;
            _testDate = null;
            _testTime = null;
        }
        #endregion

        #region 方法函数
        /// <summary>
        /// Empties the text fields and sets both date and time from the current moment through
        /// ShareElement.DateTimeToStr. The folder and project path fields keep their old values.
        /// </summary>
        public void SetDefault()
        {
            _proName = "";
            _boltNumber = "";
            _testUnits = "";
            _constructUnits = "";
            _testPerson = "";
            _remark = "";
            _testDate = ShareElement.DateTimeToStr(DateTime.Now);
            _testTime = ShareElement.DateTimeToStr(DateTime.Now);

            _filelist.Clear(false);
        }

        public void NewProject()
        {
            SetDefault();
        }

        /// <summary>
        /// For example, "C:\Data\Site1" gives the name "Site1" and the project file
        /// "C:\Data\Site1\Site1.xml". When the folder does not exist, only the reset happens and
        /// nothing is saved.
        /// </summary>
        public void CreateProject(string _Dir)
        {
            SetDefault();
            if (false == Directory.Exists(_Dir))
            {
                return;
            }

            int index = _Dir.LastIndexOf('\\');
            _profileName = _Dir.Substring(index + 1);
            _profilePath = _Dir + "\\" + _profileName + ".xml";
            _proDir = _Dir;

            AddPSTFileToDir(_Dir);
            Sort();
            Save();
        }
        /// <summary>
        /// Rebuilds the list from _proDir and saves it. Directory.GetFiles throws if that folder is
        /// gone, and Save throws FileNotFoundException until CreateProject or OpenProjectFile has
        /// set a project path.
        /// </summary>
        public void ReScanDir()
        {
            if (string.IsNullOrEmpty(_proDir))
            {
                return;
            }
            _filelist.Clear(false);
            AddPSTFileToDir(_proDir);
            Sort();
            Save();
        }
        public void OpenProjectFile(string _proPath)
        {
            if (string.IsNullOrEmpty(_proPath))
            {
                return;
            }
            if (false == File.Exists(_proPath))
            {
                return;
            }
            // The path is stored before the folder split, so for a path without a backslash it
            // stays as the project path while the folder and name stay unchanged and nothing is
            // loaded.
            _profilePath = _proPath;

            int index = _proPath.LastIndexOf('\\');
            if (index == -1)
            {
                // no dir infomation, deault
                return;
            }
            if (index!=-1)
            {
                _proDir = _proPath.Substring(0,index);
                _profileName = _proPath.Substring(index + 1);

                index = _proDir.LastIndexOf('\\');
                index = _profileName.LastIndexOf('.');
                if (index == -1)
                {
                    return;
                }
                // For example, "C:\Data\Site1\Site1.xml" gives the folder "C:\Data\Site1" and the
                // name "Site1". A file name without a dot stops the load earlier.
                _profileName=_profileName.Substring(0,index);
            }

            
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external references such as DTDs are not fetched while loading.
            // Malformed XML makes Load throw.
            xDoc.XmlResolver = null;
            xDoc.Load(_proPath);
            if (xDoc.HasChildNodes)
            {
                // Only the first element named after the application's short name is read, which
                // is the root element that SaveAs writes.
                XmlNodeList rNodes = xDoc.GetElementsByTagName(myAppVersionInfo.AppShortName);
                if (rNodes.Count>0)
                {
                    XmlElement element = (XmlElement)rNodes[0];
                    xmlHelper.GetElementValue(element, "ProjectName", out _proName);
                    xmlHelper.GetElementValue(element, "BoltNumber", out _boltNumber);
                    xmlHelper.GetElementValue(element, "TestUnits", out _testUnits);
                    xmlHelper.GetElementValue(element, "ConstructUnits", out _constructUnits);
                    xmlHelper.GetElementValue(element, "TestPerson", out _testPerson);
                    xmlHelper.GetElementValue(element, "Remark", out _remark);
                    xmlHelper.GetElementValue(element, "TestDate", out _testDate);
                    xmlHelper.GetElementValue(element, "TestTime", out _testTime);
                }
            }

            // The stored FileNodes are not used here: the folder is rescanned, sorted by name, and
            // the XML saved again.
            ReScanDir();
        }
        /// <summary>
        /// With inPST true, the panel values go through the public setters and raise change events.
        /// With false, the backing fields are copied into _proPara and this object raises no
        /// events.
        /// </summary>
        public void UpdateData(ProjectParamerter _proPara, bool inPST=true)
        {
            if (inPST==true)
            {
                // from panel(ui) -> data
                ProName = _proPara.ProName;
                BoltNumber = _proPara.BoltNumber;
                TestUnits = _proPara.TestUnits;
                ConstructUnits = _proPara.ConstructUnits;
                TestPerson = _proPara.TestPerson;
                Remark = _proPara.Remark;
                TestDate = _proPara.TestDate;
                TestTime = _proPara.TestTime;
            }
            else
            {
                // from dat -> panel
                _proPara.ProName = _proName;
                _proPara.BoltNumber = _boltNumber;
                _proPara.TestUnits = _testUnits;
                _proPara.ConstructUnits = _constructUnits;
                _proPara.TestPerson = _testPerson;
                _proPara.Remark = _remark;
                _proPara.TestDate = _testDate;
                _proPara.TestTime = _testTime;
            }
        }
        /// <summary>
        /// A file is added when GetFileInfo accepts it and its exact path is not listed yet. A
        /// folder is scanned, and saved when the list is then non-empty, and true is returned
        /// either way. A null, empty or missing path returns false.
        /// </summary>
        public bool AddPSTFile(string _filepath)
        {
            if (string.IsNullOrEmpty(_filepath))
            {
                return false;
            }

            if (File.Exists(_filepath) && (!Directory.Exists(_filepath)))
            {
                OneFileInfo _one = new OneFileInfo();
                if (_one.GetFileInfo(_filepath) && !_filelist.InList(_filepath))
                {
                    _filelist.PushBack(_one);
                    return true;
                }
                else
                {
                    _one = null;
                    return false;
                }
            }
            else if (Directory.Exists(_filepath))
            {
                // it's a directory
                AddPSTFileToDir(_filepath);

                if (_filelist.Size() > 0)
                {
                    Save();
                }
            }
            else
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Sorts by name by default. The key stays in the list's SortType until the next Sort or
        /// Clear.
        /// </summary>
        public void Sort(FileSortType _sort = FileSortType.SORTBYNAME)
        {
            _filelist.Sort(_sort);
        }
        public void Save()
        {
            if (string.IsNullOrEmpty(_profilePath))
            {
                throw new FileNotFoundException();
            }
            SaveAs(_profilePath);
        }
        /// <summary>
        /// Builds the whole document afresh and overwrites _path. It writes a UTF-8 declaration,
        /// then a root named after the application's short name with ID, Version and save-time Date
        /// attributes, then the eight text fields.
        /// </summary>
        public void SaveAs(string _path)
        {
            XmlDocument xmlDoc = new XmlDocument();

            // node - root
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(xmldecl);

            XmlElement root = xmlDoc.CreateElement(myAppVersionInfo.AppShortName);
            root.SetAttribute("ID", myAppVersionInfo.AppShortName);
            root.SetAttribute("Version", myAppVersionInfo.AppVersion);
            root.SetAttribute("Date", ShareElement.DateTimeToStr(DateTime.Now));
            xmlDoc.AppendChild(root);

            // node - Project info
            xmlHelper.CreateElement(xmlDoc, root, "ProjectName", _proName);
            xmlHelper.CreateElement(xmlDoc, root, "BoltNumber", _boltNumber);
            xmlHelper.CreateElement(xmlDoc, root, "TestUnits", _testUnits);
            xmlHelper.CreateElement(xmlDoc, root, "ConstructUnits", _constructUnits);
            xmlHelper.CreateElement(xmlDoc, root, "TestPerson", _testPerson);
            xmlHelper.CreateElement(xmlDoc, root, "Remark", _remark);
            xmlHelper.CreateElement(xmlDoc, root, "TestDate", _testDate);
            xmlHelper.CreateElement(xmlDoc, root, "TestTime", _testTime);

            // node - Record FileNodes
            if (_filelist.Size() > 0)
            {
                // Written only when files exist. For each record whose helper element is created,
                // a Path attribute is set on that element, and seven value elements (name, path,
                // bolt number, both flags, date, time) are added directly under FileNodes.
                XmlElement element = xmlDoc.CreateElement("FileNodes");
                for (int i = 0; i < _filelist.Size(); i++)
                {
                    XmlElement elementChild = xmlHelper.CreateElement(xmlDoc, element, "", _filelist[i].FileName);
                    if (elementChild!=null)
                    {
                        elementChild.SetAttribute("Path", _filelist[i].FilePath);

                        xmlHelper.CreateElement(xmlDoc, element, "FileName", _filelist[i].FileName);
                        xmlHelper.CreateElement(xmlDoc, element, "FilePath", _filelist[i].FilePath);
                        xmlHelper.CreateElement(xmlDoc, element, "BoltNum", _filelist[i].BoltNum);
                        xmlHelper.CreateElement(xmlDoc, element, "IsAnalysized", _filelist[i].IsAnalysized);
                        xmlHelper.CreateElement(xmlDoc, element, "IsSelected", _filelist[i].IsSelected);
                        xmlHelper.CreateElement(xmlDoc, element, "ExpDate", _filelist[i].ExpDate);
                        xmlHelper.CreateElement(xmlDoc, element, "ExpTime", _filelist[i].ExpTime);
                    }
                }// end for
                root.AppendChild(element);
            }
            xmlDoc.Save(_path);
        }

        /// <summary>
        /// Compares paths exactly and case-sensitively. A project that was never created or opened
        /// always counts as new.
        /// </summary>
        public bool IsNewProject(string strProPath)
        {
            if (string.IsNullOrEmpty(_profilePath))
            {
                return true;
            }
            if (strProPath != _profilePath)
            {
                return true;
            }
            return false;
        }
        public bool InTheProject(string _filepath)
        {
            if (null == _filelist || _filelist.Size() == 0)
            {
                return false;
            }
            return _filelist.InList(_filepath);
        }
        /// <summary>
        /// szfile may be a full path or a bare name. A path is matched against stored paths with
        /// both extensions removed, so "C:\D\A1.PSD" refreshes the entry for "C:\D\A1.PST" by
        /// reading the .PSD file into it. A string equal to an entry's FileName rereads that
        /// entry's own file. Only the first entry meeting either test is updated.
        /// </summary>
        public void UpdateFileInfo(string szfile)
        {
            string str=szfile;
            int index = szfile.LastIndexOf('.');
            if (index!=-1)
            {
                str = szfile.Substring(0, index);
            }

            string strFull;
            int num = _filelist.Size();
            for (int i = 0; i < num; ++i) 
            {
                strFull = _filelist[i].FilePath;
                index = strFull.LastIndexOf('.');
                strFull = strFull.Substring(0, index);
                if (str == strFull)
                {
                    _filelist[i].GetFileInfo(szfile);
                    break;
                }
                else if(szfile.CompareTo(_filelist[i].FileName) == 0)
                {
                    _filelist[i].GetFileInfo(_filelist[i].FilePath);
                    break;
                }
            }

        }
        /// <summary>
        /// Returns true when the file loads as XML and contains an element named after the
        /// application's short name. Malformed XML throws from Load instead of returning false.
        /// </summary>
        public bool IsProjectFile(string _propath)
        {
            if (false == File.Exists(_propath))
            {
                return false;
            }
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(_propath);
            if (xDoc.HasChildNodes)
            {
                XmlNodeList rNodes = xDoc.GetElementsByTagName(myAppVersionInfo.AppShortName);
                if (rNodes.Count > 0)
                {                    
                    return true;
                }
            }
            return false;
        }

        public bool IsExistAnalysisedFile()
        {
            if (null == _filelist || _filelist.Size() == 0)
            {
                return false;
            }

            int size = _filelist.Size();
            for (int i = 0; i < size; i++)
            {
                if (_filelist[i].IsAnalysized)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Scans only the top level of _Dir. Extensions must match one of four exact spellings, so
        /// "A1.Pst" is skipped here even though AddPSTFile accepts it when given on its own.
        /// </summary>
        private void AddPSTFileToDir(string _Dir)
        {
            string[] pstFiles = Directory.GetFiles(_Dir, "*.*", SearchOption.TopDirectoryOnly);
            if (null == pstFiles)
            {
                return;
            }

            foreach (string path in pstFiles)
            {
                if (false == Directory.Exists(path))
                {
                    if (path.EndsWith(".pst") || path.EndsWith(".PST") || path.EndsWith(".psd") || path.EndsWith(".PSD"))
                    {
                        OneFileInfo _one = new OneFileInfo();
                        if (_one.GetFileInfo(path) && !_filelist.InList(path))
                        {
                            _filelist.PushBack(_one);
                        }
                        else
                        {
                            _one = null;
                        }
                    }
                }
            }
            pstFiles = null;
        }// end AddPSTFileToDir
        #region 接口实现
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        /// <summary>
        /// Uses the same naming as CreateProject: "C:\Data\Site1" gives "C:\Data\Site1\Site1.xml".
        /// Without a backslash the whole string becomes the name, so "Site1" gives
        /// "Site1\Site1.xml".
        /// </summary>
        public static string generaterProjectFilePath(string strDir)
        {
            int index = strDir.LastIndexOf('\\');
            var _name = strDir.Substring(index+1);
            return strDir + "\\" + _name + ".xml";
        }

    } // end PST_Project
}
