/*
 * Holds a set of text, integer and floating-point values for data binding, and raises a change
 * notification whenever one of them is set to a different value. Each property pairs a private
 * backing field with a setter. The setter compares the incoming value, stores it and then calls
 * OnPropertyChanged with the property's own name, so bound views refresh only on real changes. The
 * PropertyChanged event is the only state shared across properties. No call order is required,
 * because every field starts from its initializer or the type default.
 */
namespace SOLVEZA
{
    /// <summary>
    /// Without an access modifier the class is internal, so only code in the same assembly can
    /// create it or bind to it directly.
    /// </summary>
    class AnalysisResultData:System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// String fields start as empty strings rather than null, so readers get "" until a caller
        /// assigns something. Assigning null is still accepted, and it raises a notification when
        /// the old value was non-empty.
        /// </summary>
        private string _proName = "";
        public string ProName
        {
            get { return _proName; }
            set
            {
                // String != is an ordinal value comparison, so setting "abc" when "abc" is already
                // stored raises nothing, while "ABC" counts as a change.
                if (_proName != value)
                {
                    _proName = value;
                    // The name passed here must match the property name exactly; a misspelling
                    // would leave bound controls showing stale values without any error.
                    this.OnPropertyChanged("ProName");
                }
            }
        }

        private string _testUnits = "";
        public string TestUnits
        {
            get { return _testUnits; }
            set
            {
                if (_testUnits != value)
                {
                    _testUnits = value;
                    this.OnPropertyChanged("TestUnits");
                }
            }
        }

        private string _constructUnits = "";
        public string ConstructUnits
        {
            get { return _constructUnits; }
            set
            {
                if (_constructUnits != value)
                {
                    _constructUnits = value;
                    this.OnPropertyChanged("ConstructUnits");
                }
            }
        }

        private string _testPerson = "";
        public string TestPerson
        {
            get { return _testPerson; }
            set
            {
                if (_testPerson != value)
                {
                    _testPerson = value;
                    this.OnPropertyChanged("TestPerson");
                }
            }
        }

        /// <summary>
        /// TestDate and TestTime hold plain text rather than parsed date or time values, so any
        /// string is accepted and stored as given, with no format check.
        /// </summary>
        private string _testDate = "2016-10-08";
        public string TestDate
        {
            get { return _testDate; }
            set
            {
                if (_testDate != value)
                {
                    _testDate = value;
                    this.OnPropertyChanged("TestDate");
                }
            }
        }

        private string _testTime = "16:15:30";
        public string TestTime
        {
            get { return _testTime; }
            set
            {
                if (_testTime != value)
                {
                    _testTime = value;
                    this.OnPropertyChanged("TestTime");
                }
            }
        }

        /// <summary>
        /// 检测仪器型号
        /// </summary>
        private int _instrumentModelI;
        public int InstrumentModelI
        {
            get { return _instrumentModelI; }
            set
            {
                // Integer fields without an initializer start at zero, so setting 0 on a fresh
                // instance stores nothing new and raises no event.
                if (_instrumentModelI!=value)
                {
                    _instrumentModelI = value;
                    this.OnPropertyChanged("InstrumentModelI");
                }
            }
        }

        /// <summary>
        /// 检测依据性质
        /// </summary>
        private int _testBasisI;
        public int TestBasisI
        {
            get { return _testBasisI; }
            set
            {if (_testBasisI!=value)
                {
                    _testBasisI = value;
                    this.OnPropertyChanged("TestBasisI");
                }
               
            }
        }

        private int _rulerScaleI;
        public int RulerScaleI
        {
            get { return _rulerScaleI; }
            set {
                if (_rulerScaleI != value)
                {
                    _rulerScaleI = value;
                    this.OnPropertyChanged("RulerScaleI");
                }
            }
        }
        private int _pileShapeI;
        public int PileShapeI
        {
            get { return _pileShapeI; }
            set {
                if (_pileShapeI != value)
                {
                    _pileShapeI = value;
                    this.OnPropertyChanged("PileShapeI");
                }
            }
        }

        private int _diameter1;
        public int Diameter1
        {
            get { return _diameter1; }
            set {
                if (_diameter1 != value)
                {
                    _diameter1 = value;
                    this.OnPropertyChanged("Diameter1");
                }
            }
        }

        private int _diameter2;
        public int Diameter2
        {
            get { return _diameter2; }
            set {
                if (_diameter2 != value)
                {
                    _diameter2 = value;
                    this.OnPropertyChanged("Diameter2");
                }
            }
        }

        /// <summary>
        /// Float setters use exact equality, so replacing 12.5 with 12.5 raises nothing, but 12.51
        /// does. Because NaN != NaN is true, assigning NaN raises the event again on every
        /// assignment, even when NaN is already stored.
        /// </summary>
        private float _testDepth;
        public float TestDepth
        {
            get { return _testDepth; }
            set {
                if (_testDepth != value)
                {
                    _testDepth = value;
                    this.OnPropertyChanged("TestDepth");
                }
            }
        }

        private float _pileLength;
        public float PileLength
        {
            get { return _pileLength; }
            set
            {
                if (_pileLength != value)
                {
                    _pileLength = value;
                    this.OnPropertyChanged("PileLength");
                }
            }
        }

        private float _pileVelocity;
        public float PileVelocity
        {
            get { return _pileVelocity; }
            set {
                if (_pileVelocity != value)
                {
                    _pileVelocity = value;
                    this.OnPropertyChanged("PileVelocity");
                }
            }
        }

        private float _bearingLayerV;
        public float BearingLayerV
        {
            get { return _bearingLayerV; }
            set
            {
                if (_bearingLayerV != value)
                {
                    _bearingLayerV = value;
                    this.OnPropertyChanged("BearingLayerV");
                }
            }
        }

        private int _integrityI;
        public int IntegrityI
        {
            get { return _integrityI; }
            set {
                if (_integrityI != value)
                {
                    _integrityI = value;
                    this.OnPropertyChanged("IntegrityI");
                }
            }
        }

        /// <summary>
        /// ConcreteI starts at 3, unlike the other integer properties, so a fresh instance reports
        /// 3 and setting 3 raises no event.
        /// </summary>
        private int _concreteI = 3;
        public int ConcreteI
        {
            get { return _concreteI; }
            set
            {
                if (_concreteI != value)
                {
                    _concreteI = value;
                    this.OnPropertyChanged("ConcreteI");
                }
            }
        }
        private string _remark = "";
        public string Remark
        {
            get { return _remark; }
            set {
                if (_remark != value)
                {
                    _remark = value;
                    this.OnPropertyChanged("Remark");
                }

            }
        }

        /// <summary>
        /// The backing field name differs from the property name, and the notification below
        /// deliberately uses the property name "ModifyPL", which is what bindings listen for.
        /// </summary>
        private float _fModifyPL;//  修正桩长
        public float ModifyPL
        {
            get { return _fModifyPL; }
            set {
                if (_fModifyPL != value)
                {
                    _fModifyPL = value;
                    this.OnPropertyChanged("ModifyPL");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate into a local before the null check, so a subscriber removing itself
        /// on another thread between the check and the call cannot cause a null invocation. Passes
        /// this as the sender so a shared handler can tell which instance changed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The constructor does nothing; all starting values come from the field initializers
        /// above, so any new default belongs there.
        /// </summary>
        public AnalysisResultData()
        {
        }
    }
}
