/*
 * Builds three grids of check boxes, one per list in App.PrintContentSetting (table items, graph
 * items, count info), plus two merge options. The boxes are filled in the order of each list, so
 * grid child i stands for item i. Changes stay on the boxes until DoSure copies them back by that
 * index, which is why DoCancel needs no undo. Graph boxes also stop the user from clearing every
 * graph item.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;

namespace SOLVEZA
{
    /// <summary>
    /// PrintStyleControl.xaml 的交互逻辑
    /// </summary>
    public partial class PrintStyleControl : UserControl
    {
        public PrintStyleControl()
        {
            InitializeComponent();
            this.InitializedTableGrid();
            this.InitializedGraphGrid();
            this.InitializedCountGrid();
            checkBoxMerge.Content = CLanguageHelper.FromResourceDictionary("PrintContent.MergeGraph");
            checkBoxResultData.Content = CLanguageHelper.FromResourceDictionary("PrintContent.MergeResultData");
            // These only set the boxes' initial state; App.PrintContentSetting changes in DoSure.
            checkBoxMerge.IsChecked = App.PrintContentSetting.MergeGraph;
            checkBoxResultData.IsChecked = App.PrintContentSetting.MergeResultData;
        }
        public void DoSure()
        {
            // Index i is used both for the child and for the item, which holds only because the
            // Initialized methods add children in list order. The count check skips any child
            // without a matching item.
            int count = this.grid_Table.Children == null ? 0 : this.grid_Table.Children.Count;
            for (int i = 0; i < count; i++)
            {
                CheckBox control = this.grid_Table.Children[i] as CheckBox;
                if (control != null && i < App.PrintContentSetting.TableItemsCount)
                {
                    App.PrintContentSetting.TableItems[i].IsChecked = (bool)control.IsChecked;
                }

            }
            count = this.grid_Graph.Children == null ? 0 : this.grid_Graph.Children.Count;
            for (int i = 0; i < count; i++)
            {
                CheckBox control = this.grid_Graph.Children[i] as CheckBox;
                if (control != null && i < App.PrintContentSetting.GraphItemsCount)
                {
                    App.PrintContentSetting.GraphItems[i].IsChecked = (bool)control.IsChecked;
                }

            }
            count = this.grid_Count.Children == null ? 0 : this.grid_Count.Children.Count;
            for (int i = 0; i < count; i++)
            {
                CheckBox control = this.grid_Count.Children[i] as CheckBox;
                if (control != null && i < App.PrintContentSetting.CountInfoCount)
                {
                    App.PrintContentSetting.CountInfoItems[i].IsChecked = (bool)control.IsChecked;
                }

            }
            // Written after the loops; CheckBoxMerge_Unchecked may already have cleared
            // checkBoxResultData on screen.
            App.PrintContentSetting.MergeGraph = (bool)checkBoxMerge.IsChecked;

            App.PrintContentSetting.MergeResultData = (bool)checkBoxResultData.IsChecked;
        }
        /// <summary>
        /// Empty because the check boxes write nothing to App.PrintContentSetting before DoSure.
        /// </summary>
        public void DoCancel()
        {
        }
        /// <summary>
        /// Click is raised after the box has toggled, so if this click cleared the last checked
        /// graph box, CheckGraphItem returns false, the message is shown and the sender is checked
        /// again, leaving at least one graph item selected.
        /// </summary>
        private void GraphCheckBoxClick(object sender, RoutedEventArgs e)
        {
            if (!this.CheckGraphItem())
            {
                myMessageBox.Show(CLanguageHelper.FromResourceDictionary("MessageBox.PrintContent.Check") as string);
                CheckBox ckk = sender as CheckBox;
                if (ckk != null)
                {
                    ckk.IsChecked = true;
                }
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void InitializedTableGrid()
        {
            // With no settings or no list, the grid stays empty and the DoSure loop runs zero
            // times.
            if (App.PrintContentSetting == null || App.PrintContentSetting.TableItems == null)
                return;
            int maxVisableItem = App.PrintContentSetting.TableItemsCount;
            for (int i = 0; i < maxVisableItem; i++)
            {
                // Items 0 to 4 and item 10 are shown disabled, so the user cannot change them and
                // DoSure writes back their loaded state.
                var control = new CheckBox()
                {
                    Content = App.PrintContentSetting.TableItems[i].Name,
                    IsChecked = App.PrintContentSetting.TableItems[i].IsChecked,
                    IsThreeState = false,
                    IsEnabled = (i < 5 || i == 10) ? false : true,
                };
                control.SetResourceReference(CheckBox.StyleProperty, "table.CheckBox.Style");
                this.grid_Table.Children.Add(control);
                // Four columns, filled row by row: item 9 goes to row 9/4 = 2, column 9%4 = 1.
                Grid.SetRow(control, (int)(i / 4));
                Grid.SetColumn(control, i % 4);
            }
        }
        private void InitializedGraphGrid()
        {
            if (App.PrintContentSetting == null || App.PrintContentSetting.GraphItems == null)
                return;
            int maxVisableItem = App.PrintContentSetting.GraphItemsCount;
            for (int i = 0; i < maxVisableItem; i++)
            {
                // Graph items are laid out in three columns, so item 7 goes to row 2, column 1.
                // Each box gets the click check that keeps one graph item selected.
                var control = new CheckBox()
                {
                    Content = App.PrintContentSetting.GraphItems[i].LabelName,
                    IsChecked = App.PrintContentSetting.GraphItems[i].IsChecked,
                    IsThreeState = false,
                };
                control.SetResourceReference(CheckBox.StyleProperty, "graph.CheckBox.Style");
                this.grid_Graph.Children.Add(control);
                Grid.SetRow(control, (int)(i / 3));
                Grid.SetColumn(control, i % 3);
                control.Click += GraphCheckBoxClick;
            }
        }
        private void InitializedCountGrid()
        {
            if (App.PrintContentSetting == null || App.PrintContentSetting.CountInfoItems == null)
                return;
            int maxVisableItem = App.PrintContentSetting.CountInfoCount;
            for (int i = 0; i < maxVisableItem; i++)
            {
                // Items 0, 1, 2, 4, 5, 6 and 7 are disabled; item 3 and every item from 8 on can
                // be changed.
                var control = new CheckBox()
                {
                    Content = App.PrintContentSetting.CountInfoItems[i].Name,
                    IsChecked = App.PrintContentSetting.CountInfoItems[i].IsChecked,
                    IsThreeState = false,
                    IsEnabled = (i < 8 && i != 3) ? false : true,
                };
                control.SetResourceReference(CheckBox.StyleProperty, "table.CheckBox.Style");
                this.grid_Count.Children.Add(control);
                Grid.SetRow(control, (int)(i / 4));
                Grid.SetColumn(control, i % 4);
            }
        }
        /// <summary>
        /// Returns true at the first checked graph box and false when none is checked, including
        /// when the grid has no children.
        /// </summary>
        bool CheckGraphItem()
        {
            int count = this.grid_Graph.Children == null ? 0 : this.grid_Graph.Children.Count;
            for (int i = 0; i < count; i++)
            {
                CheckBox control = this.grid_Graph.Children[i] as CheckBox;
                if (control != null)
                {
                    if ((bool)control.IsChecked)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clearing the merge-graph option also clears the result-data option; checking it again
        /// does not restore result data.
        /// </summary>
        private void CheckBoxMerge_Unchecked(object sender, RoutedEventArgs e)
        {
            checkBoxResultData.IsChecked = false;
        }
    }
}
