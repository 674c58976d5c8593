/*
 * Declares a void delegate type that receives a depth type as an int.
 */
using System.Windows;

namespace SOLVEZA
{
    public delegate void DepthChangedEventHandler(int depthType);
}
