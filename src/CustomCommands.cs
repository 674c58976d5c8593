/*
 * Defines the menu-bar routed UI commands as one shared set. The static constructor creates each
 * command once, with its display text and name, and attaches a key gesture to those that have a
 * shortcut. Read-only static properties then hand out those same objects. WPF matches a routed
 * command to its CommandBinding by reference, not by name, so every menu item, button or binding
 * has to use these instances. Raising a command does nothing by itself: the work runs only in a
 * CommandBinding for that command found on the route from the focused element upward.
 */
using System.Windows.Input;

namespace SOLVEZA
{
    /// <summary>
    /// 自定义命令类
    /// </summary>
    public class CustomCommands
    {
        /// <summary>
        /// Holds no state, since every member is static. Creating an instance only ensures the
        /// static constructor below has run, which also happens on first access to any static
        /// property.
        /// </summary>
        public CustomCommands() { }

        /*<—————— 菜单栏部分 ——————>*/
        //“文件”菜单
        private static RoutedUICommand _openfileCommand;
        private static RoutedUICommand _savefileCommand;
        private static RoutedUICommand _saveAsCommand;
        private static RoutedUICommand _readSingleCommand;
        private static RoutedUICommand _saveSingleCommand;
        private static RoutedUICommand _exportCurExcelCommand;
        private static RoutedUICommand _printSetCommand;
        private static RoutedUICommand _printPreCommand;
        private static RoutedUICommand _printCommand;
        private static RoutedUICommand _exportWordCommand;
        private static RoutedUICommand _exportExcelCommand;
        private static RoutedUICommand _exportEmfCommand;
        private static RoutedUICommand _exportNodeCurveCommand;
        private static RoutedUICommand _generateCountInfoCommand;
        private static RoutedUICommand _exitCommand;
        private static RoutedUICommand _recentListCommand;

        //“系统设置”菜单
        private static RoutedUICommand _systemSettingCommand;
        /// <summary>
        /// Settings-menu fields, read through SystemSettingCommand, DisplaySettingCommand and
        /// LanguageSwitchCommand.
        /// </summary>
        private static RoutedUICommand _displaySettingCommand;
        private static RoutedUICommand _languageSwitchCommand;

        //“视图”菜单
        private static RoutedUICommand _toolBarCommand;
        /// <summary>
        /// View-menu fields. Those for the tool, status and parameter bars and for zooming get
        /// shortcuts in the static constructor; the rest get none.
        /// </summary>
        private static RoutedUICommand _statusBarCommand;
        private static RoutedUICommand _paraBarCommand;
        private static RoutedUICommand _zoomInAreaCommand;
        private static RoutedUICommand _zoomOutAreaCommand;
        private static RoutedUICommand _mainViewCommand;
        private static RoutedUICommand _singleViewCommand;
        private static RoutedUICommand _switchMainViewCommand;
        private static RoutedUICommand _switchGraphViewCommand;
        private static RoutedUICommand _profileModeCommand;
        private static RoutedUICommand _curveEnlargeScaleCommand;
        private static RoutedUICommand _fillModeCommand;

        //“辅助曲线”菜单
        private static RoutedUICommand _restoreCurCommand;
        /// <summary>
        /// Auxiliary-curve fields. All but the spectrum one get a shortcut in the static
        /// constructor.
        /// </summary>
        private static RoutedUICommand _restoreAllCommand;
        private static RoutedUICommand _copyCommand;
        private static RoutedUICommand _pasteCommand;
        private static RoutedUICommand _stretchCommand;
        private static RoutedUICommand _compressCommand;
        private static RoutedUICommand _leftShiftCommand;
        private static RoutedUICommand _rightShiftCommand;
        private static RoutedUICommand _upShiftCommand;
        private static RoutedUICommand _downShiftCommand;
        private static RoutedUICommand _reverseCommand;
        private static RoutedUICommand _spectrumCommand;

        //“数字曲线”菜单
        private static RoutedUICommand _digitalFilterCommand;

        //“判读”菜单
        private static RoutedUICommand _judgeFormatCommand;
        /// <summary>
        /// Interpretation-menu fields. None of them is given a gesture in the static constructor.
        /// </summary>
        private static RoutedUICommand _callFirstCommand;
        private static RoutedUICommand _exportReportCommand;
        private static RoutedUICommand _trendencyJudgeCommand;
        private static RoutedUICommand _trendencyModifyCommand;
        private static RoutedUICommand _trendencyDeleteCommand;
        private static RoutedUICommand _setAsPileBodyCommand;
        private static RoutedUICommand _setAsDefectCommand;
        private static RoutedUICommand _setAsBearingLayerCommand;
        private static RoutedUICommand _fitTrendencyLineCommand;
        private static RoutedUICommand _reportSaveCommand;

        /// <summary>
        /// Runs once, before the first use of any static member or instance, so every getter below
        /// returns a fully built command. Each command gets its Text, which a bound MenuItem can
        /// show as its header, then its Name, and typeof(CustomCommands) as owner type. Commands
        /// that get no KeyGesture here have no shortcut of their own from this class.
        /// </summary>
        static CustomCommands()
        {
            // The first argument becomes the command's Text and the second its Name; the owner
            // type links the command to this class.
            _openfileCommand = new RoutedUICommand("OpenFile", "OpenFile", typeof(CustomCommands));
            // KeyGesture compares modifiers exactly, so Ctrl+Shift+O fires only with both Ctrl and
            // Shift held, and plain Ctrl+O does not match. The third argument is only the text
            // shown for the shortcut, for example beside a menu item; it does not change which
            // keys trigger the command.
            _openfileCommand.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+O"));
            _savefileCommand = new RoutedUICommand("SaveFile", "SaveFile", typeof(CustomCommands));
            // Saving the file needs Ctrl+Shift+S, because plain Ctrl+S is given to the status-bar
            // command further down.
            _savefileCommand.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+S"));
            _saveAsCommand = new RoutedUICommand("SaveAs", "SaveAs", typeof(CustomCommands));
            _saveAsCommand.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+A"));
            _readSingleCommand = new RoutedUICommand("ReadSingle", "ReadSingle", typeof(CustomCommands));
            // Ctrl+Shift+U raises ReadSingle, while plain Ctrl+U is given to the up-shift command
            // below; only Shift tells the two apart.
            _readSingleCommand.InputGestures.Add(new KeyGesture(Key.U, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+U"));
            _saveSingleCommand = new RoutedUICommand("SaveSingle", "SaveSingle", typeof(CustomCommands));
            _saveSingleCommand.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control, "Ctrl+I"));
            // ExportCurExcel gets no gesture. Neither do the four export commands,
            // GenerateCountInfo or Recent that follow.
            _exportCurExcelCommand = new RoutedUICommand("ExportCurExcel", "ExportCurExcel", typeof(CustomCommands));
            _printSetCommand = new RoutedUICommand("PrintSetting", "PrintSetting", typeof(CustomCommands));
            // Ctrl+G is a single-modifier shortcut; the preview and print commands next use
            // Ctrl+Shift.
            _printSetCommand.InputGestures.Add(new KeyGesture(Key.G, ModifierKeys.Control, "Ctrl+G"));
            _printPreCommand = new RoutedUICommand("PrintPreview", "PrintPreview", typeof(CustomCommands));
            // Print preview is Ctrl+Shift+V, so Shift is all that separates it from the paste
            // command's Ctrl+V.
            _printPreCommand.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+V"));
            _printCommand = new RoutedUICommand("Print", "Print", typeof(CustomCommands));
            // Ctrl+Shift+P prints, while Ctrl+P further down toggles the parameter bar; because
            // modifiers must match exactly, each combination matches only its own gesture.
            _printCommand.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+P"));
            _exportWordCommand = new RoutedUICommand("ExprotWord", "ExprotWord", typeof(CustomCommands));
            _exportExcelCommand = new RoutedUICommand("ExprotExcel", "ExprotExcel", typeof(CustomCommands));
            _exportEmfCommand = new RoutedUICommand("ExprotEmf", "ExprotEmf", typeof(CustomCommands));
            _exportNodeCurveCommand = new RoutedUICommand("ExprotNodeCurve", "ExprotNodeCurve", typeof(CustomCommands));
            _generateCountInfoCommand = new RoutedUICommand("GenerateCountInfo", "GenerateCountInfo", typeof(CustomCommands));
            _exitCommand = new RoutedUICommand("Exit", "Exit", typeof(CustomCommands));
            // Exit takes Ctrl+X with no Shift.
            _exitCommand.InputGestures.Add(new KeyGesture(Key.X, ModifierKeys.Control, "Ctrl+X"));
            _recentListCommand = new RoutedUICommand("Recent", "Recent", typeof(CustomCommands));
            // The three settings commands created here get no gesture.
            _systemSettingCommand = new RoutedUICommand("SystemSetting", "SystemSetting", typeof(CustomCommands));
            _displaySettingCommand = new RoutedUICommand("DisplaySetting", "DisplaySetting", typeof(CustomCommands));
            _languageSwitchCommand = new RoutedUICommand("Language", "Language", typeof(CustomCommands));
            _toolBarCommand = new RoutedUICommand("ToolBar", "TooBar", typeof(CustomCommands));
            // The three bar toggles use plain Ctrl with T, S and P, while the two zoom commands
            // below need Ctrl+Shift.
            _toolBarCommand.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control, "Ctrl+T"));
            _statusBarCommand = new RoutedUICommand("StatusBar", "StatusBar", typeof(CustomCommands));
            _statusBarCommand.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control, "Ctrl+S"));
            _paraBarCommand = new RoutedUICommand("ParameterBar", "ParameterBar", typeof(CustomCommands));
            _paraBarCommand.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control, "Ctrl+P"));
            _zoomInAreaCommand = new RoutedUICommand("ZoomIn", "ZoomIn", typeof(CustomCommands));
            // Ctrl+Shift+D zooms in, while plain Ctrl+D is given to the down-shift command further
            // down.
            _zoomInAreaCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+D"));
            _zoomOutAreaCommand = new RoutedUICommand("ZoomOut", "ZoomOut", typeof(CustomCommands));
            _zoomOutAreaCommand.InputGestures.Add(new KeyGesture(Key.B, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+B"));
            // The main and single view commands, the two view switches, and the profile, scale and
            // fill-mode commands get no shortcut.
            _mainViewCommand = new RoutedUICommand("MainView", "MainView", typeof(CustomCommands));
            _singleViewCommand = new RoutedUICommand("SingleView", "SingleView", typeof(CustomCommands));
            _switchMainViewCommand = new RoutedUICommand("SwitchMain", "SwitchMain", typeof(CustomCommands));
            _switchGraphViewCommand = new RoutedUICommand("SwitchGraph", "SwitchGraph", typeof(CustomCommands));
            _profileModeCommand = new RoutedUICommand("ProfileMode", "ProfileMode", typeof(CustomCommands));
            _curveEnlargeScaleCommand = new RoutedUICommand("EnlargeScale", "EnlargeScale", typeof(CustomCommands));
            _fillModeCommand = new RoutedUICommand("FillMode", "FillMode", typeof(CustomCommands));
            // The auxiliary-curve commands start here. All but two take a plain Ctrl shortcut:
            // Reverse uses Ctrl+Shift+R and Spectrum has none.
            _restoreCurCommand = new RoutedUICommand("RestoreCur", "RestoreCur", typeof(CustomCommands));
            _restoreCurCommand.InputGestures.Add(new KeyGesture(Key.H, ModifierKeys.Control, "Ctrl+H"));
            _restoreAllCommand = new RoutedUICommand("RestoreAll", "RestoreAll", typeof(CustomCommands));
            _restoreAllCommand.InputGestures.Add(new KeyGesture(Key.W, ModifierKeys.Control, "Ctrl+W"));
            _copyCommand = new RoutedUICommand("Copy", "Copy", typeof(CustomCommands));
            // These Copy and Paste commands are objects owned by this class, not the framework's
            // ApplicationCommands.Copy and Paste, even though they use the same Ctrl+C and Ctrl+V
            // keys. A binding written for one pair therefore never handles the other.
            _copyCommand.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control, "Ctrl+C"));
            _pasteCommand = new RoutedUICommand("Paste", "Paste", typeof(CustomCommands));
            _pasteCommand.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control, "Ctrl+V"));
            _stretchCommand = new RoutedUICommand("Stretch", "Stretch", typeof(CustomCommands));
            _stretchCommand.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control, "Ctrl+E"));
            _compressCommand = new RoutedUICommand("Compress", "Compress", typeof(CustomCommands));
            _compressCommand.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control, "Ctrl+M"));
            _leftShiftCommand = new RoutedUICommand("LeftShift", "LeftShift", typeof(CustomCommands));
            _leftShiftCommand.InputGestures.Add(new KeyGesture(Key.L, ModifierKeys.Control, "Ctrl+L"));
            _rightShiftCommand = new RoutedUICommand("RightShift", "RightShift", typeof(CustomCommands));
            // Ctrl+R shifts right, while Ctrl+Shift+R is given to Reverse a few commands later.
            _rightShiftCommand.InputGestures.Add(new KeyGesture(Key.R, ModifierKeys.Control, "Ctrl+R"));
            _upShiftCommand = new RoutedUICommand("UpShift", "UpShift", typeof(CustomCommands));
            _upShiftCommand.InputGestures.Add(new KeyGesture(Key.U, ModifierKeys.Control, "Ctrl+U"));
            _downShiftCommand = new RoutedUICommand("DownShift", "DownShift", typeof(CustomCommands));
            _downShiftCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control, "Ctrl+D"));
            _reverseCommand = new RoutedUICommand("Reverse", "Reverse", typeof(CustomCommands));
            _reverseCommand.InputGestures.Add(new KeyGesture(Key.R, ModifierKeys.Control | ModifierKeys.Shift, "Ctrl+Shift+R"));
            _spectrumCommand = new RoutedUICommand("Spectrum", "Spectrum", typeof(CustomCommands));
            // DigitalFilter and every interpretation command after it are created without a
            // gesture.
            _digitalFilterCommand = new RoutedUICommand("DigitalFilter", "DigitalFilter", typeof(CustomCommands));
            _judgeFormatCommand = new RoutedUICommand("JudgeFormat", "JudgeFormat", typeof(CustomCommands));
            _callFirstCommand = new RoutedUICommand("CallFirst", "CallFirst", typeof(CustomCommands));
            _trendencyJudgeCommand = new RoutedUICommand("TrendencyJudge", "TrendencyJudge", typeof(CustomCommands));
            _trendencyModifyCommand = new RoutedUICommand("TrendencyModify", "TrendencyModify", typeof(CustomCommands));
            _trendencyDeleteCommand = new RoutedUICommand("TrendencyDelete", "TrendencyDelete", typeof(CustomCommands));
            _setAsPileBodyCommand = new RoutedUICommand("SetAsPileBody", "SetAsPileBody", typeof(CustomCommands));
            _setAsDefectCommand = new RoutedUICommand("SetAsDefect", "SetAsDefect", typeof(CustomCommands));
            _setAsBearingLayerCommand = new RoutedUICommand("SetAsBearingLayer", "SetAsBearingLayer", typeof(CustomCommands));
            _fitTrendencyLineCommand = new RoutedUICommand("fitTrendcyLine", "fitTrendcyLine", typeof(CustomCommands));
            // ExportReport's field is declared before the trend fields but created after them;
            // this order has no effect, since each field is set on its own and all are set before
            // any getter can run.
            _exportReportCommand = new RoutedUICommand("ExportReport", "ExportReport", typeof(CustomCommands));
            _reportSaveCommand = new RoutedUICommand("ReportSave", "ReportSave", typeof(CustomCommands));
        }

        /// <summary>
        /// Each property only returns its field, so every read yields the same command object.
        /// Handlers, menu items and bindings are matched by reference, so they must go through
        /// these properties rather than create commands with the same name.
        /// </summary>
        public static RoutedUICommand OpenfileCommand
        {
            get
            {
                return _openfileCommand;
            }
        }
        public static RoutedUICommand SavefileCommand
        {
            get
            {
                return _savefileCommand;
            }
        }
        public static RoutedUICommand SaveAsCommand
        {
            get
            {
                return _saveAsCommand;
            }
        }
        /// <summary>
        /// Carries the Ctrl+Shift+U gesture set in the static constructor.
        /// </summary>
        public static RoutedUICommand ReadSingleCommand
        {
            get
            {
                return _readSingleCommand;
            }
        }
        public static RoutedUICommand SaveSingleCommand
        {
            get
            {
                return _saveSingleCommand;
            }
        }
        /// <summary>
        /// Has no gesture, so it is reached only through elements bound to it.
        /// </summary>
        public static RoutedUICommand ExportCurExcelCommand
        {
            get
            {
                return _exportCurExcelCommand;
            }
        }
        public static RoutedUICommand PrintSetCommand
        {
            get
            {
                return _printSetCommand;
            }
        }
        public static RoutedUICommand PrintPreCommand
        {
            get
            {
                return _printPreCommand;
            }
        }
        public static RoutedUICommand PrintCommand
        {
            get
            {
                return _printCommand;
            }
        }
        public static RoutedUICommand ExportWordCommand
        {
            get
            {
                return _exportWordCommand;
            }
        }
        public static RoutedUICommand ExportExcelCommand
        {
            get
            {
                return _exportExcelCommand;
            }
        }
        public static RoutedUICommand ExportEmfCommand
        {
            get
            {
                return _exportEmfCommand;
            }
        }
        public static RoutedUICommand ExportNodeCurveCommand
        {
            get
            {
                return _exportNodeCurveCommand;
            }
        }
        public static RoutedUICommand GenerateCountInfoCommand
        {
            get
            {
                return _generateCountInfoCommand;
            }
        }
        /// <summary>
        /// Carries the Ctrl+X gesture.
        /// </summary>
        public static RoutedUICommand ExitCommand
        {
            get
            {
                return _exitCommand;
            }
        }
        public static RoutedUICommand RecentListCommand
        {
            // Returns a command with Text and Name "Recent"; this class keeps no recent-file list
            // of its own.
            get
            {
                return _recentListCommand;
            }
        }

        //系统设置菜单栏
        public static RoutedUICommand SystemSettingCommand
        {
            // None of the three settings commands has an input gesture.
            get
            {
                return _systemSettingCommand;
            }
        }
        public static RoutedUICommand DisplaySettingCommand
        {
            get
            {
                return _displaySettingCommand;
            }
        }
        public static RoutedUICommand LanguageSwitchCommand
        {
            get
            {
                return _languageSwitchCommand;
            }
        }

        //视图界面限制菜单栏
        public static RoutedUICommand ToolBarCommand {
            // The view commands returned here already have their gestures attached by the static
            // constructor.
            get
            {
                return _toolBarCommand;
            }
        }
        public static RoutedUICommand StatusBarCommand
        {
            get
            {
                return _statusBarCommand;
            }
        }
        public static RoutedUICommand ParaBarCommand
        {
            get
            {
                return _paraBarCommand;
            }
        }
        public static RoutedUICommand ZoomInAreaCommand
        {
            get
            {
                // Zoom in and zoom out are Ctrl+Shift+D and Ctrl+Shift+B.
                return _zoomInAreaCommand;
            }
        }
        public static RoutedUICommand ZoomOutAreaCommand
        {
            get
            {
                return _zoomOutAreaCommand;
            }
        }
        public static RoutedUICommand MainViewCommand
        {
            get
            {
                return _mainViewCommand;
            }
        }
        public static RoutedUICommand SingleViewCommand
        {
            get
            {
                return _singleViewCommand;
            }
        }
        public static RoutedUICommand SwitchMainViewCommand
        {
            get
            {
                return _switchMainViewCommand;
            }
        }
        public static RoutedUICommand SwitchGraphViewCommand
        {
            get
            {
                return _switchGraphViewCommand;
            }
        }
        public static RoutedUICommand ProfileModeCommand
        {
            get
            {
                return _profileModeCommand;
            }
        }
        public static RoutedUICommand CurveEnlargeScaleCommand
        {
            get
            {
                return _curveEnlargeScaleCommand;
            }
        }
        /// <summary>
        /// Returns _fillModeCommand, whose Text and Name are both "FillMode".
        /// </summary>
        public static RoutedUICommand FileModeCommand
        {
            get
            {
                return _fillModeCommand;
            }
        }

        public static RoutedUICommand RestoreCurCommand
        {
            get
            {
                // Carries the Ctrl+H gesture; RestoreAllCommand below uses Ctrl+W.
                return _restoreCurCommand;
            }
        }
        public static RoutedUICommand RestoreAllCommand
        {
            get
            {
                return _restoreAllCommand;
            }
        }
        public static RoutedUICommand CopyCommand
        {
            get
            {
                return _copyCommand;
            }
        }
        public static RoutedUICommand PasteCommand
        {
            get
            {
                return _pasteCommand;
            }
        }
        public static RoutedUICommand StretchCommand
        {
            get
            {
                return _stretchCommand;
            }
        }
        public static RoutedUICommand CompressCommand
        {
            get
            {
                return _compressCommand;
            }
        }
        public static RoutedUICommand LeftShiftCommand
        {
            get
            {
                return _leftShiftCommand;
            }
        }
        public static RoutedUICommand RightShiftCommand
        {
            get
            {
                return _rightShiftCommand;
            }
        }
        public static RoutedUICommand UpShiftCommand
        {
            get
            {
                return _upShiftCommand;
            }
        }
        public static RoutedUICommand DownShiftCommand
        {
            get
            {
                // Carries plain Ctrl+D, which is told apart from the zoom-in Ctrl+Shift+D only by
                // Shift.
                return _downShiftCommand;
            }
        }
        public static RoutedUICommand ReverseShiftCommand
        {
            // Returns _reverseCommand, created with Text and Name "Reverse" and the Ctrl+Shift+R
            // gesture.
            get
            {
                return _reverseCommand;
            }
        }
        public static RoutedUICommand SpectrumCommand
        {
            get
            {
                return _spectrumCommand;
            }
        }
       
        /// <summary>
        /// The only command in the digital-curve group; it has no shortcut.
        /// </summary>
        public static RoutedUICommand DigitalFilterCommand
        {
            get
            {
                return _digitalFilterCommand;
            }
        }

        public static RoutedUICommand JudgeFormatCommand
        {
            get
            {
                return _judgeFormatCommand;
            }
        }
        public static RoutedUICommand CallFirstCommand
        {
            get
            {
                return _callFirstCommand;
            }
        }
        public static RoutedUICommand ExportReportCommand
        {
            // Its field is created near the end of the static constructor, which still finishes
            // before this getter can run.
            get
            {
                return _exportReportCommand;
            }
        }
        public static RoutedUICommand TrendencyJudgeCommand
        {
            get
            {
                return _trendencyJudgeCommand;
            }
        }
        public static RoutedUICommand TrendencyModifyCommand
        {
            get
            {
                return _trendencyModifyCommand;
            }
        }
        public static RoutedUICommand TrendencyDeleteCommand
        {
            get
            {
                return _trendencyDeleteCommand;
            }
        }
        public static RoutedUICommand SetAsPileBodyCommand
        {
            get
            {
                return _setAsPileBodyCommand;
            }
        }
        public static RoutedUICommand SetAsDefectCommand
        {
            get
            {
                return _setAsDefectCommand;
            }
        }
        public static RoutedUICommand SetAsBearingLayerCommand
        {
            get
            {
                return _setAsBearingLayerCommand;
            }
        }
        public static RoutedUICommand FitTrendencyLineCommand
        {
            // Returns _fitTrendencyLineCommand, whose Text and Name are both "fitTrendcyLine".
            get
            {
                return _fitTrendencyLineCommand;
            }
        }
        public static RoutedUICommand ReportSaveCommand
        {
            // Last command of the set; like the rest of the interpretation group, it carries no
            // input gesture.
            get
            {
                return _reportSaveCommand;
            }
        }
    }
}
