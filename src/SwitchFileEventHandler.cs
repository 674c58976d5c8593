/*
 * Declares a bool-returning delegate that takes a path and hands back a ParallelSeismicFile
 * through an out parameter.
 */
namespace SOLVEZA
{
    public delegate bool SwitchFileEventHandler(string szPath, out ParallelSeismicFile objFile);
}
