/*
 * Declares a void delegate taking an ExpItemDirection and a selected index.
 */
using System.Windows;

namespace SOLVEZA
{
    public delegate void DoMoveExpItemHandler(ExpItemDirection direct, int _selIndex);
}
