/*
 * Holds the bindable state behind two tracer pages and a pair of sampling inputs that can be
 * compared. SampleParamPageData holds the sample-parameter page state: the sampling-time mode, the
 * trigger position, the trigger comparison settings and the sample-source grid.
 * MeasurementPageData holds the measurement read-outs, the Y-axis choices and the measurement
 * grid. Each notifying setter stores the value and then raises a change event by passing the
 * property as an expression. SampleParams keeps a device array together with a sampling config,
 * and CompareTo reports whether two such pairs match.
 */
using OscilloscopeBase.General;
using OscilloscopeBase.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Controls;

namespace OscilloscopeBase.Model.DataClass.DataTracer {
	/// <summary>
	/// DatGridToSmapleSrc page
	/// </summary>
	public class SampleParamPageData : NotifyPropertyChangedModel {
		/// <summary>
		/// These two checked flags default to system cycle time on and customized time off. The
		/// setters do not touch each other, so whoever sets one must also clear the other.
		/// </summary>
		private bool isSysCycleTimeChecked = true;

		public bool IsSysCycleTimeChecked {
			get { return isSysCycleTimeChecked; }
			set {
				isSysCycleTimeChecked = value;
				OnPropertyChanged(() => this.IsSysCycleTimeChecked);
			}
		}

		private bool isCustomizedTimeChecked = false;

		public bool IsCustomizedTimeChecked {
			get { return isCustomizedTimeChecked; }
			set {
				isCustomizedTimeChecked = value;
				OnPropertyChanged(() => this.IsCustomizedTimeChecked);
			}
		}

		/// <summary>
		/// Holds the raw text the user typed, with no parsing or range check here. Whether the box
		/// can be edited is a separate flag below, which the setter does not update.
		/// </summary>
		private string txtCustomizedTime = "";

		public string TxtCustomizedTime {
			get { return txtCustomizedTime; }
			set {
				txtCustomizedTime = value;
				OnPropertyChanged(() => this.TxtCustomizedTime);
			}
		}

		private bool txtCustomizedTimeIsEnabled = false;

		public bool TxtCustomizedTimeIsEnabled {
			get { return txtCustomizedTimeIsEnabled; }
			set {
				txtCustomizedTimeIsEnabled = value;
				OnPropertyChanged(() => this.TxtCustomizedTimeIsEnabled);
			}
		}

		/// <summary>
		/// valid : 1 ~ 10000
		/// for default value, please refer to GeneralDefine.TracerDataBufferLength!
		/// </summary>
		private int maxOfTriggPos = 10000;
		/// <summary>
		/// TriggerPos is according to SampleSource-List
		/// valid : 1 ~ MaxOfTriggPos
		/// </summary>
		private int triggerPosition = 1;
		/// <summary>
		/// Neither setter clamps its value. Lowering MaxOfTriggPos does not change TriggerPosition,
		/// so a position of 500 stays at 500 after the maximum is set to 200.
		/// </summary>
		public int MaxOfTriggPos {
			get { return maxOfTriggPos; }
			set {
				maxOfTriggPos = value;
				OnPropertyChanged(() => this.MaxOfTriggPos);
			}
		}
		public int TriggerPosition {
			get { return triggerPosition; }
			set {
				triggerPosition = value;
				OnPropertyChanged(() => this.TriggerPosition);
			}
		}



		private string triggerSymbolDevice = "";

		public string TriggerSymbolDevice {
			get { return triggerSymbolDevice; }
			set {
				triggerSymbolDevice = value;
				OnPropertyChanged(() => this.TriggerSymbolDevice);
			}
		}

		private bool rbBoolIsEnabled = true;

		public bool RbBoolIsEnabled {
			get { return rbBoolIsEnabled; }
			set {
				rbBoolIsEnabled = value;
				OnPropertyChanged(() => this.RbBoolIsEnabled);
			}
		}

		private bool rbValueIsEnabled = true;

		public bool RbValueIsEnabled {
			get { return rbValueIsEnabled; }
			set {
				rbValueIsEnabled = value;
				OnPropertyChanged(() => this.RbValueIsEnabled);
			}
		}

		/// <summary>
		/// Bool and value comparison modes are separate checked flags, defaulting to bool. As with
		/// the sampling-time flags, setting one does not clear the other.
		/// </summary>
		private bool isCompCondBoolChecked = true;

		public bool IsCompCondBoolChecked {
			get { return isCompCondBoolChecked; }
			set {
				isCompCondBoolChecked = value;
				OnPropertyChanged(() => this.IsCompCondBoolChecked);
			}
		}

		private bool isCompCondValueChecked = false;

		public bool IsCompCondValueChecked {
			get { return isCompCondValueChecked; }
			set {
				isCompCondValueChecked = value;
				OnPropertyChanged(() => this.IsCompCondValueChecked);
			}
		}

		private bool boolCompCondIsEnabled = false;

		public bool BoolCompCondIsEnabled {
			get { return boolCompCondIsEnabled; }
			set {
				boolCompCondIsEnabled = value;
				OnPropertyChanged(() => this.BoolCompCondIsEnabled);
			}
		}

		private bool txtCompCondValueLeftIsEnabled = false;

		public bool TxtCompCondValueLeftIsEnabled {
			get { return txtCompCondValueLeftIsEnabled; }
			set {
				txtCompCondValueLeftIsEnabled = value;
				OnPropertyChanged(() => this.TxtCompCondValueLeftIsEnabled);
			}
		}

		private bool txtCompCondValueRightIsEnabled = false;

		public bool TxtCompCondValueRightIsEnabled {
			get { return txtCompCondValueRightIsEnabled; }
			set {
				txtCompCondValueRightIsEnabled = value;
				OnPropertyChanged(() => this.TxtCompCondValueRightIsEnabled);
			}
		}

		private bool cbCompCondValueIsEnabled = false;

		public bool CbCompCondValueIsEnabled {
			get { return cbCompCondValueIsEnabled; }
			set {
				cbCompCondValueIsEnabled = value;
				OnPropertyChanged(() => this.CbCompCondValueIsEnabled);
			}
		}

		/// <summary>
		/// Selected indices start at 0, the first item of each combo box. The setters do not check
		/// them against the item count.
		/// </summary>
		private int cbCompCondBoolSelectedIndex = 0;

		public int CbCompCondBoolSelectedIndex {
			get { return cbCompCondBoolSelectedIndex; }
			set {
				cbCompCondBoolSelectedIndex = value;
				OnPropertyChanged(() => this.CbCompCondBoolSelectedIndex);
			}
		}

		private int cbCompCondValueSelectedIndex = 0;

		public int CbCompCondValueSelectedIndex {
			get { return cbCompCondValueSelectedIndex; }
			set {
				cbCompCondValueSelectedIndex = value;
				OnPropertyChanged(() => this.CbCompCondValueSelectedIndex);
			}
		}

		/// <summary>
		/// The left and right comparison operands are kept as text, defaulting to "0". Any
		/// conversion to numbers happens outside this class.
		/// </summary>
		private string txtCompCondValueLeft = "0";

		public string TxtCompCondValueLeft {
			get { return txtCompCondValueLeft; }
			set {
				txtCompCondValueLeft = value;
				OnPropertyChanged(() => this.TxtCompCondValueLeft);
			}
		}

		private string txtCompCondValueRight = "0";

		public string TxtCompCondValueRight {
			get { return txtCompCondValueRight; }
			set {
				txtCompCondValueRight = value;
				OnPropertyChanged(() => this.TxtCompCondValueRight);
			}
		}

		
		
		/// <summary>
		/// The comparison word-count type defaults to Type_Word. The trigger dot count is kept as
		/// the text "200" and is not parsed here.
		/// </summary>
		private DeviceInfo.DeviceDataType cbCompCondWordCountSelectedValue = DeviceInfo.DeviceDataType.Type_Word;
		private string txtTriggDotCnt = "200";
		private bool isTxtTriggDotCntEnabled = true;

		public string TxtTriggDotCnt {
			get { return txtTriggDotCnt; }
			set {
				txtTriggDotCnt = value;
                OnPropertyChanged(() => this.TxtTriggDotCnt);
			}
		}

		public bool IsTxtTriggDotCntEnabled {
			get { return isTxtTriggDotCntEnabled; }
			set {
				isTxtTriggDotCntEnabled = value;
				OnPropertyChanged(() => this.IsTxtTriggDotCntEnabled);
			}
		}

		public DeviceInfo.DeviceDataType CbCompCondWordCountSelectedValue {
			get { return cbCompCondWordCountSelectedValue; }
			set {
				cbCompCondWordCountSelectedValue = value;
				OnPropertyChanged(() => this.CbCompCondWordCountSelectedValue);
			}
		}


		/// <summary>
		/// Exposed through a getter only, so the grid always stays bound to this one collection
		/// instance. Rows are added or removed in place, and ObservableCollection raises the
		/// notifications for those changes.
		/// </summary>
		private ObservableCollection<Table_SamplingSource> dgSampleSrc = new ObservableCollection<Table_SamplingSource>();

		public ObservableCollection<Table_SamplingSource> DgSampleSrc {
			get { return dgSampleSrc; }
		}

		Table_SamplingSource dgSampleSrcSelectedItem = null;

		public Table_SamplingSource DgSampleSrcSelectedItem {
			get { return dgSampleSrcSelectedItem; }
			set {
				dgSampleSrcSelectedItem = value;
				OnPropertyChanged(() => this.DgSampleSrcSelectedItem);
			}
		}
	}

	/// <summary>
	/// Use a specified-class because tracer and Logger are different!
	/// </summary>
	public class MeasurementPageData : NotifyPropertyChangedModel {
		/// <summary>
		/// Unlike the sample-source grid, this collection can be replaced wholesale, and its setter
		/// raises a change so that bound controls pick up the new instance.
		/// </summary>
		ObservableCollection<ComboData> yAxisItems = new ObservableCollection<ComboData>();

		public ObservableCollection<ComboData> YAxisItems {
			get { return yAxisItems; }
			set {
				yAxisItems = value;
				OnPropertyChanged(()=> this.YAxisItems);
			}
		}

		string yAxisIdInUsing = "";
		public string YAxisIdInUsing {
			get { return yAxisIdInUsing; }
			set {
				yAxisIdInUsing = value;
				OnPropertyChanged(()=>this.YAxisIdInUsing);
			}
		}

		int cbYAxisSelectedIndex = 0;
		public int CbYAxisSelectedIndex {
			get { return cbYAxisSelectedIndex; }
			set { 
				cbYAxisSelectedIndex = value;
			}
		}

		/// <summary>
		/// Each measurement read-out starts as "---" until a value is written into it as text.
		/// </summary>
		string txtY1 = "---";
		public string TxtY1 {
			get { return txtY1; }
			set {
				txtY1 = value;
				OnPropertyChanged(() => this.TxtY1);
			}
		}

		string txtY2 = "---";
		public string TxtY2 {
			get { return txtY2; }
			set {
				txtY2 = value;
				OnPropertyChanged(() => this.TxtY2);
			}
		}

		string txtAbsDeltaY = "---";
		public string TxtAbsDeltaY {
			get { return txtAbsDeltaY; }
			set {
				txtAbsDeltaY = value;
				OnPropertyChanged(() => this.TxtAbsDeltaY);
			}
		}

		string txtMean = "---";
		public string TxtMean {
			get { return txtMean; }
			set {
				txtMean = value;
				OnPropertyChanged(() => this.TxtMean);
			}
		}

		string txtMax = "---";
		public string TxtMax {
			get { return txtMax; }
			set {
				txtMax = value;
				OnPropertyChanged(() => this.TxtMax);
			}
		}

		string txtMin = "---";
		public string TxtMin {
			get { return txtMin; }
			set {
				txtMin = value;
				OnPropertyChanged(() => this.TxtMin);
			}
		}

		string txtAbsX1ToTriggPos = "---";
		public string TxtAbsX1ToTriggPos {
			get { return txtAbsX1ToTriggPos; }
			set {
				txtAbsX1ToTriggPos = value;
				OnPropertyChanged(() => this.TxtAbsX1ToTriggPos);
			}
		}

		string txtAbsX2ToTriggPos = "---";
		public string TxtAbsX2ToTriggPos {
			get { return txtAbsX2ToTriggPos; }
			set {
				txtAbsX2ToTriggPos = value;
				OnPropertyChanged(() => this.TxtAbsX2ToTriggPos);
			}
		}

		string txtAbsDeltaX = "---";
		public string TxtAbsDeltaX {
			get { return txtAbsDeltaX; }
			set {
				txtAbsDeltaX = value;
				OnPropertyChanged(() => this.TxtAbsDeltaX);
			}
		}

		/// <summary>
		/// The X-axis scale is stored as a short with a default of 10.
		/// </summary>
		short xAxisScale = 10;
		public short XAxisScale {
			get {return xAxisScale;}
			set {
				xAxisScale = value;
                OnPropertyChanged(()=> this.XAxisScale);
			}
		}

		ObservableCollection<Table_Measurement> dgMeasurement = new ObservableCollection<Table_Measurement>();
		public ObservableCollection<Table_Measurement> DgMeasurement {
			get { return dgMeasurement; }
			set { 
				dgMeasurement = value;
				OnPropertyChanged(() => this.DgMeasurement);
			}
		}

		Table_Measurement dgMeasurementSelectedItem = null;
		public Table_Measurement DgMeasurementSelectedItem {
			get { return dgMeasurementSelectedItem; }
			set { 
				dgMeasurementSelectedItem = value;
			}
		}
	}

	/// <summary>
	/// Holds the device array and sampling config by reference, as passed to the constructor.
	/// Because both fields are public, callers may read or replace them directly.
	/// </summary>
	public class SampleParams {
		public RegisterData[] devices = null;
		public TracerSamplingConfig config = null;

		public SampleParams(RegisterData[] devices, TracerSamplingConfig config) {
			this.devices = devices;
			this.config = config;
		}

		/// <summary>
		/// Compare this.devices and this.config and sampleParams's devices and config! 
		/// Note: not compare the address of devices;
		/// </summary>
		/// <param name="sampleParams"></param>
		/// <returns></returns>
		public int CompareTo(SampleParams sampleParams) {
			
			// Replaces a null device array with an empty one on this object and on the argument. A
			// later comparison then sees zero devices rather than null. A null argument throws
			// when its devices field is read.
			if (devices == null)
				devices = new RegisterData[0];

			if (sampleParams.devices == null)
				sampleParams.devices = new RegisterData[0];

			// The configs match only if both are null, or if both are present and config.CompareTo
			// returns 0. Any other combination returns -1.
			if ((null == config && null != sampleParams.config) ||
				(null != config && null == sampleParams.config) ||
				(null != config && null != sampleParams.config && 0 != config.CompareTo(sampleParams.config))) {
				return -1;
			}

			// For example, one device against two devices returns -1 here, before any element is
			// examined.
			if (devices.Length != sampleParams.devices.Length) {
				return -1;
			}

			// Devices are compared position by position on Type and Addr only. The same devices
			// listed in a different order therefore do not match.
			for (int x = 0; x < devices.Length; x++) {
				RegisterData device1 = devices[x];
				RegisterData device2 = sampleParams.devices[x];

				if (device1.Type != device2.Type || device1.Addr != device2.Addr) {
					return -1;
				}
			}

			// Returns 0 only when every check has passed, and -1 on any difference. It never
			// returns a positive value, so it tests equality and does not give an ordering.
			return 0;
		}
	}

	/// <summary>
	/// Details please refer to interface-definition!
	/// </summary>
	internal class GeneralDataDef {
		/// <summary>
		/// Takes no arguments and sets no state.
		/// </summary>
		public GeneralDataDef() {
		}
	}
}
