// Stand-in for Xceed.Wpf.AvalonDock.Layout's LayoutContent, LayoutAnchorable and LayoutDocument
// (Xceed's AvalonDock is not served here). Own code written from the callers (MainView.xaml(.cs),
// ReportView.xaml/.cs). LayoutDocument keeps its full name Xceed.Wpf.AvalonDock.Layout.LayoutDocument:
// MainView.xaml.cs compares the sender's type name with it.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Linq;
using Xceed.Wpf.AvalonDock.Controls;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty("Content")]
    public abstract class LayoutContent : LayoutElement
    {
        private string _title;
        private object _content;

        public string ContentId { get; set; }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnViewChanged();
            }
        }

        public object Content
        {
            get { return _content; }
            set
            {
                _content = value;
                OnViewChanged();
            }
        }

        /// <summary>
        /// True while the keyboard focus is inside the content.
        /// </summary>
        public bool IsActive
        {
            get
            {
                UIElement element = _content as UIElement;
                return element != null && element.IsKeyboardFocusWithin;
            }
        }

        internal abstract void OnViewChanged();
    }

    public class LayoutAnchorable : LayoutContent
    {
        private readonly LayoutAnchorableControl _view;
        private bool _isVisible = true;

        public LayoutAnchorable()
        {
            _view = new LayoutAnchorableControl(this);
        }

        /// <summary>
        /// Raised by the hide button before the anchorable hides; cancelling keeps it shown.
        /// </summary>
        public event EventHandler<CancelEventArgs> Hiding;

        internal bool IsVisible
        {
            get { return _isVisible; }
        }

        internal override FrameworkElement View
        {
            get { return _view; }
        }

        /// <summary>
        /// Hide raises no Hiding event in this stub; only the hide button does. In AvalonDock, Hide
        /// itself raises a cancellable Hiding, and a hidden anchorable leaves its pane for the
        /// layout's hidden list instead of staying there collapsed.
        /// </summary>
        public void Hide()
        {
            SetVisible(false);
        }

        public void Show()
        {
            SetVisible(true);
        }

        internal void OnHideButton()
        {
            CancelEventArgs args = new CancelEventArgs();
            EventHandler<CancelEventArgs> handler = Hiding;
            if (handler != null)
                handler(this, args);
            if (!args.Cancel)
                Hide();
        }

        private void SetVisible(bool visible)
        {
            _isVisible = visible;
            _view.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            OnChildLayoutChanged();
        }

        internal override void OnViewChanged()
        {
            _view.Update();
        }

        internal override XElement SaveState()
        {
            XElement state = new XElement("LayoutAnchorable", new XAttribute("IsVisible", _isVisible));
            if (ContentId != null)
                state.Add(new XAttribute("ContentId", ContentId));
            if (Title != null)
                state.Add(new XAttribute("Title", Title));
            return state;
        }

        internal override void LoadState(XElement state)
        {
            XAttribute visible = state.Attribute("IsVisible");
            if (visible != null)
                SetVisible((bool)visible);
        }
    }

    public class LayoutDocument : LayoutContent
    {
        private readonly LayoutDocumentTabItem _view;

        public LayoutDocument()
        {
            _view = new LayoutDocumentTabItem(this);
        }

        /// <summary>
        /// Raised when the document's tab becomes selected and when it stops being selected.
        /// </summary>
        public event EventHandler IsSelectedChanged;

        public bool IsSelected
        {
            get { return _view.IsSelected; }
            set { _view.IsSelected = value; }
        }

        internal override FrameworkElement View
        {
            get { return _view; }
        }

        internal void RaiseIsSelectedChanged()
        {
            EventHandler handler = IsSelectedChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        internal override void OnViewChanged()
        {
            _view.Header = Title;
            _view.Content = Content;
        }

        internal override XElement SaveState()
        {
            XElement state = new XElement("LayoutDocument", new XAttribute("IsSelected", IsSelected));
            if (ContentId != null)
                state.Add(new XAttribute("ContentId", ContentId));
            if (Title != null)
                state.Add(new XAttribute("Title", Title));
            return state;
        }

        internal override void LoadState(XElement state)
        {
            XAttribute selected = state.Attribute("IsSelected");
            if (selected != null && (bool)selected)
                IsSelected = true;
        }
    }
}
