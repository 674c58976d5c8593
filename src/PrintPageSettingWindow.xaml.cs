/*
 * A settings tab for page margins, page range, page number options and the target printer, all
 * stored in the shared App.PrintPageInfo object. The spin handlers change App.PrintPageInfo
 * directly, and the Loaded handler binds the remaining controls to the same object, so every edit
 * takes effect at once. The constructor keeps a copy taken before any edit; DoCancel restores from
 * it, and DoSure has nothing left to commit. The printer name is held in the PrinterName
 * dependency property and shown read-only in txtPrinterName.
 */
using Aspose.Cells;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SOLVEZA
{
    public partial class PrintPageSettingWindow : UserControl
    {
        /// <summary>
        /// Registered in the static constructor with an empty-string default; OnPrinterSetting and
        /// UserControl_Loaded set it, and txtPrinterName displays it.
        /// </summary>
        public static DependencyProperty PrinterNameProperty;
        public string PrinterName
        {
            get { return (string)GetValue(PrinterNameProperty); }
            set { SetValue(PrinterNameProperty, value); }
        }
        /// <summary>
        /// Snapshot of App.PrintPageInfo taken at construction. The spinners and the bound controls
        /// edit App.PrintPageInfo directly, so DoCancel copies this snapshot back to undo them.
        /// </summary>
        private PrintPageInfo _pageInfobk;
        /// <summary>
        /// Runs once, before the first instance exists, so PrinterNameProperty is registered before
        /// any GetValue or SetValue call.
        /// </summary>
        static PrintPageSettingWindow()
        {
            PrinterNameProperty = DependencyProperty.Register("PrinterName", typeof(string), typeof(PrintPageSettingWindow),
                new UIPropertyMetadata(""));
        }
        public PrintPageSettingWindow()
        {
            InitializeComponent();
            // Taken before Loaded binds any control, so the copy holds the values as they were
            // when the tab opened.
            _pageInfobk = new PrintPageInfo(App.PrintPageInfo);
            checkPrintNumber.Content = CLanguageHelper.FromResourceDictionary("PrintPage.PageNumber.Check");
            // One sample per page-number type of GetPageNumberText, in type order 0 to 4.
            cmbPageNumStyle.ItemsSource = new string[] { "1", ".1.", "-1-",
                string.Format(CLanguageHelper.FromResourceDictionary("PrintPage.PageNumber.Style.ThreeFormat"), 1),
                string.Format(CLanguageHelper.FromResourceDictionary("PrintPage.PageNumber.Style.FourFormat"), 1, "N") };
            // Positions as NumberPosIndex is read: 0 left, 1 centre, 2 right.
            cmbPageNumPos.ItemsSource = new string[] { CLanguageHelper.FromResourceDictionary("PrintPage.Position.Left"),
                CLanguageHelper.FromResourceDictionary("PrintPage.Position.Center"), CLanguageHelper.FromResourceDictionary("PrintPage.Position.Right") };
        }
        /// <summary>
        /// Each spin moves the margin by 1. A decrease stops at 0, so 3 becomes 2 but 0 stays 0. An
        /// increase has no upper bound, and values typed into the bound text box are not checked
        /// here.
        /// </summary>
        private void OnBtnSpinLeft(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.LeftMargin > 0)
                {
                    App.PrintPageInfo.LeftMargin -= 1;
                }
            }
            else
            {
                App.PrintPageInfo.LeftMargin += 1;
            }
        }
        /// <summary>
        /// Same stepping and floor of 0 as OnBtnSpinLeft, applied to the top margin.
        /// </summary>
        private void OnBtnSpinUp(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.TopMargin > 0)
                {
                    App.PrintPageInfo.TopMargin -= 1;
                }
            }
            else
            {
                App.PrintPageInfo.TopMargin += 1;
            }
        }
        /// <summary>
        /// Same rule for the right margin.
        /// </summary>
        private void OnBtnSpinRight(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.RightMargin > 0)
                {
                    App.PrintPageInfo.RightMargin -= 1;
                }
            }
            else
            {
                App.PrintPageInfo.RightMargin += 1;
            }
        }
        /// <summary>
        /// Same rule for the bottom margin.
        /// </summary>
        private void OnBtnSpinDown(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.BottomMargin > 0)
                {
                    App.PrintPageInfo.BottomMargin -= 1;
                }
            }
            else
            {
                App.PrintPageInfo.BottomMargin += 1;
            }
        }
        /// <summary>
        /// The spinners keep StartPageNum within 0..PageTotal. With a start of 5 and a total of 5,
        /// an increase is ignored; with a start of 0, a decrease is ignored.
        /// </summary>
        private void OnBtnSpinSPageNum(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Decrease)
            {
                if (App.PrintPageInfo.StartPageNum > 0)
                {
                    App.PrintPageInfo.StartPageNum -= 1;
                }
            }
            else
            {
                if (App.PrintPageInfo.StartPageNum < App.PrintPageInfo.PageTotal)
                {
                    App.PrintPageInfo.StartPageNum += 1;
                }
            }
        }
        /// <summary>
        /// Only a decrease is handled, and an increase does nothing. PageTotal drops only while it
        /// is above StartPageNum, so with a start of 3 and a total of 4 it goes to 3, and further
        /// decreases are ignored.
        /// </summary>
        private void OnBtnSpinTPageNum(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Decrease && App.PrintPageInfo.PageTotal > App.PrintPageInfo.StartPageNum)
            {
                App.PrintPageInfo.PageTotal -= 1;
            }
        }
        /// <summary>
        /// The dialog opens preset to portrait and all pages. Only the chosen queue's Description
        /// is kept, and only when the user confirms; orientation and range picked in the dialog are
        /// not written to App.PrintPageInfo.
        /// </summary>
        private void OnPrinterSetting(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog dialog = new System.Windows.Controls.PrintDialog();
            dialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
            dialog.PageRangeSelection = System.Windows.Controls.PageRangeSelection.AllPages;
            dialog.UserPageRangeEnabled = true;
            if (dialog.ShowDialog() == true)
            {
                this.PrinterName = dialog.PrintQueue.Description;
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each Loaded resets PrinterName to the system default printer, replacing any earlier
            // pick from OnPrinterSetting.
            PrinterName = (new PrintDocument()).PrinterSettings.PrinterName;
            Binding binding = new Binding("PrinterName");
            binding.Source = this;
            // One-way, so text typed into txtPrinterName never reaches PrinterName.
            binding.Mode = BindingMode.OneWay;
            txtPrinterName.SetBinding(TextBox.TextProperty, binding);
            // The other controls edit App.PrintPageInfo live, like the spinners.
            txtMargin_left.SetBinding(TextBox.TextProperty, new Binding("LeftMargin") { Source = App.PrintPageInfo });
            txtMargin_up.SetBinding(TextBox.TextProperty, new Binding("TopMargin") { Source = App.PrintPageInfo });
            txtMargin_right.SetBinding(TextBox.TextProperty, new Binding("RightMargin") { Source = App.PrintPageInfo });
            txtMargin_down.SetBinding(TextBox.TextProperty, new Binding("BottomMargin") { Source = App.PrintPageInfo });
            txtStartPageNum.SetBinding(TextBox.TextProperty, new Binding("StartPageNum") { Source = App.PrintPageInfo });
            txtTotalPageNum.SetBinding(TextBox.TextProperty, new Binding("PageTotal") { Source = App.PrintPageInfo });
            checkPrintNumber.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsPrintNumber") { Source = App.PrintPageInfo });
            // SelectedIndex is the stored value, so the item order set in the constructor must
            // match the numbering of PageNumType and NumberPosIndex.
            cmbPageNumStyle.SetBinding(ComboBox.SelectedIndexProperty, new Binding("PageNumType") { Source = App.PrintPageInfo });
            cmbPageNumPos.SetBinding(ComboBox.SelectedIndexProperty, new Binding("NumberPosIndex") { Source = App.PrintPageInfo });
        }
        /// <summary>
        /// Empty because the controls have already written their values into App.PrintPageInfo.
        /// </summary>
        public void DoSure()
        {
        }
        public void DoCancel()
        {
            // Copies into the existing object rather than replacing App.PrintPageInfo, so the
            // bindings, whose Source is that object, keep showing the restored values.
            App.PrintPageInfo.Copy(_pageInfobk);
        }
    }
}
