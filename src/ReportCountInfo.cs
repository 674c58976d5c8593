/*
 * Collects per-pile summary figures for a statistics report by parsing the binary .pst file behind
 * every checked export item. sCountInfo holds one pile's values. ReportCountInfo.PrepareData runs
 * the base preparation, then calls GetCountInfoFromFile for each checked item in list order and
 * appends each successful parse to CountInfoLst, which the caller reads afterwards. The parser
 * uses an offset table near the start of the file to jump between sections and checks a marker at
 * each one. It reports failure through its return value rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.IO;
namespace SOLVEZA
{
    /// <summary>
    /// Holds one pile's figures as read from a .pst file. Because this is a struct, Add stores a
    /// copy, so later changes to a local variable do not reach CountInfoLst.
    /// </summary>
    public struct sCountInfo
    {
        #region 外部变量
        /// <summary>
        /// 测试桩长
        /// </summary>
        public float PileLength { set; get; }
        /// <summary>
        /// 测试桩长(修正)
        /// </summary>
        public float ModifyPL { set; get; }
        /// <summary>
        /// 桩性质
        /// </summary>
        public int PileShapeI { set; get; }
        /// <summary>
        /// 桩径
        /// </summary>
        public int Diameter { set; get; }
        /// <summary>
        /// 设计长度
        /// </summary>
        public int Length { set; get; }
        /// <summary>
        /// 设计宽度
        /// </summary>
        public int Width { set; get; }
        /// <summary>
        /// 波速
        /// </summary>
        public float Velocity { set; get; }
        /// <summary>
        /// 桩身完整性(暂不用)
        /// </summary>
        public int IntergrityI { set; get; }
        /// <summary>
        /// 桩身完整性类别
        /// </summary>
        public int LevelI { set; get; }
        /// <summary>
        /// 表层波速
        /// </summary>
        public float BLVelocity { set; get; }
        /// <summary>
        /// 混凝土强度等级
        /// </summary>
        public int Concrete { set; get; }
        /// <summary>
        /// 桩号
        /// </summary>
        public string BoltNumber { set; get; }
        /// <summary>
        /// 测试日期
        /// </summary>
        public string TestDate { set; get; }
        /// <summary>
        /// 施工日期
        /// </summary>
        public string ContructDate { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { set; get; }
        /// <summary>
        /// 桩身评定
        /// </summary>
        public string Description { set; get; }
        #endregion
    }
    public class ReportCountInfo : ReportBuilder
    {
        #region 构造函数和析构函数
        public ReportCountInfo(List<ExportListItem> _exportItems) : base(_exportItems)
        {
            // The list starts empty and is filled only by PrepareData. Nothing in this class
            // clears it between calls, and ReportView creates a new builder for each statistics
            // export.
            _countInfoLst = new List<sCountInfo>();
        }
        /// <summary>
        /// 析构函数
        /// </summary>
        ~ReportCountInfo()
        {
            Dispose(false);
        }
        #endregion
        #region 函数
        public override bool PrepareData(ReportCarrierTypes carrierType)
        {
            // The base preparation runs before the empty-list check, so the image folder is
            // created or emptied even when there is nothing to export.
            base.PrepareData(carrierType);
            #region 验证检查
            if (ExportItems == null || ExportItems.Count <= 0)
            {
                return false;
            }
            #endregion
            // res becomes true as soon as one file parses. For example, three checked items where
            // only the second parses give true with one entry. Unchecked items are skipped without
            // opening their files.
            bool res = false;
            sCountInfo aInfo;
            for (int i = 0; i < ExportItems.Count; i++)
            {
                if (ExportItems[i].IsChecked && GetCountInfoFromFile(ExportItems[i].FilePath, out aInfo))
                {
                    res = true;
                    CountInfoLst.Add(aInfo);
                }
            }
            return res;
        }
        /// <summary>
        /// 从相应的.pst文件获取统计数据
        /// </summary>
        /// <param name="path"></param>
        /// <param name="aInfo"></param>
        /// <returns></returns>
        protected bool GetCountInfoFromFile(String path, out sCountInfo aInfo)
        {
            // aInfo gets a default value first so the out parameter is set on every return path;
            // PrepareData adds it only on a true result.
            aInfo = new sCountInfo();
            // 文件不存在
            if (!File.Exists(path) || (!path.EndsWith(".pst") && !path.EndsWith(".PST")))
            {
                // Only the exact suffixes .pst and .PST pass this check; a mixed-case suffix such
                // as .Pst is rejected before the file is opened.
                return false;
            }
            byte[] _buffer = null;
            int[] _doffset = null;
            bool result = true;
            try
            {
                // Each format mismatch below throws a bare Exception, which the catch turns into a
                // false result, so any failed check aborts the whole parse.
                FileStream myFileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                if (myFileStream == null)
                {
                    throw new Exception();
                }

                ///读取头信息
                _buffer = new byte[2048];
                ///首标志
                ShareElement.memset(_buffer, 0, 40);
                // The first 40 bytes are decoded as UTF-8 and must begin with the IXREMEX-PST
                // signature.
                myFileStream.Read(_buffer, 0, 40);
                if (System.Text.Encoding.UTF8.GetString(_buffer, 0, 40).StartsWith("IXREMEX-PST") == false)
                {
                    myFileStream.Close();
                    throw new Exception();
                }
                ///偏移表
                _doffset = new int[20];
                ShareElement.memset(_buffer, 0, 80);
                myFileStream.Read(_buffer, 0, 80);
                // The next 80 bytes are copied as twenty 32-bit integers into the offset table.
                // Entry 0 locates the project section and entry 1 the system-parameter section,
                // and entries 3 and 4 decide whether an assessment section is read.
                Buffer.BlockCopy(_buffer, 0, _doffset, 0, 80);
                myFileStream.Seek(_doffset[0], SeekOrigin.Begin);

                ///读取工程参数信息（项目参数头）
                ///项目参数头-检查首标志
                ShareElement.memset(_buffer, 0, 4);
                myFileStream.Read(_buffer, 0, 4);
                // The project section must open with these four fixed marker bytes.
                if (_buffer[0] != 0x47 || _buffer[1] != 0x43 || _buffer[2] != 0x58 || _buffer[3] != 0x58)
                {
                    myFileStream.Close();
                    throw new Exception();
                }
                ///桩号
                myFileStream.Seek(100, SeekOrigin.Current);
                ShareElement.memset(_buffer, 0, 100);
                myFileStream.Read(_buffer, 0, 100);
                // After skipping 100 bytes past the marker, the pile number is read as 100 bytes
                // of UTF-16, at most 50 characters, with trailing NUL padding trimmed.
                aInfo.BoltNumber = System.Text.Encoding.Unicode.GetString(_buffer, 0, 100).TrimEnd('\0');
                ///备注
                myFileStream.Seek(232, SeekOrigin.Current);
                ShareElement.memset(_buffer, 0, 118);
                // One 118-byte read covers the remark and the test date and time. The remark is
                // the first 100 bytes as UTF-16. The date is 10 ASCII bytes at offset 100 and the
                // time is 8 ASCII bytes at offset 110, joined with a space.
                myFileStream.Read(_buffer, 0, 118);
                aInfo.Remark = System.Text.Encoding.Unicode.GetString(_buffer, 0, 100).TrimEnd('\0');
                ///测试日期
                aInfo.TestDate = System.Text.Encoding.ASCII.GetString(_buffer, 100, 10).TrimEnd('\0');
                aInfo.TestDate += " ";
                aInfo.TestDate += System.Text.Encoding.ASCII.GetString(_buffer, 110, 8).TrimEnd('\0');
                // The absolute offset from the table is turned into a relative seek from the
                // current position, which lands on the same byte as seeking from the beginning.
                long lskip = _doffset[1] - myFileStream.Position;
                myFileStream.Seek(lskip, SeekOrigin.Current);
                ///检查系统参数标志头
                ShareElement.memset(_buffer, 0, 4);
                myFileStream.Read(_buffer, 0, 4);
                if (_buffer[0] != 0x53 || _buffer[1] != 0x59 || _buffer[2] != 0x43 || _buffer[3] != 0x53)
                {
                    myFileStream.Close();
                    throw new Exception();
                }
                float fStart, fEnd;
                int iSampleLength;
                /// 测试长度
                myFileStream.Seek(16, SeekOrigin.Current);
                ShareElement.memset(_buffer, 0, 12);
                myFileStream.Read(_buffer, 0, 12);
                // fStart and fEnd are the first two floats of this 12-byte block. Their absolute
                // difference serves as the pile length when no analysis results are stored.
                fStart = BitConverter.ToSingle(_buffer, 0);
                fEnd = BitConverter.ToSingle(_buffer, 4);
                iSampleLength = BitConverter.ToInt32(_buffer, 8);
                /// 桩性质，桩径，长度，宽度
                myFileStream.Seek(13, SeekOrigin.Current);
                ShareElement.memset(_buffer, 0, 17);
                myFileStream.Read(_buffer, 0, 17);
                // In this 17-byte block, one byte of pile shape is followed by four 32-bit
                // integers at offsets 1, 5, 9 and 13: diameter, length, width and concrete grade.
                aInfo.PileShapeI = _buffer[0];
                aInfo.Diameter = BitConverter.ToInt32(_buffer, 1);
                aInfo.Length = BitConverter.ToInt32(_buffer, 5);
                aInfo.Width = BitConverter.ToInt32(_buffer, 9);
                aInfo.Concrete = BitConverter.ToInt32(_buffer, 13);
                ///iIntegrity，enpLevel，fPileLength，fVelocity，fBLvelocity
                myFileStream.Seek(11, SeekOrigin.Current);
                ShareElement.memset(_buffer, 0, 18);
                myFileStream.Read(_buffer, 0, 18);
                // The first byte of this 18-byte block is the saved-results flag; any nonzero
                // value counts as set.
                int iBourn = (_buffer[0] == 0 ? 0 : 1);
                if (iBourn == 0)
                {
                    aInfo.LevelI = 0;
                    // Without saved results, the length falls back to the sampled span. For
                    // example, fStart 0.5 and fEnd 12.5 give 12.0, the corrected length copies it,
                    // and the class and both velocities stay 0.
                    aInfo.PileLength = Math.Abs(fEnd - fStart);
                    aInfo.Velocity = 0;
                    aInfo.BLVelocity = 0;
                    aInfo.ModifyPL = aInfo.PileLength;
                }
                else
                {
                    // With saved results, the class is the byte at offset 1, followed by floats at
                    // offsets 2, 6, 10 and 14 for length, velocity, surface velocity and corrected
                    // length.
                    aInfo.LevelI = _buffer[1];
                    aInfo.PileLength = BitConverter.ToSingle(_buffer, 2);
                    aInfo.Velocity = BitConverter.ToSingle(_buffer, 6);
                    aInfo.BLVelocity = BitConverter.ToSingle(_buffer, 10);
                    aInfo.ModifyPL = BitConverter.ToSingle(_buffer, 14);
                }
                aInfo.Description = string.Empty;
                // The assessment text is read only when results are saved and offset entry 4 lies
                // beyond entry 3. Otherwise Description stays empty and receives the default
                // below.
                if (iBourn != 0 && _doffset[4] > _doffset[3])
                {
                    lskip = _doffset[4] - myFileStream.Position;
                    myFileStream.Seek(lskip, SeekOrigin.Current);
                    ShareElement.memset(_buffer, 0, 4);
                    myFileStream.Read(_buffer, 0, 4);
                    ///判定头检查
                    if (_buffer[0] != 0x46 || _buffer[1] != 0x58 || _buffer[2] != 0x58 || _buffer[3] != 0x58)
                    {
                        myFileStream.Close();
                        throw new Exception();
                    }
                    ///桩身评定
                    ShareElement.memset(_buffer, 0, 256);
                    myFileStream.Read(_buffer, 0, 256);
                    // The 256 bytes of UTF-16 give at most 128 characters of assessment text, with
                    // NUL padding trimmed.
                    aInfo.Description = System.Text.Encoding.Unicode.GetString(_buffer, 0, 256).TrimEnd('\0');
                }
                if (string.IsNullOrEmpty(aInfo.Description))
                {
                    // An empty assessment, whether never read or blank in the file, is replaced by
                    // the localized text stored under the Parameter.Integrity key.
                    aInfo.Description = CLanguageHelper.FromResourceDictionary("Parameter.Integrity");
                }
                // The stream is closed here on the success path. The construction date below then
                // copies the finished test date string.
                myFileStream.Close();
                // 没有保存。...施工日期
                aInfo.ContructDate = aInfo.TestDate;
            }
            catch (System.Exception)
            {
                // Any exception, including I/O errors from opening or reading, ends in false.
                // Fields already filled in aInfo remain, but PrepareData discards them.
                result = false;
            }
            _buffer = null;
            _doffset = null;
            return result;
        }
        #endregion
        #region 外部变量
        private List<sCountInfo> _countInfoLst;
        /// <summary>
        /// ReportView reads this after PrepareData returns true and passes it to the Word
        /// statistics export. It returns null once the builder is disposed.
        /// </summary>
        public List<sCountInfo> CountInfoLst
        {
            get
            {
                return _countInfoLst;
            }
        }
        #endregion
        #region 实现接口
        public override void Dispose()
        {
            // Runs the base disposal, then this class's own, which clears and drops the collected
            // list.
            base.Dispose();
            // 必须为true
            Dispose(true);
            // 通知垃圾回收机制不再调用终结器（析构器）
            GC.SuppressFinalize(this);
        }
        #endregion
        #region 内部和保护函数
        /// <summary>
        /// This has the same signature as the base method, so calls inside this class reach this
        /// version. Its own isDisposed flag makes the clearing run only once.
        /// </summary>
        protected void Dispose(bool Disposing)
        {
            // 如果已经被释放，则直接退出
            if (!isDisposed)
            {
                // 如果希望显式调用关闭函数
                if (Disposing)
                {
                    // 清除托管资源
                    if (_countInfoLst != null)
                    {
                        _countInfoLst.Clear();
                        _countInfoLst = null;
                    }
                }
            }
            // 标识为已经释放
            isDisposed = true;
        }
        #endregion
        #region 内部变量
        // 是否已经被释放
        private bool isDisposed = false;
        #endregion
    }
}
