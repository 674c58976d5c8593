/*
 * Shows a chromeless, always-on-top modal About dialog whose look comes from a control template
 * found by the class's own style key. The static Show helper builds the window and copies the
 * title, product name, version and an optional icon into dependency properties that the template
 * can bind to. It then blocks in ShowDialog. When the template is applied, OnApplyTemplate finds
 * the close button, the OK button and a hyperlink by part name. It wires the buttons to set
 * DialogResult and the hyperlink to open its target through the shell. Pressing the left mouse
 * button on the window drags it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace SOLVEZA
{
    #region AboutWindow
    /// <summary>
    /// These attributes list the parts a template may supply, but OnApplyTemplate only looks up
    /// PART_Close, PART_OK and PART_CompanyWeb; the other parts are only reached by bindings inside
    /// the template itself.
    /// </summary>
    [TemplatePart(Name = "PART_TitleIcon", Type = typeof(Image))]
    [TemplatePart(Name = "PART_Title", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_Close", Type = typeof(Button))]
    [TemplatePart(Name = "PART_Introduction", Type = typeof(Image))]
    [TemplatePart(Name = "PART_Icon", Type = typeof(Image))]
    [TemplatePart(Name = "PART_ProductName", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_ProductVersion", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_ContactTel", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_CompanyWeb", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_OK", Type = typeof(Button))]
    internal sealed class AboutWindow : Window
    {
        #region Default Data
        /// <summary>
        /// Static brushes shared by every instance as property defaults: opaque white for the title
        /// text and opaque black for the version text.
        /// </summary>
        private static readonly Brush DefaultTitleForeground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        private static readonly Brush DefaultVersionInfoForeground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        /// <summary>
        /// The pack URIs point at images compiled into the SOLVEZA assembly, so a renamed or moved
        /// image breaks these defaults.
        /// </summary>
        private static readonly BitmapImage DefaultIntroduction = new BitmapImage(new Uri(@"pack://application:,,,/SOLVEZA;component/Images/Description.png"));
        /// <summary>
        /// Also used by Show as the fallback when the caller passes no icon.
        /// </summary>
        private static readonly BitmapImage DefaultProductIcon = new BitmapImage(new Uri(@"pack://application:,,,/SOLVEZA;component/Images/ProductLogo.png"));
        #endregion

        #region Variables
        /// <summary>
        /// These strings must equal the x:Name values in the template, or the lookups in
        /// OnApplyTemplate return null and the part gets no handler.
        /// </summary>
        private string _btnCloseName = "PART_Close";
        private string _hyperlinkName = "PART_CompanyWeb";
        private string _btnOKName = "PART_OK";
        /// <summary>
        /// Assigned in OnApplyTemplate and left null when the template has no matching part.
        /// </summary>
        private Button _btnClose;
        private Button _btnOK;
        private Hyperlink _HyperlinkWeb;
        #endregion

        #region DependencyObjects

        /// <summary>
        /// The CLR wrapper below hides Window.Title, so assignments through an AboutWindow
        /// reference, as in Show, set this property rather than the window caption; the text is
        /// shown wherever the template binds to it.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
           DependencyProperty.Register("Title", typeof(string), typeof(AboutWindow), new PropertyMetadata("Title"));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        
        /// <summary>
        /// The default is the single static BitmapImage, so every window that never sets this
        /// property shows the same shared image instance.
        /// </summary>
        public static readonly DependencyProperty IntroductionProperty =
            DependencyProperty.Register("Introduction", typeof(BitmapImage), typeof(AboutWindow), new UIPropertyMetadata(DefaultIntroduction));
        public BitmapImage Introduction
        {
            get { return (BitmapImage)GetValue(IntroductionProperty); }
            set { SetValue(IntroductionProperty, value); }
        }

        public static readonly DependencyProperty ProductIconProperty =
            DependencyProperty.Register("ProductIcon", typeof(BitmapImage), typeof(AboutWindow), new UIPropertyMetadata(DefaultProductIcon));
        public BitmapImage ProductIcon
        {
            get { return (BitmapImage)GetValue(ProductIconProperty); }
            set { SetValue(ProductIconProperty, value); }
        }

        public static readonly DependencyProperty ProductNameProperty =
            DependencyProperty.Register("ProductName", typeof(string), typeof(AboutWindow), new UIPropertyMetadata("ProductName"));
        public string ProductName
        {
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }

        /// <summary>
        /// Until Show or a caller assigns a version, this registered default string is what the
        /// dialog displays.
        /// </summary>
        public static readonly DependencyProperty ProductVersionProperty =
            DependencyProperty.Register("ProductVersion", typeof(string), typeof(AboutWindow), new UIPropertyMetadata("1.0.01102"));
        public string ProductVersion
        {
            get { return (string)GetValue(ProductVersionProperty); }
            set { SetValue(ProductVersionProperty, value); }
        }

        public static readonly DependencyProperty ContactTelProperty =
            DependencyProperty.Register("ContactTel", typeof(string), typeof(AboutWindow), new UIPropertyMetadata("Tel:00-000 00000000"));
        public string ContactTel
        {
            get { return (string)GetValue(ContactTelProperty); }
            set { SetValue(ContactTelProperty, value); }
        }

        /// <summary>
        /// The hyperlink handler opens the URI carried by the navigation event, so this value
        /// reaches the shell only if the template binds the hyperlink's target to it.
        /// </summary>
        public static readonly DependencyProperty CompanyWebProperty =
            DependencyProperty.Register("CompanyWeb", typeof(string), typeof(AboutWindow), new UIPropertyMetadata("http://www.company.example"));
        public string CompanyWeb
        {
            get { return (string)GetValue(CompanyWebProperty); }
            set { SetValue(CompanyWebProperty, value); }
        }

        public static readonly DependencyProperty TitleForegroundProperty =
            DependencyProperty.Register("TitleForeground", typeof(Brush), typeof(AboutWindow), new UIPropertyMetadata(DefaultTitleForeground));
        public Brush TitleForeground
        {
            get { return (Brush)GetValue(TitleForegroundProperty); }
            set { SetValue(TitleForegroundProperty, value); }
        }

        public static readonly DependencyProperty VersionInfoForegroundProperty =
            DependencyProperty.Register("VersionInfoForeground", typeof(Brush), typeof(AboutWindow), new UIPropertyMetadata(DefaultVersionInfoForeground));
        public Brush VersionInfoForeground
        {
            get { return (Brush)GetValue(VersionInfoForegroundProperty); }
            set { SetValue(VersionInfoForegroundProperty, value); }
        }
        #endregion

        #region Constructs
        /// <summary>
        /// AllowsTransparency can only be set before the window is first shown and requires
        /// WindowStyle None, so both are set here, before Show can call ShowDialog. Any exception
        /// is written to the console and the window keeps whatever settings were applied before it.
        /// </summary>
        public AboutWindow()
        {
            try
            {
                #region Window Position and Property
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.AllowsTransparency = true;
                this.WindowStyle = System.Windows.WindowStyle.None;
                this.ShowInTaskbar = false;
                this.Topmost = true;
                #endregion
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }
        }

        /// <summary>
        /// Overriding the default style key makes WPF look for a style keyed by typeof(AboutWindow)
        /// to supply the template; without one no parts exist and OnApplyTemplate wires nothing.
        /// </summary>
        static AboutWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AboutWindow), new FrameworkPropertyMetadata(typeof(AboutWindow)));
        }

        /// <summary>
        /// Example: Show(main, "About", "Tool", "2.0") leaves the icon null, so the built-in image
        /// is used, and it centers the dialog on main. ShowDialog returns only after OK, Close or
        /// another close sets DialogResult or closes the window; the result is discarded.
        /// </summary>
        public static void Show(Window owner, string _title, string _productName, string _version, BitmapImage _productIcon = null)
        {
            AboutWindow aboutDlg = new AboutWindow();
            aboutDlg.Owner = owner;
            aboutDlg.Title = _title;
            aboutDlg.ProductName = _productName;
            aboutDlg.ProductVersion = _version;
            // The else branch assigns the same image the property already defaults to, but as a
            // local value.
            if (_productIcon != null)
            {
                aboutDlg.ProductIcon = _productIcon;
            }
            else
            {
                aboutDlg.ProductIcon = DefaultProductIcon;
            }
            //Centerize with parent window
            if (owner != null)
            {
                // Replaces the CenterScreen default from the constructor; with a null owner the
                // dialog stays centered on the screen.
                aboutDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }

            //Display as Modal Dialog
            aboutDlg.ShowDialog();
        }
        #endregion

        #region Methods
        /// <summary>
        /// DragMove lets the user move the chromeless window by pressing on any part of it that
        /// reaches this override.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            this.DragMove();
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        /// <summary>
        /// Setting DialogResult closes the window only because Show opens it with ShowDialog; on a
        /// window opened non-modally the assignment throws InvalidOperationException. Close reports
        /// false and OK reports true.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            DependencyObject dobj = GetTemplateChild(_btnCloseName);
            if (dobj != null && dobj is Button)
            {
                _btnClose = dobj as Button;
                _btnClose.Click += delegate
                {
                    DialogResult = false;
                };
            }
            // This is a direct cast: a missing part gives null and is skipped, but a part with
            // this name that is not a Button raises InvalidCastException.
            _btnOK = (Button)GetTemplateChild(_btnOKName);
            if (_btnOK != null)
            {
                _btnOK.Click += delegate
                {
                    DialogResult = true;
                };
            }
            _HyperlinkWeb = (Hyperlink)GetTemplateChild(_hyperlinkName);
            if (_HyperlinkWeb != null)
            {
                // UseShellExecute hands the absolute URI to the operating system's default
                // handler. e.Handled is set only when the start succeeds, and any exception from
                // the start is caught here and does not propagate.
                _HyperlinkWeb.RequestNavigate += delegate(object sender, RequestNavigateEventArgs e)
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
                        e.Handled = true;
                    }
                    catch (System.UnauthorizedAccessException err1)
                    {
                        string str_msg3 = err1.Message;
                    }
                    catch (System.Net.WebException err2)
                    {
                        string str_msg4 = err2.Message;
                    }
                    catch (Exception err3)
                    {
                        string str_msg5 = err3.Message;
                    }
                };
            }
        }
        #endregion
    }
    #endregion
}
