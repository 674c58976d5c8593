/*
 * Defines MIVMessageBoxType, with System as 0 and UIShell implicitly as 1.
 */
namespace SOLVEZA
{
    public enum MIVMessageBoxType
    {
        System = 0,
        UIShell
    }
}
