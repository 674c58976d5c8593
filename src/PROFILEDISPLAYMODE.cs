/*
 * Defines PROFILEDISPLAYMODE over int, with WaveMode as 0 and GridMode as 1.
 */
using System.Windows;

namespace SOLVEZA
{
    public enum PROFILEDISPLAYMODE : int
    {
        WaveMode = 0,
        GridMode = 1
    }
}
