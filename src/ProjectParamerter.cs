/*
 * Holds eight project text fields and converts them to and from a fixed-layout binary segment.
 * Initialized reads the fields from a byte array, and GetBytes writes them back at the same
 * offsets: four 100-byte UTF-16 slots, a 32-byte UTF-16 slot, a 100-byte UTF-16 remark, then
 * 10-byte and 8-byte ASCII slots ending at byte 550. The property setters raise PropertyChanged
 * only when a value changes. Initialized and SetDefault write fields directly and raise no event.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace SOLVEZA
{
    public class ProjectParamerter : INotifyPropertyChanged, SOLVEZA.Model.Entity.IParameterSegment
    {
        /// <summary>
        /// Leaves every field at its initializer: empty strings, except the date and time fields,
        /// which start with fixed strings.
        /// </summary>
        public ProjectParamerter()
        {

        }

        /// <summary>
        /// Minimum array length that both Initialized and GetBytes require, and the number of bytes
        /// GetBytes clears. The fields end at byte 550, so bytes 550 to 677 are written as zero and
        /// ignored on read.
        /// </summary>
        private int _segmentlength = 678;//加上版本号后本段长度

        #region 属性
        private string _proName = "";
        public string ProName
        {
            get
            {
                return _proName;
            }
            set
            {
                // String inequality compares values, so assigning an equal string raises no event.
                if (_proName != value)//name属性有变化时才触发PropertyChanged事件
                {
                    _proName = value;
                    OnPropertyChanged("ProName");
                }
            }
        }

        private string _boltNumber = "";

        public string BoltNumber
        {
            get
            {
                return _boltNumber;
            }
            set
            {
                if (_boltNumber != value)//name属性有变化时才触发PropertyChanged事件
                {
                    _boltNumber = value;
                    OnPropertyChanged("BoltNumber");
                }
            }
        }

        private string _testUnits = "";
        public string TestUnits
        {
            get
            {
                return _testUnits;
            }
            set
            {
                if (_testUnits != value)//name属性有变化时才触发PropertyChanged事件
                {
                    _testUnits = value;
                    OnPropertyChanged("TestUnits");
                }
            }
        }

        private string _constructUnits = "";
        public string ConstructUnits
        {
            get
            {
                return _constructUnits;
            }
            set
            {
                if (_constructUnits != value)//name属性有变化时才触发PropertyChanged事件
                {
                    _constructUnits = value;
                    OnPropertyChanged("ConstructUnits");
                }
            }
        }

        private string _testPerson = "";
        public string TestPerson
        {
            get
            {
                return _testPerson;
            }
            set
            {
                if (_testPerson != value)//name属性有变化时才触发PropertyChanged事件
                {
                    _testPerson = value;
                    OnPropertyChanged("TestPerson");
                }
            }
        }

        private string _remark = "";
        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                if (_remark != value)//remark属性有变化时才触发PropertyChanged事件
                {
                    _remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }

        private string _testDate = "2016-10-08";
        public string TestDate
        {
            get
            {
                return _testDate;
            }
            set
            {
                if (_testDate != value)//name属性有变化时才触发PropertyChanged事件
                {
                    _testDate = value;
                    OnPropertyChanged("TestDate");
                }
            }
        }

        private string _testTime = "16:15:30";
        public string TestTime
        {
            get
            {
                return _testTime;
            }
            set
            {
                if (_testTime != value)//name属性有变化时才触发PropertyChanged事件
                {
                    _testTime = value;
                    OnPropertyChanged("TestTime");
                }
            }
        }

        #endregion

        #region IParameterSegment成员
        /// <summary>
        /// Returns false when the array is shorter than 678 bytes, leaving the previous values. A
        /// null array throws from Buffer.ByteLength. Otherwise each slot is decoded and its zero
        /// padding trimmed, so a 3-character name written by GetBytes comes back as 3 characters.
        /// strVersion is not read, and no PropertyChanged is raised.
        /// </summary>
        public bool Initialized(byte[] bytes, string strVersion)
        {
            if (Buffer.ByteLength(bytes) < _segmentlength)
            {
                return false;
            }

            _proName = Encoding.Unicode.GetString(bytes, 0, 100).TrimEnd('\0');
            _boltNumber = Encoding.Unicode.GetString(bytes, 100, 100).TrimEnd('\0');
            _testUnits = Encoding.Unicode.GetString(bytes, 200, 100).TrimEnd('\0');
            _constructUnits = Encoding.Unicode.GetString(bytes, 300, 100).TrimEnd('\0');
            // The tester slot is 32 bytes, or 16 UTF-16 characters, so the remark starts at 400 +
            // 32 = 432.
            _testPerson = Encoding.Unicode.GetString(bytes, 400, 32).TrimEnd('\0');

            _remark = Encoding.Unicode.GetString(bytes, 432, 100).TrimEnd('\0');
            // Date and time are ASCII, one byte per character. The 10-byte date slot ends at 542,
            // where the 8-byte time slot starts.
            _testDate = Encoding.ASCII.GetString(bytes, 532, 10).TrimEnd('\0');
            _testTime = Encoding.ASCII.GetString(bytes, 542, 8).TrimEnd('\0');

            return true;

        }

        /// <summary>
        /// Writes into the caller's array in place, at the offsets Initialized reads. It returns
        /// false and writes nothing when the array is shorter than 678 bytes.
        /// </summary>
        public bool GetBytes(ref byte[] bytes)
        {
            if (Buffer.ByteLength(bytes) < _segmentlength)
            {
                return false;
            }

            // Because the segment is zeroed first, a short value leaves zero padding after it,
            // which Initialized trims away.
            ShareElement.memset(bytes, 0, _segmentlength);//先将段全部置为0
            if (!string.IsNullOrEmpty(_proName))
            {
                // UTF-16 takes 2 bytes per char. A 50-char name fills its 100-byte slot, and the
                // next field starts at 100. Longer values are cut to fit their slot.
                Encoding.Unicode.GetBytes(_proName, 0, Math.Min(_proName.Length, 50), bytes, 0);
            }
            if (!string.IsNullOrEmpty(_boltNumber))
            {
                Encoding.Unicode.GetBytes(_boltNumber, 0, Math.Min(_boltNumber.Length, 50), bytes, 100);
            }
            if (!string.IsNullOrEmpty(_testUnits))
            {
                Encoding.Unicode.GetBytes(_testUnits, 0, Math.Min(_testUnits.Length, 50), bytes, 200);
            }
            if (!string.IsNullOrEmpty(_constructUnits))
            {
                Encoding.Unicode.GetBytes(_constructUnits, 0, Math.Min(_constructUnits.Length, 50), bytes, 300);
            }
            if (!string.IsNullOrEmpty(_testPerson))
            {
                // At most 16 characters, or 32 bytes, are written, so the tester value cannot run
                // past 432 into the remark.
                Encoding.Unicode.GetBytes(_testPerson, 0, Math.Min(_testPerson.Length, 16), bytes, 400);
            }

            if (!string.IsNullOrEmpty(_remark))
            {
                Encoding.Unicode.GetBytes(_remark, 0, Math.Min(_remark.Length, 50), bytes, 432);
            }
            if (!string.IsNullOrEmpty(_testDate))
            {
                // Encoding.ASCII writes '?' for any non-ASCII character. Capping at 10 characters
                // keeps the date out of the time slot at 542.
                Encoding.ASCII.GetBytes(_testDate, 0, Math.Min(_testDate.Length, 10), bytes, 532);
            }
            if (!string.IsNullOrEmpty(_testTime))
            {
                Encoding.ASCII.GetBytes(_testTime, 0, Math.Min(_testTime.Length, 8), bytes, 542);
            }
            return true;
        }

        /// <summary>
        /// Clears only the remark; the other fields keep their values, and no PropertyChanged is
        /// raised.
        /// </summary>
        public void SetDefault()
        {
            _remark = "";
        }

        #endregion

        #region INotifyPropertyChanged成员
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with this instance as sender and the given name; with no
        /// subscribers it does nothing.
        /// </summary>
        private void OnPropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        #endregion
    }


}
