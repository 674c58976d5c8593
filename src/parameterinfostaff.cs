/*
 * WPF user control that shows the current project as a file tree next to a tab control of
 * parameter panels. UpdateFileTree builds one root node for the project with a child for each file
 * in the project's file list. The open file gets the selected icon, and analysed files get a "*"
 * flag. Choosing a leaf moves the selected icon to it and asks the main window to open that file,
 * and _selTreeItem tracks the highlighted node across rebuilds, selection and analysis refreshes.
 * UpdateParameter applies the chosen sort order, passes the save flag to the three panels and
 * records the current tab.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace SOLVEZA
{
    /// <summary>
    /// ParameterInfoStaff.xaml 的交互逻辑
    /// </summary>
    public partial class ParameterInfoStaff : UserControlBase
    {
        /// <summary>
        /// Nodes are marked by comparing their Icon string with SELECTITEM_ICON, so the same
        /// strings must be used when icons are set and when they are tested.
        /// </summary>
        private string FOLDER_ICON = "..\\..\\..\\Images\\TreeRoot.png";
        private string TREEITEM_ICON = "..\\..\\..\\Images\\TreeItem.png";
        private string SELECTITEM_ICON = "..\\..\\..\\Images\\SelectedItem.png";

        private FileTreeNode _selTreeItem = null;
        /// <summary>
        /// UpdateParameter overwrites this with the tab that is showing.
        /// </summary>
        private int _lastTabI = 1;        //开始打开的页码

        public ParameterInfoStaff()
        {
            this.InitializeComponent();
            this.tab1.SelectedIndex = _lastTabI;       //开始打开的页码
        }

        private void comboxFileSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (App.PST_Project == null) return;
            // The combo index is cast straight to FileSortType, so the order of the combo items
            // must match the order of the enum values.
            int i = this.comboxFileSort.SelectedIndex;
            App.PST_Project.Sort((FileSortType)i);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Invoke runs the two updates on the UI thread and waits for them. Any exception
                // is only written to the console.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.UpdateFileTree();
                    this.UpdateSeimicSource();
                }));
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        public void UpdateSeimicSource()
        {
            // Every language other than Chinese gets the en-US image.
            if (App.DisplaySetting.Language == ELanguage.Chinese)
            {
                this.ImgSeismic.Source = new BitmapImage(new Uri("/SOLVEZA;component/Images/vibration.png", UriKind.Relative));
            }
            else
            {
                this.ImgSeismic.Source = new BitmapImage(new Uri("/SOLVEZA;component/Images/vibration_en-US.png", UriKind.Relative));
            }
        }


        public void UpdateParameter(bool bSaveAndValidate, int tabI = -1)
        {
            // App.PST_Project is dereferenced without a check, so a project must be loaded before
            // this is called. The list is re-sorted only when the combo choice differs from its
            // current sort type.
            FileSortType sortType = (FileSortType)this.comboxFileSort.SelectedIndex;
            if (sortType != App.PST_Project.FileLst.SortType)
            {
                App.PST_Project.Sort(sortType);
            }
            // The tab changes before the panels update, and the final selected tab is what gets
            // stored in _lastTabI.
            if (tabI != -1)
                this.tab1.SelectedIndex = tabI;

            this.ProStaff.UpdateData(bSaveAndValidate);
            this.TestStaff.UpdateData(bSaveAndValidate);
            this.JudgeStaff.UpdateData(bSaveAndValidate);

            _lastTabI = this.tab1.SelectedIndex;
        }

        public void UpdateFileTree()
        {
            if (App.PST_Project == null
                || App.PST_Project.FileLst == null
                || App.PST_Project.FileLst.Size() == 0)
            {
                this.SetDefaultFileTree();
                return;
            }

            List<FileTreeNode> rootLst = new List<FileTreeNode>();

            PST_FileList fileLst = App.PST_Project.FileLst;
            // With no open file this is null, and then no node gets the selected icon.
            string activeFile = App.ParallelSeismicFile != null ? App.ParallelSeismicFile.FilePath : null;

            FileTreeNode male = new FileTreeNode()
            {
                DispayName = App.PST_Project.ProFileName,
                Name = App.PST_Project.ProDir,
                Icon = FOLDER_ICON,
            };

            for (int i = 0; i < fileLst.Size(); i++)
            {
                FileTreeNode female = new FileTreeNode
                {
                    DispayName = fileLst[i].FileName,
                    Name = fileLst[i].FilePath,
                    Icon = string.Compare(activeFile, fileLst[i].FilePath) == 0 ? SELECTITEM_ICON : TREEITEM_ICON,
                    AnalysizeFlag = fileLst[i].IsAnalysized ? "*" : "",
                };
                // If several nodes match, the last one is kept. If none match, _selTreeItem keeps
                // its earlier value.
                if (female.Icon == SELECTITEM_ICON)
                {
                    _selTreeItem = female;
                }

                male.Children.Add(female);
            }
            rootLst.Add(male);
            this.FileTree.ItemsSource = null;
            this.FileTree.ItemsSource = rootLst;
            this.ExpandTree();
        }

        public void SwitchToFile(string _filepath)
        {
            // Choosing the file that is already open does nothing.
            if (App.ParallelSeismicFile != null && _filepath == App.ParallelSeismicFile.FilePath)
            {
                return;
            }
            MainWindow _mainwin = Application.Current.MainWindow as MainWindow;
            // BeginInvoke queues the open instead of running it inside the current event handler.
            _mainwin.Dispatcher.BeginInvoke(new Action(() =>
            {
                _mainwin.HanleOpenFile(_filepath, false);
            }));
        }

        public void RefreshFileTreeItem(bool isAnalysized)
        {
            if (_selTreeItem == null) return;
            // The flag is written only when it differs from the requested state.
            if (isAnalysized && _selTreeItem.AnalysizeFlag.CompareTo("*") != 0)
            {
                _selTreeItem.AnalysizeFlag = "*";
            }
            else if (!isAnalysized && _selTreeItem.AnalysizeFlag.CompareTo("*") == 0)
            {
                _selTreeItem.AnalysizeFlag = "";
            }
        }

        public void Lock(bool isLock, int dockI)
        {
            // Selects tab dockI, and while locked turns off both the tabs and the tree so neither
            // selection can change.
            this.tab1.SelectedIndex = dockI;
            this.tab1.IsEnabled = !isLock;
            this.FileTree.IsEnabled = !isLock;
        }

        private void SetDefaultFileTree()
        {
            List<FileTreeNode> rootLst = new List<FileTreeNode>();

            // The placeholder root has no children, so ExpandTree skips it.
            FileTreeNode male = new FileTreeNode()
            {
                DispayName = "project",
                Name = "The Dir of this project is the folder",
                Icon = FOLDER_ICON,
            };
            rootLst.Add(male);
            this.FileTree.ItemsSource = null;
            this.FileTree.ItemsSource = rootLst;
            this.ExpandTree();
        }

        private void ExpandTree()
        {
            if (this.FileTree.Items == null) return;
            foreach (FileTreeNode rootItem in this.FileTree.Items)
            {
                if (rootItem.Children == null || rootItem.Children.Count == 0)
                {
                    continue;
                }
                // ContainerFromItem gives null until the tree has generated a container for the
                // item, and such roots are skipped rather than expanded.
                TreeViewItem treeRootItem = this.FileTree.ItemContainerGenerator.ContainerFromItem(rootItem) as TreeViewItem;
                if (treeRootItem == null)
                {
                    continue;
                }
                treeRootItem.IsExpanded = true;
                if (treeRootItem.Items == null || treeRootItem.Items.Count == 0)
                {
                    continue;
                }

                this.ExpandChildTree(treeRootItem);
            }
        }

        private void ExpandChildTree(TreeViewItem ParentItem)
        {
            if (ParentItem == null) return;
            // UpdateLayout forces the child containers to be generated, so ContainerFromItem can
            // find them below.
            ParentItem.UpdateLayout();
            foreach (FileTreeNode childItem in ParentItem.Items)
            {
                TreeViewItem treeChildItem = ParentItem.ItemContainerGenerator.ContainerFromItem(childItem) as TreeViewItem;
                if (treeChildItem == null)
                {
                    continue;
                }
                // The child equal to _selTreeItem gets keyboard focus. Children with their own
                // children are searched recursively but not expanded.
                if (childItem.Equals(_selTreeItem))
                {
                    treeChildItem.Focus();
                }
                if (childItem.Children != null && childItem.Children.Count > 0)
                {
                    this.ExpandChildTree(treeChildItem);
                }
            }
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Marking the event handled stops it from routing further.
            e.Handled = true;       
            FileTreeNode item = this.FileTree.SelectedItem as FileTreeNode;
            // Only leaf nodes react, so clicking the project root changes nothing.
            if (item != null && item.HasChildren() == false)
            {
                if (_selTreeItem != null)
                {
                    _selTreeItem.Icon = TREEITEM_ICON;
                }
                item.Icon = SELECTITEM_ICON;
                _selTreeItem = item;
                // The path is looked up in the file list by display name rather than taken from
                // the node's Name.
                string activeFile = App.PST_Project.FileLst.GetFilePath(item.DispayName);
                if (!string.IsNullOrEmpty(activeFile))
                {
                    this.SwitchToFile(activeFile);
                }
            }
        }

        private void Parameter_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            // Up and Down are marked handled and go no further; every other key passes through
            // untouched.
            if (key == Key.Up || key == Key.Down)
            {
                e.Handled = true;
                return;
            }
        }
    }
}
