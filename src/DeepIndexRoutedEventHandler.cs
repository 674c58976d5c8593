/*
 * Declares a handler delegate taking a sender object and DeepIndexRoutedEventArgs.
 */
using System;

namespace SOLVEZA
{
    public delegate void DeepIndexRoutedEventHandler(Object sender, DeepIndexRoutedEventArgs e);
}
