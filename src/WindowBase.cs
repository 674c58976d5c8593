/*
 * Base window whose template supplies the confirm and cancel buttons. The static constructor sets
 * the default style key so the theme style applies, and OnApplyTemplate picks the two named parts
 * out of that template. OnClosing raises DoWindowBaseClosedEvent when closing goes ahead with no
 * DialogResult set.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SOLVEZA
{
    /// <summary>
    /// 对话框基类。确定/取消按钮来自模板（Themes/Generic.xaml 中的默认样式），
    /// 子类在 Loaded 中为 YesButton、NoButton 挂接 Click；模板中没有的按钮为 null。
    /// </summary>
    [TemplatePart(Name = "PART_YesButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_NoButton", Type = typeof(Button))]
    public class WindowBase : Window
    {
        static WindowBase()
        {
            // Without this override the window would look up the plain Window style, and the named
            // parts would be missing unless a style is set explicitly.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowBase), new FrameworkPropertyMetadata(typeof(WindowBase)));
        }

        /// <summary>
        /// The backing delegate is private, so only OnClosing raises the event.
        /// </summary>
        private event DoWindowBaseClosedButtonHander _doWindowBaseClosedEvent;

        /// <summary>
        /// 由窗口的关闭按钮关闭（未通过 DialogResult 关闭）时触发
        /// </summary>
        public event DoWindowBaseClosedButtonHander DoWindowBaseClosedEvent
        {
            add
            {
                _doWindowBaseClosedEvent += value;
            }
            remove
            {
                _doWindowBaseClosedEvent -= value;
            }
        }

        /// <summary>
        /// Set in OnApplyTemplate. They are null before the template is applied, when a part is
        /// absent, or when a part is not a Button.
        /// </summary>
        public Button YesButton { get; private set; }

        public Button NoButton { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            YesButton = GetTemplateChild("PART_YesButton") as Button;
            NoButton = GetTemplateChild("PART_NoButton") as Button;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The base call raises Closing first, so a handler that cancels it also suppresses the
            // event below.
            base.OnClosing(e);
            // 确定/取消都会设置 DialogResult，只有关闭按钮关闭时 DialogResult 仍为 null
            if (!e.Cancel && DialogResult == null && _doWindowBaseClosedEvent != null)
            {
                _doWindowBaseClosedEvent();
            }
        }
    }
}
