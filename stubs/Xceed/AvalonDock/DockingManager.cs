// Stand-in for Xceed.Wpf.AvalonDock's DockingManager (Xceed's AvalonDock is not served here). Own
// code written from the callers (MainView.xaml, ReportView.xaml): it shows its LayoutRoot; there is
// no floating, dragging or auto-hide.
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    [ContentProperty("Layout")]
    public class DockingManager : Control
    {
        private LayoutRoot _layout;

        static DockingManager()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DockingManager), new FrameworkPropertyMetadata(typeof(DockingManager)));
        }

        public LayoutRoot Layout
        {
            get { return _layout; }
            set
            {
                if (_layout != null)
                {
                    RemoveVisualChild(_layout.View);
                    RemoveLogicalChild(_layout.View);
                }
                _layout = value;
                if (_layout != null)
                {
                    AddLogicalChild(_layout.View);
                    AddVisualChild(_layout.View);
                }
                InvalidateMeasure();
            }
        }

        // The layout root's view is the only child; Control measures and arranges it.
        protected override int VisualChildrenCount
        {
            get { return _layout == null ? 0 : 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _layout.View;
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                List<object> children = new List<object>();
                if (_layout != null)
                    children.Add(_layout.View);
                return children.GetEnumerator();
            }
        }
    }
}
