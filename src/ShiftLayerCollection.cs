/*
 * Keeps an ordered list of depth layers, each a CShiftLayer with a start depth, an end depth and a
 * step (fShift), and reshapes that list when grid points are inserted or deleted. The layers live
 * in a private array that grows like a list, with count live entries. The IList members, the
 * enumerator and the depth methods all read and write that array directly. Depth lookups go
 * through IndexOf(float), which maps a depth to a layer; the position and snapping helpers build
 * on it with sums of GetCount. AdjustAfterInsertNode routes to forwardInsert or backInsert, which
 * pass most cases to splitOneShift, while AdjustAfterDeleteNode rewrites the layers itself; the
 * layers are expected to stay sorted and touching, which ValidityCheck and IsValidLayer test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SOLVEZA.Control.Utility;

namespace SOLVEZA
{
    /// <summary>
    /// Implements IList&lt;CShiftLayer&gt; over a hand-grown array. Slots at positions count and
    /// above are spare, and the members bound every loop and check by count, not by array.Length.
    /// </summary>
    public class ShiftLayerCollection : IList<CShiftLayer>
    {
        /// <summary>
        /// Starts with room for one layer. The second Add grows it through GetNewArray to (1 + 1) *
        /// 2 = 4 slots.
        /// </summary>
        private CShiftLayer[] array = new CShiftLayer[1];
        /// <summary>
        /// Number of live layers; array[count] up to array[array.Length - 1] are spare slots.
        /// </summary>
        private int count = 0;

        /// <summary>
        /// Reports the allocated slots, not the number of layers held.
        /// </summary>
        public int Capacity { get { return array.Length; } }

        public bool IsFixedSize { get { return false; } }

        public bool IsSynchronized { get { return false; } }

        public Object SyncRoot { get { return null; } }

        public ShiftLayerCollection()
        {
            // Clear only resets count, so the one-slot array from the field initializer is kept.
            Clear();
        }

        public ShiftLayerCollection(int capacity)
        {
            // A negative capacity throws; zero is raised to one slot.
            if (capacity < 0)
                throw new Exception();

            if (capacity == 0)
                capacity = 1;

            array = null;
            array = new CShiftLayer[capacity];
            count = 0;
        }

        /// <summary>
        /// A null item is matched by reference against null slots; otherwise each live layer's
        /// Equals is called with item, and the first match or -1 is returned.
        /// </summary>
        public int IndexOf(CShiftLayer item)
        {
            int i=0;
            if (item == null)
            {
                for (; i < count; i++)
                    if (array[i] == null)
                        return i;
            }
            else
            {
                while (i < count)
                {
                    if (array[i].Equals(item))
                        return i;
                    ++i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Maps a depth to a layer. A layer owns [start, end), but the first layer also takes any
        /// depth at or above its start (smaller values) and the last layer takes its end and
        /// anything beyond. Example with [0,10) and [10,20]: 10 gives 1, 20 gives 1, 25 gives 1, -3
        /// gives 0. It returns -1 for an empty list or a depth lying in a gap between layers that
        /// don't touch.
        /// </summary>
        public int IndexOf(float fDepth)
        {
            if (count == 0 || array == null)
                return -1;

            for (int i = 0; i < count; i++)
            {
                // The last-layer and first-layer edge tests run before the range test, so
                // out-of-range depths snap to the outer layers instead of falling through.
                if (i == count - 1 && MyMath.GreaterThanEqual(fDepth, array[i].fEndDepth))
                    return i;
                if (i == 0 && MyMath.LessThanEqual(fDepth, array[i].fStartDepth))
                    return i;
                if (MyMath.GreaterThanEqual(fDepth, array[i].fStartDepth) && MyMath.LessThan(fDepth, array[i].fEndDepth))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// An index equal to count appends and a larger one throws.
        /// </summary>
        public void Insert(int index, CShiftLayer item)
        {
            if (index > count)
                throw new Exception();

            int newCount = count + 1;
            // Grows to (Length + 1) * 2 and copies the live layers over before any shifting is
            // done.
            if (array.Length < newCount)
            {
                CShiftLayer[] newList = GetNewArray();
                
                Array.Copy(array, newList, count);
                array = null;
                array = newList;
            }

            // Moves entries index to count - 1 up one slot; Array.Copy handles the overlapping
            // source and target. An append skips this step.
            if (count - index > 0)
                Array.Copy(array, index, array, index + 1, count - index);

            array[index] = item;
            
            count = newCount;
        }

        public void RemoveAt(int index)
        {
            RemoveRange(index, 1);
        }

        #region indexer

        /// <summary>
        /// Bounds are checked against count, so spare slots past the last layer can't be read or
        /// written here.
        /// </summary>
        public CShiftLayer this[int index]
        {
            get
            {
                if (index < 0 || index >= count)
                    throw new Exception();
                return array[index];
            }
            set
            {
                if (index < 0 || index >= count)
                    throw new Exception();
                array[index] = value;
            }
        }

        #endregion
        
        /// <summary>
        /// Example of growth: with 4 slots and 4 layers, the fifth Add allocates (4 + 1) * 2 = 10
        /// slots.
        /// </summary>
        public void Add(CShiftLayer item)
        {
            int newCount = count + 1;
            if (array.Length < newCount)
            {
                CShiftLayer[] newList = GetNewArray();

                Array.Copy(array, newList, count);
                array = null;
                array = newList;
            }

            array[count] = item;
            count = newCount;
        }

        /// <summary>
        /// Only resets count; old references stay in the array until overwritten.
        /// </summary>
        public void Clear()
        {
            count = 0;
        }

        public bool Contains(CShiftLayer item)
        {
            return (IndexOf(item) >= 0);
        }

        /// <summary>
        /// Bad arguments return quietly instead of throwing, and only as many layers as fit are
        /// copied. With 5 layers, a target of length 4 and arrayIndex 1, min(5, 3) = 3 layers are
        /// copied.
        /// </summary>
        public void CopyTo(CShiftLayer[] targetArray, int arrayIndex)
        {
            if (targetArray == null || arrayIndex < 0 || arrayIndex >= targetArray.Length)
                return;
            if (array == null || count <= 0)
                return;

            int nCopyCount = Math.Min(count, targetArray.Length - arrayIndex);
            Array.Copy(array, 0, targetArray, arrayIndex, nCopyCount);
        }

        public int Count
        {
            get { return count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(CShiftLayer item)
        {
            // Uses IndexOf(CShiftLayer), so the first layer equal by Equals is removed.
            int index = IndexOf(item);
            if (index >= 0)
            {
                RemoveRange(index, 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The parameter count hides the field; this.count is the list size. Example: with 5
        /// layers, RemoveRange(1, 2) gives rindex 3, moves entries 3 and 4 down to 1 and 2, and
        /// leaves count 3.
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            if (index < 0)
                throw new Exception();

            int rindex = index + count;
            if (count < 0 || rindex > this.count)
                throw new Exception();

            Array.Copy(array, rindex, array, index, this.count - rindex);
            this.count -= count;
        }

        #region IEnumerable<CShiftLayer> Members

        public IEnumerator<CShiftLayer> GetEnumerator()
        {
            return new DataEnumerator(this);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new DataEnumerator(this);
        }

        #endregion

        #region Data Enumerator

        /// <summary>
        /// Reads through the collection's indexer at each step and takes no snapshot, so changes
        /// made during enumeration show up in later items.
        /// </summary>
        public class DataEnumerator : IEnumerator<CShiftLayer>, IEnumerator
        {
            private ShiftLayerCollection dataCollection;
            /// <summary>
            /// -1 means positioned before the first layer; MoveNext must be called before Current.
            /// </summary>
            private int index = -1;
            public DataEnumerator(ShiftLayerCollection shiftLayerCollection)
            {
                dataCollection = shiftLayerCollection;
                index = -1;
            }

            #region IEnumerator<CShiftLayer> Members

            public CShiftLayer Current
            {
                get
                {
                    // Returns null before the first MoveNext and after the end, instead of
                    // throwing.
                    if (dataCollection == null || index < 0 || index >= dataCollection.count)
                        return null;
                    return dataCollection[index];
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get
                {
                    if (dataCollection == null || index < 0 || index >= dataCollection.count)
                        return null;
                    return dataCollection[index];
                }
            }

            /// <summary>
            /// Stops increasing the index at Count, so calls past the end keep returning false.
            /// </summary>
            public bool MoveNext()
            {
                if (index < dataCollection.Count)
                    index++;
                return (index < dataCollection.Count);
            }

            public void Reset()
            {
                index = -1;
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// New size is (Length + 1) * 2: 1 becomes 4, 4 becomes 10, 10 becomes 22. Callers copy the
        /// live layers in themselves.
        /// </summary>
        private CShiftLayer[] GetNewArray()
        {
            return new CShiftLayer[(this.array.Length + 1) * 2];
        }

        // 내부처리
        private void AutoFitAdjust()
        {
            if (count <= 0 || array == null)
                return;

            // Rebuilds the list so each run of neighbouring layers with equal fShift becomes one
            // layer. A layer is closed whenever the step changes, ending at the start of the layer
            // that changed it, and the last run ends at the old final end. Example:
            // [0,10,2],[10,20,2],[20,30,5] becomes [0,20,2],[20,30,5]. The new array from
            // GetNewArray is larger than the old one, so it holds every merged layer.
            CShiftLayer[] newArr = GetNewArray();
            float fStartDepth = array[0].fStartDepth;
            float fShift = array[0].fShift;
            float fEndDepth = array[count - 1].fEndDepth;
            int newCount = 0;
            for (int i = 1; i < count; i++)
            {
                if (!MyMath.Equal(fShift, array[i].fShift))
                {
                    newArr[newCount++] = new CShiftLayer()
                    {
                        fStartDepth = fStartDepth,
                        fEndDepth = array[i].fStartDepth,
                        fShift = fShift
                    };

                    fShift = array[i].fShift;
                    fStartDepth = array[i].fStartDepth;
                }
            }
            newArr[newCount++] = new CShiftLayer()
            {
                fStartDepth = fStartDepth,
                fEndDepth = fEndDepth,
                fShift = fShift
            };

            array = null;
            array = newArr;
            count = newCount;
        }

        /// <summary>
        /// Sums GetCount over the layers before index, skipping null slots; gives 0 when index is 0
        /// or less, or when the list is empty.
        /// </summary>
        private int UntilLayerDeepCount(int index)
        {
            if (index <= 0 || array == null || count == 0)
                return 0;

            int nCount = 0;
            for (int i = 0; i < index && i < count; i++)
            {
                if (array[i] != null)
                    nCount += array[i].GetCount();
            }
            return nCount;
        }

        /// <summary>
        /// True only for a position inside count whose slot holds a layer.
        /// </summary>
        public bool IsValidIndex(int index)
        {
            if (array == null)
                return false;

            if (index < 0 || index >= count)
                return false;

            if (array[index] == null)
                return false;
            
            return true;
        }

        // 현재 레이어 시프트를 구함.
        public float getCurDepthShift(float fDepth)
        {
            // Step of the layer IndexOf picks for this depth, or 0 when no layer is found.
            int index = IndexOf(fDepth);
            if (index == -1)
                return 0.0f;
            else
                return array[index].fShift;
        }

        public float getLastShiftDepth()
        {
            // Returns the step of the last layer, or 0 for an empty list.
            if (count == 0 || array == null)
                return 0.0f;

            return array[count - 1].fShift;
        }
        
        // 록의 Beginning, End Depth 이면 True
        public bool IsShiftCritialDepth(float fDepth)
        {
            // True when the depth equals any layer's start or the last layer's end. Inner ends
            // equal the next start, so they are covered too. With [0,10],[10,20]: 0, 10 and 20
            // give true and 5 gives false.
            bool bRsm = false;
            for (int i = 0; i < count; i++)
            {
                if (MyMath.Equal(fDepth, array[i].fStartDepth))
                {
                    bRsm = true;
                    break;
                }

                if (i == count - 1 && MyMath.Equal(fDepth, array[i].fEndDepth))
                    bRsm = true;
            }
            return bRsm;
        }

        // Shift Layer의 각각의 라인수 합
        public int getShiftLayersCountByIndex(int ipos_zero)
        {
            // Out-of-range positions give 0.
            if (ipos_zero < 0 || ipos_zero >= count || array == null)
                return 0;

            int nCurCount = array[ipos_zero].GetCount();
            // Only the final layer gets one extra, because its end is not the start of another
            // layer; a last layer whose GetCount is 5 reports 6.
            if (ipos_zero == count - 1)
                ++nCurCount;        //마지막 Layer면

            return nCurCount;
        }

        public float get_MaxShift()
        {
            if (count == 0 || array == null)
                return 0.0f;

            // Starts from the large negative value -999999; a result still equal to it is reported
            // as 0.
            float MAX = -999999.0f;

            for (int i = 0; i < count; i++)
            {
                if (MAX < array[i].fShift)
                    MAX = array[i].fShift;
            }

            if (!MyMath.Equal(MAX, -999999.0f))
                return MAX;

            return 0.0f;
        }

        /// <summary>
        /// Removes the grid point at deleteDepth and joins the step above it and the step below it
        /// into one step of their combined size. Returns false for an empty list or a depth with no
        /// layer. Otherwise it returns true after editing, even when the later check fails.
        /// </summary>
        public bool AdjustAfterDeleteNode(float deleteDepth)
        {
            if (count <= 0 || array == null)
                return false;
            
            int nIndex = IndexOf(deleteDepth);
            if (nIndex == -1)
                return false;

            float fUpDepth = array[0].fStartDepth;
            float fDnDepth = array[count - 1].fEndDepth;

            // Removing the bottom point of the whole list trims the last layer by one step.
            // Example: last layer [20,30] step 5, deleting 30 sets its end to 25; if the layer was
            // [25,30], 25 equals the start and the layer is removed.
            if (nIndex == count - 1 && MyMath.Equal(deleteDepth, array[nIndex].fEndDepth))
            {       //last
                fUpDepth = array[nIndex].fEndDepth - array[nIndex].fShift;
                if (MyMath.Equal(fUpDepth, array[nIndex].fStartDepth))
                    RemoveAt(nIndex);
                else
                    array[nIndex].fEndDepth = fUpDepth;
                return true;
            }
            else if (nIndex == 0 && MyMath.Equal(deleteDepth, array[nIndex].fStartDepth))
            {      //first
                // Removing the top point of the whole list moves the first layer's start down one
                // step, or removes that layer if it held a single step.
                fDnDepth = deleteDepth + array[nIndex].fShift;
                if (MyMath.Equal(fDnDepth, array[nIndex].fEndDepth))
                    RemoveAt(nIndex);
                else
                    array[nIndex].fStartDepth = fDnDepth;
                return true;
            }
            else
            {       //middle
                // fDnDepth is the next point below and fUpDepth the point above, taken from the
                // previous layer's step when deleteDepth starts a layer. fTemp is the joined step.
                // Example: layer [0,10] step 2, deleting 4 gives up 2, down 6, fTemp 4.
                fDnDepth = deleteDepth + array[nIndex].fShift;

                if (MyMath.Equal(deleteDepth, array[nIndex].fStartDepth))
                    fUpDepth = deleteDepth - array[nIndex - 1].fShift;
                else
                    fUpDepth = deleteDepth - array[nIndex].fShift;

                float fTemp = Math.Abs(fDnDepth - fUpDepth);
                // The point starts a one-step layer and the layer above also holds one step, so
                // those two layers collapse into one layer from fUpDepth to fDnDepth with step
                // fTemp. Neighbours whose step equals fTemp absorb it.
                if (MyMath.Equal(deleteDepth, array[nIndex].fStartDepth)
                    && MyMath.Equal(fDnDepth, array[nIndex].fEndDepth)
                    && nIndex - 1 >= 0 && MyMath.Equal(fUpDepth, array[nIndex - 1].fStartDepth))
                {   //3point
                    // Both outer neighbours have step fTemp: nIndex - 2 is stretched to the end of
                    // nIndex + 1, and the three layers from nIndex - 1 are removed.
                    if (nIndex - 2 >= 0 && MyMath.Equal(fTemp, array[nIndex - 2].fShift) && nIndex + 1 < count && MyMath.Equal(fTemp, array[nIndex + 1].fShift))
                    {
                        array[nIndex - 2].fEndDepth = array[nIndex + 1].fEndDepth;
                        RemoveRange(nIndex - 1, 3);
                    }
                    else if (nIndex - 2 >= 0 && MyMath.Equal(fTemp, array[nIndex - 2].fShift))
                    {
                        array[nIndex - 2].fEndDepth = fDnDepth;
                        RemoveRange(nIndex - 1, 2);
                    }
                    else if (nIndex + 1 < count && MyMath.Equal(fTemp, array[nIndex + 1].fShift))
                    {
                        array[nIndex + 1].fStartDepth = fUpDepth;
                        RemoveRange(nIndex - 1, 2);
                    }
                    else
                    {
                        array[nIndex - 1].fEndDepth = fDnDepth;
                        array[nIndex - 1].fShift = fTemp;
                        RemoveAt(nIndex);
                    }                    
                }
                else if (MyMath.Equal(deleteDepth, array[nIndex].fStartDepth) && MyMath.Equal(fDnDepth, array[nIndex].fEndDepth))
                {   //2point -> Top
                    // The point starts a one-step layer but the layer above has more steps. The
                    // layer above ends at fUpDepth, and the current layer becomes fUpDepth to
                    // fDnDepth with step fTemp, or is folded into the next layer when that one
                    // already uses fTemp.
                    if (nIndex + 1 < count && MyMath.Equal(fTemp, array[nIndex + 1].fShift))
                    {
                        if (nIndex - 1 >= 0)
                            array[nIndex - 1].fEndDepth = fUpDepth;
                        array[nIndex + 1].fStartDepth = fUpDepth;
                        RemoveAt(nIndex);
                    }
                    else
                    {
                        if (nIndex - 1 >= 0)
                            array[nIndex - 1].fEndDepth = fUpDepth;
                        array[nIndex].fStartDepth = fUpDepth;
                        array[nIndex].fShift = fTemp;
                    }
                }
                else if (nIndex - 1 >= 0 && MyMath.Equal(fUpDepth, array[nIndex - 1].fStartDepth)
                    && MyMath.Equal(deleteDepth, array[nIndex].fStartDepth))
                {   //2point -> Bottom
                    // The layer above is a single step and the current layer has more steps. The
                    // layer above becomes fUpDepth to fDnDepth with step fTemp, or is folded into
                    // layer nIndex - 2 when that one has step fTemp; the current layer then starts
                    // at fDnDepth.
                    if (nIndex - 2 >= 0 && MyMath.Equal(fTemp, array[nIndex - 2].fShift))
                    {
                        array[nIndex - 2].fEndDepth = fDnDepth;
                        array[nIndex].fStartDepth = fDnDepth;
                        RemoveAt(nIndex - 1);
                    }
                    else
                    {
                        array[nIndex - 1].fEndDepth = fDnDepth;
                        array[nIndex - 1].fShift = fTemp;
                        array[nIndex].fStartDepth = fDnDepth;
                    }
                }
                else if (MyMath.Equal(deleteDepth, array[nIndex].fStartDepth))
                {   //1point, But Top
                    // The point starts a layer and neither side is a single step, so the previous
                    // layer is cut back to fUpDepth, the current layer starts at fDnDepth, and a
                    // new fTemp layer fills the gap between them.
                    if (nIndex - 1 >= 0)
                        array[nIndex - 1].fEndDepth = fUpDepth;
                    array[nIndex].fStartDepth = fDnDepth;
                    Insert(nIndex, new CShiftLayer()
                    {
                        fStartDepth = fUpDepth,
                        fEndDepth = fDnDepth,
                        fShift = fTemp
                    });
                }
                else if (MyMath.Equal(fUpDepth, array[nIndex].fStartDepth)
                    && MyMath.Equal(fDnDepth, array[nIndex].fEndDepth))
                {   //1point, But Bottom
                    // From here on the point lies inside the layer. In this case the layer holds
                    // exactly two steps around the point, so it becomes one fTemp step, merged
                    // into a neighbour with step fTemp where there is one.
                    if (nIndex - 1 >= 0 && MyMath.Equal(fTemp, array[nIndex - 1].fShift)
                        && nIndex + 1 < count && MyMath.Equal(fTemp, array[nIndex + 1].fShift))
                    {
                        array[nIndex - 1].fEndDepth = array[nIndex + 1].fEndDepth;
                        RemoveRange(nIndex, 2);
                    }
                    else if (nIndex - 1 >= 0 && MyMath.Equal(fTemp, array[nIndex - 1].fShift))
                    {
                        array[nIndex - 1].fEndDepth = fDnDepth;
                        RemoveAt(nIndex);
                    }
                    else if (nIndex + 1 < count && MyMath.Equal(fTemp, array[nIndex + 1].fShift))
                    {
                        array[nIndex + 1].fStartDepth = fUpDepth;
                        RemoveAt(nIndex);
                    }
                    else
                    {
                        array[nIndex].fShift = fTemp;
                    }
                }
                else if (MyMath.Equal(fUpDepth, array[nIndex].fStartDepth))
                {   //1point, And Bottom
                    // The joined step is the first step of the layer; the layer now starts at
                    // fDnDepth, and the step is given to the previous layer or to a new layer.
                    array[nIndex].fStartDepth = fDnDepth;
                    if (nIndex - 1 >= 0 && MyMath.Equal(fTemp, array[nIndex - 1].fShift))
                    {
                        array[nIndex - 1].fEndDepth = fDnDepth;
                    }
                    else
                    {
                        Insert(nIndex, new CShiftLayer()
                        {
                            fStartDepth = fUpDepth,
                            fEndDepth = fDnDepth,
                            fShift = fTemp
                        });
                    }
                }
                else if (MyMath.Equal(fDnDepth, array[nIndex].fEndDepth))
                {   //1point, And Top
                    // The joined step is the last step of the layer; the layer now ends at
                    // fUpDepth, and the step is given to the next layer or to a new layer.
                    array[nIndex].fEndDepth = fUpDepth;
                    if (nIndex + 1 < count && MyMath.Equal(fTemp, array[nIndex + 1].fShift))
                    {
                        array[nIndex + 1].fStartDepth = fUpDepth;
                    }
                    else
                    {
                        Insert(nIndex + 1, new CShiftLayer()
                        {
                            fStartDepth = fUpDepth,
                            fEndDepth = fDnDepth,
                            fShift = fTemp
                        });
                    }
                }
                else
                {   //Not matched middle point                  
                    // The general inner case splits one layer into three. Example: [0,10] step 2,
                    // deleting 4 gives [0,2,2], [2,6,4], [6,10,2].
                    float fOldEndDepth = array[nIndex].fEndDepth;
                    array[nIndex].fEndDepth = fUpDepth;
                    Insert(nIndex + 1, new CShiftLayer()
                    {
                        fStartDepth = fUpDepth,
                        fEndDepth = fDnDepth,
                        fShift = fTemp
                    });
                    // Inserting at nIndex + 1 left array[nIndex] in place, so it still carries the
                    // original step for the remainder layer.
                    Insert(nIndex + 2, new CShiftLayer()
                    {
                        fStartDepth = fDnDepth,
                        fEndDepth = fOldEndDepth,
                        fShift = array[nIndex].fShift
                    });
                }
            }

            // The outcome of the check is only written to the console; the method still returns
            // true.
            if (!ValidityCheck())
            {
                System.Console.WriteLine("Error!!!");
            }
            return true;
        }

        /// <summary>
        /// bFront selects inserting a point before selDepth (forwardInsert) or after it
        /// (backInsert), newStep away from it.
        /// </summary>
        public bool AdjustAfterInsertNode(float selDepth, float newStep, bool bFront)
        {
            if (bFront)
                return forwardInsert(selDepth, newStep);
            else
                return backInsert(selDepth, newStep);
        }

        public bool forwardInsert(float selDepth, float newStep)
        {
            if (count <= 0 || array == null)
                return false;

            // The new point sits newStep above selDepth.
            float fStartDepth = selDepth - newStep;

            int nIndex = IndexOf(selDepth);
            if (nIndex == -1)
                return false;
            
            // At the top of the list, a matching step just extends the first layer upward; any
            // other step gets a new layer above.
            if (nIndex == 0 && MyMath.Equal(selDepth, array[nIndex].fStartDepth))
            {
                if (MyMath.Equal(newStep, array[nIndex].fShift))
                        array[nIndex].fStartDepth = fStartDepth;
                    else
                        Insert(nIndex, new CShiftLayer()
                        {
                            fStartDepth = fStartDepth,
                            fEndDepth = selDepth,
                            fShift = newStep
                        });
                return true;
            }

            float fUpDepth = 0.0f;
            float fOldStep = 0.0f;
            // When selDepth starts a layer, the step above it belongs to the previous layer. The
            // top-of-list case has already returned, so nIndex - 1 exists here.
            if (MyMath.Equal(selDepth, array[nIndex].fStartDepth))
            {
                fUpDepth = selDepth - array[nIndex - 1].fShift;
                fOldStep = array[nIndex - 1].fShift;
            }
            else
            {
                fUpDepth = selDepth - array[nIndex].fShift;
                fOldStep = array[nIndex].fShift;
            }
            // Cuts the step from fUpDepth to selDepth so that its lower part is newStep. Example:
            // [0,10] step 2, forwardInsert(6, 0.5) calls splitOneShift(4, 6, 2, 0.5), which puts a
            // point at 4 + 1.5 = 5.5.
            return splitOneShift(fUpDepth, selDepth, fOldStep, newStep);
        }

        public bool backInsert(float selDepth, float newStep)
        {
            if (count <= 0 || array == null)
                return false;

            // The new point sits newStep below selDepth.
            float fEndDepth = selDepth + newStep;

            int nIndex = IndexOf(selDepth);
            if (nIndex == -1)
                return false;

            // At the bottom of the list, a matching step extends the last layer downward; any
            // other step gets a new layer appended.
            if (count - 1 == nIndex && MyMath.Equal(selDepth, array[nIndex].fEndDepth))
            {
                if (MyMath.Equal(newStep, array[nIndex].fShift))
                    array[nIndex].fEndDepth = fEndDepth;
                else
                    Add(new CShiftLayer()
                    {
                        fStartDepth = selDepth,
                        fEndDepth = fEndDepth,
                        fShift = newStep
                    });
                return true;
            }

            float fTemp = array[nIndex].fShift;

            // Cuts the step below selDepth so that its upper part is newStep. Example: [0,10] step
            // 2, backInsert(4, 0.5) calls splitOneShift(4, 6, 2, 1.5), which puts a point at 4.5.
            return splitOneShift(selDepth, selDepth + fTemp, fTemp, fTemp - newStep);
        }

        /// <summary>
        /// Counts points before the depth: the GetCount sums of earlier layers plus whole steps
        /// into this layer. Example: earlier layers sum 5, layer start 10, step 2, depth 15: 5 +
        /// floor(2.5) = 7. Returns -1 when no layer is found.
        /// </summary>
        public int getDepthPosition(float fDepth)
        {
            int nIndex = IndexOf(fDepth);
            if (nIndex == -1)
                return -1;

            int nPos = UntilLayerDeepCount(nIndex);
            if (MyMath.Equal(array[nIndex].fShift, 0) == false
                && MyMath.GreaterThanEqual(fDepth, array[nIndex].fStartDepth))
                nPos += (int)Math.Floor((fDepth - array[nIndex].fStartDepth) / array[nIndex].fShift);

            return nPos;
        }
        
        /// <summary>
        /// Like getDepthPosition, but also returns the snapped depth and the layer step. Without a
        /// layer it returns -1 and leaves fCurDepth as fDepth and fCurShift as 0.
        /// </summary>
        public int ConvertFloorDepth(float fDepth, out float fCurDepth, out float fCurShift)
        {
            fCurDepth = fDepth;
            fCurShift = 0.0f;

            int nIndex = IndexOf(fDepth);
            if (nIndex == -1)
                return -1;

            int nPos = UntilLayerDeepCount(nIndex);

            fCurShift = array[nIndex].fShift;

            int nCurPos = 0;
            // The int cast truncates toward zero. Example: start 10, step 2, depth 15 gives 2
            // steps, fCurDepth 14.
            if (MyMath.Equal(fCurShift, 0) == false)
                nCurPos = (int)((fDepth - array[nIndex].fStartDepth) / fCurShift);

            // A depth above the first layer's start would give a negative step count; it is
            // clamped so fCurDepth becomes that start.
            if (nCurPos < 0)
                nCurPos = 0;

            fCurDepth = array[nIndex].fStartDepth + (nCurPos * fCurShift);
            return nPos + nCurPos;
        }

        /// <summary>
        /// Snaps to the nearest point of the layer, or returns -1 when no layer is found.
        /// Math.Round defaults to round-half-to-even: with start 10 and step 2, depth 15 gives 2.5,
        /// rounded to 2, so 14; depth 17 gives 3.5, rounded to 4, so 18.
        /// </summary>
        public float ConvertRoundDepth(float fDepth)
        {
            int nIndex = IndexOf(fDepth);
            if (nIndex == -1)
                return -1.0f;
            int nCurPos = 0;
            if (MyMath.Equal(array[nIndex].fShift, 0) == false)
                nCurPos = (int)Math.Round((double)((fDepth - array[nIndex].fStartDepth) / array[nIndex].fShift));

            if (nCurPos < 0)
                nCurPos = 0;

            return array[nIndex].fStartDepth + (nCurPos * array[nIndex].fShift);
        }
        
        /// <summary>
        /// Reports the step above and below a depth, for insert and delete callers. It returns
        /// false only when IndexOf finds no layer.
        /// </summary>
        public bool GetNeighboringShift(float fDepth, out float upShift, out float downShift) //for Insert, Delete
        {
            upShift = 0.0f;
            downShift = 0.0f;

            int nIndex = IndexOf(fDepth);
            if (nIndex == -1)
                return false;

            if (nIndex == count - 1 && MyMath.Equal(fDepth, array[nIndex].fEndDepth))
            {   //Last
                upShift = array[nIndex].fShift;
                // There is no layer below the bottom end, so downShift is set to 999999.
                downShift = 999999.0f;
            }
            else if (nIndex == 0 && MyMath.Equal(fDepth, array[nIndex].fStartDepth))
            {   //First
                // At the top start, upShift is the first layer's start plus MyMath.PEPS2, not a
                // layer step.
                upShift = array[nIndex].fStartDepth + (float)MyMath.PEPS2;
                downShift = array[nIndex].fShift;
            }
            else
            {   //middle
                if (MyMath.Equal(fDepth, array[nIndex].fStartDepth))
                {
                    // When the depth starts a layer, the two sides belong to different layers;
                    // inside a layer both sides share its step.
                    upShift = nIndex - 1 >= 0 ? array[nIndex - 1].fShift : 999999.0f;
                    downShift = array[nIndex].fShift;
                }
                else
                {
                    upShift = downShift = array[nIndex].fShift;
                }
            }

            return true;
        }

       /// <summary>
       /// 
       /// </summary>
       /// <param name="subArr"></param>
       /// <param name="index"></param>
       /// <param name="count">0, End까지, >=1 갯수</param>
       /// <returns>-1 : Error, >=0 : SubArray 갯수</returns>
        public int SubArray(out CShiftLayer[] subArr, int index = 0, int count = 0)
        {
            // Copies live layers from index into a new array. An invalid or null slot gives -1 and
            // a null subArr.
            subArr = null;
            if (IsValidIndex(index) == false)
                return -1;

            // The parameter count hides the field; 0 or less means up to the end. Example: 6
            // layers and index 2 give 4 layers, or 3 when count is 3.
            int nCount = this.count - index;
            if (count > 0)
                nCount = Math.Min(nCount, count);
            subArr = new CShiftLayer[nCount];
            Array.Copy(array, index, subArr, 0, nCount);

            return nCount;
        }

        /// <summary>
        /// Cuts the step from fDepth1 to fDepth2 (size oldStep) at fDepth1 + upStep, so the upper
        /// part is upStep and the lower part is downStep. Where a neighbouring layer already uses
        /// the same step, its bounds are moved instead of adding a layer.
        /// </summary>
        private bool splitOneShift(float fDepth1, float fDepth2, float oldStep, float downStep)
        {
            if (count == 0 || array == null)
                return false;

            // Reversed depths, a negative downStep, or a downStep equal to oldStep (an upper part
            // of zero) are refused with false.
            if (fDepth1 > fDepth2 || downStep < 0 || MyMath.Equal(downStep, oldStep))
                return false;

            // Example: oldStep 2 and downStep 1.5 give upStep 0.5.
            float upStep = oldStep - downStep;

            int nIndex = IndexOf(fDepth1);
            if (nIndex == -1)
                return false;

            // The step is the whole of a one-step layer, so this layer is reshaped and may merge
            // with its neighbours.
            if (MyMath.Equal(fDepth1, array[nIndex].fStartDepth)
                && MyMath.Equal(fDepth2, array[nIndex].fEndDepth))
            {   //2포인트
                // Equal halves on both sides match the layers above and below, so all three join:
                // the previous layer takes the next layer's end, and RemoveRange drops the current
                // and next layers.
                if (MyMath.Equal(upStep, downStep)
                    && nIndex - 1 >= 0 && MyMath.Equal(upStep, array[nIndex - 1].fShift)
                    && nIndex + 1 < count && MyMath.Equal(downStep, array[nIndex + 1].fShift))
                {   //3포인트
                    array[nIndex - 1].fEndDepth = array[nIndex + 1].fEndDepth;
                    RemoveRange(nIndex, 2);
                }
                else if (MyMath.Equal(upStep, downStep)
                    && nIndex - 1 >= 0 && MyMath.Equal(upStep, array[nIndex - 1].fShift))
                {
                    array[nIndex - 1].fEndDepth = fDepth2;
                    RemoveAt(nIndex);
                }
                else if (MyMath.Equal(upStep, downStep) && nIndex + 1 < count && MyMath.Equal(downStep, array[nIndex + 1].fShift))
                {
                    array[nIndex + 1].fStartDepth = fDepth1;
                    RemoveAt(nIndex);
                }
                else if (MyMath.Equal(upStep, downStep))
                {
                    array[nIndex].fShift = upStep;
                }
                else if (nIndex - 1 >= 0 && MyMath.Equal(upStep, array[nIndex - 1].fShift))
                {   //UpShift와 현재 Layer의 Shift가 같은 경우
                    // The upper part joins the previous layer, and the current layer keeps only
                    // the lower part with step downStep.
                    array[nIndex - 1].fEndDepth = fDepth1 + upStep;

                    array[nIndex].fStartDepth = fDepth1 + upStep;
                    array[nIndex].fShift = downStep;
                }
                else if (nIndex + 1 < count && MyMath.Equal(downStep, array[nIndex + 1].fShift))
                {   //DownShift와 현재 Layer의 Shift가 같은 경우
                    array[nIndex + 1].fStartDepth = fDepth1 + upStep;

                    array[nIndex].fEndDepth = fDepth1 + upStep;
                    array[nIndex].fShift = upStep;
                }
                else
                {
                    // No neighbour matches, so the layer is cut into an upStep layer and a new
                    // downStep layer.
                    array[nIndex].fEndDepth = fDepth1 + upStep;
                    array[nIndex].fShift = upStep;

                    Insert(nIndex + 1, new CShiftLayer()
                    {
                        fStartDepth = fDepth1 + upStep,
                        fEndDepth = fDepth2,
                        fShift = downStep
                    });
                }

            }
            else if (MyMath.Equal(fDepth1, array[nIndex].fStartDepth))
            {   //Top이 맞는 경우
                // The step is the first of a longer layer: that layer now starts at fDepth2, and
                // the two parts go to the previous layer or to new layers inserted in front of it.
                array[nIndex].fStartDepth = fDepth2;
                if (MyMath.Equal(upStep, downStep) && nIndex - 1 >= 0 && MyMath.Equal(upStep, array[nIndex - 1].fShift))
                {
                    array[nIndex - 1].fEndDepth = fDepth2;
                }
                else if (MyMath.Equal(upStep, downStep))
                {
                    Insert(nIndex, new CShiftLayer()
                    {
                        fStartDepth = fDepth1,
                        fEndDepth = fDepth2,
                        fShift = upStep
                    });
                }
                else if (nIndex - 1 >= 0 && MyMath.Equal(upStep, array[nIndex - 1].fShift))
                {
                    array[nIndex - 1].fEndDepth = fDepth1 + upStep;
                    Insert(nIndex, new CShiftLayer()
                    {
                        fStartDepth = fDepth1 + upStep,
                        fEndDepth = fDepth2,
                        fShift = downStep
                    });
                }
                else
                {
                    Insert(nIndex, new CShiftLayer()
                    {
                        fStartDepth = fDepth1,
                        fEndDepth = fDepth1 + upStep,
                        fShift = upStep
                    });
                    Insert(nIndex + 1, new CShiftLayer()
                    {
                        fStartDepth = fDepth1 + upStep,
                        fEndDepth = fDepth2,
                        fShift = downStep
                    });
                }
            }
            else if (MyMath.Equal(fDepth2, array[nIndex].fEndDepth))
            {   //Bottom이 맞는 경우
                // The step is the last of a longer layer: that layer now ends at fDepth1, and the
                // two parts go to the next layer or to new layers inserted after it.
                array[nIndex].fEndDepth = fDepth1;
                if (MyMath.Equal(upStep, downStep) && nIndex + 1 < count && MyMath.Equal(downStep, array[nIndex + 1].fShift))
                {
                    array[nIndex + 1].fStartDepth = fDepth1;
                }
                else if (MyMath.Equal(upStep, downStep))
                {
                    Insert(nIndex + 1, new CShiftLayer()
                    {
                        fStartDepth = fDepth1,
                        fEndDepth = fDepth2,
                        fShift = downStep
                    });
                }
                else if (nIndex + 1 < count && MyMath.Equal(downStep, array[nIndex + 1].fShift))
                {
                    array[nIndex + 1].fStartDepth = fDepth1 + upStep;
                    Insert(nIndex + 1, new CShiftLayer()
                    {
                        fStartDepth = fDepth1,
                        fEndDepth = fDepth1 + upStep,
                        fShift = upStep
                    });
                }
                else
                {
                    Insert(nIndex + 1, new CShiftLayer()
                    {
                        fStartDepth = fDepth1,
                        fEndDepth = fDepth1 + upStep,
                        fShift = upStep
                    });
                    Insert(nIndex + 2, new CShiftLayer()
                    {
                        fStartDepth = fDepth1 + upStep,
                        fEndDepth = fDepth2,
                        fShift = downStep
                    });
                }
            }
            else
            {   //구간, 구간 사이
                // The step lies inside a layer, so the layer is cut at fDepth1 and the old
                // remainder is added back after the new parts with the original step.
                float fOldEndDepth = array[nIndex].fEndDepth;
                array[nIndex].fEndDepth = fDepth1;

                if (MyMath.Equal(upStep, downStep))
                {
                    // Equal halves make one layer of two downStep steps instead of two layers.
                    Insert(nIndex + 1, new CShiftLayer()
                    {
                        fStartDepth = fDepth1,
                        fEndDepth = fDepth2,
                        fShift = downStep
                    });
                    Insert(nIndex + 2, new CShiftLayer()
                    {
                        fStartDepth = fDepth2,
                        fEndDepth = fOldEndDepth,
                        fShift = array[nIndex].fShift
                    });
                }
                else
                {
                    Insert(nIndex + 1, new CShiftLayer()
                    {
                        fStartDepth = fDepth1,
                        fEndDepth = fDepth1 + upStep,
                        fShift = upStep
                    });
                    Insert(nIndex + 2, new CShiftLayer()
                    {
                        fStartDepth = fDepth1 + upStep,
                        fEndDepth = fDepth2,
                        fShift = downStep
                    });
                    Insert(nIndex + 3, new CShiftLayer()
                    {
                        fStartDepth = fDepth2,
                        fEndDepth = fOldEndDepth,
                        fShift = array[nIndex].fShift
                    });
                }
            }

            return true;
        }

        /// <summary>
        /// Checks each layer, then every later layer against it: starts must not decrease, and an
        /// end may not pass a later start beyond MyMath.Equal. The pair loop is quadratic in count.
        /// </summary>
        public bool ValidityCheck()
        {
            for (int i = 0; i < count; i++)
            {
                if (!IsValidLayer(i))
                    return false;
                for (int j = i + 1; j < count; j++)
                {
                    if (!IsValidLayer(j))
                        return false;

                    // 동일 Depth에서 2개 이상의 Layer가 겹치는 문제가 발생함.
                    if (array[i].fStartDepth > array[j].fStartDepth)
                        return false;

                    if (!MyMath.Equal(array[i].fEndDepth, array[j].fStartDepth)
                        && array[i].fEndDepth > array[j].fStartDepth)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A layer is invalid when the slot is missing or null, its range is empty or reversed, its
        /// step equals 0, or it doesn't start where the previous layer ends.
        /// </summary>
        public bool IsValidLayer(int index)
        {
            if (!IsValidIndex(index))
                return false;

            if (MyMath.Equal(array[index].fStartDepth, array[index].fEndDepth)
                || array[index].fStartDepth > array[index].fEndDepth
                || MyMath.Equal(array[index].fShift, 0) || (index > 0 && !MyMath.Equal(array[index].fStartDepth, array[index - 1].fEndDepth)))
                return false;

            return true;
        }

        /// <summary>
        /// Builds a table of a header row plus one row per layer, each line ending in CRLF; returns
        /// an empty string for no layers.
        /// </summary>
        public override string ToString()
        {
            if (count == 0 || array == null)
                return "";

            string strText = "";
            string text = "";

            strText = LayerListHeaderString();
            for (int i = 0; i < count; i++)
            {
                // IsLastLayer is set only while the row text is built, so CShiftLayer.ToString can
                // format the last layer differently.
                if (i == count - 1)
                    array[i].IsLastLayer = true;
                else
                    array[i].IsLastLayer = false;

                text = string.Format("{0}\t{1}\r\n", i, array[i].ToString());

                // Every layer is left with IsLastLayer false afterwards, whatever it held before.
                array[i].IsLastLayer = false;

                strText = strText + text;
            }
            return strText;
        }

        /// <summary>
        /// Column titles come from the resource dictionary through CLanguageHelper, separated by
        /// tabs to line up with the rows.
        /// </summary>
        private string LayerListHeaderString()
        {
            return string.Format(
                "{0}\t{1}\t\t{2}\t\t{3}\r\n",
                CLanguageHelper.FromResourceDictionary("DlgInsertNode.No"),
                CLanguageHelper.FromResourceDictionary("DlgInsertNode.Range"),
                CLanguageHelper.FromResourceDictionary("DlgInsertNode.Step"),
                CLanguageHelper.FromResourceDictionary("DlgInsertNode.Count"));
        }
    }
}
