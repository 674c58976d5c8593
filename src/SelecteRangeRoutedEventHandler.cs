/*
 * Declares a handler delegate taking a sender object and SelectedRangeRoutedEventArgs.
 */
using System;

namespace SOLVEZA
{
    public delegate void SelecteRangeRoutedEventHandler(Object sender, SelectedRangeRoutedEventArgs e);
}
