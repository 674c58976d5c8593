/*
 * Keeps the instrument index, insert-node position, insert step depth and last-opened folder, and
 * stores them in an XML file under the application's work directory. The constructor fixes the
 * file path and default folder. Save rebuilds the whole file from the backing fields. Load reads
 * it back into those same fields. Three of the properties raise PropertyChanged when their value
 * actually changes, so bound views can follow edits.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;

namespace SOLVEZA
{
    /// <summary>
    /// PST专用配置
    /// </summary>
    public class CPSTConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// Full path of the XML file, set by the constructor; Save and Load both return at once if
        /// it is empty.
        /// </summary>
        private string _strXmlPath = "";
        /// <summary>
        /// Unlike the other properties, a change here raises no PropertyChanged event.
        /// </summary>
        public string LastOpenPath
        {
            get
            {
                return _strLastOpenPath;
            }
            set
            {
                if (value != _strLastOpenPath)
                {
                    _strLastOpenPath = value;
                }
            }
        }
        private string _strLastOpenPath = "";

        /// <summary>
        /// 测试仪器名称索引
        /// </summary>
        public int InstrumentIndex
        {
            get
            {
                return _iInstrumentIndex;
            }
            set
            {
                if (_iInstrumentIndex != value)
                {
                    _iInstrumentIndex = value;
                    OnPropertyChanged("InstrumentIndex");
                }
            }
        }
        private int _iInstrumentIndex = 0;

        /// <summary>
        /// 插入点数据位置(参考eINSERTNODEPOS)
        /// </summary>
        public int InsertNodePos
        {
            get
            {
                return (int)_eInsertNodePos;
            }
            set
            {
                if (value != (int)_eInsertNodePos)
                {
                    _eInsertNodePos = (eINSERTNODEPOS)value;
                    OnPropertyChanged("InsertNodePos");
                }
            }
        }
        private eINSERTNODEPOS _eInsertNodePos = eINSERTNODEPOS.INSERT_BACK;

        /// <summary>
        /// 插入点步长深度
        /// </summary>
        public float InsertStepDepth
        {
            get
            {
                return _fInsertStepDepth;
            }
            set
            {
                if (value != _fInsertStepDepth)
                {
                    _fInsertStepDepth = value;
                    OnPropertyChanged("InsertStepDepth");
                }
            }
        }
        private float _fInsertStepDepth = 0;

        public CPSTConfig()
        {
            _strXmlPath = App.WorkDirectory + "\\SOLVEZA-Config.xml";
            _strLastOpenPath = App.WorkDirectory;
        }

        /// <summary>
        /// Writes every field on each call and replaces the previous file rather than merging with
        /// it.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(_strXmlPath))
                return;

            //创建Record
            XmlDocument xDoc = new XmlDocument();
            XmlDeclaration xDec = xDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xDoc.AppendChild(xDec);
            // The root tag is myAppVersionInfo.AppShortName, and Load finds the root by that same
            // tag name, so a file with a different root tag is ignored when loading.
            XmlElement root = xDoc.CreateElement(myAppVersionInfo.AppShortName);
            root.SetAttribute("ID", myAppVersionInfo.AppShortName);
            root.SetAttribute("Version", myAppVersionInfo.AppVersion);
            // The Date attribute is written for reference only; Load never reads it, nor Version.
            root.SetAttribute("Date", ShareElement.DateTimeToStr(DateTime.Now));
            xDoc.AppendChild(root);

            xmlHelper.CreateElement(xDoc, root, "InstrumentIndex", _iInstrumentIndex);
            xmlHelper.CreateElement(xDoc, root, "InsertNodePos", (int)_eInsertNodePos);
            xmlHelper.CreateElement(xDoc, root, "InsertStepDepth", _fInsertStepDepth);
            xmlHelper.CreateElement(xDoc, root, "LastOpenPath", _strLastOpenPath);

            xDoc.Save(_strXmlPath);
        }
        public void Load()
        {
            // When the file is absent, the values from the field initialisers and the constructor
            // stay in place.
            if (string.IsNullOrEmpty(_strXmlPath) || !File.Exists(_strXmlPath))
                return;

            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(_strXmlPath);
            if (xDoc.HasChildNodes)
            {
                // GetElementsByTagName searches the whole document, and only the first match is
                // read.
                XmlNodeList xNodeList = xDoc.GetElementsByTagName(myAppVersionInfo.AppShortName);
                if (xNodeList != null && 0 < xNodeList.Count)
                {
                    XmlElement xElement = xNodeList[0] as XmlElement;
                    if (xElement != null)
                    {
                        // Values go straight into the backing fields through out, so Load raises
                        // no PropertyChanged events and bound views are not notified.
                        xmlHelper.GetElementValue(xElement, "InstrumentIndex", out _iInstrumentIndex);
                        int idata = 0;
                        // The enum is stored as its integer value and read into a temporary,
                        // because an out argument cannot target a cast.
                        xmlHelper.GetElementValue(xElement, "InsertNodePos", out idata);
                        _eInsertNodePos = (eINSERTNODEPOS)idata;
                        xmlHelper.GetElementValue(xElement, "InsertStepDepth", out _fInsertStepDepth);
                        xmlHelper.GetElementValue(xElement, "LastOpenPath", out _strLastOpenPath);

                        //检查目录有效性
                        if (!Directory.Exists(_strLastOpenPath))
                        {
                            _strLastOpenPath = App.WorkDirectory;
                        }
                    }
                }
            }
        }

        #region NotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyname)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        #endregion

    }
}
