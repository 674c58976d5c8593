// Stand-in for Xceed.Wpf.AvalonDock.Layout's LayoutElement, LayoutRoot and LayoutPanel (Xceed's
// AvalonDock is not served here). Own code written from the callers (MainView.xaml(.cs),
// ReportView.xaml): each layout element builds its own WPF view; a panel shows its panes side by
// side (or stacked) in a Grid with splitters between them; a pane with nothing shown takes no room.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public abstract class LayoutElement : DependencyObject
    {
        internal LayoutElement Parent { get; set; }

        internal abstract FrameworkElement View { get; }

        // A pane whose contents are all hidden takes no room in its panel.
        internal virtual bool IsShownInLayout
        {
            get { return true; }
        }

        internal virtual void OnChildLayoutChanged()
        {
            if (Parent != null)
                Parent.OnChildLayoutChanged();
        }

        // Layout state for XmlLayoutSerializer: one element per layout element, in tree order.
        internal abstract XElement SaveState();

        internal abstract void LoadState(XElement state);

        /// <summary>
        /// Matches saved elements to children only by position and element name. A saved child
        /// whose name differs from the child at its position is skipped, and saved entries past the
        /// last child are ignored. AvalonDock's serializer instead rebuilds the layout from the XML
        /// and matches contents by ContentId.
        /// </summary>
        internal static void LoadChildren<T>(Collection<T> children, XElement state) where T : LayoutElement
        {
            int i = 0;
            foreach (XElement child in state.Elements())
            {
                if (i >= children.Count)
                    break;
                if (child.Name.LocalName == children[i].GetType().Name)
                    children[i].LoadState(child);
                i++;
            }
        }
    }

    [ContentProperty("RootPanel")]
    public class LayoutRoot : LayoutElement
    {
        private readonly Border _view = new Border();
        private LayoutPanel _rootPanel;

        public LayoutPanel RootPanel
        {
            get { return _rootPanel; }
            set
            {
                _rootPanel = value;
                _rootPanel.Parent = this;
                _view.Child = _rootPanel.View;
            }
        }

        internal override FrameworkElement View
        {
            get { return _view; }
        }

        internal override XElement SaveState()
        {
            XElement state = new XElement("LayoutRoot");
            if (_rootPanel != null)
                state.Add(_rootPanel.SaveState());
            return state;
        }

        internal override void LoadState(XElement state)
        {
            XElement panel = state.Element("LayoutPanel");
            if (_rootPanel != null && panel != null)
                _rootPanel.LoadState(panel);
        }
    }

    [ContentProperty("Children")]
    public class LayoutPanel : LayoutElement
    {
        private readonly Grid _view = new Grid();
        private readonly ObservableCollection<LayoutElement> _children = new ObservableCollection<LayoutElement>();
        private readonly List<GridSplitter> _splitters = new List<GridSplitter>();
        private Orientation _orientation = Orientation.Horizontal;

        public LayoutPanel()
        {
            _children.CollectionChanged += OnChildrenChanged;
        }

        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                Rebuild();
            }
        }

        public ObservableCollection<LayoutElement> Children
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
                foreach (LayoutElement child in _children)
                {
                    if (child.IsShownInLayout)
                        return true;
                }
                return false;
            }
        }

        internal override void OnChildLayoutChanged()
        {
            UpdateTracks();
            base.OnChildLayoutChanged();
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (LayoutElement child in _children)
                child.Parent = this;
            Rebuild();
        }

        /// <summary>
        /// Puts every child in its own track with a splitter between neighbours. Hidden children
        /// stay in the tree (their content is not unloaded); UpdateTracks shrinks their track.
        /// </summary>
        private void Rebuild()
        {
            bool horizontal = _orientation == Orientation.Horizontal;
            _view.Children.Clear();
            _view.ColumnDefinitions.Clear();
            _view.RowDefinitions.Clear();
            _splitters.Clear();
            for (int i = 0; i < _children.Count; i++)
            {
                if (i > 0)
                {
                    GridSplitter splitter = new GridSplitter();
                    splitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
                    splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                    splitter.VerticalAlignment = VerticalAlignment.Stretch;
                    if (horizontal)
                    {
                        splitter.ResizeDirection = GridResizeDirection.Columns;
                        splitter.Width = 4;
                    }
                    else
                    {
                        splitter.ResizeDirection = GridResizeDirection.Rows;
                        splitter.Height = 4;
                    }
                    _splitters.Add(splitter);
                    AddTrack(splitter, 2 * i - 1, GridLength.Auto, horizontal);
                }
                // Every child gets an equal 1* track in this stub. AvalonDock sizes panel children
                // by their DockWidth or DockHeight, which this stub does not have, so two panes
                // always start at half the panel each.
                AddTrack(_children[i].View, 2 * i, new GridLength(1, GridUnitType.Star), horizontal);
            }
            UpdateTracks();
        }

        private void AddTrack(UIElement element, int track, GridLength size, bool horizontal)
        {
            if (horizontal)
            {
                _view.ColumnDefinitions.Add(new ColumnDefinition { Width = size });
                Grid.SetColumn(element, track);
                Grid.SetRow(element, 0);
            }
            else
            {
                _view.RowDefinitions.Add(new RowDefinition { Height = size });
                Grid.SetRow(element, track);
                Grid.SetColumn(element, 0);
            }
            _view.Children.Add(element);
        }

        /// <summary>
        /// A shown child gets a star track (back to 1* when it is shown again), a hidden one none;
        /// a splitter shows only between a shown child and a shown child before it.
        /// </summary>
        private void UpdateTracks()
        {
            bool horizontal = _orientation == Orientation.Horizontal;
            bool shownBefore = false;
            for (int i = 0; i < _children.Count; i++)
            {
                bool shown = _children[i].IsShownInLayout;
                _children[i].View.Visibility = shown ? Visibility.Visible : Visibility.Collapsed;
                if (horizontal)
                {
                    ColumnDefinition column = _view.ColumnDefinitions[2 * i];
                    if (!shown)
                        column.Width = new GridLength(0);
                    else if (!column.Width.IsStar)
                        column.Width = new GridLength(1, GridUnitType.Star);
                }
                else
                {
                    RowDefinition row = _view.RowDefinitions[2 * i];
                    if (!shown)
                        row.Height = new GridLength(0);
                    else if (!row.Height.IsStar)
                        row.Height = new GridLength(1, GridUnitType.Star);
                }
                if (i > 0)
                    _splitters[i - 1].Visibility = shown && shownBefore ? Visibility.Visible : Visibility.Collapsed;
                shownBefore = shownBefore || shown;
            }
        }

        internal override XElement SaveState()
        {
            XElement state = new XElement("LayoutPanel", new XAttribute("Orientation", _orientation));
            foreach (LayoutElement child in _children)
                state.Add(child.SaveState());
            return state;
        }

        internal override void LoadState(XElement state)
        {
            XAttribute orientation = state.Attribute("Orientation");
            if (orientation != null)
                Orientation = orientation.Value == Orientation.Vertical.ToString() ? Orientation.Vertical : Orientation.Horizontal;
            LoadChildren(_children, state);
        }
    }
}
