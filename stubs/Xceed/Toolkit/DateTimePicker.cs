// Stand-in for Xceed.Wpf.Toolkit's DateTimePicker (Xceed's WPF Toolkit is not served here). Own
// code written from the caller (analysisresultbar.xaml binds Value): a plain text editor of Value,
// shown and parsed by WPF's own DateTime conversion in the control's language.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit
{
    public class DateTimePicker : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private static readonly ControlTemplate s_template = CreateTemplate();

        public DateTimePicker()
        {
            Template = s_template;
            Focusable = false;
        }

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static ControlTemplate CreateTemplate()
        {
            // The text goes back to Value when the box loses focus; text that is no date and time
            // leaves Value unchanged and marks the box invalid.
            Binding binding = new Binding("Value");
            binding.RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent);
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnExceptions = true;

            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBox));
            text.SetBinding(TextBox.TextProperty, binding);

            ControlTemplate template = new ControlTemplate(typeof(DateTimePicker));
            template.VisualTree = text;
            return template;
        }
    }
}
