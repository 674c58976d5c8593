using Aspose.Cells;
using System.Windows;
using System.Windows.Controls;

namespace SOLVEZA
{
    public partial class PrintSettingWindow : WindowBase
    {
        public PrintSettingWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Every tab runs its DoSure, so edits made on a tab that is no longer selected are kept.
        /// </summary>
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            PageSetting.DoSure();
            StyleSetting.DoSure();
            ContentSetting.DoSure();

            base.DialogResult = true;
        }
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DoCancel();
            base.DialogResult = false;
        }
        /// <summary>
        /// As with OK, every tab runs its DoCancel. It unsubscribes itself, so a later
        /// DoWindowBaseClosedEvent does not restore values a second time.
        /// </summary>
        void DoCancel()
        {
            PageSetting.DoCancel();
            StyleSetting.DoCancel();
            ContentSetting.DoCancel();
            DoWindowBaseClosedEvent -= DoCancel;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (YesButton != null)
            {
                this.YesButton.Click += new RoutedEventHandler(OnOKClick);
            }
            if (NoButton != null)
            {
                this.NoButton.Click += new RoutedEventHandler(OnCancelClick);
            }
            DoWindowBaseClosedEvent += DoCancel;
            // The window opens on the content tab, index 2.
            this.tabSetting.SelectedIndex = 2;
        }

    }
}
