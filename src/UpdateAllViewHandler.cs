/*
 * Declares a void delegate that receives a combination of RefreshStaffMode flags.
 */
namespace SOLVEZA
{
    public delegate void UpdateAllViewHandler(RefreshStaffMode _mode);
}
