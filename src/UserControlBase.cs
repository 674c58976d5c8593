/*
 * User control base class that applies a shared style from application resources when it is
 * constructed, and looks up a shared template resource once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace SOLVEZA
{
    public class UserControlBase : System.Windows.Controls.UserControl
    {
        public UserControlBase()
        {
            InitializeStyle();

            this.Loaded += delegate
            {
                InitializeEvent();
            };
        }

        #region Methods
        private void InitializeStyle()
        {
            // A missing key yields null, which leaves the control unstyled; Application.Current
            // must exist at construction time.
            this.Style = (Style)Application.Current.Resources["UserControlStaticStyle"];
        }

        private void InitializeEvent()
        {
            ControlTemplate ctl = (ControlTemplate)Application.Current.Resources["UserControlBaseTemplate"];
        }
        #endregion
    }
}
