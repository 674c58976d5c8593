/*
 * Holds display settings as integers and flags, and raises PropertyChanged after any setter stores
 * a new value. Each setter compares the incoming value with its backing field, assigns it, then
 * passes the property's name string to OnPropertyChanged. Assigning an equal value raises nothing.
 */
using System.ComponentModel;

namespace SOLVEZA
{
    public class s_SystemSetting  : INotifyPropertyChanged
    {
    
    public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Initial values: zoom 300, horizontal and vertical shift 10, index 8, gear 4; both flags
        /// start false.
        /// </summary>
        int _zoomInScale = 300;
        int _horShiftPoint=10;
        int _verShiftScale=10;
        int _sepctrumReIndex=8;
        int _strecthGear=4;
        bool _enableTestDate;
        bool _showTrigger;



        public int ZoomInScale
        {
            get { return _zoomInScale; }
            set 
            {
                // Skipping equal values avoids redundant notifications; for example, setting 300
                // on a fresh instance raises no event.
                if (_zoomInScale != value)
                {
                    _zoomInScale = value;
                    this.OnPropertyChanged("ZoomInScale");
                }
            }
        }

        public int HorShiftPoint
        {
            get { return _horShiftPoint; }
            set
            {
                if (_horShiftPoint != value)
                {
                    _horShiftPoint = value;
                    this.OnPropertyChanged("HorShiftPoint");
                }
            }
        }

        public int VerShiftScale
        {
            get { return _verShiftScale; }
            set
            {
                if (_verShiftScale != value)
                {
                    _verShiftScale = value;
                    this.OnPropertyChanged("VerShiftScale");
                }
            }
        }
        public int SepctrumReIndex
        {
            get { return _sepctrumReIndex; }
            set
            {
                if (_sepctrumReIndex != value)
                {
                    _sepctrumReIndex = value;
                    // Listeners match on this exact string, so renaming the property means
                    // changing the literal too.
                    OnPropertyChanged("SepctrumReIndex");
                }
            }
        }
        public int StretchGear
        {
            get { return  _strecthGear; }
            set
            {
                if (_strecthGear != value)
                {
                    _strecthGear = value;
                    // The string follows the property name StretchGear, not the backing field's
                    // spelling, because listeners look up properties by that name.
                    this.OnPropertyChanged("StretchGear");
                }
            }
        }

        public bool EnableTestDate
        {
            get { return _enableTestDate; }
            set
            {
                if (_enableTestDate != value)
                {
                    _enableTestDate = value;
                    OnPropertyChanged("EnableTestDate");
                    
                }

            }
        }
        public bool ShowTrigger
        {
            get { return _showTrigger; }
            set
            {
                // Only a real true/false flip reaches the notification.
                if (_showTrigger != value)
                {
                    _showTrigger = value;
                    OnPropertyChanged("ShowTrigger");

                }

            }
        }
        private void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means a handler removed between the null
            // check and the call cannot leave a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // 使用封裝過的處理事件函數
                handler(this, new PropertyChangedEventArgs(propertyName));
                
            }
        }
    }
}
