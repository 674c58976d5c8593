
/*
 * Declares a void delegate type that receives a single isSelectedAll boolean.
 */
namespace SOLVEZA
{
    public delegate void DoCheckedSelectAllHandler(bool isSelectedAll);
}
