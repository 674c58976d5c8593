/*
 * Routed event argument classes form an inheritance chain, and each level adds fields to its base
 * class. StaffInfoRoutedEventArgs carries StaffNumber. TpRoutedEventArgs adds a depth and Tp,
 * DeepIndexRoutedEventArgs adds a selected index, and SelectedRangeRoutedEventArgs adds a range
 * object. Each constructor passes the routed event and the optional source on to RoutedEventArgs.
 */
using System.Windows;
using System.Windows.Controls;

namespace SOLVEZA
{
    public class StaffInfoRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Constructors that take no number set StaffNumber to -1, so a handler can tell a missing
        /// number from staff number 0.
        /// </summary>
        public StaffInfoRoutedEventArgs() : base() { StaffNumber = -1; }
        public StaffInfoRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { StaffNumber = -1; }
        public StaffInfoRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { StaffNumber = -1; }
        public StaffInfoRoutedEventArgs(int _num, RoutedEvent routedEvent) : base(routedEvent) { StaffNumber = _num; }
        public StaffInfoRoutedEventArgs(int _num, RoutedEvent routedEvent, object source) : base(routedEvent, source) { StaffNumber = _num; }
        #region
        public int StaffNumber { get; set; }
        #endregion 
    }

    public class TpRoutedEventArgs : StaffInfoRoutedEventArgs
    {
        /// <summary>
        /// When no values are given, Depth and Tp are 0 while StaffNumber still becomes -1 through
        /// the base constructor.
        /// </summary>
        public TpRoutedEventArgs() : base() { Depth = 0; Tp = 0; }
        public TpRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { Depth = 0; Tp = 0; }
        public TpRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { Depth = 0; Tp = 0; }
        public TpRoutedEventArgs(int _num, float _depth, int _tp, RoutedEvent routedEvent) : base(_num, routedEvent) { Depth = _depth; Tp = _tp;  }
        public TpRoutedEventArgs(int _num, float _depth, int _tp, RoutedEvent routedEvent, object source) : base(_num, routedEvent, source) { Depth = _depth; Tp = _tp; }
        #region
        public float Depth { get; set; }
        public int Tp { get; set; }
        #endregion 
    }

    public class DeepIndexRoutedEventArgs : StaffInfoRoutedEventArgs
    {
        /// <summary>
        /// Only this parameterless constructor leaves SelectedIndex at -1 and StaffNumber at -1;
        /// the others take both values explicitly.
        /// </summary>
        public DeepIndexRoutedEventArgs() : base() { SelectedIndex = -1; }
        public DeepIndexRoutedEventArgs(int _num, int _selectedindex, RoutedEvent routedEvent) : base(_num, routedEvent) { SelectedIndex = _selectedindex; }
        public DeepIndexRoutedEventArgs(int _num, int _selectedindex, RoutedEvent routedEvent, object source) : base(_num, routedEvent, source) { SelectedIndex = _selectedindex; }
        #region
        public int SelectedIndex { get; set; }
        #endregion 
    }

    public class SelectedRangeRoutedEventArgs : DeepIndexRoutedEventArgs
    {
        /// <summary>
        /// Ranges is null from the parameterless constructor and otherwise holds the passed
        /// reference, so handlers should expect null.
        /// </summary>
        public SelectedRangeRoutedEventArgs() : base() { Ranges = null; }
        public SelectedRangeRoutedEventArgs(int _num, int sel, MySelectRanges ranges, RoutedEvent routedEvent) : base(_num, sel, routedEvent) { Ranges = ranges; }
        public SelectedRangeRoutedEventArgs(int _num, int sel, MySelectRanges ranges, RoutedEvent routedEvent, object source) : base(_num, sel, routedEvent, source) { Ranges = ranges; }
        #region
        public MySelectRanges Ranges { get; set; }
        #endregion 
    }
}
