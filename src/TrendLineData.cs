/*
 * Holds one trend line as a start and end in (time index, depth) form. It keeps three copies of
 * each end in step: float fields, TrendPointF points, and separate MD values. Every setter and
 * loader writes the fields and points, orders the ends so the start is not deeper than the end,
 * and recomputes the scaled slope and intercept. Lines load from and save to a fixed byte layout,
 * compare equal when both endpoints match, and sort by a type rank, then by start depth.
 */
namespace SOLVEZA
{
    using SOLVEZA.Control.Utility;
    using System;
    using System.Windows;

    public class TrendLineData : IComparable
    {
        #region message
        private int _num;              //文件标识
        private float _startDepth;
        private float _startTimeI;
        private float _endDepth;
        private float _endTimeI;
        private eTrendLineType _lineType;       //类型
        /// <summary>
        /// Both Initialized and GetBytes require a buffer of at least this many bytes. Initialized
        /// reads and GetBytes writes offsets 0 to 21, and GetBytes returns this length.
        /// </summary>
        private int _segmentlength = 84;

        /// <summary>
        /// profile来源-二次处理时用区分方位偏心和PST偏心
        /// </summary>
        private int _profileSource = -1;

        //画图点
        private TrendPointF _startPt = new TrendPointF(0, 0);
        private TrendPointF _endPt = new TrendPointF(0, 0);
        private double _lineSlope = 1.0f;

        /// <summary>
        /// 趋势线的截距
        /// </summary>
        private double _lineB;

        /// <summary>
        /// MD 起点
        /// </summary>
        private float _imdStartTimeI;
        /// <summary>
        /// The MD values are set from the points before the ordering swap in the setters, but after
        /// it in Initialized. After a swap they can therefore hold the caller's original order.
        /// </summary>
        private float _fmdStartDepth;

        /// <summary>
        /// MD 终点
        /// </summary>
        private float _imdEndTimeI;
        private float _fmdEndDepth;

        public int Num
        {
            get => _num;
            set => _num = value;
        }

        public float StartDepth
        {
            get => _startDepth;
            set => _startDepth = value;
        }

        public float StartTimeI
        {
            get => _startTimeI;
            set => _startTimeI = value;
        }

        public float EndDepth
        {
            get => _endDepth;
            set => _endDepth = value;
        }

        public float EndTimeI
        {
            get => _endTimeI;
            set => _endTimeI = value;
        }

        public eTrendLineType LineType
        {
            get => _lineType;
            set => _lineType = value;
        }

        public int ProfileSource
        {
            get => _profileSource;
            set => _profileSource = value;
        }

        /// <summary>
        /// Returns the internal point object. Changing its x or y moves the drawn point without
        /// updating the float fields or the slope.
        /// </summary>
        public TrendPointF StartPt => _startPt;

        public TrendPointF EndPt => _endPt;

        public double LineSlope
        {
            get => _lineSlope;
            set => _lineSlope = value;
        }

        public double LineB
        {
            get => _lineB;
            set => _lineB = value;
        }

        public float mdStartTimeI
        {
            get => _imdStartTimeI;
            set => _imdStartTimeI = value;
        }

        public float mdStartDepth
        {
            get => _fmdStartDepth;
            set => _fmdStartDepth = value;
        }

        public float mdEndTimeI
        {
            get => _imdEndTimeI;
            set => _imdEndTimeI = value;
        }

        public float mdEndDepth
        {
            get => _fmdEndDepth;
            set => _fmdEndDepth = value;
        }
        #endregion

        /// <summary>
        /// The point objects already exist from the field initializers, and this only zeroes them.
        /// A line with both ends at (0,0) is treated specially by IsEndPoint.
        /// </summary>
        public TrendLineData()
        {
            //记录坐标点
            _startPt.x = 0;
            _startPt.y = 0;
            _endPt.x = 0;
            _endPt.y = 0;
            _lineSlope = 0.0f;//默认值
        }

        /// <summary>
        /// LineType is left at its default; only num, source and the two points are set.
        /// </summary>
        public TrendLineData(int num, int profileS, TrendPointF ps, TrendPointF pe)
        {
            _profileSource = profileS;
            _num = num;
            SetTrendLineData(ps, pe);
        }

        /// <summary>
        /// If the buffer is shorter than _segmentlength, Initialized returns false and the fields
        /// keep their defaults.
        /// </summary>
        public TrendLineData(byte[] bytes, int bytelen)
        {
            Initialized(bytes, bytelen);
        }

        /// <summary>
        /// SetTrendLineData first fills the MD values from the points. The two calls after it then
        /// overwrite them with other's MD values, so this order keeps other's MD data.
        /// </summary>
        public TrendLineData(TrendLineData other)
        {
            _profileSource = other.ProfileSource;
            _num = other.Num;
            _lineType = other.LineType;
            SetTrendLineData(other.StartPt, other.EndPt);
            SetMDStartPoint(other.mdStartTimeI, other.mdStartDepth);
            SetMDEndPoint(other._imdEndTimeI, other.mdEndDepth);
        }

        public bool Initialized(byte[] bytes, int bytelen)
        {
            if (_segmentlength > bytelen)
            {
                return false;
            }
            // Layout: int32 id at 0, floats at 4, 8, 12 and 16 (start depth, start time, end
            // depth, end time), line type byte at 20, source byte at 21. BitConverter reads in
            // machine byte order.
            _num = BitConverter.ToInt32(bytes, 0);
            _startDepth = BitConverter.ToSingle(bytes, 4);
            _startTimeI = BitConverter.ToSingle(bytes, 8);
            _endDepth = BitConverter.ToSingle(bytes, 12);
            _endTimeI = BitConverter.ToSingle(bytes, 16);
            _lineType = (eTrendLineType)bytes[20];
            // A single byte is read, so the source comes back as 0 to 255. A -1 saved by GetBytes
            // as 255 therefore loads as 255.
            _profileSource = bytes[21];

            //记录坐标点
            _startPt.x = _startTimeI;
            _startPt.y = _startDepth;
            _endPt.x = _endTimeI;
            _endPt.y = _endDepth;
            // The ordering swap runs before the MD values are set, so here the MD values follow
            // the ordered ends.
            swap();
            SetMDStartPoint(_startTimeI, _startDepth);
            SetMDEndPoint(_endTimeI, _endDepth);
            CalculateSlope();

            return true;
        }

        /// <summary>
        /// 获取趋势线结构所拥有的16进制数值,用来进行传输
        /// </summary>
        /// <param name="bytes">趋势线结构所描述的缺陷的数据 缺陷测井线单位有一定数量字节，bytelen接收bytes的int32大小。</param>
        /// <param name="bytelen">缺陷类型所占用的内存字节数</param>
        /// <returns>int32 趋势线结构所占用的字节数</returns>
        public int GetBytes(ref byte[] bytes, int bytelen)
        {
            // A buffer that is too short returns -1, and nothing is written.
            if (bytelen < _segmentlength)
            {
                return -1;
            }

            MyBitConvert.Int32InBytes(_num, bytes, 0);//文件标识
            MyBitConvert.SingleInBytes(_startDepth, bytes, 4);//起始深度
            MyBitConvert.SingleInBytes(_startTimeI, bytes, 8);//起始时间
            MyBitConvert.SingleInBytes(_endDepth, bytes, 12);//终止深度
            MyBitConvert.SingleInBytes(_endTimeI, bytes, 16);//终止时间

            bytes[20] = (byte)_lineType;//绘制类型
            // The cast keeps the low byte, so the default -1 is written as 255.
            bytes[21] = (byte)_profileSource;//元数据来源
            return _segmentlength;
        }

        public void SetStartPoint(float _timeI, float _depth)
        {
            _startTimeI = _timeI;
            _startDepth = _depth;
            _startPt.x = _startTimeI;
            _startPt.y = _startDepth;
            SetMDStartPoint(_startTimeI, _startDepth);
            // The MD start was already set from the new point. If the new start is deeper than the
            // end, the swap moves it to EndPt, while the MD values keep the caller's order.
            swap();
            CalculateSlope();
        }

        public void SetStartPoint(TrendPointF Pt)
        {
            SetStartPoint((float)Pt.x, (float)Pt.y);
        }

        public void SetEndPoint(float _timeI, float _depth)
        {
            _endTimeI = _timeI;
            _endDepth = _depth;
            _endPt.x = _endTimeI;
            _endPt.y = _endDepth;

            SetMDEndPoint(_endTimeI, _endDepth);
            // As in SetStartPoint, a new end shallower than the start is swapped into StartPt.
            swap();
            CalculateSlope();
        }

        public void SetEndPoint(TrendPointF Pt)
        {
            SetEndPoint((float)Pt.x, (float)Pt.y);
        }

        public void SetTrendLineData(TrendPointF ps, TrendPointF pe)
        {
            _startTimeI = (float)ps.x;
            _startDepth = (float)ps.y;
            _endTimeI = (float)pe.x;
            _endDepth = (float)pe.y;

            _startPt.x = _startTimeI;
            _startPt.y = _startDepth;
            _endPt.x = _endTimeI;
            _endPt.y = _endDepth;

            // The MD values take the caller's order before the swap, then the slope is computed on
            // the ordered points.
            SetMDStartPoint(_startTimeI, _startDepth);
            SetMDEndPoint(_endTimeI, _endDepth);
            swap();
            CalculateSlope();
        }

        public void SetLineType(eTrendLineType _type)
        {
            _lineType = _type;
        }

        public void Copy(TrendLineData other)
        {
            if (other == null) return;
            _num = other.Num;
            _profileSource = other.ProfileSource;
            _lineType = other.LineType;
            // Only the id, source, type and points are copied. The MD values are rebuilt from the
            // points, not taken from other.
            SetTrendLineData(other.StartPt, other.EndPt);
        }

        public void Copy(int profileS, TrendPointF ps, TrendPointF pe)
        {
            _profileSource = profileS;
            // Num and LineType keep their current values; only the source and the two points
            // change.
            SetTrendLineData(ps, pe);
        }

        public TrendLineData Clone()
        {
            TrendLineData newP = new TrendLineData()
            {
                Num = _num,
                ProfileSource = _profileSource,
                LineType = _lineType
            };
            // Like Copy, the clone's MD values come from the points, not from this line's MD
            // values.
            newP.SetTrendLineData(StartPt, EndPt);
            return newP;
        }

        public void SetMDStartPoint(float _timeI, float _depth)
        {
            _imdStartTimeI = _timeI;
            _fmdStartDepth = _depth;
        }

        public void SetMDEndPoint(float _timeI, float _depth)
        {
            _imdEndTimeI = _timeI;
            _fmdEndDepth = _depth;
        }

        /// <summary>
        /// 转换为缺陷描述数据
        /// </summary>
        /// <returns>缺陷描述字符串</returns>
        public string ToDescriptionString(bool isZeroPileLine, float fMinDepth)
        {
            if (!isZeroPileLine)
            {
                return string.Format(CLanguageHelper.FromResourceDictionary("Report.DefectFormat"), StartDepth, EndDepth);
            }
            else
            {
                // For a zero pile line the MD start depth is raised to at least fMinDepth.
                // Example: mdStartDepth 0.5 with fMinDepth 1 prints 1.
                return string.Format(CLanguageHelper.FromResourceDictionary("Report.DefectFormat.Zero"), StartDepth, (mdStartDepth < fMinDepth ? fMinDepth : mdStartDepth), EndDepth, mdEndDepth);
            }
        }

        public bool IsEndPoint(TrendPointF pt)
        {
            // A line with both ends at (0,0), as left by the parameterless constructor, matches no
            // point, not even (0,0).
            if (_startPt == _endPt && _startPt.IsZeroPoint())
            {
                return false;
            }

            if (_startPt == pt || _endPt == pt)
            {
                return true;
            }
            return false;
        }

        private void swap()
        {
            // Only a strictly deeper start is swapped; equal depths keep their order. The points
            // are swapped together with the scalar fields.
            if (_startDepth > _endDepth) // 特别处理同一深度下起点在终点左边的情况
            {
                float ftime = _startTimeI;
                float fdepth = _startDepth;
                _startTimeI = _endTimeI;
                _startDepth = _endDepth;
                _endTimeI = ftime;
                _endDepth = fdepth;
                TrendAlgorithm.swap(ref _startPt, ref _endPt);
            }
        }

        private void CalculateSlope()
        {
            // Equal x (exact) gives slope 0. The early return leaves _lineB at its previous value.
            if (_startPt.x == _endPt.x) //直线角度定义为0度
            {
                _lineSlope = 0.0f;
                return;
            }
            // The slope is scaled by 1000000, while _lineB is the unscaled intercept. Example:
            // (10,100) to (20,105) gives a slope of 5*1000000/10 = 500000 and _lineB = (100*20 -
            // 105*10)/10 = 95.
            _lineSlope = (_endPt.y - _startPt.y) * 1000000 / (_endPt.x - _startPt.x);
            if (!MyMath.Equal(_endPt.x, _startPt.x))
            {
                // When MyMath.Equal still treats the two x values as equal, the intercept is set
                // to 0 instead.
                _lineB = (_startPt.y * _endPt.x - _endPt.y * _startPt.x) / (_endPt.x - _startPt.x);
            }
            else
            {
                _lineB = 0.0f;
            }
        }

        public int CompareTo(object obj)
        {
            // Null or a non-TrendLineData argument sorts this line first (-1).
            if (obj == null)
            {
                return -1;
            }
            TrendLineData data = obj as TrendLineData;
            if (data == null)
            {
                return -1;
            }
            return this.CompareTo(data);
        }

        public int CompareTo(TrendLineData _data)
        {
            // Lines with matching endpoints compare as 0 whatever their type.
            if (this.Equals(_data))
            {
                return 0;
            }

            if (this != null && _data != null)
            {
                TrendLineData data1 = (TrendLineData)this;
                TrendLineData data2 = (TrendLineData)_data;

                if (data1 == null || data2 == null)
                {
                    return -1;
                }

                // A lower SpecialSort rank comes first. Example: PILEBODY (0) against BEARINGLAYER
                // (1) gives 1-0 > 0, so -1, and the pile body sorts first.
                int MessageType = SpecialSort(data2.LineType) - SpecialSort(data1.LineType);
                if (MessageType > 0)
                {
                    return -1;
                }
                else if (MessageType < 0)
                {
                    return 1;
                }
                else
                {
                    // Within one rank, the shallower StartDepth comes first. Equal depths give 0.
                    if (data1.StartDepth < data2.StartDepth)
                    {
                        return -1;
                    }
                    else if (data1.StartDepth > data2.StartDepth)
                    {
                        return 1;
                    }
                }
                return 0;
            }
            return 0;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            TrendLineData temp = obj as TrendLineData;
            if (temp == null)
            {
                return false;
            }
            // Equality looks only at the two endpoints, through TrendPointF's tolerant ==. Num,
            // type and source are ignored.
            return (this.StartPt == temp.StartPt) && (this.EndPt == temp.EndPt);
        }

        public bool Equals(TrendLineData _data)
        {
            if (_data == null)
            {
                return false;
            }
            return (this.StartPt == _data.StartPt) && (this.EndPt == _data.EndPt);
        }

        /// <summary>
        /// 特殊排序，趋势线优先、直环次之、管壁最后
        /// </summary>
        private int SpecialSort(eTrendLineType lineType)
        {
            // Ranks: PILEBODY is 0, BEARINGLAYER is 1, and any other type is 2.
            if (lineType == eTrendLineType.PILEBODY)
            {
                return 0;
            }
            else if (lineType == eTrendLineType.BEARINGLAYER)
            {
                return 1;
            }
            return 2;
        }
    }
}
