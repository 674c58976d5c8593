/*
 * Declares a void delegate that receives a single bool named bUp.
 */
namespace SOLVEZA
{
    public delegate void SelectedIndexMoveHandler(bool bUp);
}
