// Stand-in for Xceed.Wpf.Toolkit's ButtonSpinner, SpinEventArgs and SpinDirection (Xceed's WPF
// Toolkit is not served here). Own code written from the callers (PrintPageSettingWindow.xaml,
// PrintHeaderFoot.xaml): two small buttons, up and down, each raising Spin.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public enum SpinDirection
    {
        Increase,
        Decrease
    }

    public class SpinEventArgs : EventArgs
    {
        public SpinEventArgs(SpinDirection direction)
        {
            Direction = direction;
        }

        public SpinDirection Direction { get; private set; }
    }

    /// <summary>
    /// Shows its content (none in the callers) with an up and a down repeat button on the right.
    /// </summary>
    public class ButtonSpinner : ContentControl
    {
        private static readonly ControlTemplate s_template = CreateTemplate();

        public event EventHandler<SpinEventArgs> Spin;

        public ButtonSpinner()
        {
            Template = s_template;
            Focusable = false;
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnButtonClick));
        }

        /// <summary>
        /// Both buttons always raise Spin in this stub. Xceed's ButtonSpinner also honours
        /// AllowSpin and ValidSpinDirection, disabling a button whose direction is not allowed.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            RepeatButton button = e.OriginalSource as RepeatButton;
            if (button == null || button.TemplatedParent != this)
                return;
            e.Handled = true;
            EventHandler<SpinEventArgs> handler = Spin;
            if (handler != null)
                handler(this, new SpinEventArgs((SpinDirection)button.Tag));
        }

        private static ControlTemplate CreateTemplate()
        {
            FrameworkElementFactory buttons = new FrameworkElementFactory(typeof(UniformGrid));
            buttons.SetValue(UniformGrid.ColumnsProperty, 1);
            buttons.SetValue(DockPanel.DockProperty, Dock.Right);
            buttons.AppendChild(CreateButton("\u25B2", SpinDirection.Increase));
            buttons.AppendChild(CreateButton("\u25BC", SpinDirection.Decrease));

            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));

            FrameworkElementFactory root = new FrameworkElementFactory(typeof(DockPanel));
            root.AppendChild(buttons);
            root.AppendChild(content);

            ControlTemplate template = new ControlTemplate(typeof(ButtonSpinner));
            template.VisualTree = root;
            return template;
        }

        private static FrameworkElementFactory CreateButton(string glyph, SpinDirection direction)
        {
            FrameworkElementFactory button = new FrameworkElementFactory(typeof(RepeatButton));
            button.SetValue(ContentControl.ContentProperty, glyph);
            button.SetValue(FrameworkElement.TagProperty, direction);
            button.SetValue(Control.FontSizeProperty, 7.0);
            button.SetValue(Control.PaddingProperty, new Thickness(3, 0, 3, 0));
            button.SetValue(UIElement.FocusableProperty, false);
            return button;
        }
    }
}
