// Stand-in for Xceed.Wpf.AvalonDock.Layout's LayoutAnchorablePane and LayoutDocumentPane (Xceed's
// AvalonDock is not served here). Own code written from the callers (MainView.xaml(.cs),
// ReportView.xaml): an anchorable pane stacks its anchorables; a document pane shows its documents
// as the tabs of a TabControl.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty("Children")]
    public class LayoutAnchorablePane : LayoutElement
    {
        /// <summary>
        /// Stacks every anchorable in one column, all shown at once. AvalonDock's anchorable pane
        /// shows one selected anchorable at a time, with a tab strip for the others.
        /// </summary>
        private readonly UniformGrid _view = new UniformGrid { Columns = 1 };
        private readonly ObservableCollection<LayoutAnchorable> _children = new ObservableCollection<LayoutAnchorable>();

        public LayoutAnchorablePane()
        {
            _children.CollectionChanged += OnChildrenChanged;
        }

        public ObservableCollection<LayoutAnchorable> Children
        {
            get { return _children; }
        }

        internal override FrameworkElement View
        {
            get { return _view; }
        }

        internal override bool IsShownInLayout
        {
            get
            {
                foreach (LayoutAnchorable child in _children)
                {
                    if (child.IsVisible)
                        return true;
                }
                return false;
            }
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _view.Children.Clear();
            foreach (LayoutAnchorable child in _children)
            {
                child.Parent = this;
                _view.Children.Add(child.View);
            }
            OnChildLayoutChanged();
        }

        internal override XElement SaveState()
        {
            XElement state = new XElement("LayoutAnchorablePane");
            foreach (LayoutAnchorable child in _children)
                state.Add(child.SaveState());
            return state;
        }

        internal override void LoadState(XElement state)
        {
            LoadChildren(_children, state);
        }
    }

    [ContentProperty("Children")]
    public class LayoutDocumentPane : LayoutElement
    {
        private readonly TabControl _view = new TabControl();
        private readonly ObservableCollection<LayoutContent> _children = new ObservableCollection<LayoutContent>();

        public LayoutDocumentPane()
        {
            _children.CollectionChanged += OnChildrenChanged;
        }

        public event EventHandler ChildrenCollectionChanged;

        public ObservableCollection<LayoutContent> Children
        {
            get { return _children; }
        }

        public int ChildrenCount
        {
            get { return _children.Count; }
        }

        internal override FrameworkElement View
        {
            get { return _view; }
        }

        /// <summary>
        /// Keeps the tabs in step with Children; the first document is selected when none is.
        /// </summary>
        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
                _view.Items.Clear();
            if (e.OldItems != null)
            {
                foreach (LayoutContent child in e.OldItems)
                {
                    _view.Items.Remove(child.View);
                    child.Parent = null;
                }
            }
            if (e.NewItems != null)
            {
                int index = e.NewStartingIndex;
                foreach (LayoutContent child in e.NewItems)
                {
                    child.Parent = this;
                    _view.Items.Insert(index++, child.View);
                }
            }
            if (_view.SelectedIndex < 0 && _view.Items.Count > 0)
                _view.SelectedIndex = 0;
            EventHandler handler = ChildrenCollectionChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
            OnChildLayoutChanged();
        }

        internal override XElement SaveState()
        {
            XElement state = new XElement("LayoutDocumentPane");
            foreach (LayoutContent child in _children)
                state.Add(child.SaveState());
            return state;
        }

        internal override void LoadState(XElement state)
        {
            LoadChildren(_children, state);
        }
    }
}
