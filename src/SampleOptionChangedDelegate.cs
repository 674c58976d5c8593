/*
 * Declares SampleOptionChangedDelegate, a void delegate that takes no arguments.
 */
namespace SOLVEZA
{
    public delegate void SampleOptionChangedDelegate();
}
