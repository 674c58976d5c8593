/*
 * Holds the acquisition and pile parameters of one test and converts them to and from a fixed byte
 * block. Initialized reads every field from a fixed offset of a buffer of at least 197 bytes,
 * GetBytes writes the same offsets back, and SetDefault resets the values. Most fields are
 * assigned directly and raise no event; only PrePL, ModifyPL, Velocity, BLVelocity, IntegrityI and
 * Description notify through PropertyChanged, so bound views refresh only for those. Several
 * values have no public setter and change only through Initialized, SetDefault or Copy.
 * Description is not part of the byte block.
 */
using System;
using System.ComponentModel;
using System.Windows;


namespace SOLVEZA
{
    /// <summary>
    /// 实验参数.
    /// </summary>
    public class ExperimentParameter :
        INotifyPropertyChanged,
        Model.Entity.IParameterSegment
    {
        #region ---常量定义---
        /// <summary>
        /// Minimum buffer length for both Initialized and GetBytes; the mapped fields end at byte
        /// 87 (the float at offset 83), so later bytes carry no field.
        /// </summary>
        const int _segmentlength = 197;		                // 需要存储的字节总数
        #endregion

        #region ---数据字段---
        #region ---通道数---
        private int _profileCount = 3;
        public int ProfileCount
        {
            get { return _profileCount; }
        }
        #endregion

        #region ---每条测线上的测点数---
        private int _nodesPerProfile = 1;
        public int NodesPerProfile
        {
            get { return _nodesPerProfile; }
        }
        #endregion

        #region ---采样间隔---
        private float _sampleInterval = 2.0f;
        public float SampleInterval
        {
            get { return _sampleInterval; }
        }
        #endregion

        #region ---采样长度---
        private int _sampleLength = 1024;
        public int SampleLength
        {
            get { return _sampleLength; }
        }
        #endregion

        #region ---钻孔起始深度---
        private float _startDepth;
        /// <summary>
        /// 钻孔起始深度.
        /// </summary>
        public float StartDepth
        {
            get { return _startDepth; }
            set { _startDepth = value; }
        }
        #endregion

        #region ---钻孔终止深度---
        private float _endDepth = 10;
        /// <summary>
        /// 钻孔终止深度.
        /// </summary>
        public float EndDepth
        {
            get { return _endDepth; }
            set { _endDepth = value; }
        }
        #endregion

        #region ---层间移动距离---
        private int _shiftDepth = 2;
        public int ShiftDepth
        {
            get { return _shiftDepth; }
            set { _shiftDepth = value; }
        }
        #endregion

        #region ---移动方向---
        /// <summary>
        /// Decides in the file-info panel whether the entered test depth is stored as StartDepth
        /// (0) or EndDepth (other values).
        /// </summary>
        private byte _shiftDirection = 1;
        /// <summary>
        /// 移动方向,0=向下;1=向上.
        /// </summary>
        public byte ShiftDirection
        {
            get { return _shiftDirection; }
        }
        #endregion

        #region ---钻孔间距---
        private int _holeDistance = 10;
        public int HoleDistance
        {
            get { return _holeDistance; }
            set { _holeDistance = value; }
        }
        #endregion

        #region ---触发前采样长度---
        /// <summary>
        /// 触发前采样长度
        /// </summary>
        private int _preTimeRange = 100;
        public int PreTimeRange
        {
            get { return _preTimeRange; }
        }
        #endregion

        #region ---延迟时间---
        private int _delayTime;
        /// <summary>
        /// 延迟时间
        /// </summary>
        public int DelayTime
        {
            get
            {
                // Negative stored values read as 0, e.g. −5 reads as 0, but GetBytes writes the
                // raw field, so −5 survives a save and load.
                if (_delayTime >= 0)
                {
                    return _delayTime;
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion 


        #region ---桩型---
        private byte _pileShape;
        public int PileShape
        {
            // Convert.ToByte throws OverflowException for values below 0 or above 255; the getter
            // widens the stored byte back to int.
            set { _pileShape = Convert.ToByte(value); }
            get { return _pileShape; }
        }
        #endregion

        #region ---桩径---
        int _diameter = 1;
        public int Diameter
        {
            get { return _diameter; }
            set { _diameter = value; }
        }
        #endregion

        #region---桩长---
        int _length = 1;
        public int Length  
        {
            get { return _length; }
            set { _length = value; }
        }
        #endregion

        #region ---桩宽---
        int _width = 1;
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }
        #endregion

        #region ---桩身混凝土强度设计等级---
        private int _concreteGrade = 3;
        public int ConcreteGrade
        {
            get { return _concreteGrade; }
            set { _concreteGrade = value; }
        }
        #endregion

        #region ---传感器信号类型---
        //0-速度
        //1-加速度
        private byte _sensorType;
        public byte SensorType
        {
            get { return _sensorType; }
        }
        #endregion

        #region ---测量方式---
        //0-跨孔
        //1-平行
        private byte _measureType;
        public byte MeasureType
        {
            get { return _measureType; }
        }
        #endregion

        #region---触发通道---
        //0-道0
        //1-道1
        //2-光
        private byte _triggerChnn;
        public byte TriggerChnn
        {
            get { return _triggerChnn; }
        }
        #endregion

        #region ---高通滤波频率---
        //高通滤波频率（Hz）
        private int _highFilter;
        public int HighFilter
        {
            get { return _highFilter; }
            set { _highFilter = value; }
        }
        #endregion

        #region ---低通滤波频率---
        //低通滤波频率（Hz）
        private int _lowFilter = 20000;
        public int LowFilter
        {
            get { return _lowFilter; }
            set { _lowFilter = value; }
        }
        #endregion

        #region ---对文件的分析状态---
        private bool _isAnalysized;
        public bool IsAnalysized
        {
            get { return _isAnalysized; }
            set { _isAnalysized = value; }
        }
        #endregion 

        #region ---修正前桩长---
        /// <summary>
        /// 修正前桩长
        /// </summary>
        private float _prePL = 10;
        public float PrePL
        {
            get { return _prePL; }

            set 
            {
                // Assigning the current value raises no event; the float comparison is exact, so
                // any bit difference counts as a change.
                if (_prePL != value)
                {
                    _prePL = value;
                    OnPropertyChanged("PrePL");
                }
            }
        }
        #endregion

        #region ---修正后桩长---
        /// <summary>
        /// 修正后桩长
        /// </summary>
        private float _modifyPL;
        public float ModifyPL
        {
            get { return _modifyPL; }

            set 
            {
                if (_modifyPL != value)
                {
                    _modifyPL = value;
                    OnPropertyChanged("ModifyPL");
                }
            }
        }
        #endregion

        #region ---声测管外声速---
        /// <summary>
        /// 声测管外声速
        /// </summary>
        private float _velocity = 1500;
        public float Velocity
        {
            get { return _velocity; }

            set 
            {
                if (_velocity != value)
                {
                    _velocity = value;
                    OnPropertyChanged("Velocity");
                }
            }
        }
        #endregion

        #region ---声测管内声速---
        /// <summary>
        /// 声测管内声速
        /// </summary>
        private float _blVelocity = 1500;
        public float BLVelocity
        {
            get { return _blVelocity; }

            set 
            {
                if (_blVelocity != value)
                {
                    _blVelocity = value;
                    OnPropertyChanged("BLVelocity");
                }
            }
        }
        #endregion

        #region ---完整性判定---
        /// <summary>
        /// 0-Ⅰ类; 1-Ⅱ类; 2-Ⅲ类; 3-Ⅳ类
        /// </summary>
        private int _integrityI;
        public int IntegrityI
        {
            get { return _integrityI; }

            set 
            {
                if (_integrityI != value)
                {
                    _integrityI = value;
                    OnPropertyChanged("IntegrityI");
                }
            }
        }
        #endregion

        #region ---描述问题---
        private string _description = "";
        public string Description
        {
            get { return _description; }

            set 
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 构造函数.
        /// </summary>
        public ExperimentParameter()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached; the names passed must equal the
        /// property names for WPF bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region ---IParameterSegment 成员---
        /// <summary>
        /// 重要！在数据库中读取实验参数数据后必须调用本过程初始化对象。
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="strVersion"></param>
        /// <returns></returns>
        public bool Initialized(byte[] bytes, string strVersion)
        {
            // A short buffer returns false before any field is touched, so the object keeps its
            // previous values.
            if (Buffer.ByteLength(bytes) < _segmentlength)
            {
                return false;
            }
            // Fields are packed without padding: ints and floats take 4 bytes and single bytes
            // take 1, so after the byte at 28 the next int starts at 29. BitConverter reads in the
            // machine's byte order.
            _profileCount = BitConverter.ToInt32(bytes, 0);
            _nodesPerProfile = BitConverter.ToInt32(bytes, 4);
            _sampleInterval = BitConverter.ToSingle(bytes, 8);
            _sampleLength = BitConverter.ToInt32(bytes, 12);
            _startDepth = BitConverter.ToSingle(bytes, 16);
            _endDepth = BitConverter.ToSingle(bytes, 20);
            _shiftDepth = BitConverter.ToInt32(bytes, 24);
            _shiftDirection = bytes[28];
            _holeDistance = BitConverter.ToInt32(bytes, 29);
            _preTimeRange = BitConverter.ToInt32(bytes, 33);
            _delayTime = BitConverter.ToInt32(bytes, 37);
            _pileShape = bytes[41];
            _diameter = BitConverter.ToInt32(bytes, 42);
            _length = BitConverter.ToInt32(bytes, 46);
            _width = BitConverter.ToInt32(bytes, 50);
            _concreteGrade = BitConverter.ToInt32(bytes, 54);
            _sensorType = bytes[58];
            _measureType = bytes[59];
            _triggerChnn = bytes[60];
            _highFilter = BitConverter.ToInt32(bytes, 61);
            _lowFilter = BitConverter.ToInt32(bytes, 65);
            // Any non-zero byte counts as analysed; GetBytes writes 1 for true.
            _isAnalysized = (bytes[69] == 0) ? false : true;
            // From here on the property setters are used instead of fields, so listeners see
            // PropertyChanged for the integrity class, pile lengths and velocities.
            IntegrityI = bytes[70];
            PrePL = BitConverter.ToSingle(bytes, 71);
            Velocity = BitConverter.ToSingle(bytes, 75);
            BLVelocity = BitConverter.ToSingle(bytes, 79);
            ModifyPL = BitConverter.ToSingle(bytes, 83);

            // When MyMath.LessThanEqual holds for the loaded PrePL against 0, the pile-length
            // block is rebuilt from the depth range: for start 0 and end 12.5, PrePL and ModifyPL
            // both become 12.5, both velocities become 0, and Description is loaded from the
            // resource dictionary.
            if (Control.Utility.MyMath.LessThanEqual(_prePL, 0))
            {
                IntegrityI = 0;
                PrePL = Math.Max(_startDepth, _endDepth);
                ModifyPL = PrePL;
                Velocity = 0;
                BLVelocity = 0;
                IntegrityI = 0;
                Description = CLanguageHelper.FromResourceDictionary("Parameter.Integrity");
            }

            return true;
        }

        public bool GetBytes(ref byte[] bytes)
        {
            int byteSizeTotal = Buffer.ByteLength(bytes);
            if (byteSizeTotal < _segmentlength)
            {
                return false;
            }
            // ShareElement.memset is given the whole buffer length, not just the 197 bytes, before
            // the fields are written.
            ShareElement.memset(bytes, 0, byteSizeTotal);
            MyBitConvert.Int32InBytes(_profileCount, bytes, 0);
            MyBitConvert.Int32InBytes(_nodesPerProfile, bytes, 4);
            MyBitConvert.SingleInBytes(_sampleInterval, bytes, 8);
            MyBitConvert.Int32InBytes(_sampleLength, bytes, 12);
            MyBitConvert.SingleInBytes(_startDepth, bytes, 16);
            MyBitConvert.SingleInBytes(_endDepth, bytes, 20);
            MyBitConvert.Int32InBytes(_shiftDepth, bytes, 24);
            bytes[28] = _shiftDirection;
            MyBitConvert.Int32InBytes(_holeDistance, bytes, 29);
            MyBitConvert.Int32InBytes(_preTimeRange, bytes, 33);
            MyBitConvert.Int32InBytes(_delayTime, bytes, 37);
            bytes[41] = _pileShape;
            MyBitConvert.Int32InBytes(_diameter, bytes, 42);
            MyBitConvert.Int32InBytes(_length, bytes, 46);
            MyBitConvert.Int32InBytes(_width, bytes, 50);
            MyBitConvert.Int32InBytes(_concreteGrade, bytes, 54);
            bytes[58] = _sensorType;
            bytes[59] = _measureType;
            bytes[60] = _triggerChnn;
            MyBitConvert.Int32InBytes(_highFilter, bytes, 61);
            MyBitConvert.Int32InBytes(_lowFilter, bytes, 65);
            bytes[69] = _isAnalysized ? (byte)1 : (byte)0;
            // Convert.ToByte throws OverflowException if IntegrityI was set outside 0–255, after
            // the earlier offsets have already been written.
            bytes[70] = Convert.ToByte(_integrityI);
            MyBitConvert.SingleInBytes(_prePL, bytes, 71);
            MyBitConvert.SingleInBytes(_velocity, bytes, 75);
            MyBitConvert.SingleInBytes(_blVelocity, bytes, 79);
            MyBitConvert.SingleInBytes(_modifyPL, bytes, 83);
            return true;
        }

        /// <summary>
        /// 设置为默认的值.
        /// </summary>
        public void SetDefault()
        {
            _profileCount = 3;
            // These values differ from the field initializers (for example NodesPerProfile 500
            // instead of 1, SampleInterval 1.0 instead of 2.0), so a reset object does not equal a
            // newly constructed one.
            _nodesPerProfile = 500;
            _sampleInterval = 1.0f;
            _sampleLength = 1024;
            _startDepth = 0.0f;
            _endDepth = 10.0f;
            _shiftDepth = 20;
            _shiftDirection = 1;
            _holeDistance = 0;
            _preTimeRange = 100;
            _delayTime = 0;
            _pileShape = 0;
            _diameter = 100;
            _length = 100;
            _width = 100;
            _concreteGrade = 30;
            _sensorType = 0;
            _measureType = 0;
            _triggerChnn = 0;
            _highFilter = 0;
            _lowFilter = 20000;
            // Setters are used here, so bound views are notified of the reset values.
            PrePL = 10.0f;
            ModifyPL = 0;
            Velocity = 1500;
            BLVelocity = 1500;
            IntegrityI = 0;
            Description = "";
        }

        public void Copy(ExperimentParameter expPara)
        {
            _profileCount = expPara.ProfileCount;
            _nodesPerProfile = expPara.NodesPerProfile;
            _sampleInterval = 1.0f;
            _sampleLength = 1024;
            _startDepth = 0.0f;
            _endDepth = 10.0f;
            _shiftDepth = 20;
            _shiftDirection = 1;
            _holeDistance = 0;
            _preTimeRange = 100;
            _delayTime = 0;
            _pileShape = 0;
            _diameter = 100;
            _length = 100;
            _width = 100;
            _concreteGrade = 30;
            _sensorType = 0;
            _measureType = 0;
            _triggerChnn = 0;
            _highFilter = 0;
            _lowFilter = 20000;
            PrePL = 10.0f;
            ModifyPL = 0;
            Velocity = 1500;
            BLVelocity = 1500;
            IntegrityI = 0;
            Description = "";
        }

        public int CalculateIdealStretchCompressGrear()
        {
            // Below 1024 samples the result is 2 and above 8192 it is 5; between, it is
            // round(log2(n)) − 8, so 1024 gives 2, 2048 gives 3, 8192 gives 5, and 3000 (log2 ≈
            // 11.55) rounds to 12 and gives 4.
            if (_sampleLength < 1024)
            {
                return 2;
            }
            else if (_sampleLength > 8192)
            {
                return 5;
            }
            else
            {
                return (int)Math.Round(Math.Log((_sampleLength * 1.0), 2)) - 8;
            }
        }

        public float TotalTimeLength()
        {
            // With the field defaults this is 1024 × 2.0 = 2048; after SetDefault it is 1024 × 1.0
            // = 1024.
            return _sampleLength * _sampleInterval;
        }

        #endregion
    }
}
