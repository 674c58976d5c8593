/*
 * Bindable model behind the file-info panel, holding pile data as strings and two selections as
 * integer indexes. Each setter compares with the stored value and raises PropertyChanged with its
 * own name only on a change, so assigning the same value again sends no notification.
 * FileInfoStafff's UpdateData parses these strings into the open file's parameters and formats
 * model values back into them.
 */
using System.ComponentModel;


namespace SOLVEZA
{
    /// <summary>
    /// 测试文件信息.
    /// </summary>
    public class TestFileInfo : INotifyPropertyChanged
    {
        private string _strboltNumber = "";
        public string StrBoltNumber
        {
            get { return _strboltNumber; }
            set
            {
                if (_strboltNumber != value)
                {
                    _strboltNumber = value;
                    OnPropertyChanged("StrBoltNumber");
                }
            }
        }

        private int _npileShape;
        /// <summary>
        /// 0 is a round pile and 1 a square one; 2 also passes the panel's range check and is laid
        /// out like a round pile.
        /// </summary>
        public int nPileShape
        {
            get { return _npileShape; }
            set
            {
                if (_npileShape != value)
                {
                    _npileShape = value;
                    OnPropertyChanged("nPileShape");
                }
            }
        }

        /// <summary>
        /// For a round pile this holds the diameter; otherwise it holds the length, and
        /// StrDiameter2 holds the width.
        /// </summary>
        private string _strDiameter1 = "100";
        public string StrDiameter1
        {
            get { return _strDiameter1; }
            set
            {
                if (_strDiameter1 != value)
                {
                    _strDiameter1 = value;
                    OnPropertyChanged("StrDiameter1");
                }
            }
        }

        private string _strDiameter2 = "100";
        public string StrDiameter2
        {
            get { return _strDiameter2; }
            set
            {
                if (_strDiameter2 != value)
                {
                    _strDiameter2 = value;
                    OnPropertyChanged("StrDiameter2");
                }
            }
        }

        /// <summary>
        /// Set to "0" each time the panel loads from the model; the save branch of UpdateData does
        /// not parse StrKuoDi1 or StrKuoDi2.
        /// </summary>
        private string _strKuoDi1 = "0";
        public string StrKuoDi1
        {
            get { return _strKuoDi1; }
            set
            {
                if (_strKuoDi1 != value)
                {
                    _strKuoDi1 = value;
                    OnPropertyChanged("StrKuoDi1");
                }
            }
        }

        private string _strKuoDi2 = "0";
        public string StrKuoDi2
        {
            get { return _strKuoDi2; }
            set
            {
                if (_strKuoDi2 != value)
                {
                    _strKuoDi2 = value;
                    OnPropertyChanged("StrKuoDi2");
                }
            }
        }

        /// <summary>
        /// Holds StartDepth or EndDepth depending on ShiftDirection, formatted with two decimals on
        /// load and parsed as float on save.
        /// </summary>
        private string _strTestDepth = "0";
        public string StrTestDepth
        {
            get { return _strTestDepth; }
            set
            {
                if (_strTestDepth != value)
                {
                    _strTestDepth = value;
                    OnPropertyChanged("StrTestDepth");
                }
            }
        }

        /// <summary>
        /// Shown in units 1000 times larger than the stored HoleDistance, with three decimals on
        /// load.
        /// </summary>
        private string _strHoleDistance = "0";
        public string StrHoleDistance
        {
            get { return _strHoleDistance; }
            set
            {
                if (_strHoleDistance != value)
                {
                    _strHoleDistance = value;
                    OnPropertyChanged("StrHoleDistance");
                }
            }
        }

        /// <summary>
        /// StrInterval and StrSampleLen are only filled from the model and never written back.
        /// </summary>
        private string _strInterval = "1";
        public string StrInterval
        {
            get { return _strInterval; }
            set
            {
                if (_strInterval != value)
                {
                    _strInterval = value;
                    OnPropertyChanged("StrInterval");
                }
            }
        }

        private string _strSamlpeLen = "1024";
        public string StrSampleLen
        {
            get { return _strSamlpeLen; }
            set
            {
                if (_strSamlpeLen != value)
                {
                    _strSamlpeLen = value;
                    OnPropertyChanged("StrSampleLen");
                }
            }
        }

        /// <summary>
        /// An index, converted to and from ExperimentParameter.ConcreteGrade by
        /// ShareElement.IndexToConreteGrade and ShareElement.ConcreteGradeToIndex.
        /// </summary>
        private int _nconcreteGrade = 3;
        public int nConreteGrade
        {
            get { return _nconcreteGrade; }
            set
            {
                if (_nconcreteGrade != value)
                {
                    _nconcreteGrade = value;
                    OnPropertyChanged("nConreteGrade");
                }
            }
        }
        private string _strRemark = "";
        public string StrRemark
        {
            get { return _strRemark; }
            set
            {
                if (_strRemark != value)
                {
                    _strRemark = value;
                    OnPropertyChanged("StrRemark");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached; the name passed must match the
        /// property for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
