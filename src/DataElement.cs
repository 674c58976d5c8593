/*
 * Holds one wave record at a given depth: a small header (depth mark and number, depth, gain, Tp,
 * Tpe, Vpe, judge flag) and a float wave kept as three arrays, which are an untouched original, a
 * display copy that edits change, and its spectrum. The byte constructor and GetBytes read and
 * write a fixed layout: a 90-byte header followed by 4-byte floats. GetBytes writes the display
 * copy, so edits reach the file. Shift, flip, zero and filter methods change only the display
 * copy, while two stacks keep samples pushed off by horizontal shifts so an opposite shift can put
 * them back. Filtering, Restore and SetData re-run myComplexFFT, which also refreshes the main
 * frequency. Equality and ordering go by Depth, and DeepNum breaks ties only in the > and <
 * operators.
 */
using System;
using System.Collections.Generic;

namespace SOLVEZA
{
    /// <summary>
    /// 数据提取节点（包括文件存储逻辑，图形显示渲染的逻辑，信号处理的逻辑）
    /// </summary>
    /// 
    /// <remarks>
    /// 数据节点的数据格式：数据节点包括两个部分，控制数据和水波数据
    /// --控制数据主要存储节点的接口类型，深度信息，折叠电平，打击状态等信息
    /// --波形数据主要存储1024个32位的浮点数
    /// </remarks>
    public class DataElement : IComparable<DataElement>
    {
        #region 成员变量

        #region 存储到文件的成员变量

        /// <summary>
        /// Written as the first of the six flag characters; ParseNodeFlag accepts only 'A' to 'Z',
        /// so a successful read always leaves an uppercase letter here.
        /// </summary>
        private char _deepFlag = '-';                                             //深度标记，0:-，1:D
        /// <summary>
        /// Written as five zero-padded digits after the mark, for example 12 becomes "00012"; the
        /// -1 default stays until a flag is parsed or the property is set.
        /// </summary>
        private int _deepNum = -1;                                                //深度号
        private float _depth = 0f;                                                     //节点深度
        /// <summary>
        /// Stored as a 4-byte int at header offset 10.
        /// </summary>
        private int _gain = 1;                                                          //波形数据门槛值，1:20db
        private float _tp;                                                                //节点的Ｔｐ
        private float _tpe;                                                              //节点的Tpe
        private float _vpe;                                                              //节点的Vpe
        /// <summary>
        /// Stored as the single byte at header offset 26; Copy, Clone, SparseDataElement and
        /// ReplaceDatas carry it over unchanged.
        /// </summary>
        private byte _isJudge = 0;                                                 //节点是否判断为异常
        /// <summary>
        /// Header size in bytes ahead of the samples; the named fields fill offsets 0 to 26, and
        /// GetBytes passes the whole header to ShareElement.memset with 0 before writing them.
        /// </summary>
        private readonly int _segmentlength = 90;                               //定义数据节点的控制数据长度

        #endregion

        #region 不存储到文件的成员变量

        /// <summary>
        /// Microseconds per sample; CalulateMainTb turns it into a sampling rate of 1e6 / interval,
        /// so 1 gives 1,000,000, and 0 stops the frequency step.
        /// </summary>
        private float _sampleInterval = 1;                                          //波形数据的采样间隔(us)
        /// <summary>
        /// Sample count used by every copy, shift and file routine; the wave arrays must hold at
        /// least this many floats.
        /// </summary>
        private int _dataLen = 1024;                                                //波形数据的采样点个数
        /// <summary>
        /// Spectrum length; myComplexFFT replaces it with whatever ComplexFFT returns, and Copy and
        /// Clone size the copied spectrum by it.
        /// </summary>
        private int _fftdatalen = 1024;                                             //FFT波形数据的采样点个数
        /// <summary>
        /// Set true by a successful byte read, Copy or MakeDataZero, and false by Clear; IsInvalid
        /// also needs both wave arrays present.
        /// </summary>
        private bool _isValid = false;                                                 //当前数据节点是否有效
        private bool _isTrigger = false;                                            //节点是否打击过
        /// <summary>
        /// The default 1 is overwritten by CalulateMainTb, first with 2 and then with a computed
        /// value, after each FFT.
        /// </summary>
        private int _fMax = 1;                                                          //主频的顺序
        private float _to;                                                                //原始的Tp
        private float _vp;                                                               //节点的Vp
        /// <summary>
        /// Clear and CalculateVMax reset it to 1.
        /// </summary>
        private float _kByTrigger = 1f;                                               //赋值波形数据时只能是归一化的波形数据，在需要绘制打击前样子时，需要通过该变量获取真实的波形数据
        /// <summary>
        /// The edit methods leave it alone; Restore copies it back over _pdatas.
        /// </summary>
        private float[] _pOrgdatas;                                                 //指向原始波形数据（没有被翻转、归零等操作过的波形数据，即原始数据）
        /// <summary>
        /// The wave that shifts, flips, zeroing and filtering change in place, and the one GetBytes
        /// saves.
        /// </summary>
        private float[] _pdatas;                                                      //指向波形数据
        private float[] _pFFTdatas;                                                //指向FFT变换后的波形数据
        /// <summary>
        /// Assigned only by CalculateVMax, Copy and the setter; DoShiftVertical scales its step by
        /// it.
        /// </summary>
        private float _vMax;                                                          //波形最大值的绝对值
        /// <summary>
        /// Samples pushed out at the left end by left shifts, the last one cut on top; right shifts
        /// pop them back in.
        /// </summary>
        private Stack<float> _lpoints;                                               //左移被截掉的数据
        /// <summary>
        /// Samples pushed out at the right end by right shifts; left shifts pop them back in.
        /// </summary>
        private Stack<float> _rpoints;                                              //右移被截掉的数据
        private int _nPreriodMV = 2;                                                //滑动幅度
        #endregion

        #endregion

        #region 成员属性

        /// <summary>
        /// 深度标记
        /// </summary>
        public char DeepFlag
        {
            get { return _deepFlag; }
            set { _deepFlag = value; }
        }

        /// <summary>
        /// 深度号
        /// </summary>
        public int DeepNum
        {
            get { return _deepNum; }
            set { _deepNum = value; }
        }

        /// <summary>
        /// 节点深度
        /// </summary>
        public float Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

        /// <summary>
        /// 水波数据门槛值
        /// </summary>
        public int Gain
        {
            get { return _gain; }
            set { _gain = value; }
        }

        /// <summary>
        /// 节点的Ｔｐ
        /// </summary>
        public float Tp
        {
            get { return _tp; }
            set { _tp = value; }
        }

        /// <summary>
        /// 节点的Ｔpe
        /// </summary>
        public float Tpe
        {
            get { return _tpe; }
            set { _tpe = value; }
        }

        /// <summary>
        /// 节点的Ｖｐｅ
        /// </summary>
        public float Vpe
        {
            get { return _vpe; }
            set { _vpe = value; }
        }

        /// <summary>
        /// 节点是否判断为异常
        /// </summary>
        public byte IsJudge
        {
            get { return _isJudge; }
            set { _isJudge = value; }
        }

        /// <summary>
        /// 波形数据的采样间隔(us)
        /// </summary>
        public float SampleInterval
        {
            get { return _sampleInterval; }
            set { _sampleInterval = value; }
        }

        /// <summary>
        /// 波形数据的采样点个数
        /// </summary>
        public int DataLen
        {
            get { return _dataLen; }
            set { _dataLen = value; }
        }

        /// <summary>
        /// FFT波形数据的采样点个数
        /// </summary>
        public int FFTDataLen
        {
            get { return _fftdatalen; }
            set { _fftdatalen = value; }
        }

        /// <summary>
        /// 当前数据节点是否有效
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        /// <summary>
        /// 当前数据节点是否打击过
        /// </summary>
        public bool IsTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        /// <summary>
        /// 原始的Tp
        /// </summary>
        public float To
        {
            get { return _to; }
            set { _to = value; }
        }

        /// <summary>
        /// 节点的Vp
        /// </summary>
        public float Vp
        {
            get { return _vp; }
            set { _vp = value; }
        }

        /// <summary>
        /// 指向未被改动过的原始波形数据
        /// </summary>
        public float[] pOrgDatas
        {
            get { return _pOrgdatas; }
            set { _pOrgdatas = value; }
        }

        /// <summary>
        /// 指向波形数据
        /// </summary>
        public float[] pDatas
        {
            get { return _pdatas; }
            set { _pdatas = value; }
        }

        /// <summary>
        /// 指向FFT变换后的波形数据
        /// </summary>
        public float[] pFFTDatas
        {
            get { return _pFFTdatas; }
            set { _pFFTdatas = value; }
        }

        /// <summary>
        /// 波形数据的主频
        /// </summary>
        public int FMax
        {
            get { return _fMax; }
            set
            {
                if (_fMax != value)
                {
                    _fMax = value;
                }
            }
        }

        /// <summary>
        /// 水波数据的最大值
        /// </summary>
        public float VMax
        {
            get { return _vMax; }
            set
            {
                if (_vMax != value)
                {
                    _vMax = value;
                }
            }
        }

        /// <summary>
        /// 获取真实波形数据的比例系数
        /// </summary>
        public float KByTrigger
        {
            get { return _kByTrigger; }
            set
            {
                if (_kByTrigger != value)
                {
                    _kByTrigger = value;
                }
            }
        }

        /// <summary>
        /// 获取或设置向左翻移的缓存
        /// </summary>
        public Stack<float> lPoints
        {
            get { return _lpoints; }
            set { _lpoints = value; }
        }

        /// <summary>
        /// 获取或设置向右翻移的缓存
        /// </summary>
        public Stack<float> rPoints
        {
            get { return _rpoints; }
            set { _rpoints = value; }
        }

        /// <summary>
        /// 滑动幅度
        /// </summary>
        public int PreriodMV
        {
            get { return _nPreriodMV; }
            set { _nPreriodMV = value; }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Leaves every field at its default, so the element starts invalid with no wave arrays;
        /// only the two shift stacks are created.
        /// </summary>
        public DataElement()
        {
            Initialized();
        }

        /// <summary>
        /// 构造波形数据节点(文件读取)
        /// </summary>
        /// <param name="bytes">从txt文件中读取的字节数组数据</param>
        /// <param name="_sampleinterval">波形的采样间隔</param>
        /// <param name="_samplelen">波形的采样长度</param>
        public DataElement(byte[] bytes, float _sampleinterval, int _samplelen)
        {
            // Stacks are created first so each early return below still leaves an element with
            // empty stacks and IsValid false.
            Initialized();
            //读取字节数据失败，返回修改对象的错误标志
            int length = _segmentlength + _samplelen * 4;
            // The buffer must hold the header plus 4 bytes per sample: 1024 samples need 90 + 4096
            // = 4186 bytes, and a shorter buffer leaves the element invalid.
            if (Buffer.ByteLength(bytes) < length)
            {
                return;
            }

            //读取标识符部分出错
            if (!ParseNodeFlag(System.Text.Encoding.ASCII.GetString(bytes, 0, 6).TrimEnd(' ')))
            {
                // A flag whose first character is not A to Z, or whose five digits fail to parse,
                // ends the read here; ParseNodeFlag may already have changed the mark and number.
                return;
            }
            // Header fields follow the six flag bytes at fixed offsets 6, 10, 14, 18 and 22, read
            // with BitConverter in the machine's byte order, matching what GetBytes writes.
            _depth = BitConverter.ToSingle(bytes, 6);
            _gain = BitConverter.ToInt32(bytes, 10);
            _tp = BitConverter.ToSingle(bytes, 14);
            _tpe = BitConverter.ToSingle(bytes, 18);
            _vpe = BitConverter.ToSingle(bytes, 22);
            _isJudge = bytes[26];

            // Interval and length come from the caller, not from the bytes, so the reader must
            // know them before parsing.
            _sampleInterval = _sampleinterval;
            _dataLen = _samplelen;

            _pOrgdatas = new float[_samplelen];
            // Samples start right after the 90-byte header and are block-copied as raw floats into
            // the original array.
            Buffer.BlockCopy(bytes, _segmentlength, _pOrgdatas, 0, 4 * _samplelen);

            //数据部分为空
            if (IsAllZero() == true)
            {
                // An all-zero wave counts as empty: both arrays are dropped and the element stays
                // invalid, so IsInvalid reports it.
                _pdatas = null;
                _pOrgdatas = null;
                _isValid = false;
                return;
            }

            // The display copy starts equal to the original; no spectrum is computed here, so
            // pFFTDatas stays null until myComplexFFT runs.
            _pdatas = new float[_samplelen];
            Buffer.BlockCopy(_pOrgdatas, 0, _pdatas, 0, 4 * _samplelen);

            //读取数据节点成功
            _isValid = true;
        }

        #endregion

        #region 成员方法

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialized()
        {
            // Both stacks start empty; Clear sets them to null, and Copy creates new ones after
            // calling it.
            _lpoints = new Stack<float>();
            _rpoints = new Stack<float>();
        }

        /// <summary>
        /// 复制数据节点（深复制）
        /// </summary>
        /// <param name="element">需要复制的对象</param>
        public void Copy(DataElement element)
        {
            if (this == null)
            {
                return;
            }

            // Clear drops this element's arrays first, so any array the source lacks stays null
            // here instead of keeping stale samples.
            Clear();

            // Header and setting fields are copied, but _vp and _to are not copied by this method
            // and keep their current values.
            _deepFlag = element.DeepFlag;
            _deepNum = element.DeepNum;
            _depth = element.Depth;
            _gain = element.Gain;
            _tp = element.Tp;
            _tpe = element.Tpe;
            _vpe = element.Vpe;
            _isJudge = element.IsJudge;

            _isTrigger = element.IsTrigger;
            _dataLen = element.DataLen;
            _fftdatalen = element.FFTDataLen;
            _sampleInterval = element.SampleInterval;
            _fMax = element.FMax;
            _vMax = element.VMax;
            _kByTrigger = element.KByTrigger;
            _nPreriodMV = element.PreriodMV;

            //深复制缓冲区
            _lpoints = new Stack<float>();
            if (element.lPoints != null)
            {
                // Stack.ToArray lists items from top to bottom, so pushing them from the last
                // index back rebuilds the same order: pushes of 1, 2, 3 give [3, 2, 1], and
                // pushing 1, 2, 3 again puts 3 back on top.
                float[] tmp = element.lPoints.ToArray();
                int nCount = element.lPoints.Count;
                for (int i = 0; i < nCount; i++)
                {
                    _lpoints.Push(tmp[(nCount - 1) - i]);
                }
                tmp = null;
            }

            //深复制缓冲区
            _rpoints = new Stack<float>();
            if (element.rPoints != null)
            {
                float[] tmp = element.rPoints.ToArray();
                int nCount = element.rPoints.Count;
                for (int i = 0; i < nCount; i++)
                {
                    _rpoints.Push(tmp[(nCount - 1) - i]);
                }
                tmp = null;
            }

            //复制节点的波形数据
            if (_dataLen < 0)
            {
                // A negative length stops before any array is allocated, leaving the element
                // invalid from Clear.
                return;
            }

            if (element.pOrgDatas != null)
            {
                // Arrays are sized by the source's DataLen, just copied into _dataLen, so the
                // source arrays must hold at least that many floats.
                _pOrgdatas = new float[_dataLen];
                Buffer.BlockCopy(element.pOrgDatas, 0, _pOrgdatas, 0, 4 * _dataLen);
            }

            if (element.pDatas != null)
            {
                _pdatas = new float[_dataLen];
                Buffer.BlockCopy(element.pDatas, 0, _pdatas, 0, 4 * _dataLen);
            }

            if (element.pFFTDatas != null)
            {
                // The spectrum is sized by FFTDataLen rather than DataLen, since ComplexFFT may
                // return a different length.
                _pFFTdatas = new float[_fftdatalen]; 
                Buffer.BlockCopy(element.pFFTDatas, 0, _pFFTdatas, 0, 4 * _fftdatalen);
            }
            // Marks this element valid whatever the source's own flag was; Clone carries the flag
            // over instead.
            _isValid = true;
        }

        /// <summary>
        /// Builds a new element with its own copies of the arrays and stacks, so edits to either
        /// one do not reach the other. It copies _vp through Vp but not _to, which stays 0 in the
        /// clone.
        /// </summary>
        public DataElement Clone()
        {
            if (this == null)
            {
                return null;
            }

            DataElement _ele = new DataElement();
            _ele.DeepFlag = _deepFlag;
            _ele.DeepNum = _deepNum;
            _ele.Depth = _depth;
            _ele.Gain = _gain;
            _ele.Tp = _tp;
            _ele.Tpe = _tpe;
            _ele.Vp = _vp;
            _ele.Vpe = _vpe;
            _ele.IsJudge = _isJudge;

            _ele.DataLen = _dataLen;
            _ele.FFTDataLen = _fftdatalen;
            _ele.SampleInterval = _sampleInterval;
            _ele.IsTrigger = _isTrigger;
            _ele.FMax = _fMax;
            _ele.VMax = _vMax;
            _ele.KByTrigger = _kByTrigger;
            _ele.PreriodMV = _nPreriodMV;

            // A fresh element already has empty stacks from Initialized, so the Clear branch runs;
            // the else branch only covers a null stack.
            if (_ele.lPoints != null)
            {
                _ele.lPoints.Clear();
            }
            else
            {
                _ele.lPoints = new Stack<float>();
            }

            //深复制缓冲区
            if (_lpoints != null)
            {
                float[] tmp = _lpoints.ToArray();
                int nCount = _lpoints.Count;
                for (int i = 0; i < nCount; i++)
                {
                    _ele.lPoints.Push(tmp[(nCount - 1) - i]);
                }
                tmp = null;
            }

            if (_ele.rPoints != null)
            {
                _ele.rPoints.Clear();
            }
            else
            {
                _ele.rPoints = new Stack<float>();
            }

            //深复制缓冲区
            if (_rpoints != null)
            {
                float[] tmp = _rpoints.ToArray();
                int nCount = _rpoints.Count;
                for (int i = 0; i < nCount; i++)
                {
                    _ele.rPoints.Push(tmp[(nCount - 1) - i]);
                }
                tmp = null;
            }

            if (_pOrgdatas != null)
            {
                _ele.pOrgDatas = new float[_dataLen];
                Buffer.BlockCopy(_pOrgdatas, 0, _ele.pOrgDatas, 0, 4 * _dataLen);
            }

            if (_pdatas != null)
            {
                _ele.pDatas = new float[_dataLen];
                Buffer.BlockCopy(_pdatas, 0, _ele.pDatas, 0, 4 * _dataLen);
            }

            if (_pFFTdatas != null)
            {
                _ele.pFFTDatas = new float[_fftdatalen];
                Buffer.BlockCopy(_pFFTdatas, 0, _ele.pFFTDatas, 0, 4 * _fftdatalen);
            }
            // The source's validity flag is copied as is, unlike in Copy.
            _ele.IsValid = _isValid;

            return _ele;
        }

        /// <summary>
        /// 离散节点
        /// </summary>
        /// <param name="nSparseInterval"></param>
        /// <returns></returns>
        public DataElement SparseDataElement(int nSparseInterval)
        {
            if (this == null)
            {
                return null;
            }

            // Builds a decimated copy that keeps every nSparseInterval-th sample: 1024 samples at
            // 1 µs with an interval of 4 give 256 samples at 4 µs, taken from indices 0, 4, 8 and
            // so on. An interval of 0 throws DivideByZeroException at the length division.
            DataElement _ele = new DataElement();
            _ele.DeepFlag = _deepFlag;
            _ele.DeepNum = _deepNum;
            _ele.Depth = _depth;
            _ele.Gain = _gain;
            _ele.Tp = _tp;
            _ele.Tpe = _tpe;
            _ele.Vpe = _vpe;
            _ele.IsJudge = _isJudge;

            _ele.DataLen = _dataLen / nSparseInterval;
            // FFTDataLen is divided too, but no spectrum is copied, so pFFTDatas stays null until
            // myComplexFFT runs on the result.
            _ele.FFTDataLen = _fftdatalen/nSparseInterval;
            _ele.SampleInterval = _sampleInterval*nSparseInterval;
            _ele.IsTrigger = _isTrigger;
            _ele.FMax = _fMax;
            _ele.VMax = _vMax;
            _ele.KByTrigger = _kByTrigger;
            _ele.PreriodMV = _nPreriodMV;

            // The result starts with empty stacks, so it has no cached shift samples.
            if (_ele.lPoints != null)
            {
                _ele.lPoints.Clear();
            }
            else
            {
                _ele.lPoints=new Stack<float>();
            }

            if (_ele.rPoints != null)
            {
                _ele.rPoints.Clear();
            }
            else
            {
                _ele.rPoints = new Stack<float>();
            }

            int nLen = _ele.DataLen;
            _ele.pOrgDatas = null;
            _ele.pDatas = null;
            _ele.pFFTDatas = null;

            if (_pOrgdatas != null)
            {
                _ele.pOrgDatas = new float[nLen];
            }

            if (_pdatas != null)
            {
                _ele.pDatas = new float[nLen];
            }

            // The loop stops at whichever runs out first, the source index or the target slot:
            // 1000 samples with interval 3 give 333 slots, filled from indices 0 to 996.
            for (int i = 0, j = 0; i < _dataLen && j < nLen; i += nSparseInterval, j++)
            {
                if (_ele.pOrgDatas!=null && _pOrgdatas!=null)
                {
                    _ele.pOrgDatas[j] = _pOrgdatas[i];
                }

                if (_ele.pDatas!=null && _pdatas!=null)
                {
                     _ele.pDatas[j] = _pdatas[i];
                }
            }

            _ele.IsValid = _isValid;

            return _ele;
        }

        /// <summary>
        /// Returns a new element with this one's header and settings. Tp, Tpe and PreriodMV come
        /// from the arguments, _resDatas1 becomes its original wave and _resDatas2 its display
        /// wave, and this element is not changed. When _resDatalen differs from DataLen, the result
        /// is a default element with IsValid false and no data.
        /// </summary>
        public DataElement ReplaceDatas(float[] _resDatas1, float[] _resDatas2, int _resDatalen,int nPreriodMV, float fTpNew,float fTpeNew)
        {
            if(this==null)
                return null;

            DataElement _ele = new DataElement();
       
            if (_resDatalen != _dataLen)
            {
                return _ele;
            }
            _ele.DeepFlag = _deepFlag;
            _ele.DeepNum = _deepNum;
            _ele.Depth  = _depth;
            _ele.Gain = _gain;
            _ele.Tp = fTpNew;
            _ele.Tpe = fTpeNew;
            _ele.Vpe = _vpe;
            _ele.IsJudge = _isJudge;

            _ele.DataLen = _dataLen;
            _ele.FFTDataLen = _fftdatalen;
            _ele.SampleInterval = _sampleInterval;
            _ele.IsTrigger = _isTrigger;
            _ele.FMax = _fMax;
            _ele.VMax = _vMax;
            _ele.KByTrigger = _kByTrigger;
            _ele.PreriodMV = nPreriodMV;

            //清空队列
            if (_ele.lPoints != null)
            {
                _ele.lPoints.Clear();
            }
            else
            {
                _ele.lPoints = new Stack<float>();
            }

            if (_ele.rPoints != null)
            {
                _ele.rPoints.Clear();
            }
            else
            {
                _ele.rPoints = new Stack<float>();
            }

            _ele.pOrgDatas = null;
            _ele.pDatas = null;
            _ele.pFFTDatas = null;

            // Each source array must hold at least DataLen floats for the block copy; no spectrum
            // is set on the result.
            if (_resDatas1 != null)
            {
                _ele.pOrgDatas = new float[_dataLen];
                Buffer.BlockCopy(_resDatas1, 0, _ele.pOrgDatas, 0, 4 * _dataLen);
            }

            // This copy runs only when this element has a display wave, and it reads DataLen
            // floats from _resDatas2.
            if (_pdatas != null)
            {
                _ele.pDatas = new float[_dataLen];
                Buffer.BlockCopy(_resDatas2, 0, _ele.pDatas, 0, 4 * _dataLen);
            }

            _ele.IsValid = _isValid;

            return _ele;
        }

        /// <summary>
        /// 清空数据（订正使用）
        /// </summary>
        /// <remarks>订正前清空数据节点，以便重新赋值</remarks>
        public void Clear()
        {
            // Only the array and stack fields, the validity flag and the trigger ratio are reset;
            // header fields, lengths, VMax and FMax keep their values.
            _isValid = false;
            _pOrgdatas = null;
            _pdatas = null;
            _pFFTdatas = null;
            _kByTrigger = 1;

            if (lPoints != null)
            {
                _lpoints.Clear();
            }
            _lpoints = null;

            if (rPoints != null)
            {
                _rpoints.Clear();
            }
            _rpoints = null;
        }

        /// <summary>
        /// 判断数据节点不可用
        /// </summary>
        /// <returns>不可用则返回true</returns>
        public bool IsInvalid()
        {
            if (this == null)
            {
                return true;
            }
            //_isValid标识符可以直接用来判断对象是否可用
            if ((!_isValid) || (_pOrgdatas == null) || (_pdatas == null))
            {
                // If any of the three is missing, the element is invalid: a true flag with a null
                // array still counts as invalid.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 将一个数据节点的控制数据和波形数据输出到字节数组(文件输出)
        /// </summary>
        /// <param name="bytes">返回字节数组数据</param>
        /// <returns>字节数组的长度</returns>
        public int GetBytes(ref byte[] bytes)
        {
            // The caller's buffer must fit the header plus 4 bytes per sample; otherwise -1 is
            // returned and nothing is written.
            if (Buffer.ByteLength(bytes) < _segmentlength + 4 * _dataLen)
            {
                return -1;
            }
            ShareElement.memset(bytes, 0, _segmentlength);

            string sflags = GenerateNodeFlag();
            // Only the first six characters of the flag string are written; for numbers from 0 to
            // 9999 that is the mark plus five digits.
            System.Text.Encoding.ASCII.GetBytes(sflags, 0, 6, bytes, 0);

            // Offsets match those the byte constructor reads, so a written buffer parses back into
            // the same header fields.
            MyBitConvert.SingleInBytes(_depth, bytes, 6);
            MyBitConvert.Int32InBytes(_gain, bytes, 10);
            MyBitConvert.SingleInBytes(_tp, bytes, 14);
            MyBitConvert.SingleInBytes(_tpe, bytes, 18);
            MyBitConvert.SingleInBytes(_vpe, bytes, 22);
            bytes[26] = IsJudge;

            int datalen = _dataLen * 4;
            // The display wave is saved, not the original, so a file written after edits reads
            // back with the edited wave as its new original. With no display wave, the sample
            // bytes stay as the caller passed them, yet the returned length still counts them.
            if (_pdatas != null)
            {
                Buffer.BlockCopy(_pdatas, 0, bytes, _segmentlength, datalen);
            }
            return datalen + _segmentlength;
        }

        /// <summary>
        /// 对当前显示波形用复数法进行快速傅立叶变换(FFT)
        /// </summary>
        public void myComplexFFT(int RefineIndex)
        {
            // Without a display wave, the old spectrum and FMax are kept.
            if (_pdatas == null)
            {
                return;
            }

            //提高f的分辨率，RefineIndex==1时，跟原来分辨率等价
            if (_pFFTdatas != null)
            {
                _pFFTdatas = null;
            }

            // ComplexFFT gets the display wave, DataLen twice and the refine factor; it returns
            // the spectrum length and hands back the spectrum array. CalulateMainTb reads that
            // array, so it must run after this call.
            _fftdatalen = myAlgorithm.ComplexFFT(_pdatas, _dataLen, _dataLen, RefineIndex, out _pFFTdatas);
            CalulateMainTb();
        }

        /// <summary>
        /// 根据波形数据中的幅值越界点推算Tp（该方法包含一定的错误率）
        /// </summary>
        public void AutoCalculateTp()
        {
            // Converts the onset index to time and truncates it to a whole number: index 137 at
            // 0.5 µs gives 68.5, stored as 68. To gets the same value, and waves shorter than 1024
            // samples give 0.
            Tp = (int)(GetStartJumpPos() * _sampleInterval);
            To = Tp;
        }

        /// <summary>
        /// 对波形进行滤波
        /// </summary>
        /// <param name="bLowFiter">需要进行滤波的类型，true-低通滤波；false-高通滤波；</param>
        /// <param name="_pass">通频带</param>
        public void FilterAmend(bool bLowFiter, int _pass)
        {
            // Width scales the search windows with the wave length: 1024 samples give 1 and 4096
            // give 4, and shorter waves still use 1.
            int Width = _dataLen / 1024;
            Width = (Width < 1) ? 1 : Width;

            int nStart = 0;
            // The peak is sought only in the first 255×Width samples, so the wave needs at least
            // that many; 1024 samples are searched at indices 0 to 254.
            int nLen = 255 * Width;

            //滤波对数据长度有所要求
            float[] pSrc = new float[_dataLen * 2];
            float[] pDst = new float[_dataLen * 2];

            int nMaxPos = 0;
            int nMinPos = 0;
            // Because the search starts from sample 0 with nMaxPos 0, the first sample wins when
            // nothing later is larger.
            float fData = Math.Abs(_pdatas[0]);

            for (int i = nStart; i < nStart + nLen; i++)
            {
                if (Math.Abs(_pdatas[i]) > fData)
                {
                    fData = Math.Abs(_pdatas[i]);
                    nMaxPos = i;
                }
            }

            //低通滤波器有最低的波特采样频率限制
            if (bLowFiter == true && _pass < 1)
            {
                // A low-pass band below 1 is raised to 1; high-pass bands are passed through as
                // given.
                _pass = 1;
            }

            // The filter input is twice the wave length: the first quarter repeats the first
            // sample, the middle half holds the wave, and the last quarter is zero. For 1024
            // samples, slots 0 to 511 hold the first sample, 512 to 1535 the wave, and 1536 to
            // 2047 zero.
            for (int i = 0; i < _dataLen / 2; i++)
            {
                pSrc[i] = _pdatas[0];
            }

            for (int i = _dataLen / 2; i < _dataLen * 1.5; i++)
            {
                pSrc[i] = _pdatas[i - _dataLen / 2];
            }

            for (int i = (int)(_dataLen * 1.5); i < _dataLen * 2; i++)
            {
                pSrc[i] = 0;
            }

            for (int i = 0; i < _dataLen * 2; i++)
            {
                pDst[i] = 0;
            }

            if (bLowFiter == true)
            {
                // Both filters read pSrc and write pDst over the full doubled length, using the
                // sample interval and band.
                myAlgorithm.LowpassFilter(pSrc, pDst, _dataLen * 2, _sampleInterval, _pass);
            }
            else
            {
                myAlgorithm.HighpassFilter(pSrc, pDst, _dataLen * 2, _sampleInterval, _pass);
            }

            // Only the middle half, where the real wave sits, is copied back, so the padded ends
            // never reach _pdatas.
            for (int i = _dataLen / 2; i < (int)(_dataLen * 1.5); i++)
            {
                _pdatas[i - _dataLen / 2] = pDst[i];
            }

            // The filtered peak is searched within ±200×Width samples of the original peak,
            // clipped to the wave; Pos2 itself is not checked because the loop stops before it.
            int Pos1 = nMaxPos - 200 * Width;
            int Pos2 = nMaxPos + 200 * Width;

            if (Pos1 < 0)
            {
                Pos1 = 0;
            }
            if (Pos2 >= _dataLen)
            {
                Pos2 = _dataLen - 1;
            }

            // The search follows the sign of the filtered sample at the original peak index: the
            // largest value if it is non-negative, otherwise the most negative. nMinPos holds that
            // filtered peak and stays 0 if sample 0 is never beaten.
            if (_pdatas[nMaxPos] >= 0)
            {
                fData = _pdatas[0];
                for (int i = Pos1; i < Pos2; i++)
                {
                    if (_pdatas[i] > fData)
                    {
                        fData = _pdatas[i];
                        nMinPos = i;
                    }
                }
            }
            else
            {
                fData = _pdatas[0];

                for (int i = Pos1; i < Pos2; i++)
                {
                    if (_pdatas[i] < fData)
                    {
                        fData = _pdatas[i];
                        nMinPos = i;
                    }
                }
            }
            // FilterRevise shifts the filtered wave so the filtered peak lines up with the
            // original peak index again.
            FilterRevise(_pdatas, _dataLen, nMaxPos, nMinPos);
            pSrc = null;
            pDst = null;

            // The spectrum and FMax are refreshed with the display setting's refine factor after
            // the wave changes.
            myComplexFFT(App.DisplaySetting.SpectrumReIndex);
        }

        /// <summary>
        /// 计算并返回波形数据的VMax
        /// </summary>
        /// <remarks>获取的最大值附带量纲都会变化</remarks>
        /// <returns>波形数据的最大值</returns>
        public float CalculateVMax()
        {
            //置来初始化值，解决订正后VMax变化的情况
            _vMax = 0f;
            // Both values are reset before the checks, so a call with no data leaves VMax at 0 and
            // the ratio at 1.
            _kByTrigger = 1;
            if (_pdatas == null || _dataLen <= 0)
            {
                return 0.0f;
            }

            //对订正后的数据绝对值进行求最大值
            _vMax = myAlgorithm.GetAbsMaxValue(_pdatas, _dataLen);
            return _vMax;
        }

        /// <summary>
        /// 用0将节点之前或之后的波形数据处理为0
        /// </summary>
        /// <param name="_nTI">分界点位置</param>
        /// <param name="_isPre">为true时即节点之前的波形数据处理为0，false为节点之后的波形数据处理为0</param>
        public void DoZeroParse(int _nTI, bool _isPre)
        {
            // The split index must lie from 1 to DataLen - 1; otherwise nothing changes.
            if (_pdatas == null || _dataLen <= _nTI || _nTI < 1)
            {
                return;
            }

            // With _isPre the range is [0, _nTI), otherwise [_nTI, DataLen): for 1024 samples and
            // _nTI 100, that zeroes indices 0 to 99 or 100 to 1023. The original wave and the
            // stacks are untouched.
            int nStart = _isPre ? 0 : _nTI;
            int nEnd = _isPre ? _nTI : _dataLen;
            for (int i = nStart; i < nEnd; i++)
            {
                _pdatas[i] = 0;
            }
        }

        /// <summary>
        /// 波形数据上下平移
        /// </summary>
        /// <param name="_operate">平移的类型，上移或下移</param>
        /// <param name="scale">平移的比例</param>
        public void DoShiftVertical(MOVEOPERATE _operate, float scale)
        {
            if (IsInvalid())
            {
                return;
            }

            switch (_operate)
            {
                case MOVEOPERATE.WAVE_UPSIDE:
                case MOVEOPERATE.WAVE_DOWNSIDE:
                    //wave上移还是下移
                    float fcount = ((_operate == MOVEOPERATE.WAVE_UPSIDE) ? scale : (-scale)) * VMax;
                    // The step is a fraction of the stored VMax, not of a fresh maximum: scale 0.1
                    // with VMax 2.0 adds 0.2 to every sample for up and subtracts it for down.
                    // With VMax 0, nothing moves.
                    for (int i = 0; i < _dataLen; i++)
                    {
                        _pdatas[i] += fcount;
                    }
                    break;
                // Other MOVEOPERATE values leave the wave as it is.
                default:
                    break;
            }
            return;
        }


        /// <summary>
        /// 波形数据左右移动
        /// </summary>
        /// <param name="_operate">平移的类型，左移或右移</param>
        /// <param name="movecount">移动的点数</param>
        public void DoShiftHorizon(MOVEOPERATE _operate, int movecount)
        {
            if (IsInvalid())
            {
                return;
            }
            // A shift from 0 up to DataLen - 1 points is accepted; anything else returns without
            // change.
            if (movecount < 0 || movecount >= _dataLen)
            {
                return;
            }
            if (_operate == MOVEOPERATE.WAVE_LEFTSIDE)
            {
                //Stack是栈结构(LIFO)备份放进去的数据
                for (int i = 0; i < movecount; i++)
                {
                    // Cut samples go onto _lpoints in index order, so the last one cut, index
                    // movecount - 1, ends up on top.
                    _lpoints.Push(_pdatas[i]);
                }
                // Moves every sample movecount places left and repeats the last sample into the
                // freed tail.
                for (int i = 0; i < _dataLen; i++)
                {
                    if ((i + movecount) >= _dataLen)
                    {
                        _pdatas[i] = _pdatas[_dataLen - 1];
                    }
                    else
                    {
                        _pdatas[i] = _pdatas[i + movecount];
                    }
                }
                //如果右滑动存储的数据大于0，则取出一部分来补齐
                if (_rpoints.Count > 0)
                {
                    // Samples cached by earlier right shifts refill the tail from index DataLen -
                    // movecount, top of the stack first, until the stack or the tail runs out.
                    for (int i = _dataLen - movecount; i < _dataLen; i++)
                    {
                        if (0 == _rpoints.Count)
                        {
                            break;
                        }
                        _pdatas[i] = _rpoints.Pop();
                    }
                }
            }
            else
            {
                // The right shift mirrors the left one: cut samples are pushed from the end
                // backward, so index DataLen - movecount lands on top.
                for (int i = _dataLen - 1; i >= (_dataLen - movecount); i--)
                {
                    _rpoints.Push(_pdatas[i]);
                }
                // Walking from the end reads each sample before it is overwritten; the freed head
                // repeats the first sample.
                for (int i = _dataLen - 1; i >= 0; i--)
                {
                    if ((i - movecount) < 0)
                    {
                        _pdatas[i] = _pdatas[0];
                    }
                    else
                    {
                        _pdatas[i] = _pdatas[i - movecount];
                    }
                }
                if (_lpoints.Count > 0)
                {
                    // Cached left-shift samples refill the head from index movecount - 1 down to
                    // 0. With eight samples a to h, a left shift by 2 caches a, b and gives c d e
                    // f g h h h. A right shift by 2 then caches h, h, gives c c c d e f g h, and
                    // pops b, a into indices 1 and 0, which restores a to h.
                    for (int i = movecount - 1; i >= 0; i--)
                    {
                        if (0 == _lpoints.Count)
                        {
                            break;
                        }
                        _pdatas[i] = _lpoints.Pop();
                    }
                }
            }
        }

        /// <summary>
        /// 波形数据上下翻转
        /// </summary>
        public void DoReverse()
        {
            if (IsInvalid())
            {
                return;
            }

            // Only the display wave and the caches are negated; the original stays as it is.
            for (int i = 0; i < _dataLen; i++)
            {
                _pdatas[i] = -_pdatas[i];
            }

            // Cached samples are negated too, so a later shift brings them back with the same sign
            // as the flipped wave; each stack is rebuilt from the end of ToArray to keep the same
            // top.
            int lenComular = _lpoints.Count;
            if (lenComular > 0)
            {
                float[] cache = _lpoints.ToArray();
                for (int i = 0; i < lenComular; i++)
                {
                    cache[i] = -cache[i];
                }
                _lpoints.Clear();
                for (int i = 0; i < lenComular; i++)
                {
                    _lpoints.Push(cache[(lenComular - 1) - i]);
                }
                cache = null;
            }

            int rlenComular = _rpoints.Count;
            if (rlenComular > 0)
            {
                float[] cache = _rpoints.ToArray();
                for (int i = 0; i < rlenComular; i++)
                {
                    cache[i] = -cache[i];
                }
                _rpoints.Clear();
                for (int i = 0; i < rlenComular; i++)
                {
                    _rpoints.Push(cache[(rlenComular - 1) - i]);
                }
                cache = null;
            }
        }

        /// <summary>
        /// 波形数据返回原始数据
        /// </summary>
        public void Restore()
        {
            // Needs both arrays; with either one missing, nothing changes and the caches are kept.
            if (_pOrgdatas == null || _pdatas == null)
            {
                return;
            }
            // Copies DataLen samples back over the display wave, then recomputes the spectrum and
            // FMax.
            Buffer.BlockCopy(_pOrgdatas, 0, _pdatas, 0, _dataLen * 4);
            myComplexFFT(App.DisplaySetting.SpectrumReIndex);

            //清空队列
            if (_rpoints != null)
            {
                // The caches hold samples from before the restore, so they are emptied and later
                // shifts cannot bring them back.
                _rpoints.Clear();
            }
            if (_lpoints != null)
            {
                _lpoints.Clear();
            }
        }

        /// <summary>
        /// 通过地址直接返回原始波形数据
        /// </summary>
        /// <param name="origindata">返回的波形数据</param>
        public void GetOriginData(out float[] origindata)
        {
            origindata = null;
            // The result is a new array, so the caller cannot change the stored original through
            // it; it stays null when the element is invalid.
            if (IsInvalid())
            {
                return;
            }

            if (_pOrgdatas == null || _dataLen <= 0)
            {
                return;
            }

            origindata = new float[_dataLen];
            Buffer.BlockCopy(_pOrgdatas, 0, origindata, 0, _dataLen * 4);
        }

        /// <summary>
        /// 通过地址直接赋值原始波形数据
        /// </summary>
        /// <param name="origindata">输入的波形数据</param>
        /// <param name="dlen">输入波形的长度</param>
        public void SetOriginData(float[] origindata, int dlen)
        {
            // Writes into the existing original array, trimming or zero-filling to DataLen: 1000
            // samples into a 1024 array leave the last 24 at 0. Nothing happens if the original
            // array is null, since no array is allocated here.
            CopyData(origindata, dlen, _pOrgdatas, _dataLen);
        }

        /// <summary>
        /// 通过地址直接返回波形数据
        /// </summary>
        /// <param name="datas">返回的波形数据</param>
        public void GetData(out float[] datas)
        {
            datas = null;
            // Returns a new copy, or null when there is no display wave or DataLen is not
            // positive.
            if (_pdatas != null && _dataLen > 0)
            {
                datas = new float[_dataLen];
                Buffer.BlockCopy(_pdatas, 0, datas, 0, 4 * _dataLen);
            }
        }

        /// <summary>
        /// 通过地址直接赋值波形数据
        /// </summary>
        /// <param name="datas">输入的波形数据</param>
        /// <param name="len">输入波形的长度</param>
        public void SetData(float[] datas, int len)
        {
            // Same trim and zero-fill as SetOriginData, into the existing display array.
            CopyData(datas, len, _pdatas, _dataLen);
            // The spectrum is recomputed whenever the array exists or DataLen is positive;
            // myComplexFFT itself returns early when there is no display array.
            if (_pdatas != null || _dataLen > 0)
            {
                //重新赋值后，重新计算正位置FFT
                myComplexFFT(App.DisplaySetting.SpectrumReIndex);
            }

            //清空队列
            if (_rpoints != null)
            {
                // Cached shift samples belong to the replaced wave, so both stacks are emptied.
                _rpoints.Clear();
            }
            if (_lpoints != null)
            {
                _lpoints.Clear();
            }
        }

        /// <summary>
        /// 将当前数据节点的波形数据用0赋值
        /// </summary>
        public void MakeDataZero()
        {
            // All three arrays are dropped first; with DataLen 0, the element is left with no
            // arrays and its validity flag as it was.
            _pOrgdatas = null;
            _pdatas = null;
            _pFFTdatas = null;
            if (_dataLen == 0)
            {
                return;
            }

            // Otherwise the element becomes valid with original, display and spectrum arrays of
            // DataLen zeros, and FFTDataLen is set to DataLen to match.
            _isValid = true;
            _pOrgdatas = new float[_dataLen];
            _pdatas = new float[_dataLen];
            _fftdatalen = _dataLen;
            _pFFTdatas = new float[_dataLen];

            ShareElement.memset(_pOrgdatas, 0, 4 * _dataLen);
            CopyData(_pOrgdatas, _dataLen, _pdatas, _dataLen);
            CopyData(_pOrgdatas, _dataLen, _pFFTdatas, _dataLen);
        }

        /// <summary>
        /// 解析数据节点的深度标识
        /// </summary>
        /// <param name="sflags">输入的标识字符</param>
        /// <returns>解析成功返回true</returns>
        private bool ParseNodeFlag(string sflags)
        {
            // The mark is stored before it is checked, so a rejected flag still changes DeepFlag.
            _deepFlag = sflags[0];
            if (_deepFlag < 'A' || _deepFlag > 'Z')
            {
                return false;
            }

            // The five characters after the mark are the number: "D00012" gives 'D' and 12.
            string sNum = sflags.Substring(1, 5);
            // All zeros are matched directly and give 0 before leading zeros are trimmed below.
            if (sNum.CompareTo("00000") == 0)
            {
                _deepNum = 0;
                return true;
            }

            sNum = sNum.TrimStart('0');
            int tmp;
            // Anything that int.TryParse rejects after trimming, such as a letter among the
            // digits, fails the parse.
            if (int.TryParse(sNum, out tmp))
            {
                _deepNum = tmp;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 构造数据节点的深度标识
        /// </summary>
        /// <returns>深度标识</returns>
        private string GenerateNodeFlag()
        {
            string sdeepflag = _deepFlag.ToString();
            string sdeepnum = "";

            //根据标识符设定参考的字符串位数
            if (_deepNum < 10)
            {
                // Pads the number to five digits: 7 gives "00007" and 1234 gives "01234". Numbers
                // of 10000 and above are written as they are, and negative numbers fall in this
                // first branch, so -1 becomes "0000-1".
                sdeepnum = "0000" + _deepNum;
            }
            else if (_deepNum >= 10 && _deepNum < 100)
            {
                sdeepnum = "000" + _deepNum;
            }
            else if (_deepNum >= 100 && _deepNum < 1000)
            {
                sdeepnum = "00" + _deepNum;
            }
            else if (_deepNum >= 1000 && _deepNum < 10000)
            {
                sdeepnum = "0" + _deepNum;
            }
            else
            {
                sdeepnum = _deepNum.ToString();
            }
            return sdeepflag + sdeepnum;
        }

        /// <summary>
        /// 计算当前波形数据的主频率
        /// </summary>
        private void CalulateMainTb()
        {
            // Starts at 2 and keeps that value when the sample interval is 0.
            _fMax = 2;
            if (_sampleInterval == 0)
            {
                return;
            }
            // Sampling rate in Hz, from the interval in microseconds.
            float fs = 1e6f / _sampleInterval;

            //默认主频点为计算出来的主频点
            _fMax = (int)((fs / 80000) + 0.5);

            // At this point FMax holds fs / 80000 rounded to nearest: at 1 µs, 1,000,000 / 80000 =
            // 12.5, plus 0.5 gives 13. That value stays when there is no spectrum.
            if (_pFFTdatas == null)
            {
                return;
            }

            // The spectrum length is taken from the array itself, not from FFTDataLen.
            int nlen = Buffer.ByteLength(_pFFTdatas) / 4;
            if (nlen == 0)
            {
                return;
            }

            //求正数位最大的点。
            float fTmp = _pFFTdatas[0];
            // Only the first half of the spectrum is searched for its largest value, with bin 0 as
            // the starting guess.
            int nPos = 0;
            for (int i = 0; i < nlen / 2; i++)
            {
                if (fTmp < _pFFTdatas[i])
                {
                    fTmp = _pFFTdatas[i];
                    nPos = i;
                }
            }

            // A peak at a non-zero bin converts to frequency as bin × fs / FFTDataLen, truncated:
            // bin 40 of 2048 at 1,000,000 Hz gives 488.28 × 40 = 19531. A peak at bin 0 falls back
            // to the rounded default.
            if (0 != nPos)
            {
                _fMax = (int)((fs / _fftdatalen) * nPos);
            }
            else
            {
                _fMax = (int)((fs / 80000) + 0.5);
            }
        }

        /// <summary>
        /// 推算波形数据的Tp
        /// </summary>
        /// <returns>推算的Tp值</returns>
        private int GetStartJumpPos()
        {
            // Waves that are missing or shorter than 1024 samples give 0.
            if (_pdatas == null || _dataLen < 1024)
            {
                return 0;
            }

            // fMaxVaule is whatever myAlgorithm.GetMaxValue returns for the display wave; the
            // tests below compare it with absolute sample values.
            float fMaxVaule = myAlgorithm.GetMaxValue(_pdatas, _dataLen);
            float datafY = 0f;
            int Pos = 0;
            // Finds the first sample whose absolute value lies strictly between half and two
            // thirds of that maximum and records its rise from the previous sample; with a maximum
            // of 1.2, the band is 0.6 to 0.8. If no sample qualifies, Pos stays 0 and the backward
            // walk below does not run.
            for (int i = 0; i < _dataLen; i++)
            {
                if (fMaxVaule / 2 < Math.Abs(_pdatas[i]) && fMaxVaule / 1.5 > Math.Abs(_pdatas[i]))
                {
                    datafY = Math.Abs(_pdatas[i]) - (i > 0 ? Math.Abs(_pdatas[i - 1]) : 0f);
                    Pos = i;
                    break;
                }
            }
            // Walks back toward the start from that point, capped at DataLen - 2 so i + 1 stays
            // inside. It stops at the first sample below a fifteenth of the maximum. It also stops
            // where three things hold at once: the rise into the sample is under the rise out of
            // it divided by 2.5, the rise out is at most a third of the recorded rise, and the
            // sample is under a sixth of the maximum. A result of 0 means no onset was found.
            for (int i = Math.Min(Pos, _dataLen - 2); i > 0; i--)
            {
                //寻找合适的Tp的值
                if ((Math.Abs(_pdatas[i]) - Math.Abs(_pdatas[i - 1]) < (Math.Abs(_pdatas[i + 1]) - Math.Abs(_pdatas[i])) / 2.5 && (Math.Abs(_pdatas[i + 1]) - Math.Abs(_pdatas[i])) <= (datafY / 3) && Math.Abs(_pdatas[i]) < fMaxVaule / 6) || Math.Abs(_pdatas[i]) < fMaxVaule / 15)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// 根据波形数据的幅值矫正滤波点（解决数据滤波时点数越界的问题）
        /// </summary>
        /// <param name="data">需要矫正的数据</param>
        /// <param name="dataLen">矫正的长度</param>
        /// <param name="MaxPoint1">源-最大点</param>
        /// <param name="MaxPoint2">滤波-最大点</param>
        private void FilterRevise(float[] data, int dataLen, int MaxPoint1, int MaxPoint2)
        {
            // Shifts of more than 200 samples in either direction are not applied, whatever Width
            // was used for the search.
            if (Math.Abs(MaxPoint1 - MaxPoint2) > 200)
            {
                return;
            }

            // A positive difference means the filtered peak sits later, so the data moves left:
            // for peaks at 300 and 310, every sample moves 10 places left and the last 10 repeat
            // the final value.
            int pointDiff = MaxPoint2 - MaxPoint1;

            if (pointDiff > 0)
            {
                for (int i = 0; i < dataLen - pointDiff; i++)
                {
                    data[i] = data[i + pointDiff];
                }
                for (int i = dataLen - pointDiff; i < dataLen; i++)
                {
                    data[i] = data[dataLen - 1];
                }
            }
            else if (pointDiff < 0)
            {
                // A negative difference moves the data right by its size, walking from the end so
                // each source is read before it is overwritten; indices 0 to pointDiff then repeat
                // data[0].
                pointDiff = -pointDiff;
                for (int i = dataLen - 1; i > pointDiff; i--)
                {
                    data[i] = data[i - pointDiff];
                }
                for (int i = pointDiff; i >= 0; i--)
                {
                    data[i] = data[0];
                }
            }
        }

        /// <summary>
        /// 两个波形数据相互拷贝(内部方法，外部数据安全性检查不高)
        /// </summary>
        /// <param name="srcDatas">拷贝的数据</param>
        /// <param name="srcLen">被拷贝的数据长度</param>
        /// <param name="dstDatas">拷贝目标数据</param>
        /// <param name="dstLen">拷贝长度</param>
        private void CopyData(float[] srcDatas, int srcLen, float[] dstDatas, int dstLen)
        {
            // Any null array or non-positive length makes it do nothing; no array is allocated
            // here, so the target must already exist.
            if (srcDatas == null || srcLen <= 0 || dstDatas == null || dstLen <= 0)
            {
                return;
            }
            int copyLen = Math.Min(srcLen, dstLen);  //取源长度和目标长度中较小的值
            Buffer.BlockCopy(srcDatas, 0, dstDatas, 0, 4 * copyLen);

            //将dstDatas补齐为目标长度
            if (copyLen < dstLen)
            {
                // Slots from copyLen up to dstLen are set to 0.
                for (int i = copyLen; i < dstLen; i++)
                {
                    dstDatas[i] = 0;
                }
            }
        }

        /// <summary>
        /// 判断数据节点的波形数据是否为0
        /// </summary>
        /// <returns>是返回true，否返回false</returns>
        private bool IsAllZero()
        {
            // With no length or no original array, the wave counts as all zero.
            if (_dataLen == 0 || _pOrgdatas == null)
            {
                return true;
            }

            // Tests the original wave sample by sample with MyMath.Equal against 0; the first
            // sample that differs ends the scan.
            for (int i = 0; i < _dataLen; i++)
            {
                if (!SOLVEZA.Control.Utility.MyMath.Equal(_pOrgdatas[i], 0))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region IComparable<DataElement> Members

        /// <summary>
        /// 比较两个数据节点
        /// </summary>
        /// <param name="other">要比较的数据节点</param>
        /// <returns>前面的节点深度小于其他的节点，则返回-1；Equals方法返回true，则返回0；否则返回1</returns>
        public int CompareTo(DataElement other)
        {
            // Depths that myAlgorithm.DeepEqual treats as equal give 0; otherwise the shallower
            // element sorts first. DeepNum is not consulted here, unlike in the > operator.
            if (Equals(other))
            {
                return 0;
            }

            // These tests use the overloaded != operator; with a null other, Equals fails and this
            // branch is skipped, so 0 is returned.
            if (this != null && other != null)
            {
                return other.Depth > Depth ? (-1) : 1;
            }
            return 0;
        }

        #endregion

        #region 静态方法

        public override bool Equals(object obj)
        {
            // Anything that is not a DataElement is unequal; otherwise the typed overload compares
            // depths.
            if (obj == null)
            {
                return false;
            }
            DataElement ele = obj as DataElement;
            if (ele == null)
            {
                return false;
            }
            return Equals(ele);
        }

        /// <summary>
        /// 比较两个数据节点的对象是否相等
        /// </summary>
        /// <param name="DataEle">要比较的节点</param>
        /// <returns>相等则为true，不等则为false</returns>
        public bool Equals(DataElement DataEle)
        {
            if (DataEle == null)
            {
                return false;
            }
            // Equality is by depth alone through myAlgorithm.DeepEqual; mark, number and wave are
            // ignored.
            return myAlgorithm.DeepEqual(Depth, DataEle.Depth);
        }

        #endregion

        #region IComparable<DataElement> 成员

        /// <summary>
        /// 比较两个数据节点
        /// </summary>
        /// <param name="other">要比较的数据节点</param>
        /// <returns>前面的节点深度小于其他的节点，则返回-1；Equals方法返回true，则返回0；否则返回1</returns>
        int IComparable<DataElement>.CompareTo(DataElement other)
        {
            // Same logic as the public CompareTo; callers that go through the
            // IComparable<DataElement> interface, such as default sorting, reach this one.
            if (Equals(other))
            {
                return 0;
            }
            if (this != null && other != null)
            {
                return other.Depth > Depth ? (-1) : 1;
            }
            return 0;
        }
        #endregion

        #region  重载 操作符

        /// <summary>
        /// A null left side is never greater, and a non-null left side is always greater than null.
        /// Otherwise the deeper element is greater, and at equal depth the higher DeepNum wins.
        /// </summary>
        public static bool operator >(DataElement _ele1, DataElement _ele2)
        {
            if (_ele1 == null)
            {
                return false;
            }
            if (_ele2 == null)
            {
                return true;
            }

            return ((_ele1.Depth > _ele2.Depth) ||
            ((myAlgorithm.DeepEqual(_ele1.Depth, _ele2.Depth)) &&
                     (_ele1.DeepNum > _ele2.DeepNum)));
        }

        public static bool operator <(DataElement _ele1, DataElement _ele2)
        {
            // Defined as not greater, so two elements with the same depth and DeepNum give true
            // for <, and a null left side always gives true.
            return !(_ele1 > _ele2);
        }

        public static bool operator ==(DataElement _ele1, DataElement _ele2)
        {
            // Casting to Object keeps these null tests from calling this operator again. Two nulls
            // are equal, and one null is not. Two elements are equal when DeepEqual accepts their
            // depths, even if they are different objects.
            if ((Object)_ele1 == null && (Object)_ele2 == null)
            {
                return true;
            }
            if ((Object)_ele1 == null || (Object)_ele2 == null)
            {
                return false;
            }

            return myAlgorithm.DeepEqual(_ele1.Depth, _ele2.Depth);
        }

        public static bool operator !=(DataElement _ele1, DataElement _ele2)
        {
            return !(_ele1 == _ele2);
        }

        public override int GetHashCode()
        {
            // Returns the default object hash, which is not derived from Depth.
            return base.GetHashCode();
        }

        #endregion
    }
}
