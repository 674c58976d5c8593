/*
 * Declares two void delegates for expand state, the second one also passing a sender object.
 */
namespace SOLVEZA
{
    public delegate void ExpandChangedHandler(bool isExpand);
    public delegate void ExpandChangedTwoArgsHandler(object sender, bool isExpand);
}
