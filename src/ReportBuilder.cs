/*
 * Base for report builders: it keeps the export items handed in by the caller and prepares a
 * temporary image folder before each report run. PrepareData creates the folder under the
 * application's temp directory if it is missing, or empties it otherwise, and records which
 * carrier the run targets: Word, bitmap, print preview or direct print. ReportCountInfo overrides
 * PrepareData and calls this base version first, then collects its own data. Disposal here only
 * sets a flag, and only once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.IO;
namespace SOLVEZA
{
    public class ReportBuilder : IDisposable
    {
        #region 构造函数
        public ReportBuilder(List<ExportListItem> _exportItems)
        {
            ExportItems = _exportItems;
        }
        #endregion
        #region 函数
        /// <summary>
        /// Always returns true, so the derived class decides success. Emptying an existing folder
        /// keeps images from an earlier run out of this one.
        /// </summary>
        public virtual bool PrepareData(ReportCarrierTypes carrierType)
        {
            string tempDir = ImageTempDirectory;
            if (!Directory.Exists(tempDir)) // 判断是否存在
            {
                Directory.CreateDirectory(tempDir);
            }
            else
            {
                EmptyImageDirectory();
            }
            _reportCarrierType = carrierType;
            return true;
        }
        public static string GenerateImageFilePath(string strName)
        {
            // Joins the image folder and a bare name with a backslash, e.g. "a.png" gives
            // ImageTempDirectory\a.png.
            return (ReportBuilder.ImageTempDirectory + "\\" + strName);
        }
        public static string ImageTempDirectory
        {
            get
            {
                return App.TempDirectory + "\\Image";
            }
        }
        public static void EmptyImageDirectory()
        {
            ShareElement.EmptyDirectory(ImageTempDirectory, false);
        }
        #endregion
        #region 析构函数
        /// <summary>
        /// 析构函数
        /// </summary>
        ~ReportBuilder()
        {
            Dispose(false);
        }
        #endregion
        #region 外部属性
        protected List<ExportListItem> ExportItems;
        #endregion
        #region 实现接口
        public virtual void Dispose()
        {
            // 必须为true
            Dispose(true);
            // 通知垃圾回收机制不再调用终结器（析构器）
            GC.SuppressFinalize(this);
        }
        #endregion
        #region 内部和保护函数
        protected void Dispose(bool Disposing)
        {
            // 如果已经被释放，则直接退出
            if (!isDisposed)
            {
            }
            // 标识为已经释放
            isDisposed = true;
        }
        #endregion
        #region 内部和保护属性
        /// <summary>
        /// Stays at Word export until PrepareData stores the caller's carrier.
        /// </summary>
        protected ReportCarrierTypes _reportCarrierType = ReportCarrierTypes.ExportToWord;
        #endregion
        #region 内部变量
        // 是否已经被释放
        private bool isDisposed = false;
        #endregion
    }
}
