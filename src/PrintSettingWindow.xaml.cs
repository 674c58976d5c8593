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
        /// Only the tab that is selected when OK is clicked runs its DoSure.
        /// </summary>
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            switch (this.tabSetting.SelectedIndex)
            {
                case 0:
                    PageSetting.DoSure();
                    break;
                case 1:
                    StyleSetting.DoSure();
                    break;
                case 2:
                    ContentSetting.DoSure();
                    break;
            }

            base.DialogResult = true;
        }
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DoCancel();
            base.DialogResult = false;
        }
        /// <summary>
        /// As with OK, only the selected tab's DoCancel runs. It unsubscribes itself, so a later
        /// DoWindowBaseClosedEvent does not restore values a second time.
        /// </summary>
        void DoCancel()
        {
            switch (this.tabSetting.SelectedIndex)
            {
                case 0:
                    PageSetting.DoCancel();
                    break;
                case 1:
                    StyleSetting.DoCancel();
                    break;
                case 2:
                    ContentSetting.DoCancel();
                    break;
            }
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
