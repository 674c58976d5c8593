// Stand-in for Xceed.Wpf.AvalonDock.Controls' LayoutAnchorableControl and LayoutDocumentTabItem
// (Xceed's AvalonDock is not served here): the views of an anchorable (title bar with a hide
// button over the content) and of a document (a tab). ReportView.cs imports this namespace.
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
    public class LayoutAnchorableControl : DockPanel
    {
        private readonly LayoutAnchorable _model;
        private readonly TextBlock _title = new TextBlock();
        private readonly ContentControl _content = new ContentControl();

        internal LayoutAnchorableControl(LayoutAnchorable model)
        {
            _model = model;
            Button hide = new Button();
            hide.Content = "\u00D7";
            hide.Padding = new Thickness(4, 0, 4, 0);
            hide.Focusable = false;
            hide.Click += (s, e) => _model.OnHideButton();
            DockPanel.SetDock(hide, Dock.Right);

            _title.VerticalAlignment = VerticalAlignment.Center;
            _title.Margin = new Thickness(4, 0, 4, 0);

            DockPanel bar = new DockPanel();
            bar.Children.Add(hide);
            bar.Children.Add(_title);
            Border header = new Border();
            header.Child = bar;
            header.BorderThickness = new Thickness(0, 0, 0, 1);
            header.BorderBrush = SystemColors.ActiveBorderBrush;
            header.Background = SystemColors.ControlBrush;
            DockPanel.SetDock(header, Dock.Top);

            Children.Add(header);
            Children.Add(_content);
        }

        /// <summary>
        /// Title and content are copied from the model only when this is called, so a later change
        /// to the model shows only after another call; AvalonDock's own control binds them through
        /// its template instead.
        /// </summary>
        internal void Update()
        {
            _title.Text = _model.Title;
            _content.Content = _model.Content;
        }
    }

    public class LayoutDocumentTabItem : TabItem
    {
        private readonly LayoutDocument _model;

        internal LayoutDocumentTabItem(LayoutDocument model)
        {
            _model = model;
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            _model.RaiseIsSelectedChanged();
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);
            _model.RaiseIsSelectedChanged();
        }
    }
}
