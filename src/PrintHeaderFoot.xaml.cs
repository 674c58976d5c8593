/*
 * Edits either the header or the footer settings of the shared App.PrintPageInfo, depending on
 * IsHead. The constructor fills the position and font lists. When the panel loads, it localises
 * its labels and attaches five bindings to the matching Head or Foot properties, so edits in the
 * check box, text boxes and combo boxes go straight into the shared settings object. The height
 * spinner changes that object directly, and the binding then shows the new value.
 */
using SOLVEZA.Control.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SOLVEZA
{
    /// <summary>
    /// Interaction logic for PrintHeaderFoot.xaml
    /// </summary>
    public partial class PrintHeaderFoot : UserControl
    {
        /// <summary>
        /// Defaults to true, so the control edits the header unless the markup sets IsHead to
        /// false. It must be set before the panel loads, because the bindings are chosen only then
        /// and are not rebuilt when IsHead changes later.
        /// </summary>
        public static readonly DependencyProperty IsHeadProperty = DependencyProperty.Register("IsHead", typeof(bool), typeof(PrintHeaderFoot),new UIPropertyMetadata(true));
        public bool IsHead
        {
            get { return (bool)GetValue(IsHeadProperty); }
            set { SetValue(IsHeadProperty, value); }
        }
        public PrintHeaderFoot()
        {
            InitializeComponent();
            // Positions as IntConvertAlignment and GetTextPosX read them: 0 left, 1 centre, 2 right.
            cmbBoxPos.ItemsSource = new string[] { CLanguageHelper.FromResourceDictionary("PrintPage.Position.Left"),
                CLanguageHelper.FromResourceDictionary("PrintPage.Position.Center"), CLanguageHelper.FromResourceDictionary("PrintPage.Position.Right") };
            // FontFamilyNames is null until PrintPageInfo.SetDefault has run, and then the list
            // shows no items. Through the binding, the combo box index is stored as HeadFontIndex
            // or FootFontIndex.
            cmbBoxFontName.ItemsSource = App.PrintPageInfo.FontFamilyNames;
        }

        /// <summary>
        /// Decrease only steps down from 1 or more, so the height stops at 0, and increase has no
        /// upper bound. The property setter raises PropertyChanged, which refreshes txtHeight
        /// through its binding.
        /// </summary>
        private void btnsH_Spin(object sender, Xceed.Wpf.Toolkit.SpinEventArgs e)
        {
            if (e.Direction == Xceed.Wpf.Toolkit.SpinDirection.Decrease)
            {
                if (IsHead)
                {
                    if (App.PrintPageInfo.HeadHeight >= 1)
                        --App.PrintPageInfo.HeadHeight;
                }
                else
                {
                    if (App.PrintPageInfo.FootHeight >= 1)
                        --App.PrintPageInfo.FootHeight;
                }
            }
            else
            {
                if (IsHead)
                {
                    ++App.PrintPageInfo.HeadHeight;
                }
                else
                {
                    ++App.PrintPageInfo.FootHeight;
                }
            }
        }

        /// <summary>
        /// Each binding uses App.PrintPageInfo as its source, and only the path differs between
        /// header and footer. IsChecked, Text and SelectedIndex bind two-way by default in WPF, so
        /// user edits are written back; the text boxes write their value when they lose focus.
        /// </summary>
        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            Binding binding1 = new Binding() { Source = App.PrintPageInfo };
            Binding binding2 = new Binding() { Source = App.PrintPageInfo };
            Binding binding3 = new Binding() { Source = App.PrintPageInfo };
            Binding binding4 = new Binding() { Source = App.PrintPageInfo };
            Binding binding5 = new Binding() { Source = App.PrintPageInfo };

            if (IsHead)
            {
                group.Header = CLanguageHelper.FromResourceDictionary("PrintPage.Header");
                check1.Content = CLanguageHelper.FromResourceDictionary("PrintPage.Header.Check");
                labelContent.Content = CLanguageHelper.FromResourceDictionary("PrintPage.Header.Content");

                binding1.Path = new PropertyPath("IsCheckHead");
                binding2.Path = new PropertyPath("HeadHeight");
                binding3.Path = new PropertyPath("HeadPosIndex");
                binding4.Path = new PropertyPath("HeadFontIndex");
                binding5.Path = new PropertyPath("HeadContent");
            }
            else
            {
                group.Header = CLanguageHelper.FromResourceDictionary("PrintPage.Footer");
                check1.Content = CLanguageHelper.FromResourceDictionary("PrintPage.Footer.Check");
                labelContent.Content = CLanguageHelper.FromResourceDictionary("PrintPage.Footer.Content");

                binding1.Path = new PropertyPath("IsCheckFoot");
                binding2.Path = new PropertyPath("FootHeight");
                binding3.Path = new PropertyPath("FootPosIndex");
                binding4.Path = new PropertyPath("FootFontIndex");
                binding5.Path = new PropertyPath("FootContent");
            }
            
            check1.SetBinding(CheckBox.IsCheckedProperty, binding1);
            txtHeight.SetBinding(TextBox.TextProperty, binding2);
            cmbBoxPos.SetBinding(ComboBox.SelectedIndexProperty, binding3);
            cmbBoxFontName.SetBinding(ComboBox.SelectedIndexProperty, binding4);
            txtContent.SetBinding(TextBox.TextProperty, binding5);
        }
    }
}
