/*
 * A tree-view converter that returns true when the bound TreeViewItem is the last container of its
 * parent ItemsControl. It compares the container's generator index with the item count minus one.
 * Converting back is not supported.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace SOLVEZA
{ 
    public class TreeViewLineConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a TreeViewItem; any other type throws here.
            TreeViewItem item = (TreeViewItem)value;
            ItemsControl ic = ItemsControl.ItemsControlFromItemContainer(item);
            return ic.ItemContainerGenerator.IndexFromContainer(item) == ic.Items.Count - 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
