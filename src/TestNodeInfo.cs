/*
 * Bindable record of readings at the current position and at the cursor: depths, sensor values and
 * an integer maximum. Each setter compares the new value with the stored one and raises
 * PropertyChanged only on a change, so bindings refresh without repeated notifications.
 */
using System.ComponentModel;


namespace SOLVEZA
{
    /// <summary>
    /// 位置节点信息
    /// </summary>
    public class TestNodeInfo : INotifyPropertyChanged
    {
        private float _fcurrentDepth;				            // 当前深度
        public float fCurrentDepth
        {
            get { return _fcurrentDepth; }
            set
            {
                // Float inequality is used, so assigning NaN counts as a change every time and
                // always raises the event.
                if (this._fcurrentDepth != value)
                {
                    this._fcurrentDepth = value;
                    OnPropertyChanged("fCurrentDepth");
                }
            }
        }
        private float _fcurrentTp;					            // 检测时的IQR2传感器阻抗
        public float fCurrentTp 
        {
            get { return _fcurrentTp; }
            set
            {
                if (this._fcurrentTp != value)
                {
                    this._fcurrentTp = value;
                    OnPropertyChanged("fCurrentTp");
                }
            }
        }
        private float _fcurrentTpe;					// 检测时的IQR2传感器阻抗
        /// <summary>
        /// This is a separate value from fCurrentTp, and SetDefault leaves both it and FMax
        /// unchanged.
        /// </summary>
        public float fCurrentTpe
        {
            get { return _fcurrentTpe; }
            set
            {
                if (this._fcurrentTpe != value)
                {
                    this._fcurrentTpe = value;
                    OnPropertyChanged("fCurrentTpe");
                }
            }
        }
        private float _fcursorDepth;			    // 光标距离检测起始点的深度
        public float fCursorDepth
        {
            get { return _fcursorDepth; }
            set
            {
                if (_fcursorDepth != value)
                {
                    this._fcursorDepth = value;
                    OnPropertyChanged("fCursorDepth");
                }
            }
        }
        private float _fcursorTp;					// 光标处的IQR2传感器阻抗	
        public float fCursorTp
        {
            get { return _fcursorTp; }
            set
            {
                if (_fcursorTp != value)
                {
                    this._fcursorTp = value;
                    OnPropertyChanged("fCursorTp");
                }
            }
        }
        private int _fMax;
        public int FMax
        {
            get { return _fMax; }
            set
            {
                if (this._fMax != value)
                {
                    this._fMax = value;
                    OnPropertyChanged("FMax");
                }
            }
        }
        public TestNodeInfo()
        {
            SetDefault();
        }
        /// <summary>
        /// Zeros the current and cursor depth and Tp values through their setters, so events fire
        /// only for values not already 0. When called from the constructor no handler is attached
        /// yet, so nothing is observed.
        /// </summary>
        public void SetDefault()
        {
            fCurrentDepth = 0.0f;
            fCurrentTp = 0.0f;
            fCursorDepth = 0.0f;
            fCursorTp = 0.0f;
        }
        #region 接口实现
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed must match the public property's name exactly for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }// end class TestNodeInfo
}
