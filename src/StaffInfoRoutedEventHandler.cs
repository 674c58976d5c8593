/*
 * Declares a handler delegate taking a sender object and StaffInfoRoutedEventArgs.
 */
using System;

namespace SOLVEZA
{
    public delegate void StaffInfoRoutedEventHandler(Object sender, StaffInfoRoutedEventArgs e);
}
