/*
 * Holds the readings of one section as a list of DataElement objects, with a flag character, a
 * peak value VMax, a trigger factor and head and tail range indexes. Elements arrive through
 * AddDataElement or AppendDataElement, and Insert, Delete, Sort and AdjustDeepNum then reshape the
 * list. DoFFT, FilterAmend and CalculateVMax pass work to each usable element, and FilterAmend
 * refreshes VMax afterwards. Copy shares element objects with its source, while Clone gives each
 * element its own copy. After Insert, Delete or AppendDataElement, call Sort or ResetRangeIndex to
 * bring head and tail back in line with the list.
 */
using System;
using System.Collections.Generic;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    public class SectionDataCollection
    {
        // 成员变量
        private char _sectionFlag = '-';

        /// <summary>
        /// Clear(true) sets this list to null. DeepCount and most methods then act as if it were
        /// empty, but AddDataElement, AppendDataElement and Sort use it directly, so the list must
        /// exist when they run.
        /// </summary>
        private List<DataElement> _datalst;
        /// <summary>
        /// Largest value returned by CalculateVMax on any non-null, valid element. Clear resets it
        /// to 0.
        /// </summary>
        private float _vMax;
        /// <summary>
        /// Starts at 1.0, and Clear puts it back to 1.0. Copy and Clone carry it over unchanged.
        /// </summary>
        private float _kbyTrigger = 1.0f;

        /// <summary>
        /// Head and tail start at -1, meaning no range, until ResetRangeIndex sets them to the
        /// first and last list positions.
        /// </summary>
        private int _iHeadIndex = -1;
        private int _iTailIndex = -1;

        // 属性
        public List<DataElement> DataLst
        {
            set { _datalst = value; }
            get { return _datalst; }
        }

        public char SectionFlag
        {
            set { _sectionFlag = value; }
            get { return _sectionFlag; }
        }

        public float VMax
        {
            set
            {
                if(this._vMax!=value)
                {
                    this._vMax = value;
                }
                
            }
            get { return _vMax; }
        }

        public float KbyTrigger
        {
            set
            {
                if (_kbyTrigger != value)
                {
                    _kbyTrigger = value;
                }
            }
            get { return _kbyTrigger; }
        }

        /// <summary>
        /// A null list counts as 0, so callers can use this as a bound even after Clear(true).
        /// </summary>
        public int DeepCount
        {
            get
            {
                if (null == _datalst)
                    return 0;
                else
                    return _datalst.Count;
            }
        }
        public int HeadIndex
        {
            get { return _iHeadIndex; }
            set { _iHeadIndex = value; }
        }

        public int TailIndex
        {
            get { return _iTailIndex; }
            set { _iTailIndex = value; }
        }
        public float HeadDepth
        {
            get
            {
                if (_datalst == null || _datalst.Count == 0)
                    return 0.0f;
                if (_iHeadIndex < 0 || _iHeadIndex >= _datalst.Count)
                    return 0.0f;

                // Walks forward from the head and skips null slots. With head 1 and slots [a,
                // null, c], the result is c's depth. It returns 0 when no non-null slot follows.
                for (int iLoopIndex = _iHeadIndex; iLoopIndex < _datalst.Count; iLoopIndex++)
                {
                    if (null != _datalst[iLoopIndex])
                        return _datalst[iLoopIndex].Depth;
                }

                return 0.0f;
            }
        }

        public float TailDepth
        {
            get
            {
                if (_datalst == null || _datalst.Count == 0)
                    return 0.0f;
                // The bounds check tests the tail index. The loop then walks
                // backward from the tail to the first non-null element.
                if (_iTailIndex < 0 || _iTailIndex >= _datalst.Count)
                    return 0.0f;

                for (int iLoopIndex = _iTailIndex; iLoopIndex >= 0; iLoopIndex--)
                {
                    if (null != _datalst[iLoopIndex])
                        return _datalst[iLoopIndex].Depth;
                }
                return 0.0f;
            }
        }

        public SectionDataCollection()
        {
            _datalst = new List<DataElement>();
        }

        /// <summary>
        /// Returns null for a null list or any out-of-range index instead of throwing.
        /// </summary>
        public DataElement this[int index]
        {
            get
            {
                if (null == _datalst)
                    return null;
                if (index < 0 || index >= DeepCount)
                    return null;
                return _datalst[index];
            }
        }

        public SectionDataCollection(char _flag)
        {
            _sectionFlag = _flag;
            _datalst = new List<DataElement>();
        }

        // 清空数据
        public void Clear(bool bDestroy = true)
        {
            // Head and tail indexes are left as they are here, so they can point past a now-empty
            // list until ResetRangeIndex runs.
            if (_datalst == null || _datalst.Count <= 0)
                return;

            for (int iLoopIndex = 0; iLoopIndex < _datalst.Count; iLoopIndex++)
            {
                // Each element gets its own Clear call before its slot is set to null and the list
                // is emptied.
                if (null != _datalst[iLoopIndex])
                    _datalst[iLoopIndex].Clear();
                _datalst[iLoopIndex] = null;
            }
            _datalst.Clear();

            if (bDestroy)
            {
                _datalst = null;
            }

            //将VMax清空
            _vMax = 0.0f;
            _kbyTrigger = 1.0f;
        }

        /// <summary>
        /// Adds the source's element objects to this list by reference, not copies of them. A later
        /// Clear on either collection therefore calls Clear on the same objects. section.DataLst
        /// must not be null, because its Count is read directly.
        /// </summary>
        public void Copy(SectionDataCollection section)
        {
            if (this == null)
                return;
            this.Clear(false);
            // Clear(false) returns early when the list is null, so a list destroyed earlier by
            // Clear(true) has to be created again here.
            if (this._datalst == null)
                this._datalst = new List<DataElement>();

            this._sectionFlag = section.SectionFlag;

            if (section.DataLst.Count > 0)
            {
                foreach (var item in section.DataLst)
                {
                    this._datalst.Add(item);
                }
            }

            this._vMax = section.VMax;
            this._kbyTrigger = section.KbyTrigger;
        }

        public SectionDataCollection Clone()
        {
            if (this == null)
                return null;

            // Each element is cloned, so clearing or editing one collection leaves the other's
            // readings alone. Head and tail indexes are not carried over and stay -1.
            SectionDataCollection _ret = new SectionDataCollection(this._sectionFlag);

            //将深度复制到新的SectionDataCollection
            foreach (var item in this._datalst)
            {
                _ret.DataLst.Add(item?.Clone());
            }

            //copy the value type data
            _ret.VMax = this._vMax;
            _ret.KbyTrigger = this._kbyTrigger;

            return _ret;
        }

        // 添加

        public void AddDataElement(DataElement ele, byte direction)
        {
            // The new element is compared only with the current first and last elements. It goes
            // to the front when the first element compares greater than it, and to the end in
            // every other case. The list therefore stays ordered only if elements arrive in order
            // from either end.
            if (_datalst.Count == 0)// 首节点
                _datalst.Add(ele);
            else
            {
                int i = _datalst.Count;
                // An element equal to either end is logged and cleared, and it is not added.
                // Setting ele to null changes only the local copy, so the caller still holds the
                // cleared object.
                if (_datalst[0] == ele || _datalst[i - 1] == ele)
                {
                    System.Console.WriteLine("Deep{0}重复", ele.Depth);
                    ele.Clear();
                    ele = null;
                }
                else
                {
                    if (_datalst[0] > ele)// 前增
                        _datalst.Insert(0, ele);
                    else
                        _datalst.Add(ele);
                }
            }
        }

        /// <summary>
        /// Adds to the end with no ordering or duplicate check, and head and tail stay where they
        /// were.
        /// </summary>
        public void AppendDataElement(DataElement ele)
        {
            _datalst.Add(ele);
        }
        // 计算：fft操作
        public void DoFFT(int _reindex)
        {
            if (_datalst == null || _datalst.Count == 0)
                return;

            for (int iPos = 0; iPos < _datalst.Count; iPos++)
            {
                // Null elements and elements whose IsInvalid returns true are skipped.
                if (_datalst[iPos] != null && (!_datalst[iPos].IsInvalid()))
                {
                    _datalst[iPos].myComplexFFT(_reindex);
                }
            }
        }

        //低通/高通滤波，false 高通；true 低通
        public void FilterAmend(bool bLowFiter, int _pass)
        {
            if (_datalst == null || _datalst.Count == 0)
                return;

            for (int iPos = 0; iPos < _datalst.Count; iPos++)
            {
                // Trigger elements are skipped as well, so only ordinary valid readings get
                // filtered.
                if (_datalst[iPos] != null && (!_datalst[iPos].IsInvalid()) && (!_datalst[iPos].IsTrigger))
                {
                    _datalst[iPos].FilterAmend(bLowFiter, _pass);
                }
            }


            //重新计算最大值
            CalculateVMax();
        }

        // 计算该断面上的数据的最大值
        public void CalculateVMax()
        {
            // An empty or null list returns before the reset below, so VMax keeps its old value in
            // that case.
            if (_datalst == null || _datalst.Count == 0)
                return;

            float iTemp = 0.0f;
            // The running maximum starts at 0, so if every element's result is negative, VMax ends
            // at 0.
            _vMax = 0.0f;
            for (int ilndex = 0; ilndex < _datalst.Count; ilndex++)
            {
                if (null != _datalst[ilndex] && (!_datalst[ilndex].IsInvalid()))
                {
                    iTemp = _datalst[ilndex].CalculateVMax();
                    if (iTemp > _vMax)
                    {
                        _vMax = iTemp;
                    }
                }
            }
        }

        // 获取深度对应的第一个索引
        public int FindIndex(float depth, float step, ShiftLayerCollection lstShifts)
        {
            if (_datalst == null || DeepCount == 0)
                return -1;
            // A positive position from the shift layers is returned directly. A result of 0 or
            // less falls through to the list search.
            int iCurDep = lstShifts.getDepthPosition(depth);

            if (0 < iCurDep)
                return iCurDep;
            // Returns the first element in the same depth band as depth, as TrendAlgorithm decides
            // using step, or -1 if there is none. No element in the list may be null.
            return _datalst.FindIndex((ele) => TrendAlgorithm.IsInSameDeepArea(ele.Depth,depth,step));
        }


        // 删除
        // index：索引，为相对位置
        // 删除返回本索引位置替代的节点  非可用位置，则返回-1
        public int Delete(int index)
        {
            if (index < 0 || index >= DeepCount)
                return -1;
            _datalst.RemoveAt(index);
            // Returns the index of the element that now fills the slot, or the new last index if
            // the last element was removed. With 3 elements, Delete(2) returns 1. With 1 element,
            // Delete(0) returns -1.
            if (index >= DeepCount)
                return DeepCount - 1;
            return index;
        }


        // 插入
        // index：位置索引，近似位置
        // newStep:本次插入的步长
        // bFront: true，boundary前；false，boundary后
        public int Insert(int index, float newStep, bool bFront)
        {
            if (index < 0 || index >= DeepCount)
                return -1;
            // The new depth is the reference depth moved by newStep toward the side being inserted
            // on. The element at index must not be null.
            float iTemp = _datalst[index].Depth + (bFront ? -1.0f * newStep : newStep);
            // 各种异常断言
            if (((bFront == true) && (index - 1) >= 0) && (null != _datalst[index - 1]) && MyMath.LessThanEqual(iTemp, _datalst[index - 1].Depth))
                return -1;
            if (((bFront == false) && (index + 1) < _datalst.Count) && (null != _datalst[index + 1]) && MyMath.GreaterThanEqual(iTemp, _datalst[index + 1].Depth))
                return -1;

            // The new element is marked not valid and takes its layout fields from the reference
            // element, DeepNum included. That DeepNum repeats until AdjustDeepNum renumbers the
            // list.
            DataElement newEle = new DataElement
                                     {
                                         IsValid = false,
                                         DeepFlag = _datalst[index].DeepFlag,
                                         DeepNum = _datalst[index].DeepNum,
                                         Depth = iTemp,
                                         IsJudge = 0,
                                         DataLen = _datalst[index].DataLen,
                                         FFTDataLen = _datalst[index].FFTDataLen,
                                         SampleInterval = _datalst[index].SampleInterval,
                                         IsTrigger = _datalst[index].IsTrigger
                                     };

            int insrtIndex = bFront ? index : index + 1;
            _datalst.Insert(insrtIndex, newEle);
            return insrtIndex;
        }

        //从插入或删除深度处到截面结束或开始，重置深度索引
        public void AdjustDeepNum(int nIndex,bool IsUptoDown)
        {
            // Each new number comes from the neighbour already passed, so a start in mid-list
            // builds on that neighbour's existing DeepNum. Top-down numbering starts at 0 at index
            // 0. The other direction counts from the end: with 4 elements and nIndex 3, indexes 3,
            // 2, 1 and 0 get 0, 1, 2 and 3.
            int _Count = DeepCount;
            if (IsUptoDown)
            {
                for (int i = nIndex; i < _Count; i++)
                {
                    if (i == 0)
                        _datalst[i].DeepNum = 0;
                    else
                        _datalst[i].DeepNum = _datalst[i - 1].DeepNum + 1;
                }
            }
            else
            {
                for (int i = nIndex; i >= 0; i--)
                {
                    if (i == _Count - 1)
                        _datalst[i].DeepNum = 0;
                    else
                        _datalst[i].DeepNum = _datalst[i + 1].DeepNum + 1;
                }
            }
        }

        // 排序
        public void Sort()
        {
            // Sort relies on DataElement's own comparison. Head and tail are then reset to the
            // first and last list positions.
            _datalst.Sort();
            ResetRangeIndex();
        }

        public void ResetRangeIndex()
        {
            // An empty or null list resets both indexes to -1, which makes HeadDepth and TailDepth
            // return 0.
            if (_datalst == null || _datalst.Count == 0)
            {
                _iHeadIndex = -1;
                _iTailIndex = -1;
                return;
            }
            _iTailIndex = DataLst.Count - 1;
            _iHeadIndex = 0;
        }

        public bool CanShowTpByStretchCompressGrear(float fShowTimeLength)
        {
            if (_datalst == null)
                return true;
            // Returns false as soon as one valid element's Tp is greater than the given length. A
            // null or empty list returns true.
            foreach (DataElement ele in DataLst)
            {
                if (null != ele && ele.IsValid)
                {
                    if (ele.Tp > fShowTimeLength)
                        return false;
                }
            }
            return true;

        }
    }
}
