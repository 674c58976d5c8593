/*
 * Modal dialog for entering a re-index value. The OK button and the Enter key both run
 * ShareElement.IsValid on the window and only then set DialogResult to true, which closes a dialog
 * shown with ShowDialog. The button handlers are attached in Window_Loaded, and ValidationError
 * shows or hides labelError based on txtReIndex's current error count.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace SOLVEZA
{
    /// <summary>
    /// ReIndexWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReIndexWindow : WindowBase
    {
        public static readonly DependencyProperty ErrorInfoProperty =
            DependencyProperty.Register("ErrorInfo", typeof(string), typeof(ReIndexWindow),
            new UIPropertyMetadata(""));
        private int _reIndexBk = 8;
        public string ErrorInfo
        {
            get { return (string)this.GetValue(ErrorInfoProperty); }
            set { this.SetValue(ErrorInfoProperty, value); }
        }
        public ReIndexWindow()
        {
            InitializeComponent();
        }
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            if (!ShareElement.IsValid(this))
            {
                return;
            }
            // Marking the event handled stops it from bubbling further once the result is set.
            this.DialogResult = true;
            e.Handled = true;
        }
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            e.Handled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Keeps the setting's value as it was at load time. A missing button is skipped, not
            // wired.
            _reIndexBk = App.DisplaySetting.SpectrumReIndex;
            if (null != this.YesButton)
            {
                this.YesButton.Click += OnOKClick;
            }
            if (null != this.NoButton)
            {
                this.NoButton.Click += OnCancelClick;
            }
        }

        // 验证时发生错误
        private void ValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (Validation.GetErrors(this.txtReIndex).Count > 0)
            {
                this.labelError.Visibility = Visibility.Visible;
            }
            else
            {
                this.labelError.Visibility = Visibility.Hidden;
            }
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Moves focus to the window first, taking it off the edit box before validation
                // runs.
                this.Focus();
                this.DoOK();
            }
        }
        private void DoOK()
        {
            if (!ShareElement.IsValid(this))
            {
                return;
            }
            this.DialogResult = true;
        }
    }
}
