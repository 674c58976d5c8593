/*
 * Stores the time-axis range and the stretch/compress gear state of an analysed image, and
 * converts them to and from a byte segment. The segment is 100 bytes long, but only the first 16
 * are used. Min and max times are floats at offsets 0 and 4, and the gear count and current gear
 * index are Int32 values at 8 and 12. Initialized reads the fields only when the version string
 * passes CanReadedDatas. GetBytes writes the same layout that Initialized reads. GetStretchScale
 * looks up a factor in App.StretchCompressGrear from the gear count and the index.
 */
using System;

namespace SOLVEZA.Model.Entity
{
    public class AnalyzedParameters : IParameterSegment
    {
        private const int _segmentlength = 100;
        private float _fMinimumTime = 0;
        private float _fMaximumTime = 100;   //存储当前时间轴范围，用于记录初始化时的时间轴，【显示 -> 全部】可以恢复

        /// <summary>
        /// This is the number of gears. It decides the range of valid values for _nCurGrearI and
        /// the table row used by GetStretchScale.
        /// </summary>
        private int _nStretchCompressGrear = 5;  //控制移动幅度
        private int _nCurGrearI = 0;  //当前档位
        #region Public Properties
        public float MinimumTime
        {
            get
            {
                return _fMinimumTime;
            }
            set
            {
                _fMinimumTime = value;
            }
        }
        public float MaximumTime
        {
            get
            {
                return _fMaximumTime;
            }
            set
            {
                _fMaximumTime = value;
            }
        }
        public int StretchCompressGrear
        {
            get { return _nStretchCompressGrear;}
            set
            {
                // The index is reset only on a real change. Assigning the same count keeps the
                // current gear.
                if (_nStretchCompressGrear != value)
                {
                    _nStretchCompressGrear = value;
                    _nCurGrearI = 0;  //此时需要重置index、
                }
            }
        }
        public int CurGrearI
        {
            get { return _nCurGrearI; }
            set { _nCurGrearI = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 根据传入的字节流信息初始化扩幅压缩参数，此时表示分析了图像。
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public bool Initialized(byte[] bytes, string strVersion)
        {
            //此时strVersion 类似于5.0.0.0、5.0.1.0等
            if (!CanReadedDatas(strVersion))
            {
                // On a version rejection, or on a buffer shorter than 100 bytes, false is returned
                // and no field is changed.
                return false;  //此时无法读取，直接初始化即可
            }
               if (System.Buffer.ByteLength(bytes) < _segmentlength)
                return false;
            _fMinimumTime = BitConverter.ToSingle(bytes, 0);
            _fMaximumTime = BitConverter.ToSingle(bytes, 4);
            _nStretchCompressGrear = BitConverter.ToInt32(bytes, 8);
            _nCurGrearI = BitConverter.ToInt32(bytes, 12);
            return true;
        }
        public bool GetBytes(ref byte[] bytes)
        {
            if (System.Buffer.ByteLength(bytes) < _segmentlength)
                return false;
            // The first 100 bytes are passed to ShareElement.memset before the four fields are
            // written, so the bytes from 16 to 99 get the same treatment on every call.
            ShareElement.memset(bytes, 0, _segmentlength);
            MyBitConvert.SingleInBytes(_fMinimumTime, bytes, 0);
            MyBitConvert.SingleInBytes(_fMaximumTime, bytes, 4);
            MyBitConvert.Int32InBytes(_nStretchCompressGrear, bytes, 8);
            MyBitConvert.Int32InBytes(_nCurGrearI, bytes, 12);
            return true;
        }

        public void SetDefault()
        {
            // SetDefault does not touch _fMaximumTime, so it keeps its current value.
            _nStretchCompressGrear = App.CurMaxStretchGrear;  //目前配置文件中的最大档位
            _nCurGrearI = 0;
            _fMinimumTime = 0;
        }
        /// <summary>
        /// 判断是否可以获取到字节流
        /// </summary>
        /// <param name="strVersion"></param>
        /// <returns></returns>
        public bool CanReadedDatas(string strVersion)
        {
            // Only strings beginning with "5." pass. The comparison with "5.0.0" is exact, so it
            // rejects that string alone.
            if (!strVersion.StartsWith("5."))
                return false;
            if (strVersion == "5.0.0")
                return false;  //5.0.0不能读取
            return true;
        }
        public float GetStretchScale()
        {
            // Gear counts from 2 to 5 map to table rows 0 to 3, and index values from 0 to 4 map
            // to columns. Anything outside that range gives a scale of 1. For example, count 5
            // with index 3 reads App.StretchCompressGrear[3, 3].
            if (2 > _nStretchCompressGrear || 5 < _nStretchCompressGrear)
                return 1;
            if (0 > _nCurGrearI || 5 <= _nCurGrearI)
                return 1;
            return App.StretchCompressGrear[_nStretchCompressGrear - 2, _nCurGrearI];
        }
        /// <summary>
        /// Compress needs the index to be above 0.
        /// </summary>
        public bool CanExecuteCompress()
        {
            //软件启动后，图像打开但未分析就无法扩幅
            if (_nCurGrearI > 0)
                return true;
            return false;
        }
        public bool CanExecuteStretch()
        {
            // Stretch needs the index to be below count - 1. With 5 gears, that allows indices 0
            // to 3.
            if (_nCurGrearI < _nStretchCompressGrear - 1)
                return true;
            return false;
        }

        public float TimeRange
        {
            get
            {
                return Math.Abs(_fMaximumTime - _fMinimumTime);
            }
        }


        #endregion
    }
}
