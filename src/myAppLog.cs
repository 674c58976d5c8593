/*
 * A process-wide logger that appends numbered entries to a log file in the current directory's Log
 * folder. The file name carries the year, month or day, depending on the update cycle. Before each
 * write it checks whether the cycle has rolled over and, if so, picks a new file name. GetInstance
 * creates the single instance lazily under a lock, all file writes are serialized on _syncRoot,
 * and Close disables the logger and drops both stored instances.
 */
using System;
using System.IO;
using System.Globalization;

namespace SOLVEZA
{
    /*记录日志的对象类型*/
    public class myAppLog     //日志类定义
    {
        /*日志的等级*/
        private LOGLEVEL _logLevel;
        /*日志的文件夹更新周期*/
        private UPDATECYCLE _updateCycle;

        /// <summary>
        /// The date the current file belongs to. It is set when a name is generated, or read back
        /// from the first parseable date line of an existing file.
        /// </summary>
        private DateTime _lastDate;
        /*设置日志文件夹更新周期*/
        public UPDATECYCLE updateCycle
        {
            get
            {
                return _updateCycle;
            }

            // Only a real change of cycle recomputes the file path; assigning the current value
            // does nothing.
            set
            {
                if (_updateCycle != value)
                {
                    /*更新为新的更新周期*/
                    _updateCycle = value;
                    /*更新日志文件夹*/
                    GetLogPath();
                }
            }
        }

        /// <summary>
        /// These defaults are replaced in the constructor: CreateLogDir sets the folder when a
        /// current directory exists, and GenerateLogPath sets the file name.
        /// </summary>
        private string _logDir = @"C:\Log";
        private string _logpath = @"C:\Log\log.txt";


        /// <summary>
        /// Once false, WriteLog does nothing. It is cleared by a failed directory setup, by Close,
        /// or when ReadFirstWriteDate finds no date in an existing file.
        /// </summary>
        private bool _isVaild = true;
        /// <summary>
        /// Makes the header and start marker be written only once per instance, on its first write.
        /// </summary>
        private bool _isFirstRunning = true;


        /*私有构造函数*/
        private myAppLog()
        {
            /*创建日志文件夹*/
            _isVaild = CreateLogDir();
            /*生成日志文件名*/
            GenerateLogPath();
            /*创建线程互斥对象*/
            _syncRoot = new object();
        }

        /*获得当前唯一的日志对象*/
        public static myAppLog GetInstance()
        {
            if (LogInstance == null)
            {
                /*返回空日志对象*/
                return NULL;
            }
            else
            {
                /*反之返回单态的日志对象*/
                return LogInstance;
            }
        }
        /*关闭日志*/
        public void Close()
        {
            // Clears both the instance and NULL under the write lock. A later GetInstance
            // therefore builds a new logger through LogInstance.
            lock (_syncRoot)//锁
            {
                _isVaild = false;
                NULL = null;
                _logInstance = null;
            }

        }

        /*写日志*/
        public virtual void WriteLog(string szLog, LOGLEVEL loglevel)
        {

            if (_isVaild)
            {
                // The path check runs before the lock is taken. A rollover can switch to a new
                // file name just before the write.
                GetLogPath();

                lock (_syncRoot)
                {
                    // The level is stored on the instance so that GetLogDate can choose the banner
                    // width for this entry.
                    _logLevel = loglevel;

                    // A missing file is created and always gets the header, start marker, banner
                    // and entry. An existing file is appended to, and gets the header only on this
                    // instance's first write.
                    if (!File.Exists(_logpath))
                    {
                        FileStream fs = new FileStream(_logpath, FileMode.OpenOrCreate, FileAccess.Write);
                        StreamWriter sw = new StreamWriter(fs);

                        string temp = "#" + _szNowDate + "#";
                        sw.WriteLine(temp);

                        temp = "日志功能开启";
                        sw.WriteLine(temp);

                        _isFirstRunning = false;

                        temp = GetLogDate();
                        sw.WriteLine(temp);


                        // _number is static, so entry numbers keep counting across files and
                        // instances. Example: the third entry written in the process is prefixed
                        // with "2 ".
                        int i=_number++;
                        szLog=i.ToString()+" "+szLog;
                        sw.WriteLine(szLog);

                        sw.Flush();
                        sw.Close();
                        fs.Close();
                    }
                    else
                    {
                        StreamWriter fs = File.AppendText(_logpath);
                        if (_isFirstRunning)
                        {
                            string temp = "#" + _szNowDate + "#";
                            fs.WriteLine(temp);


                            temp = "日志功能开启";
                            fs.WriteLine(temp);

                            _isFirstRunning = false;
                        }

                        string temp1 = GetLogDate();
                        fs.WriteLine(temp1);

                        int i = _number++;
                        szLog = i.ToString() + " " + szLog;
                        fs.WriteLine(szLog);

                        fs.Flush();
                        fs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// With an existing file, the first call reads _lastDate back from it and then tests for
        /// rollover. With no file, it stamps today's date and returns true so that a fresh name is
        /// generated.
        /// </summary>
        private bool IsUpdateLogPath()
        {
            if (File.Exists(_logpath))
            {
                if (_isFirstRunning)
                {
                    ReadFirstWriteDate();
                }
                return IsReachUpdateDay();
            }

            _lastDate = DateTime.Now;
            
            return true;
        }

        private void GetLogPath()
        {
            if (IsUpdateLogPath())
            {
                GenerateLogPath();
            }
        }

        /// <summary>
        /// The month form is not zero-padded, so month 3 gives year followed by "3", and month 12
        /// gives year followed by "12". The day form follows the current culture's short date
        /// pattern, with slashes and backslashes turned into dashes. An unlisted cycle value
        /// leaves the date part out of the name.
        /// </summary>
        private void GenerateLogPath()
        {
            // The date is captured once, so the name and later rollover checks use the same
            // moment.
            _lastDate = DateTime.Now;
            string szDate = "";
            switch (_updateCycle)
            {
                case UPDATECYCLE.Update_Year:
                    szDate = String.Format("{0}", _lastDate.Year);
                    break;
                case UPDATECYCLE.Update_Month:
                    szDate = String.Format("{0}{1}", _lastDate.Year, _lastDate.Month);
                    break;
                case UPDATECYCLE.Update_Day:
                    szDate = _lastDate.ToShortDateString().Replace('/', '-').Replace('\\', '-');
                    break;
            }
            _logpath = _logDir + "\\log_" + szDate + ".log";
        }

        /// <summary>
        /// Returns false and keeps the default folder when the current directory is empty.
        /// Otherwise it uses or creates a Log folder beneath that directory.
        /// </summary>
        private bool CreateLogDir()
        {
            string curDir = Environment.CurrentDirectory;
            if (String.IsNullOrEmpty(curDir))
            {
                return false;
            }
            _logDir = curDir + "\\Log";
            //检查文件夹是否存在
            if (Directory.Exists(_logDir))
            {
                return true;
            }
            else
            {
                DirectoryInfo dir = Directory.CreateDirectory(_logDir);
                return dir.Exists;
            }
        }

        /// <summary>
        /// Any cycle other than year or month is treated as daily.
        /// </summary>
        private bool IsReachUpdateDay()
        {
            if (_updateCycle == UPDATECYCLE.Update_Year)
            {
                return ReachOneYear();
            }

            else if (_updateCycle == UPDATECYCLE.Update_Month)
            {
                return ReachOneMonth();
            }
            else
            {
                return ReachOneDay();
            }
        }

        /// <summary>
        /// Compares calendar year numbers only. The last day of one year against the first day of
        /// the next counts as a rollover.
        /// </summary>
        private bool ReachOneYear()
        {
            return (DateTime.Now.Year - _lastDate.Year) > 0;
        }

        /// <summary>
        /// Example: last month 3 and now month 5 of the same year gives true. A later year also
        /// gives true, even if its month number is smaller.
        /// </summary>
        private bool ReachOneMonth()
        {
            if (ReachOneYear())
            {
                return true;
            }
            return (DateTime.Now.Month - _lastDate.Month) > 0;
        }

        /// <summary>
        /// Example: day 31 of one month and day 1 of the next triggers through the month check. A
        /// clock set backwards gives false.
        /// </summary>
        private bool ReachOneDay()
        {
            if (ReachOneMonth())
            {
                return true;
            }
            return (DateTime.Now.Day - _lastDate.Day) > 0;
        }

        /// <summary>
        /// Trims '#' and spaces from each line and keeps the first line that DateTime.TryParse
        /// accepts, such as the "#date time#" header. If no line parses, logging is disabled for
        /// later writes, but the write already in progress still finishes.
        /// </summary>
        private void ReadFirstWriteDate()
        {
            if (!_isVaild)
            {
                return;
            }
            lock (_syncRoot)
            {
                bool bret = false;

                StreamReader sr = new StreamReader(_logpath);
                if (sr != null)
                {
                    Char[] tempC = new Char[2] {'#',' '};
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        line = line.TrimStart(tempC).TrimEnd(tempC);
                        DateTime date;
                        bool bresult = DateTime.TryParse(line,out date);
                        if (bresult)
                        {
                            _lastDate = date;
                            bret = true;
                            break;
                        }
                    }
                    sr.Close();
                }
                _isVaild = bret;
            }
        }

        /*写日志头*/
        private string GetLogDate()
        {
            // Banner width shows the level: Debug has six '#', Release five, Prompt four, Warnning
            // three and Error two. Any other level gets six.
            string logdate = "";
            switch (_logLevel)
            {
                case LOGLEVEL.LOG_Debug:
                    logdate = "######" + _szNowDate + "######";
                    break;
                case LOGLEVEL.LOG_Release:
                    logdate = "#####" + _szNowDate + "#####";
                    break;
                case LOGLEVEL.LOG_Prompt:
                    logdate = "####" + _szNowDate + "####";
                    break;
                case LOGLEVEL.LOG_Warnning:
                    logdate = "###" + _szNowDate + "###";
                    break;
                case LOGLEVEL.LOG_Error:
                    logdate = "##" + _szNowDate + "##";
                    break;
                default:
                    logdate = "######" + _szNowDate + "######";
                    break;
            }

            return logdate;
        }

        /*取得当前的系统日期*/
        private string _szNowDate
        {
            get
            {
                System.DateTime szDateTime = System.DateTime.Now;

                System.Globalization.CultureInfo Currnt = CultureInfo.CreateSpecificCulture("en-US");
                Currnt.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";

                // ToShortDateString and ToLongTimeString format with the thread's current culture.
                return szDateTime.ToShortDateString() + " " + szDateTime.ToLongTimeString();
            }
        }

        /*获得当前唯一活动的日志对象*/
        private static myAppLog LogInstance
        {
            // Reads _logInstance once before locking, and creates and stores a new logger inside
            // the lock when that snapshot was null.
            get
            {
                /*没有的话创建一个新的日志对象*/
                object _lockObj = _logInstance;

                lock (_mutexLock)
                {
                    if (_lockObj == null)
                    {
                        _lockObj = new myAppLog();
                        _logInstance = _lockObj as myAppLog;
                    }
                }

                return _logInstance;
            }
        }

        /*单态的活动唯一的日志记录对象*/
        private static myAppLog _logInstance = null;
        /*不记录任何内容的空日志对象*/
        private static NullLogInstance NULL = new NullLogInstance();
        /*在复制日志记录时用于线程同步*/
        private static object _syncRoot = null;
        /*在获得唯一日志记录对象时用于线程同步*/
        private static object _mutexLock = new object();
        /// <summary>
        /// A static entry counter shared by every instance and incremented under _syncRoot in
        /// WriteLog.
        /// </summary>
        private static int _number=0;
        /// <summary>
        /// A null-object logger: WriteLog is overridden to discard everything, while the other
        /// members are inherited.
        /// </summary>
        private class NullLogInstance : myAppLog
        {
            public override void WriteLog(string szLog, LOGLEVEL loglevel)
            {
            }

        }



    }
}
