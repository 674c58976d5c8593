/*
 * Runs the application's single-instance check, records a data file path passed on the command
 * line, and reports unhandled UI-thread exceptions in a message box while keeping the application
 * running. Application_Startup loads the theme and the language first, then builds the lookup
 * lists and the shared static settings objects, and loads the configuration last. Application_Exit
 * saves the configuration, releases those objects and sets them to null. SwitchLanguage replaces
 * the merged language dictionary and refreshes cached text in the lists and settings. The display
 * helpers read the ShowPointsNumAttribute on ParallelSeismicFile to decide whether long waveforms
 * are decimated, and by what factor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;
using System.Diagnostics;

using SOLVEZA;
using SOLVEZA.Model;
using SOLVEZA.Model.Attribute;
using System.Reflection;
using System.Linq.Expressions;

namespace SOLVEZA
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public App()
        {
            //异常事件
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            
        }

        /// <summary>
        /// Appication启动时调用，完成主窗口启动前的初始化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // base.OnStartup raises the Startup event, so any Startup handlers run before the
            // single-instance check below.
            base.OnStartup(e);

            string filePath = string.Empty;

            //获取当前进程对象
            Process current = Process.GetCurrentProcess();

            // Matching is by process name only, so any other running process with the same
            // executable name counts as an existing instance.
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                //判断只开启一个应用程序实例
                if (process.Id != current.Id)
                {
                    MessageBox.Show("程序已启动!");
                    // Shutdown only requests the shutdown and does not stop this method, so the
                    // other instance's window is still shown, and the return skips argument
                    // parsing.
                    Current.Shutdown();
                    // The value 5 is the Win32 SW_SHOW command, applied to the other instance's
                    // main window handle.
                    ShowWindow(process.MainWindowHandle, 5);//激活窗口
                    return;
                }
            } 
            
            // e.Args holds only the passed arguments, each path already in one piece.
            if (e.Args.Length != 0)
            {
                string[] arr = e.Args;
                for (int i = 0; i < arr.Length; i++)
                {
                    // Case-insensitive, and the extension may appear anywhere in the argument.
                    // The first matching argument wins. If nothing matches, ArgsOpenFile stays
                    // empty and IsArgsOpenFile stays false.
                    if (arr[i].ToLower().Contains(".pst") || arr[i].ToLower().Contains(".psd"))//判断是否要打开的文件
                    {
                        filePath = arr[i];
                        IsArgsOpenFile = true;
                        break;
                    }
                }
                // Assigned only when arguments exist, and it may be empty; callers should test
                // IsArgsOpenFile rather than the path.
                ArgsOpenFile = filePath;
            }
        }

        /// <summary>
        /// 异常事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Only the exception message is shown, not its type or stack trace.
            MessageBox.Show("Error encountered! Please contact support." + Environment.NewLine + e.Exception.Message);
            // 设置为 True 忽略异常，或者不设置默认退出程序，若设置可正常使用异常消息框.
            e.Handled = true;
        }

        #region 常用设置量

        /// <summary>
        /// 显示设置
        /// </summary>
        public static DisplaySetting DisplaySetting
        {
            // Each of these static settings is null until Application_Startup assigns it and is
            // null again after Clear, so code running outside that span must check for null, as
            // IsFileOpen does.
            get; set;
        }
        /// <summary>
        /// 打印页面设置
        /// </summary>
        public static PrintPageInfo PrintPageInfo
        {
            get; set;
        }

        /// <summary>
        /// 打印内容设置
        /// </summary>
        public static PrintContentSetting PrintContentSetting
        {
            get; set;
        }

        /// <summary>
        /// 声波文件对象
        /// </summary>
        public static ParallelSeismicFile ParallelSeismicFile
        {
            get;set;
        }

        /// <summary>
        /// PST项目对象
        /// </summary>
        public static PST_Project PST_Project
        {
            get;set;
        }

        /// <summary>
        /// 检测节点信息
        /// </summary>
        public static TestNodeInfo TestNodeInfo
        {
            get; set;
        }

        /// <summary>
        /// PST配置
        /// </summary>
        public static CPSTConfig PSTConfig
        {
            get;set;
        }

        #endregion
        #region 全局只读量

        //当前语言
        public static ELanguage AppLanguage
        {
            get
            {
                // Stays Chinese until SwitchLanguage picks a language from the culture name.
                return App._language;
            }
        }

        //形状集合
        public static string[] PileShapeLst
        {
            get
            {
                // Returns the live array rather than a copy, so text that
                // ResetGlobalListFromResource rewrites in place reaches callers holding the
                // reference; it is null until the lists are initialized.
                return App._lstPileShape;
            }
        }

        //混凝土强度
        public static string[] ConcreteLst
        {
            get
            {
                return App._lstConcrete;
            }
        }

        //完整性
        public static string[] IntegrityLst
        {
            get
            {
                return App._lstIntegrity;
            }
        }

        //波形适配比例
        public static float[] CurverZoomInRates
        {
            get
            {
                // Indexed by DisplaySetting.WaveZoomInScale in GetCurveZoomRate.
                return App._lstCurverZoomInRate;
            }
        }

        //拉伸/压缩档位
        public static float[,] StretchCompressGrear
        {
            get
            {
                return App._lstStretchCompressGrears;
            }
        }

        // 信号类型
        public static string[] ProfileNameLst
        {
            get
            {
                return App._lstProfileName;
            }
        }

        //仪器型号
        public static string[] InstrumentModels
        {
            get
            {
                return App._lstInstrumentModel;
            }
        }

        //检测标准
        public static string[] TestStandard
        {
            get
            {
                return App._lstTestStandard;
            }
        }
        #endregion



        /// <summary>
        /// 启动Windows
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //获取工作路径
            _strWorkDirectory = Environment.CurrentDirectory;

            //这里先设置为false，初始为默认设置。
            ConfigManage.IsLoadTheme = false;

            //主题
            InitializeTheme();

            //初始化全局默认对象
            LoadLanguage();

            // Runs after LoadLanguage, so its resource lookups read the newly merged language
            // dictionary; it replaces any arrays ResetGlobalListFromResource allocated during that
            // load.
            InitializeGlobalList();

            // These objects are created after the language load, so the null-guarded refreshes in
            // ResetLanguage skip them on the first load.
            DisplaySetting = new DisplaySetting();
            PrintPageInfo = new PrintPageInfo();
            PrintContentSetting = new PrintContentSetting();
            ParallelSeismicFile = new ParallelSeismicFile();
            PST_Project = new PST_Project();
            TestNodeInfo = new TestNodeInfo();
            PSTConfig = new CPSTConfig();

            //设置打印页面默认值
            PrintPageInfo.SetDefault();
            // Defaults are set before PSTConfig.Load so that loading comes last, as the comment
            // below notes.
            DisplaySetting.SetDefaultCurveStyle();

            //最后加载PST配置
            PSTConfig.Load();

            // SwitchLanguage ran before DisplaySetting existed, so the chosen language is copied
            // here.
            DisplaySetting.Language = App._language;
        }

        /// <summary>
        /// 退出Application
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Saving comes first, while PSTConfig is still set; Clear at the end of this handler
            // nulls every shared object.
            PSTConfig.Save();
            //清除动态链接库资源
            PrintContentSetting.Clear();
            ParallelSeismicFile.Close();
            PST_Project.Clear();

            //清除全局设置量
            this.Clear();
        }
        /// <summary>
        /// 清除
        /// </summary>
        private void Clear()
        {
            DisplaySetting = null;
            PrintPageInfo = null;
            PrintContentSetting = null;
            ParallelSeismicFile = null;
            PST_Project = null;
            TestNodeInfo = null;
            PSTConfig = null;
        }
        
        /// <summary>
        /// 初始化主题配色
        /// </summary>
        private void InitializeTheme()
        {
            // Application_Startup sets IsLoadTheme to false just before calling this method, so on
            // that path only the counter changes.
            if (SOLVEZA.ConfigManage.IsLoadTheme)
            {
                string strTheme = SOLVEZA.ConfigManage.CurrentTheme;

                //a:GrayTheme.xaml
                Application.Current.Resources.MergedDictionaries.Add(
                    Application.LoadComponent(
                    new Uri(string.Format("../Theme/{0}/GrayTheme.xaml", strTheme), UriKind.Relative)) as ResourceDictionary);
                //b:WindowBaseStyle.xaml
                Application.Current.Resources.MergedDictionaries.Add(
                   Application.LoadComponent(
                   new Uri(string.Format("../Theme/{0}/WindowBaseStyle.xaml", strTheme), UriKind.Relative)) as ResourceDictionary);

                //c:UserControlBaseStyle.xaml
                Application.Current.Resources.MergedDictionaries.Add(
                   Application.LoadComponent(
                   new Uri(string.Format("../Theme/{0}/UserControlBaseStyle.xaml", strTheme), UriKind.Relative)) as ResourceDictionary);

                // Both branches add 3, so after one call _nDictionaryCount goes from 9 to 12; the
                // flag is reset so the theme files are not merged twice.
                _nDictionaryCount += 3;

                ConfigManage.IsLoadTheme = false;
            }
            else
            {
                //自动默认主题配色
                _nDictionaryCount += 3;
            }
        }

        /// <summary>
        /// 初始化全局变量
        /// </summary>
        private void InitializeGlobalList()
        {
            // Only entries taken from the resource dictionary change with the language; the
            // concrete grades, integrity classes, instrument model and standards are fixed
            // strings.
            _lstPileShape = new string[] { CLanguageHelper.FromResourceDictionary("Parameter:PileForm.Circle"), CLanguageHelper.FromResourceDictionary("Parameter.PileFomr.Square") };
            _lstProfileName = new string[] { CLanguageHelper.FromResourceDictionary("View.ProfileNameLst.Trigger"), "X", "Y", "Z"};
            _lstConcrete = new string[] { "C15", "C20", "C25", "C30", "C35", "C40", "C45", "C50", "C55", "C60", "C65", "C70", "C75", "C80" };
            _lstIntegrity = new string[] { "Ⅰ", "Ⅱ", "Ⅲ", "Ⅳ" };
            _lstCurverZoomInRate = new float[] { 0.2f, 0.5f, 1.0f, 1.5f, 2.0f, 3.0f };
            // Four rows of five factors, where row r, column c holds 1/2^min(c, r+1): row 0 stops
            // halving at 0.5, and row 3 reaches 0.0625 in column 4.
            _lstStretchCompressGrears = new float[,] { { 1.0f, 0.5f, 0.5f, 0.5f, 0.5f },
                                                       { 1.0f, 0.5f, 0.25f, 0.25f, 0.25f },
                                                       { 1.0f, 0.5f, 0.25f, 0.125f, 0.125f },
                                                       { 1.0f, 0.5f, 0.25f, 0.125f, 0.0625f }
                                                     };
            _lstInstrumentModel = new string[] { "IXREMEX-PST(A)"};
            _lstTestStandard = new string[] { "DB 33/T 1127-2016", "JGJ∕T 422-2018", "DBJ/T 15-191-2020", "DB13(J)/T 189-2015", "DBJ/T 45-071-2018", "CJJ/T 7-2017" };
 
        }

        /// <summary>
        /// 从资源文件中更新列表
        /// </summary>
        private void ResetGlobalListFromResource()
        {
            // Allocates an array only if InitializeGlobalList has not run yet, then overwrites the
            // translated slots in place so existing references see the new text.
            if (null == _lstPileShape)
            {
                _lstPileShape = new string[2];
            }
            _lstPileShape[0] = CLanguageHelper.FromResourceDictionary("Parameter:PileForm.Circle");
            _lstPileShape[1] = CLanguageHelper.FromResourceDictionary("Parameter.PileFomr.Square");
            if (null == _lstProfileName)
            {
                _lstProfileName = new string[] { CLanguageHelper.FromResourceDictionary("View.ProfileNameLst.Trigger"), "X", "Y", "Z"};
            }
            // Only slot 0 is translated; the X, Y and Z axis names stay as they are.
            _lstProfileName[0] = CLanguageHelper.FromResourceDictionary("View.ProfileNameLst.Trigger");
        }

        /// <summary>
        /// 加载语言
        /// </summary>
        private void LoadLanguage()
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            // The culture name selects the language: "zh-CN" gives Chinese, while any other name,
            // such as "zh-TW" or "en-GB", falls back to English.
            this.SwitchLanguage(ci.Name);
        }

        /// <summary>
        /// 重设语言缓存数据
        /// </summary>
        private void ResetLanguage()
        {
            //更新列表数据
            ResetGlobalListFromResource();

            if (null != PrintContentSetting)
            {
                 PrintContentSetting.ResetItemsName();
            }

            if (null != PrintPageInfo)
            {
                PrintPageInfo.SetDefault();
            }

            if (null != DisplaySetting)
            {
                DisplaySetting.UpdateLanguage();
            }
            //更新Model 语言
            
            ParallelSeismicFile.UpdateTrendTypeLanguage();
        }

        /// <summary>
        /// 切换语言
        /// </summary>
        /// <param name="strCultureName"></param>
        public void SwitchLanguage(string strCultureName)
        {
            ResourceDictionary language = null;
            // Read from the dictionaries merged before this switch; an empty result means no
            // language dictionary is loaded yet, so there is nothing to remove later.
            string strLang = CLanguageHelper.FromResourceDictionary("Language.Descripiton");

            try
            {
                string name = "";
                string tempCultureName = strCultureName;
                //简体中文
                if (strCultureName == "zh-CN")
                {
                    name = @"language/zh-CN.xaml";
                    _language = ELanguage.Chinese;
                    tempCultureName = "zh-CN";
                }
                //英语
                else
                {
                    //若非中文，就默认英文
                    name = @"language/en-US.xaml";
                    _language = ELanguage.English;
                    tempCultureName = "en-US";
                }

                //如果是同种语言，就不用重复加载了
                //将加载过的进行判断
                if (!string.IsNullOrEmpty(strLang))
                {
                    // When the requested language is already loaded, the file is not reloaded, but
                    // cached lists and settings are still refreshed so their text matches the
                    // dictionary.
                    if (strLang == tempCultureName)
                    {
                        //主要是为了检测到重新启动，语言加载失败，但资源文件存在，依然需要对默认值刷新，要不语言不对应
                        ResetLanguage();
                        return;
                    }
                }
                
                // A failed load is caught by the empty catch below and leaves language null, which
                // leads to the failure message.
                language = Application.LoadComponent(new Uri(name, UriKind.Relative)) as ResourceDictionary;
            }
            catch
            {
            }

            if (null != language)
            {
                if (!string.IsNullOrEmpty(strLang))
                {
                    ResourceDictionary prevLanguage = CLanguageHelper.GetLanguageResourceDict();

                    // The previous language dictionary is removed before the new one is added, so
                    // language dictionaries do not pile up in MergedDictionaries.
                    this.Resources.MergedDictionaries.Remove(prevLanguage);
                }

                // The dictionary is added before ResetLanguage runs, so the refreshed caches read
                // the new language's strings.
                this.Resources.MergedDictionaries.Add(language);

                //重置数据缓存
                ResetLanguage();
            }
            else
            {
                MessageBox.Show("Load Language Failed !!!");
            }

        }

        /// <summary>
        /// 后期可实时获取（以防修改文件名称）
        /// </summary>
        public static string WorkDirectory
        {
            get
            {
                return _strWorkDirectory;
            }
        }

        /// <summary>
        /// 临时路径（存放大型临时文件）
        /// </summary>
        public static string TempDirectory
        {
            get
            {
                // Built on each call from WorkDirectory; before startup sets the work directory,
                // this yields just "\Temp".
                return WorkDirectory + @"\Temp";
            }
        }

        //文件是否打开[有缺陷，可优化]
        public static bool IsFileOpen
        {
            get
            {
                // Returns false before startup and after exit, when the file object is null.
                if(null == ParallelSeismicFile)
                {
                    return false;
                }

                return ParallelSeismicFile.IsOpen;
            }
        }

        //判断是否需要信号抽取
        public static bool ShouldExtraction()
        {
            // Reads the attribute through reflection on every call; ParallelSeismicFile must carry
            // ShowPointsNumAttribute, or attr is null and the next line throws.
            ShowPointsNumAttribute attr = (ShowPointsNumAttribute)Attribute.GetCustomAttribute(typeof(ParallelSeismicFile), typeof(ShowPointsNumAttribute));     

            if (ShowPointsNumTypes.Extraction == attr.ShowPointsType)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 最大显示点数
        /// </summary>
        /// <returns></returns>
        public static int MaxShowPointsNum()
        {
            ShowPointsNumAttribute attr = (ShowPointsNumAttribute)Attribute.GetCustomAttribute(typeof(ParallelSeismicFile), typeof(ShowPointsNumAttribute));

            return attr.MaxShowPointsNum;
        }

        /// <summary>
        /// 计算抽取核
        /// </summary>
        public static int CalculateExtractionKenerl(int nDataLen)
        {
            int nMaxNumPoints = App.MaxShowPointsNum();

            // Data no longer than the display limit is drawn point for point, with a kernel of 1.
            if(nDataLen <= nMaxNumPoints)
            {
                return 1;
            }

            // Math.Round rounds halves to even: with a limit of 1000, 2600 points give 2.6, which
            // rounds to 3, and 2500 points give 2.5, which rounds to 2.
            int nKenerl = (int)Math.Round(nDataLen * 1.0f / nMaxNumPoints);

            // Keeps the kernel at least 1, so callers never take every zeroth point.
            if(1 > nKenerl)
            {
                nKenerl = 1;
            }

            return nKenerl;
        }
        /// <summary>
        /// 获取目前波形显示比例
        /// </summary>
        public static float GetCurveZoomRate()
        {
            // Valid indexes are 0 to 5, matching the six zoom rates; for example, index 3 gives
            // 1.5.
            if (0 > DisplaySetting.WaveZoomInScale || 6 <= DisplaySetting.WaveZoomInScale)
            {
                // Out-of-range indexes use DefaultZoomInScale as a percentage, so 100 gives 1.0.
                return DisplaySetting.DefaultZoomInScale / 100.0f;
            }
            else
            {
                return CurverZoomInRates[DisplaySetting.WaveZoomInScale];
            }
        }

        #region  Member Vars
        private static string  _strWorkDirectory = "";
        private static string _strTempDirectory = "";

        //默认加载数
        private static int _nDictionaryCount = 9;

        //语言
        private static ELanguage _language = ELanguage.Chinese;

        //标尺默认宽度
        public readonly static int LEFTRULERWIDTH = 50;
        public readonly static int TOPRULERHEIGHT = 30;

        private static string[] _lstPileShape = null;
        private static string[] _lstConcrete = null;
        private static string[] _lstIntegrity = null;
        private static float[] _lstCurverZoomInRate = null;
        public static int CurMaxStretchGrear = 5;  //目前的最大可选拉压了档
        private static float[,] _lstStretchCompressGrears = null;
        //信号名称
        private static string[] _lstProfileName = null;
        //仪器型号
        private static string[] _lstInstrumentModel = null;

        //检测标准
        private static string[] _lstTestStandard = null;

        #endregion

        #region Dll Import
        [DllImport("user32.dll", EntryPoint = "ShowWindow", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow); //激活应用程序窗口
        #endregion

        #region Args
        /// <summary>
        /// Both are set by OnStartup from the first argument containing ".pst" or ".psd".
        /// </summary>
        public static bool IsArgsOpenFile = false;
        public static string ArgsOpenFile = string.Empty;
        #endregion
    }
}
