using System.Collections.ObjectModel;
using OscilloscopeBase.General;
using OscilloscopeBase.Model.DataClass;

namespace Prj_DataLogger.Model
{
	/// <summary>
	/// Bindable state of the sampling-parameter page; every setter raises change notification so
	/// bound controls refresh.
	/// </summary>
	public class SampleParamPageData : NotifyPropertyChangedModel
	{
		/// <summary>
		/// Kept as text so the textbox can hold unparsed input; the default shows 100 points.
		/// </summary>
		private string txtSamplePoints = "100";
		/// <summary>
		///		The field of the sample point
		/// </summary>
		public string TxtSamplePoints
		{
			get { return txtSamplePoints; }
			set
			{
				txtSamplePoints = value;
				OnPropertyChanged(() => TxtSamplePoints);
			}
		}

		/// <summary>
		/// Text as typed by the user; the default shows a period of 1.
		/// </summary>
		private string txtSamplePeriod = "1";
		/// <summary>
		///		The field of the sample period
		/// </summary>
		public string TxtSamplePeriod
		{
			get { return txtSamplePeriod; }
			set
			{
				txtSamplePeriod = value;
				OnPropertyChanged(() => TxtSamplePeriod);
			}
		}

		/// <summary>
		/// This and RbActContRecordWhenFull form one radio pair; setters do not clear the partner,
		/// so the view must keep exactly one true.
		/// </summary>
		private bool rbActStopRecordWhenFull = true;
		/// <summary>
		///		Field of radio button for stop-record-when-full
		/// </summary>
		public bool RbActStopRecordWhenFull
		{
			get { return rbActStopRecordWhenFull; }
			set
			{
				rbActStopRecordWhenFull = value;
				OnPropertyChanged(() => RbActStopRecordWhenFull);
			}
		}

		private bool rbActContRecordWhenFull = false;
		/// <summary>
		///		Field of radio button for continue-record-when-full
		/// </summary>
		public bool RbActContRecordWhenFull
		{
			get { return rbActContRecordWhenFull; }
			set
			{
				rbActContRecordWhenFull = value;
				OnPropertyChanged(() => RbActContRecordWhenFull);
			}
		}

		/// <summary>
		/// Paired with RbApplyTriggeredSampling the same way; periodical sampling is selected by
		/// default.
		/// </summary>
		private bool rbApplyPeriodicalSampling = true;
		/// <summary>
		///		Field of radio button for applying periodical sampling
		/// </summary>
		public bool RbApplyPeriodicalSampling
		{
			get { return rbApplyPeriodicalSampling; }
			set
			{
				rbApplyPeriodicalSampling = value;
				OnPropertyChanged(() => RbApplyPeriodicalSampling);
			}
		}

		private bool rbApplyTriggeredSampling = false;
		/// <summary>
		///		Field of radio button for applying triggered sampling
		/// </summary>
		public bool RbApplyTriggeredSampling
		{
			get { return rbApplyTriggeredSampling; }
			set
			{
				rbApplyTriggeredSampling = value;
				OnPropertyChanged(() => RbApplyTriggeredSampling);
			}
		}

		/// <summary>
		/// Empty until the user enters a register for triggered sampling.
		/// </summary>
		private string txtTriggeredRegisterForSampling = "";
		/// <summary>
		///		Field of textbox of the triggered register
		/// </summary>
		public string TxtTriggeredRegisterForSampling
		{
			get { return txtTriggeredRegisterForSampling; }
			set
			{
				txtTriggeredRegisterForSampling = value;
				OnPropertyChanged(() => TxtTriggeredRegisterForSampling);
			}
		}

		/// <summary>
		/// Read-only reference so bindings keep the same collection; change its contents, not the
		/// instance.
		/// </summary>
		private ObservableCollection<Table_SamplingSource> dgSampleSrc = new ObservableCollection<Table_SamplingSource>();
		/// <summary>
		///		Field of datagrid of the sampling source
		/// </summary>
		public ObservableCollection<Table_SamplingSource> DgSampleSrc { get { return dgSampleSrc; } }

		private Table_SamplingSource dgSampleSrcSelectedItem = null;
		/// <summary>
		///		The selected item of the sampling-source datagrid.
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
	}
}
