/*
 * Shows one section of seismic traces three ways, original, decimated and processed by the native
 * CCallFirstAlgorithm.SOLVEZACalFirstT routine, each in a single-curve view (scOrg, scExtract,
 * scResult) and a page view (pageOrg, pageExtract, pageResult). Init must run after construction:
 * it wires the views' events, loads the section from App.ParallelSeismicFile, builds the decimated
 * collection from the original and the result collection from the decimated one, then binds all
 * three. Picking another decimated length recomputes both derived collections through UpdateData.
 * Selection, mouse point, scroll offset, magnification and display mode changes raised by any view
 * are pushed to the others, with _selectedIndex as the shared current trace that every redraw
 * receives.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// CRSMCallFirstWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CRSMCallFirstWindow : Window
    {
        #region 成员变量
        /// <summary>
        /// Samples per original trace; stays 512 until InitializedDatas reads the experiment
        /// parameters, and is divided by SparseSampleLen to get the decimation step.
        /// </summary>
        int _sampleLen = 512;
        /// <summary>
        /// Original sample interval, scaled in OnExtrctPntSelectedChanged to give dT.
        /// </summary>
        float _sampleInterval = 1f;
        /// <summary>
        /// Experiment delay time multiplied by 0.001, handed to the algorithm parameters in
        /// CalculateResultDatas.
        /// </summary>
        float _sampleDelay;

        /// <summary>
        /// Sample interval of the decimated data, derived as _sampleLen / SparseSampleLen *
        /// _sampleInterval; for example 4096 / 1024 * 1 = 4. It converts the index outputs of the
        /// algorithm into time.
        /// </summary>
        public float dT
        {
            get { return (float)GetValue(dTProperty); }
            set { SetValue(dTProperty, value); }
        }

        public static readonly DependencyProperty dTProperty =
            DependencyProperty.Register("dT", typeof(float), typeof(CRSMCallFirstWindow), new PropertyMetadata(1f));

        /// <summary>
        /// Samples each trace keeps after decimation; one of the options listed in cmbExtractPnt.
        /// </summary>
        public int SparseSampleLen
        {
            get { return (int)GetValue(SparseSampleLenProperty); }
            set { SetValue(SparseSampleLenProperty, value); }
        }

        public static readonly DependencyProperty SparseSampleLenProperty =
            DependencyProperty.Register("SparseSampleLen", typeof(int), typeof(CRSMCallFirstWindow), new PropertyMetadata(512));

        /// <summary>
        /// 1 when rbMSEDE is checked, otherwise 0; forwarded to the result views as their reference
        /// mode.
        /// </summary>
        public int MSEFormat
        {
            get { return (int)GetValue(MSEFormatProperty); }
            set { SetValue(MSEFormatProperty, value); }
        }

        public static readonly DependencyProperty MSEFormatProperty =
            DependencyProperty.Register("MSEFormat", typeof(int), typeof(CRSMCallFirstWindow), new UIPropertyMetadata(0, new PropertyChangedCallback(OnDependencyPropertyChanged)));
        /// <summary>
        /// Reference values offered in cmbReferenceValue, filled in InitializedDatas.
        /// </summary>
        List<float> _lstReferenceValue;
        /// <summary>
        /// Current reference value; its default 2.0 is the item at index 1 of the list.
        /// </summary>
        float _fReferenceValue = 2.0f;

        /// <summary>
        /// All three collections keep one entry per trace at the same position, null entries
        /// included, so one index addresses the same trace in each.
        /// </summary>
        SectionDataCollection _orgSectionDatas = null;          //原始数据
        SectionDataCollection _sparseSectionDatas = null;       //稀疏后数据
        SectionDataCollection _resultSectionDatas = null;       //计算结果数据

        public SectionDataCollection ResultSectionDatas
        {
            get { return _resultSectionDatas; }
            set { _resultSectionDatas = value; }
        }

        /// <summary>
        /// -1 means no trace is selected; set from the original data's TailIndex on first binding,
        /// then moved by views and arrow keys.
        /// </summary>
        int _selectedIndex = -1;        //当前点的逻辑编号
        #endregion

        #region 构造函数销毁函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public CRSMCallFirstWindow()
        {
            this.InitializeComponent();
        }
        #endregion
        #region Window事件/初始化数据

        /// <summary>
        /// Window加载事件
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Nothing is drawn inside the designer.
            if (ShareElement.IsInDesignMode(this))
            {
                return;
            }
            // Each page whose AdjustScrollViewHeight call returns false is redrawn here directly.
            if (!pageOrg.AdjustScrollViewHeight())
            {
                pageOrg.ReDraw(_selectedIndex, false);
            }
            if (!pageExtract.AdjustScrollViewHeight())
            {
                pageExtract.ReDraw(_selectedIndex, false);
            }
            if (!pageResult.AdjustScrollViewHeight())
            {
                pageResult.ReDraw(_selectedIndex, false);
            }
            // The single curves are redrawn for every curve number (-1), with full content.
            ValideSingleCurve(-1, false);
        }
        private static void OnDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CRSMCallFirstWindow dlg = d as CRSMCallFirstWindow;
        }

        /// <summary>
        /// 切换显示模式
        /// </summary>
        /// <param name="_senderNumber"></param>
        /// <param name="objParameter"></param>
        private void OnSynchronousDataMode(int _senderNumber, object objParameter)
        {
            // The parameter must be a boxed int mode; the view that raised the event is skipped,
            // and each other page gets IsFromOtherCurve set before its mode changes.
            int nCurrentMode = (int)objParameter;
            if (_senderNumber != pageOrg.CurveNumber)
            {
                pageOrg.IsFromOtherCurve = 1;
                pageOrg.CurrentDataMode = nCurrentMode;
            }
            if (_senderNumber != pageExtract.CurveNumber)
            {
                pageExtract.IsFromOtherCurve = 1;
                pageExtract.CurrentDataMode = nCurrentMode;
            }
            if (_senderNumber != pageResult.CurveNumber)
            {
                pageResult.IsFromOtherCurve = 1;
                pageResult.CurrentDataMode = nCurrentMode;
            }
            //刷新图形
            ValideTrainWave(-1, false);
        }
        #endregion
        #region 计算控制

        /// <summary>
        /// Order matters: events are connected first, InitializedDatas creates _orgSectionDatas and
        /// the empty derived collections, and only then can the calculation run, since
        /// CalculateCurveDatas returns at once while the original data is null. Binding with true
        /// also sets the initial selection.
        /// </summary>
        public void Init()
        {
            //连接事件
            ConnectEvent();
            //初始化参数设置
            InitializedDatas();
            CalculateCurveDatas();
            ResetCurveDataSource(true);
        }

        /// <summary>
        /// Only false does any work; true returns without changes. Without loaded data nothing is
        /// recomputed.
        /// </summary>
        public void UpdateData(bool bSaveAndValidate)
        {
            if (bSaveAndValidate == false)
            {
                if (_orgSectionDatas == null)
                {
                    return;
                }
                //重新计算
                CalculateCurveDatas();
                ResetCurveDataSource(false);
                //刷新视图
                ValideSingleCurve(-1, false);
                ValideTrainWave(-1, false);
            }
        }

        /// <summary>
        /// 计算控制
        /// </summary>
        private void CalculateCurveDatas()
        {
            //对空检查
            if (_orgSectionDatas == null || _orgSectionDatas.DataLst == null)
            {
                return;
            }
            //挂起等待
            CustomWait.Start();
            // Decimation must come first because the result pass reads _sparseSectionDatas; an
            // exception from either pass is shown in a message box, and the steps after the catch
            // still run.
            try
            {
                //稀疏
                CalculateSparseDatas();
                //计算
                CalculateResultDatas();
            }
            catch (Exception ex)
            {
                myMessageBox.Show(System.Windows.Application.Current.MainWindow, ex.Message);
            }
            //系统回收计算功能使用的内存
            GC.Collect();
            //挂起等待
            CustomWait.Stop();
        }

        /// <summary>
        /// 稀疏计算
        /// </summary>
        private void CalculateSparseDatas()
        {
            // Integer step handed to SparseDataElement; for example 4096 / 1024 = 4, and 1 when
            // both lengths are equal.
            int nInterval = _sampleLen / SparseSampleLen;
            // The decimated collection is emptied and takes VMax and KbyTrigger from the original
            // before any trace is appended.
            _sparseSectionDatas.Clear(false);
            _sparseSectionDatas.VMax = _orgSectionDatas.VMax;
            _sparseSectionDatas.KbyTrigger = _orgSectionDatas.KbyTrigger;
            foreach (DataElement element in _orgSectionDatas.DataLst)
            {
                // A null trace stays a null entry so positions match the original collection.
                if (null == element)
                {
                    _sparseSectionDatas.AppendDataElement(null);
                    continue;
                }
                _sparseSectionDatas.AppendDataElement(element.SparseDataElement(nInterval));
            }
            // VMax and the range index are recomputed only after every trace is appended.
            _sparseSectionDatas.CalculateVMax();
            _sparseSectionDatas.ResetRangeIndex();
        }

        /// <summary>
        /// 计算数据
        /// </summary>
        private void CalculateResultDatas()
        {
            _resultSectionDatas.Clear(false);
            _resultSectionDatas.VMax = _orgSectionDatas.VMax;
            _resultSectionDatas.KbyTrigger = _orgSectionDatas.KbyTrigger;
            //整体参数
            CCallFirstAlgorithm.SOLVEZA_CAL_FIRST_SETPARAM pPara = new CCallFirstAlgorithm.SOLVEZA_CAL_FIRST_SETPARAM();
            // One set of parameters, built from the delay, the decimated length and dT, is shared
            // by every trace.
            pPara.SetDefault(_sampleDelay, SparseSampleLen, dT);
            //循环数据
            foreach (DataElement element in _sparseSectionDatas.DataLst)
            {
                if (null == element)
                {
                    _resultSectionDatas.AppendDataElement(null);
                    continue;
                }
                //局部参数
                CCallFirstAlgorithm.SOLVEZA_CAL_FIRST_GETPARAM pResult = new CCallFirstAlgorithm.SOLVEZA_CAL_FIRST_GETPARAM();
                // Length of the decimated trace, used for the input copy and both output buffers.
                int nSULen = element.DataLen;
                //创建结果对象
                unsafe
                {
                    // Defaults are set before the data length so that the length is not left at
                    // the default value.
                    pResult.SetDefault();
                    pResult.nS1RDataLen = nSULen;

                    // Two unmanaged output buffers of nSULen floats, zeroed by the loop below
                    // because AllocHGlobal leaves memory uninitialised, then handed to the native
                    // call through pResult.
                    float* S1R = (float*)(void*)Marshal.AllocHGlobal(Marshal.SizeOf(typeof(float)) * nSULen);
                    float* DifS1R = (float*)(void*)Marshal.AllocHGlobal(Marshal.SizeOf(typeof(float)) * nSULen);
                    for (int i = 0; i < nSULen; i++)
                    {
                        S1R[i] = 0f;
                        DifS1R[i] = 0f;
                    }
                    pResult.S1R = S1R;
                    pResult.DifS1R = DifS1R;

                    // The trace samples are copied into a separate unmanaged input buffer of the
                    // same length.
                    IntPtr pSU = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(float)) * nSULen);
                    Marshal.Copy(element.pDatas, 0, pSU, element.DataLen);

                    // On success the outputs are copied into managed arrays with NaN replaced by
                    // 0; on failure the trace becomes a null entry so positions still match.
                    if (CCallFirstAlgorithm.SOLVEZACalFirstT(pSU, nSULen, ref pPara, ref pResult))
                    {
                        float[] S1R_Result = new float[nSULen];
                        float[] DifS1R_Result = new float[nSULen];

                        for (int i = 0; i < nSULen; i++)
                        {
                            S1R_Result[i] = Double.IsNaN(S1R[i]) ? 0.0f : S1R[i];
                            DifS1R_Result[i] = Double.IsNaN(DifS1R[i]) ? 0.0f : DifS1R[i];
                        }
                        // ST of 0 or dT of 0 gives 2; otherwise 1,000,000 / ST / dT, truncated,
                        // e.g. ST 500 and dT 4 give 500.
                        int nSj = (int)(pResult.ST == 0 || MyMath.Equal((double)dT, 0d) ? 2d : 1000000.0 / pResult.ST / dT);      //排除首波
                        // TI[0] and TAI[0] are sample indices turned into times by dT; for example
                        // TI[0] = 30 with dT = 4 gives 120.
                        float fT11 = pResult.TI[0] * dT;
                        float fTaT11 = pResult.TAI[0] * dT;
                        // The result trace is built from the decimated trace by ReplaceDatas with
                        // both output arrays and the derived values.
                        _resultSectionDatas.AppendDataElement(element.ReplaceDatas(S1R_Result, DifS1R_Result, SparseSampleLen, nSj, fT11, fTaT11));
                        //释放临时内存
                        S1R_Result = null;
                        DifS1R_Result = null;
                    }
                    else
                    {
                        _resultSectionDatas.AppendDataElement(null);
                    }
                    //释放非托管内存区域
                    Marshal.FreeHGlobal((IntPtr)S1R);
                    Marshal.FreeHGlobal((IntPtr)DifS1R);
                    Marshal.FreeHGlobal(pSU);
                }
            }
            // As with the decimated collection, VMax and the range index are recomputed once the
            // list is complete.
            _resultSectionDatas.CalculateVMax();
            _resultSectionDatas.ResetRangeIndex();
        }

        /// <summary>
        /// 从新初始化曲线
        /// </summary>
        /// <param name="bInit">是否是初始化曲线</param>
        private void ResetCurveDataSource(bool bInit)
        {
            //如果是第一次加载曲线
            if (bInit)
            {
                // Setting Items to null first makes the next assignment a change even when the
                // same collection instance is assigned again.
                scOrg.Items = null;
                scOrg.Items = _orgSectionDatas;
                // The first selection is the original data's TailIndex, or -1 when there is no
                // data.
                _selectedIndex = _orgSectionDatas == null ? -1 : _orgSectionDatas.TailIndex;
                scOrg.SelectedIndex = _selectedIndex;
                pageOrg.SetSectionDatas(_orgSectionDatas, _selectedIndex);
            }
            //当前点_selectedIndex重新选择
            _selectedIndex = scOrg.SelectedIndex;
            //稀疏曲线矩阵数据
            scExtract.Items = null;
            // The derived views are bound with the selection read back from scOrg, so they open on
            // the trace the original view shows.
            scExtract.Items = _sparseSectionDatas;
            scExtract.SelectedIndex = _selectedIndex;
            pageExtract.SetSectionDatas(_sparseSectionDatas, _selectedIndex);
            //拾取曲线矩阵数据
            scResult.Items = null;
            scResult.Items = _resultSectionDatas;
            scResult.SelectedIndex = _selectedIndex;
            pageResult.SetSectionDatas(_resultSectionDatas, _selectedIndex);
        }

        /// <summary>
        /// 连接事件
        /// </summary>
        private void ConnectEvent()
        {
            //曲线显示模式
            pageOrg.DataModeChanged += new SynchronousCurveEventHandler(OnSynchronousDataMode);
            // Each kind of event from the three pages goes to one handler, which receives the
            // sender's curve number and skips or flags views from that.
            pageExtract.DataModeChanged += new SynchronousCurveEventHandler(OnSynchronousDataMode);
            pageResult.DataModeChanged += new SynchronousCurveEventHandler(OnSynchronousDataMode);
            //鼠标点的编号改变
            pageOrg.SelectedIndexEvent += new SynchronousCurveEventHandler(OnSynchronousSelectedIndex);
            pageExtract.SelectedIndexEvent += new SynchronousCurveEventHandler(OnSynchronousSelectedIndex);
            pageResult.SelectedIndexEvent += new SynchronousCurveEventHandler(OnSynchronousSelectedIndex);
            //联动鼠标点的移动
            pageOrg.MousePointChanged += new SynchronousCurveEventHandler(OnSynchronousMousePoint);
            pageExtract.MousePointChanged += new SynchronousCurveEventHandler(OnSynchronousMousePoint);
            pageResult.MousePointChanged += new SynchronousCurveEventHandler(OnSynchronousMousePoint);
            //联动方下关键帧
            pageOrg.ScrollViewerKeyDown += new SynchronousCurveEventHandler(OnSynchronousScrollViewerKeyDown);
            pageExtract.ScrollViewerKeyDown += new SynchronousCurveEventHandler(OnSynchronousScrollViewerKeyDown);
            pageResult.ScrollViewerKeyDown += new SynchronousCurveEventHandler(OnSynchronousScrollViewerKeyDown);
            //联动scrollViewer
            pageOrg.ScrollViewerOffsetChanged += new SynchronousCurveEventHandler(OnSynchronousScrollVerOffset);
            pageExtract.ScrollViewerOffsetChanged += new SynchronousCurveEventHandler(OnSynchronousScrollVerOffset);
            pageResult.ScrollViewerOffsetChanged += new SynchronousCurveEventHandler(OnSynchronousScrollVerOffset);

            //同步改变manifyIndex
            scOrg.ManifyIndexChaned += new SynchronousCurveEventHandler(OnSynchronousManifyIndex);
            scExtract.ManifyIndexChaned += new SynchronousCurveEventHandler(OnSynchronousManifyIndex);
            scResult.ManifyIndexChaned += new SynchronousCurveEventHandler(OnSynchronousManifyIndex);
        }

        /// <summary>
        /// 初始化参数设置
        /// </summary>
        private void InitializedDatas()
        {
            //当前设计参考值
            _lstReferenceValue = new List<float>() { 1.75f, 2.0f, 2.5f, 3.0f, 3.5f, 4.0f, 5.0f, 7.0f, 10.0f };
            //作为ComboBox下拉框内容来源
            cmbReferenceValue.ItemsSource = null;
            // Items show two decimals, e.g. 1.75 and 2.00.
            cmbReferenceValue.ItemStringFormat = "{0:F2}";
            cmbReferenceValue.ItemsSource = _lstReferenceValue;
            //选择默认的_FReferenceValue=2
            cmbReferenceValue.SelectedIndex = 1;
            // With no open file or no section index (-1) the method returns here, leaving the
            // collections null, so Init's calculation and UpdateData do nothing.
            int nSpareLineIndex = App.ParallelSeismicFile.CallFirstIndex;
            if (!App.ParallelSeismicFile.IsOpen || -1 == nSpareLineIndex)
            {
                return;
            }

            _sampleLen = App.ParallelSeismicFile.ExperimentPara.SampleLength;
            _sampleInterval = App.ParallelSeismicFile.ExperimentPara.SampleInterval;
            // The delay time is multiplied by 0.001 before it goes to the algorithm.
            _sampleDelay = App.ParallelSeismicFile.ExperimentPara.DelayTime * 0.001f;
            //稀疏道 数据
            List<int> lst = new List<int>();//显示稀疏道的选项
            // Options are powers of two from 1024, floor(log2(_sampleLen / 1024)) of them,
            // followed by _sampleLen itself; for 4096 that gives 1024, 2048, 4096, and below 1024
            // only _sampleLen is offered. The integer division comes first, so 3000 gives 3000 /
            // 1024 = 2, log2 = 1, and the list 1024, 3000.
            if (1024 <= _sampleLen)
            {
                //最大采样长度
                int nMaxSampleLen = 1024;
                //重复次数
                int nRepeatTime = (int)Math.Log((((_sampleLen / nMaxSampleLen) * 1.0d)), 2.0d);         //维持计算的数据大于等于1024
                for (int i = 0; i < nRepeatTime; i++)
                {
                    int nSampleLen = (int)(nMaxSampleLen * Math.Pow(2, i));
                    lst.Add(nSampleLen);
                }
            }
            lst.Add(_sampleLen);
            cmbExtractPnt.ItemsSource = null;
            cmbExtractPnt.ItemsSource = lst;
            // The smallest length is the default choice.
            cmbExtractPnt.SelectedIndex = 0;
            // A missing section clears all three collections, so the calculations are skipped.
            SectionDataCollection sectionDatas = App.ParallelSeismicFile.GetSpeclSection(nSpareLineIndex);
            if (sectionDatas == null)
            {
                _orgSectionDatas = null;
                _sparseSectionDatas = null;
                _resultSectionDatas = null;
                return;
            }
            // The window works on a clone of the section; the derived collections start empty and
            // are filled by CalculateCurveDatas.
            _orgSectionDatas = sectionDatas.Clone();
            _orgSectionDatas.CalculateVMax();
            _orgSectionDatas.ResetRangeIndex();
            _sparseSectionDatas = new SectionDataCollection();
            _resultSectionDatas = new SectionDataCollection();

        }

        private void OnExtrctPntSelectedChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item must be a boxed int from the list built in InitializedDatas.
            // Nothing happens only when both the choice and the current length equal _sampleLen,
            // e.g. a 512-sample file keeping its 512 default.
            int nExtraPnt = (int)cmbExtractPnt.SelectedValue;
            int nSparseSampleLen = SparseSampleLen;
            if (nExtraPnt == _sampleLen && nSparseSampleLen == _sampleLen)
            {
                return;
            }
            SparseSampleLen = nExtraPnt;
            // dT follows the new length, e.g. 4096 / 2048 * 1 = 2.
            dT = _sampleLen * 1.0f / SparseSampleLen * _sampleInterval;
            UpdateData(false);
            // Focus goes back to scOrg; Window_KeyDown ignores arrow keys while spPara has focus.
            this.scOrg.Focus();
        }

        /// <summary>
        /// 参考值
        /// </summary>
        private void OnReferenceValueChanged(object sender, SelectionChangedEventArgs e)
        {
            // The reference value only changes the result views.
            _fReferenceValue = (float)cmbReferenceValue.SelectedValue;
            scResult.ReferenceValue = _fReferenceValue;
            pageResult.ResetReferenceValue(_fReferenceValue);
            this.scOrg.Focus();
        }

        /// <summary>
        /// 刷新单曲线
        /// </summary>
        /// <param name="nCurveNum">曲线编号: -1：全部刷新;0：原始曲线;1：抽稀曲线;2：拾取曲线</param>
        /// <param name="bOnlyAssitLine">是否只刷新辅助线（水平参考线与竖直游标）</param>
        private void ValideSingleCurve(int nCurveNum, bool bOnlyAssitLine)
        {
            // -1 redraws all three single curves; 0, 1 and 2 redraw only the original, decimated
            // or result curve.
            if (-1 == nCurveNum || 0 == nCurveNum)
            {
                scOrg.ReDraw(_selectedIndex, bOnlyAssitLine);
            }
            if (-1 == nCurveNum || 1 == nCurveNum)
            {
                scExtract.ReDraw(_selectedIndex, bOnlyAssitLine);
            }
            if (-1 == nCurveNum || 2 == nCurveNum)
            {
                scResult.ReDraw(_selectedIndex, bOnlyAssitLine);
            }
        }
        /// <summary>
        /// 刷新车次波
        /// </summary>
        /// <param name="nCurveNum">曲线编号: -1：全部刷新;0：原始曲线;1：抽稀曲线;2：拾取曲线</param>
        /// <param name="bOnlyAssitLine">是否只刷新辅助线（水平参考线与竖直游标）</param>
        private void ValideTrainWave(int nCurveNum, bool bOnlyAssitLine)
        {
            if (-1 == nCurveNum || 0 == nCurveNum)
            {
                pageOrg.ReDraw(_selectedIndex, bOnlyAssitLine);
            }
            if (-1 == nCurveNum || 1 == nCurveNum)
            {
                pageExtract.ReDraw(_selectedIndex, bOnlyAssitLine);
            }
            if (-1 == nCurveNum || 2 == nCurveNum)
            {
                pageResult.ReDraw(_selectedIndex, bOnlyAssitLine);
            }
        }

        private void OnReferenceModeChanged(object sender, RoutedEventArgs e)
        {
            // An IsChecked value of null counts as unchecked.
            MSEFormat = (true == rbMSEDE.IsChecked) ? 1 : 0;
            scResult.ReferenceMode = MSEFormat;
            pageResult.ResetReferenceMode(MSEFormat);
            this.scOrg.Focus();
        }

        /// <summary>
        /// 同步改变水平游标【点的编号改变】
        /// </summary>
        /// <param name="_senderNumber">事件发出者的序号0，1，2</param>
        /// <param name="objParameter"></param>
        private void OnSynchronousSelectedIndex(int _senderNumber, object objParameter)
        {
            // The parameter is the boxed new trace index; the pages redraw only their helper lines
            // while the single curves redraw fully.
            _selectedIndex = (int)objParameter;
            ValideTrainWave(-1, true);
            ValideSingleCurve(-1, false);
        }

        /// <summary>
        /// 同步改变垂直游标
        /// </summary>
        /// <param name="_senderNumber"></param>
        /// <param name="objParameter"></param>
        private void OnSynchronousMousePoint(int _senderNumber, object objParameter)
        {
            // Each point is sent to all six views, the sender included.
            if (objParameter == null)
            {
                return;
            }
            Point currentMousePt = (Point)objParameter;
            scOrg.SetCurrrentMousePt(currentMousePt);
            scExtract.SetCurrrentMousePt(currentMousePt);
            scResult.SetCurrrentMousePt(currentMousePt);
            pageOrg.SetCurrrentMousePt(currentMousePt);
            pageExtract.SetCurrrentMousePt(currentMousePt);
            pageResult.SetCurrrentMousePt(currentMousePt);
        }

        /// <summary>
        /// 单曲线鼠标位置改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSingleMousePointChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Senders that are not CCallFisrtSingleCurve count as curve 0.
            int nCurveIndex = 0;
            if (sender is CCallFisrtSingleCurve)
            {
                nCurveIndex = (sender as CCallFisrtSingleCurve).CurveNumber;
            }
            OnSynchronousMousePoint(nCurveIndex, e.NewValue);
        }

        /// <summary>
        /// 同步转折点事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSingleTpChanged(object sender, TpRoutedEventArgs e)
        {
            // Sets Tp on the selected trace of the original data (curve 0) or of the decimated
            // data (any other number), then recomputes Vp of the trace above and of the selected
            // trace as depth difference over Tp difference.
            CCallFisrtSingleCurve dlg = sender as CCallFisrtSingleCurve;
            if (dlg == null)
            {
                return;
            }
            int nCurveNumber = dlg.CurveNumber;
            SectionDataCollection sectionDatas = (nCurveNumber == 0) ? _orgSectionDatas : _sparseSectionDatas;
            DataElement dataElementCurrent = sectionDatas[_selectedIndex];
            if (null != dataElementCurrent)
            {
                dataElementCurrent.Tp = e.Tp;
            }
            DataElement dataElementUp = sectionDatas[_selectedIndex - 1];
            DataElement dataElementDown = sectionDatas[_selectedIndex + 1];
            float fTimeOffset = 0;
            if (null != dataElementCurrent && !dataElementCurrent.IsInvalid() && null != dataElementUp && !dataElementUp.IsInvalid())
            {
                // Tp differences are divided by 1,000,000; for example depths 10 and 12 with Tp
                // 1000 and 1500 give 2 / 0.0005 = 4000, and equal Tp values give 0.
                fTimeOffset = dataElementCurrent.Tp - dataElementUp.Tp;
                fTimeOffset /= 1000000.0f;
                if (!MyMath.Equal(fTimeOffset, 0f))
                {
                    dataElementUp.Vp = (dataElementCurrent.Depth - dataElementUp.Depth) / fTimeOffset;
                }
                else
                {
                    dataElementUp.Vp = 0;
                }
            }
            // Both neighbours need a non-null, valid trace, so an update leaves the edge trace's
            // own Vp unchanged when the trace below is missing.
            if (null != dataElementCurrent && !dataElementCurrent.IsInvalid() && null != dataElementDown && !dataElementDown.IsInvalid())
            {
                fTimeOffset = dataElementDown.Tp - dataElementCurrent.Tp;
                fTimeOffset /= 1000000.0f;
                if (!MyMath.Equal(fTimeOffset, 0f))
                {
                    dataElementCurrent.Vp = (dataElementDown.Depth - dataElementCurrent.Depth) / fTimeOffset;
                }
                else
                {
                    dataElementCurrent.Vp = 0;
                }
            }
            // Only the page with the same curve number redraws, and only its helper lines.
            ValideTrainWave(nCurveNumber, true);
        }

        /// <summary>
        /// 处理选点改变
        /// </summary>
        /// <param name="bUp"></param>
        private void HandleSelectIndexMove(bool bUp)
        {
            // The selection stays within 0 to DeepDataCount() - 1; "up" lowers the index, and the
            // views are redrawn, helper lines only, only when the index actually moved.
            if (App.ParallelSeismicFile == null || !App.ParallelSeismicFile.IsOpen)
            {
                return;
            }
            int nOldSelectedIndex = _selectedIndex;
            int nDeepDataCount = App.ParallelSeismicFile.DeepDataCount();
            if (bUp && _selectedIndex > 0)
            {
                _selectedIndex--;
            }
            else if (!bUp && _selectedIndex < nDeepDataCount - 1)
            {
                _selectedIndex++;
            }
            if (_selectedIndex != nOldSelectedIndex)
            {
                //刷新视图
                ValideSingleCurve(-1, true);
                ValideTrainWave(-1, true);
            }
        }
        /// <summary>
        /// 同步调节放大倍数
        /// </summary>
        /// <param name="objParameter"></param>
        private void OnSynchronousManifyIndex(int _senderNumber, object objParameter)
        {
            if (objParameter == null)
            {
                return;
            }
            // The parameter is a boxed double; the single curves are flagged as driven by another
            // curve before their magnification changes.
            double nManifyIndex = (double)objParameter;
            //单曲线
            scOrg.IsFromOtherCurve = 1;
            scOrg.ManifyIndex = nManifyIndex;
            scExtract.IsFromOtherCurve = 1;
            scExtract.ManifyIndex = nManifyIndex;
            scResult.IsFromOtherCurve = 1;
            scResult.ManifyIndex = nManifyIndex;
            //车次波
            pageOrg.SetManifyIndex(nManifyIndex);
            pageExtract.SetManifyIndex(nManifyIndex);
            pageResult.SetManifyIndex(nManifyIndex);
            //刷新视图
            ValideSingleCurve(-1, false);
            ValideTrainWave(-1, false);
        }
        /// <summary>
        /// 同步处理方向键
        /// </summary>
        /// <param name="objParameter"></param>
        private void OnSynchronousScrollViewerKeyDown(int _senderNumber, object objParameter)
        {
            if (objParameter == null)
            {
                return;
            }
            // The parameter is a boxed bool, true meaning the selection moves up.
            bool bUp = (bool)objParameter;
            HandleSelectIndexMove(bUp);
        }
        /// <summary>
        /// 同步调节scrollViewer
        /// </summary>
        /// <param name="objParameter"></param>
        private void OnSynchronousScrollVerOffset(int _senderNumber, object objParameter)
        {
            if (objParameter == null)
            {
                return;
            }
            double nVerticalOffset = (double)objParameter;
            // Sender numbers 0, 1 and 2 stand for pageOrg, pageExtract and pageResult; the sender
            // keeps its own offset and each other page is flagged before being scrolled.
            if (_senderNumber != 0)
            {
                pageOrg.IsFromOtherCurve = 1;
                pageOrg.SetScrollVerOffset(nVerticalOffset);
            }
            if (_senderNumber != 1)
            {
                pageExtract.IsFromOtherCurve = 1;
                pageExtract.SetScrollVerOffset(nVerticalOffset);
            }
            if (_senderNumber != 2)
            {
                pageResult.IsFromOtherCurve = 1;
                pageResult.SetScrollVerOffset(nVerticalOffset);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored while spPara has focus, and only Up and Down are handled; marking
            // them handled stops other controls from processing the same key.
            if (spPara.IsFocused)
            {
                return;
            }
            if (e.Key != Key.Down && e.Key != Key.Up)
            {
                return;
            }
            e.Handled = true;
            //处理选点改变
            HandleSelectIndexMove(e.Key == Key.Up);
        }
        #endregion

        private void OnExportToExcel(object sender, RoutedEventArgs e)
        {
            // Export needs the original data; the chosen file name and all three collections go to
            // ExportToExcel, with the wait indicator shown around the call.
            if (_orgSectionDatas == null)
            {
                return;
            }
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Title = "导出到Excel";
            sfd.Filter = "Excel|*.xlsx";
            sfd.DefaultExt = "xlsx";
            sfd.ValidateNames = true;
            sfd.RestoreDirectory = false;
            if (sfd.ShowDialog() == true)
            {
                CustomWait.Start();
                ExportToExcel exp = new ExportToExcel();
                exp.ExportCallFirstDatas(sfd.FileName, _orgSectionDatas, _sparseSectionDatas, _resultSectionDatas);
                CustomWait.Stop();
            }
        }
    }
}
