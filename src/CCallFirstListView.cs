/*
 * Fills a list view with one row per depth point of a section collection and keeps the selection
 * in range when it is redrawn. ResetListViewData must run before Redraw, because it creates the
 * backing collection that Redraw reads. Later resets refill that same collection in place, so the
 * view stays bound to it and picks up the changes through collection notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;


namespace SOLVEZA
{
    public class CCallFirstListView : ListView
    {
        #region 依赖属性
        public static readonly DependencyProperty CurveNumberProperty
         = DependencyProperty.Register("CurveNumber", typeof(int), typeof(CCallFirstListView),
         new PropertyMetadata(0));

        #endregion

        public int CurveNumber
        {
            get { return (int)this.GetValue(CurveNumberProperty); }
            set { this.SetValue(CurveNumberProperty, value); }
        }
        public void ResetListViewData(SectionDataCollection _sectionDatas, int nSelectIndex)
        {
            // An existing collection is emptied rather than replaced, so it stays the bound
            // ItemsSource.
            if (null != ObservableObj)
            {
                RemoveAllDatas();
            }
            else
            {
                ObservableObj = new ObservableCollection<myGridData>();
            }
			
			if (null == _sectionDatas)
			{
				return;
			}
            List<DataElement> _lstDataElement = _sectionDatas.DataLst;
			if (null != _lstDataElement)
			{
                DataElement element = null;
                for (int nPointIndex = 0; nPointIndex < _lstDataElement.Count; nPointIndex++)
                {
                    element = _lstDataElement[nPointIndex];
                    // A null or invalid point still gets a row, so row indexes keep matching point
                    // indexes. Such a row shows its depth, or 0 when the element is null, and
                    // every other value is zeroed.
                    if (null == element || element.IsInvalid())
                    {
                        ObservableObj.Add(new myGridData()
                        {
                            H = null != element ? element.Depth : 0,
                            To = 0,
                            Tp = 0,
                            Vp = 0,
                            Tpe = 0,
                            Vpe = 0,
                        });
                    }
                    else
                    {
                        ObservableObj.Add(new myGridData()
                        {
                            H = element.Depth,
                            To = element.To,
                            Tp = element.Tp,
                            Vp = element.Vp,
                            Tpe = element.Tpe,
                            Vpe = element.Vpe,
                        });
                    }
                }
                if (0 == ObservableObj.Count)
                {
                    return;
                }
                // Assigned only on the first fill that produces rows; later fills reuse this
                // instance.
                if (null == this.ItemsSource)
                {
                    this.ItemsSource = ObservableObj; 
                }
			}
        }

        public void Redraw(int nSel, bool bOnlyAssistLine)
        {
            // A negative nSel keeps the current selection. An index past the end, such as 7 with 5
            // rows, falls back to the first row.
            if (0 <= nSel)
            {
                int nSelect = nSel;
                if (nSelect < 0 || nSelect >= ObservableObj.Count)
                {
                    nSelect = 0;
                }
                this.SelectedIndex = nSelect;
            }
            // Regenerates the displayed rows so changed values show before the selected row is
            // scrolled into view.
            this.Items.Refresh();
            if (0 <= this.SelectedIndex && ObservableObj.Count > this.SelectedIndex)
            {
                this.ScrollIntoView(ObservableObj[this.SelectedIndex]);
            }
        }

        public void RemoveAllDatas()
        {
            if (null != ObservableObj)
            {
                for (int i = 0; i < ObservableObj.Count; i++)
                {
                    // Each assignment raises a replace notification before Clear empties the
                    // collection.
                    ObservableObj[i] = null;
                }
                ObservableObj.Clear();
            }
        }
        private ObservableCollection<myGridData> ObservableObj;
    }
}
