/*
 * Declares a void delegate taking a bSaveAndValidate flag and an int named _tabI.
 */
namespace SOLVEZA
{
    public delegate void UpdateParaInfoHandler(bool bSaveAndValidate, int _tabI);
}
