/*
 * Holds one row of an export list as an item that data binding can watch. Each property keeps its
 * value in a backing field and, through OnPropertyChanged, raises PropertyChanged only when an
 * assigned value differs from the stored one. An item starts either with the field defaults or as
 * a clone of another item through Copy. Copy writes the backing fields directly, so it notifies no
 * listeners.
 */
using System.ComponentModel;

namespace SOLVEZA
{
    public class ExportListItem : INotifyPropertyChanged
    {
        private bool _isChecked;
        private int _num;
        /// <summary>
        /// The string fields start non-null, so their getters return text rather than null unless a
        /// setter is given null.
        /// </summary>
        private string _fileName = "";
        private string _filePath = "";
        /// <summary>
        /// These placeholder texts ("-" and "0.00") are what a fresh item shows until a real value
        /// is assigned.
        /// </summary>
        private string _boltNumber = "-";
        private string _sdate = "2016-11-17";
        private string _stime = "09:15:30";
        private string _slength = "0.00";
        private string _svelocity = "0.00";
        private string _prePL = "0.00";
        private string _modifyPL = "0.00";
        private string _diameter = "-";
        private string _width = "-";
        private string _description = "";

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Assigning the current value does nothing, so listeners only hear of real
                // changes. For the string properties, != compares contents, so an equal but
                // separate string raises no event either.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    // The name passed must match the property name exactly, or bound views will
                    // not refresh that property.
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public int Num
        {
            get { return _num; }
            set
            {
                if (_num != value)
                {
                    _num = value;
                    OnPropertyChanged("Num");
                }
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    OnPropertyChanged("FilePath");
                }
            }
        }

        public string BoltNumber
        {
            get { return _boltNumber; }
            set
            {
                if (_boltNumber != value)
                {
                    _boltNumber = value;
                    OnPropertyChanged("BoltNumber");
                }
            }
        }

        public string sDate
        {
            get { return _sdate; }
            set
            {
                if (_sdate != value)
                {
                    _sdate = value;
                    // The event name keeps the property's lower-case first letter, "sDate", since
                    // listeners match on the exact text.
                    OnPropertyChanged("sDate");
                }
            }
        }

        public string sTime
        {
            get { return _stime; }
            set
            {
                if (_stime != value)
                {
                    _stime = value;
                    OnPropertyChanged("sTime");
                }
            }
        }

        public string sLength
        {
            get { return _slength; }
            set
            {
                if (_slength != value)
                {
                    _slength = value;
                    OnPropertyChanged("sLength");
                }
            }
        }
        public string sVelocity
        {
            get { return _svelocity; }
            set
            {
                if (_svelocity != value)
                {
                    _svelocity = value;
                    OnPropertyChanged("sVelocity");
                }
            }
        }

        public string PrePL
        {
            get { return _prePL; }
            set
            {
                if (_prePL != value)
                {
                    _prePL = value;
                    OnPropertyChanged("PrePL");
                }
            }
        }
        public string ModifyPL
        {
            get { return _modifyPL; }
            set
            {
                if (_modifyPL != value)
                {
                    _modifyPL = value;
                    OnPropertyChanged("ModifyPL");
                }
            }
        }
        public string Diameter
        {
            get { return _diameter; }
            set
            {
                if (_diameter != value)
                {
                    _diameter = value;
                    OnPropertyChanged("Diameter");
                }
            }
        }
        public string Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    OnPropertyChanged("Width");
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Leaves every field at its initializer value: unchecked, Num 0, and the placeholder
        /// strings.
        /// </summary>
        public ExportListItem()
            : base()
        {
        }

        /// <summary>
        /// Builds a clone by delegating to Copy. A null argument leaves the new item with its
        /// defaults, because Copy returns early.
        /// </summary>
        public ExportListItem(ExportListItem expItem)
        {
            if (this == expItem)
            {
                return;
            }

            Copy(expItem);
        }
        /// <summary>
        /// Overwrites all fourteen fields of this item with those of expItem. A null argument
        /// returns at once and leaves the item unchanged.
        /// </summary>
        public void Copy(ExportListItem expItem)
        {
            if (expItem == null)
            {
                return;
            }
            // Assigning the fields instead of the properties skips the change checks and raises no
            // PropertyChanged. Views already bound to this item will not show the copied values
            // until something raises the event.
            this._isChecked = expItem.IsChecked;
            this._num = expItem.Num;
            this._fileName  = expItem.FileName;
            this._filePath  = expItem.FilePath;
            this._boltNumber= expItem.BoltNumber;

            this._sdate     = expItem.sDate;
            this._stime     = expItem.sTime;
            this._slength   = expItem.sLength;
            this._svelocity = expItem.sVelocity;
            this._prePL     = expItem.PrePL;
            this._modifyPL  = expItem.ModifyPL;
            this._diameter  = expItem.Diameter;
            this._width     = expItem.Width;
            this._description = expItem.Description;
        }
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged with this item as sender and the given property name.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			// When no handler is attached, the event field is null and the call is skipped.
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion // INotifyPropertyChanged Members
	}
}
