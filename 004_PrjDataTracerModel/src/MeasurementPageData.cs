/*
 * Holds display state for a measurement view: the Y-axis channel list and selection, Y1/Y2
 * readings and statistics, X1/X2 distances to the trigger point, the X-axis scale and a
 * measurement table. Each value is a private field behind a property. Most setters store the value
 * and then call the base class's OnPropertyChanged with a lambda naming the property. The two
 * selection properties store the value without that call. Readings are kept as preformatted
 * strings and start at "---" until something assigns a real value.
 */
using System.Collections.ObjectModel;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass;


namespace Prj_DataTracer.Model
{
    public  class MeasurementPageData : NotifyPropertyChangedModel
    {

        #region Y1，Y2 相关

        #region 属性

        private ObservableCollection<ComboData> yAxisItems = new ObservableCollection<ComboData>();
        /// <summary>
        /// Y轴数据源
        /// </summary>
        public ObservableCollection<ComboData> YAxisItems
        {
            get { return yAxisItems; }
            // Replacing the whole collection notifies here; adding or removing items in the
            // existing collection is reported by ObservableCollection itself, not by this setter.
            set
            {
                yAxisItems = value;
                OnPropertyChanged(() => YAxisItems);
            }
        }

        private string yAxisIdInUsing = "";
        /// <summary>
        /// Y轴正在使用的通道ID
        /// </summary>
        public string YAxisIdInUsing
        {
            get { return yAxisIdInUsing; }
            set
            {
                yAxisIdInUsing = value;
                OnPropertyChanged(() => YAxisIdInUsing);
            }
        }

        /// <summary>
        /// Y轴选中的序号(OnPropertyChanged只需要赋值，不需要设置其他操作)
        /// </summary>
        private int cbYAxisSelectedIndex = 0;
        /// <summary>
        /// This setter skips OnPropertyChanged, so a change made from code is not pushed to a bound
        /// view; only the stored index changes.
        /// </summary>
        public int CbYAxisSelectedIndex
        {
            get { return cbYAxisSelectedIndex; }
            set { this.cbYAxisSelectedIndex = value; }
        }

        private string txtY1 = "---";
        /// <summary>
        /// Y轴测试值：Y1的值（oscilloscopeBase）
        /// </summary>
        public string TxtY1
        {
            get { return txtY1; }
            // There is no equality check, so assigning the same text again still calls
            // OnPropertyChanged.
            set
            {
                txtY1 = value;
                OnPropertyChanged(() => TxtY1);
            }
        }

        private string txtY2 = "---";
        /// <summary>
        /// Y轴测试值：Y2
        /// </summary>
        public string TxtY2
        {
            get { return txtY2; }
            set
            {
                txtY2 = value;
                OnPropertyChanged(() => TxtY2);
            }
        }

        private string txtAbsDeltaY = "---";
        /// <summary>
        /// Y轴测试值：绝对差值
        /// </summary>
        public string TxtAbsDeltaY
        {
            // Holds the absolute Y2−Y1 difference as text; nothing here derives it from TxtY1 and
            // TxtY2, so the three have to be assigned together to stay consistent.
            get { return txtAbsDeltaY; }
            set
            {
                txtAbsDeltaY = value;
                OnPropertyChanged(() => TxtAbsDeltaY);
            }
        }

        private string txtMean = "---";
        /// <summary>
        /// Y轴测试值:平均值
        /// </summary>
        public string TxtMean
        {
            get { return txtMean; }
            set
            {
                txtMean = value;
                OnPropertyChanged(() => TxtMean);
            }
        }

        private string txtMax = "---";
        /// <summary>
        /// Y轴测试值:最大值
        /// </summary>
        public string TxtMax
        {
            get { return txtMax; }
            set
            {
                txtMax = value;
                OnPropertyChanged(() => TxtMax);
            }
        }

        private string txtMin = "---";
        /// <summary>
        /// Y轴测试值:最小值
        /// </summary>
        public string TxtMin
        {
            get { return txtMin; }
            set
            {
                txtMin = value;
                OnPropertyChanged(() => TxtMin);
            }
        }

        #endregion

        #endregion

        #region X1，X2 相关

        #region 属性

        /// <summary>
        /// Distances are stored as display strings, so any numeric formatting or units are decided
        /// by whoever assigns them.
        /// </summary>
        private string txtAbsX1ToTriggPos = "---";
        /// <summary>
        /// X轴测试值：X1到触发点的绝对距离
        /// </summary>
        public string TxtAbsX1ToTriggPos
        {
            get { return txtAbsX1ToTriggPos; }
            set
            {
                txtAbsX1ToTriggPos = value;
                OnPropertyChanged(() => TxtAbsX1ToTriggPos);
            }
        }

        private string txtAbsX2ToTriggPos = "---";
        /// <summary>
        /// X轴测试值：X2到触发点的绝对距离
        /// </summary>
        public string TxtAbsX2ToTriggPos
        {
            get { return txtAbsX2ToTriggPos; }
            set
            {
                txtAbsX2ToTriggPos = value;
                OnPropertyChanged(() => TxtAbsX2ToTriggPos);
            }
        }

        private string txtAbsDeltaX = "---";
        /// <summary>
        /// X轴测试值：X1X2之间的绝对距离
        /// </summary>
        public string TxtAbsDeltaX
        {
            get { return txtAbsDeltaX; }
            set
            {
                txtAbsDeltaX = value;
                OnPropertyChanged(() => TxtAbsDeltaX);
            }
        }

        #endregion

        #endregion

        #region 信号量测表格

        #region 属性

        /// <summary>
        /// Starts at 10; the short type limits assignable values to -32768..32767.
        /// </summary>
        private short xAxisScale = 10;
        /// <summary>
        /// XAxisCycleText 数值
        /// </summary>
        public short XAxisScale
        {
            get { return xAxisScale; }
            set
            {
                xAxisScale = value;
                OnPropertyChanged(() => XAxisScale);
            }
        }

        /// <summary>
        /// Created non-null, so rows can be added before any replacement; the setter swaps in a new
        /// collection and notifies.
        /// </summary>
        private ObservableCollection<Table_Measurement> dgMeasurement = new ObservableCollection<Table_Measurement>();
        /// <summary>
        /// 表格内容
        /// </summary>
        public ObservableCollection<Table_Measurement> DgMeasurement
        {
            get { return dgMeasurement; }
            set
            {
                dgMeasurement = value;
                OnPropertyChanged(() => DgMeasurement);
            }
        }

        private Table_Measurement dgMeasurementSelectedItem = null;
        /// <summary>
        /// Datagid 表格当前选中的一行
        /// </summary>
        public Table_Measurement DgMeasurementSelectedItem
        {
            get { return dgMeasurementSelectedItem; }
            // Like CbYAxisSelectedIndex, this stores without notification; it starts null, with no
            // row selected.
            set { this.dgMeasurementSelectedItem = value; }
        }
        #endregion

        #endregion
    }
}
