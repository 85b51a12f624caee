/*
 * Holds the values that two WPF pages bind to: the sampling-parameter settings page and the
 * measurement page. Most setters store the new value and then call OnPropertyChanged, so any
 * binding that reads the property after the notification sees the new value. Numbers are kept as
 * strings because they mirror text boxes. The measurement fields start as "---" until a value is
 * set.
 */
using System.Collections.ObjectModel;
using OscilloscopeBase.General;
using OscilloscopeBase.CustomizedException;

namespace OscilloscopeBase.Model.DataClass.DataLogger
{
    /// <summary>
    /// 采样参数设定页面的显示数据
    /// </summary>
    public class SampleParamPageData : NotifyPropertyChangedModel
    {
        // 采样点数
        private string txtSamplePoints = "100";
        /// <summary>
        /// The value stays a string, so whatever is typed is stored as it is; turning it into a
        /// number is left to the caller.
        /// </summary>
        public string TxtSamplePoints
        {
            get { return this.txtSamplePoints; }
            set
            {
                this.txtSamplePoints = value;
                this.OnPropertyChanged(() => this.TxtSamplePoints);
            }
        }

        // 采样周期
        private string txtSamplePeriod = "1";
        public string TxtSamplePeriod
        {
            get { return this.txtSamplePeriod; }
            set { this.txtSamplePeriod = value; this.OnPropertyChanged(() => this.TxtSamplePeriod);}
        }

        // 记录控制 -- 记录到记忆装置满时就停止
        private bool rbActStopRecordWhenFull = true;
        /// <summary>
        /// This flag and RbActContRecordWhenFull are set independently. Nothing in this class makes
        /// one false when the other becomes true.
        /// </summary>
        public bool RbActStopRecordWhenFull
        {
            get { return this.rbActStopRecordWhenFull; }
            set { this.rbActStopRecordWhenFull = value; this.OnPropertyChanged(() => this.RbActStopRecordWhenFull);}
        }

        // 记录控制 -- 直接覆盖旧的资料并继续记录下去
        private bool rbActContRecordWhenFull = false;
        public bool RbActContRecordWhenFull
        {
            get { return this.rbActContRecordWhenFull; }
            set { this.rbActContRecordWhenFull = value; this.OnPropertyChanged(() => this.RbActContRecordWhenFull);}
        }

        // 采样资料 -- 是周期性采样
        private bool rbApplyPeriodicalSampling = true;
        /// <summary>
        /// Like the record-control pair, this flag and RbApplyTriggeredSampling are stored
        /// separately and are not linked here.
        /// </summary>
        public bool RbApplyPeriodicalSampling
        {
            get { return this.rbApplyPeriodicalSampling; }
            set { this.rbApplyPeriodicalSampling = value; this.OnPropertyChanged(() => this.RbApplyPeriodicalSampling);}
        }

        // 采样资料 -- 是触发式采样
        private bool rbApplyTriggeredSampling = false;
        public bool RbApplyTriggeredSampling
        {
            get { return this.rbApplyTriggeredSampling; }
            set { this.rbApplyTriggeredSampling = value; this.OnPropertyChanged(() => this.RbApplyTriggeredSampling);}
        }

        // 触发式采样设定 -- PLC 中的寄存器
        private string txtTriggeredRegisterForSampling = "";
        /// <summary>
        /// The register is kept as text; the empty default means no register has been entered.
        /// </summary>
        public string TxtTriggeredRegisterForSampling
        {
            get { return this.txtTriggeredRegisterForSampling; }
            set { this.txtTriggeredRegisterForSampling = value; this.OnPropertyChanged(() => this.TxtTriggeredRegisterForSampling);}
        }

        // 装置地址 dataGrid 表格数据
        private ObservableCollection<Table_SamplingSource> dgSampleSrc = new ObservableCollection<Table_SamplingSource>();
        /// <summary>
        /// There is no setter, so this collection instance lasts as long as the object. Rows are
        /// added and removed in place, and the ObservableCollection raises its own change events
        /// for them.
        /// </summary>
        public ObservableCollection<Table_SamplingSource> DgSampleSrc
        {
            get { return this.dgSampleSrc; }
        }

        // Dg 上被选到的栏位
        private Table_SamplingSource dgSampleSrcSelectedItem = null;
        /// <summary>
        /// Holds the grid's selected row and stays null while nothing is selected.
        /// </summary>
        public Table_SamplingSource DgSampleSrcSelectedItem
        {
            get { return this.dgSampleSrcSelectedItem; }
            set { this.dgSampleSrcSelectedItem = value; this.OnPropertyChanged(() => this.DgSampleSrcSelectedItem); }
        }
    }

    /// <summary>
    /// 量测值 Page 的显示数据
    /// </summary>
    public class MeasurementPageData : NotifyPropertyChangedModel
    {
        // 目前可选择的 Y 轴通道集合
        private ObservableCollection<ComboData> yAxisItems = new ObservableCollection<ComboData>();
        /// <summary>
        /// Unlike DgSampleSrc, this collection can be replaced as a whole, and the setter then
        /// notifies so that bindings pick up the new instance.
        /// </summary>
        public ObservableCollection<ComboData> YAxisItems
        {
            get { return this.yAxisItems; }
            set { this.yAxisItems = value; this.OnPropertyChanged(() => this.YAxisItems); }
        }

        // 目前在使用中的 Y 轴
        private string yAxisIdInUsing = "";
        /// <summary>
        /// Starts as an empty string before any Y axis has been chosen.
        /// </summary>
        public string YAxisIdInUsing
        {
            get { return this.yAxisIdInUsing; }
            set { this.yAxisIdInUsing = value; this.OnPropertyChanged(() => this.YAxisIdInUsing); }
        }

        // 目前所给的 combobox 选项已经被选到的索引
        private int cbYAxisSelectedIndex = 0;
        /// <summary>
        /// The setter only stores the index and raises no change notification.
        /// </summary>
        public int CbYAxisSelectedIndex
        {
            get { return this.cbYAxisSelectedIndex; }
            set { this.cbYAxisSelectedIndex = value; }
        }

        // 量测值 -- y1
        private string txtY1 = "---";
        public string TxtY1
        {
            get { return this.txtY1; }
            set { this.txtY1 = value; this.OnPropertyChanged(() => this.TxtY1);}
        }

        // 量测值 -- y2
        private string txtY2 = "---";
        public string TxtY2
        {
            get { return this.txtY2; }
            set { this.txtY2 = value; this.OnPropertyChanged(() => this.TxtY2); }
        }

        // y1, y2 差
        private string txtAbsDeltaY = "---";
        /// <summary>
        /// Like the other measurement fields, this holds text ready for display, not a number.
        /// </summary>
        public string TxtAbsDeltaY
        {
            get { return this.txtAbsDeltaY; }
            set { this.txtAbsDeltaY = value; this.OnPropertyChanged(() => this.TxtAbsDeltaY); }
        }

        // 平均值
        private string txtMean = "---";
        public string TxtMean
        {
            get { return this.txtMean; }
            set { this.txtMean = value; this.OnPropertyChanged(() => this.TxtMean);}
        }

        // 最大值
        private string txtMax = "---";
        public string TxtMax
        {
            get { return this.txtMax; }
            set { this.txtMax = value; this.OnPropertyChanged(() => this.TxtMax);}
        }

        // 最小值
        private string txtMin = "---";
        public string TxtMin
        {
            get { return this.txtMin; }
            set { this.txtMin = value; this.OnPropertyChanged(() => this.TxtMin);}
        }

        // X1 到触发点距离
        private string txtAbsX1ToTriggPos = "---";
        /// <summary>
        /// Each X cursor's distance to the trigger point is kept as display text.
        /// </summary>
        public string TxtAbsX1ToTriggPos
        {
            get { return this.txtAbsX1ToTriggPos; }
            set { this.txtAbsX1ToTriggPos = value; this.OnPropertyChanged(() => this.TxtAbsX1ToTriggPos); }
        }

        // X2 到触发点距离
        private string txtAbsX2ToTriggPos = "---";
        public string TxtAbsX2ToTriggPos
        {
            get { return this.txtAbsX2ToTriggPos; }
            set { this.txtAbsX2ToTriggPos = value; this.OnPropertyChanged(() => this.TxtAbsX2ToTriggPos); }
        }

        // X1 - X2 的差
        private string txtAbsDeltaX = "---";
        public string TxtAbsDeltaX
        {
            get { return this.txtAbsDeltaX; }
            set { this.txtAbsDeltaX = value; this.OnPropertyChanged(() => this.TxtAbsDeltaX); }
        }


        // 量测值 datagrid
        private ObservableCollection<Table_Measurement> dgMeasurement = new ObservableCollection<Table_Measurement>();
        /// <summary>
        /// Replacing the whole collection raises a notification; changes to its rows are reported
        /// by the collection itself.
        /// </summary>
        public ObservableCollection<Table_Measurement> DgMeasurement
        {
            get { return this.dgMeasurement; }
            set { this.dgMeasurement = value; this.OnPropertyChanged(() => this.DgMeasurement);}
        }

        // 被选到的列
        private Table_Measurement dgMeasurementSelectedItem = null;
        /// <summary>
        /// The selected row is only stored, with no notification.
        /// </summary>
        public Table_Measurement DgMeasurementSelectedItem
        {
            get { return this.dgMeasurementSelectedItem; }
            set { this.dgMeasurementSelectedItem = value; }
        }
    }
}
