/*
 * Interface whose only member is a read-only integer StaffType that implementers must provide.
 */
using System.Windows;

namespace SOLVEZA.View
{
    /// <summary>
    /// PST独立交互界面接口
    /// </summary>
    public interface IPstStaff
    {
        int StaffType { get; }
    }
}
