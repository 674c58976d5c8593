// Stand-in for Xceed.Wpf.AvalonDock.Layout.Serialization's XmlLayoutSerializer (Xceed's AvalonDock
// is not served here). Own code written from the caller (MainView.xaml.cs): writes the layout's
// state (panel orientation, shown/hidden anchorables, selected documents, ids and titles) as XML
// and reads it back onto the same layout, matching elements by their place in the tree.
using System.IO;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public class XmlLayoutSerializer
    {
        private readonly DockingManager _manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            _manager = manager;
        }

        public void Serialize(TextWriter writer)
        {
            new XDocument(_manager.Layout.SaveState()).Save(writer);
        }

        public void Serialize(Stream stream)
        {
            new XDocument(_manager.Layout.SaveState()).Save(stream);
        }

        public void Deserialize(TextReader reader)
        {
            _manager.Layout.LoadState(XDocument.Load(reader).Root);
        }

        public void Deserialize(Stream stream)
        {
            _manager.Layout.LoadState(XDocument.Load(stream).Root);
        }
    }
}
