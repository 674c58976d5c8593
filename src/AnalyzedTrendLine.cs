/*
 * Keeps the trend lines drawn over a profile (one pile-body line, one bearing-layer line and any
 * number of defect lines) and checks each new or edited segment against the ones already present.
 * A caller usually classifies a drawn segment with GetTrendLineType or
 * CheckSelectLineModifyPointValid, then stores it with PushBack, which routes to the pile-body,
 * bearing-layer or defect handler. Those handlers clip segments at their intersections and keep
 * the list ordered: pile body at index 0, bearing layer next, defects after, with each line's Num
 * equal to its index. Pile-body and bearing-layer changes are collected by
 * StartPackChangedLine/PackChangedLine and sent through NotifyTrendLineChangedEvent. All
 * above/below tests go through App.ParallelSeismicFile.ConvertDepth, so two depths in the same
 * time-depth area count as both above and below each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    //维护显示在界面上的趋势线
    public class AnalyzedTrendLine : INotifyPropertyChanged
    {
        /// <summary>
        /// Ordered store of every line. The pile-body and bearing-layer fields point at entries of
        /// this list, not copies, so editing either field also edits the list entry.
        /// </summary>
        private List<TrendLineData> _trendlst;                  //所有趋势线
        private int _selectedIndex = -1;                       //选中的线
        private int _highLightIndex = -1;                       //高亮的线
        /// <summary>
        /// Read together with _pileBodyLine. HasPileLine is true only when this flag is set and the
        /// reference is non-null.
        /// </summary>
        private bool _hasPileLine;                      //拟合成桩身线了吗
        private bool _hasBearingLayLine;                //拟合成持力层线了吗
        private bool _hasDefectLine;                    //有缺陷线吗
        private TrendLineData _pileBodyLine;
        private TrendLineData _bearinglayerLine;        //持力层
        /// <summary>
        /// Only exposed through MINGAS; nothing in this class reads it.
        /// </summary>
        private double _mingas = 1;                      //最小气隙值
        private bool _bIsZeroPileLine;                 //是否是mdepth趋势线
        private bool _isFixedPileBody = true;           //是否是以桩身拟合出的持力层
        /// <summary>
        /// Kept equal to the number of entries added to _changedLines since the last
        /// StartPackChangedLine; OnNotityTrendLineChanged raises the event only when it is above
        /// zero.
        /// </summary>
        private int _changeLineCount;                   //被修改了的线数量
        private List<sTrendLineChanged> _changedLines;  //被修改过的线索引
        /// <summary>
        /// Raised with the count and an array copy of _changedLines, so handlers never see later
        /// changes to the list.
        /// </summary>
        public event NotifyTrendLineChangedHandler NotifyTrendLineChangedEvent;
        /// <summary>
        /// Lower depth bound used by ExtandUp when a fitted pile-body line is stretched upward.
        /// </summary>
        private float _fminDepth;
        /// <summary>
        /// Lower depth limit for ExtandDown; a fitted bearing-layer line never ends deeper than
        /// this.
        /// </summary>
        private float _fmaxDepth = 10;
        private bool _isDelOverlap;
        /// <summary>
        /// Multiplied by _fSampleInterval to give the largest x a downward extension may reach;
        /// with the defaults, 2048 * 10 = 20480.
        /// </summary>
        private int _isampleLen = 2048;
        private float _fSampleInterval = 10;
        /// <summary>
        /// Gates PrintMsg. CorrectDefectLine turns it off while it re-checks defects in bulk, and
        /// PushBack turns it back on before each insertion.
        /// </summary>
        private bool _shouldPrintErrorMsg = true;

        public List<TrendLineData> TrendLst { get => _trendlst; set { if (_trendlst != value) { _trendlst = value; } } }
        /// <summary>
        /// Returns 0 rather than throwing after Clear(true) has set the list to null.
        /// </summary>
        public int TrendLineCount { get { if (_trendlst == null) { return 0; } return _trendlst.Count; } }
        public int SelectedIndex { get => _selectedIndex; set => _selectedIndex = value; }
        public int HighLightIndex { get => _highLightIndex; set { if (_highLightIndex != value) { _highLightIndex = value; } } }
        public bool HasPileLine { get { return _hasPileLine && _pileBodyLine != null; } }
        public bool HasBearingLayLine { get { return _hasBearingLayLine && _bearinglayerLine != null; } }
        public bool HasDefectLine { get { return _hasDefectLine; } }
        /// <summary>
        /// Returns null for -1 or any index left outside the list after a removal, so callers must
        /// handle a null selection.
        /// </summary>
        public TrendLineData SelectedLine { get { if (_selectedIndex < 0 || _selectedIndex >= this.TrendLineCount) { return null; } return _trendlst[_selectedIndex]; } }
        /// <summary>
        /// Returns null once the flag is cleared (for example after Delete), even though
        /// _pileBodyLine may still hold the old object.
        /// </summary>
        public TrendLineData PileBodyLine { get { if (!_hasPileLine) { return null; }
                return _pileBodyLine; } }
        public TrendLineData BearinglayerLine { get { if (!_hasBearingLayLine) { return null; }
                return _bearinglayerLine; } }
        public double MINGAS { get => _mingas; set => _mingas = value; }
        public bool IsZeroPileLine { get => _bIsZeroPileLine; set => _bIsZeroPileLine = value; }

        public AnalyzedTrendLine()
        {
            _trendlst = new List<TrendLineData>();
            _changedLines = new List<sTrendLineChanged>();
        }
        /// <summary>
        /// Sets the depth window and sample grid that ExtandUp and ExtandDown use; it must be
        /// called before DoFitTrendency for the extensions to match the current profile.
        /// </summary>
        public void SetPara(float minDepth, float maxDepth, double step, int sampleLen, float sampleInterval)
        {
            _fminDepth = minDepth;
            _fmaxDepth = maxDepth;
            _isampleLen = sampleLen;
            _fSampleInterval = sampleInterval;
        }
        #region 基本函数
        /// <summary>
        /// 索引
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TrendLineData this[int index]
        {
            // Bounds-checked access that returns null instead of throwing, including when the list
            // has been destroyed by Clear(true).
            get
            {
                if (_trendlst == null) { return null; }
                if (index < 0 || index >= this.TrendLineCount) { return null; }
                return _trendlst[index];
            }
        }
        /// <summary>
        /// 清除所有趋势线信息
        /// </summary>
        public void Clear(bool _isDestroy)
        {
            // Flags and references are reset together, so HasPileLine and HasBearingLayLine both
            // read false afterwards.
            _hasBearingLayLine = _hasPileLine = _hasDefectLine = false;
            _pileBodyLine = null;
            _bearinglayerLine = null;
            if (_trendlst != null && _trendlst.Count > 0)
            {
                for (int i = 0; i < _trendlst.Count; i++)
                {
                    _trendlst[i] = null;
                }
            }
            // Throws if a previous Clear(true) already set the list to null.
            _trendlst.Clear();
            _changedLines.Clear();
            // With _isDestroy true the list is dropped and only the null-tolerant members remain
            // usable; PushBack and Sort need a list again.
            if (_isDestroy) { _trendlst = null; }
            _selectedIndex = -1;
            _isFixedPileBody = true;
            _bIsZeroPileLine = false;
        }
        /// <summary>
        /// 取消选中，不影响已经产生的趋势线
        /// </summary>
        public void Default()
        {
            // Leaves lines and flags untouched; only selection and the two mode flags return to
            // their initial values.
            _selectedIndex = -1;
            _isFixedPileBody = true;
            _bIsZeroPileLine = false;
        }
        /// <summary>
        /// 新增趋势线后压入
        /// </summary>
        /// <param name="_profileSource"></param>
        /// <param name="ps"></param>
        /// <param name="pe"></param>
        /// <param name="tlType"></param>
        /// <returns></returns>
        public bool PushBack(int _profileSource, TrendPointF ps, TrendPointF pe, eTrendLineType tlType = eTrendLineType.UNKNOW)
        {
            // Returns false before any change when the type is UNKNOW, so an unclassified segment
            // is never stored.
            if (eTrendLineType.UNKNOW == tlType) { return false; }
            // Orders the endpoints so ps is the shallower one (smaller y). Every later
            // intersection and above/below test depends on this.
            if (ps.y > pe.y) { TrendAlgorithm.swap(ref ps, ref pe); }
            if (0 == TrendLineCount)//第一条,桩身或持力层判定
            {
                // The first line gets Num 0. AfterInsertFirstLine then decides from tlType whether
                // it is the pile body or the bearing layer.
                _trendlst.Add(new TrendLineData(0, _profileSource, ps, pe));
                _trendlst[0].LineType = tlType;
                AfterInsertFirstLine(tlType);
                //notify
                StartPackChangedLine();
                // Index 0 is the only line, so just that line is packed for the change
                // notification.
                PackChangedLine(0);
                OnNotityTrendLineChanged();
                return true;
            }//-----
            // Re-enabled in case a previous bulk check left messages suppressed.
            _shouldPrintErrorMsg = true;
            if (eTrendLineType.PILEBODY == tlType)
            {
                // Any exception from the type handler becomes a plain false return, and the caller
                // gets no message beyond what the handler printed first.
                try { return NewPileBodyLine(_profileSource, ps, pe); }
                catch { return false; }
            }
            else if (eTrendLineType.BEARINGLAYER == tlType)
            {
                try { return NewBearingLayer(_profileSource, ps, pe); }
                catch { return false; }
            }
            else if (eTrendLineType.DEFECTS == tlType)
            {
                try { return NewDefectLine(_profileSource, ps, pe); }
                catch { return false; }
            }
            // Reached only for a type other than PILEBODY, BEARINGLAYER or DEFECTS.
            PrintMsg(-1);
            return false;
        }
        /// <summary>
        /// Reads PileBodyLine, which is null without a pile body, so callers must check HasPileLine
        /// first. Accepts ps only if it is at or below the pile end's depth area and its x is not
        /// less than the pile end's x.
        /// </summary>
        public bool ShouldNewBearingLayer(TrendPointF ps)
        {
            if (!IsDownPoint(PileBodyLine.EndPt, ps) || ps.x < PileBodyLine.EndPt.x) { return false; }
            return true;
        }
        /// <summary>
        /// With a bearing layer present, pe must be at or above the bearing start's depth area. The
        /// segment's y = kx + b form must also have a negative intercept (see IsVaildAfterZero).
        /// </summary>
        public bool ShouldNewPileBodyLine(TrendPointF ps, TrendPointF pe)
        {
            if (HasBearingLayLine && !IsUpPoint(_bearinglayerLine.StartPt, pe)) { return false; }
            double lineK, lineB;
            AlgorthmGeometry.CalculateLineFormat(ps.x, ps.y, pe.x, pe.y, out lineK, out lineB);
            if (!IsVaildAfterZero(lineB)) { return false; }
            return true;
        }
        /// <summary>
        /// Classifies a drawn segment without storing it. pt is where the prompt dialog opens if
        /// the user has to choose between pile body and bearing layer.
        /// </summary>
        public eTrendLineType GetTrendLineType(Point pt, TrendPointF ps, TrendPointF pe)
        {
            // Horizontal and negatively sloped segments are rejected before anything else, with
            // the invalid-line message.
            if (!IsVaildTrendLine(ps, pe))
            {
                PrintMsg(-1);
                return eTrendLineType.UNKNOW;
            }
            if (ps.y > pe.y) { TrendAlgorithm.swap(ref ps, ref pe); }
            if (0 == TrendLineCount)//第一条,桩身或持力层判定
            {
                // For the first line the user decides. A pile-body answer still has to pass
                // ShouldNewPileBodyLine, otherwise the method falls through to UNKNOW.
                eTrendLineType pileOrBearingLayer = PromptPileOrBearinglayer(pt);
                if (eTrendLineType.BEARINGLAYER == pileOrBearingLayer) { return eTrendLineType.BEARINGLAYER; }
                else if (eTrendLineType.PILEBODY == pileOrBearingLayer && ShouldNewPileBodyLine(ps, pe)) { return eTrendLineType.PILEBODY; }
            }
            else if (HasPileLine)
            {
                // With a pile body but no bearing layer, a segment starting below the pile end
                // becomes the bearing layer. Otherwise both points must lie within the pile body's
                // depth range to count as a defect.
                if (!HasBearingLayLine && ShouldNewBearingLayer(ps)) { return eTrendLineType.BEARINGLAYER; }
                else if (LineDeepAreaContainPt(PileBodyLine, ps)//新增的两点必须在已有的桩身趋势线的深度区域内
                    && LineDeepAreaContainPt(PileBodyLine, pe))
                {
                    return eTrendLineType.DEFECTS;
                }
            }
            else
            {
                // Without a pile body, only a pile-body segment above an existing bearing layer is
                // accepted. If the list holds only defect lines, the result is UNKNOW.
                if (HasBearingLayLine && ShouldNewPileBodyLine(ps, pe)) { return eTrendLineType.PILEBODY; }
            }
            PrintMsg(-1);
            return eTrendLineType.UNKNOW;
        }
        /// <summary>
        /// Re-validates the dragged endpoints of the selected line against the rules for its
        /// current type. An UNKNOW result comes with the invalid-line message.
        /// </summary>
        public eTrendLineType CheckSelectLineModifyPointValid(TrendPointF ps, TrendPointF pe, bool bFixedStartPt)
        {
            TrendLineData selectLine = SelectedLine;
            if (selectLine == null) { return eTrendLineType.UNKNOW; }
            if (ps.y > pe.y) { TrendAlgorithm.swap(ref ps, ref pe); }
            if (eTrendLineType.PILEBODY == selectLine.LineType)
            {
                if (ShouldNewPileBodyLine(ps, pe)) { return eTrendLineType.PILEBODY; }
            }
            else if (eTrendLineType.BEARINGLAYER == selectLine.LineType)
            {
                // With bFixedStartPt set, the start stays where it was, so the
                // start-below-pile-end test is skipped.
                if (!HasPileLine || bFixedStartPt || ShouldNewBearingLayer(ps)) { return eTrendLineType.BEARINGLAYER; }
            }
            else if (eTrendLineType.DEFECTS == selectLine.LineType)
            {
                // Without a pile body there is no depth range to test, so any defect edit passes.
                if (!HasPileLine) { return eTrendLineType.DEFECTS; }//无桩身线，无法正确校验，先不退出
                if(LineDeepAreaContainPt(PileBodyLine, ps) && LineDeepAreaContainPt(PileBodyLine, pe)) { return eTrendLineType.DEFECTS; }
            }
            PrintMsg(-1);
            return eTrendLineType.UNKNOW;
        }
        /// <summary>
        /// 压入第一条趋势线后执行的动作
        /// </summary>
        /// <param name="tlType"></param>
        private void AfterInsertFirstLine(eTrendLineType tlType)
        {
            // Only PILEBODY takes this branch; every other type marks the first line as the
            // bearing layer and clears _isFixedPileBody.
            if (eTrendLineType.PILEBODY == tlType)
            {
                _hasPileLine = true;
                _pileBodyLine = null;
                _pileBodyLine = _trendlst[0];
                _isFixedPileBody = true;
            }
            else
            {
                _hasBearingLayLine = true;
                _bearinglayerLine = null;
                _bearinglayerLine = _trendlst[0];
                _isFixedPileBody = false;
            }
        }

        /// <summary>
        /// 读取数据时按桩身、持力层、变异线顺序压入的
        /// </summary>
        /// <param name="_line"></param>
        public void PushBack(TrendLineData _line)
        {
            // Used when loading saved lines. Order and Num are not checked here, so the caller
            // must push pile body, bearing layer, then defects, matching the positions the other
            // methods assume.
            _trendlst.Add(_line);
            if (eTrendLineType.PILEBODY == _line.LineType)
            {
                _pileBodyLine = _line;
                _hasPileLine = true;
            }
            else if (eTrendLineType.BEARINGLAYER == _line.LineType)
            {
                _bearinglayerLine = _line;
                _hasBearingLayLine = true;
            }
            else { _hasDefectLine = true; }
        }
        /// <summary>
        /// 选择线
        /// </summary>
        /// <param name="_sel">如果不为-1，使用此值设置选中的线</param>
        /// <returns></returns>
        public TrendLineData Select(int _sel)
        {
            // Passing -1 keeps the current selection and just returns it.
            if (_sel != -1) { _selectedIndex = _sel; }
            return SelectedLine;
        }
        /// <summary>
        /// 删除选中的线
        /// </summary>
        public void Delete()
        {
            // An out-of-range selection is cleared, and nothing is removed or notified.
            if (_selectedIndex < 0 || _selectedIndex >= TrendLineCount)
            {
                _selectedIndex = -1;
                return;
            }
            bool hasChanged = false;
            // Only pile-body and bearing-layer deletions are notified. The line is packed before
            // removal because PackChangedLine reads it from the list, and bDel zeroes its slope
            // and intercept in the packet.
            if (_trendlst[SelectedIndex].LineType != eTrendLineType.DEFECTS)
            {
                StartPackChangedLine();
                PackChangedLine(SelectedIndex, true);
                hasChanged = true;
            }
            if (eTrendLineType.PILEBODY == _trendlst[SelectedIndex].LineType) { _hasPileLine = false; }
            else if (eTrendLineType.BEARINGLAYER == _trendlst[SelectedIndex].LineType) { _hasBearingLayLine = false; }
            else { _hasDefectLine = DefectLineCount() > 0; }
            _trendlst[SelectedIndex] = null;
            _trendlst.RemoveAt(_selectedIndex);
            // Renumbers from the removed index to the end so that Num keeps matching the list
            // position.
            ModifyLineDataNum(_selectedIndex, TrendLineCount);
            SelectedIndex = -1;
            // With no bearing layer left, the pile body becomes the reference again.
            _isFixedPileBody = !_hasBearingLayLine;
            if (!HasBearingLayLine || !HasPileLine) { _bIsZeroPileLine = false; }
            if (hasChanged) { OnNotityTrendLineChanged(); }
        }
        /// <summary>
        /// 检查是否有可修改的选中线
        /// </summary>
        /// <param name="_profileSource"></param>
        /// <param name="ps"></param>
        /// <param name="pe"></param>
        /// <param name="isFixedStart">是否固定开始半径</param>
        /// <returns></returns>
        public bool Modify(int _profileSource, TrendPointF ps, TrendPointF pe, bool isFixedStart)
        {
            // Reports whether there is a selected line to edit; the points and isFixedStart are
            // not used and no line is changed.
            if (0 == TrendLineCount) { return false; }
            TrendLineData selectLine = SelectedLine;
            if (selectLine == null) { return false; }
            return true;
        }
        /// <summary>
        /// 比较两端点是否相同
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public bool IsSameEndPoint(TrendPointF p1, TrendPointF p2)
        {
            // x is compared after truncation to int, so 3.2 and 3.9 match; y uses MyMath.Equal.
            if ((int)p1.x == (int)p2.x && MyMath.Equal(p1.y, p2.y)) { return true; }
            return false;
        }
        /// <summary>
        /// 将生成的线，按深度排序
        /// </summary>
        public void Sort()
        {
            if (_trendlst == null || _trendlst.Count < 2) { return; }
            // Relies on TrendLineData's own comparison to order by depth; afterwards Num may no
            // longer match the index until it is renumbered.
            _trendlst.Sort();
        }
        public void DoZeroPileBodyLine() { }
        /// <summary>
        /// 拟合趋势线
        /// </summary>
        /// <param name="_PBpts"></param>
        /// <param name="_iPBSource"></param>
        /// <param name="_BLpts"></param>
        /// <param name="_iBLSource"></param>
        /// <returns></returns>
        public bool DoFitTrendency(List<Point> _PBpts, int _iPBSource, List<Point> _BLpts, int _iBLSource)
        {
            // Replaces all lines with a pile body and bearing layer fitted from two point sets,
            // joined at their intersection.
            double PBk = 1, PBb = 0;
            double BLk = 1, BLb = 0;
            // Either fit failing rejects the whole operation before anything is cleared.
            if ((!FitPoints(_PBpts, out PBk, out PBb)) || (!FitPoints(_BLpts, out BLk, out BLb)))
            {
                PrintMsg(-1);
                return false;
            }
            // Requires a negative pile-body intercept and non-negative slopes for both fits; with
            // depth y = kx + b these are the same conditions a hand-drawn pile body must meet.
            if (!IsVaildAfterZero(PBb) || PBk < 0 || BLk < 0)
            {
                PrintMsg(-1);
                return false;
            }

            //桩身线开始点
            double y = _PBpts[0].Y;
            // Endpoints are placed on the fitted lines at the depths of the first and last points
            // of each set; GetXByFitLine gives x = (y - b) / k.
            TrendPointF PBsp = new TrendPointF(GetXByFitLine(y, PBk, PBb), y);
            //桩身线结束点
            y = _PBpts[_PBpts.Count - 1].Y;
            TrendPointF PBep = new TrendPointF(GetXByFitLine(y, PBk, PBb), y);
            //持力层开始点
            y = _BLpts[0].Y;
            TrendPointF BLsp = new TrendPointF(GetXByFitLine(y, BLk, BLb), y);
            //持力层结束点
            y = _BLpts[_BLpts.Count - 1].Y;
            TrendPointF BLep = new TrendPointF(GetXByFitLine(y, BLk, BLb), y);
            TrendPointF PtInter;
            // Results of 1 or less abort without a message. A result of 2 joins the lines at the
            // pile end; a result above 2 uses the computed intersection, which must lie between
            // the pile start and the bearing end.
            int iresult = TrendAlgorithm.TrendLineIntersection(PBsp, PBep, BLsp, BLep, out PtInter);
            if (iresult <= 1) { return false; }
            if (iresult == 2) { PtInter.x = PBep.x; PtInter.y = PBep.y; }
            else if (IsUpPoint(PBsp, PtInter) || IsDownPoint(BLep, PtInter))
            {
                PrintMsg(-1);
                return false;
            }
            // Existing defect lines are discarded as well; only the two fitted lines remain.
            Clear(false);
            _pileBodyLine = new TrendLineData(0, _iPBSource, PBsp, PtInter);
            TrendPointF pt;
            // The pile body is stretched up to _fminDepth (or to x = 0) so that it starts at the
            // top of the depth window.
            ExtandUp(_pileBodyLine, out pt);
            _pileBodyLine.SetStartPoint(pt);
            _pileBodyLine.LineType = eTrendLineType.PILEBODY;
            _hasPileLine = true;
            _trendlst.Add(_pileBodyLine);
            _bearinglayerLine = new TrendLineData(1, _iBLSource, PtInter, BLep);
            // The bearing layer is stretched down to _fmaxDepth or to the largest sample x,
            // whichever it reaches first.
            ExtandDown(_bearinglayerLine, out pt);
            _bearinglayerLine.SetEndPoint(pt);
            _bearinglayerLine.LineType = eTrendLineType.BEARINGLAYER;
            _hasBearingLayLine = true;
            _trendlst.Add(_bearinglayerLine);
            //notify
            StartPackChangedLine();
            // Both lines are packed for one notification; lines that lie inside a single
            // time-depth area are left out by PackChangedLine.
            PackChangedLine(0);
            PackChangedLine(1);
            OnNotityTrendLineChanged();
            return true;
        }
        /// <summary>
        /// Averages LineSlope over all lines of the given type; slopes 2 and 4 give 3. Returns 0
        /// when there are no lines or none of that type.
        /// </summary>
        public float GetLayerVelocity(eTrendLineType lineType)
        {
            if (_trendlst == null || _trendlst.Count == 0) { return 0; }
            float pileVelocity = 0;
            int iPileLine = 0;
            for (int i = 0; i < _trendlst.Count; i++)
            {
                if (lineType == _trendlst[i].LineType)
                {
                    pileVelocity += (float)_trendlst[i].LineSlope;
                    iPileLine++;
                }
            }
            if (iPileLine > 0) { return pileVelocity / iPileLine; }
            return 0;
        }
        /// <summary>
        /// Yes means pile body. Any other result of the dialog, such as No or closing it, gives
        /// bearing layer.
        /// </summary>
        public static eTrendLineType PromptPileOrBearinglayer(Point ptTopLeft)
        {
            string msg = CLanguageHelper.FromResourceDictionary("MessageBox.FitTrendLines.PipeBodyOrBearingStratum");

            if (MessageBoxResult.Yes == myMessageBox.Show(ptTopLeft, msg, CLanguageHelper.FromResourceDictionary("MessageBox.Prompt"), MessageBoxButton.YesNo))
            {
                return eTrendLineType.PILEBODY;
            }
            return eTrendLineType.BEARINGLAYER;
        }
        /// <summary>
        /// 通过端点和一个范围查找，确定重复的缺陷线。缺陷线的任意端点相同，即为已有
        /// bWhole=true时，必须整条线相同才估计为已存在
        /// </summary>
        /// <param name="ps"></param>
        /// <param name="pe"></param>
        /// <param name="bWhole"></param>
        /// <returns></returns>
        public int IndexOfDefectLine(TrendPointF ps, TrendPointF pe, bool bWhole)
        {
            // The returned value is the line's Num, not its list position, so this depends on Num
            // matching the index. The flag check makes it return -1 as soon as no defect exists.
            if (!_hasDefectLine) { return -1; }
            foreach (var item in this.TrendLst)
            {
                if (eTrendLineType.DEFECTS == item.LineType)
                {
                    if (!bWhole)
                    {
                        // In partial mode, one shared endpoint is enough to treat the segment as a
                        // redraw of that defect.
                        if (item.IsEndPoint(ps) || item.IsEndPoint(pe)) { return item.Num; }
                    }
                    if (bWhole && item.IsEndPoint(ps) && item.IsEndPoint(pe)) { return item.Num; }
                }
            }
            return -1;
        }
        /// <summary>
        /// 趋势线有效性
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private bool IsVaildTrendLine(TrendPointF p1, TrendPointF p2)
        {
            // Points are (x, depth). Only segments whose depth grows with x, or that are vertical,
            // are accepted. For example (0,0)-(2,4) passes, (0,4)-(2,0) fails, and (0,3)-(5,3)
            // fails as horizontal.
            double yInterval = p2.y - p1.y;
            double xInterval = p2.x - p1.x;
            if (MyMath.Equal(yInterval, 0)) { return false; }//水平线
            if (MyMath.Equal(xInterval, 0)) { return true; }//垂直线
            if (xInterval * yInterval > 0) { return true; }//正斜率
            return false;//负斜率
        }
        /// <summary>
        /// 修改桩身线趋势
        /// </summary>
        /// <param name="_profileSource"></param>
        /// <param name="ps"></param>
        /// <param name="pe"></param>
        /// <returns></returns>
        private bool NewPileBodyLine(int _profileSource, TrendPointF ps, TrendPointF pe)
        {
            //查找交点
            TrendPointF ptInt = default(TrendPointF);
            // With no bearing layer the result is 0, so none of the clipping branches run and the
            // segment is stored as drawn.
            int iresult = HasBearingLayLine ? TrendAlgorithm.TrendLineIntersection(ps, pe, _bearinglayerLine.StartPt, _bearinglayerLine.EndPt, out ptInt) : 0;

            if (iresult < 0 || 1 == iresult)
            {
                PrintMsg(-1);
                return false;
            }
            else if (2 == iresult) { pe.x = _bearinglayerLine.StartPt.x; pe.y = _bearinglayerLine.StartPt.y; }
            else if (iresult >= 3)//调整持力层起点，桩身线不用调整，持力层线调整比较麻烦
            {
                // The intersection must lie below the new start and above the bearing end.
                // Otherwise the clipped pile body or the bearing layer would collapse or reverse.
                if (IsUpPoint(ps, ptInt) || IsDownPoint(_bearinglayerLine.EndPt, ptInt))
                {
                    PrintMsg(-1);
                    return false;
                }
                // A subscriber may move the intersection depth to a valid depth. Both the pile end
                // and the bearing start take the adjusted point so they stay joined.
                if (null != _convertToValidDepthEvent)
                { ptInt.y = _convertToValidDepthEvent((float)ptInt.y); }
                pe.x = ptInt.x;
                pe.y = ptInt.y;
                _bearinglayerLine.SetStartPoint(ptInt);
            }
            if (HasPileLine && IsVaildIndex(0))
            {
                // An existing pile body is updated in place at index 0. CorrectDefectLine then
                // re-checks every defect against the new range and may remove some.
                _trendlst[0].Copy(_profileSource, ps, pe);
                _pileBodyLine = null;
                _pileBodyLine = _trendlst[0];
                CorrectDefectLine();
            }
            else
            {//新压入桩身趋势数据
                _pileBodyLine = null;
                _pileBodyLine = new TrendLineData(0, _profileSource, ps, pe){LineType = eTrendLineType.PILEBODY};
                // A new pile body always goes to index 0, and every later line's Num is shifted up
                // by one.
                _trendlst.Insert(0, _pileBodyLine);
                ModifyLineDataNum(1, TrendLineCount);
            }
            _hasPileLine = true;
            //notify
            StartPackChangedLine();
            // Index 1 is packed as well, since the bearing layer's start may have moved; if index
            // 1 does not exist, PackChangedLine ignores it.
            PackChangedLine(0);
            PackChangedLine(1);
            OnNotityTrendLineChanged();
            return true;
        }
        /// <summary>
        /// 修改持力层趋势
        /// </summary>
        /// <param name="_profileSource"></param>
        /// <param name="ps"></param>
        /// <param name="pe"></param>
        /// <returns></returns>
        private bool NewBearingLayer(int _profileSource, TrendPointF ps, TrendPointF pe)
        {
            TrendPointF ptInt = default(TrendPointF);
            // The pile body is passed as the first segment here, the reverse of NewPileBodyLine.
            // With no pile body the result is 0 and no clipping happens.
            int iresult = HasPileLine ? TrendAlgorithm.TrendLineIntersection(PileBodyLine.StartPt, PileBodyLine.EndPt, ps, pe, out ptInt) : 0;
            if (iresult < 0 || 1 == iresult)
            {
                PrintMsg(-1);
                return false;//线已经存在，不判断叠加线
            }
            else if (2 == iresult)//与已有趋势线重叠，以未重叠段新建持力层
            { ps.x = PileBodyLine.EndPt.x; ps.y = PileBodyLine.EndPt.y; }
            else if (iresult >= 3)
            {//相交，缩小开始半径
                // The intersection must be below the pile start and above the new bearing end. The
                // pile end and bearing start are then both moved to it, so the pile body is
                // shortened.
                if (IsUpPoint(PileBodyLine.StartPt, ptInt) || IsDownPoint(pe, ptInt))
                {
                    PrintMsg(-1);
                    return false;//缩小后的持力层线向下的k值判断依据不足
                }
                if (null != _convertToValidDepthEvent)
                { ptInt.y = _convertToValidDepthEvent((float)ptInt.y); }
                ps.x = ptInt.x;
                ps.y = ptInt.y;
                PileBodyLine.SetEndPoint(ps);
            }
            // The bearing layer sits right after the pile body, or at index 0 when there is none.
            int index = HasPileLine ? 1 : 0;
            if (HasBearingLayLine && IsVaildIndex(index))
            {
                _trendlst[index].Copy(_profileSource, ps, pe);
                _bearinglayerLine = null;
                _bearinglayerLine = _trendlst[index];
            }
            else
            {
                _bearinglayerLine = null;
                _bearinglayerLine = new TrendLineData(index, _profileSource, ps, pe){LineType = eTrendLineType.BEARINGLAYER};
                _trendlst.Insert(index, _bearinglayerLine);
                // Lines after the inserted bearing layer are renumbered so that Num matches the
                // index.
                ModifyLineDataNum(index + 1, TrendLineCount);
            }
            _hasBearingLayLine = true;
            //notify
            StartPackChangedLine();
            // Both lines are notified because the pile body's end may have been moved to the
            // intersection.
            PackChangedLine(0);
            PackChangedLine(1);
            OnNotityTrendLineChanged();
            return true;
        }
        /// <summary>
        /// 新增缺陷线
        /// </summary>
        /// <param name="_profileSource"></param>
        /// <param name="ps"></param>
        /// <param name="pe"></param>
        /// <returns></returns>
        private bool NewDefectLine(int _profileSource, TrendPointF ps, TrendPointF pe)
        {
            // The depth-overlap check runs on the segment as drawn, and CheckDefectLine runs it
            // again if it moves the start.
            if (IsDeepLapWithOtherDefects(ps, pe)) { PrintMsg(0);return false; }//新增线与其他缺陷线深度交叉
            if (HasPileLine && !CheckDefectLine(ref ps, ref pe)) { return false; }    //缺陷线不在桩身线内

            {
                //先找x相同的，相同的视作重复操作,修改
                int iindex = IndexOfDefectLine(ps, pe, false);
                // A defect sharing an endpoint with the new segment is overwritten rather than
                // duplicated, which is how a repeated draw edits an existing defect.
                if (IsVaildIndex(iindex)) { _trendlst[iindex].Copy(_profileSource, ps, pe); }
                else//新压入缺陷线
                {
                    // Appended with Num equal to its index, since defects always follow the pile
                    // body and bearing layer.
                    _trendlst.Add(new TrendLineData(TrendLineCount, _profileSource, ps, pe));
                    _trendlst[TrendLineCount - 1].LineType = eTrendLineType.DEFECTS;
                }
                _hasDefectLine = true;
                return true;
            }
        }
        /// <summary>
        /// 缺陷线与桩身的交点处理
        /// </summary>
        /// <param name="ps"></param>
        /// <param name="pe"></param>
        /// <returns></returns>
        private bool CheckDefectLine(ref TrendPointF ps, ref TrendPointF pe)
        {
            TrendPointF ptInt;
            // ps may be moved by reference: for results 2 and 4 the start is clipped to the
            // intersection with the pile body. Results 0 or below reject the segment, and any
            // other result keeps it unchanged.
            int iresult = TrendAlgorithm.DefectIntersection(PileBodyLine.StartPt, PileBodyLine.EndPt, ps, pe, out ptInt);
            if (iresult < 0 || 0 == iresult)
            {
                PrintMsg(-1);
                return false;
            }
            else if (4 == iresult || 2 == iresult)//相外离,只会在一个端点上（原始桩身线新增缺陷线）
            {
                // The clipped start must lie between the pile start and the defect end, otherwise
                // the clipped defect would be empty or reversed.
                if (IsUpPoint(PileBodyLine.StartPt, ptInt) || IsDownPoint(pe, ptInt))
                {
                    PrintMsg(-1);
                    return false;
                }
                if (IsDeepLapWithOtherDefects(ptInt, pe)) { PrintMsg(0); return false; }//新增线与其他缺陷线深度交叉
                if (null != _convertToValidDepthEvent)
                { ptInt.y = _convertToValidDepthEvent((float)ptInt.y); }
                ps.x = ptInt.x;
                ps.y = ptInt.y;
            }
            return true;
        }
        private bool IsDeepLapWithOtherDefects(TrendPointF ps, TrendPointF pe)
        {
            // Only ps is tested against each defect's depth range. A segment sharing an endpoint
            // with the selected defect is not counted as overlapping, so the selected line can be
            // edited in place.
            if (!_hasDefectLine) { return false; }
            for (int i = 0; i < TrendLineCount; i++)
            {
                if (_trendlst[i] != null && eTrendLineType.DEFECTS == _trendlst[i].LineType)
                {
                    if (i == this.SelectedIndex)
                    {//选中缺陷线端点
                        if (_trendlst[i].IsEndPoint(ps) || _trendlst[i].IsEndPoint(pe)) { return false; }
                    }
                    if (LineDeepAreaContainPt(_trendlst[i], ps)) { return true; }//判断任意一端点所在深度，已有深度中该点所在桩身
                }
            }
            return false;
        }
        /// <summary>
        /// 缺陷线数量
        /// </summary>
        /// <returns></returns>
        private int DefectLineCount()
        {
            // Returns 0 straight away when the flag is already false, without scanning the list.
            if (0 == this.TrendLineCount || !_hasDefectLine) { return 0; }
            int ic = 0;
            for (int i = 0; i < this.TrendLineCount; i++)
            { if (eTrendLineType.DEFECTS == _trendlst[i].LineType) { ic++; } }
            return ic;
        }
        /// <summary>
        /// 打印错误信息
        /// </summary>
        /// <param name="iResult"></param>
        private void PrintMsg(int iResult)
        {
            if (!_shouldPrintErrorMsg) { return; }
            string msg = "";
            // -2 reports defects removed automatically, -1 an invalid line, and 0 an overlap. Any
            // other code shows nothing.
            if (-2 == iResult) { msg = CLanguageHelper.FromResourceDictionary("MessageBox.FitTrendLines.AutoRemoveInvalidDefectLine"); }
            else if (-1 == iResult) { msg = CLanguageHelper.FromResourceDictionary("MessageBox.FitTrendLines.InvalidTrendLine"); }
            else if (0 == iResult) { msg = CLanguageHelper.FromResourceDictionary("MessageBox.FitTrendLines.TrendLineExistOverlap"); }
            if (string.IsNullOrEmpty(msg)) { return; }
            myMessageBox.Show( msg);
        }
        /// <summary>
        /// Sets Num = index over [startI, endI), clamped to the list; for example (1, 99) on a
        /// 4-line list renumbers indices 1 to 3.
        /// </summary>
        private void ModifyLineDataNum(int startI, int endI)
        {
            startI = startI < 0 ? 0 : startI;
            endI = endI > TrendLineCount ? TrendLineCount : endI;
            for (int i = startI; i < endI; i++)
            { _trendlst[i].Num = i; }
        }
        /// <summary>
        /// pt在ptSrc的下方，判断基准是数据线
        /// </summary>
        /// <param name="PtSrc"></param>
        /// <param name="Pt"></param>
        /// <returns></returns>
        private bool IsDownPoint(TrendPointF PtSrc, TrendPointF Pt)
        {
            // Both depths go through ConvertDepth. If they share a time depth and IsInSameDeepArea
            // holds, Pt counts as below even when its y is smaller.
            float sp, spSrc, tp, tpSrc;
            App.ParallelSeismicFile.ConvertDepth((float)Pt.y, out sp, out tp);//线间隔对应的时间深度
            App.ParallelSeismicFile.ConvertDepth((float)PtSrc.y, out spSrc, out tpSrc);//线间隔对应的时间深度
            if (MyMath.Equal(tp, tpSrc) && TrendAlgorithm.IsInSameDeepArea(Pt.y, PtSrc.y, tp)) { return true; }//在同一个深度区域内
            if (Pt.y > PtSrc.y) { return true; }//下方
            return false;//上方
        }
        /// <summary>
        /// pt在ptSrc的上方，判断基准是数据线
        /// </summary>
        /// <param name="PtSrc"></param>
        /// <param name="Pt"></param>
        /// <returns></returns>
        private bool IsUpPoint(TrendPointF PtSrc, TrendPointF Pt)
        {
            // Mirrors IsDownPoint: the same-area case also counts as above, so within one area a
            // point is both above and below.
            float sp, spSrc, tp, tpSrc;
            App.ParallelSeismicFile.ConvertDepth((float)Pt.y, out sp, out tp);//线间隔对应的时间深度
            App.ParallelSeismicFile.ConvertDepth((float)PtSrc.y, out spSrc, out tpSrc);//线间隔对应的时间深度
            if (MyMath.Equal(tp, tpSrc) && TrendAlgorithm.IsInSameDeepArea(Pt.y, PtSrc.y, tp)) { return true; }//在同一个深度区域内
            if (Pt.y < PtSrc.y) { return true; }//上方
            return false;
        }
        /// <summary>
        /// index是否具有值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsVaildIndex(int index) { return (index >= 0 && index < TrendLineCount && _trendlst[index] != null); }

        /// <summary>
        /// True when Pt is at or below the line's start and at or above its end, using the
        /// area-tolerant comparisons.
        /// </summary>
        private bool LineDeepAreaContainPt(TrendLineData trendLine, TrendPointF Pt)
        {
            if (IsDownPoint(trendLine.StartPt, Pt) && IsUpPoint(trendLine.EndPt, Pt))
            { return true; }
            return false;
        }
        /// <summary>
        /// Must run before the PackChangedLine calls of one change, so that each notification
        /// carries only that change's lines.
        /// </summary>
        private void StartPackChangedLine()
        {
            _changeLineCount = 0;
            _changedLines.Clear();
        }
        /// <summary>
        /// Out-of-range indexes are ignored, so callers can always pack indices 0 and 1. A line
        /// whose two ends fall in one time-depth area is skipped and not counted.
        /// </summary>
        public void PackChangedLine(int _lineIndex, bool bDel = false)
        {
            if (_lineIndex < 0 || _lineIndex >= this.TrendLineCount) { return; }
            float spStart, spDst, tpStart, tpDst;
            App.ParallelSeismicFile.ConvertDepth((float)_trendlst[_lineIndex].StartDepth, out spStart, out tpStart);//线间隔对应的时间深度
            App.ParallelSeismicFile.ConvertDepth((float)_trendlst[_lineIndex].EndDepth, out spDst, out tpDst);//线间隔对应的时间深度
            if (MyMath.Equal(tpStart, tpDst)
                && TrendAlgorithm.IsInSameDeepArea(_trendlst[_lineIndex].StartDepth, _trendlst[_lineIndex].EndDepth, tpStart))
            { return; }//同一时间深度区域内的线段不通知
            sTrendLineChanged sChanged = new sTrendLineChanged();
            sChanged.sourceI = _trendlst[_lineIndex].ProfileSource;
            sChanged.startDepth = (float)_trendlst[_lineIndex].StartDepth;
            sChanged.endDepth = (float)_trendlst[_lineIndex].EndDepth;
            sChanged.slope = bDel ? 0 : _trendlst[_lineIndex].LineSlope;
            sChanged.B = bDel ? 0 : _trendlst[_lineIndex].LineB;
            _changedLines.Add(sChanged);
            _changeLineCount++;
        }
        /// <summary>
        /// Raises the event only when a handler is attached and at least one line was packed.
        /// </summary>
        private void OnNotityTrendLineChanged()
        {
            if (null != NotifyTrendLineChangedEvent && _changeLineCount > 0)
            { NotifyTrendLineChangedEvent(_changeLineCount, _changedLines.ToArray()); }
        }
        /// <summary>
        /// Starts from (0, _fminDepth). A vertical line keeps its x. A line crossing x = 0 above
        /// the window ends at _fminDepth: with k = 2, b = -4 and min depth 0, x = 2. Otherwise the
        /// result is (0, b).
        /// </summary>
        private void ExtandUp(TrendLineData line, out TrendPointF pt)
        {
            pt = new TrendPointF(0, _fminDepth);
            if (line.StartTimeI == line.EndTimeI)
            { pt.x = line.StartTimeI; return; }
            double lineK, lineB;
            AlgorthmGeometry.CalculateLineFormat(line.StartTimeI, line.StartDepth, line.EndTimeI, line.EndDepth, out lineK, out lineB);
            if (lineK == 0) { return; }//若线斜率为零时则不能延伸
            if (lineB < 0) { pt.x = (_fminDepth - lineB) / lineK; }
            else { pt.y = lineB; }
        }
        private void ExtandDown(TrendLineData line, out TrendPointF pt)
        {
            // Default end is (_isampleLen * _fSampleInterval, _fmaxDepth). With k = 0.001, b = 0,
            // x max 20480 and max depth 10, the line reaches 20.48, so it is clipped to x = 10000
            // at depth 10.
            pt = new TrendPointF(_isampleLen * _fSampleInterval, _fmaxDepth);
            if (line.StartTimeI == line.EndTimeI)
            { pt.x = line.StartTimeI; return; }
            double lineK, lineB;
            AlgorthmGeometry.CalculateLineFormat(line.StartTimeI, line.StartDepth, line.EndTimeI, line.EndDepth, out lineK, out lineB);
            if (lineK == 0) { return; }//若线斜率为零时则不能延伸
            double y = lineK * _isampleLen * _fSampleInterval + lineB;
            if (y > _fmaxDepth) { pt.x = (_fmaxDepth - lineB) / lineK; }
            else { pt.y = y; }
        }
        /// <summary>
        /// Anchors the pile body's MD start at (0, 0). The MD end x is its end depth divided by the
        /// slope, rounded to the nearest integer; a vertical line keeps x = 0.
        /// </summary>
        private void ZeroPileLineStart(out double k, out double b)
        {
            k = 1;
            b = 0;
            _pileBodyLine.SetMDStartPoint(0, 0);
            if (_pileBodyLine.StartTimeI == _pileBodyLine.EndTimeI)
            { _pileBodyLine.SetMDEndPoint(0, _pileBodyLine.EndDepth); return; }
            AlgorthmGeometry.CalculateLineFormat(_pileBodyLine.StartTimeI, _pileBodyLine.StartDepth, _pileBodyLine.EndTimeI, _pileBodyLine.EndDepth, out k, out b);
            if (k != 0) { _pileBodyLine.SetMDEndPoint((int)((_pileBodyLine.EndDepth / k) + 0.5), _pileBodyLine.EndDepth); }
        }
        /// <summary>
        /// When the line's slope equals lineK, its MD points are its depths divided by lineK,
        /// rounded to the nearest integer. Otherwise the MD start is where y = lineK x meets y = kx
        /// + b, at x = b / (lineK - k).
        /// </summary>
        private void AfterZeroPileLine(TrendLineData line, double lineK)
        {
            double k, b;
            AlgorthmGeometry.CalculateLineFormat(line.StartTimeI, line.StartDepth, line.EndTimeI, line.EndDepth, out k, out b);
            if (lineK == k)
            {
                if (_pileBodyLine.StartTimeI == _pileBodyLine.EndTimeI)
                {
                    line.SetMDStartPoint(0, line.StartDepth);
                    line.SetMDEndPoint(0, line.EndDepth);
                }
                else
                {
                    line.SetMDStartPoint((int)((line.StartDepth / lineK) + 0.5), line.StartDepth);
                    line.SetMDEndPoint((int)((line.EndDepth / lineK) + 0.5), line.EndDepth);
                }
            }
            else
            {
                double x = (b) / (lineK - k);
                double y = lineK * x;
                line.SetMDStartPoint((int)(x + 0.5), (float)y);
                // Bearing-layer lines and zero-slope lines keep their real end. Other lines are
                // shifted along their own slope by the original depth span.
                if (eTrendLineType.BEARINGLAYER == line.LineType || 0 == k) { line.SetMDEndPoint(line.EndTimeI, line.EndDepth); }
                else
                {
                    double yDelta = (line.EndDepth - line.StartDepth);
                    y = y + yDelta;
                    x = (y - b) / k;
                    line.SetMDEndPoint((int)(x + 0.5), (float)y);
                }
            }
        }
        /// <summary>
        /// Solves y = a x + b for x; for y = 5, a = 2, b = -1 the result is 3. A zero slope returns
        /// 0 rather than dividing.
        /// </summary>
        private double GetXByFitLine(double y, double a, double b)
        {
            if (MyMath.Equal(a, 0)) { return 0; }
            return (y - b) / a;
        }
        /// <summary>
        /// 将点集拟合成直线
        /// </summary>
        /// <param name="pts"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool FitPoints(List<System.Windows.Point> pts, out double a, out double b)
        {
            a = 1;
            b = 0;
            // With more than two points, LineFit's outputs are rescaled to a slope (-a/b) and
            // intercept (-r2/b); a zero second coefficient fails the fit. With exactly two points
            // the line goes through both.
            if (pts.Count > 2)
            {
                double r2;
                AlgorthmGeometry.LineFit(pts, out a, out b, out r2);
                if (b == 0) { return false; }
                a = -a / b;
                b = -1 * r2 / b;
            }
            else { AlgorthmGeometry.CalculateLineFormat(pts[0], pts[1], out a, out b); }
            return true;
        }
        /// <summary>
        /// A line is valid here only with a strictly negative intercept; 0 and positive values
        /// fail.
        /// </summary>
        private bool IsVaildAfterZero(double b) { if (b >= 0) { return false; }return true; }
        private bool CorrectDefectLine()
        {
            if (!_hasDefectLine) { return true; }
            TrendPointF ps, pe;
            // Messages are suppressed so that a bulk re-check does not show one dialog per defect.
            // RemoveUnknowLine then reports all removals once.
            _shouldPrintErrorMsg = false;
            foreach (var item in TrendLst)
            {
                if (eTrendLineType.DEFECTS == item.LineType)//检查缺陷线，先按缺陷线检查，若不满足，删除
                {
                    ps = new TrendPointF( item.StartPt);
                    pe = new TrendPointF(item.EndPt);
                    // Each defect is marked UNKNOW first and restored only if it still fits the
                    // pile body, with its start possibly clipped. Lines that fail keep UNKNOW and
                    // are removed.
                    item.LineType = eTrendLineType.UNKNOW;
                    if (CheckDefectLine(ref ps, ref pe)) { item.LineType = eTrendLineType.DEFECTS; item.Copy(item.ProfileSource, ps, pe); }
                }
            }
            _shouldPrintErrorMsg = true;
            RemoveUnknowLine();
            return true;
        }
        private void RemoveUnknowLine()
        {
            // Removes every UNKNOW line, not just defects, then renumbers the whole list and shows
            // the auto-removal message once.
            if (0 < _trendlst.RemoveAll(lstItem => eTrendLineType.UNKNOW == lstItem.LineType))
            {
                ModifyLineDataNum(0, _trendlst.Count);
                PrintMsg(-2);
            }
        }

        #endregion
        #region 属性改变
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; nothing in this class calls it.
        /// </summary>
        private void OnPropertyChanged(string PropertyName)
        {
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }
        #endregion
        #region 有效时间转换
        /// <summary>
        /// Kept private so the class can invoke it; the public accessors below only add and remove
        /// handlers. With several handlers, the last handler's return value is used.
        /// </summary>
        private event ConvertToValidDepthHandler _convertToValidDepthEvent;
        public event ConvertToValidDepthHandler ConvertToValidDepth
        {
            add { _convertToValidDepthEvent += value; }
            remove { _convertToValidDepthEvent -= value; }
        }
        #endregion
    }
    /// <summary>
    /// 触发趋势线被修改事件时提交的趋势线数据
    /// </summary>
    public struct sTrendLineChanged
    {
        public int sourceI { get; set; }
        public float startDepth { get; set; }
        public float endDepth { get; set; }
        public double slope { get; set; }
        public double B { get; set; }
    }
}
