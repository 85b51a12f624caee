/*
 * Holds the editable state of a sampling-configuration view: the sampling period choice and custom
 * value, trigger position and trigger symbol, the trigger condition controls, and the
 * sampling-source table. Besides values, it keeps IsEnabled flags for individual input controls,
 * so a view can bind both content and enablement to one object. Each setter stores its value and
 * calls the base class's OnPropertyChanged with a lambda naming the property; the sampling-source
 * list has no setter. The class enforces no link between paired options: exclusive radio choices,
 * and the enable flags tied to them, are updated only by whoever sets them.
 */
using System;
using System.Collections.ObjectModel;
using OscilloscopeBase.Model;
using OscilloscopeBase.General;
using OscilloscopeBase.Model.DataClass;

namespace Prj_DataTracer.Model
{
    /// <summary>
    /// 取样配置页 数据模型
    /// </summary>
    public class SampleParamPageData : NotifyPropertyChangedModel
    {
        #region 取样设置

        #region 属性

        /// <summary>
        /// Defaults to true, with IsCustomizedTimeChecked false; setting one does not clear the
        /// other, so callers update both to keep a single choice.
        /// </summary>
        private Boolean isSysCycleTimeChecked = true;
        /// <summary>
        /// 取样周期：程序周期
        /// </summary>
        public Boolean IsSysCycleTimeChecked
        {
            get { return isSysCycleTimeChecked; }
            set 
			{
				isSysCycleTimeChecked = value;
				OnPropertyChanged(() => IsSysCycleTimeChecked);
			}
        }

        private Boolean isCustomizedTimeChecked = false;
        /// <summary>
        /// 取样周期：自定义
        /// </summary>
        public Boolean IsCustomizedTimeChecked
        {
            get { return isCustomizedTimeChecked; }
            set
            {
                isCustomizedTimeChecked = value;
                OnPropertyChanged(() => IsCustomizedTimeChecked);
            }
        }

        /// <summary>
        /// Kept as raw text; this class neither parses it nor checks that it is numeric, so
        /// conversion and error handling fall to the reader.
        /// </summary>
        private string txtCustomizedTime = "";
        /// <summary>
        /// 取样周期：用户自定义值
        /// </summary>
        public string TxtCustomizedTime
        {
            get { return txtCustomizedTime; }
            set
            {
                txtCustomizedTime = value;
                OnPropertyChanged(() => TxtCustomizedTime);
            }
        }

        /// <summary>
        /// Starts false, in line with the default where the custom period is unchecked; toggling
        /// IsCustomizedTimeChecked does not change it.
        /// </summary>
        private bool txtCustomizedTimeIsEnabled = false;
        /// <summary>
        /// 取样周期：用户自定义编辑控件是否有效
        /// </summary>
        public bool TxtCustomizedTimeIsEnabled
        {
            get { return txtCustomizedTimeIsEnabled; }
            set
            {
                txtCustomizedTimeIsEnabled = value;
                OnPropertyChanged(() => TxtCustomizedTimeIsEnabled);
            }
        }

        /// <summary>
        /// This is a signed int starting at 1, while TracerSamplingConfig.TriggerPosition is
        /// UInt32, so a negative value here does not fit that type.
        /// </summary>
        private int triggerPosition = 1;
        /// <summary>
        /// 取样设置：触发位置
        /// </summary>
        public int TriggerPosition
        {
            get { return triggerPosition; }
            set
            {
                triggerPosition = value;
                OnPropertyChanged(() => TriggerPosition);
            }
        }

        /// <summary>
        /// Stored as free text with no validation in this class.
        /// </summary>
        private string triggerSymbolDevice = "";
        /// <summary>
        /// 取样设置：触发器符号
        /// </summary>
        public string TriggerSymbolDevice
        {
            get { return triggerSymbolDevice; }
            set
            {
                triggerSymbolDevice = value;
                OnPropertyChanged(() => TriggerSymbolDevice);
            }
        }

        #endregion

        #endregion

        #region 触发条件

        #region 属性

        /// <summary>
        /// Enable flags for the two condition-type radio buttons; they are independent of the
        /// matching IsCompCond...Checked flags below.
        /// </summary>
        private bool rbBoolIsEnabled = true;
        /// <summary>
        /// 触发条件 ：Bool数据类型单选框是否有效
        /// </summary>
        public bool RbBoolIsEnabled
        {
            get { return rbBoolIsEnabled; }
            set
            {
                rbBoolIsEnabled = value;
                OnPropertyChanged(() => RbBoolIsEnabled);
            }
        }

        private bool rbValueIsEnabled = true;
        /// <summary>
        /// 触发条件 ：数值类型单选框是否有效
        /// </summary>
        public bool RbValueIsEnabled
        {
            get { return rbValueIsEnabled; }
            set
            {
                rbValueIsEnabled = value;
                OnPropertyChanged(() => RbValueIsEnabled);
            }
        }


        /// <summary>
        /// The bool condition is selected by default and the numeric one is not; as with the period
        /// pair, nothing here keeps exactly one of the two true.
        /// </summary>
        private bool isCompCondBoolChecked = true;
        /// <summary>
		/// 是否选中：Bool数据类型单选框 
		/// </summary>
		public bool IsCompCondBoolChecked
        {
            get { return isCompCondBoolChecked; }
            set
            {
                isCompCondBoolChecked = value;
                OnPropertyChanged(() => IsCompCondBoolChecked);
            }
        }

        private bool isCompCondValueChecked = false;
        /// <summary>
		/// 是否选中：数值类型单选框 
		/// </summary>
		public bool IsCompCondValueChecked
        {
            get { return isCompCondValueChecked; }
            set
            {
                isCompCondValueChecked = value;
                OnPropertyChanged(() => IsCompCondValueChecked);
            }
        }

        /// <summary>
        /// The four enable flags below all start false, and selecting a condition type here does
        /// not change them; a caller sets them when switching between bool and numeric input.
        /// </summary>
        private Boolean boolCompCondIsEnabled = false;
        /// <summary>
        /// Bool类型Combx是否有效
        /// </summary>
        public Boolean BoolCompCondIsEnabled
        {
            get { return boolCompCondIsEnabled; }
            set
            {
                boolCompCondIsEnabled = value;
                OnPropertyChanged(() => BoolCompCondIsEnabled);
            }
        }

        private Boolean txtCompCondValueLeftIsEnabled = false;
        /// <summary>
        /// 数值区间第1个数值编辑控件是否有效
        /// </summary>
        public Boolean TxtCompCondValueLeftIsEnabled
        {
            get { return txtCompCondValueLeftIsEnabled; }
            set
            {
                txtCompCondValueLeftIsEnabled = value;
                OnPropertyChanged(() => TxtCompCondValueLeftIsEnabled);
            }
        }

        private Boolean txtCompCondValueRightIsEnabled = false;
        /// <summary>
        /// 数值区间第2个数值编辑控件是否有效
        /// </summary>
        public Boolean TxtCompCondValueRightIsEnabled
        {
            get { return txtCompCondValueRightIsEnabled; }
            set
            {
                txtCompCondValueRightIsEnabled = value;
                OnPropertyChanged(() => TxtCompCondValueRightIsEnabled);
            }
        }

        private Boolean cbCompCondValueIsEnabled = false;
        /// <summary>
        /// 数值类型 比较条件Combx是否有效
        /// </summary>
        public Boolean CbCompCondValueIsEnabled
        {
            get { return cbCompCondValueIsEnabled; }
            set
            {
                cbCompCondValueIsEnabled = value;
                OnPropertyChanged(() => CbCompCondValueIsEnabled);
            }
        }

        /// <summary>
        /// Index into the bool-condition combo box; there is no range check, so values outside the
        /// combo's item count are stored as given.
        /// </summary>
        private int cbCompCondBoolSelectedIndex = 0;
        /// <summary>
        /// Bool类型 比较条件ComBx : 选中的第几项
        /// </summary>
        public int CbCompCondBoolSelectedIndex
        {
            get { return cbCompCondBoolSelectedIndex; }
            set
            {
                cbCompCondBoolSelectedIndex = value;
                OnPropertyChanged(() => CbCompCondBoolSelectedIndex);
            }
        }

        private int cbCompCondValueSelectedIndex = 0;
        /// <summary>
        /// 数值类型 比较条件ComBx : 选中的第几项
        /// </summary>
        public int CbCompCondValueSelectedIndex
        {
            get { return cbCompCondValueSelectedIndex; }
            set
            {
                cbCompCondValueSelectedIndex = value;
                OnPropertyChanged(() => CbCompCondValueSelectedIndex);
            }
        }

        /// <summary>
        /// Numeric bounds are kept as text starting at "0"; parsing them into numbers is left to
        /// whoever reads these properties.
        /// </summary>
        private string txtCompCondValueLeft = "0";
        /// <summary>
        /// 左边的数值
        /// </summary>
        public String TxtCompCondValueLeft
        {
            get { return txtCompCondValueLeft; }
            set
            {
                txtCompCondValueLeft = value;
                OnPropertyChanged(() => TxtCompCondValueLeft);
            }
        }

        private string txtCompCondValueRight = "0";
        /// <summary>
        /// 右边的数值 (==两个数值之间才需要的)
        /// </summary>
        public String TxtCompCondValueRight
        {
            get { return txtCompCondValueRight; }
            set
            {
                txtCompCondValueRight = value;
                OnPropertyChanged(() => TxtCompCondValueRight);
            }
        }


        /// <summary>
        /// Data type for numeric comparison, defaulting to LWORD;
        /// TracerTriggerCondition.SetNumericTypeCondition takes a value of this same enum.
        /// </summary>
        private DeviceInfo.DeviceDataType cbCompCondWordCountSelectedValue = DeviceInfo.DeviceDataType.LWORD;
        /// <summary>
        /// 比较条件 : 字数的选中的值
        /// </summary>
        public DeviceInfo.DeviceDataType CbCompCondWordCountSelectedValue
        {
            get { return cbCompCondWordCountSelectedValue; }
            set
            {
                cbCompCondWordCountSelectedValue = value;
                OnPropertyChanged(() => CbCompCondWordCountSelectedValue);
            }
        }

        #endregion

        #endregion


        #region 取样源

        #region Field

        /// <summary>
        /// There is only a getter, so the collection instance is fixed for the object's life; rows
        /// are added and removed in place, and ObservableCollection reports those changes.
        /// </summary>
        private ObservableCollection<Table_SamplingSource> dgSampleSrc = new ObservableCollection<Table_SamplingSource>();
        /// <summary>
        /// Datagid显示的内容
        /// </summary>
        public ObservableCollection<Table_SamplingSource> DgSampleSrc
        {
            get { return dgSampleSrc; }
        }

        /// <summary>
        /// Starts null, with no row selected; unlike the measurement page's selection, this setter
        /// does notify.
        /// </summary>
        private Table_SamplingSource dgSampleSrcSelectedItem = null;
        /// <summary>
        /// Datagid 取样源表 当前选中的一行
        /// </summary>
        public Table_SamplingSource DgSampleSrcSelectedItem
        {
            get { return dgSampleSrcSelectedItem; }
            set
            {
                dgSampleSrcSelectedItem = value;
                OnPropertyChanged(() => DgSampleSrcSelectedItem);
            }
        }

        #endregion

        #endregion
    }
}
