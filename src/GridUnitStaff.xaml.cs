/*
 * Shows one staff's per-depth rows (H, To, Tp, Vp, Tpe, Vpe) from App.ParallelSeismicFile in a
 * ListView and keeps them in step with the single-trace view grid_single. RefreshGridView rebuilds
 * an observable collection of myGridData rows from the section picked by StaffNumber. A selection
 * change in the list pushes its index into grid_single and, unless _isFromOthers marks it as
 * programmatic, bubbles MySelectItemChanged with the selected range. RefreshSelectedItem works the
 * other way, copying grid_single's current element back into its row. Vertical scrolling is
 * re-raised as ScrollBarPosChanged, and ColumnByParentConverter sizes the list columns from the
 * available width.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;


namespace SOLVEZA
{
    /// <summary>
    /// GridUnitStaff.xaml 的交互逻辑
    /// </summary>
    public partial class GridUnitStaff : UserControl
    {

        #region 定义

        /// <summary>
        /// 表示道统的编号
        /// </summary>
        public static readonly DependencyProperty StaffNumberProperty =
            DependencyProperty.Register("StaffNumber", typeof(int), typeof(GridUnitStaff), new UIPropertyMetadata(0));

        /// <summary>
        /// Raised by scroll_ScrollChanged through OnScrollBarPosChanged, with the vertical offset
        /// passed as the old value and the vertical change as the new value.
        /// </summary>
        public static readonly RoutedEvent ScrollBarPosChangedEvent =
            EventManager.RegisterRoutedEvent("ScrollBarPosChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<object>), typeof(GridUnitStaff));

        /// <summary>
        /// 完成选择指定的范围的事件
        /// </summary>
        private static readonly RoutedEvent MySelectItemChangedEvent =
            EventManager.RegisterRoutedEvent("MySelectItemChanged", RoutingStrategy.Bubble,
                typeof(SelecteRangeRoutedEventHandler), typeof(GridUnitStaff));

        /// <summary>
        /// 道统的编号
        /// </summary>
        public int StaffNumber
        {
            get { return (int)GetValue(StaffNumberProperty); }
            set { SetValue(StaffNumberProperty, value); }
        }


        #endregion 定义结束

        #region 变量
        /// <summary>
        /// Null until the first successful RefreshGridView. After that the same instance is cleared
        /// and refilled, so the ListView's ItemsSource keeps pointing at it and is only assigned
        /// once.
        /// </summary>
        private ObservableCollection<myGridData> ObservableObj;

        //复制的区域的起始索引值位置
        private int copyStartIndex;

        //复制的区域的个数
        private int copyItemCount;

        //复制时候的Profile的索引值
        private int copyProfileIndex = -1;

        //当前选择的节点索引值
        private int _lastSelectedIndex = -1;

        //当前被选择区域的起始索引
        private int _selStartIndex;

        //当前被选择区域的节点数量
        private int _selItemCount;

        //表示拖动鼠标，整个节点被中间选择。
        private bool _isFromOthers;
        #endregion 变量结束

        public GridUnitStaff()
        {
            InitializeComponent();

            // Every selection change, whether from the user or from code setting SelectedIndex,
            // goes through OnSelectedChanged.
            this.listview.SelectionChanged += OnSelectedChanged;
        }

        /// <summary>
        /// 刷新GridViewUnitStaff
        /// </summary>
        /// <param name="_mode"></param>
        public void UpdateView(RefreshStaffMode _mode)
        {
            // Falls back to the last index this control saw; an open file's SelectedIndex takes
            // precedence.
            int index = _lastSelectedIndex;
            if (App.ParallelSeismicFile != null && App.ParallelSeismicFile.IsOpen)
                index = App.ParallelSeismicFile.SelectedIndex;

            // RefreshWaveOrList is tested first and returns, so a mode carrying both flags skips
            // the single-trace branch. The rebuilt list's selection can still move grid_single
            // through OnSelectedChanged when the index actually changes.
            if ((_mode & RefreshStaffMode.RefreshWaveOrList) == RefreshStaffMode.RefreshWaveOrList)
            {
                RefreshGridView(index);
                return;
            }

            if ((_mode & RefreshStaffMode.RefreshSingle) == RefreshStaffMode.RefreshSingle)
            {
                //刷新单道数据
                this.grid_single.ReDraw(index);
                // After redrawing the trace, the list selection and row values are pulled back
                // from grid_single.
                RefreshSelectedItem();
            }
        }

        /// <summary>
        /// 重新加载并刷新数据
        /// </summary>
        public void RefreshGridView(int _selectedIndex)
        {
            // With no open file the method returns at once, leaving any existing rows in place.
            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen)
                return;

            // Reuses the existing collection by clearing it, so the binding set further down stays
            // valid.
            if (this.ObservableObj != null)
                this.Release();
            else
                this.ObservableObj = new ObservableCollection<myGridData>();

            List<DataElement> lstDataElement = GetRelevantDatas();
            if (lstDataElement != null)
            {
                DataElement dataElement = null;//当前走时对象。
                for (int i = 0; i < lstDataElement.Count; ++i)
                {
                    dataElement = lstDataElement[i];
                    // Null or invalid elements still get a row, so row i always matches
                    // DataLst[i]. Such rows keep only the depth (0 when the element is null) and
                    // show zero for every other value.
                    if (dataElement == null || dataElement.IsInvalid())
                    {
                        this.ObservableObj.Add(new myGridData
                        {
                            //如果表格的数据是空值或无效值，必须先保存当前节点的深度值
                            H = dataElement != null ? dataElement.Depth : 0,
                            To = 0, Tp = 0, Vp = 0, Tpe = 0, Vpe = 0
                        });
                    }
                    else
                    {
                        this.ObservableObj.Add(new myGridData
                        {
                            H = dataElement.Depth,
                            To = dataElement.To,
                            Tp = dataElement.Tp,
                            Vp = dataElement.Vp,
                            Tpe = dataElement.Tpe,
                            Vpe = dataElement.Vpe
                        });
                    }
                }

                // An empty section returns before any selection is made, and UpdateLayout is
                // skipped.
                if (this.ObservableObj.Count == 0)
                    return;

                int selectedIndex = _selectedIndex;
                // The source is bound only once; later rebuilds rely on Items.Refresh because the
                // same collection is refilled.
                if (this.listview.ItemsSource == null)
                    this.listview.ItemsSource = this.ObservableObj;

                this.listview.Items.Refresh();

                // An out-of-range index falls back to the first row. For example, with 10 rows,
                // index 12 or -1 becomes 0.
                if (selectedIndex < 0 || selectedIndex >= this.ObservableObj.Count)
                    selectedIndex = 0;
                // Marks the next selection change as programmatic, so OnSelectedChanged updates
                // the trace but raises no MySelectItemChanged; that handler clears the flag again.
                this._isFromOthers = true;
                this.listview.SelectedIndex = selectedIndex;
                this.listview.ScrollIntoView(this.ObservableObj[selectedIndex]);
            }
            this.UpdateLayout();
        }

        public void SetCurSelect(int curSelectIndex)
        {
            // Null rows or an out-of-range index leave the selection untouched.
            if (this.ObservableObj == null || curSelectIndex < 0 || curSelectIndex >= this.ObservableObj.Count)
                return;

            // The flag is set around the assignment so any SelectionChanged raised during it stays
            // internal. It is then cleared explicitly, which also covers the case where the index
            // did not change and no handler ran.
            this._isFromOthers = true;
            this.listview.SelectedIndex = curSelectIndex;
            this._isFromOthers = false;

            //SelectedIndex发生改变之后，由于某种原因没被更新，于是想到了UpdateLayout和UpdateDefaultStyle等，
            //好不容易想起了可以重新选中看看，结果如下
            var item = this.listview.ItemContainerGenerator.ContainerFromIndex(curSelectIndex) as ListViewItem;
            // A generated row container is focused so the row shows as current. When no container
            // exists yet, as for a row not yet shown, the list scrolls to the item instead.
            if (item != null)
            {
                if (!item.IsFocused)
                    item.Focus();
            }
            else
            if (curSelectIndex < listview.Items.Count)
                listview.ScrollIntoView(listview.Items[curSelectIndex]);

            // Recorded so that UpdateView can reuse it when no file is open.
            _lastSelectedIndex = curSelectIndex;
        }

        /// <summary>
        /// 刷新ListView上选中的数据。
        /// </summary>
        public void RefreshSelectedItem()
        {
            // Nothing to sync before the first RefreshGridView has created the rows.
            if (this.ObservableObj == null)
                return;

            _isFromOthers = true;
            // The index comes from grid_single here, the reverse of RefreshSingleWave, which
            // pushes the list index into grid_single.
            int curSelectedIndex = grid_single.SelectedIndex;
            this.listview.SelectedIndex = curSelectedIndex;

            var dataElement = grid_single.CurrentDataElement;
            if (dataElement != null && curSelectedIndex >= 0 && curSelectedIndex < this.ObservableObj.Count)
            {
                // Only To, Tp and Vp are copied back; H, Tpe and Vpe in the row keep their loaded
                // values.
                this.ObservableObj[curSelectedIndex].Tp = dataElement.Tp;
                this.ObservableObj[curSelectedIndex].To = dataElement.To;
                this.ObservableObj[curSelectedIndex].Vp = dataElement.Vp;

                // When _lastSelectedIndex is above 0, the preceding row's Vp is reloaded from the
                // file element at curSelectedIndex - 1, but only if that element is valid.
                if (this._lastSelectedIndex > 0)
                {
                    DataElement lastElement = App.ParallelSeismicFile.GetSpeclDataElement(this.StaffNumber, curSelectedIndex - 1);
                    if (lastElement != null && !lastElement.IsInvalid())
                        this.ObservableObj[curSelectedIndex - 1].Vp = lastElement.Vp;
                }
            }
            // Cleared here because a SelectionChanged raised above has already run with the flag
            // set.
            _isFromOthers = false;

            // Focuses the selected row if its container has been generated; otherwise nothing
            // further happens.
            var item = this.listview.ItemContainerGenerator.ContainerFromIndex(curSelectedIndex) as ListViewItem;
            if (item != null)
            {
                if (!item.IsFocused)
                    item.Focus();
            }
        }

        #region 共公方法
        /// <summary>
        /// 修改顶部刻度尺的刻度范围。
        /// </summary>
        /// <param name="fs">起始刻度</param>
        /// <param name="fe">结束刻度</param>
        public void UpdateTopAlexGraduation(float fs, float fe, float fstep)
        {
            // Passes the start, end and step values straight to the top axis control.
            this.wave_alexTop.GraduationBeg = fs;
            this.wave_alexTop.GraduationEnd = fe;
            this.wave_alexTop.GraduationStep = fstep;
        }
        #endregion 共公方法结束

        /// <summary>
        /// 返回与整个统相关的Collection集合。
        /// </summary>
        /// <returns></returns>
        protected SectionDataCollection GetRelevantSection()
        {
            // Only staff numbers 0 to 3 map to a section. For example, StaffNumber 4 returns null
            // even if SectionLst has five entries.
            if (this.StaffNumber < 0 || this.StaffNumber >= 4)
                return null;

            // Also returns null when the list has no entry at this staff's index, e.g. StaffNumber
            // 2 with only two sections.
            if (App.ParallelSeismicFile.SectionLst == null ||
                App.ParallelSeismicFile.SectionLst.Count <= this.StaffNumber)
                return null;

            return App.ParallelSeismicFile.SectionLst[this.StaffNumber];
        }

        /// <summary>
        /// 获取与整个道统相关的数据。
        /// </summary>
        /// <returns></returns>
        protected List<DataElement> GetRelevantDatas()
        {
            // A null section passes through as null, and RefreshGridView then adds no rows.
            SectionDataCollection oSection = this.GetRelevantSection();
            if (oSection == null)
                return null;

            return oSection.DataLst;
        }

        /// <summary>
        /// 返回指定位置zero based的走时消息
        /// </summary>
        /// <param name="pos_zero"></param>
        /// <returns></returns>
        protected DataElement GetSpeclDataEle(int pos_zero)
        {
            List<DataElement> lstDataElement = this.GetRelevantDatas();
            // Any index outside 0..Count-1, such as -1 or Count, returns null rather than
            // throwing.
            if (lstDataElement != null && pos_zero >= 0 && pos_zero < lstDataElement.Count)
                return lstDataElement[pos_zero];

            return null;
        }

        /// <summary>
        /// 返回当前用作触发的Datas
        /// </summary>
        /// <returns></returns>
        protected List<DataElement> GetTriggerDatas()
        {
            //提取触发道信息
            ExperimentParameter ep = App.ParallelSeismicFile.ExperimentPara;
            // The trigger channel indexes SectionLst directly and is checked against ProfileCount,
            // not against SectionLst.Count. A negative or too-large channel returns null.
            int trigger_chnn = ep.TriggerChnn;                    //采集的触发道
            if (trigger_chnn >= 0 && trigger_chnn < ep.ProfileCount)
                return App.ParallelSeismicFile.SectionLst[trigger_chnn].DataLst;

            return null;
        }

        /// <summary>
        /// 释放数据
        /// </summary>
        private void Release()
        {
            // Each slot is nulled before Clear, and the collection instance itself is kept so the
            // ListView binding survives.
            if (this.ObservableObj != null)
            {
                for (int i = 0; i < this.ObservableObj.Count; ++i)
                    this.ObservableObj[i] = null;
                this.ObservableObj.Clear();
            }
        }

        /// <summary>
        /// 所选择的项目发生了改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSelectedChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads SelectedIndex, which is the anchor of a multi-row selection, rather than an
            // index from the event args.
            int selectIndex = this.listview.SelectedIndex;
            if (selectIndex >= 0 && selectIndex < this.ObservableObj.Count)
            {
                this._selStartIndex = selectIndex;
                //计算当前所选区域的起始索引位置和节点数量
                if (this.listview.SelectedItems.Count > 1)
                {
                    // With several rows selected, the first and last entries of SelectedItems are
                    // compared by depth. If the first is deeper, the range is taken to extend
                    // upward from the anchor, so its start moves back. For example, anchor 7 with
                    // 3 rows gives start 7 - 3 + 1 = 5.
                    this._selItemCount = this.listview.SelectedItems.Count;
                    var start = this.listview.SelectedItems[0] as myGridData;
                    var end = this.listview.SelectedItems[_selItemCount - 1] as myGridData;
                    if (start.H > end.H)
                        this._selStartIndex = this._selStartIndex - this._selItemCount + 1;
                }
                else
                {
                    this._selStartIndex = selectIndex;
                    this._selItemCount = 1;
                }

                // The trace always follows the anchor index, not the start of the range.
                this.RefreshSingleWave(selectIndex);

                //对外派发事件。
                if (!_isFromOthers)
                    this.OnMySelectItemChanged(selectIndex, new MySelectRanges(this._selStartIndex, this._selItemCount));
            }

            // Marks the event handled so it does not bubble past this control, and clears the
            // programmatic flag for the next change.
            e.Handled = true;
            this._isFromOthers = false;

            // Stores -1 when the selection is cleared.
            _lastSelectedIndex = selectIndex;
        }

        /// <summary>
        /// 刷新单个波形
        /// </summary>
        private void RefreshSingleWave(int _selectedIndex)
        {
            //刷新单道数据
            if (this.grid_single.SelectedIndex == _selectedIndex)
                this.grid_single.SelectedIndex = -1;
            // When the same index is reassigned, grid_single is first set to -1. That way the
            // assignment that follows is a change from -1 rather than a repeat of the same value.
            this.grid_single.SelectedIndex = _selectedIndex;
        }

        #region 事件处理

        /// <summary>
        /// 滚动栏。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void scroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Horizontal-only scrolls and zero vertical change are ignored, so listeners only hear
            // about vertical movement.
            if (Math.Abs(e.VerticalChange) > double.Epsilon)
                this.OnScrollBarPosChanged(e.VerticalOffset, e.VerticalChange);
        }

        /// <summary>
        /// 滚动条位置改变的事件。
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> ScrollBarPosChanged
        {
            add { this.AddHandler(ScrollBarPosChangedEvent, value); }
            remove { this.RemoveHandler(ScrollBarPosChangedEvent, value); }
        }

        /// <summary>
        /// 引发ScrollBarPosChanged事件。
        /// </summary>
        public void OnScrollBarPosChanged(object oldValue, object newValue)
        {
            // The args are tagged with ScrollBarPosChangedEvent so that RaiseEvent routes them to
            // handlers added through ScrollBarPosChanged.
            RoutedPropertyChangedEventArgs<object> args =
              new RoutedPropertyChangedEventArgs<object>(oldValue, newValue, ScrollBarPosChangedEvent);
            this.RaiseEvent(args);
        }

        /// <summary>
        /// 选择区域改变时的事件
        /// </summary>
        public event SelecteRangeRoutedEventHandler MySelectItemChanged
        {
            add { this.AddHandler(MySelectItemChangedEvent, value); }
            remove { this.RemoveHandler(MySelectItemChangedEvent, value); }
        }

        /// <summary>
        /// 引发MySelectItemChanged事件。
        /// </summary>
        public void OnMySelectItemChanged(int sel, MySelectRanges ranges)
        {
            // The args carry StaffNumber, so a listener above several staffs can tell which one
            // raised the event.
            SelectedRangeRoutedEventArgs args =
              new SelectedRangeRoutedEventArgs(this.StaffNumber, sel, ranges, MySelectItemChangedEvent);
            this.RaiseEvent(args);
        }

        #endregion 事件处理

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only staff 0 relabels its second column to "T(us)"; other staffs keep the header
            // defined in XAML. The guard avoids indexing into a view with fewer than two columns.
            if(StaffNumber==0)
            {
                var view = this.listview.View as GridView;
                if(view!=null&&view.Columns!=null&&view.Columns.Count>1)
                {
                    view.Columns[1].Header = "T(us)";
                }
            }
        }
    }

    /// <summary>
    /// myGridData
    /// </summary>
    public class myGridData : INotifyPropertyChanged
    {
        /// <summary>
        /// 表示H（单位m）
        /// </summary>
        private float _h;
        /// <summary>
        /// Each setter in this row model raises PropertyChanged only when the value really changes.
        /// This is what lets RefreshSelectedItem update a displayed cell just by assigning the
        /// property.
        /// </summary>
        public float H
        {
            get { return this._h; }
            set
            {
                if (this._h != value)
                {
                    this._h = value;
                    this.OnPropertyChanged("H");
                }
            }
        }

        /// <summary>
        /// 表示To
        /// </summary>
        private float _to;
        public float To
        {
            get { return this._to; }
            set
            {
                if (this._to != value)
                {
                    this._to = value;
                    this.OnPropertyChanged("To");
                }
            }
        }

        /// <summary>
        /// 表示Tp
        /// </summary>
        private float _tp;
        public float Tp
        {
            get { return this._tp; }
            set
            {
                if (this._tp != value)
                {
                    this._tp = value;
                    this.OnPropertyChanged("Tp");
                }
            }
        }

        /// <summary>
        /// 表示Vp
        /// </summary>
        private float _vp;
        public float Vp
        {
            get { return this._vp; }
            set
            {
                if (this._vp != value)
                {
                    this._vp = value;
                    this.OnPropertyChanged("Vp");
                }
            }
        }

        /// <summary>
        /// 表示Tpe
        /// </summary>
        private float _tpe;
        public float Tpe
        {
            get { return this._tpe; }
            set
            {
                if (this._tpe != value)
                {
                    this._tpe = value;
                    this.OnPropertyChanged("Tpe");
                }
            }
        }

        /// <summary>
        /// 表示Vpe
        /// </summary>
        private float _vpe;
        public float Vpe
        {
            get { return this._vpe; }
            set
            {
                if (this._vpe != value)
                {
                    this._vpe = value;
                    this.OnPropertyChanged("Vpe");
                }
            }
        }

        #region INotifyPropertyChanged 接口的实现

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The property name passed in must match the bound property name exactly, or the binding
        /// will not refresh.
        /// </summary>
        protected void OnPropertyChanged(string PropertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }

        #endregion INotifyPropertyChanged 接口的实现结束

    }

    /// <summary>
    /// 表示当前选择的Grid项目的起始索引和被选择的数量。
    /// </summary>
    public class MySelectRanges
    {
        public MySelectRanges() { }

        /// <summary>
        /// Built by OnSelectedChanged from the computed start index and row count.
        /// </summary>
        public MySelectRanges(int _startI, int _Count)
        {
            this._selStartI = _startI;
            this._selectCount = _Count;
        }

        /// <summary>
        /// 起始索引值位置
        /// </summary>
        private int _selStartI;
        public int SelStartI
        {
            get { return this._selStartI; }
            set { this._selStartI = value; }
        }

        /// <summary>
        /// 表示被选择的数量
        /// </summary>
        private int _selectCount;
        public int SelectCount
        {
            get { return this._selectCount; }
            set { this._selectCount = value; }
        }
    }

    /// <summary>
    /// The total width is split evenly over five columns, with a floor of 50 for column 0 and 80
    /// for the rest. For example, a width of 300 gives 60, so column 0 gets 60 and column 2 gets
    /// 80.
    /// </summary>
    public class ColumnByParentConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// 根据Converter绑定的宽度，如果不够宽度，那么取最小宽度
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //value是当前控件的总宽度，但是要根据父控件的宽度变化情况取值
            var width = (double)value;

            // The ConverterParameter must be a numeric string, since int.Parse throws on null or
            // non-numeric text.
            var columnIndex = int.Parse(parameter as string);

            //一个表格总共5列
            width = width / (double)5;

            double minimumWidth = columnIndex == 0 ? 50 : 80;

            if (width < minimumWidth)
                width = minimumWidth;

            return width;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the width unchanged, as a double.
            return (double)value;
        }
    }
}
