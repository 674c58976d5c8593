/*
 * Declares a handler delegate taking a sender object and TpRoutedEventArgs.
 */
using System;

namespace SOLVEZA
{
    public delegate void TpRoutedEventHandler(Object sender, TpRoutedEventArgs e);
}
