
/*
 * Defines LINESTYLE, with SOILDLINE set to 0 and DOTLIEN set explicitly to 1.
 */
namespace SOLVEZA
{
    public enum LINESTYLE
    {
        SOILDLINE = 0,
        DOTLIEN = 1,
    }
}
