/*
 * Supplies three value converters for list layout, plus a control that lists export items and
 * previews the selected file as three images with their axes. The list and its files belong to the
 * owner: moving items, counting checked items, select-all and loading a file are all handed out
 * through events. Selecting an item queues a call to SwitchFileEvent, whose out argument becomes
 * _pstFile. On success, AdjustAlex sets the axis ranges and DrawBitmap fills _drawPara from the
 * file and draws the images. Both need a loaded _pstFile, and the move buttons change the
 * selection, which loads the file again.
 */
using Aspose.Cells;
using SOLVEZA.Control.Tool;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Threading;

namespace SOLVEZA
{
    /// <summary>
    /// Subtracts the fixed 42 and floors at 0; e.g. 300 gives 258 and 40 gives 0. The value must be
    /// a boxed double or the cast throws.
    /// </summary>
    public class ListViewByStackPanel : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //30标题头
            //12度量衡高度

            double dbAll = (double)value;

            if (dbAll < 42)
            {
                return 0;
            }

            return dbAll - 42;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Splits the width beyond 17 into 17 shares and gives each column index its weight. The
    /// weights 1, 3, 2, 2, 2, 1.5, 1.5 and 4 add up to 17, so the eight columns together fill the
    /// width minus 17. E.g. 357 gives 20 per share: column 1 gets 60 and column 7 gets 80.
    /// </summary>
    public class ListViewColumnWidthConverter : IValueConverter
    {
        /// <summary>
        /// 数值转换方法
        /// </summary>
        /// <param name="value">需要转换的数据</param>
        /// <param name="targetType">返回的数据类型</param>
        /// <param name="parameter">转换依据</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var rule = parameter as string;
            double dbAll = (double)value;
            if (string.IsNullOrEmpty(rule) || dbAll < 17.0)  //如果没有要求或者小于17.0、就返回原值
                return value;

            // A parameter that is not an integer, or an integer outside 0 to 7, yields null.
            if (int.TryParse(rule, out int i))
            {
                switch (i)
                {
                    case 0:
                        return (dbAll - 17) * 1 / 17;       /*桩号*/

                    case 1:
                        return (dbAll - 17) * 3 / 17;       /*文件名*/

                    case 2:
                        return (dbAll - 17) * 2 / 17;       /*分析桩长*/

                    case 3:
                        return (dbAll - 17) * 2 / 17;       /*实测桩长*/

                    case 4:
                        return (dbAll - 17) * 2 / 17;       /*初测桩长*/

                    case 5:
                        return (dbAll - 17) * 1.5 / 17;     /*桩径/长*/

                    case 6:
                        return (dbAll - 17) * 1.5 / 17;     /*桩宽*/

                    case 7:
                        return (dbAll - 17) * 4 / 17;       /*判断1*/

                    default:
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// 数值转换回调方法
        /// </summary>
        /// <param name="value">需要回调转换的数据</param>
        /// <param name="targetType">原数据类型</param>
        /// <param name="parameter">转换依据</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Turns a zero-based int index into the one-based number shown, e.g. 0 becomes 1; a value that
    /// is not an int makes the cast throw.
    /// </summary>
    public class ADDOneConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int i = (int)value;
            return (i + 1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// AnalysisResultStaff.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysisResultStaff : UserControl
    {
        /// <summary>
        /// Asks the owner to load the file at a path; the bool reports success and the out argument
        /// becomes _pstFile.
        /// </summary>
        public event SwitchFileEventHandler SwitchFileEvent;
        public event CalculateCheckedCountHandler CalculateCheckedCountEvent;
        public event DoCheckedSelectAllHandler DoCheckedSelectAllEvent;
        public event DoMoveExpItemHandler DoMoveExpItemEvent;
        /// <summary>
        /// Assigned only through SwitchFileEvent's out argument and null until the first switch;
        /// the drawing and axis methods read it.
        /// </summary>
        private ParallelSeismicFile _pstFile;
        /// <summary>
        /// Created on the first DrawBitmap and then reused; PacketDrawParameter refills it by ref
        /// before every draw.
        /// </summary>
        private CDrawParameter _drawPara = null;

        public AnalysisResultStaff()
        {
            InitializeComponent();
        }
        ~AnalysisResultStaff() { }

        private void OnSelUp(object sender, RoutedEventArgs e)
        {
            if (listFile.Items == null)
            {
                return;
            }

            // Raised with the old index before the selection moves, so the owner moves the item at
            // that index and the selection then follows it. At index 0 the event is still raised
            // but the selection stays.
            DoMoveExpItemEvent?.Invoke(ExpItemDirection.UP, listFile.SelectedIndex);
            if (listFile.SelectedIndex > 0)
            {
                listFile.SelectedIndex -= 1;
                // The ItemsSource is a List, which sends no change notices, so rows are refreshed
                // by hand after the owner reorders it.
                listFile.Items.Refresh();
            }
        }

        private void OnSelUpTop(object sender, RoutedEventArgs e)
        {
            if (listFile.Items == null)
            {
                return;
            }

            DoMoveExpItemEvent?.Invoke(ExpItemDirection.TOTOP, listFile.SelectedIndex);
            // Changing SelectedIndex raises OnListFileSelectionChanged, so the moved item's file
            // is loaded and drawn again.
            listFile.SelectedIndex = 0;
            listFile.Items.Refresh();
        }

        private void OnSelDownBottom(object sender, RoutedEventArgs e)
        {
            if (listFile.Items == null)
            {
                return;
            }

            DoMoveExpItemEvent?.Invoke(ExpItemDirection.TOBOTTOM, listFile.SelectedIndex);
            // On an empty list this is -1, which leaves nothing selected.
            listFile.SelectedIndex = (listFile.Items.Count - 1);
            listFile.Items.Refresh();
        }

        private void OnSelDown(object sender, RoutedEventArgs e)
        {
            if (listFile.Items == null)
            {
                return;
            }

            DoMoveExpItemEvent?.Invoke(ExpItemDirection.DOWN, listFile.SelectedIndex);
            // The last item stays selected when moved down, although the event is still raised.
            if (listFile.SelectedIndex < (listFile.Items.Count - 1))
            {
                listFile.SelectedIndex += 1;
                listFile.Items.Refresh();
            }
        }

        private void OnListFileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Captured before the queued action runs, so the file loaded is the one selected when
            // this event fired.
            ExportListItem _lstItem = (ExportListItem)listFile.SelectedItem;
            if (_lstItem != null)
            {
                if (SwitchFileEvent != null)
                {
                    //异步操作，否则预览时第一次鼠标无响应
                    // Queued at Loaded priority, after the layout pass of the view just shown, so
                    // the images already have their canvases' size when they are drawn.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The out argument replaces _pstFile even when false is returned, but axes
                        // and images are only redrawn on true.
                        if (SwitchFileEvent(_lstItem.FilePath, out _pstFile))
                        {
                            AdjustAlex();
                            DrawBitmap();
                        }

                        // Focus goes back to the list after every switch, whether or not loading
                        // worked.
                        listFile.Focus();
                    }), DispatcherPriority.Loaded, null);
                }
            }
        }

        /// <summary>
        /// Clearing the source and selection first makes reassigning even the same list rebind
        /// fully. Setting sel then raises the selection event that loads that file, and select-all
        /// is shown as checked.
        /// </summary>
        public void InitializedListView(List<ExportListItem> ItemsLst, int sel)
        {
            listFile.ItemsSource = null;
            listFile.SelectedIndex = -1;

            listFile.ItemsSource = ItemsLst;
            listFile.SelectedIndex = sel;
            checkSelAll.IsChecked = true;
        }

        /// <summary>
        /// Clears the list and images but keeps _pstFile and _drawPara, so a later DrawBitmap draws
        /// the last loaded file again.
        /// </summary>
        public void ClearScreen()
        {
            listFile.ItemsSource = null;
            img_wave.Source = null;
            img_DepthTime.Source = null;
            img_histogram.Source = null;
        }

        public void DrawBitmap()
        {
            if (_pstFile == null)
            {
                return;
            }

            if (_drawPara == null)
            {
                _drawPara = new CDrawParameter();
            }
            
            // Fills _drawPara from the file before the three draws, which all read it.
            _pstFile.PacketDrawParameter(0, 0, ref _drawPara);
            DrawImageWave();
            DrawImageDepthTime();
            DrawImageVelocityHistogram();
        }

        private void DrawImageWave()
        {
            // After drawing, every element is cleared and the list emptied, so this data is used
            // once and the next call fetches it again.
            List<DataElement> data = _pstFile.get_ResultDataLst();
            if (data == null || img_DepthTime == null || _drawPara == null)
            {
                return;
            }

            // The end depth is reset from this list's last index and count; the depth-time image
            // then resets it again from JudgeLst.
            _drawPara.ResetEndDepth(data.Count - 1, data.Count);

            img_wave.Source = null;
            // The bitmap is sized from the element's Width and Height truncated to int, at 96 dpi
            // both ways.
            img_wave.Source = DrawImageTool.DrawTrainWaveGraph(data, _pstFile.TrendLines, _pstFile.ShiftLayers, _drawPara, (int)(img_wave.Width), (int)(img_wave.Height),false, 96, 96);

            for (int i = 0; i < data.Count; i++)
            {
                data[i].Clear();
                data[i] = null;
            }

            data.Clear();
            data = null;
        }

        private void DrawImageDepthTime()
        {
            if (_pstFile.JudgeLst == null || _pstFile.JudgeLst.Count == 0 || img_DepthTime == null || _drawPara == null)
            {
                return;
            }

            // Uses JudgeLst for the last index but FullDataCount for the total, unlike the wave
            // image.
            _drawPara.ResetEndDepth(_pstFile.JudgeLst.Count - 1, _pstFile.FullDataCount());

            img_DepthTime.Source = null;
            img_DepthTime.Source = DrawImageTool.DrawDeepTimeGraph(_pstFile.JudgeLst, _pstFile.TrendLines, _pstFile.ShiftLayers, _drawPara, (int)(img_DepthTime.Width), (int)(img_DepthTime.Height),false, 96, 96);
        }
        
        /// <summary>
        /// Has no ResetEndDepth of its own and draws with the value the depth-time draw left in
        /// _drawPara.
        /// </summary>
        private void DrawImageVelocityHistogram()
        {
            if (_pstFile.JudgeLst == null || _pstFile.JudgeLst.Count == 0 || img_DepthTime == null || _drawPara == null)
            {
                return;
            }

            img_histogram.Source = null;
            img_histogram.Source = DrawImageTool.DrawVelocityHistogram(_pstFile.JudgeLst, _pstFile.TrendLines, _pstFile.ShiftLayers, _drawPara,  (int)(img_histogram.Width), (int)(img_histogram.Height),false, 96, 96);
        }

        private void OnNumCheckBoxClick(object sender, RoutedEventArgs e)
        {
            // Maps the owner's checked count to the select-all box: e.g. with 5 items, 0 checked
            // clears it, 5 checks it and 2 sets the indeterminate null state. With no subscriber
            // the count stays 0 and the box clears.
            int nCount = 0;

            if (CalculateCheckedCountEvent != null)
            {
                nCount = CalculateCheckedCountEvent();
            } 

            if (nCount == 0)
            {
                checkSelAll.IsChecked = false;
            }
            else if (nCount == listFile.Items.Count)
            {
                checkSelAll.IsChecked = true;
            }
            else
            {
                checkSelAll.IsChecked = null; 
            }
        }

        private void OnCheckSelAll(object sender, RoutedEventArgs e)
        {
            // The indeterminate null state is not forwarded; only a definite true or false is
            // passed to the owner.
            if (checkSelAll.IsChecked != null)
            {
                bool bCheck = (bool)checkSelAll.IsChecked;

                if (DoCheckedSelectAllEvent != null)
                {
                    DoCheckedSelectAllEvent(bCheck);
                }
            }
        }

        /// <summary>
        /// Sets range, step and shift layers on the three left and three top axes from the open
        /// file; returns early when no file is open.
        /// </summary>
        private void AdjustAlex()
        {
            if (_pstFile == null || !_pstFile.IsOpen)
            {
                return;
            }

            float profileDownBeg = _pstFile.get_MinDepth();
            float profileDownEnd = _pstFile.get_MaxDepth();
            float profileDownStep = _pstFile.get_ShiftDepth();

            alexLeft_p.GraduationBeg = profileDownBeg;
            alexLeft_p.GraduationEnd = profileDownEnd;
            // The _p and _h left axes divide the shift depth by 1000 while _d uses it as is; e.g.
            // 500 gives a step of 0.5 on _p and _h and 500 on _d.
            alexLeft_p.GraduationStep = profileDownStep / 1000;
            alexLeft_p.Clear();
            float[] listDepth;
            int nDepthCount;
            // The _p axis also gets the file's explicit depth values and their count.
            _pstFile.GetDepthList(out listDepth, out nDepthCount);
            alexLeft_p.GradutaionValues = null;
            alexLeft_p.GradutaionValues = listDepth;
            alexLeft_p.GraduationCount = nDepthCount;

            CShiftLayer[] _ShiftLayersArr;
            // SubArray returns the count and fills one array, which all three left axes share.
            alexLeft_p.ShiftLayersCount = _pstFile.ShiftLayers.SubArray(out _ShiftLayersArr, 0, 0);
            alexLeft_p.ShiftLayersArr = null;
            alexLeft_p.ShiftLayersArr = _ShiftLayersArr;

            alextop_p.GraduationEnd = _pstFile.ShowTimeLength() / 1000f;
            alextop_p.GraduationStep = _pstFile.ExperimentPara.SampleInterval;

            alexLeft_d.Clear();
            alexLeft_d.GraduationBeg = 0;
            alexLeft_d.GraduationStep = profileDownStep;
            // The _d and _h left axes start at 0 and run past the maximum depth by the last shift
            // depth; e.g. 20 plus 1.5 ends at 21.5.
            alexLeft_d.GraduationEnd =  profileDownEnd + _pstFile.ShiftLayers.getLastShiftDepth();
            alexLeft_d.ShiftLayersCount = alexLeft_p.ShiftLayersCount;
            alexLeft_d.ShiftLayersArr = null;
            alexLeft_d.ShiftLayersArr = _ShiftLayersArr;

            alextop_d.GraduationStep = _pstFile.ExperimentPara.SampleInterval;
            alextop_d.GraduationEnd = _pstFile.AnalyzedPara.MaximumTime / 1000f;

            alexLeft_h.Clear();
            alexLeft_h.GraduationBeg = 0;
            alexLeft_h.GraduationEnd = profileDownEnd + _pstFile.ShiftLayers.getLastShiftDepth();
            alexLeft_h.GraduationStep = profileDownStep / 1000;
            alexLeft_h.ShiftLayersCount = alexLeft_p.ShiftLayersCount;
            alexLeft_h.ShiftLayersArr = null;
            alexLeft_h.ShiftLayersArr = _ShiftLayersArr;
            
            // Spans 1.5 times the largest velocity in 100 steps; e.g. 4000 gives an end of 6000
            // and a step of 60.
            alextop_h.GraduationEnd = _pstFile.get_MaxVp() * 1.5f;
            alextop_h.GraduationStep = alextop_h.GraduationEnd / 100;
        }
    }
}
