/*
 * Declares a delegate type that maps one float depth to a float result.
 */
using System.Windows;

namespace SOLVEZA
{
    public delegate float ConvertToValidDepthHandler(float fDepth);
}
