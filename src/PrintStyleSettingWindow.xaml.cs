/*
 * Lists App.PrintContentSetting.PrintStyleItems in listStyle, where the items are edited in place.
 * The constructor copies the first StyleItemsCount items as backups. DoCancel copies each backup
 * back into its item, while DoSure keeps the edits and only drops the backups.
 */
using System.Windows;
using System.Windows.Controls;

namespace SOLVEZA
{
    public partial class PrintStyleSettingWindow : UserControl
    {
        private CurveStyleItem[] _styleItemsBk;
        private int _ItemsCount;
        public PrintStyleSettingWindow()
        {
            InitializeComponent();
            // The count is fixed here; DoCancel and Clear use it, not the list's later length.
            _ItemsCount = App.PrintContentSetting.StyleItemsCount;
            this._styleItemsBk = new CurveStyleItem[_ItemsCount];
            for (int i = 0; i < _ItemsCount; i++)
            {
                _styleItemsBk[i] = new CurveStyleItem(App.PrintContentSetting.PrintStyleItems[i]);
            }
            this.listStyle.ItemsSource = null;
            // Resetting to null first makes the list rebind even if it already held this
            // collection.
            this.listStyle.ItemsSource = App.PrintContentSetting.PrintStyleItems;
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        void Clear()
        {
            for (int i = 0; i < _ItemsCount; i++)
            {
                _styleItemsBk[i] = null;
            }
            _styleItemsBk = null;
        }
        public void DoSure()
        {
            Clear();
        }
        public void DoCancel()
        {
            for (int i = 0; i < _ItemsCount; i++)
            {
                App.PrintContentSetting.PrintStyleItems[i].Copy(_styleItemsBk[i]);
            }
            Clear();
        }
    }
}
