/*
 * Loads and saves one test data file. The file holds a 40-byte version text, a 60-byte table of
 * section offsets and three tagged sections: SYCS with the profile count, sample interval and
 * samples per trace, DTCS with one flag per profile, and SYSJ with the trace blocks that become
 * DataElement objects. Open checks each header against the file length and the 40000-byte work
 * buffer, and shows any failure in a message box and returns false. Save writes zeros in place of
 * the offset table first and overwrites it once the section positions are known. Close and clear
 * empty the element list that the indexer and DataEleCount read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;

namespace SOLVEZA
{
    //单孔测试数据文件
    public class SingleNodeFile
    {
        /// <summary>
        /// Size of the work buffer reused for every read and write; Open rejects any block length
        /// above it.
        /// </summary>
        private static readonly int MAXBYTES = 40000;

        private int _profileCount = 0; 
        private float _sampleInterval = (float)1.0;    //ms
        private int _sampleDataLen = 0;
        /// <summary>
        /// Read from SYSJ; Open expects node count times profile count trace blocks.
        /// </summary>
        private int _nodeCount = 1;//默认一个节点
        /// <summary>
        /// Replaced by Open with one entry per profile.
        /// </summary>
        private char[] _profileFlags = new char[4]; //传感器数

        /// <summary>
        /// 数据序列
        /// </summary>
        private List<DataElement> _dataEles = new List<DataElement>();

        

        #region properties
        public string VersionStr
        {
            set;
            get;
        }
        public int ProfileCount
        {
            set { _profileCount = value; }
            get { return _profileCount; }
        }
        public float SampleInterval
        {
            set { _sampleInterval = value; }
            get { return _sampleInterval; }
        }
        public int SampleDataLen
        {
            set { _sampleDataLen = value; }
            get { return _sampleDataLen; }
        }
        public char[] ProfileFlags
        {
            set { _profileFlags = value; }
            get { return _profileFlags; }
        }

        public List<DataElement> DataEles
        {
            set { _dataEles = value; }
            get { return _dataEles; }
        }
        /// <summary>
        /// Zero after Close, which sets the list to null.
        /// </summary>
        public int DataEleCount
        {
            get
            {
                if (_dataEles == null)
                    return 0;
                return _dataEles.Count;
            }
        }
        #endregion

        #region Fileoperate
        //打开文件
        public bool
        Open(string filepath)
        {
            byte[] buffer = null;
            int[] segments = null;
            FileStream stream = null;
            bool bRst = true;
            try
            {
                stream = new FileStream(filepath, FileMode.Open, FileAccess.Read);

                if (stream == null)
                {
                    return false;
                }
                buffer = new byte[MAXBYTES];
                segments = new int[15];
                // Empties the list before parsing, so no elements of an earlier file remain.
                clear();
                //现在文件前40个字节会记录版本号信息
                int blockLen = 0;
                ShareElement.memset(buffer, 0, 40);
                stream.Read(buffer, 0, 40);
                FileVersion _version = new FileVersion();

                if (!(_version.ParseFileVersion(buffer, 40)))
                {
                    throw new MyFileException(PSTException.OPENFILE_FAIL);
                }

                //读取后面60个字节记录文件
                stream.Read(buffer, 0, 60);
                // The 60 bytes are copied raw into the 15 ints, in the machine's byte order, and
                // Save stores them the same way; only the first three offsets are used.
                System.Buffer.BlockCopy(buffer, 0, segments, 0, 60);
                // Offsets must start at 100 or later and rise by at least 4 each.
                if (!IsSegmentVaild(segments, 3))
                {
                    throw new MyFileException(PSTException.OPENFILE_FAIL);
                }

                //读取SCS文本
                stream.Seek(segments[0], SeekOrigin.Begin);
                ShareElement.memset(buffer, 0, 127);
                // The SYCS block is read as a fixed 127 bytes, the size Save writes.
                stream.Read(buffer, 0, 127);
                if (!(buffer[0] == 'S' && buffer[1] == 'Y' && buffer[2] == 'C' && buffer[3] == 'S'))
                {
                    throw new MyFileException(PSTException.OPENFILE_FAIL);
                }

                _profileCount = BitConverter.ToInt32(buffer, 4);   //采集剖面数
                // The count must be positive and no larger than the file's length in bytes.
                if (_profileCount <= 0 || _profileCount > stream.Length)
                {
                    throw new MyFileException(PSTException.OPENFILE_FAIL);
                }
                // Sized from the header so each DTCS flag has a slot.
                _profileFlags = new char[_profileCount];    //给传感器数组正确的大小


                _sampleInterval = BitConverter.ToSingle(buffer, 8); //采样间隔
                _sampleDataLen = BitConverter.ToInt32(buffer, 12);  //域中总点数
                
                //读取DTCS文本
                stream.Seek(segments[1], SeekOrigin.Begin);
                ShareElement.memset(buffer, 0, 12);
                stream.Read(buffer, 0, 12);
                if (!(buffer[0] == 'D' && buffer[1] == 'T' && buffer[2] == 'C' && buffer[3] == 'S'))
                {
                    throw new MyFileException(PSTException.OPENFILE_FAIL);
                }
                //剖面数
                var filePfileCount = BitConverter.ToInt32(buffer, 4);
                // DTCS may list fewer profiles than SYCS but never more, which keeps the flag loop
                // inside _profileFlags.
                if (filePfileCount > _profileCount)
                {
                    throw new MyFileException(PSTException.OPENFILE_FAIL);
                }
                blockLen = BitConverter.ToInt32(buffer, 8);    //记录剖面数据块尺寸
                // Each block must fit into the work buffer.
                if (blockLen <= 0 || blockLen > buffer.Length)
                {
                    throw new MyFileException(PSTException.OPENFILE_FAIL);
                }
                //读取剖面传感器记录节点
                for (int i = 0; i < filePfileCount; i++)
                {
                    ShareElement.memset(buffer, 0, blockLen);
                    stream.Read(buffer, 0, blockLen);
                    // The flag is read as the first two bytes of each block, a UTF-16 char; Save
                    // writes one byte and leaves the next byte zero.
                    _profileFlags[i] = BitConverter.ToChar(buffer, 0);
                }

                //读取SYSJ文本
                stream.Seek(segments[2], SeekOrigin.Begin);
                ShareElement.memset(buffer, 0, 12);
                stream.Read(buffer, 0, 12);
                if (!(buffer[0] == 'S' && buffer[1] == 'Y' && buffer[2] == 'S' && buffer[3] == 'J'))
                {
                    throw new MyFileException(PSTException.OPENFILE_FAIL);
                }

                //节点数
                _nodeCount = BitConverter.ToInt32(buffer, 4);
                blockLen = BitConverter.ToInt32(buffer, 8);
                if (blockLen <= 0 || blockLen > buffer.Length)
                {
                    throw new MyFileException(PSTException.OPENFILE_FAIL);
                }

                // Computed as long so the product cannot overflow int; 10 nodes and 3 profiles
                // expect 30 blocks, and a read shorter than one block ends the loop with the
                // elements read so far.
                long eleCounts = (long)_nodeCount * _profileCount;
                for (long i = 0; i < eleCounts; ++i)
                {
                    ShareElement.memset(buffer, 0, blockLen);
                    if (stream.Read(buffer, 0, blockLen) != blockLen)
                        break;
                    DataEles.Add(new DataElement(buffer, _sampleInterval, _sampleDataLen));
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the format checks above, ends here: the message is
                // shown and false is returned.
                myMessageBox.Show(ex.Message);
                bRst = false;
            }
            // Closed on both the success and the failure path.
            if (stream != null)
                stream.Close();

            segments = null;
            buffer = null;
            return bRst;
        }
        //保存文件
        public bool Save(string filepath)
        {
            // Nothing is written without a version text.
            if (string.IsNullOrEmpty(VersionStr))
                return false;

            FileStream stream = new FileStream(filepath, FileMode.OpenOrCreate, FileAccess.Write);
            if (stream == null)
            {
                return false;
            }
            var buffer = new Byte[MAXBYTES];
            var segments = new int[15];
            int bytesCount = 0, blockSize = 0;
            //40个字节的版本
            ShareElement.memset(buffer, 0, 40);
            // The version text is UTF-8 encoded over a zeroed area, and only the first 40 bytes go
            // to the file.
            System.Text.Encoding.UTF8.GetBytes(VersionStr, 0, VersionStr.Length,buffer, 0);
            stream.Write(buffer, 0, 40);

            //分段索引区域占60个字节
            ShareElement.memset(buffer, 0, 60);
            // Zeros stand in for the table until the real offsets are written back at the end.
            stream.Write(buffer, 0, 60);

            //写SYCS分段数据
            segments[0] = (int)stream.Position;
            // SYCS begins at byte 100, right after the version and the table; it is always 127
            // bytes, with the count, the interval and the sample length at offsets 4, 8 and 12.
            bytesCount = (127); //固定大小
            ShareElement.memset(buffer, 0, bytesCount);
            
            buffer[0] = (byte)'S'; buffer[1] = (byte)'Y'; buffer[2] = (byte)'C'; buffer[3] = (byte)'S';

            MyBitConvert.Int32InBytes(_profileCount, buffer, 4);    //剖面数
            MyBitConvert.SingleInBytes(_sampleInterval, buffer, 8);    //采样间隔 
            MyBitConvert.Int32InBytes(_sampleDataLen, buffer, 12);    //每剖面采样点数 
            
            //写入文件
            stream.Write(buffer, 0, bytesCount);

            //写DTCS分段数据 
            segments[1] = (int)stream.Position;
            // A 12-byte header plus 65 bytes per profile, with the flag in each block's first
            // byte: 4 profiles give 272 bytes, so SYSJ starts at 100 + 127 + 272 = 499.
            bytesCount = 12 + (_profileCount * 65);
            ShareElement.memset(buffer, 0, bytesCount);

            buffer[0] = (byte)'D'; buffer[1] = (byte)'T'; buffer[2] = (byte)'C'; buffer[3] = (byte)'S';
            //剖面数
            MyBitConvert.Int32InBytes(_profileCount, buffer, 4); 
            blockSize = 65;       //记录剖面数据块尺寸
            MyBitConvert.Int32InBytes(blockSize, buffer, 8); 
            for (int index = 0; index < _profileCount; index++)
            {
                buffer[12 + index * blockSize] = (byte)_profileFlags[index];
            }
            //写入文件
            stream.Write(buffer, 0, bytesCount);


            //写SYSJ分段数据
            segments[2] = (int)stream.Position;
            ShareElement.memset(buffer, 0, 12);
            buffer[0] = (byte)'S'; buffer[1] = (byte)'Y'; buffer[2] = (byte)'S'; buffer[3] = (byte)'J';
          
            //节点数
            MyBitConvert.Int32InBytes(_nodeCount,buffer, 4);

            //每一条数据块尺寸
            blockSize = 90 + 4 * _sampleDataLen;
            // Each trace block is 90 bytes plus 4 per sample, so 1024 samples give 4186 bytes.
            MyBitConvert.Int32InBytes(blockSize, buffer, 8); 
          

            stream.Write(buffer, 0, 12);
            //数据体个数
            for (int i = 0; i < _dataEles.Count; ++i)
            {
                ShareElement.memset(buffer, 0, blockSize);
                // An element whose GetBytes returns any other length is not written.
                if (_dataEles[i].GetBytes(ref buffer) == blockSize)
                {
                    stream.Write(buffer, 0, blockSize);
                }
            }

            // Returns to the table at byte 40 to store the section offsets, which are known by
            // now.
            stream.Seek(40, System.IO.SeekOrigin.Begin);
            Buffer.BlockCopy(segments, 0, buffer, 0, 60);
            stream.Write(buffer, 0, 60);

            buffer = null;
            segments = null;
            stream.Close();

            buffer = null;

            return true;

        }
        public void Close()
        {
            clear();
            // After Close the indexer returns null and DataEleCount returns 0, until Open rebuilds
            // the list through clear.
            _dataEles = null;
        }

        public bool IsSimilarWithCurrent(float _curInterval,
            int _curSampleLen, int _curProfileCount)
        {
            // Exact comparison of all three values, including the float interval.
            if (_curInterval != _sampleInterval || _curSampleLen != _sampleDataLen || _curProfileCount != _profileCount)
                return false;
            return true;
        }

        /// <summary>
        /// 按索引访问域
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public DataElement this[int index]
        {
            get
            {
                // An index out of range returns null instead of throwing.
                if (index < 0 || index >= DataEleCount)
                    return null;
                return _dataEles[index];
            }
        }
        #endregion

        #region Function
        //清除内容
        private void clear()
        {
            _profileFlags = null;
            // A null list, as after Close, is recreated.
            if (_dataEles != null)
            {
                for (int i = 0; i < _dataEles.Count; ++i)
                    _dataEles[i] = null;
                _dataEles.Clear();
            }
            else
                _dataEles = new List<DataElement>();
        }

        private bool IsSegmentVaild(int[] _segments, int len)
        {
            if (_segments == null)
                return false;
            // The version text and the table take the first 100 bytes.
            if (_segments[0] < 100)//第一阶段起码是100字节以上
                return false;

            for (int i = 1; i < len; i++)
            {
                // Each offset must lie at least 4 bytes past the one before, room for a tag:
                // offsets 100, 227, 499 pass, while 100, 102 fail.
                if (_segments[i] < _segments[i - 1] + 4)
                    return false;
            }

            return true;
        }
        #endregion
    }
}
