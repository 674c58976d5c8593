using System.Collections.Generic;
using System.ComponentModel;

namespace SOLVEZA
{
    /// <summary>
    /// A node of the project tree: the project folder or one of its files.
    /// </summary>
    public class FileTreeNode : INotifyPropertyChanged
    {
        private string _dispayName = "";
        private string _name = "";
        private string _icon = "";
        private string _analysizeFlag = "";
        private List<FileTreeNode> _children = new List<FileTreeNode>();

        /// <summary>
        /// Shown text: the project or file name.
        /// </summary>
        public string DispayName
        {
            get { return _dispayName; }
            set { SetValue(ref _dispayName, value, "DispayName"); }
        }

        /// <summary>
        /// The folder or file path.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetValue(ref _name, value, "Name"); }
        }

        /// <summary>
        /// Path of the icon image.
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            set { SetValue(ref _icon, value, "Icon"); }
        }

        /// <summary>
        /// "*" once the file has been analysed, otherwise "".
        /// </summary>
        public string AnalysizeFlag
        {
            get { return _analysizeFlag; }
            set { SetValue(ref _analysizeFlag, value, "AnalysizeFlag"); }
        }

        public List<FileTreeNode> Children
        {
            get { return _children; }
        }

        public bool HasChildren()
        {
            return _children.Count > 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void SetValue(ref string field, string value, string propertyName)
        {
            if (field == value)
            {
                return;
            }
            field = value;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
