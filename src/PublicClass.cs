/*
 * Declares the shared enums used across the program's namespace. Most of them take values counting
 * up from 0, but a few start elsewhere or combine bits. RefreshStaffMode is a Flags enum whose
 * later members are unions of its first four single-bit values.
 */
using System;
using System.Windows;
using SOLVEZA.Model;
using Microsoft.Win32;

namespace SOLVEZA
{
    /// <summary>
    /// UNKNOW is -1, so OPENFILE_FAIL takes the value 0 and is not a "no exception" default.
    /// </summary>
    public enum PSTException : int
    {
        UNKNOW = -1,
        OPENFILE_FAIL = 0,
        SAVEFILE_FAIL = 1,
    }

    public enum LOGLEVEL
    {
        LOG_Debug = 0,
        LOG_Release = 1,
        LOG_Prompt = 2,
        LOG_Warnning = 3,
        LOG_Error = 4,
    }

    /// <summary>
    /// Values start at 1, so a zeroed MOVEOPERATE matches no named member.
    /// </summary>
    public enum MOVEOPERATE : int
    {
        WAVE_LEFTSIDE = 1,
        WAVE_UPSIDE = 2,
        WAVE_RIGHTSIDE = 3,
        WAVE_DOWNSIDE = 4,
    }


    public enum LINEWIDTHTYPE : int
    {
        THICKLINE = 0,
        THINLINE = 1,
    }

    public enum UPDATECYCLE : int
    {
        Update_Year = 0,
        Update_Month = 1,
        Update_Day = 2,
    }

    /// <summary>
    /// 文件排序方式
    /// </summary>
    public enum FileSortType : int
    {
        SORTBYNAME = 0,
        SORTBYDATE = 1,
        SORTBYTIME = 2,
    }

    /// <summary>
    /// 试验参数面板展开位置
    /// </summary>
    public enum ExpItemDirection : int
    {
        TOTOP = 0,
        UP = 1,
        DOWN = 2,
        TOBOTTOM = 3,
    }

    /// <summary>
    /// 刷新局部视图
    /// </summary>
    [Flags]
    public enum RefreshStaffMode
    {
        /// <summary>
        /// The four single-bit values, 1, 2, 4 and 8, can be combined with bitwise OR.
        /// </summary>
        RefreshTop = 0x00000001,
        RefreshSingle = 0x00000002,
        RefreshLeft = 0x00000004,
        RefreshWaveOrList = 0x00000008,
        /// <summary>
        /// 0x0A is RefreshSingle | RefreshWaveOrList, that is 2 + 8.
        /// </summary>
        RefreshAllWave = 0x0000000A,
        /// <summary>
        /// 0x0B covers every single bit except RefreshLeft: 1 + 2 + 8.
        /// </summary>
        RefreshNoLeft = 0x0000000B,
        /// <summary>
        /// 0x0E covers every single bit except RefreshTop: 2 + 4 + 8.
        /// </summary>
        RefreshNoTop = 0x0000000E,
        /// <summary>
        /// 0x0F combines all four single bits: 1 + 2 + 4 + 8.
        /// </summary>
        RefreshAll = 0x0000000F,
    }
    /// <summary>
    /// 报表类型
    /// </summary>
    public enum ReportCarrierTypes
    {
        /// <summary>
        /// The later members take the implicit values 1, 2 and 3.
        /// </summary>
        PrintPreview = 0,
        PrintDirect,
        ExportToWord,
        ExportToBitmap,
    }

    public enum VIEWMODE
    {
        MAINVIEW = 0,
        REPORTVIEW = 1
    }

    /// <summary>
    /// 尺标枚举标识
    /// </summary>
    public enum StaffLoaction
    {
        left = 0,
        right,
        top,
        bottom
    }

    public enum StaffOrientation
    {
        Horizontal = 0,
        Vertocal = 1
    }

    public enum WAVEMODE
    {
        Time = 0,
        Spectrum
    }

    public enum RulerValueOrientation
    {
        Asc = 0,
        Des = 1
    }

    public enum RulerLabelMode
    {
        NormalLabel = 0,
        PSTLabel
    }

    /// <summary>
    /// 图片格式
    /// </summary>
    public enum ImageFormat
    {
        /// <summary>
        /// The later members count up implicitly, so PNG is 2 and TIF is 4.
        /// </summary>
        JPG = 0
        , BMP
        , PNG
        , GIF
        , TIF
    }

    /// <summary>
    /// 图形绘制方式
    /// </summary>
    public enum GRAPHMODE
    {
        ScatterMode = 0 // 散点图
        , Histogram // 直方图
    }

    /// <summary>
    /// 小格式 分为一型小格式和二型小格式
    /// </summary>
    public enum SmallCellFormat
        : int
    {
        /// <summary>
        /// Values start at 1 to match the format number, so 0 names no format.
        /// </summary>
        format1 = 1,
        format2 = 2
    }

    /// <summary>
    /// Internal to the assembly; INSERT_FORWARD is implicitly 0 and INSERT_BACK is 1.
    /// </summary>
    internal enum eINSERTNODEPOS : int
    {
        INSERT_FORWARD,
        INSERT_BACK
    }
}
