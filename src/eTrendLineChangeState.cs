/*
 * Defines eTrendLineChangeState, with None as -1, New as 0, Delete as 1 and Modify as 2.
 */
namespace SOLVEZA
{
    public enum eTrendLineChangeState
    {
        None = -1,
        New = 0,
        Delete,
        Modify
    }
}
