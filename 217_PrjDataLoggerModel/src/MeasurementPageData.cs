using System.Windows.Controls;
using OscilloscopeBase.Model.DataClass;
using System.Collections.ObjectModel;
using OscilloscopeBase.General;

namespace Prj_DataLogger.Model
{
	/// <summary>
	/// Bindable state of the measurement page; the text fields show "---" until values are
	/// computed.
	/// </summary>
	public class MeasurementPageData : NotifyPropertyChangedModel
	{
		/// <summary>
		///		Entry of the combobox for the scenario: Y axis
		/// </summary>
		private ObservableCollection<ComboData>	  yAxisItems = new ObservableCollection<ComboData>();
		/// <summary>
		///		Field of the combobox for Y axis
		/// </summary>
		public ObservableCollection<ComboData>  YAxisItems
		{
			get { return yAxisItems; }
			set
			{
				yAxisItems = value;
				OnPropertyChanged(() => YAxisItems);
			}
		}

		/// <summary>
		/// Kept apart from the selected index because the index can change when the Y-axis list is
		/// rebuilt.
		/// </summary>
		private string yAxisIdInUsing		= "";
		/// <summary>
		///		The ID of the Y axis which is selected by user.
		///		In some cases, it should be remembered for maintaining the user data.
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
		/// No change notification is raised, so setting this from code does not move the bound
		/// combobox.
		/// </summary>
		private int cbYAxisSelectedIndex = 0;
		/// <summary>
		///		The index of the current combobox items. 
		/// </summary>
		public int CbYAxisSelectedIndex { get { return cbYAxisSelectedIndex; } set { cbYAxisSelectedIndex = value; } }
		

		/// <summary>
		/// "---" is the placeholder shown while no measurement value exists.
		/// </summary>
		private string	txtY1 = "---";
		/// <summary>
		///		The field of Y1 textbox.
		/// </summary>
		public string TxtY1
		{
			get { return txtY1; }
			set
			{
				txtY1 = value;
				OnPropertyChanged(() => TxtY1);
			}
		}

		private string txtY2 = "---";
		/// <summary>
		///		The field of Y2 textbox.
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
		///		The field of absoluteDeltaY textbox.
		/// </summary>
		public string TxtAbsDeltaY
		{
			get { return txtAbsDeltaY; }
			set
			{
				txtAbsDeltaY = value;
				OnPropertyChanged(() => TxtAbsDeltaY);
			}
		}

		private string txtMean = "---";
		/// <summary>
		///		The field of Mean textbox.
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

		private string	txtMax = "---";
		/// <summary>
		///		The field of Max textbox.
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
		///		The field of Min textbox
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

		/// <summary>
		/// Distance from cursor X1 to the trigger position, shown as text.
		/// </summary>
		private string txtAbsX1ToTriggPos = "---";
		/// <summary>
		///		The field of AbsX1ToTriggPos textbox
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
		///		The field of AbsX2ToTriggPos textbox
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
		///		The field of AbsDeltaX textbox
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

		/// <summary>
		/// Unlike DgSampleSrc this collection can be replaced, and replacing it notifies the grid.
		/// </summary>
		private ObservableCollection<Table_Measurement> dgMeasurement = new ObservableCollection<Table_Measurement>();
		/// <summary>
		///		The field of datagrid for recording measurement setting.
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
		///		The item which is selected by the user in the datagrid for measurement.
		/// </summary>
		public Table_Measurement DgMeasurementSelectedItem
		{
			get { return dgMeasurementSelectedItem; }
			// No change notification: the view writes this on selection, and setting it from code
			// does not update the grid.
			set
			{
				dgMeasurementSelectedItem = value;
			}
		}
	}
}
