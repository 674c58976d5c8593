
/*
 * Declares a void delegate type that takes no arguments and returns nothing.
 */
namespace SOLVEZA
{
    public delegate void DoWindowBaseClosedButtonHander();
}
