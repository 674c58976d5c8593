/*
 * Thin wrappers that pass text, caption and buttons to WPF's MessageBox and return its result; the
 * overloads that take an owner fall back to a box with no owner when no owner window is available.
 */
using System.Windows;

namespace SOLVEZA
{
    /// <summary>
    /// 程序的消息框，基于 WPF 的 MessageBox。
    /// </summary>
    public static class myMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return MessageBox.Show(messageBoxText);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(messageBoxText, caption, button);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            if (owner == null)
            {
                return MessageBox.Show(messageBoxText);
            }
            return MessageBox.Show(owner, messageBoxText);
        }

        /// <summary>
        /// pt 是相对主窗口的位置。WPF 的 MessageBox 不能指定位置，所以消息框居中于主窗口显示。
        /// </summary>
        public static MessageBoxResult Show(Point pt, string messageBoxText, string caption, MessageBoxButton button)
        {
            // pt is never read: the owner is the application's main window, and when there is no
            // current application or no main window the box is shown without an owner.
            Window owner = Application.Current != null ? Application.Current.MainWindow : null;
            if (owner == null)
            {
                return MessageBox.Show(messageBoxText, caption, button);
            }
            return MessageBox.Show(owner, messageBoxText, caption, button);
        }
    }
}
