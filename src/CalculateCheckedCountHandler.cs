/*
 * Declares a parameterless delegate type whose callbacks return an int.
 */
using System.Windows;

namespace SOLVEZA
{
    public delegate int CalculateCheckedCountHandler();
}
